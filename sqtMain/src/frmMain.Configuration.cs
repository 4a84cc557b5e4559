/*
 * Handles the back-step, test-end and hidden-key handlers of the port test screens, plus the
 * configuration tab: port count, per-connector calibration levels and trackbars, tone counts,
 * trigger settings, result paths and receive speed. The back-step handler moves m_SITmode and
 * m_lastSITmode one page back, then hands the new state to SetupSitTestMode or
 * SetupForCalibration. When SSIB is active and S800 toning is selected, a page repeats at lower
 * speeds first, with m_lastSpeed counting down before the state moves. Configuration handlers
 * mostly write the edited value into cfgData for every tested port, or for one connector, and
 * mirror it in related controls.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using NationalInstruments.VisaNS;
using LantaVel;

namespace sqtMain
{
	public partial class frmMain : System.Windows.Forms.Form
	{
        /// <summary>
        /// Steps the port test back one page, choosing the previous state from the current
        /// m_SITmode, the port check boxes, m_startPort/m_endPort and, with SSIB active, the speed
        /// countdown in m_lastSpeed. b_mBackStep is set when SSIB is active so the next setup knows
        /// it is a repeat or return. For most cases m_PortInitComplete is cleared before the new
        /// state is set up, so the port is initialised again.
        /// </summary>
        private void btnBkStep_Click(object sender, System.EventArgs e)
        {
            // States not listed here, such as SIT_UUT_OUT or SIT_DONE, leave everything unchanged.
            switch (m_SITmode)
            {
                // Both the current and last state are set to SIT_DONE before the setup call, so no
                // earlier page stays recorded.
                case SITstate.SIT_UUT:      // summary screen                   
                    m_lastSITmode = SITstate.SIT_DONE;
                    m_SITmode = m_lastSITmode;
                    SetupSitTestMode(m_SITmode);
                    break;
                // No state change here: the options tab is shown again and the retry, re-acquire
                // and result file controls are hidden.
                case SITstate.SIT_CAL:      // main title screen                   
                    pnlTxResultFileName.Visible = false;
                    btnReAcquire.Visible = false;
                    btnReAcquire.Enabled = false;
                    btnRtryStep.Visible = false;
                    grpTxTest.Text = "Test Setup";
                    lblSITstatus.Text = "Select UUT Port test options";
                    tabTxOptions.Visible = true;
                    Refresh();
                    break;
                // Leaving the first port page hides the options tab and shows the step progress
                // bar and retry button.
                case SITstate.SIT_TP0:      // Calibration screen                   
                    tabTxOptions.Visible = false;
                    pbSITsteps.Visible = true;
                    btnRtryStep.Visible = true;
                    m_PortInitComplete = false;
                    // Without SSIB the previous page is calibration, and both state fields are set
                    // to SIT_CAL.
                    if (!SSIBModActive)
                    {
                        m_SITmode = SITstate.SIT_CAL;
                        m_lastSITmode = m_SITmode;
                        SetupForCalibration();
                    }
                    else
                    {
                        // With SSIB, TP0 repeats at a lower speed while S800 is checked and
                        // m_lastSpeed is above 0; otherwise the test goes to SIT_UUT_OUT. Example:
                        // S800 checked, m_lastSpeed 1 gives TP0 again at speed 0; m_lastSpeed 0
                        // gives SIT_UUT_OUT.
                        b_mBackStep = true;
                        m_SITmode = (!txToneSpdS800.Checked || m_lastSpeed <= 0) ? SITstate.SIT_UUT_OUT : SITstate.SIT_TP0;
                        if (m_SITmode == SITstate.SIT_UUT_OUT)
                        {
                            m_lastSITmode = m_SITmode;
                        }
                        // The countdown goes one lower per back step; at 0 it is reloaded from the
                        // speed buttons (2 for S400, 1 for S200, else 0) for the page being
                        // returned to.
                        if (txToneSpdS800.Checked)
                            if (m_lastSpeed > 0)
                                m_lastSpeed--;
                            else
                                m_lastSpeed = txToneSpdS400.Checked ? 2 : txToneSpdS200.Checked ? 1 : 0;
                        // The SIT hardware object receives the new speed before the page is set
                        // up, so the repeated page runs at it.
                        qSQT.sit.Speed = m_lastSpeed;
                        SetupSitTestMode(m_SITmode);
                    }
                    break;
                // Going back from the second port depends on whether port 0 was part of the run
                // and whether SSIB speed steps remain.
                case SITstate.SIT_TP1:      // Connector 1 test                   
                    m_PortInitComplete = false;
                    if (SSIBModActive)
                    {
                        // With all ports, or with port 0 checked, TP1 repeats while S800 steps
                        // remain, else port 0 (TP0). Example: S800 checked, m_lastSpeed 2 gives
                        // TP1 at speed 1.
                        if (txchkAllPorts.Checked)
                            m_SITmode = (!txToneSpdS800.Checked || m_lastSpeed <= 0) ? SITstate.SIT_TP0 : SITstate.SIT_TP1;
                        else
                        {
                            // Port 0 not checked: TP1 repeats while m_lastSpeed is above 0; after
                            // that the test leaves to SIT_UUT_OUT if port 1 was the start port,
                            // else SIT_DONE.
                            if (txChkPort0.Checked)
                                m_SITmode = (!txToneSpdS800.Checked || m_lastSpeed <= 0) ? SITstate.SIT_TP0 : SITstate.SIT_TP1;
                            else
                                m_SITmode = (m_lastSpeed > 0) ? SITstate.SIT_TP1 : (m_startPort == 1) ? SITstate.SIT_UUT_OUT : SITstate.SIT_DONE;
                        }
                        // When the countdown is at 0 and the test is moving back to an earlier
                        // page, the speed restarts at 2 for that page; for SIT_DONE it stays at 0.
                        if (txToneSpdS800.Checked)
                            if (m_lastSpeed > 0)
                                m_lastSpeed--;
                            else
                            {
                                if (m_SITmode != SITstate.SIT_DONE)
                                {
                                    if (txToneSpdS800.Checked)
                                        m_lastSpeed = 2;
                                    else
                                        m_lastSpeed = txToneSpdS400.Checked ? 2 : txToneSpdS200.Checked ? 1 : 0;
                                }
                            }
                        // b_mBackStep ends up true only for SIT_UUT_OUT or a repeat of TP1, and
                        // false for TP0 or SIT_DONE.
                        qSQT.sit.Speed = m_lastSpeed;
                        b_mBackStep = (SITstate.SIT_UUT_OUT == m_SITmode) ? true : (m_SITmode != SITstate.SIT_TP1) ? false : true;
                    }
                    // Without SSIB, a run that started on port 0 goes back to TP0 with calibration
                    // as last page; with SSIB the state chosen above is used with SIT_UUT as last
                    // page.
                    if (m_startPort == 0 || SSIBModActive)
                    {
                        if (!SSIBModActive) m_SITmode = SITstate.SIT_TP0;
                        m_lastSITmode = (!SSIBModActive) ? SITstate.SIT_CAL : SITstate.SIT_UUT;
                        SetupSitTestMode(m_SITmode);
                    }
                    else
                    {
                        // Without SSIB and with port 1 as first port, there is no earlier port
                        // page, so the calibration screen is shown again.
                        tabTxOptions.Visible = false;
                        pbSITsteps.Visible = true;
                        btnRtryStep.Visible = true;
                        m_SITmode = (!SSIBModActive) ? SITstate.SIT_CAL : SITstate.SIT_UUT;
                        m_lastSITmode = m_SITmode;
                        if (!SSIBModActive) SetupForCalibration();
                    }
                    break;
                
                // From the third port the last-state field is first rewound one step, then the new
                // current state is chosen.
                case SITstate.SIT_TP2:
                    m_PortInitComplete = false; 
                    // Each recorded last state moves to the page before it; other values are kept
                    // as they are.
                    switch (m_lastSITmode)
                    {
                        case SITstate.SIT_TP0:
                            m_lastSITmode = (!SSIBModActive) ? SITstate.SIT_CAL : SITstate.SIT_UUT;
                            break;
                        case SITstate.SIT_TP1:
                            m_lastSITmode = (m_startPort == 0) ? SITstate.SIT_TP0 : SITstate.SIT_CAL;
                            break;
                        case SITstate.SIT_TP2:
                            m_lastSITmode = (txChkPort1.Checked) ? SITstate.SIT_TP1 : (txChkPort0.Checked) ? SITstate.SIT_TP0 : SITstate.SIT_CAL;
                            break;
                    }
                    // Same pattern as for TP1: TP2 repeats while S800 steps remain, else the
                    // nearest checked earlier port, or SIT_UUT_OUT/SIT_DONE when port 2 stands
                    // alone.
                    if (SSIBModActive)
                    {
                        if (txchkAllPorts.Checked)
                            m_SITmode = (!txToneSpdS800.Checked || m_lastSpeed <= 0) ? SITstate.SIT_TP1 : SITstate.SIT_TP2;
                        else
                        {
                            if (txChkPort1.Checked)
                                m_SITmode = (!txToneSpdS800.Checked || m_lastSpeed <= 0) ? SITstate.SIT_TP1 : SITstate.SIT_TP2;
                            else if (txChkPort0.Checked)
                                m_SITmode = (txToneSpdS800.Checked && m_lastSpeed > 0) ? SITstate.SIT_TP2 : SITstate.SIT_TP0;
                            else
                                m_SITmode = (m_lastSpeed > 0) ? SITstate.SIT_TP2 : (m_startPort == 2) ? SITstate.SIT_UUT_OUT : SITstate.SIT_DONE;
                        }
                        // When the countdown is at 0 and the test is not ending, the speed
                        // restarts at 2 for the earlier page.
                        if (txToneSpdS800.Checked)
                            if (m_lastSpeed > 0)
                                m_lastSpeed--;
                            else
                            {
                                if (m_SITmode != SITstate.SIT_DONE)
                                {
                                    if (txToneSpdS800.Checked)
                                        m_lastSpeed = 2;
                                    else
                                        m_lastSpeed = txToneSpdS400.Checked ? 2 : txToneSpdS200.Checked ? 1 : 0;
                                }
                            }
                        qSQT.sit.Speed = m_lastSpeed;
                        // True for SIT_UUT_OUT or a repeated TP2, false otherwise.
                        b_mBackStep = (SITstate.SIT_UUT_OUT == m_SITmode) ? true : (m_SITmode != SITstate.SIT_TP2) ? false : true;
                    }
                    else
                    {
                        // Without SSIB there is no speed repeat: go to the nearest checked earlier
                        // port, or calibration when neither is checked.
                        m_SITmode = (txChkPort1.Checked) ? SITstate.SIT_TP1 : (txChkPort0.Checked) ? SITstate.SIT_TP0 : SITstate.SIT_CAL;
                    }
                    SetupSitTestMode(m_SITmode);
                    break;
                // The three measurement states step back in a chain, SIT_SE_MEAS2 to SIT_SE_MEAS1
                // to SIT_SE_MEAS0 to TP0, with the last state set one step further back.
                case SITstate.SIT_SE_MEAS0: // measuring SSIB Port 2
                    m_PortInitComplete = false;
                    m_SITmode = SITstate.SIT_TP0;
                    m_lastSITmode = (!SSIBModActive) ? SITstate.SIT_CAL : SITstate.SIT_SE_MEAS0;
                    SetupSitTestMode(m_SITmode);
                    break;
                case SITstate.SIT_SE_MEAS1: // measuring SSIB Port 1
                    m_PortInitComplete = false;
                    m_SITmode = SITstate.SIT_SE_MEAS0;
                    m_lastSITmode = SITstate.SIT_TP0;
                    SetupSitTestMode(m_SITmode);
                    break;
                case SITstate.SIT_SE_MEAS2: // measuring SSIB Port 0
                    m_PortInitComplete = false;
                    m_SITmode = SITstate.SIT_SE_MEAS1;
                    m_lastSITmode = SITstate.SIT_SE_MEAS0;
                    SetupSitTestMode(m_SITmode);
                    break;
                // From the save page the test returns to the last port tested: TP2 when all ports
                // ran, else the page for m_endPort, where any value other than 0 or 1 maps to TP2.
                case SITstate.SIT_SAVE_REPORT:		// Save the report          
                    m_PortInitComplete = false;
                    if (txchkAllPorts.Checked)
                    {
                        m_SITmode = SITstate.SIT_TP2;
                    }
                    else
                    {
                        if (m_endPort == 0)
                            m_SITmode = SITstate.SIT_TP0;
                        else if (m_endPort == 1)
                            m_SITmode = SITstate.SIT_TP1;
                        else
                            m_SITmode = SITstate.SIT_TP2;
                    }
                    m_lastSITmode = m_SITmode;
                    SetupSitTestMode(m_SITmode);
                    break;
            }
        }

        /// <summary>
        /// Hidden key chords on the receive side, active only when no test loop is running and both
        /// Ctrl and Shift are held.
        /// </summary>
        private void RcvKeyPressEventHandler(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (!doTestLoop && ((Control.ModifierKeys & (Keys.Shift | Keys.Control)) == (Keys.Shift | Keys.Control)))
            {
                // With Ctrl held, a letter arrives in KeyPress as its control character, so
                // Ctrl+Shift+D gives 4. This toggles the hidden radioButton4 and dSelDebugBtn.
                if (e.KeyChar == (char)4)    // 'D'
                {
                    // Without SSIB, the BERT selection is enabled only when the hardware is not
                    // SIB-only.
                    if (!SSIBModActive)
                        rxSelBertBtn.Enabled = (!SIBOnly) ? true : false;
                    radioButton4.Visible = !radioButton4.Visible;
                    dSelDebugBtn.Visible = radioButton4.Visible;   // the port tools (debug-3) come and go with it
                }
            }
            // A second chord, matched against the character MAX_OUT_DELTA, asks to switch virtual
            // device mode on or off.
            if (!doTestLoop && ((Control.ModifierKeys & (Keys.Shift | Keys.Control)) == (Keys.Shift | Keys.Control)))
            {
                if (e.KeyChar == MAX_OUT_DELTA)
                {
                    // The prompt text depends on visaDebug, so the same chord toggles the mode in
                    // either direction after OK.
                    if (MessageBox.Show(visaDebug ? rcMgr.GetString("MsgVirtualMODEOff") : rcMgr.GetString("MsgVirtualMODEOn"), "Virtual SIT Mode", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        if (visaDebug) VirtualDevice = false;
                        else VirtualDevice = true;
                        // visaDebug is read after the VirtualDevice assignment and passed to the
                        // VISA channel and the SIT object, and it also sets whether the SIT
                        // selection button is enabled.
                        qSQT.viChannel.VirtualDevice = visaDebug;
                        qSQT.sit.VirtualDevice = visaDebug;
                        if (!SSIBModActive)
                            txSelSitBtn.Enabled = visaDebug;
                        else
                            txSelDSSitBtn.Enabled = visaDebug;
                    }
                }
            }

        }


        private void TxKeyPressEventHandler(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Ends the test at once: the port must be initialised again, b_mEndTest marks the early
        /// end and setup jumps to SIT_UUT_OUT.
        /// </summary>
        private void btnTestEnd_Click(object sender, System.EventArgs e)
        {
            m_PortInitComplete = false;
            b_mEndTest = true;
            m_SITmode = SITstate.SIT_UUT_OUT;
            SetupSitTestMode(m_SITmode);
        }



        #region configuration tab
        /// <summary>
        /// Acts only when the button becomes checked, as the handler also runs for the button
        /// losing its check.
        /// </summary>
        private void rdbtn3Ports_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rdbtn3Ports.Checked)
            {
                // Port 2 becomes the last port, and the UUT connection flag is cleared so the
                // connection must be established again.
                m_UUTConnected = false;
                m_endPort = 2;
                m_ThreePortDevice = true;
                rcvChkPort2.Checked = true;
                rcvChkPort2.Enabled = true;
                label13.Visible = true;
                txtPort2TotRecv.Visible = true;
                txtPort2Errors.Visible = true;
                lblBERTresult.Text = "Configuring SQT...";
                // DoEvents lets the "Configuring SQT..." text paint before the 500 ms pause and
                // the connection change block the UI thread.
                Application.DoEvents();
                Thread.Sleep(500);
                // this assumes that only the BNC connectors are used (i.e. the negetive 
                // sides of the diffenerials will be used as opposed to 
                // the NC connector).
                ChangeConnection(0);
                SetVerifyChecks(3);
                lblBERTresult.Text = "Connect UUT to SQT:             Error Rate connectors";
            }
        }

        /// <summary>
        /// Two-port mode makes port 1 the last port and hides and unchecks everything for port 2.
        /// </summary>
        private void rdbtn2Ports_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rdbtn2Ports.Checked)
            {
                m_UUTConnected = false;
                m_endPort = 1;
                m_ThreePortDevice = false;
                rcvChkPort1.Checked = true;
                rcvChkPort2.Checked = false;
                rcvChkPort2.Enabled = false;
                label13.Visible = false;
                txtPort2TotRecv.Visible = false;
                txtPort2Errors.Visible = false;
                lblBERTresult.Text = "Configuring SQT...";
                Application.DoEvents();
                Thread.Sleep(500);
                // this assumes that only the BNC connectors are used (i.e. the negetive 
                // sides of the diffenerials will be used as opposed to 
                // the NC connector).
                ChangeConnection(0);
                // Connector3 may be null; when it exists, both of its port-connected flags are
                // cleared because port 2 is no longer in use.
                if(Connector3 != null)
                {
                    Connector3.PortAConnected = false;
                    Connector3.PortBConnected = false;
                }
                SetVerifyChecks(2);
                lblBERTresult.Text = "Connect UUT to SQT:             Error Rate connectors";
            }
        }


        /// <summary>
        /// Sets the verify check boxes for a port count: 2 unchecks and disables port 2, leaving
        /// ports 0 and 1 as they are; any other value checks all three ports and enables port 2.
        /// </summary>
        private void SetVerifyChecks(int num)
        {
            if (num == 2)
            {
                chkTstP2.Checked = false;
                chkTstP2.Enabled = false;
            }
            else
            {
                chkTstP0.Checked   = true;
                chkTstP1.Checked   = true;
                chkTstP2.Checked   = true;
                chkTstP2.Enabled   = true;
            }
        }

        /// <summary>
        /// Nomaly when the user hits next on in the last test page, the test will begin.  However, the user could have wanted
        /// to hit the configure or cal tabs.  That button will handle this
        /// </summary>
        private void btnConfigure_Click(object sender, System.EventArgs e)
        {
            // Ports are enabled before the debug tab is selected and the configure tab is filled
            // in. The tab is also stored as lastSelectedTab, and only the configure button is
            // shown flat.
            qSQT.EnablePorts();
            tabControl1.SelectedTab = tabDebug4;
            lastSelectedTab = tabDebug4;
            btnConfigure.FlatStyle = FlatStyle.Flat;
            rxSelBertBtn.FlatStyle = FlatStyle.Standard;
            txSelSitBtn.FlatStyle  = FlatStyle.Standard;
            radioButton4.FlatStyle = FlatStyle.Standard;
            dSelDebugBtn.FlatStyle = FlatStyle.Standard;
            InitConfigureTab();
        }

        /// <summary>
        /// Returns the result of TestForUUT, showing a warning first when a UUT is connected, so
        /// callers can skip a speed change while a link is up.
        /// </summary>
        private bool UUTisConnected()
        {
            bool retVal = false;
            if (retVal = TestForUUT())
            {
                MessageBox.Show(rcMgr.GetString("MsgConnSpeedChange"), "SQT Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return retVal;
        }
        private void cmboConn1Sel_Changed(object sender, System.EventArgs e)
        {
            // this is needed so when 'custom' is selected as the config index and then the index is still the 'custom', it will
            // not go to this method.

            if (cmboConn1Sel_index != cmboConn1Sel.SelectedIndex)
                cfgData.ChangePHYCfgEprom
                    (   txtBoxCon1MvLvl, ampScale,
                        trkBarCalConn1,
                        cmboConn1Sel.SelectedIndex,
                        CARD_NUMBER.NUM1);
            // The index is stored even when no change is made, so selecting the same entry again
            // does not rewrite the PHY configuration.
            cmboConn1Sel_index = cmboConn1Sel.SelectedIndex;
        }

        private void cmboConn2Sel_Changed(object sender, System.EventArgs e)
        {
            // this is needed so when 'custom' is selected as the config index and then the index is still the 'custom', it will
            // not go to this method.

            if (cmboConn2Sel_index != cmboConn2Sel.SelectedIndex)
                cfgData.ChangePHYCfgEprom
                    (   txtBoxCon2MvLvl, ampScale,
                        trkBarCalConn2,
                        cmboConn2Sel.SelectedIndex,
                        CARD_NUMBER.NUM2);

            cmboConn2Sel_index = cmboConn2Sel.SelectedIndex;
        }

        private void cmboConn3Sel_Changed(object sender, System.EventArgs e)
        {
            // this is needed so when 'custom' is selected as the config index and then the index is still the 'custom', it will
            // not go to this method.

            if (cmboConn3Sel_index != cmboConn3Sel.SelectedIndex)
                cfgData.ChangePHYCfgEprom
                    (   txtBoxCon3MvLvl, ampScale,
                        trkBarCalConn3,
                        cmboConn3Sel.SelectedIndex,
                        CARD_NUMBER.NUM3);

            cmboConn3Sel_index = cmboConn3Sel.SelectedIndex;
        }

        private void trkBarCalConn1_Scroll(object sender, System.EventArgs e)
        {
            SetNewRdacValue(1, txtBoxCon1MvLvl.ReadOnly);
        }


        private void trkBarCalConn2_Scroll(object sender, System.EventArgs e)
        {
            SetNewRdacValue(2, txtBoxCon2MvLvl.ReadOnly);
        }

        private void trkBarCalConn3_Scroll(object sender, System.EventArgs e)
        {
            SetNewRdacValue(3, txtBoxCon3MvLvl.ReadOnly);
        }

        /// <summary>
        /// Applies a trackbar position to connector 1, 2 or 3; any other number returns without
        /// doing anything. The level index used is the one last stored by the combo handler, not
        /// the combo's current index.
        /// </summary>
        private void SetNewRdacValue(int connNum, bool readOnly)
        {
            int dacVal = 0;
            int lvlIndex;
            ConfigData cfg;
            TextBox    curText;

            switch (connNum)
            {
                case 1:
                    dacVal = trkBarCalConn1.Value;
                    cfg = cfgData.GetConnCfgData(CONN_NUM.CONN1);
                    curText = txtBoxCon1MvLvl;
                    lvlIndex = cmboConn1Sel_index;
                    break;
                case 2:
                    dacVal = trkBarCalConn2.Value;
                    cfg = cfgData.GetConnCfgData(CONN_NUM.CONN2);
                    curText = txtBoxCon2MvLvl;
                    lvlIndex = cmboConn2Sel_index;
                    break;
                case 3:
                    dacVal = trkBarCalConn3.Value;
                    cfg = cfgData.GetConnCfgData(CONN_NUM.CONN3);
                    curText = txtBoxCon3MvLvl;
                    lvlIndex = cmboConn3Sel_index;
                    break;
                default:
                    return;
            }

            // With a read-only text box (adjusted calibration mode) the box shows the level
            // computed from the DAC value; in new-calibration mode the typed level is left as it
            // is.
            if (readOnly)
            {
                int voutLvl = cfg.RdacVal(0, dacVal);
                curText.Text = voutLvl.ToString();
            }
            // The DAC value is always sent to cfgData, whatever the text box mode.
            cfgData.SetRDACValue(connNum, dacVal);

            // For the custom level (index 5) the custom slider mirrors the value in reverse:
            // dacVal 10 sets it to MAXRCVSLIDER - 10. The label then shows the custom level in mV.
            if (lvlIndex == 5)
            {
                trackBarCustom.Value = MAXRCVSLIDER - dacVal;
                lblMV.Text = cfg.VoutLevel(0, 5).ToString() + "mV";
            }
        }

        /// <summary>
        /// Connector 1 set button: a Ctrl+click runs AutoCal and saves only when it returns true; a
        /// plain click stores the typed level for the selected index and slider position.
        /// </summary>
        private void btnCon1Set_Click(object sender, System.EventArgs e)
        {
            int calConn = 1;
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                if (AutoCal(calConn))
                    btnCalSaveCgs_Click(sender, e);	// is containted in AutoCal() with confirmation of 'save'
            }
            else
            {
                // The typed level is divided by ampScale using integer division; with ampScale 2,
                // an entry of 601 is stored as 300. Text that is not a whole number is not
                // stored.
                int lvl;
                if (!int.TryParse(txtBoxCon1MvLvl.Text, out lvl)) return;
                UpdateConnTestLevel(calConn, cmboConn1Sel.SelectedIndex, trkBarCalConn1.Value, lvl / ampScale);
                // For the custom index the connector level box also shows the stored level; with
                // ampScale 1 this is the text as typed.
                if (cmboConn1Sel.SelectedIndex == 5)
                {
                    txtLvlConn1.Text = (ampScale == 1) ? txtBoxCon1MvLvl.Text : (lvl / ampScale).ToString();
                }
            }
        }

        private void btnCon2Set_Click(object sender, System.EventArgs e)
        {
            int calConn = 2;
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                if (AutoCal(calConn))
                    btnCalSaveCgs_Click(sender, e);	// is containted in AutoCal() with confirmation of 'save'
            }
            else
            {
                int lvl;
                if (!int.TryParse(txtBoxCon2MvLvl.Text, out lvl)) return;
                UpdateConnTestLevel(calConn, cmboConn2Sel.SelectedIndex, trkBarCalConn2.Value, lvl / ampScale);
                if (cmboConn2Sel.SelectedIndex == 5)
                    txtLvlConn2.Text = (ampScale == 1) ? txtBoxCon2MvLvl.Text : (lvl / ampScale).ToString();
            }
        }

        private void btnCon3Set_Click(object sender, System.EventArgs e)
        {
            int calConn = 3;
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                if (AutoCal(calConn))
                    btnCalSaveCgs_Click(sender, e);	// is containted in AutoCal() with confirmation of 'save'
            }
            else
            {
                int lvl;
                if (!int.TryParse(txtBoxCon3MvLvl.Text, out lvl)) return;
                UpdateConnTestLevel(calConn, cmboConn3Sel.SelectedIndex, trkBarCalConn3.Value, lvl / ampScale);
                if (cmboConn3Sel.SelectedIndex == 5)
                    txtLvlConn3.Text = (ampScale == 1) ? txtBoxCon3MvLvl.Text : (lvl / ampScale).ToString();
            }
        }

        /// <summary>
        /// Passes the connector, level index, DAC value and scaled level to cfgData in one call.
        /// </summary>
        private void UpdateConnTestLevel(int connNum, int lvlIndex, int dacVal, int voltLvl)
        {
            cfgData.UpdateConnLevelSetting(connNum, lvlIndex, dacVal, voltLvl);
        }

        private void btnCon1Reset_Click(object sender, System.EventArgs e)
        {
            DoCalReset(1, cmboConn1Sel.SelectedIndex);
        }

        private void btnCon2Reset_Click(object sender, System.EventArgs e)
        {
            DoCalReset(2, cmboConn2Sel.SelectedIndex);
        }

        private void btnCon3Reset_Click(object sender, System.EventArgs e)
        {
            DoCalReset(3, cmboConn3Sel.SelectedIndex);
        }

        /// <summary>
        /// Resets one connector's calibration for the selected level in both PHY sets, then reloads
        /// the text box and trackbar from the reset data.
        /// </summary>
        private void DoCalReset(int connNum, int sel)
        {
            cfgData.PHY1CalReset(connNum, sel);
            cfgData.PHY2CalReset(connNum, sel);
            // Defaults stays true only while the reset values are reloaded and is set back to
            // false at the end, so later configuration changes run with it off.
            cfgData.Defaults = true;
            ConfigData cfgSel;
            switch (connNum)
            {
                case 1:
                    // Only indexes up to 5 are reloaded; for higher indexes only the reset itself
                    // is done.
                    if (cmboConn1Sel.SelectedIndex <= 5)
                    {
                        cfgSel = cfgData.GetConnCfgData(CONN_NUM.CONN1);
                        // The PHY configuration is reloaded before the trackbar is read from
                        // RdacCalGet, so the slider shows the value after the reset.
                        cfgData.ChangePHYCfgEprom(txtBoxCon1MvLvl, ampScale, trkBarCalConn1, cmboConn1Sel.SelectedIndex, CARD_NUMBER.NUM1);
                        trkBarCalConn1.Value = cfgSel.RdacCalGet(0, cmboConn1Sel.SelectedIndex);
                    }
                    break;
                case 2:
                    if (cmboConn2Sel.SelectedIndex <= 5)
                    {
                        cfgSel = cfgData.GetConnCfgData(CONN_NUM.CONN2);
                        cfgData.ChangePHYCfgEprom(txtBoxCon2MvLvl, ampScale, trkBarCalConn2, cmboConn2Sel.SelectedIndex, CARD_NUMBER.NUM2);
                        trkBarCalConn2.Value = cfgSel.RdacCalGet(0, cmboConn2Sel.SelectedIndex);
                    }
                    break;
                case 3:
                    if (cmboConn3Sel.SelectedIndex <= 5)
                    {
                        cfgSel = cfgData.GetConnCfgData(CONN_NUM.CONN3);
                        cfgData.ChangePHYCfgEprom(txtBoxCon3MvLvl, ampScale, trkBarCalConn3, cmboConn3Sel.SelectedIndex, CARD_NUMBER.NUM3);
                        trkBarCalConn3.Value = cfgSel.RdacCalGet(0, cmboConn3Sel.SelectedIndex);
                    }
                    break;
            }
            cfgData.Defaults = false;
        }


        /// <summary>
        /// After OK, all calibration data is set back to defaults and the configure tab is rebuilt
        /// so the controls show the new values.
        /// </summary>
        private void calDefaults_Click(object sender, System.EventArgs e)
        {
            if (MessageBox.Show("This will overwrite your calibration file to default settings" + System.Environment.NewLine +
                "Are you sure you want to continue? ", "FENVENIA-SQT", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                Application.DoEvents();
                cfgData.SetDefaults();
                InitConfigureTab();
                MessageBox.Show("Current test levels back to defaults", "FENVENIA-SQT", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Loops until the calibration is saved or the user declines to create a file.
        /// </summary>
        private void btnCalSaveCgs_Click(object sender, System.EventArgs e)
        {
            while (true)
            {
                // When the file exists, calibration runs with the new-calibration choice, and the
                // lowest and highest levels are stored in m_LowestLvl and m_HighestLvl.
                bool exists = LantaVel.Config.Exist;
                if (exists)
                {
                    // Each of the three connector objects then receives its own connector's data,
                    // so Connector1 to Connector3 must be set up before this runs.
                    cfgData.Calibration(doNewCalibrate.Checked, out m_LowestLvl, out m_HighestLvl);
                    Connector1.UpdateConfigData(cfgData.GetConnCfgData(CONN_NUM.CONN1));
                    Connector2.UpdateConfigData(cfgData.GetConnCfgData(CONN_NUM.CONN2));
                    Connector3.UpdateConfigData(cfgData.GetConnCfgData(CONN_NUM.CONN3));
                    MessageBox.Show("Updates have been saved", "FENVENIA-SQT", MessageBoxButtons.OK);
                    break;
                }
                else
                {
                    string msg = "No calibration file found. Do you wish to create a calibration file with default settings?";
                    string title = "Calibration File";
                    MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                    DialogResult retVal;
                    retVal = MessageBox.Show(msg, title, buttons);
                    // Yes sets Exist and the loop checks again; No leaves without saving.
                    if (retVal == DialogResult.Yes)
                        LantaVel.Config.Exist = true;
                    else
                        break;
                }

            }
        }

        /// <summary>
        /// Switches the tab into adjusted-calibration mode: level combos and sliders are locked,
        /// level boxes become read-only and the set/reset buttons are disabled.
        /// </summary>
        private void useCalAdjSet_Click(object sender, System.EventArgs e)
        {
            trkBarCalConn1.Enabled = false;
            trkBarCalConn2.Enabled = false;
            trkBarCalConn3.Enabled = false;
            cmboConn1Sel.Enabled = false;
            // Each combo is set to the last entry; the third connector is changed only when more
            // than two ports are tested.
            cmboConn1Sel.SelectedIndex = cmboConn1Sel.Items.Count - 1;
            cmboConn2Sel.Enabled = false;
            cmboConn2Sel.SelectedIndex = cmboConn1Sel.Items.Count - 1;
            if (m_PortsToTest > 2)
            {
                cmboConn3Sel.Enabled = false;
                cmboConn3Sel.SelectedIndex = cmboConn1Sel.Items.Count - 1;
            }

            txtBoxCon1MvLvl.ReadOnly = true;
            txtBoxCon2MvLvl.ReadOnly = true;
            txtBoxCon3MvLvl.ReadOnly = true;
            btnCon1Set.Enabled = false;
            btnCon2Set.Enabled = false;
            btnCon3Set.Enabled = false;
            btnCon1Reset.Enabled = false;
            btnCon2Reset.Enabled = false;
            btnCon3Reset.Enabled = false;
            // The default level and amplitude groups are usable only when the selected
            // configuration is calibrated.
            grpBoxDfltTstLvl.Enabled = GetConfigDataSel().IsCalibrated;
            grpBoxVtgAmplitude.Enabled = GetConfigDataSel().IsCalibrated;

        }
        /// <summary>
        /// Opposite of adjusted mode: combos go to index 0 and the level boxes, set and reset
        /// buttons become editable, while the default level and amplitude groups are locked. The
        /// third combo is enabled only for more than two ports, though its index is reset in every
        /// case.
        /// </summary>
        private void doNewCalibrate_Click(object sender, System.EventArgs e)
        {
            cmboConn1Sel.Enabled = true;
            cmboConn1Sel.SelectedIndex = 0;
            cmboConn2Sel.Enabled = true;
            cmboConn2Sel.SelectedIndex = 0;
            cmboConn3Sel.Enabled = (m_PortsToTest > 2);
            cmboConn3Sel.SelectedIndex = 0;
            txtBoxCon1MvLvl.ReadOnly = false;
            txtBoxCon2MvLvl.ReadOnly = false;
            txtBoxCon3MvLvl.ReadOnly = false;
            grpBoxDfltTstLvl.Enabled = false;
            grpBoxVtgAmplitude.Enabled = false;
            btnCon1Set.Enabled = true;
            btnCon2Set.Enabled = true;
            btnCon3Set.Enabled = true;
            btnCon1Reset.Enabled = true;
            btnCon2Reset.Enabled = true;
            btnCon3Reset.Enabled = true;
        }

        /// <summary>
        /// Clamps the typed level to ampScale times 772: with ampScale 2 the cap is 1544, so 1600
        /// becomes 1544. An empty box becomes "0", and text that does not parse as a whole number
        /// is left for the set button to reject.
        /// </summary>
        private void txtBoxCon1MvLvl_Changed(object sender, System.EventArgs e)
        {
            int maxLvl = 772;
            if (txtBoxCon1MvLvl.Text != "")
            {
                int lvl;
                if (int.TryParse(txtBoxCon1MvLvl.Text, out lvl) && lvl > ampScale * maxLvl)
                    txtBoxCon1MvLvl.Text = (ampScale * maxLvl).ToString();
            }
            else
                txtBoxCon1MvLvl.Text = "0";
        }

        private void txtBoxCon2MvLvl_Changed(object sender, System.EventArgs e)
        {
            int maxLvl = 772;
            if (txtBoxCon2MvLvl.Text != "")
            {
                int lvl;
                if (int.TryParse(txtBoxCon2MvLvl.Text, out lvl) && lvl > ampScale * maxLvl)
                    txtBoxCon2MvLvl.Text = (ampScale * maxLvl).ToString();
            }
            else
                txtBoxCon2MvLvl.Text = "0";
        }


        private void txtBoxCon3MvLvl_Changed(object sender, System.EventArgs e)
        {
            int maxLvl = 772;
            if (txtBoxCon3MvLvl.Text != "")
            {
                int lvl;
                if (int.TryParse(txtBoxCon3MvLvl.Text, out lvl) && lvl > ampScale * maxLvl)
                    txtBoxCon3MvLvl.Text = (ampScale * maxLvl).ToString();
            }
            else
                txtBoxCon3MvLvl.Text = "0";
        }

        /// <summary>
        /// Keeps the three tone counts within MAX_TONE_CNT in total. When the total is too high,
        /// TestToneOutOfRange lowers one count and warns, and this count is stored only if the
        /// total then fits.
        /// </summary>
        private void bSpdUpDwn_Changed(object sender, System.EventArgs e)
        {
            if ((bSpdUpDwn.Value + spdNoAckUpDwn.Value + spdWAckUpDwn.Value) > MAX_TONE_CNT)
            {
                // m_ToneCntTestBusy is set for the whole correction, so a handler re-entered by
                // the corrected control value does not correct again or show a second warning.
                if (!m_ToneCntTestBusy)
                {
                    TestToneOutOfRange();
                    // The flag is cleared only after the correction returns.
                    m_ToneCntTestBusy = false;
                    // Each tone count is stored for every tested port, from index 0 to
                    // m_PortsToTest - 1.
                    if ((bSpdUpDwn.Value + spdNoAckUpDwn.Value + spdWAckUpDwn.Value) <= MAX_TONE_CNT)
                        for (int i = 0; i < m_PortsToTest; i++)
                            cfgData.TonesBeforeSpeed(i, (int)bSpdUpDwn.Value);
                }
            }
            else
                for (int i = 0; i < m_PortsToTest; i++)
                    cfgData.TonesBeforeSpeed(i, (int)bSpdUpDwn.Value);
        }

        private void spdNoAckUpDwn_Changed(object sender, System.EventArgs e)
        {
            if ((bSpdUpDwn.Value + spdNoAckUpDwn.Value + spdWAckUpDwn.Value) > MAX_TONE_CNT)
            {
                if (!m_ToneCntTestBusy)
                {
                    TestToneOutOfRange();
                    m_ToneCntTestBusy = false;
                    if ((bSpdUpDwn.Value + spdNoAckUpDwn.Value + spdWAckUpDwn.Value) <= MAX_TONE_CNT)
                        for (int i = 0; i < m_PortsToTest; i++)
                            cfgData.TonesSpeedNoAck(i, (int)spdNoAckUpDwn.Value);
                }
            }
            else
                for (int i = 0; i < m_PortsToTest; i++)
                    cfgData.TonesSpeedNoAck(i, (int)spdNoAckUpDwn.Value);
        }

        /// <summary>
        /// Unlike the other two tone handlers, this one does not store its count again after a
        /// correction.
        /// </summary>
        private void spdWAckUpDwn_Changed(object sender, System.EventArgs e)
        {
            if ((bSpdUpDwn.Value + spdNoAckUpDwn.Value + spdWAckUpDwn.Value) > MAX_TONE_CNT)
            {
                if (!m_ToneCntTestBusy)
                {
                    this.TestToneOutOfRange();
                    m_ToneCntTestBusy = false;
                }
            }
            else
                for (int i = 0; i < m_PortsToTest; i++)
                    cfgData.TonesSpeedAck(i, (int)spdWAckUpDwn.Value);
        }


        /// <summary>
        /// Lowers one count by one, in a fixed order: with-ack first, then before-speed, then
        /// no-ack. Example: with-ack 0 and before-speed 3 gives before-speed 2. The caller clears
        /// the busy flag.
        /// </summary>
        private void TestToneOutOfRange()
        {
            m_ToneCntTestBusy = true;
            if (spdWAckUpDwn.Value > 0)
            {
                spdWAckUpDwn.Value--;
            }
            else
            {
                if (bSpdUpDwn.Value > 0)
                {
                    bSpdUpDwn.Value--;
                }
                else
                {
                    if (spdNoAckUpDwn.Value > 0)
                    {
                        spdNoAckUpDwn.Value--;
                    }
                }
            }
            MessageBox.Show(rcMgr.GetString("MsgInvalidToneCnt"), "SQT Toning Config Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// The same register offset goes to every tested port.
        /// </summary>
        private void toneRegOffset_Change(object sender, EventArgs e)
        {
            for (int i = 0; i < m_PortsToTest; i++)
                cfgData.TriggerOffset(i, (int)toneRegOffUpDwn.Value);
        }

        /// <summary>
        /// The same trigger delay goes to every tested port.
        /// </summary>
        private void trigDelay_Changed(object sender, EventArgs e)
        {
            for (int i = 0; i < m_PortsToTest; i++)
                cfgData.TriggerDelay(i, (int)trgDelayUpDwn.Value);
        }

        private void frmMain_Load(object sender, System.EventArgs e)
        {

        }

        private void btnChngRcvPath_Click(object sender, System.EventArgs e)
        {
            // The dialog opens on the current folder and file name joined with a backslash.
            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.FileName = tbRxPath.Text + "\\" + txtBERTUUT.Text;
            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                // The chosen path is split at its last folder separator. The file name goes to the
                // text box, and only the folder is kept in the configuration.
                int index = saveFile.FileName.LastIndexOfAny(new char[] { '\\', '/' });
                txtBERTUUT.Text = saveFile.FileName.Substring(index + 1);
                tbRxPath.Text = saveFile.FileName.Substring(0, index);
                cfgData.BertResultPath = tbRxPath.Text;
            }
        }

        private void btnNewTxPath_Click(object sender, System.EventArgs e)
        {
            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.FileName = tbTxPath.Text + "\\" + txtRunLabel.Text;
            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                // Same split as for the receive path: the file name goes to the run label, and
                // only the folder is stored as the SIT result path.
                int index = saveFile.FileName.LastIndexOfAny(new char[] { '\\', '/' });
                txtRunLabel.Text = saveFile.FileName.Substring(index + 1);
                tbTxPath.Text = saveFile.FileName.Substring(0, index);
                cfgData.SitResultPath = tbTxPath.Text;
            }
        }

        /// <summary>
        /// Sends one test tone with the current configuration.
        /// </summary>
        private void btnTestTone_Click(object sender, System.EventArgs e)
        {
            // With S800 selected and an SSIB test active, the stepped speed from the back-step
            // countdown is used; otherwise the connection speed comes from TxConnectionSpeed.
            qSQT.sit.Speed = (txToneSpdS800.Checked && SSIBTestActive) ? m_lastSpeed : TxConnectionSpeed();
            // Tone registers come from port 0's settings only, and they are loaded before
            // StartTone.
            qSQT.sit.SetToneRegisters(cfgData.TonesBeforeSpeed(0), cfgData.TonesSpeedNoAck(0), cfgData.TonesSpeedAck(0), cfgData.TriggerOffset(0), cfgData.TriggerDelay(0));
            qSQT.sit.StartTone();
        }

        /// <summary>
        /// Selecting S100 stores that speed for every tested port and checks the matching test
        /// speed button. A wait cursor and an update label are shown while it runs.
        /// </summary>
        private void rxConSpdS100_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            bool retVal = true;
            this.Cursor = Cursors.WaitCursor;
            this.labelConnSpdUpdate.Visible = true;
            for (int i = 0; i < m_PortsToTest; i++)
                cfgData.RxConnectionSpeed(i, CONN_SPEEDK.SPEEDk_S100);
            // retVal starts true, so the hardware speed changes only when the SQT module is active
            // and no UUT is found; in every other case only the stored setting changes.
            this.tstSpdS100.Checked = true;
            // Check to see if connection active
            if (SQTModActive)
                retVal = (UUTisConnected()); // return if connection is active
            // A connected UUT has already been warned about in UUTisConnected, so here the speed
            // is simply not applied.
            if(!retVal)
            {
                SetConnectionSpeed(CONN_SPEEDK.SPEEDk_S100, true);
            }
            labelConnSpdUpdate.Visible = false;
            this.Cursor = Cursors.Default;
        }
        #endregion
    }
}
