using System.Linq;
using System.IO.Ports;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;

using QuantumDataQPSAPI;

namespace LantaVel
{
    public class Connection : System.Windows.Forms.Form
    {
        private const int RESET_CNT_DFLT = 0;
        private const int ERROR_CNT_DFLT = 0;
        
        private const bool ENABLE = true;
        private const bool DISABLE = false;

        private const int CONN_DELAY = 250;
        private const int REG_DELAY = 100;
        private const int INIT_CONN_DLY = 1000;
        private const int REGWRT_DLY05MS = 5;
        private const int REGWRT_DLY10MS = 10;

        // 12.07.13 - new message on where the card is connected
        private const string cardBlbl = "Rx <--";
        private const string cardAlbl = "Tx -->";
        private const string cardClbl = "   --";

        private enum CONNECTION_NUM
        {
            CONNECT_1 = 1,
            CONNECT_2 = 2,
            CONNECT_3 = 3,
            CONNECT_4 = 4,
            CONNECT_5 = 5
        }
        private enum RETRY_COUNT
        {
            RETRY1 = 1,
            RETRY2 = 2,
            RETRY3 = 3,
            RETRY4 = 4,
            RETRY5 = 5,
            RETRY6 = 6,
            RETRY7 = 7,
            RETRY8 = 8
        }
        private enum MAX_PORT_SPEED
        {
            SPD_S100 = 0x00,
            SPD_S200 = 0x01,
            SPD_S400 = 0x02,
            SPD_S800 = 0x03
        }
        // 11.26.13 - new return message on the progress of a connection test
        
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
        // 9.23.13 - QP platform support
        public QPSQT      qCSQT;
        public ConfigData configData;

        // New version of this code using QP Platform Meethod
        // Newer version of this code will be using QPSAPI 
        public Connection(QPSQT qpsqt, System.Windows.Forms.Form obj, int connNum, ConfigData data,
                          System.Windows.Forms.Button txBtn,
                          System.Windows.Forms.Button rxBtn,
                          System.Windows.Forms.Button btnNa)
        {
            qCSQT      = qpsqt;
            configData = data;
            parent     = obj;

            // The 0-based test port is kept next to the 1-based card numbers.
            m_testPort = connNum - 1;

            PortConnector = new Connector(txBtn, rxBtn, btnNa);

            // 12.17.13 - connection will start to use only this type of card
            m_RxConnk = configData.ConnRxSpeedPayloadK;
            // make a string of the speed and store it
            SetConnSpeedMsg();

            m_Port = PORT_NUM.PORT2;
            m_RDAC = RDAC_REG.RDAC_2;

            // Card numbers must be set before ActivateConnection, which writes to card A.
            ConfigConnection(connNum);
            m_totalRstCnt   = RESET_CNT_DFLT;
            m_totalErrCnt   = ERROR_CNT_DFLT;

            m_testFail      = false;
            m_ICTconnected  = true;
            m_isTransmit    = false;
            m_portAConnected = false;
            m_portBConnected = false;

            m_lastCntA      = 0;
            m_lastCntB      = 0;

            m_connToTest    = 0;
            ActivateConnection();
        }

        // 11.03.13 - cardA tone level we can save in case we need it
        private int m_cardAToneLvl = 0xA;
        public void SaveToneLevel(int cardARdac)
        {
            m_cardAToneLvl = cardARdac;
        }

        // 12.10.13 - attached pointers to the test level message box
        //            status message - inform the user of verify status
        public void SetMessageControl(ref TextBox lvlTxtBox, ref Label statusLabel)
        {
            m_MsgLvl    = lvlTxtBox;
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

        // 9.14.13 - when the OK button is pressed on the configuration menu
        //           update the new configuation info
        public void UpdateConfigData(ConfigData data)
        {
            configData = data;
        }

        // 9.13.13 - generate the connection number that will be used during testing
        private void ConfigConnection(int connNum)
        {
            // Card A is the tested connection. B and C are its neighbours: 1 gives A=1, B=2, C=3.
            // 2 gives A=2, B=1, C=3. 3 gives A=3, B=2, C=1.
            if ( connNum == (int)(CONNECTION_NUM.CONNECT_1) )
            {
                m_cardA = (int)(CONNECTION_NUM.CONNECT_1);
                m_cardB = m_cardA + 1;
                m_cardC = m_cardB + 1;
            }
            else
            {
                // Any other number leaves the card indices unchanged.
                if ( connNum == (int)(CONNECTION_NUM.CONNECT_2) || connNum == (int)(CONNECTION_NUM.CONNECT_3) )
                {
                    m_cardA = connNum;
                    
                    m_cardB = m_cardA - 1;

                    if ( connNum == (int)(CONNECTION_NUM.CONNECT_2) )
                        m_cardC = connNum + 1;
                    else
                        m_cardC = m_cardB - 1;
                }
            }
        }

        // 12.23.13 - 'manually' set the card(s) port numbers to use - numbering is port 1, 2, 3 so we
        //             have to add 1 to the testPort to make the indices right
        public bool ConfigurePortConnections(int txPort, int rxPort, int naPort)
        {
            // check for valid values
            if ((txPort >= 1 && txPort <= 3) &&
                (txPort != rxPort))
            {
                // Port numbers are 1-based, while m_testPort is 0-based.
                m_testPort = txPort - 1;
                m_cardA = txPort;
                m_cardB = rxPort;
                m_cardC = naPort;

                return true;
            }

            return false;
        }

        public void SetPortConnectionUI(Button portTx, Button portRx, Button portNA)
        {
            PortConnector.TxPort(portTx);
            PortConnector.RxPort(portRx);
            PortConnector.NaPort(portNA);
        }

        public void TestStage(TEST_STAGE tstStage)
        {
            // Tell the connector what stage of testing we are running
            PortConnector.SetConnStage(tstStage);
        }

        public CONN_SPEEDK MaxConnSpeed
        {
            get { return configData.MaxSpeed; }
        }

        public int TestLevel(bool custom, int customLvl)
        {
            int level = 0;
            if ( custom )
            {
                // Test Level operation 0 - will use the same level
                // that is programmed in the unit
                level = configData.RdacVal(0, customLvl);
            }
            else
            {
                // calibrated operation 5
                level = configData.VoutLevel(0, 5);
            }

            return level;
        }

        // 9.25.13 - return the calibrated level
        public int TestLevel()
        {
            int level = 0;

            // calibrated operation 5
            level = configData.VoutLevel(0, 5);

            return level;
        }

        public int RatePayload
        {
            // Payload is the speed enum value times 5120.
            get { return ((int)configData.ConnRxSpeedPayloadK * 5120); }
        }

        public int TestPort
        {
            get { return m_testPort; }
            // The setter passes the value to ConfigConnection as a 1-based number, since TestPort
            // holds 0-based values.
            set { m_testPort = value; ConfigConnection(value + 1);  }
        }

        public string TxLabel
        {
            // 12.23.13 - even on 3 port boards, we will always call the cardA a Tx card
            //            if the card has Tx-Rx ports, everything gets reversed which is
            //            the same as swaping card numbers
            get { return cardAlbl; }
        }
        
        public string RxLabel
        {
            // 12.23.13 - even on 3 port boards, we will always call the cardB a Rx card
            //            if the card has Tx-Rx ports, everything gets reversed which is
            //            the same as swaping card numbers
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

        // 8.21.13 - Test Control Functions for Connection Class
        public void SetRunStage()
        {
            // must indicate to the connection class class that we are in the run
            // stage now, this is how the connection can know when to update the
            // connection button colors
            m_ConnStage = TEST_STAGE.RUN_TEST_STAGE;
        }

        public bool RestartTEControl()
        {
            // 9.22.13 - See V.2.27 of the Secure Switch release notes for details of the reason we use this.
            bool rc = false;

            if (qCSQT.PlugActivated)
            {
                // 9.19.13 - Instead of calling W_Tx and/or W_Rx we only need to enable Tx on Card A and Rx on Card B
                int chk_cnt = 0;
                // Use new Enable function for Tx and Rx cards
                // 9.22.13 - ditto per above
                qCSQT.qpSQT.SQT_EnableErrCounter(m_cardA, true);
                System.Threading.Thread.Sleep(REG_DELAY);

                qCSQT.qpSQT.SQT_EnableTxCounter(m_cardA, true);
                System.Threading.Thread.Sleep(REG_DELAY);
                chk_cnt = qCSQT.qpSQT.SQT_RdTxCountReg(m_cardA);

                // This succeeds only if the Tx counter has begun counting within REG_DELAY after
                // enabling.
                rc = (chk_cnt > 0) ? true : false;
            }

            return rc;
        }

        // 9.14.13 - new method of enabling Tx/Rx independently
        // 9.19.13 - only enabling and disabling Tx requires the extra code, everything else can be left
        // 10.12.13 - took out extra error detect checks as it didn't contribute
        //            and causes test to go past the 5 second boundary and look like it is locked up
        public bool EnableTransmit(bool en)
        {
            bool rc = false;
            int retry = (int)(RETRY_COUNT.RETRY7);
            int count = 0;
            // Use new Enable function for Tx and Rx cards
            qCSQT.qpSQT.SQT_EnableTxCounter(m_cardA, (en) ? true : false);
            // Disabling returns false and clears m_isTransmit.
            if (en)
            {
                System.Threading.Thread.Sleep(REG_DELAY);

                // Up to 7 Tx-count reads. After each zero read the Tx counter is toggled off and
                // on again, then the code waits REG_DELAY before the next read.
                while (retry-- > 0 && rc == false)
                {
                    // 9.22.13 - 12:14 hour CST - problem with Tx counter idle delayed start
                    // read the tx register and did it actually start to Tx (?)
                    count = qCSQT.qpSQT.SQT_RdTxCountReg(m_cardA);
                    rc = (count > 0) ? true : false;

                    if (!rc)
                    {
                        // 7.17.13 - delayed start - stop it first then enable it again
                        qCSQT.qpSQT.SQT_EnableTxCounter(m_cardA, false);
                        // cause an artificial disturbance by STOP->START again
                        qCSQT.qpSQT.SQT_EnableTxCounter(m_cardA, true);
                        System.Threading.Thread.Sleep(REG_DELAY);
                    }
                }
            }

            // 9.18.13 - remember that we are transmitting so we can turn it off later
            m_isTransmit = (rc) ? en : false;

            return rc;
        }

        // 8.21.13 - Call this from the Form before you call StartTest, EnableTransmit
        //           will be called from the connection (errors are from CardB can be checked
        //           after the test is completed)
        public bool InitializeTestRun(int connToTest, bool customLevel)
        {
            bool rc        = true; // rdac write/read ok on port A
            bool rBrc      = true; // Rx lock on port A

            // reset for the new test, assume it will be found true
            m_ICTconnected = true;
            m_lastCntA     = 0;
            m_lastCntB     = 0;
            m_rawCntA      = 0;
            m_rawCntB      = 0;

            // 9.18.13 - make sure test knows which pair is being run
            m_connToTest = connToTest;

            // 9.18.13 - testing shall always consider we are not sending
            m_isTransmit = false;

            // Stop transmit if no custom level
            if (customLevel == false)
                // stop all cards 1 through 3
                rc = SetTxTestRunLevel(ENABLE, ENABLE, false, 0);
            
            // if this is a test level, enable both cards to Rx only, no Tx which was done above
            else
            {
                int retryVerify = (int)(RETRY_COUNT.RETRY7);
                EnablePorts();
                // Retried until both sides report Rx ok. The do-while runs once plus up to 7
                // retries.
                do
                {
                    TestRxOk(out rc, out rBrc);

                    if (rc && rBrc)
                    {
                        // when verified that we work, we can stop the Rx counter, card A also as it is
                        // mapped to Rx but not used for any error counts
                        EnableCounter(false);
                    }
                }
                while ((!rc || !rBrc) && retryVerify-- > 0);
            }

            // This is true only when both the first (rc) and the second (rBrc) checks passed.
            return ((rc == false) ? false : rBrc);
        }

        //
        // Activate Connection for transmit/receive
        //
        private void ActivateConnection()
        {
            if (qCSQT.PlugActivated)
            {
                // 6.2.2 - disable the port before the card sets the level
                int regNo = 2;
                m_totalRstCnt = RESET_CNT_DFLT;
                m_totalErrCnt = ERROR_CNT_DFLT;
                // assume it will succeed until tests later
                m_testFail    = false;
                // This writes 0 to PHY register 0xD of card A before the output level is set.
                qCSQT.qpSQT.SQT_WrtPHYPortRegister(m_cardA, regNo, 0xD, 0x0);

                System.Threading.Thread.Sleep(REG_DELAY);

                // Set to Test levels that we will use (looping during production ?)
    	        SelectOutPutLevel(OUT_LVL.TST_LVL);        
            }
        }


        // 9.17.13 - update any changes in the configuration
        public void UpdateCfgChanges(ConfigData data)
        {
            configData = data;
            // 12.17.13 - connection speed my have changed
            m_RxConnk = configData.ConnRxSpeedPayloadK;
            // make a string of the speed and store it
            SetConnSpeedMsg();
        }

        public void EnableConn()
        {
            ActivateConnection();
        }

        public void EnableControl(int ID, bool enable)
        {
        }

        public void DisableConn()
        {
            // Disable Configuration Levels and Compliance
            DisablePorts();
        }

        public uint GetTxCount()
        {
            uint count = 0;
            if (qCSQT.PlugActivated)
            {
                count = (uint)qCSQT.qpSQT.SQT_RdTxCountReg(m_cardA);
            }

            return count;
        }

        public uint GetRxCount()
        {
            /* return receive count */
            uint count = 0;
            if (qCSQT.PlugActivated)
            {
                count = (uint)qCSQT.qpSQT.SQT_RdRxCountReg(m_cardB);
            }
            return count;
        }

        public void SetStartTime(string startT)
        {
        }
        public void SetConfidenceCounts(int errCnt, int rstCnt)
        {
        }
        public void WrtRegister(bool cardA, int regNum, int data)
        {
            // 9.13.13 - update to the new API write function
            qCSQT.qpSQT.SQT_WrtRegister(cardA ? m_cardA : m_cardB, regNum, data);
        }

        // 9.13.13 - calls new API to write the Pot control register
        public bool SetRDAC(bool cardB, int val)
        {
            // 8.21.13 - for API use, most of these functions will have this status
            //           return parameter. 
            bool rc   = false;
            int retry = 0;

            int next_val = val - 1;

            // Only the low 8 bits are written. If val is above 0xFF the read-back can never equal
            // val, so all 5 retries run.
            int rdac_val = val & 0xFF;

            // rewrite up to 5 times until the value reads back
            while (next_val != rdac_val && retry < 5)
            {
                rc = qCSQT.qpSQT.SQT_WrtRDAC((cardB) ? m_cardB : m_cardA, (int)m_RDAC, rdac_val);

                // give write some time (may not be required)
                System.Threading.Thread.Sleep(REGWRT_DLY05MS);

                // Read the value back, no accuracy required as this only for the test station - the FTU has it
                next_val = qCSQT.qpSQT.SQT_RdRDAC((cardB) ? m_cardB : m_cardA, (int)m_RDAC);
                retry++;
            }

            // The result is the status of the last write, not whether the read-back matched.
            return rc;
        }

        public int GetErrorCount()
        {
            // 8.21.13 - this get the port error counts for card A (errors will be from card B)
            int count   = 0;
            int errCntA = 0;
            int errCntB = 0;
            int cnt     = 0;

            if (qCSQT.PlugActivated)
            {   
                TestPortErrs(out errCntA, out errCntB);

                // 10.15.13 - keep track of error counts
                if (errCntA > m_rawCntA)
                {
                    cnt        = (errCntA - m_rawCntA);
                    m_lastCntA += cnt;
                }
                else if (errCntA != m_rawCntA)
                {
                    m_lastCntA += errCntA;
                }
                m_rawCntA = errCntA;

                if (errCntB > m_rawCntB)
                {
                    cnt = (errCntB - m_rawCntB);
                    m_lastCntB += cnt;
                }
                else if (errCntB != m_rawCntB)
                {
                    m_lastCntB += errCntB;
                }
                m_rawCntB = errCntB;

                // save it for return
                m_totalErrCnt = m_lastCntA + m_lastCntB;

                count = m_totalErrCnt;

                // if test was a pass before, lets see if the errors generated is a fail
                if (!m_testFail) m_testFail = ((m_totalErrCnt > 0) ? true : false);
            }

            return count;
        }

        public int GetResetCount()
        {
            int total = 0;
            int resetCntA;
            int resetCntB;
            if (qCSQT.PlugActivated)
            {
                TestResetCntErrs(out resetCntA, out resetCntB);
                // Only the larger of the two cards' reset counts is added to the running total on
                // each call.
                m_totalRstCnt += ((resetCntA > resetCntB) ? resetCntA : resetCntB);

                // if test was a pass before, lets see if the errors generated is a fail
                if (!m_testFail) m_testFail = ((m_totalRstCnt > 0) ? true : false);
            }

            total = m_totalRstCnt;

            return total;
        }

        // 8.21.13 - VerifyConnection is called before test is run, once the Tx count
        //           starts, Rx count starts after a second.
        public bool VerifyConnection(bool testA, bool testB)
        {
            // determine if we have an actual connection on both cards A and B
            int retry       = (int)(RETRY_COUNT.RETRY7);
            int resetCnt    = 0;
            bool rcraA      = false;     // assume connection retry failed
            bool rcraB      = false;
            int retries     = 0;

            // 9.18.13 - must reset anything that the connection may have
            m_totalRstCnt = RESET_CNT_DFLT;
            m_totalErrCnt = ERROR_CNT_DFLT;
            // assume it will pass until tests later
            m_testFail    = false;

            // reset the connections
            if (qCSQT.PlugActivated)
            {
                // not connected to start
                m_portAConnected = false;
                m_portBConnected = false;

                // operate at max rdac in order to get the unit to retry mode
                SelectOutPutLevel(OUT_LVL.MAX_LVL);

                // The loop retries until both sides report Rx ok or the retries run out. The
                // link state is then checked through TestConnected below.
                while ((!rcraA || !rcraB) && retry-- > 0)
                {
                    // enable the selected port, test is this port connected
                    EnablePorts();
                    TestRxOk(out rcraA, out rcraB);

                    // testing 'just' the pair that is selected to test
                    if ( testA == false) rcraA = true; 
                    if ( testB == false) rcraB = true;
                }

                // if either side reports Rx ok, confirm the connected status of the ports
                if (rcraA || rcraB)
                {
                    rcraA = false;
                    rcraB = false;
                    retry = (int)(RETRY_COUNT.RETRY7);
                    while ((!rcraA || !rcraB) && retry-- > 0)
                    {
                        TestConnected(out rcraA, out rcraB);

                        // is this the end pair
                        if (testA == false) rcraA = true; 
                        if (testB == false) rcraB = true;
                    }
                }
            }
            // 9.19.13 - verify connection is called for start of first test, we believe
            //           we have a change but if not, let's shut the ports off 2 seconds before
            //           the test ends.
            bool rc = (rcraA && rcraB);
            // The same two-chance reset check as in SetTxTestRunLevel. Ports are disabled
            // afterwards whatever the reset result.
            if (rc)
            {
                retries = (int)(RETRY_COUNT.RETRY2);
                while (retries > 0)
                {
                    System.Threading.Thread.Sleep(REG_DELAY);
                    resetCnt = GetResetCount();
                    if (resetCnt > 0)
                    {
                        if ( (--retries) > 0)
                            m_totalRstCnt = 0; // force it to locate the/a connection
                        else
                            // 9.21.13 - this will cause the message 
                            // "Fail Port A - Esta1 Connect to a ICT with/wo NATZ's FastVal Bit "
                            rcraA = false; // don't waste time, fail on counts
                    }
                    else
                        break;
                }

                // 9.19.13 - disable ports on FINAL step in verify connection
                DisablePorts();

                m_testFail = (!rcraA || !rcraB);

                // reset the counters and check status
                ClearCounts();

                // 9.19.13 - set level back to the Rx level where the Tx can do 2^30 without errors
                SelectOutPutLevel(OUT_LVL.TST_LVL);
            }

            // This returns true only when both sides are connected. If the plug is not activated
            // it is always false.
            return ((rcraA == false) ? false : rcraB);
        }

        // -----------------------------------------------------------------------
        // NetWork Specific connection management
        // verification method
        //
        // 11.3.13 - replaced VHDL code, new Tx level while verifying connection
        // -----------------------------------------------------------------------
        public bool SetTxTestRunLevel(bool testA, bool testB, bool newLevel, int rdacLevel)
        {
            int resetCnt     = 0;
            int stepSize     = m_cardAToneLvl;

            // destination rdac level depends on which call is used (tone can coem from outside)
            int destinationRdac = (newLevel == true) ? rdacLevel : configData.RdacCalGet(0, (int)(OUT_LVL.TST_LVL));   
            bool rcraA       = false;     // assume Rx lock retry failed
            bool rcraB       = false;
            int retries      = 0;
            int retry        = (int)(RETRY_COUNT.RETRY7);

            // 9.18.13 - must reset anything that the connection may have
            m_totalRstCnt = 0;
            m_totalErrCnt = 0;
            // assume it passes until tests later
            m_testFail    = false;            

            // reset the connections
            if (qCSQT.PlugActivated)
            {
                // not connected to start
                m_portAConnected = false;
                m_portBConnected = false;

                // operate at tone level (higher than operate level) until we see a connect
                SelectOutPutLevel(OUT_LVL.TONE_LVL);

                EnablePorts();

                // enable Transmit only, we will increment the DAC lvl like pot operation
                // the Rx pin isn't used in test so no need to enable - TRACK this, one area that
                // may require an actual output when connection is sent
                EnableTransmit(Connection.ENABLE);

                // This steps the Tx RDAC from the tone level toward the test level in steps of 5
                // and clamps at the destination. For example, from 0xA (10) to 22 the steps are
                // 15, 20, 22. If the two are already equal the loop body never runs, and rcraA and
                // rcraB stay false.
                while (stepSize != destinationRdac)
                {
                    rcraA = false;
                    rcraB = false;
                    // retry is not reset between steps, so the seven Rx-ok attempts are shared
                    // across all level steps until line 741 restores it.
                    while ((!rcraA && !rcraB) && retry-- > 0)
                    {
                        // enable the selected port, test is this port connected
                        TestRxOk(out rcraA, out rcraB);

                        // testing one or two pairs
                        if (testA == false) rcraA = true;
                        if (testB == false) rcraB = true;
                    }

                    // if either side reports Rx ok, confirm the connected status of the ports
                    if (rcraA || rcraB)
                    {                        
                        rcraA = false;
                        rcraB = false;
                        retry = (int)(RETRY_COUNT.RETRY7);
                        while ((!rcraA && !rcraB) && retry-- > 0)
                        {
                            TestConnected(out rcraA, out rcraB);

                            // is this the end pair
                            if (testA == false) rcraA = true; 
                            if (testB == false) rcraB = true;
                        }
                    }

                    // step the level that was described above with the step being the Tone Level (NOT VERIFY ERROR)
                    // works on sending N or -N
                    if ( stepSize > destinationRdac)
                    {
                        stepSize = stepSize - 5;                        
                        // 6.14.13 - recent DAC values changes make this return lower than it could be
                        // won't go below the operate level
                        if ( stepSize < destinationRdac) stepSize = destinationRdac;
                    }
                    else
                    {
                        stepSize = stepSize + 5;
                        // 6.14.13
                        if ( stepSize > destinationRdac) stepSize = destinationRdac;
                    }

                    // first time it goes to here it will set level back to obtain RxOk
                    SetRDAC(false, stepSize);

                    // send operate till you lose connection again
                }
                // dont stop transmit as we dont know that the last increment was what causes us to exit
            }

            // only need to run this test if we connected
            bool rc = (rcraA && rcraB);
            // A nonzero reset count gets one second chance: the running total is cleared and read
            // again. A second nonzero read fails side A.
            if (rc)
            {
                retries = (int)(RETRY_COUNT.RETRY2);
                while (retries > 0)
                {
                    System.Threading.Thread.Sleep(REG_DELAY);
                    resetCnt = GetResetCount();
                    if (resetCnt > 0)
                    {
                        if ((--retries) > 0)
                            m_totalRstCnt = 0; // force it to locate the/a connection
                        else
                            rcraA = false; // don't waste time, fail on resetCounts
                    }
                    else
                        break;
                }
                m_testFail = (!rcraA || !rcraB);

                // reset the counters and check status
                ClearCounts();
            }

            return ((rcraA == false) ? false : rcraB);
        }

        // 8.21.13 - StopTest is called when the time has expired for the current test, enableTransmit( off )
        //           tells the Tx process to stop
        public void StopTest(bool isConnected)
        {
            m_ICTconnected = isConnected;
            
            // 9.18.13 - if it is connected, we must terminate the counter and transmit
            if ( isConnected)
            {
                // The counter and transmit are stopped, and the ports disabled, only while the
                // unit is connected. After a pull, abort handling has already disabled them.
                EnableCounter(DISABLE);

                // no transmit if we were loopback mode (?)
                if ( m_isTransmit) EnableTransmit(DISABLE);
            }

            // 11.26.13 - set the stage if we aborted (set the color on the active buttons again)
            if ( m_ConnStage != TEST_STAGE.TEST_ABORTED)
            {
                // regular at the end of the test, let it show the results (?) dont know what to
                // set it to inially - inital and final stage seems to be the same
                m_ConnStage = TEST_STAGE.TEST_COMPLETE_STAGE;
            }
            
            // 10.18.13 - don't call this if the unit was not connected, the plug was pulled and we
            //            also called disable connector in the abort test routine            
            if ( isConnected)
            {
                // 10.12.13 - disable ports for real before exit
                DisablePorts();
            }
        }

        // 8.21.13 - StartTest is called when we are ready to count Tx, Rx on m_cardB
        public bool StartTest(bool isTransmit)
        {
            // assume fail, we determine success from errors/resets
            bool rc = false;

            // clear the counts on the card(s) we will enable transmit on, no Rx on card A (we don't use it)
            ClearCounts();

            // we can verify the connection is good to go on Tx or just start Tx without Rx status if our app doesn't know
            // ask to enable before counting starts. Our calls to GetError & GetResetCount (to return status to app) is
            // controlled indepently
            if (isTransmit) rc = EnableTransmit(isTransmit);

            // Rx only on card B
            EnableCounter(ENABLE);

            // determine if the tx got started
            if (rc) SetRunStage();

            return rc;
        }

        // 10.12.13 - turn off the counters (allow errors to settle before this call)
        public void EnableCounters(bool en)
        {
            // Card A's counter is switched before card B's, with REG_DELAY between them.
            if (qCSQT.PlugActivated)
            {
                qCSQT.qpSQT.SQT_EnableErrCounter(m_cardA, (en) ? true : false);
                System.Threading.Thread.Sleep(REG_DELAY);
                qCSQT.qpSQT.SQT_EnableErrCounter(m_cardB, (en) ? true : false);

                // lets clear off only if we are enabling
                if (en == true) ClearCounts();
            }
        }

        // 9.19.13 - slimmed down versions of Enable / Disable
        // This is to use in case we enable Tx early (card A) prior to the verify level operation
        // That way we can see the light light Tx LED and if we can Rx successfully
        private void EnableCounter(bool en)
        {
            // only on card B (for errors)
            if (qCSQT.PlugActivated)
            {
                qCSQT.qpSQT.SQT_EnableErrCounter(m_cardB, (en) ? true : false);

                // lets clear off only if we are enabling
                if (en == true) ClearCounts();
            }
        }

        private void SetConnSpeedMsg()
        {
            switch (m_RxConnk)
            {
                case CONN_SPEEDK.SPEEDk_S100:
                {
                    m_ConnectionSpeed = "S100";
                    break;
                }
                case CONN_SPEEDK.SPEEDk_S200:
                {
                    m_ConnectionSpeed = "S200";
                    break;
                }
                case CONN_SPEEDK.SPEEDk_S400:
                {
                    m_ConnectionSpeed = "S400";
                    break;
                }
                case CONN_SPEEDK.SPEEDk_S800:
                {
                    m_ConnectionSpeed = "S800";
                    break;
                }
                default:
                {
                    break;
                }
            }
        }

        public void SetRxConnectionSpeed(CONN_SPEEDK speed, bool b_initPHY)
        {
            m_RxConnk = speed;
            SetConnSpeedMsg();
            configData.ConnRxSpeedPayloadK = speed;
            if ( b_initPHY)
                InitializeRxConnSpeed();
        }

        // 9.17.13 - 'forces' the connection speed for the Rx port, some cards transmit
        //           on one port and others transmit on the other depending on their type
        //           once the speed is established we 'force' the slave cards to negotiate at Rx connspeedk
        private void InitializeRxConnSpeed()
        {
            int speedReg     = 0;
            int maxSpeed     = 0;
            int TxMaxSpdReg  = 10;
            MAX_PORT_SPEED portSpeed;

            if (qCSQT.PlugActivated)
            {
                switch (m_RxConnk)
                {
                    case CONN_SPEEDK.SPEEDk_S100:
                    {
                        portSpeed = MAX_PORT_SPEED.SPD_S100;
                        break;
                    }
                    case CONN_SPEEDK.SPEEDk_S200:
                    {
                        portSpeed = MAX_PORT_SPEED.SPD_S200;
                        break;
                    }
                    case CONN_SPEEDK.SPEEDk_S400:
                    {
                        portSpeed = MAX_PORT_SPEED.SPD_S400;
                        break;
                    }
                    case CONN_SPEEDK.SPEEDk_S800:
                    {
                        portSpeed = MAX_PORT_SPEED.SPD_S800;
                        break;
                    }
                    default:
                    {
                        // An unknown configured speed falls back to S400 in the register. The
                        // displayed message (SetConnSpeedMsg) keeps its previous text in that
                        // case.
                        portSpeed = MAX_PORT_SPEED.SPD_S400;
                        break;
                    }
                }
                // max port speed 
                maxSpeed = (int)(portSpeed) << 4;  // shifted

                // 10.15.13 - read the current contents and mask the other fields, this register
                // normally debugs as a 0x8e
                speedReg = qCSQT.qpSQT.SQT_RdPHYPortRegister(m_cardA, (int)(m_Port), TxMaxSpdReg);

                // A read of -1 is treated as failed. In that case only the speed bits are written,
                // and the other fields are cleared.
                if (speedReg != -1)
                {
                    // 10.15.13 - mask so we don't mess up other features
                    maxSpeed |= (speedReg & 0x8F);
                }

                // turn on the port because we have to read the phy registers on the port we will write to
                // to verify the that the host master and device slave has same connection speed
                // always normalize all cards to match the Tx card speed so the connection works
                EnablePorts();

                qCSQT.qpSQT.SQT_WrtPHYPortRegister(m_cardA, (int)(m_Port), TxMaxSpdReg, maxSpeed);

                // 9.17.13 - This will change the cards speed for connection to the target speed
                qCSQT.qpSQT.SQT_WrtPHYPortRegister(m_cardB, (int)(m_Port), TxMaxSpdReg, maxSpeed);
                // Card C is written too, so a third card negotiates at the same speed as A and B.
                qCSQT.qpSQT.SQT_WrtPHYPortRegister(m_cardC, (int)(m_Port), TxMaxSpdReg, maxSpeed);

                // Disable port after connection at speed is made
                DisablePorts();
            }
        }

        // 9.19.13 - call to determine if the connection is at the correct speed - needed for tester
        //           to guarantee server/same connection
        public bool Negotiated_speedCorrect(out CONN_SPEEDK speed)
        {
            int regNo     = (int)(PHYPortRegisters.PHYPort_0x09);
            int speedReg = 0;
            
            // enable for speed detect state machine is kicked off (don't know when property occurs but should be immediately)
            speedReg = qCSQT.qpSQT.SQT_RdPHYPortRegister(m_cardA, (int)(m_Port), regNo);

            // no speed negotiated yet
            speedReg &= 0xE0;
            // Bits 7..5 of PHY register 0x09 hold the negotiated speed code. For example, 0x8E &
            // 0xE0 = 0x80, and 0x80 >> 5 = 4, which maps to SPEEDk_UNK.
            speedReg = speedReg >> 5;
            switch (speedReg)
            {
                case 0 : { speed = CONN_SPEEDK.SPEEDk_S100; break; }
                case 1 : { speed = CONN_SPEEDK.SPEEDk_S200; break; }
                case 2 : { speed = CONN_SPEEDK.SPEEDk_S400; break; }
                case 3 : { speed = CONN_SPEEDK.SPEEDk_S800; break; }
                // Codes 4 to 7 report an unknown speed and so never match the configured speed.
                default: { speed = CONN_SPEEDK.SPEEDk_UNK; break; }
            }

            // does it match the expected speed that was configured?
            return (speed == m_RxConnk) ? true : false;
        }

        //
        // 11.03.13 - don't think we need this anymore with ICT always running from PC
        //
        private void UpdateStatusMsg(bool enable, string msg)
        {
            if (qCSQT.PlugActivated)
            {
            }
        }

        public void EnablePorts()
        {
            // enable on both cards
            if (qCSQT.PlugActivated)
            {
                // 10.12.13 - put delay in on opening both ports as it was seen not to
                // turn on, but on the next test it would
                qCSQT.qpSQT.SQT_EnablePort(m_cardA, (int)(m_Port));
                System.Threading.Thread.Sleep(REG_DELAY);
                qCSQT.qpSQT.SQT_EnablePort(m_cardB, (int)(m_Port));
                // A longer settle time is given after both ports are enabled, before link status
                // is read.
                System.Threading.Thread.Sleep(INIT_CONN_DLY);
            }
        }

        private void DisablePorts()
        {
            // disable on all cards
            if (qCSQT.PlugActivated)
            {
                qCSQT.qpSQT.SQT_DisablePort(m_cardA, (int)(m_Port));
                System.Threading.Thread.Sleep(REG_DELAY);
                qCSQT.qpSQT.SQT_DisablePort(m_cardB, (int)(m_Port));
                System.Threading.Thread.Sleep(REG_DELAY);
                // 12.26.13 - added for 3 port board test
                qCSQT.qpSQT.SQT_DisablePort(m_cardC, (int)(m_Port));
                // All three cards are disabled, card C included.
                System.Threading.Thread.Sleep(INIT_CONN_DLY);
            }
        }

        // 9.7.13 - this overloaded method allows us to single disable a port, used for
        // some of our production testing techniques in which we save the connnection
        // when there is an error on one unit
        public void DisablePort(int port)
        {
            // disable a single card
            if (qCSQT.PlugActivated)
            {
                // Index 0 maps to card A, 1 to B and 2 to C. Any other value only waits.
                switch (port)
                {
                    case 0: { qCSQT.qpSQT.SQT_DisablePort(m_cardA, (int)(m_Port)); break; }
                    case 1: { qCSQT.qpSQT.SQT_DisablePort(m_cardB, (int)(m_Port)); break; }
                    // 12.26.13 - added for 3 port boards
                    case 2: { qCSQT.qpSQT.SQT_DisablePort(m_cardC, (int)(m_Port)); break; }
                }
                System.Threading.Thread.Sleep(INIT_CONN_DLY);
            }
        }

        // 8.21.13 - only clears necessary registers here
        public void ClearCounts()
        {
            int cnt       = 0;

            // 10.15.13 - reset our local counting count if not done already
            m_totalRstCnt = RESET_CNT_DFLT;
            m_totalErrCnt = ERROR_CNT_DFLT;
            m_lastCntA    = 0;
            m_lastCntB    = 0;
            m_rawCntA     = 0;
            m_rawCntB     = 0;
            m_testFail    = false;

            // get the lower/upper error count on both cards A and B
            qCSQT.qpSQT.SQT_RdPortError(m_cardA, (int)(m_Port));
            qCSQT.qpSQT.SQT_RdPortError(m_cardB, (int)(m_Port));
            cnt = qCSQT.qpSQT.SQT_RdResetCount(m_cardA);
            cnt = qCSQT.qpSQT.SQT_RdResetCount(m_cardB);
        }

        // 8.28.13 - Clears Errors and Tx Only - May have to update to more for loss of signal tests as we may
        //           want to clear Rx, TxFault, RxLossCount, RxFault
        public void ClearCounters()
        {
            // initialize the counter registers to 0, start Tx/Rx testing state machine, this activates our Test Logic
            int tst1 = 1;
            int tst2 = 1;
            int retry = (int)(Connection.RETRY_COUNT.RETRY3);
            bool retCnt = true;

            // Clear Port Error Count Registers
            while (retry > 0 && retCnt == true)
            {
                 tst1  = qCSQT.qpSQT.SQT_RdErrCountReg(m_cardA);
                 System.Threading.Thread.Sleep(REGWRT_DLY10MS);
                 tst2  = qCSQT.qpSQT.SQT_RdErrCountReg(m_cardB);
                 retCnt = (tst1 != 0 || tst2 != 0);
                 retry--;
            }

            retry   = (int)(Connection.RETRY_COUNT.RETRY3);
            retCnt = true;
            tst1    = 1;
            tst2    = 1;
            
            // Clear Port Normal Count Registers
            while (retry > 0 && retCnt == true)
            {
                 tst1  = qCSQT.qpSQT.SQT_RdResetCount(m_cardA);
                 System.Threading.Thread.Sleep(REGWRT_DLY10MS);
                 tst2  = qCSQT.qpSQT.SQT_RdResetCount(m_cardB);
                 retCnt = (tst1 != 0 || tst2 != 0);
                 retry--;
            }
            
            retry   = (int)(Connection.RETRY_COUNT.RETRY3);
            retCnt = true;
            tst1    = 1;
            tst2    = 1;

            // Clear Port Abnormal Count Registers
            while (retry > 0 && retCnt == true)
            {
                 tst1  = qCSQT.qpSQT.SQT_RdiResetCountReg(m_cardA);
                 System.Threading.Thread.Sleep(REGWRT_DLY10MS);
                 tst2  = qCSQT.qpSQT.SQT_RdiResetCountReg(m_cardB);
                 retCnt = (tst1 != 0 || tst2 != 0);
                 retry--;
            }
        }

        // 9.22.13 - Select Output Level with Rdac Per Port
        private bool SelectOutPutLevel(OUT_LVL sel)
        {
            bool rca = false;
            bool rcb = false;
	        int  loc_data = 0;
            int  lcl_data = 0;

            if (qCSQT.PlugActivated)
	        {
		        switch (sel)
		        {
                    case OUT_LVL.MAX_LVL:  
                    case OUT_LVL.HI_LVL:   
                    case OUT_LVL.NOM_LVL:  
                    case OUT_LVL.LOW_LVL:  
                    case OUT_LVL.MIN_LVL: 
                    case OUT_LVL.TST_LVL:
                    {
                        // The Tx card takes the calibrated value for the selected level from table
                        // 0. The Rx card always takes entry 0 of table 1 whatever the level.
                        loc_data = configData.RdacCalGet(0, (int)sel);
                        lcl_data = configData.RdacCalGet(1, 0);
                        break;
                    }
                    case OUT_LVL.TONE_LVL: 
                    { 
                        // The tone level comes from the value saved through SaveToneLevel (0xA
                        // until then), not from the calibration table.
                        loc_data = m_cardAToneLvl;
                        lcl_data = configData.RdacCalGet(1, 0);
                        break;
                    }
                    // An unlisted level leaves both values at 0, so 0 is written to both RDACs.
                    default: break;
			    }

                rca = qCSQT.qpSQT.SQT_WrtRDAC(m_cardA, (int)m_RDAC, loc_data);    // Tx

                System.Threading.Thread.Sleep(REG_DELAY);

                rcb = qCSQT.qpSQT.SQT_WrtRDAC(m_cardB, (int)m_RDAC, lcl_data);    // Rx Not transmitting
            }
	        // Both the Tx and the Rx RDAC writes must report success. When the plug is not
	        // activated neither write runs, so the result is false.
	        if ((rca == true) && (rcb == true)) return true; else return false;
        }

        // 9.22.13 - sets Rdac to Test level only
        public bool SetOutPutTestLevel()
        {
            // per other code
            bool rc = false;

            if (qCSQT.PlugActivated)
            {
                int loc_data = 0;

                loc_data = configData.RdacCalGet(0, (int)(OUT_LVL.TST_LVL));

                // set A card to the value stored in eeprom, no Rx input for this ply
                rc = qCSQT.qpSQT.SQT_WrtRDAC(m_cardA, (int)m_RDAC, loc_data);
                System.Threading.Thread.Sleep(REG_DELAY);
                qCSQT.qpSQT.SQT_EnablePort(m_cardA, (int)(m_Port));
                System.Threading.Thread.Sleep(REG_DELAY);
            }

            return rc;
        }
        // ------------------------------------------
        // UTILITY FUNCTIONS FOR INQUIRING CURRENT CARD VALUES / STATUS
        // ------------------------------------------

        // 9.13.13 - Replaced UTILITY FUNCTIONS with SQTlink functions, while we may still
        //           have to add some of our own code there to do proper things with them
        //           initially, get basic enable, get error counts and verify results
        //           errors exist in other documentation but unused in this release
        private void TestConnected(out bool rcA, out bool rcB)
        {
            rcA = false;
            rcB = false;
            // 9.18.13 - changed port B to B test port variable later
            if ( qCSQT.PlugActivated)
            {
                rcA = qCSQT.qpSQT.SQT_Connected(m_cardA, (int)m_Port);
                rcB = qCSQT.qpSQT.SQT_Connected(m_cardB, (int)m_Port);
                // The last link state is kept for the PortAConnected and PortBConnected
                // properties.
                m_portAConnected = rcA;
                m_portBConnected = rcB;
            }
        }

        // 8.21.13 - methods used by the testing software to determine if we connected
        //           states last on the liquid crystal screens.
        public void TestResetCntErrs(out int rcntA, out int rcntB)
        {
            rcntA = 0;
            rcntB = 0;
            if (qCSQT.PlugActivated)
            {
                // Using the new API we tell it what card?, and we call Reset Count on Port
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
        //--------------------------- TEST RELATED VARIABLES ---------------------

        //
        // New Screen support
        //
        private TextBox m_MsgLvl;
        private Label   m_StatusMsg;

        private bool        m_testFail;         // 9.13.13 - when running 1 cycle, the error counts
                                                //           gets reset after GUI queries, yet
                                                //           we won't know until the test is over
                                                //           if we pass or fail
        private bool        m_ICTconnected;
        private bool        m_isTransmit;       // 9.18.13 - yes or no for stopping the transmit at stop test time
        private bool        m_portAConnected;
        private bool        m_portBConnected;

        private int         m_cardA;
        private int         m_cardB;
        
        // 12.23.13 - For Three Port connections, we can 'manually' re-map which card we report values for
        private int         m_cardC;
        
        private PORT_NUM    m_Port;
        private RDAC_REG    m_RDAC;

        // 12.17.13 - new single connection type management
        private CONN_SPEEDK m_RxConnk;

        // internal counters that are a running total since we are resetting card counters
        // while running multiple tests
        private int m_totalErrCnt   = 0;
        private int m_totalRstCnt   = 0;
        private int m_lastCntA      = 0;
        private int m_lastCntB      = 0;
        private int m_rawCntA       = 0;
        private int m_rawCntB       = 0;

        // NC - network connection control
        private int m_connToTest    = 0;
        private int m_testPort      = 0;

        // 10.15.13 - need the 'connection stage' for the final ICT
        //            check, not sure if reassigning stage is the cause of the problem
        //            so rather, just create a new variable that is not stage static
        private TEST_STAGE m_ConnStage;

        // 8.28.13 - bulk/signal input control
        private Connector PortConnector;

        // 11.26.13 - reference to the parent/application modeless form
        private Form parent;

        private string m_ConnectionSpeed;
    }
}
