/*
 * Steps the operator through the transmit (SIT) test as a state machine. m_SITmode holds the state
 * the next step runs, and m_lastSITmode holds the state that Re-Acquire returns to. Each Next
 * click on btnRtryStep calls SetupSitTestMode, which updates prompts and pictures for that state,
 * may start a port test, and sets the state for the following click. A port state takes two clicks
 * guarded by m_PortInitComplete: first a connection prompt, then the measurement, optionally
 * followed by a single-ended pass (SE_MEAS0 to SE_MEAS3). After the ports, SIT_UUT_OUT loops over
 * speeds and ports in SSIB mode A, and SIT_SAVE_REPORT writes and closes the Excel report.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace sqtMain
{
    public partial class frmMain
    {
        private void btnRtryStep_Click(object sender, EventArgs e)
        {
            // Stays false unless doCalc succeeds or a test trigger skips the calculation; it
            // selects the status message below.
            bool resultok = false;

            btnRtryStep.Enabled = false;
            // The first click, before automation is active, only tries to activate it. The state
            // machine advances only on a later click that finds m_SITAutomation true.
            if (!m_SITAutomation) {
                pnlTxResultFileName.Visible = false;
                m_SITAutomation = ActivateAutomation(m_SSIBmodeA);
            }
            else {
                // The "Calc" and "OK" captions mean a measurement is waiting for calculation.
                // Afterwards the caption becomes "Next>", so the following click advances the
                // state machine instead of calculating again.
                if (btnRtryStep.Text == "Calc" || btnRtryStep.Text == "OK") {
                    btnRtryStep.Enabled = false;
                    btnReAcquire.Enabled = false;
                    grpTxTest.Refresh();
                    // With a test trigger set, the Excel calculation is skipped and counted as a
                    // success.
                    if (!qSQT.sit.TestTrigger)
                        resultok = doCalc();
                    else
                        resultok = true;
                    btnRtryStep.Text = "Next>";
                    lblSITstatus.Text = resultok ?  string.Format("{0} Results complete. Proceed or Reaquire?", qSQT.sit.CurrentSpeedLabel) :
                                                    "Excel Macro Calculation error. Proceed or Reaquire?";
                    btnRtryStep.Enabled = true;
                    btnReAcquire.Enabled = true;
                    grpTxTest.Refresh();
                }
                else {
                    // Any caption other than "Next" or "Next>" marks this call as a back step;
                    // SetupSitTestMode clears the flag when it finishes.
                    if (btnRtryStep.Text != "Next" && btnRtryStep.Text != "Next>") b_mBackStep = true;
                    SetupSitTestMode(m_SITmode);
                }
            }
            // Re-enabled on every path, including after a failed activation.
            btnRtryStep.Enabled = true;
        }

        private void btnReAcquire_Click(object sender, EventArgs e)
        {
            // Setting the caption to "Next>" sends the simulated click below straight to
            // SetupSitTestMode instead of the calculation branch, provided automation is already
            // active.
            btnRtryStep.Text = "Next>";
            // Cleared so a port state starts again from its connection prompt instead of running
            // the test directly.
            m_PortInitComplete = false;
            btnBkStep.Visible = true;
            btnBkStep.Enabled = true;
            // Rewinds to the state that ran the last measurement.
            m_SITmode = m_lastSITmode;
            grpTxTest.Refresh();

            sitSEinProcess = false;
            // The port group of the rewound state is grayed out. Rewinding into SIT_SE_MEAS2 also
            // marks the single-ended pass as running and not done, so it is repeated.
            switch (m_lastSITmode) {
                case SITstate.SIT_TP0: grpSITport0.BackColor = Color.Gray; break;
                case SITstate.SIT_TP1: grpSITport1.BackColor = Color.Gray; break;
                case SITstate.SIT_TP2:
                case SITstate.SIT_CAL: grpSITport2.BackColor = Color.Gray; break;
                case SITstate.SIT_SE_MEAS2:
                    sitSEinProcess = true;
                    sitSEPortTestDone = false;
                    break;
            }

            // Calibration has its own setup. Any other state is replayed as a back step, which
            // skips the reconnect prompts in the port states and the speed loop and report path in
            // SIT_UUT_OUT.
            if (m_SITmode == SITstate.SIT_CAL)
                SetupForCalibration();
            else {
                b_mBackStep = true;
                // The handler reads neither sender nor arguments, so nulls are passed.
                btnRtryStep_Click(null, null);
            }
        }

        private void SetupSitTestMode(SITstate SITmode)
        {
            bool adjCh = false;

            // Every state starts from these defaults, and each case below turns on only what its
            // step needs.
            btnBkStep.Visible = false;
            btnReAcquire.Visible = false;
            btnReAcquire.Enabled = false;

            // Most mode states are for port test.
            pbSITsteps.Visible = true;
            labelMultiPt.Visible = false;
            btnTestEnd.Visible = false;
            pnlTxResultFileName.Visible = false;
            sitSEinProcess = false;
            switch (SITmode) {
                // All fixture connections are confirmed: the indicators turn green, the result
                // file panel opens and the next state is SIT_UUT. The per-run flags and the SSIB
                // step counter are reset so the next port sequence starts from zero.
                case SITstate.SIT_DONE:
                    m_lastSITmode = m_SITmode;
                    pbConnFixture.BackColor = colorBtnGood;
                    lbSITfixture.BackColor = colorBtnGood;
                    btnDUT_SIT.BackColor = colorBtnGood;
                    grpTestFixture.BackColor = colorBtnGood;
                    m_SITmode = SITstate.SIT_UUT;
                    lblSITstatus.Text = "Name Result File";
                    grpTxTest.Text = "Test Setup";
                    pbSITsteps.Visible = false;
                    btnRtryStep.Visible = false;

                    // add file name here to collect results into a unique file. 
                    pnlTxResultFileName.Visible = true;
                    btnSITgo.Visible = true;
                    btnConnectBack.Visible = true;
                    grpSITFilename.Enabled = true;// supports run user set. 
                    grpTxPath.Enabled = true;
                    btnSITgo.Enabled = true;
                    sitDEPortTestDone = false;
                    sitResultsSaved = false;
                    m_SSIBIntStepCnt = 0;
                    // With single-ended measurement unchecked, the single-ended pass counts as
                    // already done, so the port states move straight to the next port.
                    sitSEPortTestDone = !ckSigEndMeas.Checked;
                    // Only touched when the SSIB module is inactive; then the BERT button is
                    // enabled unless SIBOnly is set.
                    if (!SSIBModActive) rxSelBertBtn.Enabled = SIBOnly ? false : true;
                    txtRunLabel.Focus();
                    break;
                // Calibration hides the options and hands control to btnCalib_Port. m_lastSITmode
                // is set so Re-Acquire returns to calibration.
                case SITstate.SIT_CAL:
                    tabTxOptions.Visible = false;
                    btnSITgo.Visible = false;
                    btnConfigure.Enabled = false;
                    btnCalib_Port();
                    m_lastSITmode = SITstate.SIT_CAL;
                    break;
                case SITstate.SIT_TP0:
                    // First click on a port state: prompt the operator to connect the port. The
                    // test itself runs on a later click, once m_PortInitComplete is true.
                    if (!m_PortInitComplete) {
                        sitDEPortTestDone = false;
                        sitSEPortTestDone = !ckSigEndMeas.Checked;
                        grpTxTest.Text = "Test Control";
                        if (!SSIBModActive) {
                            // Without SSIB, the connect prompt appears only on a forward step with
                            // the step counter at 0. Otherwise the operator is asked to press Next
                            // at the current speed.
                            if (!b_mBackStep && m_SSIBIntStepCnt == 0) {
                                lblSITstatus.Text = sitSEPortTestDone ? "DIFF: Move diff. probe to TP+- and test fixture to port 0" :
                                    "DIFF: Move diff. probe to TP+- and test fixture to port 0";
                            }
                            else {
                                lblSITstatus.Text = string.Format("'Next' to test port 0 @ {0}", qSQT.sit.CurrentSpeedLabel);
                            }
                        }
                        else {
                            // With SSIB, a reconnect prompt is shown when the previous state was
                            // not SIT_TP0, when S800 is unchecked, or when m_lastSpeed is 0.
                            // Example: S800 checked, m_lastSpeed 1 and last state SIT_TP0 give
                            // false, so the prompt is skipped.
                            adjCh = !(txToneSpdS800.Checked && (m_lastSpeed != 0)) || (m_lastSITmode != SITstate.SIT_TP0);
                            if (!b_mBackStep && adjCh) {
                                if (m_SSIBIntStepCnt == 0 || m_SSIB_SinglePort)
                                    lblSITstatus.Text = "Connect CH1->TPA CH2->TPB and test fixture to port 0";
                                else
                                    lblSITstatus.Text = "If multiport DUT, conn open port to SSIB Resp PHY port";
                                if (m_SSIBmodeA && m_SSIBIntStepCnt > 0) LoadNewPictStep(16, pbSITsteps);
                                else LoadNewPictStep(1, pbSITsteps);
                            }
                            else {
                                // Forcing the counter to 1 makes the completion test below true,
                                // so this port needs only this one prompt click.
                                m_SSIBIntStepCnt = 1;
                                lblSITstatus.Text = string.Format("'Next' to test port 0 @ {0}", qSQT.sit.CurrentSpeedLabel);
                                LoadNewPictStep(16, pbSITsteps);
                            }
                        }

                        makeReady(grpSITport0, 0, btnTP0);
                        if (m_SSIBmodeA) {
                            pbCh1a.Visible = true;
                            pbCh1b.Visible = true;
                        }
                        // && binds tighter than ||. Completion is immediate without SSIB or with a
                        // single-port SSIB setup. Multi-port SSIB takes two prompt clicks: counter
                        // 0 gives false and becomes 1; the next call shows the open-port prompt,
                        // completes and resets the counter to 0.
                        m_PortInitComplete = (SSIBModActive && m_SSIB_SinglePort || m_SSIBIntStepCnt == 1 || !SSIBModActive);
                        if (!m_PortInitComplete) m_SSIBIntStepCnt++;
                        else m_SSIBIntStepCnt = 0;
                        btnBkStep.Visible = true;
                        btnTestEnd.Visible = true;
                    }
                    else {
                        // Second click: the state after this port is chosen before its test
                        // starts. If the single-ended pass is still pending, it comes next and the
                        // port is saved for its return.
                        if (sitSEPortTestDone) {
                           bool speedProcessing = (SSIBModActive && txToneSpdS800.Checked) ? true : false;
                            bool singlePort = (SSIBModActive && m_SSIB_SinglePort) ? true : false;
                            // S800 speed processing under SSIB, or a test trigger, skips ahead to
                            // SIT_UUT_OUT, which handles further speeds and ports. Otherwise the
                            // next step is port 1 when all ports or port 1 is checked, else port 2
                            // when checked, else SIT_UUT_OUT; a single-port SSIB setup always ends
                            // there.
                            if (!speedProcessing && !qSQT.sit.TestTrigger) {
                                if ((txchkAllPorts.Checked == true || txChkPort1.Checked == true) && !singlePort) m_SITmode = SITstate.SIT_TP1;
                                else
                                if (txChkPort2.Checked == true && !singlePort) m_SITmode = SITstate.SIT_TP2;
                                else
                                    m_SITmode = SITstate.SIT_UUT_OUT;
                            }
                            else
                                m_SITmode = SITstate.SIT_UUT_OUT;
                        }
                        else {
                            m_lastSE_SITmode = SITstate.SIT_TP0;
                            m_SITmode = SITstate.SIT_SE_MEAS0;
                        }
                        // The differential test runs only while it is not yet done for this port.
                        // m_lastSITmode records the port for Re-Acquire and for SIT_UUT_OUT.
                        if (!sitDEPortTestDone) {
                            StartPortTests(0);
                            m_lastSITmode = SITstate.SIT_TP0;
                        }
                        // Cleared so the next port state opens with its own connection prompt.
                        m_PortInitComplete = false;
                    }
                    break;
                case SITstate.SIT_TP1:
                    if (!m_PortInitComplete) {
                        sitDEPortTestDone = false;
                        sitSEPortTestDone = !ckSigEndMeas.Checked;
                        grpTxTest.Text = "Test Control";
                        // Ports 1 and 2 also show the multi-point fixture hint and the end-test
                        // button.
                        labelMultiPt.Visible = true;
                        btnTestEnd.Visible = true;
                        if (!SSIBModActive) {
                            if (!b_mBackStep && m_SSIBIntStepCnt == 0) {
                                labelMultiPt.Text = "For multi-point test fixture please connect to next higher TPn. For single-point test fixture please move to next port.";
                                lblSITstatus.Text = sitSEPortTestDone ? "DIFF: Move diff. probe to TP+- and test fixture to port 1" :
                                    "DIFF: Move diff. probe to TP+- and test fixture to port 1";
                            }
                            else {
                                lblSITstatus.Text = string.Format("'Next' to test port 1 @ {0}", qSQT.sit.CurrentSpeedLabel);
                            }
                        }
                        else {
                            // Unlike port 0, this ignores the previous state: a reconnect is
                            // needed when S800 is unchecked or the speed index is back at 0.
                            adjCh = (txToneSpdS800.Checked && (m_lastSpeed == 0)) || (!txToneSpdS800.Checked);
                            if (!b_mBackStep && adjCh) {
                                if (m_SSIBIntStepCnt == 0)
                                    lblSITstatus.Text = "Connect CH1->TPA CH2->TPB and test fixture to port 1";
                                else
                                    lblSITstatus.Text = "Connect an open DUT port to SSIB Responder PHY port";
                                if (m_SSIBmodeA && m_SSIBIntStepCnt > 0) LoadNewPictStep(16, pbSITsteps);
                                else LoadNewPictStep(2, pbSITsteps);
                            }
                            else {
                                lblSITstatus.Text = string.Format("'Next' to test port 1 @ {0}", qSQT.sit.CurrentSpeedLabel);
                                LoadNewPictStep(16, pbSITsteps);
                                m_SSIBIntStepCnt = 1;
                            }
                        }
                        makeReady(grpSITport1, 1, btnTP1);
                        if (m_SSIBmodeA) {
                            pbCh1a.Visible = true;
                            pbCh1b.Visible = true;
                        }
                        m_PortInitComplete = (SSIBModActive && m_SSIB_SinglePort || m_SSIBIntStepCnt == 1 || !SSIBModActive);
                        if (!m_PortInitComplete) m_SSIBIntStepCnt++;
                        else m_SSIBIntStepCnt = 0;
                        btnBkStep.Visible = true;
                    }
                    else {
                        if (sitSEPortTestDone) {
                            m_PortInitComplete = false;
                            bool speedProcessing = (SSIBModActive && txToneSpdS800.Checked) ? true : false;
                            bool singlePort = (SSIBModActive && m_SSIB_SinglePort) ? true : false;
                            if (!speedProcessing && !qSQT.sit.TestTrigger) {
                                // When all ports or port 2 are checked, the next state is
                                // SIT_TP2, unless port 2 is unchecked (a two-port device under
                                // all ports): then the run ends with the report.
                                if ((txchkAllPorts.Checked || txChkPort2.Checked) && !singlePort)
                                    m_SITmode = txChkPort2.Checked ? SITstate.SIT_TP2 : SITstate.SIT_UUT_OUT;
                                else
                                    m_SITmode = SITstate.SIT_UUT_OUT;
                            }
                            else
                                m_SITmode = SITstate.SIT_UUT_OUT;
                        }
                        else {
                            m_lastSE_SITmode = SITstate.SIT_TP0;
                            m_SITmode = SITstate.SIT_SE_MEAS0;
                        }
                        if (!sitDEPortTestDone) {
                            m_lastSITmode = SITstate.SIT_TP1;
                            StartPortTests(1);
                        }
                    }
                    break;
                case SITstate.SIT_TP2:
                    if (!m_PortInitComplete) {
                        grpTxTest.Text = "Test Control";
                        sitDEPortTestDone = false;
                        sitSEPortTestDone = !ckSigEndMeas.Checked;
                        labelMultiPt.Visible = true;
                        btnTestEnd.Visible = true;
                        if (!SSIBModActive) {
                            if (!b_mBackStep && m_SSIBIntStepCnt == 0) {
                                labelMultiPt.Text = "For multi-point test fixture please connect to next higher TPn. For single-point test fixture please move to next port.";
                                lblSITstatus.Text = sitSEPortTestDone ? "DIFF: Move diff. probe to TP+- and test fixture to port 2" :
                                    "DIFF: Move diff. probe to TP+- and test fixture to port 2";
                            }
                            else {
                                lblSITstatus.Text = string.Format("'Next' to test @ {0}", qSQT.sit.CurrentSpeedLabel);
                            }
                        }
                        else {
                            // Same reconnect rule as port 1.
                            adjCh = (txToneSpdS800.Checked && (m_lastSpeed == 0)) || (!txToneSpdS800.Checked);
                            if (!b_mBackStep && adjCh) {
                                if (m_SSIBIntStepCnt == 0)
                                    lblSITstatus.Text = "Connect CH1->TPA CH2->TPB and test fixture to port 2";
                                else
                                    lblSITstatus.Text = "Connect an open DUT port to SSIB Responder PHY port";
                                if (m_SSIBmodeA && m_SSIBIntStepCnt > 0) LoadNewPictStep(16, pbSITsteps);
                                else LoadNewPictStep(1, pbSITsteps);
                            }
                            else {
                                m_SSIBIntStepCnt = 1;
                                lblSITstatus.Text = string.Format("'Next' to test @ {0}", qSQT.sit.CurrentSpeedLabel);
                                LoadNewPictStep(16, pbSITsteps);
                            }
                        }
                        makeReady(grpSITport2, 2, btnTP2);
                        if (m_SSIBmodeA) {
                            pbCh1a.Visible = true;
                            pbCh1b.Visible = true;
                        }
                        m_PortInitComplete = (SSIBModActive && m_SSIB_SinglePort || m_SSIBIntStepCnt == 1 || !SSIBModActive);
                        if (!m_PortInitComplete) m_SSIBIntStepCnt++;
                        else m_SSIBIntStepCnt = 0;
                        btnBkStep.Visible = true;
                    }
                    else {
                        if (sitSEPortTestDone) {
                            m_PortInitComplete = false;
                            bool speedProcessing = (SSIBModActive && txToneSpdS800.Checked) ? true : false;
                            bool singlePort = (SSIBModActive && m_SSIB_SinglePort) ? true : false;
                            // Unlike ports 0 and 1, a test trigger does not skip ahead here.
                            if (!speedProcessing) {
                                // SIT_TP2 is chosen again only if m_SITmode holds a different
                                // state. When this case runs with m_SITmode still SIT_TP2, the
                                // next state is SIT_UUT_OUT.
                                if ((txchkAllPorts.Checked || txChkPort2.Checked) && !singlePort && m_SITmode != SITstate.SIT_TP2)
                                    m_SITmode = SITstate.SIT_TP2;
                                else
                                    m_SITmode = SITstate.SIT_UUT_OUT;
                            }
                            else
                                m_SITmode = SITstate.SIT_UUT_OUT;
                        }
                        else {
                            m_lastSE_SITmode = SITstate.SIT_TP1;
                            m_SITmode = SITstate.SIT_SE_MEAS0;
                        }
                        if (!sitDEPortTestDone) {
                            StartPortTests(2);
                            m_lastSITmode = SITstate.SIT_TP2;
                        }
                    }
                    break;
                case SITstate.SIT_SE_MEAS0:
                    // First single-ended prompt. m_lastSITmode takes the state saved by the port
                    // case, so Re-Acquire from here returns to that port.
                    sitSEinProcess = true;
                    btnTestEnd.Visible = true;
                    m_lastSITmode = m_lastSE_SITmode;
                    m_SITmode = SITstate.SIT_SE_MEAS1;
                    grpTxTest.Text = "Test Control";
                    lblSITstatus.Text = "SE-1: CH(n)-> Tp1+ Tp2+, CH(n+1)-> Tp1- Tp2- 'Next'";
                    LoadNewPictStep(11, pbSITsteps);
                    break;
                case SITstate.SIT_SE_MEAS1:
                    sitSEinProcess = true;
                    // Runs the first single-ended measurement on the port last tested; a value
                    // outside 0 to 2 starts no test.
                    m_lastSITmode = SITstate.SIT_SE_MEAS0;
                    m_SITmode = SITstate.SIT_SE_MEAS2;
                    switch (lastPortTested) {
                        case 0: StartPortTests(0); break;
                        case 1: StartPortTests(1); break;
                        case 2: StartPortTests(2); break;
                    }
                    break;
                case SITstate.SIT_SE_MEAS2:
                    sitSEinProcess = true;
                    // Second prompt, with the probe polarity swapped from SE-1.
                    btnTestEnd.Visible = true;
                    m_lastSITmode = SITstate.SIT_SE_MEAS1;
                    grpTxTest.Text = "Test Control";
                    lblSITstatus.Text = "SE-2: CH(n)-> Tp1- Tp2-, CH(n+1)-> Tp1+ Tp2+ 'Next'";
                    m_SITmode = SITstate.SIT_SE_MEAS3;
                    LoadNewPictStep(12, pbSITsteps);
                    break;
                // Runs the second single-ended measurement and picks the next state from the port
                // boxes alone, without the SSIB single-port or speed checks of the port states.
                // Port 2 always goes to SIT_UUT_OUT.
                case SITstate.SIT_SE_MEAS3:
                    sitSEPortTestDone = true; // done with SE tests.
                    sitSEinProcess = true;
                    m_lastSITmode = SITstate.SIT_SE_MEAS2;
                    switch (lastPortTested) {
                        case 0:
                            m_PortInitComplete = false;
                            if (txchkAllPorts.Checked || txChkPort1.Checked) m_SITmode = SITstate.SIT_TP1;
                            else
                            if (txChkPort2.Checked) m_SITmode = SITstate.SIT_TP2;
                            else m_SITmode = SITstate.SIT_UUT_OUT;
                            StartPortTests(0);
                            m_lastSITmode = SITstate.SIT_TP0;
                            break;
                        case 1:
                            m_PortInitComplete = false;
                            if (txchkAllPorts.Checked || txChkPort2.Checked) m_SITmode = SITstate.SIT_TP2;
                            else m_SITmode = SITstate.SIT_UUT_OUT;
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
                // Test connections with next steps: trigger, UUT: appear only in DONE state
                case SITstate.SIT_NO_SQTTRIGCONN:
                    // The connection states advance in a fixed order: trigger, test point board,
                    // UUT, then SIT_DONE, each marking its step green.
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
                    lblSITstatus.Text = !SSIBModActive ? "With 1394b cable, connect Test Point Board to SIT conn." :
                                "Connect Test Point Board to SSIB RJ45 conn.";
                    LoadNewPictStep(9, pbSITsteps);
                    m_lastSITmode = m_SITmode;
                    m_SITmode = SITstate.SIT_NO_UUT;
                    btnSelScope.Visible = false;
                    grpTxTest.Refresh();
                    break;
                case SITstate.SIT_NO_UUT:
                    btnFixConn.BackColor = colorBtnGood;
                    pbConnFixture.BackColor = colorBtnGood;
                    grpTxTest.Text = "Test Setup";
                    lblSITstatus.Text = !SSIBModActive ? "Plug Test Point Board into UUT" : 
                                            "Plug SSIB Test Point Board into UUT Port Under Test";
                    LoadNewPictStep(7, pbSITsteps);
                    m_lastSITmode = m_SITmode;
                    m_SITmode = SITstate.SIT_DONE; // device fixture connections take us back to done. 
                    grpTxTest.Refresh();
                    break;
                case SITstate.SIT_UUT_OUT:
                    // In SSIB mode A, on a forward step with no trigger and no pending end,
                    // further speeds and ports run by re-entering SetupSitTestMode directly.
                    if (m_SSIBmodeA && !b_mEndTest) {
                        if (!qSQT.sit.TestTrigger && !b_mBackStep) {
                            // continue until port speeds are done. Fixture userSET data must be fixed for each port.
                            SSIBTestActive = txToneSpdS800.Checked ? true : false;
                            if (txToneSpdS800.Checked && m_lastSpeed < 2) { // parts S100, S200, S400 speeds tested.
                                // Example: after the first pass at port 0, m_lastSpeed 0 becomes
                                // 1, Speed is set to 1 and Port to 0, and SIT_TP0 replays from its
                                // prompt. Once m_lastSpeed reaches 2, the next visit resets it to
                                // 0 and moves on.
                                m_lastSpeed++;
                                qSQT.sit.Speed = m_lastSpeed;
                                // SIT_TP0 gives port 0, SIT_TP1 gives port 1, and any other state
                                // gives port 2.
                                qSQT.sit.Port = m_lastSITmode == SITstate.SIT_TP0 ? 0 : (m_lastSITmode == SITstate.SIT_TP1 ? 1 : 2);
                                m_SITmode = m_lastSITmode;
                                m_PortInitComplete = false;
                                SetupSitTestMode(m_SITmode);
                                break;
                            }
                            else {
                                m_lastSpeed = 0;
                                // With all speeds done, m_endPort picks the next port. With end
                                // port 1, port 0 is followed by port 1. With end port 2, port 0 is
                                // followed by port 1 if its box is checked and port 2 otherwise,
                                // and port 1 is followed by port 2. Every other case sets
                                // b_mEndTest.
                                if (!m_SSIB_SinglePort && !qSQT.sit.TestTrigger) {
                                    // continue port tests while they are enabled
                                    if (m_endPort == 1 && m_lastSITmode == SITstate.SIT_TP0)
                                        m_SITmode = SITstate.SIT_TP1;
                                    else 
                                    if (m_endPort == 2 && m_lastSITmode != SITstate.SIT_TP2)
                                        m_SITmode = (m_lastSITmode == SITstate.SIT_TP0 && txChkPort1.Checked) ? SITstate.SIT_TP1 : SITstate.SIT_TP2;
                                    else
                                        b_mEndTest = true; // testing done. 
                                    m_PortInitComplete = false;
                                    if (!b_mEndTest) {
                                        // The nested call runs the port's prompt step and clears
                                        // b_mBackStep itself; break skips the report path below.
                                        SetupSitTestMode(m_SITmode);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // The report path is taken on a forward step when there is no trigger or the
                    // loop above has ended. b_mEndTest is cleared so the next run starts its loop
                    // again.
                    if ((!qSQT.sit.TestTrigger || b_mEndTest) && !b_mBackStep) {
                        grpTxTest.Text = "Test Complete";
                        lblSITstatus.Text = "Remove Test Point Board from UUT. 'Next' to close report.";
                        btnBkStep.Visible = false;
                        btnBkStep.Enabled = true;
                        LoadNewPictStep(10, pbSITsteps);
                        m_lastSITmode = m_SITmode;
                        m_SITmode = SITstate.SIT_SAVE_REPORT;
                        btnConfigure.Enabled = true;
                        b_mEndTest = false;
                    }
                    else {
                        // Otherwise (a trigger or a back step), the operator returns to the port
                        // options tab with SIT_UUT as both current and last state, and the trigger
                        // is cleared. Retry stays visible only for a back step.
                        btnBkStep.Visible = false;
                        btnBkStep.Enabled = false;
                        m_SITmode = SITstate.SIT_UUT;
                        m_lastSITmode = m_SITmode;
                        qSQT.sit.TestTrigger = false;
                        tabTxOptions.Visible = true;
                        pbSITsteps.Visible = false;
                        btnRtryStep.Visible = b_mBackStep ? true : false;
                        lblSITstatus.Text = "Select UUT Port test options";
                    }
                    break;
                case SITstate.SIT_SAVE_REPORT:
                    // The next state is SIT_NO_UUT, so the click after the report restarts at the
                    // UUT connection prompt.
                    m_lastSITmode = m_SITmode;
                    m_SITmode = SITstate.SIT_NO_UUT;
                    btnRtryStep.Enabled = false;
                    // The wait cursor and the disabled button cover the save; both are restored
                    // after the file is closed.
                    this.Cursor = Cursors.WaitCursor;
                    lblSITstatus.Text = "Saving report data to XL results file...";

                    btnDUT_SIT.BackColor = Color.FromArgb(240, 240, 178);
                    grpTestFixture.BackColor = Color.FromArgb(240, 240, 178);
                    lbSITfixture.BackColor = Color.FromArgb(240, 240, 178);
                    // Fixture indicators leave green and all port groups go back to gray before
                    // the save.
                    grpSITport0.BackColor = Color.Gray;
                    grpSITport1.BackColor = Color.Gray;
                    grpSITport2.BackColor = Color.Gray;

                    grpTxTest.Refresh();
                    grpTxMap.Refresh();

                    // The report is saved before its file is closed; then TxInitExcel_status is
                    // cleared and deleteCopyExcel(false) runs.
                    SaveTXResults();

                    qSQT.repTx.closeFile();
                    TxInitExcel_status = false;
                    deleteCopyExcel(false);

                    lblSITstatus.Text = "Report closed. 'Next' for new UUT";
                    this.Cursor = Cursors.Default;
                    btnRtryStep.Enabled = true;
                    grpTxTest.Refresh();
                    if (!SSIBModActive) rxSelBertBtn.Enabled = SIBOnly ? false : true;
                    break;
            }
            // Cleared at the end of every call, so a back step affects only one call; nested calls
            // from SIT_UUT_OUT clear it too.
            b_mBackStep = false;
        }

        private void SaveTXResults()
        {
            // An empty path is first replaced by the default directory.
            if (tbTxPath.Text == "") SetDefaultDir(false);
            // check if the Default Directory Exist and is readable if not create default
            if (!System.IO.Directory.Exists(tbTxPath.Text)) {
                // A failure only shows a message; saveFile below still runs with the same path.
                try {
                    System.IO.Directory.CreateDirectory(tbTxPath.Text);
                } catch (Exception) {
                    MessageBox.Show("Unable to access directory: " + tbTxPath.Text);
                } 
            }

            // The name is transmitResults_ plus RunLabel, an optional _yyyyMMddHHmmss local
            // timestamp, then .xlsm when m_bXLsmSupport is set, else .xls, joined to the path with
            // a backslash. Example: RunLabel "A", no timestamp and no xlsm support give
            // transmitResults_A.xls.
            if (chkAppendTxTimestamp.Checked) 
                qSQT.repTx.saveFile(tbTxPath.Text + "\\" + "transmitResults_" + qSQT.sit.RunLabel + "_"
                                            + DateTime.Now.ToString("yyyyMMddHHmmss") + (m_bXLsmSupport ? ".xlsm" : ".xls"));
            else
                qSQT.repTx.saveFile(tbTxPath.Text + "\\" + "transmitResults_" + qSQT.sit.RunLabel + (m_bXLsmSupport ? ".xlsm" : ".xls"));

            sitResultsSaved = true; // prevent results from overwrite.
        }

        private void SetupForCalibration()
        {
            // Moves the channel button, both probe pictures and the highlight to fixed X offsets
            // from btnGND2, keeping their Y. Example: btnGND2 at X 100 puts btnCh1 and pbHighlight
            // at 98, pbCh1a at 108 and pbCh1b at 122.
            btnCh1.Location = new Point(btnGND2.Location.X - 2, btnCh1.Location.Y);
            pbCh1a.Location = new Point(btnGND2.Location.X + 4 + 4, pbCh1a.Location.Y);
            pbCh1b.Location = new Point(btnGND2.Location.X + 10 + 12, pbCh1b.Location.Y);
            pbHighlight.Location = new Point(btnGND2.Location.X - 2, pbHighlight.Location.Y);
            btnCh1.Enabled = true;
            pbCh1a.Visible = true;
            pbCh1b.Visible = true;
            pbHighlight.Visible = true;
            btnGND2.Enabled = true;

            // Re-Acquire is hidden during calibration, while the back step stays available.
            btnReAcquire.Visible = false;
            btnReAcquire.Enabled = false;
            btnBkStep.Visible = true;
            btnBkStep.Enabled = true;

            grpTxTest.Text = "Probe Calibration";
            lblSITstatus.Text = "DIFF: Connect CH(n) scope probe to TPn GND";

            LoadNewPictStep(0, pbSITsteps);
            this.Refresh();
        }
        private void btnTxOptsBack_Click(object sender, EventArgs e)
        {
            // Going back from the options tab replays SIT_DONE, which reopens the result file
            // panel and sets the next state to SIT_UUT.
            m_SITmode = SITstate.SIT_DONE;
            m_lastSITmode = m_SITmode;
            tabTxOptions.Visible = false;
            SetupSitTestMode(m_SITmode);
        }


    }
}
