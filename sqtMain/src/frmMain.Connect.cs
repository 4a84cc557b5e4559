namespace sqtMain
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using Microsoft;
    using Microsoft.Win32;
    using NationalInstruments.VisaNS;
    using LantaVel;

    /**
     * @brief Windows Form for QP SQT/SSIB driver
     * 
     */
    public partial class frmMain : System.Windows.Forms.Form
    {
        /**
         * @brief Initialize the SQT-SSIB connection. 
         * @param safe - indicates whether access is allowed to bring the device down to reset it for use
         * (turn it ON or OFF, reset phys, and either IEEE or 1902).
         * @return True or False
         */
        public bool SQTConnect(bool safe)
        {
            if (PlugConnections(true, safe))
            {
                m_SQTRemoved = false;
                if (safe)
                {
                    txtStatus.Text = String.Format("SQT-SSIB Driver Ver: {0}", qSQT.SQTVersion());
                    progMain.Visible = false;
                    progMain.Value = 100;
                    btnLp0.BackColor = colorBtnActive;
                }

                if (!SSIBModActive)
                {
                    m_PortsToTest = qSQT.NumberPorts;
                    m_ThreePortDevice = ((m_PortsToTest == 3) ? true : false);
                    rcvChkPort2.Checked = m_ThreePortDevice;
                    rcvChkPort2.Enabled = m_ThreePortDevice;
                    txChkPort2.Checked = true;
                }

                lblMainStatus.Text = rcMgr.GetString("MsgSetConfig");

                // GET CONFIG OPTIONS FROM CONFIG.CS
                if (cfgData == null)
                {
                    // The configuration is created only on the first connect. Later reconnects
                    // reuse it, and the amplitude radio buttons are not refreshed.
                    cfgData = new LantaVel.Config(qSQT, this);
                    cfgData.GetCfgOptions();
                    ampScale = cfgData.getAmplitudeMode();          // UID TEST 10/10 update controls
                    // An amplitude mode of 2 selects peak; any other value selects differential.
                    // The same value scales the displayed level: a test level of 300 with mode 2
                    // shows 600.
                    if (ampScale == 2)
                    {
                        rdoPeakAmplitude.Checked = true;
                        rdoDiffAmplitude.Checked = false;
                    }
                    else
                    {
                        ampScale = 1;                   // differential: levels are shown as they are
                        rdoPeakAmplitude.Checked = false;
                        rdoDiffAmplitude.Checked = true;
                    }
                }

                if (!SSIBModActive)
                {
                    m_HighestLvl = cfgData.MaxOutputLevel;
                    m_LowestLvl = cfgData.MinOutputLevel;
                    maxConnSpeed = cfgData.MaximumModSpeed;
                    // This comparison relies on the enum order: speeds at or above S800 enable the
                    // S800 receive button.
                    rxConSpdS800.Enabled = ((maxConnSpeed >= CONN_SPEEDK.SPEEDk_S800 ? true : false));
                    // Only port 0 is compared with the module's maximum. If it differs, the
                    // maximum is written to every port the device reports.
                    if (maxConnSpeed != cfgData.MaxCfgSpeed(0))
                    {
                        for (int i = 0; i < qSQT.NumberPorts; i++)
                            cfgData.MaxCfgSpeed(i, maxConnSpeed);
                    }

                    if (!SIBOnly)
                    {
                        for (int i = 0; i < m_PortsToTest; i++)
                        {
                            switch (i)
                            {
                                case 0:
                                    // Each connection gets its own BERT button first, followed by
                                    // the other two.
                                    Connector1 = new Connection(qSQT, this, i + 1, cfgData.GetConnCfgData(LantaVel.CONN_NUM.CONN1), btnBERTphy1, btnBERTphy2, btnBERTphy3);
                                    if (Connector1 != null)
                                    {
                                        txtLvlConn1.Text = (ampScale * Connector1.TestLevel()).ToString();                   // UID 10/11
                                        Connector1.SetMessageControl(ref txtLvlConn1, ref lblBERTresult);
                                    }
                                    break;
                                case 1:
                                    Connector2 = new Connection(qSQT, this, i + 1, cfgData.GetConnCfgData(LantaVel.CONN_NUM.CONN2), btnBERTphy2, btnBERTphy1, btnBERTphy3);
                                    if (Connector2 != null)
                                    {
                                        txtLvlConn2.Text = (ampScale * Connector2.TestLevel()).ToString();                   // UID 10/11
                                        Connector2.SetMessageControl(ref txtLvlConn2, ref lblBERTresult);
                                    }
                                    break;
                                case 2:
                                    Connector3 = new Connection(qSQT, this, i + 1, cfgData.GetConnCfgData(LantaVel.CONN_NUM.CONN3), btnBERTphy3, btnBERTphy2, btnBERTphy1);
                                    if (Connector3 != null)
                                    {
                                        txtLvlConn3.Text = (ampScale * Connector3.TestLevel()).ToString();                   // UID 10/11
                                        Connector3.SetMessageControl(ref txtLvlConn3, ref lblBERTresult);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }

                        //SET UP WHAT THE RX CONNECTION SPEEDS ARE CONFIGURED FOR - SET STATE
                        m_RxTestSpeed = cfgData.RxTestConnectionSpeed();
                        // The configured RX speed is clamped to the module maximum. For example, a
                        // configured S800 on an S400 module becomes S400.
                        if (m_RxTestSpeed > maxConnSpeed)
                            m_RxTestSpeed = maxConnSpeed;
                        SetConnectionSpeedOpts(m_RxTestSpeed);
                        // SetConnectionSpeed needs Connector1 and Connector2 from the loop above.
                        // It is passed false here, so the PHYs are not initialized at this point.
                        SetConnectionSpeed(m_RxTestSpeed, false);           // UID 10/11

                        // UID TEST 10/10
                        txtMargin.Text = cfgData.GetConnCfgData(LantaVel.CONN_NUM.CONN1).MarginPercent.ToString();
                    }
                    bSpdUpDwn.Value = cfgData.TonesBeforeSpeed(0);
                    spdNoAckUpDwn.Value = cfgData.TonesSpeedNoAck(0);
                    spdWAckUpDwn.Value = cfgData.TonesSpeedAck(0);
                    toneRegOffUpDwn.Value = cfgData.TriggerOffset(0);
                    // The config holds the trigger delay in steps. The control shows steps
                    // multiplied by TRG_DELAY_INC.
                    trgDelayUpDwn.Value = cfgData.TriggerDelay(0) * TRG_DELAY_INC;

                }
                // OK, BERT/SIT TABS DONE - get INFO FROM VPHYMAIN - PLUGGED CONNECTIONS
                InitializeSQT(safe);

                if (!SSIBModActive)
                {
                    // lastSelectedTab must follow the selected tab, because SQTStateMessage
                    // restores it after a removal.
                    tabControl1.SelectedTab = (SIBOnly) ? (tabSIT) : (tabBERT);
                    lastSelectedTab = (SIBOnly) ? (tabSIT) : (tabBERT);
                }
                else
                {
                    tabControl1.SelectedTab = tabSIT;
                    lastSelectedTab = tabSIT;
                }
            }
            // This returns SQTModActive as set by PlugConnections, so it is false whenever nothing
            // could be plugged.
            return SQTModActive;
        }

        /**
         * @brief Sets the connection speed for both the RX test and the connections in BERT test.
         * 
         */
        private void SetConnectionSpeed(CONN_SPEEDK speed, bool b_initPHY)
        {
            m_RxTestSpeed = speed;

            Connector1.SetRxConnectionSpeed(speed, b_initPHY);
            Connector2.SetRxConnectionSpeed(speed, b_initPHY);
            if (m_ThreePortDevice)
                Connector3.SetRxConnectionSpeed(speed, b_initPHY);
        }

        /**
         * @brief Get the SIT test connection speed for each connection.
         */
        private int TxConnectionSpeed()
        {
            // The index runs 0 to 5 for S100 to S3200. With no button checked it falls back to 2.
            if (txToneSpdS100.Checked) return 0;
            else if (txToneSpdS200.Checked) return 1;
            else if (txToneSpdS400.Checked) return 2;
            else if (txToneSpdS800.Checked) return 3;
            else if (txToneSpdS1600.Checked) return 4;
            else if (txToneSpdS3200.Checked) return 5;
            else
                return 2;       // default to S400
        }

        /**
         * @brief Test for connected UUT
         * 
         * @return true if connected, false otherwise.
         */
        private bool TestForUUT()
        {
            lblMainStatus.Text = rcMgr.GetString("MsgTestForUUT");
            // DoEvents lets the status text paint before the verification calls block the UI
            // thread.
            Application.DoEvents();

            // A two-port device verifies both ports through Connector1. A three-port device
            // verifies each connector against its own port check box.
            if (!m_ThreePortDevice)
                m_UUTConnected = Connector1.VerifyConnection(chkTstP0.Checked, chkTstP1.Checked);
            else
            {
                bool bres1 = false, bres2 = false, bres3 = false;
                bres1 = Connector1.VerifyConnection(chkTstP0.Checked, false);
                bres2 = Connector2.VerifyConnection(chkTstP1.Checked, false);
                bres3 = Connector3.VerifyConnection(chkTstP2.Checked, false);
                // All three calls always run, and the UUT counts as connected only if every one
                // succeeded.
                m_UUTConnected = (bres1 && bres2) ? bres3 : false;
            }

            // SET CONNECTIONS TO USER SPECIFIED RECEIVE LEVELS
            if (m_UUTConnected && rdoCustom.Checked)
            {
                // The slider is inverted, so a slider at MAXRCVSLIDER gives 0. Ports are numbered
                // from 1 to m_PortsToTest.
                int custVal = (MAXRCVSLIDER - trackBarCustom.Value);
                for (int i = 1; i <= m_PortsToTest; i++)
                    cfgData.SetRDACValue(i, custVal);
            }

            // The input controls are disabled only on success. Nothing in this method enables them
            // again.
            if (m_UUTConnected)
            {
                // IF CONNECTED, DISABLE USER INPUT ITEMS; DISABLE ABOVE ACTIONS
                txSelSitBtn.Enabled = false;
                txSelDSSitBtn.Enabled = false;
                btnConfigure.Enabled = false;
                chkTstP0.Enabled = false;
                chkTstP1.Enabled = false;
                chkTstP2.Enabled = false;
            }
            return m_UUTConnected;
        }

        /**
         * @brief Set up RxTest speed options according to the max connection speed
         * 
         * @param speed is the connection speed to select.
         */
        private void SetConnectionSpeedOpts(CONN_SPEEDK speed)
        {
            // At an S800 maximum, S100 and S200 are disabled and only S400 and S800 stay
            // selectable. The lower cases only enable buttons and never disable higher ones.
            // CONN_ANYSPEED changes nothing.
            switch (maxConnSpeed)
            {
                case CONN_SPEEDK.SPEEDk_S100:
                    rxConSpdS100.Enabled = true;
                    break;
                case CONN_SPEEDK.SPEEDk_S200:
                    rxConSpdS100.Enabled = true;
                    rxConSpdS200.Enabled = true;
                    break;
                case CONN_SPEEDK.SPEEDk_S400:
                    rxConSpdS100.Enabled = true;
                    rxConSpdS200.Enabled = true;
                    rxConSpdS400.Enabled = true;
                    break;
                case CONN_SPEEDK.SPEEDk_S800:
                    rxConSpdS100.Enabled = false;
                    rxConSpdS200.Enabled = false;
                    rxConSpdS400.Enabled = true;
                    rxConSpdS800.Enabled = true;
                    break;
                case CONN_SPEEDK.SPEEDk_UNK:
                    break;
                default:
                    break;
            }

            // While m_rdBtnConClick is set, the current selection is left alone and only the
            // enabled states change.
            if (!m_rdBtnConClick)
                SetConnectionSpeedSels(speed);
        }

        /**
         * @brief Set the Receive Connection speed as a radio button - depends on max connection speed
         * 
         * @param speed Connection speed.
         */
        private void SetConnectionSpeedSels(CONN_SPEEDK speed)
        {
            // The RX speed and the BERT test speed are always set to the same value. CONN_ANYSPEED
            // or any other value leaves both selections unchanged.
            switch (speed)
            {
                case CONN_SPEEDK.SPEEDk_S100:
                    rxConSpdS100.Checked = true;
                    tstSpdS100.Checked = true;  // DEFAULT BERT SPEED / MAX SPEED,JUST SAFETY
                    break;
                case CONN_SPEEDK.SPEEDk_S200:
                    rxConSpdS200.Checked = true;
                    tstSpdS200.Checked = true;
                    break;
                case CONN_SPEEDK.SPEEDk_S400:
                    rxConSpdS400.Checked = true;
                    tstSpdS400.Checked = true;
                    break;
                case CONN_SPEEDK.SPEEDk_S800:
                    rxConSpdS800.Checked = true;
                    tstSpdS800.Checked = true;
                    break;
                case CONN_SPEEDK.SPEEDk_UNK:
                    break;
                default:
                    break;
            }
        }

        /**
         * @brief Set the default directories under
         *  the drive where the program was executed (for Receive 
         *  tests and for Transmit Tests (SIT - SIA connection).
         * 
         * @param isRx - if true, get default for SIU rx connection; otherwise for TX.
         */
        private void SetDefaultDir(bool isRx)
        {
            if (isRx)
            {
                // The results folders sit next to the executable, and the chosen path is written
                // to the config as well.
                tbRxPath.Text = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                tbRxPath.Text = tbRxPath.Text + "\\" + "RxResults";
                cfgData.BertResultPath = tbRxPath.Text;
            }
            else
            {
                tbTxPath.Text = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                tbTxPath.Text = tbTxPath.Text + "\\" + ((m_SSIBmodeA) ? "DS_TxResults" : "Beta_TxResults");
                cfgData.SitResultPath = tbTxPath.Text;
            }
        }

        /**
         * @brief Set the events to be captured to handle device change from windows. 
         */
        private void SetSQTEvents()
        {
            if (qSQT != null)
            {
                // Each call adds another subscription. Calling this more than once makes the
                // handler run once per call.
                qSQT.NotifyDeviceChange += new LantaVel.DeviceChangeEventHandler(OnFrmDeviceChange);      // for 3 port device, back to simple event handler
            }
        }

        /**
         * @brief Handler for device change event from SQTDriver.
         * This function is called to handle device changes.  There is one cached in SQTDriver, and
         * one below.
         * @param sender - the object causing the action
         * @param e - the event arguments
         */
        private void OnFrmDeviceChange(object sender, LantaVel.SQTEventArgs e)
        {
            bool b_eventDispatch = false;
            // Both node counts are moved before the early return. An event raised by our own reset
            // or an SSIB test still becomes the baseline for the next comparison.
            m_lastCnt = m_NodeCnt;
            m_NodeCnt = e.VPnodeCnt;
            // IF RESET REQUESTED CAUSED THIS, RETURN
            if (localShutdown || SSIBTestInProcess) return;
            // if we already have SQT connected and a balloon comes from the VPNP
            // for our SQT, just do nothing (m_VPNPcnt is our node count)
            if (SQTModActive)
            {
                // While active and connected, an event with an unchanged node count is ignored.
                // The exception is a count of 1, which is always dispatched.
                if (m_SQTConnected)
                    if (m_NodeCnt == m_lastCnt && m_NodeCnt != 1)
                        b_eventDispatch = false;
                    else
                        b_eventDispatch = true;
                else
                    b_eventDispatch = true;
            }
            else
            {
                // While not active, a growing node count always dispatches. If connected but the
                // count did not grow, the event is dispatched only when the count is 1.
                if (m_NodeCnt > m_lastCnt)
                    b_eventDispatch = true;
                else if (m_SQTConnected)
                    b_eventDispatch = (m_NodeCnt == 1);
                else
                    b_eventDispatch = true;
            }

            // if removal is the event that caused this, test for SQT
            // the node counts are unchanged when device is removed.
            // but, if the node counts == 1, it was due to the VPNP removal of nodes
            if ((m_NodeCnt != m_lastCnt && m_SQTConnected) || m_NodeCnt == 1)
            {
                // A removal check runs only when the count changed while connected, or when the
                // count is 1. Otherwise the removed flags keep their earlier values.
                if (SSIBModActive)
                {
                    m_SQTRemoved = false;
                    m_SSIBRemoved = false;
                    if (m_SQTConnected)
                        m_SQTRemoved = !qSQT.SSIBPresent() && !qSQT.TestForSQT();
                    m_SSIBRemoved = m_SQTRemoved;   // if not SSIB, then is SQT
                }
                else
                {
                    m_SQTRemoved = false;
                    m_SSIBRemoved = false;
                    if (m_SQTConnected)
                        m_SQTRemoved = !qSQT.TestForSQT() && !qSQT.TestForSSIB();      // only test SQT if not SSIBmode
                }
            }
            if (b_eventDispatch || m_SQTRemoved)
            {
                UpdateSqtState();
            }
        }

        //Invoke-ed function to hande HW changed event
        /**
         * @brief Updates SQTConnected state and shows text in the SQT state winodw
         * This function is Invoke-ed in the OnFrmDeviceChange function.  It performs actions consistent
         * with current state, including updating the status on the SQT tab, disabling controls, etc. This routine
         * writes status text to the SQT tab control.  Status text regarding the other tabs is written there.
         */
        public void UpdateSqtState()
        {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            if (this.InvokeRequired)
            {
                TestForSQT d = new TestForSQT(UpdateSqtState);
                // Invoke is synchronous. The device-change thread waits until the UI thread has
                // finished this update.
                this.Invoke(d);
            }
            else
            {
                // NORMAL WAY TO HANDLE CHANGE OF PHYS - SQT HAS BEEN TAKEN _OUT_ OF SIT-SIA
                try
                {
                    // Reconnecting happens only after initialization, while inactive, and when the
                    // node count grew. Every other event falls through to the removal and
                    // mode-switch checks.
                    if (m_SQTInitialized && !SQTModActive && m_NodeCnt > m_lastCnt)
                    {
                        if (SQTConnect(true))
                        {
                            SQTStateMessage(String.Format("QP SQT driver active. Version: {0}", qSQT.SQTVersion()));
                        }
                        else
                        {
                            SQTStateMessage(rcMgr.GetString("MsgNoSQTconnected"));
                        }
                    }
                    else
                    {
                        // NORMAL WAY TO HANDLE REMOVAL OF SQT FROM SIT-SIA SYSTEM
                        if (m_SQTRemoved)
                        {
                            SQTStateMessage(String.Format("QP-{0} module was unplugged. Reconnect to continue...",
                                m_SSIBRemoved ? "SSIB" : "SQT"));
                        }
                        else
                        {
                            // if SQT is removed, and D/S PHY is disabled, SQT is active and DS PHY is back (SSIB TDD Mode is set)
                            if (SSIBModActive == true)
                            {
                                //if SSIB is present, let it go!  Otherwise go to NO SQT CONNECT
                                if (qSQT.TestForSSIB() == false)
                                {
                                    // Switching from SSIB mode back to the SQT. The TX report is
                                    // closed, the SSIB is unplugged and the SSIB flags are cleared
                                    // before SQTConnect. SQTConnect skips port and config setup
                                    // while SSIBModActive is still true.
                                    if (qSQT.TestForSQT() == true)
                                    {
                                        qSQT.repTx.closeFile();
                                        TxInitExcel_status = false;
                                        qSQT.PlugSSIBConnect(false);
                                        SIBOnly = false;
                                        SSIBModActive = false;
                                        m_SSIBmodeA = false;
                                        txSelDSSitBtn.Enabled = false;
                                        txSelDSSitBtn.FlatStyle = FlatStyle.Standard;       // default for control;
                                        m_SITAutomation = false;
                                        txchkAllPorts.Visible = true;
                                        curInit = "NONE";
                                        m_SITmode = SITstate.SIT_NO_SIACONN;       // reset state
                                        if (!SQTConnect(true))                            //returns SQTModActive
                                            SQTStateMessage(rcMgr.GetString("MsgNoSQTconnected"));
                                    }
                                }
                            }
                            else
                            {
                                // The reverse switch, from SQT to SSIB. Both reports are closed
                                // and the SQT is unplugged, then SQTConnect goes through
                                // PlugConnections, which plugs the SSIB when it is present.
                                if (!qSQT.TestForSQT())
                                {
                                    if (qSQT.TestForSSIB())
                                    {
                                        qSQT.repRx.closeFile();
                                        qSQT.repTx.closeFile();
                                        m_SITmode = SITstate.SIT_INACTIVE;      // reset state
                                        TxInitExcel_status = false;
                                        qSQT.PlugSQTConnect(false);
                                        SIBOnly = false;
                                        txSelSitBtn.Enabled = false;
                                        rxSelBertBtn.Enabled = false;
                                        txSelSitBtn.FlatStyle = FlatStyle.Standard;       // default for control;
                                        rxSelBertBtn.FlatStyle = FlatStyle.Standard;       // default for control;
                                        m_SITAutomation = false;
                                        btnTxOptsBack.Visible = false;
                                        curInit = "NONE";
                                        // m_SSIBmodeA is set only when the reconnect succeeds. It
                                        // selects the DS_TxResults folder name in SetDefaultDir.
                                        if (!SQTConnect(true))
                                            SQTStateMessage(rcMgr.GetString("MsgNoSQTconnected"));
                                        else
                                            m_SSIBmodeA = true;
                                    }
                                }
                            }

                            SQTStateMessage(String.Format("QP SQT-SSIB driver active. Version: {0}", qSQT.SQTVersion()));
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception during the update is shown to the user and does not propagate.
                    MessageBox.Show(e.Message);
                }
            }
        }

        // SETS DIFFERENT CONTROLS FOR SQT STATE CHANGED BASED ON WHETHER SQT WAS REMOVED/INSERTED
        /**
         * @brief Shows text in the SQT state window and updates the SQTConnected state and the controls.
         * 
         * @param text - the text that reflects the state of the upper control panel
         */
        private void SQTStateMessage(string text)
        {
            if (txtStatus.InvokeRequired)
            {
                //BERT.CS HANDLES RESULT MESSAGES FROM CONNECTIONS, WHO SEND MESSAGES FROM ANOTHER THREAD
                SetTextCallback d = new SetTextCallback(SQTStateMessage);
                // This re-enters on the UI thread with the same text.
                this.Invoke(d, new object[] { text });
            }
            else
            {
                System.Diagnostics.Debug.WriteLine(String.Format("Bus Reset occurred @ UTC {0}", DateTime.UtcNow));

                txtStatus.Text = text;
                SQTConnected = m_SQTInitialized && SQTModActive;
                // GET READY FOR SQT REMOVAL - SOME CONTROLS CANNOT BE USED, MUCH LIKE THE INITIAL STARTUP
                progMain.Visible = ((m_SQTInitialized && SQTModActive) ? false : true);
                // A removal also stops any running test loop by clearing doTestLoop.
                btnLp0.BackColor = ((m_SQTRemoved) ? colorDisabled : colorBtnActive);
                if (m_SQTRemoved)
                {
                    lblMainStatus.Text = "Initializing...";
                    doTestLoop = false;
                }

                // On removal the main tab is shown. Otherwise the tab chosen before the removal is
                // restored.
                tabControl1.SelectedTab = ((m_SQTRemoved) ? (tabMain) : (lastSelectedTab));

                // The main screen is checked only while the module is active and no SSIB test is
                // running.
                if (m_SQTInitialized && SQTModActive && !SSIBTestActive)
                    checkForMainScreen(true);
                System.Diagnostics.Debug.WriteLine(String.Format("END busReset @ UTC {0}", DateTime.UtcNow));
            }
        }

        /**
         * @brief Test to see if SQT is active - activHeader only.
         */
        private bool qActive()
        {
            // This is not a read-only query. It plugs the connection and updates the status
            // controls just like SQTConnect's first step.
            return PlugConnections(true, true);
        }

        /**
         * @brief Set up connections with RRSP/SQT.<br/>
         * If a 3-port device, for port 2 used to send output data and then as receiver - .
         * Called after the user clicks the TEST button once the configuration is received
         * @param activate - true if connections are being made.
         * @param safe - true if this is initial connection. If safe is true, then controls are accessed to initialize
         * @return True or False
         */
        private bool PlugConnections(bool activate, bool safe)
        {
            bool test1902 = false;
            // SQTModActive is cleared first, so a call with activate false returns false without
            // touching the hardware.
            SQTModActive = false;
            if (activate)
            {
                SQTModActive = qSQT.PlugSQTConnect(true);
                m_SQTConnected = SQTModActive;
                test1902 = qSQT.TestForSSIB();
                if (!SQTModActive && safe && !test1902)
                {
                    txtStatus.Text = rcMgr.GetString("MsgNoSQTconnected");
                }
                else
                {
                    // Finding an SQT and an SSIB at the same time is refused. The SQT is unplugged
                    // again and both active flags are cleared, so the method returns false.
                    if (test1902 && SQTModActive)
                    {
                        txtStatus.Text = rcMgr.GetString("MsgInvalidTopology");
                        qSQT.PlugSQTConnect(false);
                        SQTModActive = false;
                        m_SQTConnected = false;
                    }
                    else
                    {
                        if (test1902)
                        {
                            // The assignment inside the condition is deliberate. SQTModActive
                            // takes the result of plugging the SSIB, so the method returns true on
                            // an SSIB-only setup even though the SQT plug above failed.
                            if (SQTModActive = qSQT.PlugSSIBConnect(true))
                            {
                                qSQT.sit.InitUBStackGapCount();
                                SSIBModActive = true;       // turn off btn choice because we are ONLY (otherwise) SSIB
                                rxSelBertBtn.Enabled = false;       // turn off btn choice because we are ONLY (otherwise) SSIB
                                txSelSitBtn.Enabled = false;       // turn off btn choice because we are ONLY (otherwise) SSIB
                                txSelDSSitBtn.Enabled = true;       // turn ON SSIB TX TEST choice
                            }
                            m_SQTConnected = SQTModActive;
                        }
                        else
                        {
                            if (qSQT.SIBOnly)
                            {
                                txSelSitBtn.FlatStyle = FlatStyle.Flat;
                            }
                        }
                        // When an SSIB was found, the activate message is shown even if plugging
                        // it failed.
                        if (!SQTModActive && safe && !test1902) txtStatus.Text = rcMgr.GetString("MsgNoSQTconnected");
                        else
                        {
                            txtStatus.Text = rcMgr.GetString("MsgActivateControls");
                            SetBertTab(safe);
                        }
                        // The node count baseline is refreshed after plugging, so the next device
                        // change is compared against this state.
                        m_NodeCnt = qSQT.qpSQT.NodeCount;       // can this really happen?
                    }
                }
            }
            return SQTModActive;
        }

        /**
         * @brief Set the items on the BERT tab
         * 
         * @param safe - if safe true, show supplied fields.
         */
        private void SetBertTab(bool safe)
        {
            // updatecontrols
            SIBOnly = qSQT.SIBOnly;
            if (safe && (SIBOnly || SSIBModActive))
            {
                // Inside this branch SIBOnly or SSIBModActive is always true, so the BERT button
                // is always disabled here.
                rxSelBertBtn.Enabled = ((SIBOnly || SSIBModActive) ? false : true);
                if (!m_SQTRemoved)
                    tabControl1.SelectedTab = ((SIBOnly || SSIBModActive) ? (tabSIT) : (tabBERT));
                else
                    tabControl1.SelectedTab = tabMain;
                lastSelectedTab = ((SIBOnly || SSIBModActive) ? (tabSIT) : (tabBERT));
                Show();
            }
        }

        /**
         * @brief Clean up some controls.
         * 
         * @param disposing - set when items are becoming disposed
         */
        protected override void Dispose(bool disposing)
        {
            // IF RESULTS NOT SAVED, SAVE BERT RESULTS
            if (RxInitExcel_status && !bertResultsSaved)
                SaveRXResults();

            // IF RESULTS NOT SAVED, SAVE SIT RESULTS
            if (TxInitExcel_status && !sitResultsSaved)
                SaveTXResults();

            // if we (RX test executed, save rx, if SIT, save sit, if both, save both) 
            // must remove these after tests are saved!
            deleteCopyExcel(true);
            // The work copies are deleted only after any unsaved RX and SIT results have been
            // saved above.
            deleteCopyExcel(false);
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            if (qSQT != null)
            {
                // Any failure while saving the config is swallowed, so base.Dispose still runs.
                try
                {
                    if (SQTModActive)
                    {
                        SQTModActive = false;
                    }
                    cfgData.SaveCfgOptions();
                }
                catch
                { }
            }

            base.Dispose(disposing);
        }
    }
}
