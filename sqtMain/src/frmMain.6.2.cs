/*
 * Event handlers of the main form that move the SIT test sequence backwards, toggle hidden modes
 * from the keyboard, switch between two- and three-port devices, and edit calibration, toning,
 * speed and result-path settings. Most handlers read form controls and write through cfgData, then
 * push settings to qSQT or the Connector objects. Back-stepping depends on shared state: m_SITmode
 * is the step being left and m_lastSITmode the step recorded before it; SetupSitTestMode is then
 * called to rebuild the screen. The cached combo indices (cmboConnNSel_index) are written by the
 * combo handlers and read back by SetNewRdacValue, so a slider moved after a combo change uses the
 * new selection.
 */
using System;
using System.IO;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using System.Resources;


using lantaVel;




namespace sqtMain
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Goes back one step from the current SIT state. Each case picks the new m_SITmode and
        /// m_lastSITmode and usually calls SetupSitTestMode to rebuild the controls. Under SSIB the
        /// S800 speed is walked down through m_lastSpeed, so a port can be revisited at each lower
        /// speed before the previous port is reached. States with no case, such as SIT_DONE, leave
        /// everything unchanged.
        /// </summary>
        private void btnBkStep_Click(object sender, System.EventArgs e)
        {
            switch(m_SITmode)
            {		
                // Leaving the UUT step ends the sequence: both the current and last mode become
                // SIT_DONE.
                case SITstate.SIT_UUT :
                    m_lastSITmode = SITstate.SIT_DONE;
                    m_SITmode = m_lastSITmode;
                    SetupSitTestMode( m_SITmode );
                    break;

                // From calibration the screen goes back to the test setup options. The mode is not
                // changed, and Refresh repaints at once instead of waiting for the next paint
                // message.
                case SITstate.SIT_CAL :
                    pnlTxResultFileName.Visible = false;
                    btnReAcquire.Visible = false;
                    btnReAcquire.Enabled = false;
                    btnRtryStep.Visible = false;
                    grpTxTest.Text = "Test Setup";
                    lblSITstatus.Text = "Select UUT Port test options";
                    tabTxOptions.Visible = true;
                    this.Refresh();
                    break;

                case SITstate.SIT_TP0 :					//means I am inSIT_TP0 trying to go to SIT_CAL or other
                    tabTxOptions.Visible = false;
                    pbSITsteps.Visible = true;
                    btnRtryStep.Visible = true;
                    // Clearing m_PortInitComplete makes the step being entered initialise its port
                    // again.
                    m_PortInitComplete = false;
                    // Without SSIB, port 0 steps back to calibration. With SSIB it steps through
                    // the lower speeds first.
                    if(!SSIBModActive)
                    {
                        m_SITmode = SITstate.SIT_CAL;
                        m_lastSITmode = m_SITmode;
                        SetupForCalibration();
                    }
                    else
                    {
                        b_mBackStep = true;	// back-stepping is true
                        // With S800 checked and m_lastSpeed 2, the next mode is SIT_TP1 and the
                        // speed drops to 1. At speed 0 the mode becomes SIT_UUT_OUT, and only then
                        // is it also recorded as the last mode.
                        m_SITmode = ( txToneSpdS800.Checked && m_lastSpeed > 0 ) ? SITstate.SIT_TP1 : SITstate.SIT_UUT_OUT;
                        if(m_SITmode == SITstate.SIT_UUT_OUT)
                        {
                            m_lastSITmode = m_SITmode;
                        }
                        // The speed goes down by one while it is above 0. At 0 it is reset from
                        // the speed check boxes: 2 for S400, 1 for S200, otherwise 0.
                        if( txToneSpdS800.Checked)
                            if ( m_lastSpeed >0 ) 
                                m_lastSpeed-- ;
                            else
                                m_lastSpeed = (txToneSpdS400.Checked ) ? 2 : (txToneSpdS200.Checked ) ? 1 : 0;
                        qSQT.sit.Speed = m_lastSpeed ;	// trying to stop a weird thing where speed stays highest
                        SetupSitTestMode( m_SITmode );
                    }
                    break;

                case SITstate.SIT_TP1 :
                    m_PortInitComplete = false;
                    if(SSIBModActive)
                    {
                        // Under SSIB the target from port 1 is SIT_TP2 while S800 still has a
                        // lower speed to run. Otherwise it is SIT_TP1 when all ports or port 0 are
                        // checked. Failing those, it is SIT_UUT_OUT when the run started at port
                        // 1, and SIT_TP0 when it did not.
                        if( txchkAllPorts.Checked ) 
                            m_SITmode = (txToneSpdS800.Checked && m_lastSpeed >0)? SITstate.SIT_TP2 :  SITstate.SIT_TP1;
                        else if( txChkPort0.Checked ) 
                            m_SITmode = (txToneSpdS800.Checked && m_lastSpeed >0)? SITstate.SIT_TP2 :  SITstate.SIT_TP1;
                        else m_SITmode = (m_lastSpeed >0 )? SITstate.SIT_TP2: (m_startPort == 1)?SITstate.SIT_UUT_OUT: SITstate.SIT_TP0;
                        // With S800 checked the speed steps down, and at 0 it wraps back to 2 so
                        // the earlier port starts again at its top S800 speed.
                        if( txToneSpdS800.Checked)
                            if ( m_lastSpeed > 0) m_lastSpeed-- ;
                            else
                            {
                                if(m_SITmode != SITstate.SIT_DONE)
                                {
                                    if( txToneSpdS800.Checked)
                                        m_lastSpeed=2;
                                    else
                                        m_lastSpeed = (txToneSpdS400.Checked ) ? 2 : (txToneSpdS200.Checked ) ? 1 : 0 ;
                                }
                            }
                        qSQT.sit.Speed = m_lastSpeed ;				
                        // The back-step flag is set only when the target is SIT_UUT_OUT or
                        // SIT_TP1.
                        b_mBackStep = ( m_SITmode == SITstate.SIT_UUT_OUT )? true :( m_SITmode == SITstate.SIT_TP1 )? true: false;
                    }
                    // When the run started at port 0, or SSIB is active, the screen goes to the
                    // chosen step. Without SSIB that step is forced to port 0, and the last mode
                    // becomes calibration.
                    if(m_startPort == 0 || SSIBModActive)
                    {
                        if(!SSIBModActive)m_SITmode = SITstate.SIT_TP0;
                        m_lastSITmode = ( SSIBModActive ) ? SITstate.SIT_SE_MEAS0 : SITstate.SIT_CAL;
                        SetupSitTestMode( m_SITmode );
                    }
                    else
                    {
                        // Otherwise (no SSIB and the run did not start at port 0) there is no
                        // earlier port, so the form goes back to calibration.
                        tabTxOptions.Visible = false;
                        pbSITsteps.Visible = true;
                        btnRtryStep.Visible = true;
                        m_SITmode = ( SSIBModActive ) ? SITstate.SIT_SE_MEAS0 : SITstate.SIT_CAL;
                        m_lastSITmode = m_SITmode;
                        if(!SSIBModActive)SetupForCalibration();
                    }
                    break;

                case SITstate.SIT_TP2 :
                    m_PortInitComplete = false;
                    // First the recorded last mode is moved one step back from what it was, based
                    // on which ports are checked and where the run started. The new current mode
                    // is chosen after that.
                    switch( m_lastSITmode )
                    {
                        case SITstate.SIT_TP0 :	
                            m_lastSITmode = ( SSIBModActive ) ? SITstate.SIT_SE_MEAS0 : SITstate.SIT_CAL;
                            break;
                        case SITstate.SIT_TP1 :
                            m_lastSITmode =  ( m_startPort == 0 )? SITstate.SIT_TP1 : SITstate.SIT_CAL;
                            break;
                        case SITstate.SIT_TP2 :
							// The last mode stays SIT_TP2 when port 1 is checked, becomes SIT_TP1
							// when only port 0 is checked, and otherwise becomes calibration.
							m_lastSITmode = ( txChkPort1.Checked ) ? SITstate.SIT_TP2:( txChkPort0.Checked ) ? SITstate.SIT_TP1: SITstate.SIT_CAL;
                            break;
                        default :
                            break;
                    }
                    if( SSIBModActive )
                    {
                        // Under SSIB, SIT_TP2S4TH is chosen while S800 has a lower speed left.
                        // Otherwise the port check boxes decide, with SIT_UUT_OUT used when the
                        // run started at port 2.
                        if( txchkAllPorts.Checked )  m_SITmode = ( txToneSpdS800.Checked && m_lastSpeed > 0) ?  SITstate.SIT_TP2S4TH :SITstate.SIT_TP2;
                        else if( txChkPort1.Checked ) m_SITmode = ( txToneSpdS800.Checked && m_lastSpeed > 0) ?  SITstate.SIT_TP2S4TH :SITstate.SIT_TP2;
                        else if( txChkPort0.Checked ) m_SITmode = ( txToneSpdS800.Checked && m_lastSpeed > 0) ?  SITstate.SIT_TP2S4TH:SITstate.SIT_TP1;
                        else m_SITmode = (m_lastSpeed >0 )? SITstate.SIT_TP2S4TH: ( m_startPort == 2) ? SITstate.SIT_UUT_OUT : SITstate.SIT_TP0;
                        // Same speed handling as for port 1: decrement while above 0, and at 0
                        // wrap back to 2 with S800 checked.
                        if( txToneSpdS800.Checked)
                            if ( m_lastSpeed >0 ) m_lastSpeed-- ;
                            else
                            {
                                if(m_SITmode != SITstate.SIT_DONE)
                                {
                                    if( txToneSpdS800.Checked)
                                        m_lastSpeed=2;
                                    else 
                                        m_lastSpeed = (txToneSpdS400.Checked ) ? 2 : (txToneSpdS200.Checked ) ? 1 : 0;
                                }
                            }
                        qSQT.sit.Speed = m_lastSpeed ;
                        // The back-step flag is set only when the new mode is SIT_UUT_OUT or
                        // SIT_TP2.
                        b_mBackStep = ( m_SITmode == SITstate.SIT_UUT_OUT )? true :( m_SITmode == SITstate.SIT_TP2 )? true: false;
                    }
                    else
                    {
                        // Without SSIB the mode follows the checked ports: port 1 gives SIT_TP2,
                        // port 0 gives SIT_TP1, and otherwise calibration.
                        m_SITmode =  ( txChkPort1.Checked ) ?  SITstate.SIT_TP2:( txChkPort0.Checked ) ? SITstate.SIT_TP1: SITstate.SIT_CAL ;
                    }
                    SetupSitTestMode( m_SITmode );
                    break;

                // The SE measurement steps unwind in order, MEAS2 to MEAS1 to MEAS0 to SIT_TP0,
                // and each records the step before it as the last mode.
                case SITstate.SIT_SE_MEAS0 :
                    m_PortInitComplete = false;
                    m_SITmode = SITstate.SIT_TP0;
                    // After going back to port 0, the last mode is SIT_SE_MEAS2 under SSIB and
                    // calibration without it.
                    m_lastSITmode = ( SSIBModActive ) ? SITstate.SIT_SE_MEAS2 : SITstate.SIT_CAL;
                    SetupSitTestMode( m_SITmode );
  				    break;

                case SITstate.SIT_SE_MEAS1 :
                    m_PortInitComplete = false;
                    m_SITmode = SITstate.SIT_SE_MEAS0;
                    m_lastSITmode = SITstate.SIT_TP0;
                    SetupSitTestMode( m_SITmode );
                    break;

                case SITstate.SIT_SE_MEAS2 :
                    m_PortInitComplete = false;
                    m_SITmode = SITstate.SIT_SE_MEAS1;
                    m_lastSITmode = SITstate.SIT_SE_MEAS0;
                    SetupSitTestMode( m_SITmode );
                    break;

                // From the report step the sequence goes back to the last port tested: port 2 when
                // all ports are checked, otherwise the port given by m_endPort. Any m_endPort
                // other than 0 or 1 selects SIT_TP2.
                case SITstate.SIT_SAVE_REPORT :
                    m_PortInitComplete = false;
                    if( txchkAllPorts.Checked )
                    {
                        m_SITmode = SITstate.SIT_TP2;
                    }
                    else
                    {
                        if( m_endPort == 0 ) m_SITmode = SITstate.SIT_TP0;
                        else if( m_endPort == 1 ) m_SITmode = SITstate.SIT_TP1;
                        else m_SITmode = SITstate.SIT_TP2;
                    }
                    m_lastSITmode = m_SITmode;
                    SetupSitTestMode( m_SITmode );
                    break;

                default :
                    break;
            }
        }

        /// <summary>
        /// Hidden keyboard toggles. They work only while no test loop runs, and only with both
        /// Shift and Ctrl held; the other modifiers are ignored by the mask.
        /// </summary>
        private void RcvKeyPressEventHandler(object sender, KeyPressEventArgs e)
		{
			// Character code 4 with Shift+Ctrl flips the visibility of radioButton4. Without SSIB
			// it also enables the BERT select button unless the form is SIB-only.
			if(!doTestLoop && (((Control.ModifierKeys & (Keys.Shift | Keys.Control))== (Keys.Shift | Keys.Control)) && e.KeyChar == (char)4))
			{
                if(!SSIBModActive)rxSelBertBtn.Enabled = (SIBOnly)? false : true;
				radioButton4.Visible = !radioButton4.Visible;
			}

			// A key whose character equals MAX_OUT_DELTA asks for confirmation and then switches
			// virtual SIT mode. The prompt text depends on the current visaDebug state.
			if(!doTestLoop && (((Control.ModifierKeys & (Keys.Shift | Keys.Control))== (Keys.Shift | Keys.Control)) && e.KeyChar == MAX_OUT_DELTA))
			{
				if(MessageBox.Show((visaDebug) ? rcMgr.GetString("MsgVirtualMODEOff") : rcMgr.GetString("MsgVirtualMODEOn"),"Virtual SIT Mode",
					MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
				{
					// VirtualDevice is set to the opposite of the mode shown in the prompt. The
					// values below then read visaDebug after that assignment.
					if(visaDebug)
						VirtualDevice = false;
					else
						VirtualDevice = true;

					qSQT.viChannel.VirtualDevice = visaDebug;
					qSQT.sit.VirtualDevice = visaDebug;
					// Only one select button is tied to the mode: the SIT button without SSIB, or
					// the DS SIT button with SSIB.
					if( !SSIBModActive ) txSelSitBtn.Enabled = visaDebug;
					else txSelDSSitBtn.Enabled = visaDebug;
				}
			}
		}

		private void TxKeyPressEventHandler(object sender, KeyPressEventArgs e)
		{
		}

		/// <summary>
		/// Ending the test jumps straight to the UUT-out step with the end flag set, and skips any
		/// remaining ports or speeds.
		/// </summary>
		private void btnTestEnd_Click(object sender, System.EventArgs e)
		{
			m_PortInitComplete = false;
			b_mEndTest = true;
			m_SITmode = SITstate.SIT_UUT_OUT;
			SetupSitTestMode( m_SITmode );
		}

        /// <summary>
        /// Reconfigures the form for a three-port device: port 2 is shown and checked, and the last
        /// port becomes 2. The UUT is marked disconnected so it has to be reconnected.
        /// </summary>
        private void rdbtn3Ports_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rdbtn3Ports.Checked)
            {
                m_UUTConnected = false;
                m_endPort = 2;
				m_ThreePortDevice = true;
                rcvChkPort2.Checked = true;
				rcvChkPort2.Enabled = true;
				label13.Visible = true;
				txtPort2TotRecv.Visible = true;
				txtPort2Errors.Visible = true;

                lblBERTresult.Text = "Configuring SQT...";
                // DoEvents repaints the status label before the half-second Sleep blocks the UI
                // thread and the connection is changed.
                Application.DoEvents();
                Thread.Sleep(500);
                ChangeConnection(0);
				SetVerifyChecks( 3 );
                lblBERTresult.Text = "Connect UUT to SQT:             Error Rate connectors";
            }
        }

        /// <summary>
        /// Reconfigures the form for a two-port device. Port 2's controls are hidden, and the last
        /// port becomes 1.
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
                ChangeConnection(0);   
                // Connector3 may be null. When it exists, both of its port flags are cleared so a
                // two-port setup does not report the third connector as connected.
                if( Connector3 != null )
					{
						Connector3.PortAConnected = false;
						Connector3.PortBConnected = false;
					}	
				
				SetVerifyChecks( 2 );
                lblBERTresult.Text = "Connect UUT to SQT:             Error Rate connectors";
            }
        }

        /// <summary>
        /// A count of 2 clears and disables the port 2 verify check. Any other count checks all
        /// three ports and enables port 2.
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
                chkTstP0.Checked = true;
				chkTstP1.Checked = true;
				chkTstP2.Checked = true;
                chkTstP2.Enabled = true;
            }
        }

        /// <summary>
        /// Enables the SQT ports before the debug tab is shown and reinitialised. The flat style
        /// marks Configure as the active selector button.
        /// </summary>
        private void btnConfigure_Click(object sender, EventArgs e)
        {
            qSQT.EnablePorts();
            tabControl1.SelectedTab = tabDebug4;
            lastSelectedTab = this.tabDebug4;

            btnConfigure.FlatStyle = FlatStyle.Flat;
            rxSelBertBtn.FlatStyle = FlatStyle.Standard;
            txSelSitBtn.FlatStyle = FlatStyle.Standard;
            radioButton4.FlatStyle = FlatStyle.Standard;
            dSelDebugBtn.FlatStyle = FlatStyle.Standard;

            InitConfigureTab();

        }

        /// <summary>
        /// Returns whether TestForUUT detects a UUT, and warns the user when one is found. Callers
        /// use a true result to skip changing the connection speed.
        /// </summary>
        private Boolean UUTisConnected()
        {
            Boolean retVal = false;
            if (retVal = TestForUUT())
            {
                MessageBox.Show(rcMgr.GetString("MsgConnSpeedChange"), "SQT Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return retVal;
        }
        #region Calibration Tab Events

        #region ComboBox Events
        /************************************************/
        /*          Connector 1 CalAdj Combo Box Event  */
        /************************************************/
        private void cmboConn1Sel_Changed(object sender, EventArgs e)
        {
            // The EEPROM configuration is reloaded only when the selection really changes. The
            // cached index is updated either way, and SetNewRdacValue reads it later.
            if (cmboConn1Sel_index != cmboConn1Sel.SelectedIndex)
                cfgData.ChangePHYCfgEprom(txtBoxCon1MvLvl, ampScale, trkBarCalConn1, cmboConn1Sel.SelectedIndex, (LantaVel.CARD_NUMBER)1);
            cmboConn1Sel_index = cmboConn1Sel.SelectedIndex;
        }

        /************************************************/
        /*          Connector 2 CalAdj Combo Box Event  */
        /***********************************************/
        private void cmboConn2Sel_Changed(object sender, EventArgs e)
        {
            if (cmboConn2Sel_index != cmboConn2Sel.SelectedIndex)
                cfgData.ChangePHYCfgEprom(txtBoxCon2MvLvl, ampScale, trkBarCalConn2, cmboConn2Sel.SelectedIndex, (LantaVel.CARD_NUMBER)2);
            cmboConn2Sel_index = cmboConn2Sel.SelectedIndex;
        }

        /************************************************/
        /*          Connector 3 CalAdj Combo Box Event  */
        /************************************************/
        private void cmboConn3Sel_Changed(object sender, EventArgs e)
        {
            if (cmboConn3Sel_index != cmboConn3Sel.SelectedIndex)
                cfgData.ChangePHYCfgEprom(txtBoxCon3MvLvl, ampScale, trkBarCalConn3, cmboConn3Sel.SelectedIndex, (LantaVel.CARD_NUMBER)3);
            cmboConn3Sel_index = cmboConn3Sel.SelectedIndex;
        }

        #endregion

        #region Slider Events
        /************************************************/
        /*          Connector 1 RDAC  Scroll Events     */
        /************************************************/
        private void trkBarCalConn1_Scroll(System.Object sender, System.EventArgs e)
        {
            SetNewRdacValue(1, txtBoxCon1MvLvl.ReadOnly);
        }

        /************************************************/
        /*          Connector 2 RDAC  Scroll Events     */
        /************************************************/
        private void trkBarCalConn2_Scroll(System.Object sender, System.EventArgs e)
        {
            SetNewRdacValue(2, txtBoxCon2MvLvl.ReadOnly);
        }

        /************************************************/
        /*          Connector 3 RDAC  Scroll Events     */
        /************************************************/
        private void trkBarCalConn3_Scroll(System.Object sender, System.EventArgs e)
        {
            SetNewRdacValue(3, txtBoxCon3MvLvl.ReadOnly);
        }

        /// <summary>
        /// Applies a slider's RDAC value for connector 1 to 3; any other number returns without
        /// effect. The value always goes to cfgData. When the level box is read-only (CalAdj mode),
        /// the box shows the level derived from the value instead of the typed one. Selection 5
        /// (custom voltage) also mirrors the value on the custom slider.
        /// </summary>
        private void SetNewRdacValue(int connNum, Boolean readOnly)
        {
            int RdacValue = 0;
            int sel;
            LantaVel.ConfigData cfgConnData;
            TextBox txtBoxMvLvl;

            switch (connNum)
            {
                case 1:
                    RdacValue = trkBarCalConn1.Value;
                    cfgConnData = cfgData.GetConnCfgData(LantaVel.CONN_NUM.MAXCONN1);
                    txtBoxMvLvl = txtBoxCon1MvLvl;
                    sel = cmboConn1Sel_index;
                    break;
                case 2:
                    RdacValue = trkBarCalConn2.Value;
                    cfgConnData = cfgData.GetConnCfgData(LantaVel.CONN_NUM.MAXCONN2);
                    txtBoxMvLvl = txtBoxCon2MvLvl;
                    sel = cmboConn2Sel_index;
                    break;
                case 3:
                    RdacValue = trkBarCalConn3.Value;
                    cfgConnData = cfgData.GetConnCfgData(LantaVel.CONN_NUM.MAXCONN3);
                    txtBoxMvLvl = txtBoxCon3MvLvl;
                    sel = cmboConn3Sel_index;
                    break;
                default:
                    return;
            }

            if (readOnly)
            {
                int val = cfgConnData.RdacVal(0, RdacValue);
                txtBoxMvLvl.Text = val.ToString();
            }
            cfgData.SetRDACValue(connNum, RdacValue);

            if (sel == 5)
            {
                // The custom slider runs in the opposite direction, so a higher RDAC value puts it
                // lower, measured down from MAXRCVSLIDER.
                trackBarCustom.Value = MAXRCVSLIDER - RdacValue;
                lblMV.Text = cfgConnData.VoutLevel(0, 5).ToString() + "mV";
            }
        }


        #endregion

        #region Set Button Events
        /************************************************/
        /*          Connector 1 Set Cal Branch   Event  */
        /************************************************/
        private void btnCon1Set_Click(object sender, System.EventArgs e)
        {
            int connNum = 1;
            // Ctrl+click runs automatic calibration for this connector and saves the settings only
            // when it succeeds. A plain click stores the typed level.
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                if (AutoCal(connNum))
                {
                    btnCalSaveCgs_Click(sender, e);
                }
            }
            else
            {
                // Text that is not a whole number is not stored. The stored level is the box value
                // divided by ampScale; for example, 1000 with ampScale 2 gives 500.
                int lvl;
                if (!int.TryParse(txtBoxCon1MvLvl.Text, out lvl)) return;
                UpdateConnTestLevel(connNum, cmboConn1Sel.SelectedIndex, trkBarCalConn1.Value, lvl / ampScale);
                if (cmboConn1Sel.SelectedIndex == 5) //Custom voltage
                {
                    // When ampScale is 1 the typed text is copied as is. Otherwise the integer
                    // quotient is shown, so 1001 with ampScale 2 displays 500.
                    txtLvlConn1.Text = (ampScale == 1) ? txtBoxCon1MvLvl.Text : (lvl / ampScale).ToString();
                }
            }
        }

        /************************************************/
        /*          Connector 2 Set Cal Branch   Event  */
        /************************************************/
        private void btnCon2Set_Click(object sender, System.EventArgs e)
        {
            int connNum = 2;
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                if (AutoCal(connNum))
                {
                    this.btnCalSaveCgs_Click(sender, e);
                }
            }
            else
            {
                // Same parsing and scaling as connector 1: unparsable text stores nothing, and the
                // level is divided by ampScale.
                int lvl;
                if (!int.TryParse(txtBoxCon2MvLvl.Text, out lvl)) return;
                UpdateConnTestLevel(connNum, cmboConn2Sel.SelectedIndex, trkBarCalConn2.Value, lvl / ampScale);
                if (cmboConn2Sel.SelectedIndex == 5) //Custom voltage
                {
                    txtLvlConn2.Text = (ampScale == 1) ? txtBoxCon2MvLvl.Text : (lvl / ampScale).ToString();
                }
            }
        }

        /************************************************/
        /*          Connector 3 Set Cal Branch   Event  */
        /************************************************/
        private void btnCon3Set_Click(object sender, System.EventArgs e)
        {
            int connNum = 3;
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                if (AutoCal(connNum))
                {
                    this.btnCalSaveCgs_Click(sender, e);
                }
            }
            else
            {
                // Same flow for connector 3; the Set button is enabled even when only two ports
                // are tested.
                int lvl;
                if (!int.TryParse(txtBoxCon3MvLvl.Text, out lvl)) return;
                UpdateConnTestLevel(connNum, cmboConn3Sel.SelectedIndex, trkBarCalConn3.Value, lvl / ampScale);
                if (cmboConn3Sel.SelectedIndex == 5) //Custom voltage
                {
                    txtLvlConn3.Text = (ampScale == 1) ? txtBoxCon3MvLvl.Text : (lvl / ampScale).ToString();
                }
            }
        }

        /// <summary>
        /// Stores the selection index, the slider's DAC value and the scaled voltage for one
        /// connector through cfgData.
        /// </summary>
        private void UpdateConnTestLevel(int connNum, int lvlIndex, int dacVal, int voltLvl)
        {
            cfgData.UpdateConnLevelSetting(connNum, lvlIndex, dacVal, voltLvl);

        }

        #endregion

        #region Reset Button Events
        /************************************************/
        /*          Connector 1 Reset    Event          */
        /************************************************/
        private void btnCon1Reset_Click(object sender, System.EventArgs e)
        {
            DoCalReset(1, cmboConn1Sel.SelectedIndex);
        }

        /************************************************/
        /*          Connector 2 Reset    Event          */
        /************************************************/
        private void btnCon2Reset_Click(object sender, System.EventArgs e)
        {
            DoCalReset(2, cmboConn2Sel.SelectedIndex);
        }

        /************************************************/
        /*          Connector 3 Reset    Event          */
        /************************************************/
        private void btnCon3Reset_Click(object sender, System.EventArgs e)
        {
            DoCalReset(3, cmboConn3Sel.SelectedIndex);
        }

        /// <summary>
        /// Resets both PHY calibration entries for the connector and selection. It then reloads the
        /// level box and slider from the reset data. Defaults is true only while that reload runs
        /// and is cleared at the end.
        /// </summary>
        private void DoCalReset(int connNum, int sel)
        {
            cfgData.PHY1CalReset(connNum, sel);
            cfgData.PHY2CalReset(connNum, sel);
            cfgData.Defaults = true;
            LantaVel.ConfigData cfgConnData;
            switch (connNum)
            {
                case 1:
                    // The reload uses the combo's current index, and only selections up to 5 are
                    // reloaded.
                    if (cmboConn1Sel.SelectedIndex <= 5)
                    {
                        cfgConnData = cfgData.GetConnCfgData(LantaVel.CONN_NUM.MAXCONN1);
                        cfgData.ChangePHYCfgEprom(txtBoxCon1MvLvl, ampScale, trkBarCalConn1, cmboConn1Sel.SelectedIndex, (LantaVel.CARD_NUMBER)1);
                        // The slider is set from the calibrated RDAC value after the box and
                        // slider were refreshed from the EEPROM data.
                        trkBarCalConn1.Value = cfgConnData.RdacCalGet(0, cmboConn1Sel.SelectedIndex);
                    }

                    break;
                case 2:
                    if (cmboConn2Sel.SelectedIndex <= 5)
                    {
                        cfgConnData = cfgData.GetConnCfgData(LantaVel.CONN_NUM.MAXCONN2);
                        cfgData.ChangePHYCfgEprom(txtBoxCon2MvLvl, ampScale, trkBarCalConn2, cmboConn2Sel.SelectedIndex, (LantaVel.CARD_NUMBER)2);
                        trkBarCalConn2.Value = cfgConnData.RdacCalGet(0, cmboConn2Sel.SelectedIndex);
                    }

                    break;
                case 3:
                    if (cmboConn3Sel.SelectedIndex <= 5)
                    {
                        cfgConnData = cfgData.GetConnCfgData(LantaVel.CONN_NUM.MAXCONN3);
                        cfgData.ChangePHYCfgEprom(txtBoxCon3MvLvl, ampScale, trkBarCalConn3, cmboConn3Sel.SelectedIndex, (LantaVel.CARD_NUMBER)3);
                        trkBarCalConn3.Value = cfgConnData.RdacCalGet(0, cmboConn3Sel.SelectedIndex);
                    }

                    break;
                default:
                    break;
            }
            cfgData.Defaults = false;
        }


        private void calDefaults_Click(object sender, System.EventArgs e)
        {
            // Only an OK answer overwrites the calibration with defaults; the tab is then rebuilt
            // from the new values.
            if (MessageBox.Show("This will overwrite your calibration file to default settings" + Environment.NewLine +  
                                "Are you sure you want to continue? ", 
                                "FENVENIA-SQT", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                Application.DoEvents();
                cfgData.SetDefaults();
                InitConfigureTab();
                MessageBox.Show("Current test levels back to defaults", "FENVENIA-SQT", MessageBoxButtons.OK);
            }
        }

        #endregion

        #region Save Settings button
        /// <summary>
        /// Saves calibration. If no calibration file exists, the user is asked to create one; No
        /// leaves without saving. Yes sets Exist and the loop checks it again, so the prompt
        /// returns while Exist still reads false.
        /// </summary>
        private void btnCalSaveCgs_Click(object sender, System.EventArgs e)
        {
            Boolean retVal = false;
            while (!(retVal = LantaVel.Config.Exist))
            {
                string message = "No calibration file found. Do you wish to create a calibration file with default settings?";
                string caption = "Calibration File";
                MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                DialogResult result;
                result = MessageBox.Show(message, caption, buttons);
                if (DialogResult.Yes != result) break;
                LantaVel.Config.Exist = true;
            }
            if(retVal)
            {
                // The calibration pass returns the lowest and highest levels into the form's
                // fields. Each connector object then gets its updated configuration.
                cfgData.Calibration(doNewCalibrate.Checked, out m_LowestLvl, out m_HighestLvl);
                Connector1.UpdateConfigData(cfgData.GetConnCfgData(LantaVel.CONN_NUM.MAXCONN1));
                Connector2.UpdateConfigData(cfgData.GetConnCfgData(LantaVel.CONN_NUM.MAXCONN2));
                Connector3.UpdateConfigData(cfgData.GetConnCfgData(LantaVel.CONN_NUM.MAXCONN3));
                MessageBox.Show("Updates have been saved", "FENVENIA-SQT", MessageBoxButtons.OK);
            }
        }
        #endregion

        #region Cal/Adj Group Box Events
        /*****************************************************/
        /*          Use CalAdj Radio Button Event            */
        /*****************************************************/
        private void useCalAdjSet_Click(Object sender, EventArgs e)
        {
            // Disable sliders
            trkBarCalConn1.Enabled = false;
            trkBarCalConn2.Enabled = false;
            trkBarCalConn3.Enabled = false;

            // Init combo boxes to last item in there list (WRAP) and disable
            cmboConn1Sel.Enabled = false;
            // Each combo is set to the last item of connector 1's list, and the third combo only
            // when more than two ports are tested.
            cmboConn1Sel.SelectedIndex = cmboConn1Sel.Items.Count - 1;

            cmboConn2Sel.Enabled = false;
            cmboConn2Sel.SelectedIndex = cmboConn1Sel.Items.Count - 1;

            if (m_PortsToTest > 2)
            {
                cmboConn3Sel.Enabled = false;
                cmboConn3Sel.SelectedIndex = cmboConn1Sel.Items.Count - 1;
            }

                        // Disable Text Adjust
            txtBoxCon1MvLvl.ReadOnly = true;
            txtBoxCon2MvLvl.ReadOnly = true;
            txtBoxCon3MvLvl.ReadOnly = true;

            // Disable set buttons
            btnCon1Set.Enabled = false;
            btnCon2Set.Enabled = false;
            btnCon3Set.Enabled = false;

            // Disable reset buttons
            btnCon1Reset.Enabled = false;
            btnCon2Reset.Enabled = false;
            btnCon3Reset.Enabled = false;
			// The default-level and amplitude groups are enabled only when the selected
			// configuration is calibrated.
			grpBoxDfltTstLvl.Enabled = GetConfigDataSel().IsCalibrated;
			grpBoxVtgAmplitude.Enabled = GetConfigDataSel().IsCalibrated;

        }

        /*****************************************************/
        /*          Use Calibration Radio Button Event       */
        /*****************************************************/
        private void doNewCalibrate_Click(Object sender, EventArgs e)
        {
            // Enable connector combo boxes
            cmboConn1Sel.Enabled = true;
            // Manual calibration starts every connector at selection 0. The third combo is reset
            // even when it is disabled for a two-port test.
            cmboConn1Sel.SelectedIndex = 0;
            cmboConn2Sel.Enabled = true;
            cmboConn2Sel.SelectedIndex = 0;
            cmboConn3Sel.Enabled = (bool)(m_PortsToTest > 2);
            cmboConn3Sel.SelectedIndex = 0;

            // Enable Text Adjust
            txtBoxCon1MvLvl.ReadOnly = false;
            txtBoxCon2MvLvl.ReadOnly = false;
            txtBoxCon3MvLvl.ReadOnly = false;

            // The default-level and amplitude groups stay disabled while manual calibration is
            // active.
            grpBoxDfltTstLvl.Enabled = false;
			grpBoxVtgAmplitude.Enabled = false;

            // Enable set buttons
            btnCon1Set.Enabled = true;
            btnCon2Set.Enabled = true;
            btnCon3Set.Enabled = true;

            // Enable reset buttons
            btnCon1Reset.Enabled = true;
            btnCon2Reset.Enabled = true;
            btnCon3Reset.Enabled = true;
        }

        #endregion

        #region Text Events
        /*****************************************************/
        /*          Min/Max Text Change Events               */
        /*****************************************************/
        private void txtBoxCon1MvLvl_Changed(object sender, System.EventArgs e)
        {
            // Clamps the typed level to ampScale times 772, so with ampScale 2 the limit is 1544
            // and "2000" becomes "1544". An empty box becomes "0". Text that is not a number is
            // left as typed; the Set handler ignores it.
            int max = 772;
            if (txtBoxCon1MvLvl.Text != "")
            {
                int val;
                if (int.TryParse(txtBoxCon1MvLvl.Text, out val) && val > (ampScale * max)) txtBoxCon1MvLvl.Text = (ampScale * max).ToString();
            }
            else txtBoxCon1MvLvl.Text = "0";
        }

        private void txtBoxCon2MvLvl_Changed(object sender, System.EventArgs e)
        {
            // Same clamp and empty-box rule as connector 1.
            int max = 772;
            if (txtBoxCon2MvLvl.Text != "")
            {
                int val;
                if (int.TryParse(txtBoxCon2MvLvl.Text, out val) && val > (ampScale * max)) txtBoxCon2MvLvl.Text = (ampScale * max).ToString();
            }
            else txtBoxCon2MvLvl.Text = "0";
        }

        private void txtBoxCon3MvLvl_Changed(object sender, System.EventArgs e)
        {
            // Same clamp and empty-box rule as connector 1.
            int max = 772;
            if (txtBoxCon3MvLvl.Text != "")
            {
                int val;
                if (int.TryParse(txtBoxCon3MvLvl.Text, out val) && val > (ampScale * max)) txtBoxCon3MvLvl.Text = (ampScale * max).ToString();
            }
            else txtBoxCon3MvLvl.Text = "0";
        }

        #endregion
        #endregion
        /*****************************************************/
        /*          Manage Toning Controls                   */
        /*****************************************************/

        // Manage Range of TONE Counts for each speed 
        private void bSpdUpDwn_Changed(Object sender, EventArgs e)
        {
            // The three tone counts together must not exceed MAX_TONE_CNT. If the new value breaks
            // that, one count is lowered by one, and the value is stored for every port only if
            // the total now fits. For counts 3, 4 and 5 with a limit of 11, the with-ack count
            // drops to 4 and the total becomes 11.
            if ((bSpdUpDwn.Value + spdNoAckUpDwn.Value + spdWAckUpDwn.Value) > (decimal)MAX_TONE_CNT)
            {
                // m_ToneCntTestBusy is true while TestToneOutOfRange runs, so a handler entered
                // during that time skips the correction.
                if (!m_ToneCntTestBusy)
                {
                    TestToneOutOfRange();
                    m_ToneCntTestBusy = false;
                    if ((bSpdUpDwn.Value + spdNoAckUpDwn.Value + spdWAckUpDwn.Value) <= (decimal)MAX_TONE_CNT)
                        for (int index = 0; index < m_PortsToTest; index++)
                            cfgData.TonesBeforeSpeed(index, (int)bSpdUpDwn.Value);
                }
            }
            else
                for (int index = 0; index < m_PortsToTest; index++)
                    cfgData.TonesBeforeSpeed(index, (int)bSpdUpDwn.Value);
        }

        private void spdNoAckUpDwn_Changed(System.Object sender, System.EventArgs e)
        {
            // Same range rule as above; this count is stored for every port only when the total
            // fits.
            if ((bSpdUpDwn.Value + spdNoAckUpDwn.Value + spdWAckUpDwn.Value) > (decimal)MAX_TONE_CNT)
            {
                if (!m_ToneCntTestBusy)
                {
                    TestToneOutOfRange();
                    m_ToneCntTestBusy = false;
                    if ((bSpdUpDwn.Value + spdNoAckUpDwn.Value + spdWAckUpDwn.Value) <= (decimal)MAX_TONE_CNT)
                        for (int index = 0; index < m_PortsToTest; index++)
                            cfgData.TonesSpeedNoAck(index, (int)spdNoAckUpDwn.Value);
                }
            }
            else
                for (int index = 0; index < m_PortsToTest; index++)
                    cfgData.TonesSpeedNoAck(index, (int)spdNoAckUpDwn.Value);
        }

        private void spdWAckUpDwn_Changed(System.Object sender, System.EventArgs e)
        {
            // Same range rule; after a correction this count is not stored here, only when the
            // total already fits.
            if ((bSpdUpDwn.Value + spdNoAckUpDwn.Value + spdWAckUpDwn.Value) > (decimal)MAX_TONE_CNT)
            {
                if (!m_ToneCntTestBusy)
                {
                    TestToneOutOfRange();
                    m_ToneCntTestBusy = false;

                }
            }
            else
                for (int index = 0; index < m_PortsToTest; index++)
                    cfgData.TonesSpeedAck(index, (int)spdWAckUpDwn.Value);
        }

        /// <summary>
        /// Lowers one count by one, in this order: with-ack first, then before-speed, then no-ack.
        /// Only one step is taken, so a total more than one over the limit stays over it. The
        /// warning is shown in every case.
        /// </summary>
        private void TestToneOutOfRange()
        {
            m_ToneCntTestBusy = true;
            if (spdWAckUpDwn.Value > 0)
            {
                spdWAckUpDwn.Value -= 1;
            }
            else
            {
                if (bSpdUpDwn.Value > 0)
                {
                    bSpdUpDwn.Value -= 1;
                }
                else
                {
                    if (spdNoAckUpDwn.Value > 0)
                    {
                        spdNoAckUpDwn.Value -= 1;
                    }
                }
            }
            MessageBox.Show(rcMgr.GetString("MsgInvalidToneCnt"), "SQT Toning Config Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        //Manage Offset Values
        private void toneRegOffset_Change(System.Object sender, System.EventArgs e)
        {
            {
                // The offset is written to each tested port, from index 0 up to m_PortsToTest
                // minus one.
                for (int index = 0; index < m_PortsToTest; index++)
                    cfgData.TriggerOffset(index, (int)toneRegOffUpDwn.Value);
            }
        }

        private void trigDelay_Changed(System.Object sender, System.EventArgs e)
        {
            // The trigger delay is written to each tested port in the same way.
            for (int index = 0; index < m_PortsToTest; index++)
                cfgData.TriggerDelay(index, (int)trgDelayUpDwn.Value);
        }

		private void frmMain_Load(System.Object sender, System.EventArgs e)
		{
		}

        private void btnChngRcvPath_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            // The dialog starts at the current folder plus file name. The chosen path is split at
            // its last backslash into a file name and a folder, and only the folder is stored in
            // the configuration.
            saveFileDialog1.FileName = tbRxPath.Text + "\\" + txtBERTUUT.Text;
            if ( saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                int nInd = saveFileDialog1.FileName.LastIndexOf("\\");
                txtBERTUUT.Text = saveFileDialog1.FileName.Substring(nInd + 1);
                tbRxPath.Text = saveFileDialog1.FileName.Substring(0,nInd);
                cfgData.BertResultPath = tbRxPath.Text;

            }

        }

        private void btnNewTxPath_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            // Same split as the receive path; the folder becomes the SIT result path.
            saveFileDialog1.FileName = tbTxPath.Text + "\\" + txtRunLabel.Text;
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                int nInd = saveFileDialog1.FileName.LastIndexOf("\\");
                txtRunLabel.Text = saveFileDialog1.FileName.Substring(nInd + 1);
                tbTxPath.Text = saveFileDialog1.FileName.Substring(0, nInd);
                cfgData.SitResultPath = tbTxPath.Text;

            }

        }

        // Debugging Button to Test Tone
        private void btnTestTone_Click(object sender, EventArgs e)
        {
            // The last stepped speed is used only for S800 during an SSIB test; otherwise the
            // current transmit connection speed is used. The tone registers are loaded from port
            // 0's settings before the tone starts.
            qSQT.sit.Speed = (txToneSpdS800.Checked && SSIBTestActive)? m_lastSpeed : TxConnectionSpeed();
            qSQT.sit.SetToneRegisters(cfgData.TonesBeforeSpeed(0), cfgData.TonesSpeedNoAck(0), cfgData.TonesSpeedAck(0),
                                          cfgData.TriggerOffset(0), cfgData.TriggerDelay(0));
            qSQT.sit.StartTone();
        }

        /// <summary>
        /// Stores S100 for every tested port and checks the S100 test box. The connection speed is
        /// applied only when SQT mode is active and no UUT is found; outside SQT mode retVal stays
        /// true and nothing is applied.
        /// </summary>
        private void rxConSpdS100_MouseUp(object sender, MouseEventArgs e)
        {
            bool retVal = true;
            this.Cursor = Cursors.WaitCursor; 
            labelConnSpdUpdate.Visible = true;
            for (int index = 0; index < m_PortsToTest; index++)
                cfgData.RxConnectionSpeed(index, LantaVel.CONN_SPEEDK.S100);
            tstSpdS100.Checked = true;
            if(SQTModActive) retVal = UUTisConnected();
            if (!retVal)
            {
                SetConnectionSpeed(LantaVel.CONN_SPEEDK.S100, true);
            }
            // The update label and wait cursor are cleared only after the speed change has
            // finished.
            labelConnSpdUpdate.Visible = false;
            this.Cursor = Cursors.Default; 
        }


	}
}
