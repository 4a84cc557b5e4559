using System.Windows.Forms;

using QPSQTNAMESPACE;

namespace LantaVel
{
    /// <summary>
    /// Form that drives one test connection of up to three line cards: card A transmits, card B
    /// receives and card C is the third card, which is only disabled and speed-programmed here.
    /// Every hardware call is skipped while qCSQT.PlugActivated is false.
    /// </summary>
    public class Connection : Form
    {
        #region Class constants
        /// <summary>
        /// Numeric values match the connNum passed to the constructor and ConfigConnection, so
        /// CONNECT_1 must stay 1.
        /// </summary>
        private enum CONNECTION_NUM  // order of the SQT cards in the instrument
        {
            CONNECT_1 = 1,           //   Connection to supervisor card #1
            CONNECT_2,               //   Connection to supervisor card #2
            CONNECT_3,               //   Connection to supervisor card #3
            CONNECT_4,               //   Connection to supervisor card #4
            CONNECT_5,               //   Connection to supervisor card #5
        }
        /// <summary>
        /// The value is shifted into the PHY speed field by InitializeRxConnSpeed (value &lt;&lt;
        /// 4), so the order S100..S800 must stay 0..3.
        /// </summary>
        private enum MAX_PORT_SPEED // port speed register values
        {
            SPD_S100 = 0,      //   S100 speed register setting
            SPD_S200,          //   S200 speed register setting
            SPD_S400,          //   S400 speed register setting
            SPD_S800,          //   S800 speed register setting
        }
        /// <summary>
        /// Used as plain loop counts: RETRY7 is 7 attempts and RETRY2 is 2 samples in the
        /// reset-count check.
        /// </summary>
        private enum RETRY_COUNT    // assign retry cycles
        {
            RETRY1 = 1,
            RETRY2,
            RETRY3,
            RETRY4,
            RETRY5,
            RETRY6,
            RETRY7,
            RETRY8,
        }
        private enum NODE_TEST_STAGE
        {
            STAND_BY_STAGE = 0,
            CONFIG_STAGE,
            ENTER_SERIAL_STAGE,
            CONNECT_UNIT_STAGE,
            VERIFY_CONN_STAGE,
            START_TEST_STAGE,
            RUN_TEST_STAGE,
            TEST_COMPLETE_STAGE,
            TEST_ABORTED
        }
        private const int RESET_CNT_DFLT = 0;
        private const int ERROR_CNT_DFLT = 0;
        private const bool ENABLE = true;
        private const bool DISABLE = false;
        //   Break-Before-Make interval for port initialization
        private const int CONN_DELAY = 250;         // 250ms delay
        private const int REG_DELAY = 100;
        private const int INIT_CONN_DLY = 1000;     // 1000 ms delay for before-make
        /// <summary>
        /// REGWRT_DLY10MS also serves as the PHY register number in InitializeRxConnSpeed, so
        /// changing it changes which register is written.
        /// </summary>
        private const int REGWRT_DLY05MS = 5;
        private const int REGWRT_DLY10MS = 10;
        private const string cardBlbl = "Rx <--";
        private const string cardAlbl = "Tx -->";
        private const string cardClbl = "   --";

        #endregion Class constants

        #region Class properties
        public QPSQT qCSQT;
        public ConfigData configData;

        private bool m_testFail;
        private bool m_ICTconnected;
        private bool m_isTransmit;
        private bool m_portAConnected;
        private bool m_portBConnected;
        private int m_cardA;
        private int m_cardB;
        private int m_cardC;
        private PORT_NUM m_Port;
        private RDAC_REG m_RDAC;
        private CONN_SPEEDK m_RxConnk;
        private int m_totalErrCnt;
        private int m_totalRstCnt;
        private int m_lastCntA;
        private int m_lastCntB;
        private int m_rawCntA;
        private int m_rawCntB;
        private int m_connToTest;
        private int m_testPort;
        private TEST_STAGE m_ConnStage;
        private Connector PortConnector;
        private TextBox m_MsgLvl;
        private Label m_StatusMsg;
        private Form parent;
        private string m_ConnectionSpeed;

        #endregion Class properties

        /// <summary>
        /// Starting RDAC value for card A in the tone stage and the start point of the level ramp
        /// in SetTxTestRunLevel; replaced through SaveToneLevel.
        /// </summary>
        private int m_cardAToneLvl = 10;

        /// <summary>
        /// Connection Constructor sets up the hardware configurations for the testing, and is 
        /// associated with Start test button click events and chai-test(In-Circuit) Form events.
        /// </summary>
        /// <param name="qpsqt">Library object</param>
        /// <param name="obj">The parent form where the button clicked are called from</param>
        /// <param name="connNum">Connection number 1, 2, 3 depending where port is physically located</param>
        /// <param name="data">Contains configuration data</param>
        /// <param name="txBtn">Button showing the transmit port</param>
        /// <param name="rxBtn">Button showing the receive port</param>      
        /// <param name="btnNa">Button showing the unused port</param>
        public Connection(QPSQT qpsqt,
                            Form obj,
                            int connNum,
                            ConfigData data,
                            Button txBtn,
                            Button rxBtn,
                            Button btnNa)
        {
                                    // Copy library object and config file
            qCSQT = qpsqt;
            configData = data;
                                    // parent object - startTestButton or incircuitClick
            parent = obj;
                                    // test port, where start button clicked is referenced

            m_testPort = connNum-1;         // minus 1 to offset the port index being bigger by 1
            // The buttons are only coloured through this object; see TestStage.
            PortConnector = new Connector(txBtn,rxBtn,btnNa); // handles reporting connection stage data

            // Must be set before SetConnSpeedMsg, which builds the speed text from it.
            m_RxConnk = configData.ConnRxSpeedPayloadK;
            SetConnSpeedMsg();
                                    // Physical port number on each card
            m_Port = PORT_NUM.PORT2;             // We always use port 2
            m_RDAC = RDAC_REG.RDAC_2;           // and corresponding Rdac2 for line-level
                                    // transmit : which card connection to transmit?
            ConfigConnection(connNum);

            m_totalRstCnt = 0;
            m_totalErrCnt = 0;
            // reset counter fail test boolean
            m_testFail = false;                 // check if counter count after test gt 0
            m_ICTconnected = true;

            m_isTransmit = false;
            m_portAConnected = false;
            m_portBConnected = false;

            m_lastCntA = 0;
            m_lastCntB = 0;
            m_rawCntA = 0;
            m_rawCntB = 0;

            m_connToTest = 0;

            // Runs last because it uses the card mapping and configData and resets the counters
            // set above.
            ActivateConnection();
        }

        /// <summary>
        /// Only stores the value; it takes effect on the next tone-level write or level ramp.
        /// </summary>
        public void SaveToneLevel(int cardARdac)
        {
            m_cardAToneLvl = cardARdac;
        }

        /// <summary>
        /// Must be called before TestLevelMsgBox or TestStatusLabel are used, because both
        /// dereference these controls.
        /// </summary>
        public void SetMessageControl(ref TextBox	lvlTxtBox,  ref Label statusLabel)
        {
            m_MsgLvl = lvlTxtBox;
            m_StatusMsg = statusLabel;
        }
        public string TestLevelMsgBox
        {
            get { return m_MsgLvl.Text; }
            set { m_MsgLvl.Text = value; }
        }
        public string TestStatusLabel
        {
            get { return m_StatusMsg.Text; }
            set { m_StatusMsg.Text = value; }
        }
        public void UpdateConfigData(ConfigData data)
        {
            configData = data;
        }
        /// <summary>
        /// Maps the connection number to cards: 1 gives A=1,B=2,C=3; 2 gives A=2,B=1,C=3; 3 gives
        /// A=3,B=2,C=1. Any other number leaves the previous mapping unchanged.
        /// </summary>
        private void ConfigConnection(int connNum)
        {
            if (connNum == (int)CONNECTION_NUM.CONNECT_1)
            {
                m_cardA = connNum;
                m_cardB = m_cardA + 1;
                m_cardC = m_cardB + 1;
            }
            else if ((connNum == (int)CONNECTION_NUM.CONNECT_2) || (connNum == (int)CONNECTION_NUM.CONNECT_3))
            {
                m_cardA = connNum;
                m_cardB = m_cardA - 1;
                if (connNum == (int)CONNECTION_NUM.CONNECT_2) m_cardC = connNum + 1;
                else m_cardC = m_cardB-1;                               // if connnum is 3 then port 1 can only be the other
            }
        }
        //------------------------------------
        /// <summary>
        /// Updates connector port settings to match the ETE connection GUI
        /// </summary>
        /// <param name="txPort"></param>
        /// <param name="rxPort"></param>
        /// <param name="naPort"></param>
        /// <returns></returns>
        public bool ConfigurePortConnections(int txPort, int rxPort, int naPort)
        {
            // Only the transmit port range and tx != rx are checked; rxPort and naPort are stored
            // as given.
            if ((txPort >= 1 && txPort <= 3) && txPort != rxPort)
            {
                // Stored zero-based, the same as in the constructor.
                m_testPort = txPort-1;
                m_cardA = txPort;
                m_cardB = rxPort;
                m_cardC = naPort;
                return true;
            }
            else return false;
        }
        //------------------------------------
        /// <summary>
        /// sets the port buttons passed from the calling form and hands them to the
        /// port connector. The ports will be used for reporting
        /// connection stage information.
        /// </summary>
        /// <param name="portTx"></param>
        /// <param name="portRx"></param>
        /// <param name="portNA"></param>
        public void SetPortConnectionUI(Button portTx, Button portRx, Button portNA)
        {
            PortConnector.TxPort(portTx);
            PortConnector.RxPort(portRx);
            PortConnector.NaPort(portNA);
        }

        #region force-update-connections-of-cards
        /// <summary>
        /// Only recolours the buttons; it does not change m_ConnStage.
        /// </summary>
        public void TestStage(TEST_STAGE tstStage)
        {
            PortConnector.SetConnStage(tstStage);
        }
        #endregion force-update-connections-of-cards

        /// <summary>
        /// Maximum connection speed from the configuration data
        /// </summary>
        public CONN_SPEEDK MaxConnSpeed
        {
            get { return configData.MaxSpeed; }
        }

        /// <summary>
        /// Index 0 selects card A's table in configData; a custom level goes through RdacVal,
        /// otherwise the stored test output level is used.
        /// </summary>
        public int TestLevel(bool custom, int customLvl)
        {
            int lvl;
            if (custom) lvl = configData.RdacVal(0, customLvl);
            else lvl = configData.VoutLevel(0, (int)OUT_LVL.TST_LVL);
            return lvl;
        }

        public int TestLevel()
        {
            int lvl = configData.VoutLevel(0, (int)OUT_LVL.TST_LVL);
            return lvl;
        }
        public int RatePayload
        {
            // The enum's numeric value is multiplied by 5 KiB, for example a value of 4 gives 4 *
            // 1024 * 5 = 20480.
            get { return (int)configData.ConnRxSpeedPayloadK * 1024 * 5; }
        }
        public int TestPort
        {
            get { return m_testPort; }
            // The value is 0-based, as the getter returns it; the card mapping takes the 1-based
            // connection number.
            set
            {
                m_testPort = value;
                ConfigConnection(value + 1);
            }
        }
        public string TxLabel
        {
            get { return cardAlbl; }
        }
        public string RxLabel
        {
            get { return cardBlbl; }
        }
        public string NoLabel
        {
            get { return cardClbl; }
        }
        public int ConnNum
        {
            get { return m_cardA; }
        }
        public bool PortAConnected
        {
            get { return m_portAConnected; }
            set { m_portAConnected = value; }
        }
        public bool PortBConnected
        {
            get { return m_portBConnected; }
            set { m_portBConnected = value; }
        }

        public string ConnectionSpeed
        {
            get { return m_ConnectionSpeed; }
        }

        //------------------------------------
        /// <summary>
        /// Updates the connection stage to the test run stage.
        /// </summary>
        public void SetRunStage()
        {
            m_ConnStage = TEST_STAGE.RUN_TEST_STAGE;
        }

        /// <summary>
        /// Error counter is enabled before the transmit counter, each with a settle delay; true
        /// only if the transmit count is already non-zero afterwards.
        /// </summary>
        public bool RestartTEControl()
        {
            bool rc = false;
            if (qCSQT.PlugActivated)
            {

                int rdcnt = 0;
                qCSQT.qpSQT.SQT_EnableErrCounter(m_cardA, true);
                System.Threading.Thread.Sleep(REG_DELAY);            // for the counters to start up
                qCSQT.qpSQT.SQT_EnableTxCounter(m_cardA, true);
                System.Threading.Thread.Sleep(REG_DELAY);            // for the counters to start up

                rdcnt = qCSQT.qpSQT.SQT_RdTxCountReg(m_cardA);
                rc = (rdcnt > 0);
            }
            return rc;
        }
        /// <summary>
        /// This must be called before the counters are enabled, otherwise it causes reset
        /// count errors or the transmit error.
        /// </summary>
        /// <param name="en"></param>
        /// <returns></returns>
        public bool EnableTransmit(bool en)
        {
            bool rc = false;
            // Worst case is 7 reads with an off/on toggle and a 100 ms wait between them, roughly
            // 0.8 s after the first wait.
            int retryCnt = (int)RETRY_COUNT.RETRY7;
            int rdcnt = 0;

            qCSQT.qpSQT.SQT_EnableTxCounter(m_cardA, en ? true : false);
            if (en)     // verify the counter is set
            {
                System.Threading.Thread.Sleep(REG_DELAY);            // for the counters to start up
                // A non-zero transmit count is taken as proof that transmission has started.
                while (retryCnt-- > 0 && !rc)
                {
                    rdcnt = qCSQT.qpSQT.SQT_RdTxCountReg(m_cardA);
                    rc = ((rdcnt > 0));
                    if (!rc)
                    {
                        qCSQT.qpSQT.SQT_EnableTxCounter(m_cardA, false);
                        qCSQT.qpSQT.SQT_EnableTxCounter(m_cardA, true);
                        System.Threading.Thread.Sleep(REG_DELAY);            // for the counters to start up
                    }
                }
            }

            m_isTransmit = rc ? en : false;     // update status as enabled only when the transmit count was verified
            return rc;
        }
        /// <summary>
        /// Without a custom level the whole ramp in SetTxTestRunLevel is run; with one, only the
        /// ports are enabled and rx_ok is polled.
        /// </summary>
        public bool InitializeTestRun(int connToTest, bool customLevel)
        {
            bool rcA = true;
            bool rcB = true;

            int retryCnt = (int)RETRY_COUNT.RETRY7;           // if a connection hasn't been made then just keep testing
                                                // until a connection is established
            m_ICTconnected = true;
            m_lastCntA = 0;
            m_lastCntB = 0;
            m_rawCntA = 0;
            m_rawCntB = 0;
            m_connToTest = connToTest;
            m_isTransmit = false;

            if (!customLevel) rcA = SetTxTestRunLevel(true, true, false, 0);
            else
            {
                // do the test port connections
                EnablePorts();
                rcA = false;
                rcB = false;

                // Loops until both cards report rx_ok or 7 attempts are used; the counter is
                // stopped as soon as both report it.
                while ((!rcA | !rcB) && retryCnt-- > 0)
                {
                    TestRxOk(out rcA, out rcB);
                    if (rcA & rcB)
                    {
                        EnableCounter(false);
                    }
                }
            }
            // Both cards must pass; one failing side returns false.
            return (rcA & rcB);
        }
        /// <summary>
        /// Before-make of the port connect, make the port connection per unit basis, 
        /// it was possible that the port setting could be different on some unit 
        /// within the connection cards
        /// </summary>
        private void ActivateConnection()
        {
            // Only card A's PHY options register is written, on PHY port index 2, to allow the
            // highest speed.
            if (qCSQT.PlugActivated)
            {
                int i = 2;

                // For the group of connections (MAX of 3 connection cards)
                // make sure the ports are set to relay the maximum speed available, since they 
                // are to be forwarded by the FPGA logic, so that we can always match at least the 
                // lowest connection speed configured. Setting the maximum speed of the port doesn't
                // imply that all the test connection used will operate at high speeds, but it will allow
                // at least the low-speed setting to be available.

                m_totalRstCnt = 0;
                m_totalErrCnt = 0;
                m_testFail = false;

                qCSQT.qpSQT.SQT_WrtPHYPortRegister(m_cardA, i, (int)PHY_PORT_REG.P_OPTIONS, (int)PHY_OPTIONS_REG_VALUE.OPTION_S800);
                System.Threading.Thread.Sleep(REG_DELAY);
                // Writes the stored test level to both cards after the counters are reset above.
                SelectOutPutLevel(OUT_LVL.TST_LVL);
            }
        }

        /// <summary>
        /// Also refreshes the receive speed and its text; the PHY is not reprogrammed here.
        /// </summary>
        public void UpdateCfgChanges(ConfigData data)
        {
           configData = data;
           m_RxConnk = configData.ConnRxSpeedPayloadK;
           SetConnSpeedMsg();
        }

        /// <summary>
        /// Re-activate connection from toggle Plug button or load-saved-data
        /// </summary>
        public void EnableConn()
        {
            ActivateConnection();
        }
        /// <summary>
        /// Currently does nothing; on test initiation the transmit side is enabled permanently.
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="enable"></param>
        public void EnableControl(int ID, bool enable)
        {
        }
        public void DisableConn()
        {
            DisablePorts();
        }
        /// <summary>
        /// Returns 0 when the plug is not activated, the same as a real zero count.
        /// </summary>
        public uint GetTxCount()
        {
            uint txCnt = 0;
            if (qCSQT.PlugActivated)
            {
                txCnt = (uint)qCSQT.qpSQT.SQT_RdTxCountReg(m_cardA);
            }
            return txCnt;
        }
        /// <summary>
        /// Reads the receive count of the receiving card
        /// </summary>
        public uint GetRxCount()
        {
            uint rxCnt = 0;
            if (qCSQT.PlugActivated)
            {
                rxCnt = (uint)qCSQT.qpSQT.SQT_RdRxCountReg(m_cardB);
            }
            return rxCnt;
        }
        public void SetStartTime(string startT)
        {
        }
        public void SetConfidenceCounts(int errCnt, int rstCnt)
        {
        }

        //------------------------------------
        //------------------------------------
        public void WrtRegister(bool cardA, int regNum, int data)
        {
            // Writes to card B when cardA is false; card C is never addressed.
            qCSQT.qpSQT.SQT_WrtRegister(cardA ? m_cardA : m_cardB, regNum, data);
        }
        /// <summary>
        /// Write-ReadBack the RDAC register value, retrying up to five times until the
        /// read back value matches.
        /// </summary>
        /// <param name="cardB">Always card A except when configured for normal loopback</param>
        /// <param name="val"></param>
        /// <returns>Result of the last write</returns>
        public bool SetRDAC(bool cardB, int val)
        {
            bool rc = false;
            // val - 1 never equals val, and with val 256 the write value is 0 and rdVal is 255, so
            // the loop always writes at least once.
            int rdVal = val - 1;                        // start unequal so the value is written at least once
            int retryCnt = 0;
            // Only the low byte is written, so 260 is written as 4.
            int wrtVal = (val) & (0xFF);

            while (rdVal != wrtVal && retryCnt < 5)     // verify with read
            {
                rc = qCSQT.qpSQT.SQT_WrtRDAC(cardB ? m_cardB : m_cardA, (int)m_RDAC, wrtVal);
                System.Threading.Thread.Sleep(REGWRT_DLY05MS);
                rdVal = qCSQT.qpSQT.SQT_RdRDAC(cardB ? m_cardB : m_cardA, (int)m_RDAC);
                retryCnt++;
            }
            // The readback match is not reported; the result is that of the last write only.
            return rc;
        }
        /// <summary>
        /// Keeps a running total across hardware counter restarts: a rise adds the difference, a
        /// drop is treated as a restart and adds the new reading. Example: last 10, read 14 gives
        /// 14; a later read of 3 gives 17.
        /// </summary>
        public int GetErrorCount()
        {
            int totErr = 0;

            int portErrCntA = 0;
            int portErrCntB = 0;
            int accumErr = 0;

            if (qCSQT.PlugActivated)
            {
                TestPortErrs(out portErrCntA, out portErrCntB);

                if (portErrCntA > m_rawCntA)
                {
                    accumErr = portErrCntA - m_rawCntA;     // new errors for this time sample
                    m_lastCntA += accumErr;                 // add the new ones, 
                }
                else if (portErrCntA == m_rawCntA)
                {
                }
                else
                    m_lastCntA += portErrCntA;
                m_rawCntA = portErrCntA;

                if (portErrCntB > m_rawCntB)
                {
                    accumErr = portErrCntB - m_rawCntB;
                    m_lastCntB += accumErr;
                }
                else if (portErrCntB == m_rawCntB)
                {
                }
                else
                    m_lastCntB += portErrCntB;
                m_rawCntB = portErrCntB;
                // each time back to zero update count in case the 
                // tx is from a different connection

                m_totalErrCnt = m_lastCntA + m_lastCntB;
                totErr = m_totalErrCnt;

                // Once set, the fail flag stays set until one of the counter reset paths clears
                // it.
                if (m_testFail == false)
                    m_testFail = (m_totalErrCnt > 0);
            }
            return totErr;
        }
        /// <summary>
        /// Each call adds the larger of the two card reset counts to the running total, so calling
        /// it twice without the hardware clearing in between counts the same resets twice. Example:
        /// A=2, B=5 adds 5.
        /// </summary>
        public int GetResetCount()
        {
            int rdResetCntA;
            int rdResetCntB;
            int resetCnt = 0;

            if (qCSQT.PlugActivated)
            {
                TestResetCntErrs(out rdResetCntA, out rdResetCntB);

                m_totalRstCnt += (rdResetCntA >= rdResetCntB) ? rdResetCntA : rdResetCntB;

                if (m_testFail == false)
                    m_testFail = (m_totalRstCnt > 0);
            }
            resetCnt = m_totalRstCnt;
            return resetCnt;
        }
        /// <summary>
        /// Passing false for testA or testB treats that side as connected, for single-card or loop
        /// setups.
        /// </summary>
        public bool VerifyConnection(bool testA, bool testB)
        {
            int rc = 0;

            bool rcA = false;
            bool rcB = false;

            int retryCnt = (int)RETRY_COUNT.RETRY7;           // if a connection hasn't been made then just keep testing
                                                // until a connection is established
            m_totalRstCnt = 0;
            m_totalErrCnt = 0;
            m_testFail = false;

            if (qCSQT.PlugActivated)
            {
                m_portAConnected = false;
                m_portBConnected = false;
                // The link check runs at the maximum output level; on success the test level is
                // restored before returning.
                SelectOutPutLevel(OUT_LVL.MAX_LVL);

                // Stops when both sides pass, or after at most 7 rounds, each re-enabling the
                // ports with about 1.1 s of delay.
                while ((!rcA || !rcB) && retryCnt-- > 0)
                {
                    EnablePorts();
                    TestRxOk(out rcA, out rcB);
                    if (!testA) rcA = true;
                    if (!testB) rcB = true;
                }
                if (rcA | rcB)      // if in loop connections or single card connection, before we disable the ports
                {                   // at least check if they are connected.
                    rcA = false;
                    rcB = false;
                    retryCnt = (int)RETRY_COUNT.RETRY7;
                    while ((!rcA || !rcB) && retryCnt-- > 0)
                    {
                        TestConnected(out rcA, out rcB);
                        if (!testA) rcA = true;
                        if (!testB) rcB = true;
                    }
                }
            }

            // Reset check: a first non-zero reset count is cleared and sampled again; a second
            // non-zero count fails side A. A zero sample ends the check early.
            if (rcA & rcB)       // initial test for port errors also includes a local/remote fiber check
            {
                int wt = (int)RETRY_COUNT.RETRY2;
                while (wt > 0)
                {
                    System.Threading.Thread.Sleep(REG_DELAY);
                    rc = GetResetCount();
                    if (rc > 0)
                    {
                        wt--;
                        if (wt > 0)
                        {
                            m_totalRstCnt = 0;
                        }
                        else
                        {
                            rcA = false;
                        }
                    }
                    else
                    {
                        break;
                    }

                }

                // Ports are disabled and the level restored only on this path; on failure the
                // ports stay enabled at the maximum level.
                DisablePorts();
                m_testFail = (!rcA || !rcB);            // abort due to fiber failure
                ClearCounts();
                SelectOutPutLevel(OUT_LVL.TST_LVL);
            }
            return (rcA & rcB);
        }
        /// <summary>
        /// Ramps card A's output from the saved tone level toward the test level in steps of 5,
        /// checking rx_ok and connection state at each step.
        /// </summary>
        public bool SetTxTestRunLevel(bool testA, bool testB, bool newLevel, int rdacLevel)
        {
            int rc = 0;
            int boost = m_cardAToneLvl;
            int testLvl;
            bool rcA = false;
            bool rcB = false;

            // This count is shared across all ramp steps in the first inner loop, so later steps
            // may get no rx_ok retries once it reaches zero.
            int retryCnt = (int)RETRY_COUNT.RETRY7;           // if a connection hasn't been made then just keep testing
                                                // until a connection is established
            m_totalRstCnt = 0;
            m_totalErrCnt = 0;
            m_testFail = false;


            if (!newLevel)
            {
                testLvl = configData.RdacCalGet(0, (int)OUT_LVL.TST_LVL);
            }
            else
            {
                testLvl = rdacLevel;        // from the preview ETE procedure
            }

            // Stage 1:  start at the tone level and step the output toward the test level,
            // checking the receive state of both cards on the way
            // --------------------------------------------------------------------------------------
            if (qCSQT.PlugActivated)
            {
                m_portAConnected = false;
                m_portBConnected = false;
                SelectOutPutLevel(OUT_LVL.TONE_LVL);        // boost on lineside of connection test

                EnablePorts();                              // make initial connections
                EnableTransmit(true);

                // If the tone level already equals the test level the loop never runs, rcA and rcB
                // stay false and the method returns false.
                while (boost != testLvl)
                {
                    rcA = false;
                    rcB = false;
                    while ((!rcA || !rcB) && retryCnt-- > 0)
                    {
                        TestRxOk(out rcA, out rcB);     // but if we don't have connection initial state will fail
                        if (!testA) rcA = true;
                        if (!testB) rcB = true;
                    }
                    if (rcA | rcB)      // if in loop connections or single card connection, before we disable the ports
                    {                   // at least check if they are connected.
                        rcA = false;
                        rcB = false;
                        retryCnt = (int)RETRY_COUNT.RETRY7;
                        while ((!rcA || !rcB) && retryCnt-- > 0)
                        {
                            TestConnected(out rcA, out rcB);
                            if (!testA) rcA = true;
                            if (!testB) rcB = true;
                        }
                    }

                    // Steps of 5 clamped at the target, for example from 10 to 23: 15, 20, 23.
                    if (boost > testLvl)
                    {
                        if ((boost -= 5) < testLvl) boost = testLvl;
                    }
                    else
                    {
                        if ((boost += 5) > testLvl) boost = testLvl;
                    }
                    SetRDAC(false, boost);                      // lower the boost to the test level
                }
            }
            // Same two-sample reset check as in VerifyConnection, but the ports are left enabled
            // for the run.
            if (rcA & rcB)      // initial test for port errors also includes a local/remote fiber check
            {
                int wt = (int)RETRY_COUNT.RETRY2;
                while (wt > 0)
                {
                    System.Threading.Thread.Sleep(REG_DELAY);
                    rc = GetResetCount();
                    if (rc > 0)
                    {
                        wt--;
                        if (wt > 0)
                        {
                            m_totalRstCnt = 0;
                        }
                        else
                        {
                            rcA = false;
                        }
                    }
                    else
                    {
                        break;
                    }

                }

                m_testFail = (!rcA || !rcB);            // abort due to fiber failure
                ClearCounts();
            }

            return (rcA & rcB);
        }
        /// <summary>
        /// Counters are stopped before transmission is switched off, and the ports are disabled
        /// last; with isConnected false no hardware is touched.
        /// </summary>
        public void StopTest(bool isConnected)
        {
            m_ICTconnected = isConnected;
            if (isConnected)
            {
                EnableCounter(false);
                if (m_isTransmit) EnableTransmit(false);
            }
            // An aborted stage is kept so a later stop does not mark it as complete.
            if (m_ConnStage != TEST_STAGE.TEST_ABORTED)
            {
                m_ConnStage = TEST_STAGE.TEST_COMPLETE_STAGE;
            }
            if (isConnected)
            {
                DisablePorts();
            }
        }
        /// <summary>
        /// Counters are cleared before they are enabled; they are enabled even when transmit fails,
        /// and with isTransmit false this always returns false.
        /// </summary>
        public bool StartTest(bool isTransmit)
        {
            bool rc = false;

            ClearCounts();      // must clear the counters before enabling them

            if (isTransmit) rc = EnableTransmit(isTransmit);

            EnableCounter(true);
            if (rc)
            {

                SetRunStage();
            }

            return rc;
        }
        /// <summary>
        /// Enable counters for PRBS error count and the number of reset count.
        /// </summary>
        public void EnableCounters(bool en)
        {
            if (qCSQT.PlugActivated)
            {
                qCSQT.qpSQT.SQT_EnableErrCounter(m_cardA, en ? true : false);
                System.Threading.Thread.Sleep(REG_DELAY);            // for the counters to start up

                qCSQT.qpSQT.SQT_EnableErrCounter(m_cardB, en ? true : false);
                if (en) ClearCounts();
            }
        }
        /// <summary>
        /// Only card B's error counter is switched.
        /// </summary>
        private void EnableCounter(bool en)
        {
            if (qCSQT.PlugActivated)
            {
                qCSQT.qpSQT.SQT_EnableErrCounter(m_cardB, en ? true : false);

                // must clear the counters after the counter is enabled to start
                // a new test.
                if (en) ClearCounts();
            }
        }

        /// <summary>
        /// Unknown speeds leave the previous text unchanged.
        /// </summary>
        private void SetConnSpeedMsg()
        {
            switch (m_RxConnk)
            {
                case CONN_SPEEDK.SPEEDk_S100:
                    m_ConnectionSpeed = "S100";
                    break;
                case CONN_SPEEDK.SPEEDk_S200:
                    m_ConnectionSpeed = "S200";
                    break;
                case CONN_SPEEDK.SPEEDk_S400:
                    m_ConnectionSpeed = "S400";
                    break;
                case CONN_SPEEDK.SPEEDk_S800:
                    m_ConnectionSpeed = "S800";
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// called by TXLabel_CLick to adjust speed selection to factory SPEED/BOOST-LEVELS
        /// must also disable/re-enable port connections for the newly connections established.
        /// </summary>
        /// <param name="speed">speed kbaud value = data rate(kbits/sec) / 8;</param>
        /// <param name="b_initPHY">write the speed to the PHY registers</param>
        public void SetRxConnectionSpeed(CONN_SPEEDK speed, bool b_initPHY)
        {
            // configData is updated as well, so a later UpdateCfgChanges from the same data keeps
            // this speed.
            m_RxConnk = speed;
            SetConnSpeedMsg();
            configData.ConnRxSpeedPayloadK = speed;   // make sure the preview label is updated.
            if (b_initPHY) InitializeRxConnSpeed();
        }
        /// <summary>
        /// Writes the speed field of PHY register i on all three cards; an unrecognised speed falls
        /// back to S400.
        /// </summary>
        private void InitializeRxConnSpeed()
        {
            int spd_reg = 0;
            int reg = 0;
            int i = REGWRT_DLY10MS;

            if (qCSQT.PlugActivated)
            {
                MAX_PORT_SPEED portSpd;

                switch (m_RxConnk)
                {
                    case CONN_SPEEDK.SPEEDk_S100:
                        portSpd = MAX_PORT_SPEED.SPD_S100;
                        break;
                    case CONN_SPEEDK.SPEEDk_S200:
                        portSpd = MAX_PORT_SPEED.SPD_S200;
                        break;
                    case CONN_SPEEDK.SPEEDk_S400:
                        portSpd = MAX_PORT_SPEED.SPD_S400;
                        break;
                    case CONN_SPEEDK.SPEEDk_S800:
                        portSpd = MAX_PORT_SPEED.SPD_S800;
                        break;
                    default:
                        portSpd = MAX_PORT_SPEED.SPD_S400;
                        break;
                }
                // Setting the speed register according to manual
                spd_reg = (int)portSpd << 4;
                reg = qCSQT.qpSQT.SQT_RdPHYPortRegister(m_cardA, (int)m_Port, i);
                // A failed read (-1) leaves only the speed bits, so the other bits are written as
                // 0.
                if (reg != -1)
                {
                    spd_reg |= (reg & 0x8F);
                }
                {
                    // The ports are enabled around the write and disabled afterwards, leaving all
                    // three cards disabled.
                    EnablePorts();

                    qCSQT.qpSQT.SQT_WrtPHYPortRegister(m_cardA, (int)m_Port, i, spd_reg);
                    qCSQT.qpSQT.SQT_WrtPHYPortRegister(m_cardB, (int)m_Port, i, spd_reg);
                    qCSQT.qpSQT.SQT_WrtPHYPortRegister(m_cardC, (int)m_Port, i, spd_reg);

                    DisablePorts();
                }
            }
        }
        /// <summary>
        /// The negotiated speed is in bits 5-7 of the size register. Example: 0x40 gives 2, which
        /// is S400; values 4-7 give UNK.
        /// </summary>
        public bool Negotiated_speedCorrect(out CONN_SPEEDK speed)
        {
            int p_szie = (int)PHY_PORT_REG.P_SIZE;
            int reg = 0;

            reg = qCSQT.qpSQT.SQT_RdPHYPortRegister(m_cardA, (int)m_Port, p_szie);
            reg &= 0xE0;
            reg >>= 5;
            switch (reg)
            {
                case 0:
                    speed = CONN_SPEEDK.SPEEDk_S100;
                    break;
                case 1:
                    speed = CONN_SPEEDK.SPEEDk_S200;
                    break;
                case 2:
                    speed = CONN_SPEEDK.SPEEDk_S400;
                    break;
                case 3:
                    speed = CONN_SPEEDK.SPEEDk_S800;
                    break;
                default:
                    speed = CONN_SPEEDK.SPEEDk_UNK;
                    break;
            }
            return (speed == m_RxConnk);
        }
        private void UpdateStatusMsg(bool enable, string msg)
        {
            if (qCSQT.PlugActivated)
            {
            }
        }
        /// <summary>
        /// enable ports on each card
        /// </summary>
        /// <returns></returns>
        public void EnablePorts()
        {
            if (qCSQT.PlugActivated)
            {
                qCSQT.qpSQT.SQT_EnablePort(m_cardA, (int)m_Port);
                System.Threading.Thread.Sleep(REG_DELAY);
                qCSQT.qpSQT.SQT_EnablePort(m_cardB, (int)m_Port);
                System.Threading.Thread.Sleep(INIT_CONN_DLY);
            }
        }
        /// <summary>
        /// disable ports on each card
        /// </summary>
        /// <returns></returns>
        private void DisablePorts()
        {
            if (qCSQT.PlugActivated)
            {
                qCSQT.qpSQT.SQT_DisablePort(m_cardA, (int)m_Port);
                System.Threading.Thread.Sleep(REG_DELAY);
                qCSQT.qpSQT.SQT_DisablePort(m_cardB, (int)m_Port);
                System.Threading.Thread.Sleep(REG_DELAY);
                qCSQT.qpSQT.SQT_DisablePort(m_cardC, (int)m_Port);
                System.Threading.Thread.Sleep(INIT_CONN_DLY);
            }
        }
        /// <summary>
        /// Used for disabling the ports connected to the unit to allow ICT testing
        /// </summary>
        /// <param name="port"></param>
        public void DisablePort(int port)
        {
            if (qCSQT.PlugActivated)
            {
                switch (port)
                {
                    case 0:
                        qCSQT.qpSQT.SQT_DisablePort(m_cardA, (int)m_Port);
                        break;
                    case 1:
                        qCSQT.qpSQT.SQT_DisablePort(m_cardB, (int)m_Port);
                        break;
                    case 2:
                        qCSQT.qpSQT.SQT_DisablePort(m_cardC, (int)m_Port);
                        break;
                    default:
                        break;
                }
                System.Threading.Thread.Sleep(INIT_CONN_DLY);
            }
        }
        /// <summary>
        /// clear the local counts and read out the residual port errors and resets
        /// </summary>
        public void ClearCounts()
        {
            m_totalRstCnt = 0;
            m_totalErrCnt = 0;
            m_lastCntA = 0;
            m_lastCntB = 0;
            m_rawCntA = 0;
            m_rawCntB = 0;

            m_testFail = false;

            // read the port error register of card A
            int rdI = qCSQT.qpSQT.SQT_RdPortError(m_cardA, (int)m_Port);

            // read the port error register of card B
            int rdJ = qCSQT.qpSQT.SQT_RdPortError(m_cardB, (int)m_Port);

            // residual resets 
            int rdResetCntA = qCSQT.qpSQT.SQT_RdResetCount(m_cardA);
            int rdResetCntB = qCSQT.qpSQT.SQT_RdResetCount(m_cardB);
        }
        /// <summary>
        /// read the device counters until they are zero, up to three tries each
        /// </summary>
        public void ClearCounters()
        {
            int rdResetCntA = 0;
            int rdResetCntB = 0;		// for reading registers
            int rdErrCntA = 1;
            int rdErrCntB = 1;		// for reading registers
            int retryCnt = (int)RETRY_COUNT.RETRY3;

            bool rc = true;

            while (retryCnt > 0 & rc == true)
            {
                rdErrCntA = qCSQT.qpSQT.SQT_RdErrCountReg(m_cardA);
                System.Threading.Thread.Sleep(REGWRT_DLY10MS);
                rdErrCntB = qCSQT.qpSQT.SQT_RdErrCountReg(m_cardB);
                rc = ((rdErrCntA != 0) || (rdErrCntB != 0));
                retryCnt--;
            }

            retryCnt = 3;
            rc = true;
            rdErrCntA = 1;
            rdErrCntB = 1;

            while (retryCnt > 0 & rc == true)
            {
                rdResetCntA = qCSQT.qpSQT.SQT_RdResetCount(m_cardA);
                System.Threading.Thread.Sleep(REGWRT_DLY10MS);
                rdResetCntB = qCSQT.qpSQT.SQT_RdResetCount(m_cardB);
                rc = ((rdResetCntA != 0) || (rdResetCntB != 0));
                retryCnt--;
            }
            retryCnt = 3;

            rc = true;

            rdResetCntA = 1;
            rdResetCntB = 1;

            while (retryCnt > 0 & rc == true)
            {

                rdResetCntA = qCSQT.qpSQT.SQT_RdiResetCountReg(m_cardA);
                System.Threading.Thread.Sleep(REGWRT_DLY10MS);
                rdResetCntB = qCSQT.qpSQT.SQT_RdiResetCountReg(m_cardB);

                rc = ((rdResetCntA != 0) || (rdResetCntB != 0));
                retryCnt--;
            }
        }
        /// <summary>
        /// Sets the output level of both cards from the calibration values stored in the
        /// configuration data; the tone level uses the saved card A tone level.
        /// </summary>
        /// <param name="sel">Select value for testing the connection setups</param>
        /// <returns>True if both RDAC writes succeeded</returns>
        private bool SelectOutPutLevel(OUT_LVL sel)
        {
            bool rcA = false;
            bool rcB = false;

            if (qCSQT.PlugActivated)
            {

                int value = 0;
                int valB = 0;
                switch (sel)
                {
                    case OUT_LVL.TONE_LVL:
                        value = m_cardAToneLvl;
                        valB = configData.RdacCalGet(1, (int)OPENFIBER_LVL.OPEN_FIBER_LTS100);
                        break;
                    default:
                        // A selection outside 0..TST_LVL writes 0 to both cards.
                        if ((int)sel >= 0 && (int)sel <= (int)OUT_LVL.TST_LVL)     // levels up to the test level come from the calibration table
                        {
                            value = configData.RdacCalGet(0, (int)sel);
                            valB = configData.RdacCalGet(1, (int)OPENFIBER_LVL.OPEN_FIBER_LTS100);
                        }
                        break;
                }

                rcA = qCSQT.qpSQT.SQT_WrtRDAC(m_cardA, (int)m_RDAC, value);
                System.Threading.Thread.Sleep(REG_DELAY);
                rcB = qCSQT.qpSQT.SQT_WrtRDAC(m_cardB, (int)m_RDAC, valB);

            }
            if (rcA & rcB) return true;
            return false;

        }
        /// <summary>
        /// The factory level calibration value is written out to the RDAC, which could
        /// possibly further override the preview level written during the pre-test speed boost.
        /// </summary>
        /// <returns></returns>
        public bool SetOutPutTestLevel()
        {
            bool rcA = false;

            if (qCSQT.PlugActivated)
            {
                int value = 0;

                value = configData.RdacCalGet(0, (int)OUT_LVL.TST_LVL);

                rcA = qCSQT.qpSQT.SQT_WrtRDAC(m_cardA, (int)m_RDAC, value);
                System.Threading.Thread.Sleep(REG_DELAY);
                qCSQT.qpSQT.SQT_EnablePort(m_cardA, (int)m_Port);
                System.Threading.Thread.Sleep(REG_DELAY);
            }

            return rcA;
        }

        /// <summary>
        /// Reads the connected status of the test port on both cards and stores it.
        /// </summary>
        /// <param name="rcA"></param>
        /// <param name="rcB"></param>
        private void TestConnected(out bool rcA, out bool rcB)
        {
            rcA = false;
            rcB = false;
            if (qCSQT.PlugActivated)
            {
                rcA = qCSQT.qpSQT.SQT_Connected(m_cardA, (int)m_Port);
                rcB = qCSQT.qpSQT.SQT_Connected(m_cardB, (int)m_Port);
                m_portAConnected = rcA;
                m_portBConnected = rcB;
            }
        }
        /// <summary>
        /// Read the reset count of both cards
        /// </summary>
        /// <param name="rcntA"></param>
        /// <param name="rcntB"></param>
        public void TestResetCntErrs(out int rcntA, out int rcntB)
        {
            rcntA = 0;
            rcntB = 0;
            if (qCSQT.PlugActivated)
            {
                rcntA = qCSQT.qpSQT.SQT_RdResetCount(m_cardA);
                rcntB = qCSQT.qpSQT.SQT_RdResetCount(m_cardB);
            }
        }
        public void TestPortErrs(out int errA, out int errB)
        {
            errA = 0;
            errB = 0;
            if (qCSQT.PlugActivated)
            {
                errA = qCSQT.qpSQT.SQT_RdErrCountReg(m_cardA);
                errB = qCSQT.qpSQT.SQT_RdErrCountReg(m_cardB);
            }
        }
        /// <summary>
        /// Read the rx_ok state of the test port at each card
        /// </summary>
        /// <param name="rcA"></param>
        /// <param name="rcB"></param>
        public void TestRxOk(out bool rcA, out bool rcB)
        {
            rcA = false;
            rcB = false;
            if (qCSQT.PlugActivated)
            {
                rcA = qCSQT.qpSQT.SQT_RxOk(m_cardA, (int)m_Port);
                rcB = qCSQT.qpSQT.SQT_RxOk(m_cardB, (int)m_Port);
            }
        }
    }
}
