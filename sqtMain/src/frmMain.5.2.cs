/*
 * Runs the step-by-step transmit test sequence on the main form. The step button handler either
 * starts automation, advances the SetupSitTestMode state machine, or runs calculations, depending
 * on the button's text. SetupSitTestMode switches on a SITstate value. Each case updates the
 * controls for that step and stores the following state in m_SITmode and usually the finished one
 * in m_lastSITmode, so each "Next" click moves one step. Some cases call SetupSitTestMode again to
 * repeat a port at another speed. The flags m_PortInitComplete, m_SSIBIntStepCnt,
 * sitSEPortTestDone and b_mBackStep are shared between the button handlers and the state cases.
 * The re-acquire button rewinds to m_lastSITmode and replays that step, and the save-report state
 * writes the results file and closes the report.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace sqtMain
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// The button's Text selects the action. Before m_SITAutomation is set, it stores the
        /// result of ActivateAutomation. With text other than "Calc" or "OK", it advances the state
        /// machine with the current m_SITmode. With "Calc" or "OK", it runs doCalc and relabels the
        /// button "Next&gt;". btnReAcquire_Click calls this with null sender and args, so neither
        /// may be used here.
        /// </summary>
        private void btnRtryStep_Click(object sender, EventArgs e)
        {
            bool bResult = false;
            btnRtryStep.Enabled = false;

            if (!m_SITAutomation)
            {
                pnlTxResultFileName.Visible = false;
                m_SITAutomation = ActivateAutomation(m_SSIBmodeA);
            }
            // If calc complete in SIT_CALC, SIT_DONE, then pass to next pict step and change
            // button/label text
            else if (btnRtryStep.Text != "Calc" && btnRtryStep.Text != "OK")
            {
                // Any label other than "Next" or "Next>" marks this advance as a back step.
                // SetupSitTestMode reads b_mBackStep in the port cases and in SIT_UUT_OUT, and
                // clears it before returning.
                if (btnRtryStep.Text != "Next" && btnRtryStep.Text != "Next>") b_mBackStep = true;
                SetupSitTestMode(m_SITmode);
            }
            else
            {
                // let's process calculators here, until the cells recalc
                btnRtryStep.Enabled = false;
                btnReAcquire.Enabled = false;
                // Repaints the group so the disabled buttons are drawn before doCalc runs on the
                // UI thread.
                grpTxTest.Refresh(); 
                // With qSQT.sit.TestTrigger set, doCalc is skipped and the result counts as a
                // success.
                if (!qSQT.sit.TestTrigger) bResult = doCalc();
                else bResult = true;
                // "Next>" makes the following click take the advance branch without setting
                // b_mBackStep.
                btnRtryStep.Text = "Next>";
                lblSITstatus.Text = (bResult) ? qSQT.sit.CurrentSpeedLabel +" Results complete. Proceed or Reaquire?" 
                    : "Excel Macro Calculation error. Proceed or Reaquire?";
                btnRtryStep.Enabled = true;
                btnReAcquire.Enabled = true;
                grpTxTest.Refresh(); 
            }

            btnRtryStep.Enabled = true;
        }

        private void rdbtnPort0_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Level 1 is stored and passed to qSQT.repRx.poke only when initExcel(true, m_SSIBmodeA)
        /// returns true; otherwise m_UUTtestLevel keeps its previous value.
        /// </summary>
        private void rdbtnLevDbg_CheckedChanged(object sender, EventArgs e)
        {
            if (initExcel(true, m_SSIBmodeA))
            {
                m_UUTtestLevel = 1;
                qSQT.repRx.poke(m_UUTtestLevel, "Receive Results", "Target_level");
            }
        }

        private void txtRemainTime_TextChanged(object sender, EventArgs e)
        {

        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Rewinds to the step recorded in m_lastSITmode so it can be run again. It grays the port
        /// group of that step and clears m_PortInitComplete so a port case restarts from its prompt
        /// phase. It then either lays out calibration or replays the step through btnRtryStep_Click
        /// with b_mBackStep set.
        /// </summary>
        private void btnReAcquire_Click(object sender, EventArgs e)
        {
            // Set before the call at the end so that, with automation active, btnRtryStep_Click
            // takes its advance branch rather than the calculation branch.
            btnRtryStep.Text = "Next>";
            // Forces the SIT_TP0/1/2 cases into their prompt branch instead of the port-test
            // branch.
            m_PortInitComplete = false;
            btnBkStep.Visible = true;
            btnBkStep.Enabled = true;
            // btnRtryStep_Click passes m_SITmode to SetupSitTestMode, so restoring it here re-runs
            // the last step.
            m_SITmode = m_lastSITmode;
            grpTxTest.Refresh();
            sitSEinProcess = false;

            switch (m_lastSITmode)
            {
                case SITstate.SIT_TP0:
                    grpSITport0.BackColor = System.Drawing.Color.Gray;
                    break;

                case SITstate.SIT_TP1:
                    grpSITport1.BackColor = System.Drawing.Color.Gray;
                    break;

                // SIT_CAL shares port 2's group box, so both gray grpSITport2.
                case SITstate.SIT_CAL:
                case SITstate.SIT_TP2:
                    grpSITport2.BackColor = System.Drawing.Color.Gray;
                    break;

                // Clearing sitSEPortTestDone makes the port case route through the SE measurement
                // states again. sitSEinProcess is reset at the start of SetupSitTestMode and set
                // again by the SE cases.
                case SITstate.SIT_SE_MEAS2:  // if returning from calc
                    sitSEinProcess = true;
                    sitSEPortTestDone = false;
                    break;
            }
            // Calibration is laid out directly rather than through the state machine.
            if (m_SITmode == SITstate.SIT_CAL)
            {
                SetupForCalibration();
            }
            else
            {  // if in CALC, then have to push next to get calcs done
                // Set explicitly because the "Next>" text alone would not set b_mBackStep in
                // btnRtryStep_Click.
                b_mBackStep = true;
                btnRtryStep_Click(null, null);
            }
        }

        /// <summary>
        /// Same pattern as the other level buttons, storing level 2 only when initExcel succeeds.
        /// </summary>
        private void rdbtnLevAccept_CheckedChanged(object sender, EventArgs e)
        {
            if (initExcel(true, m_SSIBmodeA))
            {
                m_UUTtestLevel = 2;
                qSQT.repRx.poke(m_UUTtestLevel, "Receive Results", "Target_level");
            }
        }

        /// <summary>
        /// Same pattern, storing level 3 only when initExcel succeeds.
        /// </summary>
        private void rdbtnLevQual_CheckedChanged(object sender, EventArgs e)
        {
            if (initExcel(true, m_SSIBmodeA))
            {
                m_UUTtestLevel = 3;
                qSQT.repRx.poke(m_UUTtestLevel, "Receive Results", "Target_level");
            }
        }

        private void chkContMode_Click(object sender, EventArgs e)
        {
            // m_Level4Mode takes the opposite of chkContMode.Checked as read when this handler
            // runs.
            m_Level4Mode = (chkContMode.Checked) ? false : true;
        }

        private void rdbtnContMode_CheckedChanged(object sender, EventArgs e)
        {
            // m_Level4Mode follows the radio button even when initExcel fails; only the level 4
            // write depends on initExcel.
            m_Level4Mode = (rdbtnContMode.Checked) ? true : false;
            if (initExcel(true, m_SSIBmodeA))
            {
                m_UUTtestLevel = 4;
                qSQT.repRx.poke(m_UUTtestLevel, "Receive Results", "Target_level");
            }
        }

        /// <summary>
        /// When checked, sets the port range to 0..1, or 0..2 on a three-port device, and checks
        /// and locks the individual port boxes. When unchecked, it only unlocks the boxes, leaving
        /// m_startPort, m_endPort and their check states as they were.
        /// </summary>
        private void rcvChkAllPorts_Click(object sender, EventArgs e)
        {
            if (rcvChkAllPorts.Checked)
            {
                m_startPort = 0;
                m_endPort = (m_ThreePortDevice) ? 2: 1;
                rcvChkPort0.Checked = true;
                rcvChkPort1.Checked = true;
                rcvChkPort2.Checked = (m_ThreePortDevice) ? true : false;
                rcvChkPort0.Enabled = false;
                rcvChkPort1.Enabled = false;
                rcvChkPort2.Enabled = false;
            }
            else
            {
                rcvChkPort0.Enabled = true;
                rcvChkPort1.Enabled = true;
                // Port 2 stays disabled unless m_ThreePortDevice is true.
                rcvChkPort2.Enabled = m_ThreePortDevice;
            }
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // Toggles doTestLoop rather than clearing it, then swaps the stop button for the
            // polling, start-previous and new-receive buttons and sets m_btnStop.
            doTestLoop = !doTestLoop;
            btnStop.Visible = false;
            btnPolling.Visible = true;
            btnStartPrevious.Visible = true;
            btnRcvNew.Visible = true;
            m_btnStop = true;
        }

        /// <summary>
        /// 
        /// 1.1.64.55:  don't do anything if m_SITmode is TP0,1, or 2 unless they're not initialized 
        /// to allow RE ACQUIRE to work without series of prompting; since otherwise the MUX
        /// will be set to the next port, and changing the prompts without MUX change might confuse
        /// the user.
        /// </summary>
        /// <param name="SITmode"></param>
        void SetupSitTestMode(SITstate SITmode)
        {
            // Each call first hides the back, re-acquire, end and filename controls, so every case
            // must re-show the ones its step needs.
            btnBkStep.Visible = false;
            btnReAcquire.Visible = false;
            btnReAcquire.Enabled = false;
            pbSITsteps.Visible = true;
            labelMultiPt.Visible = false;
            btnTestEnd.Visible = false;
            pnlTxResultFileName.Visible = false;
            sitSEinProcess = false;

            switch (SITmode)
            {
                // Final connection step: marks fixture and DUT as good and moves to SIT_UUT, where
                // the user names the result file and picks transmit options.
                case SITstate.SIT_DONE:  // conn'ed FixutreConn, UUTconn, and 1394b
                    m_lastSITmode = m_SITmode;
                    pbConnFixture.BackColor = colorBtnGood;
                    lbSITfixture.BackColor = colorBtnGood;
                    btnDUT_SIT.BackColor = colorBtnGood;
                    grpTestFixture.BackColor = colorBtnGood;
                    m_SITmode = SITstate.SIT_UUT;
                    lblSITstatus.Text = "Name Result File";
                    grpTxTest.Text = "Test Setup";
                    pbSITsteps.Visible = false; // make room for transmit,receive controls
                    btnRtryStep.Visible = false;
                    pnlTxResultFileName.Visible = true;
                    btnSITgo.Visible = true;
                    btnConnectBack.Visible = true;
                    grpSITFilename.Enabled = true;
                    grpTxPath.Enabled = true;
                    btnSITgo.Enabled = true;

                    // 1.1.111.119
                    sitDEPortTestDone = false;
                    // Resets the saved flag and the SSIB sub-step counter so a new run starts from
                    // the first prompt.
                    sitResultsSaved = false;
                    m_SSIBIntStepCnt = 0;

                    // 1.1.120.123 as default, do a signal-end and differential test; but if user clears 
                    // this option that this instance, then the rest of the instance won't name each port
                    // as "SE" or "DE".
                    sitSEPortTestDone = (!ckSigEndMeas.Checked) ? true : false;
                    // rxSelBertBtn is enabled only when SSIBModActive is false and SIBOnly is
                    // false.
                    if (!SSIBModActive) rxSelBertBtn.Enabled = ((SIBOnly) ? false : true);
                    txtRunLabel.Focus();
                    break;

                // Calibration leaves m_SITmode unchanged here; only m_lastSITmode is set to
                // SIT_CAL.
                case SITstate.SIT_CAL:
                    // 1.1.118.132
                    tabTxOptions.Visible = false;
                    btnSITgo.Visible = false;
                    btnConfigure.Enabled = false;
                    btnCalib_Port();
                    m_lastSITmode = SITstate.SIT_CAL;
                    break;

                // Two-phase case. With m_PortInitComplete false it shows prompts and prepares port
                // 0. The next call, with it true, runs the port test and picks the next state.
                case SITstate.SIT_TP0: // SIT_TP1 and SIT_TP2 same except port dat loaded and initMUX port
                    if (!m_PortInitComplete)
                    {
                        // 1.1.112.120
                        sitDEPortTestDone = false;
                        sitSEPortTestDone = (!ckSigEndMeas.Checked) ? true : false;
                        grpTxTest.Text = "Test Control";

                        if (!SSIBModActive)
                        {
                            // Without SSIB, the full probe instruction shows only on a forward
                            // entry with the sub-step counter at zero; a back step gets the short
                            // "'Next' to test port 0" prompt with the speed label.
                            if (!b_mBackStep && m_SSIBIntStepCnt == 0) // 1.1.120.124
                            {
                                lblSITstatus.Text = (!sitSEPortTestDone) ? "DIFF: Move diff. probe to TP+- and test fixture to port 0"
                                    : "DIFF: Move diff. probe to TP+- and test fixture to port 0";
                            }
                            else
                            {
                                lblSITstatus.Text = string.Format("'Next' to test port 0 @ {0}", qSQT.sit.CurrentSpeedLabel);
                            }
                        }
                        else
                        {
                            // With SSIB, the full prompt is skipped on a back step, or when S800
                            // is checked, m_lastSpeed is nonzero and the last mode was SIT_TP0,
                            // which is port 0 being repeated at another speed.
                            if (!b_mBackStep
                                && (!(txToneSpdS800.Checked && m_lastSpeed != 0) || m_lastSITmode != SITstate.SIT_TP0))
                            {
                                if (m_SSIBIntStepCnt == 0 || m_SSIB_SinglePort) 
                                    lblSITstatus.Text = "Connect CH1->TPA CH2->TPB and test fixture to port 0";
                                else
                                    lblSITstatus.Text = "If multiport DUT, conn open port to SSIB Resp PHY port";
                                if (m_SSIBmodeA && m_SSIBIntStepCnt > 0)
                                    LoadNewPictStep((int)picIdx.PI_STEPSSIB, pbSITsteps);
                                else
                                    LoadNewPictStep((int)picIdx.PI_STEP1, pbSITsteps);
                            }
                            else    // 1.1.122.126 to do S400 after 800
                            {
                                m_SSIBIntStepCnt = 1;
                                lblSITstatus.Text = string.Format("'Next' to test port 0 @ {0}", 
                                    qSQT.sit.CurrentSpeedLabel);
                                LoadNewPictStep((int)picIdx.PI_STEPSSIB, pbSITsteps);
                            }
                        }

                        makeReady(grpSITport0, 0, btnTP0);
                        if (m_SSIBmodeA)
                        {
                            pbCh1a.Visible = true;
                            pbCh1b.Visible = true;
                        }
                        // Trace for active SSIB on a multi-port DUT: the first pass has counter 0,
                        // so completion is false and the counter becomes 1. The second pass shows
                        // the "open port" prompt, completion is true, and the counter resets to 0.
                        // Without SSIB, or with a single port, the first pass completes.
                        m_PortInitComplete = ((!SSIBModActive) // 1.1.123.35 for single port test
                                || (m_SSIB_SinglePort || m_SSIBIntStepCnt == 1)) 
                                ? true : false;
                        if (!m_PortInitComplete)
                            m_SSIBIntStepCnt++;
                        else
                            m_SSIBIntStepCnt = 0;
                        btnBkStep.Visible = true;
                        btnTestEnd.Visible = true;
                    }
                    else // port init test complete
                    {
                        // Test phase. If SE is done or not wanted, SSIB at S800 or a test trigger
                        // goes to SIT_UUT_OUT, where the speed and port loop runs. Otherwise the
                        // next checked port is chosen unless the SSIB single-port mode is active,
                        // with SIT_UUT_OUT as the fallback.
                        if (sitSEPortTestDone)
                        {
                            if ((SSIBModActive && txToneSpdS800.Checked) || qSQT.sit.TestTrigger)
                                m_SITmode = SITstate.SIT_UUT_OUT;
                            else if ((txchkAllPorts.Checked || txChkPort1.Checked)
                                && !(SSIBModActive && m_SSIB_SinglePort))
                                m_SITmode = SITstate.SIT_TP1;
                            else if (txChkPort2.Checked
                                && !(SSIBModActive && m_SSIB_SinglePort))
                                m_SITmode = SITstate.SIT_TP2;
                            else
                                m_SITmode = SITstate.SIT_UUT_OUT;
                        }
                        else
                        {
                            // Recorded so SIT_SE_MEAS0 can restore m_lastSITmode to this port.
                            m_lastSE_SITmode = SITstate.SIT_TP0;
                            m_SITmode = SITstate.SIT_SE_MEAS0; // next, do the port test
                        }
                        // The port test runs only while sitDEPortTestDone is false; m_lastSITmode
                        // then tells SIT_UUT_OUT and re-acquire which port was tested.
                        if (!sitDEPortTestDone)
                        {   // 1.1.118.132 restore to initial state
                            StartPortTests(0);
                            m_lastSITmode = SITstate.SIT_TP0;
                        }
                        // Cleared so the next port case entered starts with its prompt phase.
                        m_PortInitComplete = false;
                    }
                break;

                // 1.1.124.063: allow minimal pictstep for active SSIB
                case SITstate.SIT_TP1:
                    // Port 1 version of the two-phase case, adding the multi-point fixture note in
                    // labelMultiPt.
                    if (!m_PortInitComplete)
                    {
                        // 1.1.112.120
                        sitDEPortTestDone = false;
                        sitSEPortTestDone = (!ckSigEndMeas.Checked) ? true : false;
                        grpTxTest.Text = "Test Control";
                        labelMultiPt.Visible = true;
                        btnTestEnd.Visible = true;

                        // 1.1.114.18: allow separate speed testing for SSIB MOD
                        if (!SSIBModActive)
                        {
                            if (!b_mBackStep && m_SSIBIntStepCnt == 0)
                            {
                                labelMultiPt.Text = "For multi-point test fixture please connect to next higher TPn. " +
                                                    "For single-point test fixture please move to next port.";
                                lblSITstatus.Text = (!sitSEPortTestDone) ? "DIFF: Move diff. probe to TP+- and test fixture to port 1"
                                    : "DIFF: Move diff. probe to TP+- and test fixture to port 1";
                            }
                            else
                            {
                                lblSITstatus.Text = string.Format("'Next' to test port 1 @ {0}", qSQT.sit.CurrentSpeedLabel);
                            }
                            
                        }
                        else // 1.1.124.63 need better pictstep
                        {
                            // With SSIB, a full prompt appears unless this is a back step, or S800
                            // is checked with m_lastSpeed nonzero. For example, m_lastSpeed 1 with
                            // S800 checked takes the short branch with the counter at 1, finishing
                            // the prompt phase in one pass.
                            if (!b_mBackStep
                                && ((txToneSpdS800.Checked && m_lastSpeed == 0) || !txToneSpdS800.Checked))
                            {
                                if (m_SSIBIntStepCnt == 0) 
                                    lblSITstatus.Text = "Connect CH1->TPA CH2->TPB and test fixture to port 1";
                                else
                                    lblSITstatus.Text = "Connect an open DUT port to SSIB Responder PHY port";
                                if (m_SSIBmodeA && m_SSIBIntStepCnt > 0)
                                    LoadNewPictStep((int)picIdx.PI_STEPSSIB, pbSITsteps);
                                else
                                    LoadNewPictStep((int)picIdx.PI_STEP2, pbSITsteps);
                            }
                            else    // 1.1.122.126 to do S400 after 800
                            {
                                lblSITstatus.Text = string.Format("'Next' to test port 1 @ {0}", qSQT.sit.CurrentSpeedLabel);
                                LoadNewPictStep((int)picIdx.PI_STEPSSIB, pbSITsteps);
                                m_SSIBIntStepCnt = 1;
                            }
                        } 

                        makeReady(grpSITport1, 1, btnTP1);
                        if (m_SSIBmodeA)
                        {
                            pbCh1a.Visible = true;
                            pbCh1b.Visible = true;
                        }
                        // Same completion rule as port 0: with active SSIB on a multi-port DUT,
                        // the prompt phase takes two passes.
                        m_PortInitComplete = ((!SSIBModActive) // 1.1.123.35 for single port test
                                || (m_SSIB_SinglePort || m_SSIBIntStepCnt == 1)) 
                                ? true : false;
                        if (!m_PortInitComplete)
                            m_SSIBIntStepCnt++;
                        else
                            m_SSIBIntStepCnt = 0;
                        btnBkStep.Visible = true;
                    }
                    else // port init test complete
                    {
                        if (sitSEPortTestDone)
                        {
                            // Here m_PortInitComplete is cleared only on the SE-done path.
                            m_PortInitComplete = false;
                            // SIT_TP2 follows only if txChkPort2 is checked. With all ports
                            // checked but port 2 unchecked, the ternary yields SIT_UUT_OUT.
                            if ((SSIBModActive && txToneSpdS800.Checked) || qSQT.sit.TestTrigger)
                                m_SITmode = SITstate.SIT_UUT_OUT;
                            else if ((txchkAllPorts.Checked || txChkPort2.Checked)
                                && !(SSIBModActive && m_SSIB_SinglePort))
                                m_SITmode = (txChkPort2.Checked) ? SITstate.SIT_TP2 : SITstate.SIT_UUT_OUT;
                            else
                                m_SITmode = SITstate.SIT_UUT_OUT;
                        }
                        else
                        {
                            m_lastSE_SITmode = SITstate.SIT_TP0;
                            m_SITmode = SITstate.SIT_SE_MEAS0; // next, do the port test
                        }

                        // 1.1.118.134: This if insures don't set lastPortTested to 1 twice;  once at start and again after StartPortTests
                        if (!sitDEPortTestDone)
                        {
                            m_lastSITmode = SITstate.SIT_TP1;
                            StartPortTests(1);
                        }
                    }
                break;

                // Port 2 version of the two-phase case; in SSIB mode it uses the first picture
                // step for its full prompt.
                case SITstate.SIT_TP2:
                    if (!m_PortInitComplete)
                    {
                        // 1.1.112.120
                        grpTxTest.Text = "Test Control";
                        sitDEPortTestDone = false;
                        sitSEPortTestDone = (!ckSigEndMeas.Checked) ? true : false;
                        labelMultiPt.Visible = true;
                        btnTestEnd.Visible = true;

                        // 1.1.114.18: allow separate speed for SSIB
                        if (!SSIBModActive)
                        {
                            if (!b_mBackStep && m_SSIBIntStepCnt == 0) // 1.1.120.124
                            {
                                labelMultiPt.Text = "For multi-point test fixture please connect to next higher TPn. " +
                                                    "For single-point test fixture please move to next port.";
                                lblSITstatus.Text = (!sitSEPortTestDone) ? "DIFF: Move diff. probe to TP+- and test fixture to port 2"
                                    : "DIFF: Move diff. probe to TP+- and test fixture to port 2";
                            }
                            else
                            {
                                lblSITstatus.Text = string.Format("'Next' to test @ {0}", qSQT.sit.CurrentSpeedLabel);
                            }
                        }
                        else
                        {
                            if (!b_mBackStep
                                && ((txToneSpdS800.Checked && m_lastSpeed == 0) || !txToneSpdS800.Checked))
                            {
                                if (m_SSIBIntStepCnt == 0) 
                                    lblSITstatus.Text = "Connect CH1->TPA CH2->TPB and test fixture to port 2";
                                else
                                    lblSITstatus.Text = "Connect an open DUT port to SSIB Responder PHY port";
                                if (m_SSIBmodeA && m_SSIBIntStepCnt > 0)
                                    LoadNewPictStep((int)picIdx.PI_STEPSSIB, pbSITsteps);
                                else
                                    LoadNewPictStep((int)picIdx.PI_STEP1, pbSITsteps);
                            }
                            else    // 1.1.122.126 to do S400 after 800
                            {
                                m_SSIBIntStepCnt = 1;
                                lblSITstatus.Text = string.Format("'Next' to test @ {0}", qSQT.sit.CurrentSpeedLabel);
                                LoadNewPictStep((int)picIdx.PI_STEPSSIB, pbSITsteps);
                            }
                        }

                        makeReady(grpSITport2, 2, btnTP2);
                        if (m_SSIBmodeA)
                        {
                            pbCh1a.Visible = true;
                            pbCh1b.Visible = true;
                        }
                        m_PortInitComplete = ((!SSIBModActive) // 1.1.123.35 for single port test
                                || (m_SSIB_SinglePort || m_SSIBIntStepCnt == 1)) 
                                ? true : false;
                        if (!m_PortInitComplete)
                            m_SSIBIntStepCnt++;
                        else
                            m_SSIBIntStepCnt = 0;
                        btnBkStep.Visible = true;
                    }
                    else // port init test(s) complete
                    {
                        if (sitSEPortTestDone)
                        {
                            m_PortInitComplete = false;
                            // Unlike ports 0 and 1, a test trigger alone does not force
                            // SIT_UUT_OUT here.
                            if (SSIBModActive && txToneSpdS800.Checked)
                                m_SITmode = SITstate.SIT_UUT_OUT;
                            else if ((txchkAllPorts.Checked || txChkPort2.Checked)
                                && !(SSIBModActive && m_SSIB_SinglePort)
                                && m_SITmode != SITstate.SIT_TP2)
                                m_SITmode = SITstate.SIT_TP2;
                            else
                                m_SITmode = SITstate.SIT_UUT_OUT;
                        }
                        else
                        {
                            m_lastSE_SITmode = SITstate.SIT_TP1;
                            m_SITmode = SITstate.SIT_SE_MEAS0; // next, do the port test
                        }
                        if (!sitDEPortTestDone)
                        {
                            // StartPortTests(2) runs before m_lastSITmode is set, the reverse of
                            // the order used for port 1.
                            StartPortTests(2);
                            m_lastSITmode = SITstate.SIT_TP2;
                        }
                    }
                    break;

                // 1.1.5.5: new 1394b sig-end test procedure...
                case SITstate.SIT_SE_MEAS0:
                    sitSEinProcess = true;
                    btnTestEnd.Visible = true;
                    // Restores m_lastSITmode from the port that sent us here, so re-acquire and
                    // back steps return to that port.
                    m_lastSITmode = m_lastSE_SITmode;
                    m_SITmode = SITstate.SIT_SE_MEAS1; 
                    grpTxTest.Text = "Test Control"; // 1.1.108.114, 1.1.112.119:  start ending differential probe test
                    lblSITstatus.Text = "SE-1: CH(n)-> Tp1+ Tp2+, CH(n+1)-> Tp1- Tp2- 'Next'";
                    LoadNewPictStep((int)picIdx.PI_STEP4, pbSITsteps);
                    break;

                case SITstate.SIT_SE_MEAS1:
                    sitSEinProcess = true;
                    m_lastSITmode = SITstate.SIT_SE_MEAS0;
                    m_SITmode = SITstate.SIT_SE_MEAS2;
                    // Runs the test for lastPortTested; a value outside 0 to 2 runs nothing but
                    // still advances to SIT_SE_MEAS2.
                    switch(lastPortTested)
                    {
                        case 0:
                            StartPortTests(0);
                            break;

                        case 1:
                            StartPortTests(1);
                            break;

                        case 2:
                            StartPortTests(2);
                            break;
                    }
                    break;

                case SITstate.SIT_SE_MEAS2:
                    sitSEinProcess = true;
                    btnTestEnd.Visible = true;
                    m_lastSITmode = SITstate.SIT_SE_MEAS1;
                    grpTxTest.Text = "Test Control";
                    // Same probes as SE-1 with the + and − test points swapped.
                    lblSITstatus.Text = "SE-2: CH(n)-> Tp1- Tp2-, CH(n+1)-> Tp1+ Tp2+ 'Next'";
                    m_SITmode = SITstate.SIT_SE_MEAS3; // continue calc single-sig-ending test limit operation
                    LoadNewPictStep((int)picIdx.PI_STEP5, pbSITsteps);
                    break;

                // Marks SE done, reruns the port test and chooses the next port from the transmit
                // check boxes without the SSIB conditions. For example, port 0 with only port 2
                // checked goes to SIT_TP2, and port 2 always goes to SIT_UUT_OUT.
                case SITstate.SIT_SE_MEAS3:
                    sitSEPortTestDone = true;
                    sitSEinProcess = true;
                    m_lastSITmode = SITstate.SIT_SE_MEAS2;
                    switch(lastPortTested)
                    {
                        case 0:
                            m_PortInitComplete = false;
                            if (txchkAllPorts.Checked || txChkPort1.Checked)
                                m_SITmode = SITstate.SIT_TP1;
                            else if (txChkPort2.Checked)
                                m_SITmode = SITstate.SIT_TP2;
                            else 
                                m_SITmode = SITstate.SIT_UUT_OUT;
                            StartPortTests(0);
                            break;

                        case 1:
                            m_PortInitComplete = false;
                            if (txchkAllPorts.Checked || txChkPort2.Checked)
                                m_SITmode = SITstate.SIT_TP2;
                            else
                                m_SITmode = SITstate.SIT_UUT_OUT;

                            StartPortTests(1);
                            m_lastSITmode = SITstate.SIT_TP1;
                            break;

                        case 2:
                            m_SITmode = SITstate.SIT_UUT_OUT;
                            m_PortInitComplete = false;
                            StartPortTests(2);
                            m_lastSITmode = SITstate.SIT_TP2;
                            break;
                    }
                    break;

                // NO_SQTTRIGCONN, NO_SIACONN, NO_UUT and DONE form a chain of connection prompts.
                // Each click colors the finished connection good and stores the next state.
                case SITstate.SIT_NO_SQTTRIGCONN:
                    pnlTxResultFileName.Visible = false;
                    btnBkStep.Visible = false;
                    pbSITsteps.Visible = true;
                    m_lastSITmode = m_SITmode;
                    m_SITmode = SITstate.SIT_NO_SIACONN;
                    grpTxTest.Refresh();
                    break;

                case SITstate.SIT_NO_SIACONN:
                    pbConnTrigger.BackColor = colorBtnGood;
                    btnSQTtrg.BackColor = colorBtnGood;
                    btnAuxTrig.BackColor = colorBtnGood;
                    // The prompt depends on SSIBModActive: the 1394b cable to the SIT connector,
                    // or the SSIB RJ45 connector.
                    lblSITstatus.Text = (!SSIBModActive) ? "With 1394b cable, connect Test Point Board to SIT conn."
                                                         : "Connect Test Point Board to SSIB RJ45 conn.";
                    LoadNewPictStep((int)picIdx.PI_STEP3, pbSITsteps);
                    m_lastSITmode = m_SITmode;
                    m_SITmode = SITstate.SIT_NO_UUT;
                    btnSelScope.Visible = false;
                    grpTxTest.Refresh();
                    break;

                case SITstate.SIT_NO_UUT:
                    btnFixConn.BackColor = colorBtnGood;
                    pbConnFixture.BackColor = colorBtnGood;
                    grpTxTest.Text = "Test Setup";
                    lblSITstatus.Text = (!SSIBModActive) ? "Plug Test Point Board into UUT" 
                                                         : "Plug SSIB Test Point Board into UUT Port Under Test";
                    LoadNewPictStep((int)picIdx.PI_STEP1or2, pbSITsteps);
                    m_lastSITmode = m_SITmode;
                    m_SITmode = SITstate.SIT_DONE;
                    grpTxTest.Refresh();
                    break;

                // Exit of a port test. In SSIB mode A, unless ending, it first loops speeds and
                // then ports by calling this method again. Otherwise it either ends the test or
                // returns to the options screen.
                case SITstate.SIT_UUT_OUT: // 1.1.150.169 get SSIB rates at both 400 and 800
                    if (m_SSIBmodeA && !b_mEndTest)
                    {
                        if (!qSQT.sit.TestTrigger && !b_mBackStep)
                        {
                            SSIBTestActive = txToneSpdS800.Checked;
                            // Speed loop trace with S800 checked: m_lastSpeed goes 0→1 and the
                            // same port repeats, then 1→2 and it repeats again. At 2 the value
                            // resets to 0 and the port loop below runs.
                            if (txToneSpdS800.Checked && m_lastSpeed < 2)  // 1.1.145.155
                            {
                                m_lastSpeed += 1;
                                qSQT.sit.Speed = m_lastSpeed;
                                // The port index is derived from m_lastSITmode: SIT_TP0 gives 0,
                                // SIT_TP1 gives 1, and any other mode gives 2.
                                qSQT.sit.Port = (m_lastSITmode == SITstate.SIT_TP0) ? 0
                                    : (m_lastSITmode == SITstate.SIT_TP1) ? 1 : 2;
                                m_SITmode = m_lastSITmode;
                                m_PortInitComplete = false;
                                // The recursive call sets up the repeated port; break skips the
                                // rest of this case. The inner call also clears b_mBackStep.
                                SetupSitTestMode(m_SITmode); // repeat
                                break;
                            }
                            else
                                m_lastSpeed = 0;
                            if (!m_SSIB_SinglePort && !qSQT.sit.TestTrigger)
                            {
                                // Port advance. With m_endPort 1 after port 0, go to SIT_TP1. With
                                // m_endPort 2 and the last port not 2, go to SIT_TP1 only after
                                // port 0 with port 1 checked, else SIT_TP2. For example, m_endPort
                                // 2 after SIT_TP1 gives SIT_TP2; any other case sets b_mEndTest.
                                if (m_endPort == 1 && m_lastSITmode == SITstate.SIT_TP0) // test TP1
                                    m_SITmode = SITstate.SIT_TP1;
                                else if (m_endPort == 2 && m_lastSITmode != SITstate.SIT_TP2)  // test TP2 if multiport
                                    m_SITmode = (m_lastSITmode == SITstate.SIT_TP0 && txChkPort1.Checked)
                                        ? SITstate.SIT_TP1 : SITstate.SIT_TP2;
                                else
                                    b_mEndTest = true;
                                m_PortInitComplete = false;
                                if (!b_mEndTest)
                                {
                                    SetupSitTestMode(m_SITmode); // repeat
                                    break;
                                }
                            }
                        }
                    }
                    // Without a trigger, or once b_mEndTest is set, and not on a back step, the
                    // test completes. SIT_SAVE_REPORT is queued and b_mEndTest is cleared for the
                    // next run.
                    if ((!qSQT.sit.TestTrigger || b_mEndTest) && !b_mBackStep)
                    {
                        grpTxTest.Text = "Test Complete";
                        lblSITstatus.Text = "Remove Test Point Board from UUT. 'Next' to close report.";
                        btnBkStep.Visible = false;
                        btnBkStep.Enabled = true;
                        LoadNewPictStep((int)picIdx.PI_STEP8, pbSITsteps);
                        m_lastSITmode = m_SITmode;
                        m_SITmode = SITstate.SIT_SAVE_REPORT;
                        btnConfigure.Enabled = true;
                        b_mEndTest = false;
                    }
                    else
                    {
                        // Otherwise it goes back to SIT_UUT options and clears TestTrigger; the
                        // retry button shows only on a back step, so the user can rerun.
                        btnBkStep.Visible = false;
                        btnBkStep.Enabled = false;
                        m_SITmode = SITstate.SIT_UUT;
                        m_lastSITmode = m_SITmode;
                        qSQT.sit.TestTrigger = false;
                        tabTxOptions.Visible = true;
                        pbSITsteps.Visible = false; // make room for transmit,receive controls
                        btnRtryStep.Visible = (b_mBackStep) ? true : false; // if backstep, allow rerunning
                        lblSITstatus.Text = "Select UUT Port test options";
                    }
                break;

                // Saves and closes the report, then queues SIT_NO_UUT so the next click starts the
                // connection prompts for a new UUT. The wait cursor and disabled step button cover
                // the save.
                case SITstate.SIT_SAVE_REPORT:
                    m_lastSITmode = m_SITmode;
                    m_SITmode = SITstate.SIT_NO_UUT;
                    btnRtryStep.Enabled = false;
                    this.Cursor = Cursors.WaitCursor;
                    lblSITstatus.Text = "Saving report data to XL results file...";
                    btnDUT_SIT.BackColor = Color.FromArgb(240, 240, 178);
                    grpTestFixture.BackColor = Color.FromArgb(240, 240, 178);
                    lbSITfixture.BackColor = Color.FromArgb(240, 240, 178);
                    grpSITport0.BackColor = System.Drawing.Color.Gray;
                    grpSITport1.BackColor = System.Drawing.Color.Gray;
                    grpSITport2.BackColor = System.Drawing.Color.Gray;
                    grpTxTest.Refresh();
                    grpTxMap.Refresh();
                    // Results are written through repTx.saveFile before repTx.closeFile is called
                    // and the Excel status flag is cleared.
                    SaveTXResults();
                    qSQT.repTx.closeFile();
                    TxInitExcel_status = false;
                    deleteCopyExcel(false); // 1.1.113.118
                    lblSITstatus.Text = "Report closed. 'Next' for new UUT";
                    this.Cursor = Cursors.Default;
                    btnRtryStep.Enabled = true;
                    grpTxTest.Refresh();
                    if (!SSIBModActive) rxSelBertBtn.Enabled = ((SIBOnly) ? false : true);
                break;
            }
            // 1.1.122.126: Allow user to stop multiple-test to repeat latest test for a port (eg, retry of failed test).
            b_mBackStep = false;
        }

        private void SaveTXResults()
        {
                // An empty path box triggers SetDefaultDir(false) before the path is used.
                if (tbTxPath.Text == "") SetDefaultDir(false); // 1.1.46.88:  because initial startup doesn't go through file dialog code
                // 1.1.53.59: create the results directory!
                if (!Directory.Exists(tbTxPath.Text))
                {
                    // A failure to create the directory shows a message and the save is still
                    // attempted.
                    try
                    {
                        Directory.CreateDirectory(tbTxPath.Text);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Unable to access directory: " + tbTxPath);
                    }
                }
                
                // The file name is "transmitResults_" plus RunLabel, optionally "_" and the local
                // time as 14 digits (yyyyMMddHHmmss), with ".xlsm" when m_bXLsmSupport is set,
                // else ".xls".
                if (chkAppendTxTimestamp.Checked)
                    qSQT.repTx.saveFile(tbTxPath.Text + "\\" + "transmitResults_"
                        + qSQT.sit.RunLabel + "_" + System.DateTime.Now.ToString("yyyyMMddHHmmss")
                        +(m_bXLsmSupport ? ".xlsm" : ".xls"));
                else
                    qSQT.repTx.saveFile(tbTxPath.Text + "\\" + "transmitResults_"
                        + qSQT.sit.RunLabel 
                        +(m_bXLsmSupport ? ".xlsm" : ".xls"));
                // Set only after saveFile returns; an exception from saveFile leaves it unchanged.
                sitResultsSaved = true;
        }

        private void SetupForCalibration()
        {
            // Aligns the Ch1 button, both probe pictures and the highlight to btnGND2's X, at
            // offsets −2, +8, +22 and −2, keeping each control's own Y.
            btnCh1.Location = new System.Drawing.Point(btnGND2.Location.X - 2, btnCh1.Location.Y);
            pbCh1a.Location = new System.Drawing.Point(btnGND2.Location.X + 8, pbCh1a.Location.Y);
            pbCh1b.Location = new System.Drawing.Point(btnGND2.Location.X + 22, pbCh1b.Location.Y);
            pbHighlight.Location = new System.Drawing.Point(btnGND2.Location.X - 2, pbHighlight.Location.Y);
            btnCh1.Enabled = true;
            pbCh1a.Visible = true;
            pbCh1b.Visible = true;
            pbHighlight.Visible = true;
            btnGND2.Enabled = true;
            btnReAcquire.Visible = false;
            btnReAcquire.Enabled = false;
            btnBkStep.Visible = true;
            btnBkStep.Enabled = true;
            grpTxTest.Text = "Probe Calibration";
            lblSITstatus.Text = "DIFF: Connect CH(n) scope probe to TPn GND";
            LoadNewPictStep((int)picIdx.PI_STEP0, pbSITsteps);
            this.Refresh();
        }
        // 1.1.61.58
        private void btnTxOptsBack_Click(object sender, EventArgs e)
        {
            // Setting both fields to SIT_DONE lets the SIT_DONE case copy SIT_DONE into
            // m_lastSITmode and return to the result-file naming step as SIT_UUT.
            m_SITmode = SITstate.SIT_DONE;
            m_lastSITmode = m_SITmode; // 1.1.131.143 stay compatible with SIT_DONE flow...
            tabTxOptions.Visible = false;
            SetupSitTestMode(m_SITmode); 
        }
    }
}
