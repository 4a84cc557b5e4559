using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;


namespace LantaVel
{
    /// <summary>
    /// SQT abstraction layer.  Provides a common interface between SQT, the instrument control modules, and the report generator.
    /// </summary>
    public class SQTmodule
    {
        /// <summary>
        /// The qpSQT class library release version for SSIB-SIT and SQT
        /// </summary>
        private const string VERSION = "2.0.0";
        /// <summary>
        /// Version number stamped in the <see cref="REPORTserver">Excel report template.</see>
        /// </summary>
        private const int QPVERSION = 2;
        /// <summary>
        /// Size of the scope waveform footer
        /// </summary>
        private const int ACQ_FTR_SIZE = 16;
        /// <summary>
        /// Where oscilloscope data will be written on excel worksheets
        /// </summary>
        private const int ACQ_SAVE_ROW_LOC = 50;
        /// <summary>
        /// Digital storage capture number of samples
        /// </summary>
        private const int DS_DATA_SAMPLES = 60000;
        /// <summary>
        /// Default scope command timeout
        /// </summary>
        private const int NORMAL_TIMEOUT = 3000;
        /// <summary>
        /// Timeout value for some long running scope commands.
        /// </summary>
        private const int TENSEC_TIMEOUT = 10000;
        /// <summary>
        /// Timeout value for some long running scope commands.
        /// </summary>
        private const int SETUP_TIMEOUT = 30000;

        private const uint NSEC = 1000000000;

        private const string AGILENT_SHEET = "AgiSetups";
        private const string TEKTRONIX_SHEET = "TekSetups";
        private const string LECROY_SHEET = "LecSetups";
        private const string AGILENT_SCOPE = "Agilent";
        private const string TEKTRONIX_SCOPE = "TEKTRONIX";
        private const string LECROY_SCOPE = "LECROY";
        /// <summary>The library for SQT</summary>
        private QPSQT qSQT;

        /// <summary>waveform bitpattern channel assignments from sqt config sheet</summary>
        int Diff1, Diff2, Sing1, Sing2;

        // speed node parameters
        int TSpeed;

        /// <summary>has the initialize routine run</summary>
        private bool Initialized = false;

        private bool visaDebug = false;

        // ISSIB speeds supported by scope model
        private bool S100Capable = false;
        private bool S200Capable = false;
        private bool S400Capable = true;
        private bool S800Capable = false;
        private bool S1600Capable = false;
        private bool S3200Capable = false;

        /// <summary>
        /// Scope make and model
        /// </summary>
        string ScopeModel;
        /// <summary>
        /// Scope manufacturer, model and serial number
        /// </summary>
        string ScopeName;
        /// <summary>variable dictates what scope setup control to load</summary>
        string CurrentSetup;
        /// <summary>variable is used to lable the worksheet to be used</summary>
        string CurrentPortLabel;
        /// <summary>variable lables the rundown of the test speed</summary>
        string CurrentRunLabel;
        string TrigSetting = "";
        /// <summary>variable is used to store the Agilent Scope Sxxx_sample_rate</summary>
        string samplSXXX;
        /// <summary>variable is used to store CurrentTestPosition</summary>
        string CurrentTestPosition;
        /// <summary>variable is used to store CurrentTestStd</summary>
        string CurrentTestStd;
        private string m_myTestSpeed;
        private bool m_bMilSTD = false;
        private bool farEndTest = false;
        private bool m_bXLsmSupport = false;
        private bool m_scopeCmdErr = false;
        private bool m_bMilNameActive = true;
        private bool m_SSIBmodeA = false;
        /// <summary>Return code of digital storage acquisition passed</summary>
        public int DS_PASS_ACQ = 0;
        /// <summary>Return code of digital storage acquisition failed</summary>
        public int DS_FAIL_TOPO = 1;
        /// <summary>Return code of digital storage acquisition failed</summary>
        public int DS_FAIL_ACQ = 2;
        /// <summary>Return code of digital storage excel sheet failure</summary>
        public int DS_SHEET_FAIL = 3;
        private int m_IStartRowOffset = 50;


        /// <summary>
        /// SQTmodule Constructor
        /// </summary>
        /// <param name="qpsqt">A quick protocol library handle</param>
        public SQTmodule(QPSQT qpsqt)
        {
            this.qSQT = qpsqt;
        }
        /// <summary>
        /// Initialize the <see cref="SQTmodule">miscellaneous class setting</see> 
        /// </summary>
        public bool Initialize()
        {
            if (this.qSQT.PlugActivated)
            {
                this.CurrentSetup = "";
                this.CurrentSpeedLabel = "S400";
                this.CurrentPortLabel = "Port0";
                this.CurrentRunLabel = "UUT";
                this.Initialized = true;
            }

            return (this.Initialized);
        }

        /// <summary>
        /// Test if SQTmodule is initialized
        /// </summary>
        public bool isInitialized
        {
            get
            {
                return this.Initialized;
            }
        }

        /// <summary>
        /// Initialize the scope for sqt use and load sheets if necessary
        /// </summary>
        public bool InitializeScope()
        {
            // In SSIB mode A the script-version check is skipped. Otherwise the workbook's Setups
            // ScriptVersion must equal VERSION exactly, or the workbook is closed and automation
            // is disabled.
            if (this.m_SSIBmodeA ? true : this.qSQT.repTx.peek("Setups", "ScriptVersion").Equals(SQTmodule.VERSION))
            {
                if (!visaDebug)
                {
                    if (!m_SSIBmodeA)
                    {
                        object instrumentModel = this.qSQT.repTx.peek("Setups", "InstrumentModel");
                        if (instrumentModel != null)
                            this.qSQT.viChannel.Supported(instrumentModel.ToString());
                    }
                    this.Finish_Inst_Select();
                    // Automation_Enable is set inside Finish_Inst_Select, so the timeout is
                    // applied only after the scope answered *IDN? and a setup sheet was found.
                    if (this.Automation_Enable)
                    {
                        this.qSQT.viChannel.Timeout(NORMAL_TIMEOUT);
                    }
                }
                else
                    this.Automation_Enable = true;

                return (this.Automation_Enable);
            }
            else
            {
                this.qSQT.repTx.closeFile("");
                this.Automation_Enable = false;

                Debug.WriteLine("Excel setup file version doesn't match SIB script version");

                Debug.WriteLine("Automation_Enable: false");

                return (false);
            }
        }

        private void Finish_Inst_Select()
        {
            string ScopeIdn = "";
            int pos = -1;

            ScopeIdn = this.qSQT.viChannel.Exec("*IDN?");
            if (ScopeIdn != null && ScopeIdn != "No Result returned")
            {
                if (ScopeIdn.StartsWith("*IDN "))
                {
                    //process the returned *IDN? command, format: *IDN <manufacturer>,<scope model>,<serial number>,<version #s>
                    ScopeIdn = ScopeIdn.Remove(0, 5);
                }
                // Only the manufacturer and model fields are kept, so the serial number and
                // version do not affect which sheet is chosen. A reply with no comma throws an
                // IndexOutOfRangeException here.
                ScopeName = ScopeIdn.Split(',')[0].ToString() + "," + ScopeIdn.Split(',')[1].ToString();       //strip commas and strip version #s

                //clean up the SIB descriptor LeCroy gives back
                if (!(this.qSQT.repTx.isValidWorkSheetNoMsg(this.ScopeName)))
                {
                    pos = ScopeName.IndexOf("TECHNOLOGIES");
                    if (pos != -1)
                    {
                        ScopeName = ScopeName.Remove(pos, "TECHNOLOGIES".Length);
                    }
                }

                //try to match the selected instrument with a worksheet; we need to find the next closest worksheet
                if (!m_SSIBmodeA)
                {
                    // Outside mode A the sheet name is the manufacturer,model text itself, and it
                    // is written back to the workbook. Inside mode A the name is reduced to one of
                    // three vendor sheets. If no vendor matches, ScopeModel keeps its earlier
                    // value.
                    ScopeModel = ScopeName;
                    this.qSQT.repTx.poke(ScopeName, "Setups", "InstrumentModel");
                }
                else
                {
                    if (ScopeName.Contains(AGILENT_SCOPE)) { ScopeModel = AGILENT_SHEET; }
                    else if (ScopeName.Contains(TEKTRONIX_SCOPE)) { ScopeModel = TEKTRONIX_SHEET; }
                    else if (ScopeName.Contains(LECROY_SCOPE)) { ScopeModel = LECROY_SHEET; }
                }

                // search for scope model sheet
                Debug.WriteLine(ScopeModel + " found.");

                // Automation stays disabled unless a worksheet named ScopeModel exists. The
                // capability flags and channel numbers are read only from that sheet.
                if (this.qSQT.repTx.isValidWorkSheet(this.ScopeModel))
                {
                    //if any scope with this worksheet needs to use xlsm format, all will (PTA support)
                    m_bXLsmSupport = this.qSQT.repTx.XLsmSupport();
                    if (!m_SSIBmodeA)
                    {
                        //get channel and instrument return bits from Excel
                        this.Diff1 = Convert.ToInt32(this.qSQT.repTx.peek(ScopeModel, "Diff1"));
                        this.Diff2 = Convert.ToInt32(this.qSQT.repTx.peek(ScopeModel, "Diff2"));
                        this.Sing1 = Convert.ToInt32(this.qSQT.repTx.peek(ScopeModel, "Sing1"));
                        this.Sing2 = Convert.ToInt32(this.qSQT.repTx.peek(ScopeModel, "Sing2"));
                        this.ExecuteCmdList("setData");
                        if (m_bXLsmSupport)
                        {
                            // A speed counts as supported when its sample-rate cell is not empty.
                            // S100 and S200 are read only for xlsm workbooks, and S1600 and S3200
                            // are never read here.
                            S100Capable = (Convert.ToString(this.qSQT.repTx.peek(ScopeModel, "Sample_S100")) != "" ? true : false);
                            S200Capable = (Convert.ToString(this.qSQT.repTx.peek(ScopeModel, "Sample_S200")) != "" ? true : false);
                        }
                        S400Capable = (Convert.ToString(this.qSQT.repTx.peek(ScopeModel, "Sample_S400")) != "" ? true : false);
                        S800Capable = (Convert.ToString(this.qSQT.repTx.peek(ScopeModel, "Sample_S800")) != "" ? true : false);
                    }
                    else
                    {
                        ExecuteCmdList("hdrOff");
                        ExecuteCmdList("stop");
                    }
                    this.Automation_Enable = true;

                    Debug.WriteLine("Automation_Enable: true");

                    Debug.WriteLine("Automation Enabled");
                }
                else
                    Debug.WriteLine("Could not find setup sheet: " + ScopeModel);
            }
            else
            {
                this.Automation_Enable = false;
                Debug.WriteLine("No scope found.");
            }
        }

        bool ScopeCmdWait(int loop)
        {
            // wait for scope to settle
            string busy = "no";
            int cnt = 30;

            // Every pass waits one second. The Tektronix busy poll shares a single budget of 30
            // queries across all passes.
            while (loop-- > 0)
            {
                Thread.Sleep(1000);

                // test for Tektronix busy state
                if (ScopeModel == TEKTRONIX_SHEET)
                {
                    // busy starts as "no", so this inner loop never runs unless busy already holds
                    // a busy reply. The method then returns true, because cnt stays at 30.
                    while ((busy == ":BUSY 1" || busy == "1") && cnt > 0)
                    {
                        busy = this.qSQT.viChannel.Exec("busy?");
                        cnt--;
                    }
                }
            }
            // The result is false only if all 30 busy queries were used up.
            return cnt > 0;
        }

        /// <summary>
        /// Test captured scope S100 capability 
        /// </summary>
        public bool S100_Capable
        {
            get { return this.S100Capable; }
        }

        /// <summary>
        /// Test captured scope S200 capability 
        /// </summary>
        public bool S200_Capable
        {
            get { return this.S200Capable; }
        }

        /// <summary>
        /// Test captured scope S400 capability 
        /// </summary>
        public bool S400_Capable
        {
            get { return this.S400Capable; }
        }

        /// <summary>
        /// Test captured scope S800 capability 
        /// </summary>
        public bool S800_Capable
        {
            get { return this.S800Capable; }
        }

        /// <summary>
        /// Test captured scope S1600 capability 
        /// </summary>
        public bool S1600_Capable
        {
            get { return this.S1600Capable; }
        }

        /// <summary>
        /// Test captured scope S3200 capability 
        /// </summary>
        public bool S3200_Capable
        {
            get { return this.S3200Capable; }
        }

        /// <summary>
        /// Execute the specified list of excel formula
        /// </summary>
        /// <param name="CmdGroup">Excel formula worksheet group</param>
        private void ExecuteCmdList(string CmdGroup)
        {
            string CmdStr;
            int rowCnt = 0;
            int colCnt = 0;

            //load the particular scope setup into memory
            try
            {
                // A command group is a column of cells that starts at the named cell and runs down
                // until the first empty cell. Each command is sent in that order.
                CmdStr = this.qSQT.repTx.peek(ScopeModel, CmdGroup).ToString();
                rowCnt = this.qSQT.repTx.rowNumberIs(ScopeModel, CmdGroup);
                colCnt = this.qSQT.repTx.colNumberIs(ScopeModel, CmdGroup);
                // An empty first cell sends nothing. An exception on any row stops the rest of the
                // group and is shown together with the failing row and column.
                while (CmdStr != "")
                {
                    // issue the command here
                    if (visaDebug != true)
                        this.qSQT.viChannel.Write(CmdStr);
                    rowCnt++;

                    CmdStr = this.qSQT.repTx.peekByNumber(ScopeModel, rowCnt, colCnt);

                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Row: " + rowCnt.ToString() + " Col: " + colCnt + e.Message, "Error ExecuteCmdList: " + CmdGroup);
            }
        }
        /// <summary>
        /// Create individual measurement report excel worksheets
        /// </summary>
        /// <param name="bDSmode">
        /// Flag valid for digital storage measurements only. 
        /// <value>true - results written to digital storage report sheets</value>
        /// <value>false - results written to signal integrity report sheets</value>
        /// </param>
        private bool CreateSheet(bool bDSmode)
        {
            if (bDSmode)
                return this.qSQT.repTx.poke(DataSheetName(), "DSO_Cal", "CreateSheet");
            else
                return this.qSQT.repTx.poke(DataSheetName(), "Setups", "CreateSheet");
        }

        /// <summary>
        /// Coposite worksheet tab name
        /// </summary>
        /// <returns>string containing excel worksheet name</returns>
        private string DataSheetName()
        {
            // For example, Port0, S400 and UUT give "Port0_S400_UUT". With a MIL standard, "MILA"
            // or "MILP" is appended with no separator. The name must match the sheet CreateSheet
            // made, because every later peek and poke uses it.
            string sheetName = CurrentPortLabel + "_" + CurrentSpeedLabel + "_" + CurrentRunLabel;

            // append MIL test type name
            if (this.m_bMilSTD)
                sheetName += this.m_bMilNameActive ? "MILA" : "MILP";

            return (sheetName);
        }

        /// <summary>
        /// Allow the text of the <see cref="RunLabel"> test run report</see> to change to allow for multiples run identifiers.  e.g. MLD-TYPEA
        /// </summary>
        public string RunLabel
        {
            get { return this.CurrentRunLabel; }
            set { this.CurrentRunLabel = value; }
        }

        /// <summary>
        /// Allow the text of the <see cref="Port"> test run report</see> port label to read PortN.  
        /// </summary>
        public int Port
        {
            set { this.CurrentPortLabel = String.Format("Port{0}", value); }
        }

        /// <summary>
        /// Allow the text of the <see cref="Speed"> test run report</see> speed.  n = 1,2,4
        /// </summary>
        public int Speed
        {
            // Values outside 0 to 5 set TSpeed but leave the speed label and sample-rate group
            // unchanged.
            set
            {
                TSpeed = value;
                switch (value)
                {
                    case 0: CurrentSpeedLabel = "S100"; samplSXXX = "sample_S100"; break;
                    case 1: CurrentSpeedLabel = "S200"; samplSXXX = "sample_S200"; break;
                    case 2: CurrentSpeedLabel = "S400"; samplSXXX = "sample_S400"; break;
                    case 3: CurrentSpeedLabel = "S800"; samplSXXX = "sample_S800"; break;
                    case 4: CurrentSpeedLabel = "S1600"; samplSXXX = "sample_S1600"; break;
                    case 5: CurrentSpeedLabel = "S3200"; samplSXXX = "sample_S3200"; break;
                }
            }
        }
        /// <summary>Assign SSIB-A beta and DSO  toning registers from values in the Excel config page SSIB_RegisterValues</summary>
        /// <param name="TBeforeSpeed">TS40TestMode signaling register setting.</param>
        /// <param name="TSpeedNoAck">TS40TestMode register setting selection DSO trigger event relative to exchange signaling event </param>
        /// <param name="TSpeedAck">TS40TestMode register setting  individual speed controls for tone packets during speed negotiation and speed acknowledgment.</param>
        /// <param name="TrigOffset">Periods of speed tone for DSO trigger delay.</param>
        /// <param name="trigDelay">Trigger delay deprecated.</param>
        public void SetToneRegisters(int TBeforeSpeed, int TSpeedNoAck, int TSpeedAck, int TrigOffset, int trigDelay)
        {
            Debug.WriteLine("Setting SIB Tone Registers");
            qSQT.qpSQT.SQT_SetToneCodes(TBeforeSpeed, TSpeedNoAck, TSpeedAck, this.TSpeed, TrigOffset, trigDelay);
        }

        /// <summary>Flag slave to talk to master with odd/even test signals.</summary>
        /// <remarks>Starts the master/slave arbitration on the fixture for 600 milliseconds</remarks>
        public void StartTone()
        {
            goTone();
        }

        /// <summary>not implemented; differnetial calibration only</summary>
        /// <returns>false</returns>
        public bool CalibrateSingle()
        {
            return false;
        }

        /// <summary>
        /// Calibration data acquisition routine for differential signal type. <remarks>Creates calibration report data and trims test signal tone to TS1 level.</remarks>
        /// </summary>
        public bool CalibrateDiff()
        {
            if (this.Initialized)
            {
                if (!visaDebug)
                    SetupScope("Differential");
                else
                    Debug.WriteLine("visaDebug enabled: SetupScope('Differential')");

                CreateSheet(false);

                Debug.WriteLine("Connect Diff Probe to test fixture: Probe CH(n) to (GND of current port).");

                if (this.qSQT.repTx.peekString(this.DataSheetName(), "BC50") != "") { Debug.WriteLine("Overwriting existing DiffCal data"); }
                // This relies on Initialize having set ScopeModel through InitializeScope.
                // Otherwise every command-list lookup fails.
                this.ExecuteCmdList("forceTrigger");		// stimuli for calibration

                System.Threading.Thread.Sleep(2000);		// needed for a good sample. stop capture after 2 seconds

                this.ExecuteCmdList("stop");
                Debug.WriteLine("capturing baseline");
                if (visaDebug != true)
                {
                    if (m_bXLsmSupport)
                    {
                        // This is the calibration buffer for 1000 samples (5000 through 5999),
                        // plus offset and footer rows: 1000 + 16 = 1016.
                        this.qSQT.viChannel.MaxAcqByteArray = 1016;
                        // This applies the same conversion GetSampleSize does, so the calibration
                        // data starts at row 50 - 6 = 44.
                        m_IStartRowOffset = 6;	//modify start row to start saving the acquisition into excel
                        m_IStartRowOffset = ACQ_SAVE_ROW_LOC - m_IStartRowOffset;
                    }
                    this.collect(Diff1, 5000, 5999, 0x37);
                    this.ExecuteCmdList("arm");
                    this.ExecuteCmdList("stop");
                }

                Debug.WriteLine("Complete");

                return (true);
            }
            else
                return (false); // fail, end
        }

        /// <summary>
        /// Configure the oscilloscope for the acquisition.  The setups are stored in Excel config sheets named for the make and model of the connected scope.
        /// </summary>
        /// <param name="Test">
        /// Settings as type of measurement to be made.
        /// <value>Single - loads setting for single-ended S2S type signal</value>
        /// <value>Differenial - loads setting for differential signal type</value>
        /// </param>
        private void SetupScope(string Test)
        {
            if (this.Automation_Enable)
            {
                //check to see if we already have the right setup, if no change needed 
                if (this.CurrentSetup != Test)
                {
                    //stop scope before setup
                    this.ExecuteCmdList("stop");
                    System.Threading.Thread.Sleep(2000);

                    // Loading a setup can take much longer than a normal command, so the long
                    // timeout is used until the timeout is restored below.
                    this.qSQT.viChannel.Timeout(SETUP_TIMEOUT);
                    if (m_SSIBmodeA)
                        this.ExecuteCmdList("LoadScope");

                    if (!m_SSIBmodeA)
                        this.ExecuteCmdList("load" + Test);
                    else
                    {
                        // Agilent gets 8 one-second waits and other scopes get 4, before the scope
                        // is stopped again.
                        ScopeCmdWait((ScopeModel == AGILENT_SHEET ? 8 : 4));
                        this.ExecuteCmdList("stop");
                    }
                    Debug.WriteLine("Setting Scope Setup: " + Test);
                    System.Threading.Thread.Sleep(5000);		// needed to set the scope. stop capture after 5 seconds
                    this.ExecuteCmdList("stop");

                    this.qSQT.viChannel.Timeout(NORMAL_TIMEOUT);

                    // CurrentSetup is recorded only after all of these waits, so a failed load is
                    // not treated as the current setup.
                    System.Threading.Thread.Sleep(4000);		// needed to set the scope. stop capture after 4 seconds
                    // set scope waveform header row target
                    this.CurrentSetup = Test;
                }
            }
            else
                Debug.WriteLine("SetupScope: Automation_Enable = false");
        }

        /// <summary>
        /// Acquires a waveform from specified channel over a range of data points and writes waveform footer to one column of worksheet.
        /// </summary>
        /// <param name="chan">Scope channel number to capture sample from</param>
        /// <param name="startSamp">Starting waveform data point to capture</param>
        /// <param name="stopSamp">Stopping waveform data point to capture</param>
        /// <param name="col">Excel worksheet column number to write acquisition to</param>
        private void collect(int chan, int startSamp, int stopSamp, int col)
        {
            Debug.WriteLine(String.Format("collecting channel {0} config", chan));

            // Reading waveform data can take longer than the normal 3-second timeout, so the
            // timeout is raised for this call and restored at the end.
            this.qSQT.viChannel.Timeout(TENSEC_TIMEOUT);
            // poke the current acquisition channels, start and stop sample
            this.qSQT.repTx.poke(chan, ScopeModel, "curChannel");
            this.qSQT.repTx.poke(startSamp, ScopeModel, "startSamp");
            this.qSQT.repTx.poke(stopSamp, ScopeModel, "stopSamp");
            System.Threading.Thread.Sleep(1000);	// needed to set scope capture range

            // set channel and save scope configuration
            this.ExecuteCmdList("setChannel");
            // The footer fills rows 2 to 8 of the given column in this order: xincr, xunit, ymult,
            // yoff, yunit, yzero, xzero. yoff is copied from the setup sheet and is not queried
            // from the scope.
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(ScopeModel, "xincr")).TrimEnd((char[])null), DataSheetName(), 2, col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(ScopeModel, "xunit")).TrimEnd((char[])null), DataSheetName(), 3, col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(ScopeModel, "ymult")).TrimEnd((char[])null), DataSheetName(), 4, col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.repTx.peekString(ScopeModel, "yoff"), DataSheetName(), 5, col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(ScopeModel, "yunit")).TrimEnd((char[])null), DataSheetName(), 6, col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(ScopeModel, "yzero")).TrimEnd((char[])null), DataSheetName(), 7, col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(ScopeModel, "xzero")).TrimEnd((char[])null), DataSheetName(), 8, col);

            Debug.WriteLine(String.Format("collecting channel {0} data  {1} to {2}", chan, startSamp, stopSamp));
            Debug.WriteLine(this.qSQT.repTx.peekString(ScopeModel, "getData"));
            System.Threading.Thread.Sleep(1000);
            // save scope waveform data to excel sheet
            int row = m_bXLsmSupport ? m_IStartRowOffset : Convert.ToInt32(this.qSQT.repTx.peek(ScopeModel, "dataOfset"));
            Debug.WriteLine(row.ToString());
            Debug.WriteLine(String.Format("writing channel {0} data {1}", chan, row));
            Debug.WriteLine(String.Format("bytes written: {0}", this.qSQT.viChannel.ExecpokeByNumbers(this.qSQT.repTx.peekString(ScopeModel, "getData"), this.qSQT.repTx, DataSheetName(), row, col)));
            this.qSQT.viChannel.Timeout(NORMAL_TIMEOUT);
        }

        /// <summary>
        /// Scope logical workbench contains all the proper setups and storage area check.
        /// scopeProgramFound() is an internal SQT routine for checking if all the proper setups have been programmed into the oscilloscope.
        /// </summary>
        /// <returns>
        /// <value>true if setups are loaded or are identical.</value>
        /// <value>false if setups need to be loaded.</value>
        /// </returns>
        public bool scopeProgramFound()
        {
            string cmdStr;
            string cmdResult;

            cmdStr = this.qSQT.repTx.peekString(ScopeModel, "GetDirList");
            Debug.WriteLine(String.Format("command: {0}", cmdStr));
            cmdResult = this.qSQT.viChannel.Exec(cmdStr);
            if (cmdResult != null)
            {
                m_scopeCmdErr = false;
                Debug.WriteLine(String.Format("Response: {0}", cmdResult));
                // Both setup names must appear after position 0 of the directory listing. A name
                // at the very start would not count.
                return (cmdResult.ToUpper().IndexOf("1394BDIFFERENTIAL") > 0 && cmdResult.ToUpper().IndexOf("1394BSINGLE") > 0);
            }
            else
            {
                // A missing reply is reported as true, meaning found, so that StoreScopeSetup
                // skips programming. The error flag then makes StoreScopeSetup return false.
                m_scopeCmdErr = true;
                return m_scopeCmdErr;
            }
        }

        /// <summary>
        /// Store first time test setups on oscilloscope.
        /// Check to see if programming is needed if not then no scope programming will occur.
        /// </summary>
        /// <returns>
        /// <value>true if scope is programmed.</value>
        /// <value>false if scope did not need to be programmed.</value>
        /// </returns>
        public bool StoreScopeSetup()
        {
            if (this.Automation_Enable)
            {
                if (!this.scopeProgramFound())
                {
                    Debug.WriteLine("Programming setups to scope");
                    this.Setup("Differential");
                    this.Setup("Single");
                    Debug.WriteLine("Download is complete.  You may begin automated testing.");
                }
                else
                {
                    if (!m_scopeCmdErr)
                        Debug.WriteLine("Setups found on scope, upload not required.");
                    else
                        return false;
                }

                return (true);
            }
            else
            {
                Debug.WriteLine("StoreScopeSetup: Automation must be turned ON first");
                return (false);
            }
        }

        /// <summary>
        /// Process setups from excel sheet into REMOTE SETUP on Differential or Single ended cal and tests.
        /// The file is processed from the active workbook on the right side and executes all commands in the commands location.
        /// This is the functional equivalent of manually finishing the initial data capture run.
        /// Setups are obtained from the ScopeModel free format workbook and executed on the active instrument.
        /// Assumes that an instrument driver is open and function <see cref="InitializeScope"/> has been performed.
        /// </summary>
        /// <param name="setup">String of either "Single" or "Differential"</param>
        private void Setup(string setup)
        {
            this.CurrentSetup = "";
            string CmdStr;
            // CmdCnt and CmdRowcnt are only read and counted; they do not limit the loop.
            int CmdCnt = Convert.ToInt32(this.qSQT.repTx.peek(ScopeModel, setup + "Count"));
            int CmdRowcnt = 1;
            Debug.WriteLine(string.Format("Setting up instrument with Setup: {0}...", setup));

            this.qSQT.viChannel.Timeout(SETUP_TIMEOUT);
            System.Threading.Thread.Sleep(1000);
            CmdStr = this.qSQT.repTx.peekString(ScopeModel, setup);
            // The rows start at the row of the "query1" cell, while the column comes from the
            // setup's own cell. Empty cells are skipped, and scanning goes up to row 149.
            int rowCnt = this.qSQT.repTx.rowNumberIs(ScopeModel, "query1");
            int colCnt = this.qSQT.repTx.colNumberIs(ScopeModel, setup);
            Debug.WriteLine(String.Format("SIT.Setup: Call to qSQT.viChannel.Setup with row:{0} col:{1}", rowCnt, colCnt));
            Debug.WriteLine(CmdStr);

            while (rowCnt < 150)
            {
                if (CmdStr != null && CmdStr != "")
                {
                    Debug.WriteLine("SIT.Setup call to qSQT.viChannel.Setup(" + CmdStr + ")");
                    this.qSQT.viChannel.Setup(CmdStr);
                    CmdRowcnt++;
                }
                rowCnt++;
                CmdStr = this.qSQT.repTx.peekByNumber(ScopeModel, rowCnt, colCnt);
            }
            this.qSQT.viChannel.Timeout(NORMAL_TIMEOUT);
            this.CurrentSetup = setup;
            Debug.WriteLine(string.Format("{0} setup complete.", setup));
        }

        /// <summary>
        /// Wrapper for SE cal test routine.  Includes <see cref="SetupScope">scope setup</see>, <see cref="CreateSheet">reporting sheet</see>, <see cref="LabelSheet">labels</see> and <see cref="SetUpScopeSheet">calculation setup</see>
        /// </summary>
        /// <param name="tstMsg">Label of <see cref="MainForm">SQT</see>control to update with current measurement status</param>
        /// <param name="testSE2">Flag for SE test to acquire; false= SE1, true= SE2.</param>
        public bool SingleEndTest(Label tstMsg, bool testSE2)
        {
            bool bDiffdone = false;
            if (!this.visaDebug)
            {
                // SE1 and SE2 share one sheet. Only SE1 creates and labels it, so SE1 must run
                // first for the port, speed and run.
                this.CurrentSetup = "NONE";         //force reset so we always use correct waveform footer
                this.SetupScope("Single");
                if (!testSE2)
                {
                    if (this.CreateSheet(false))
                        this.LabelSheet(false);
                }

                this.SetUpScopeSheet(false);
            }
            else
            {
                Debug.WriteLine("visaDebug enabled: SetupScope('Single')");
                Debug.WriteLine("visaDebug enabled: CreateSheet()");
                Debug.WriteLine("visaDebug enabled: LabelSheet()");
            }

            if (testSE2)
            {
                bDiffdone = this.Acquire_SE2_Test(tstMsg);
            }
            else
            {
                bDiffdone = this.Acquire_SE1_Test(tstMsg);
            }
            return bDiffdone;
        }
        /// <summary>
        /// <see cref="SingleEndTest">SE calibration</see> measurement for CH(n)+ to Tp1p Tp2p, CH(n+1)- to Tp1m top2m acquisition routine.  Acquisition time is 8000 samples (50 ms).
        /// </summary>
        /// <param name="tstMsg">Label of <see cref="MainForm">SQT</see>control to update with current measurement status</param>
        /// <returns>
        /// <value>true if acquisition is successful.</value>
        /// <value>false if no trigger datat capture is aborted..</value>
        /// </returns>
        private bool Acquire_SE1_Test(Label tstMsg)
        {
            int AcqPoints = GetSampleSize(true);

            Debug.WriteLine(string.Format("SE-1 test: CH(n)-> Tp1+ Tp2+, CH(n+1)-> Tp1- Tp2-", Sing1));
            if (!visaDebug)
            {
                // set tail and head header values
                this.qSQT.repTx.poke(this.qSQT.repTx.peek(ScopeModel, "hdr1se"), ScopeModel, m_bXLsmSupport ? "_hdr1" : "hdr1");
                this.qSQT.repTx.poke(this.qSQT.repTx.peek(ScopeModel, "yOff"), DataSheetName(), "DO9");
                this.qSQT.repTx.poke(this.qSQT.repTx.peek(ScopeModel, "yOff"), DataSheetName(), "DP9");
            }

            // The first trigger is used to measure the common-mode voltage. The second, taken with
            // that offset applied, is the capture that is kept.
            if (this.TrainingTrigger(false))
            {
                if (!visaDebug)
                {
                    object cmvalue = this.SetOffset();

                    //record the common mode voltage accross the termination resistor (50ohm)	
                    this.qSQT.repTx.poke(cmvalue, DataSheetName(), "B19");
                }

                if (this.TrainingTrigger(false))
                {
                    tstMsg.Text = "Downloading stream data...";
                    tstMsg.Refresh();

                    if (visaDebug)
                    {
                        Thread.Sleep(1000);
                        return true;
                    }

                    if (this.qSQT.repTx.peekString(this.DataSheetName(), "BA50") != "")	// Data is there
                    {
                        Debug.WriteLine("Overwriting existing SingTest data.");
                    }

                    // give scope time to make last bit error count measurement
                    Thread.Sleep(2000);

                    /* D->
                     * CHn + to Tp1+ Tp2+ / CHn+1 - to Tp1- Tp2-
                     * */
                    Debug.WriteLine("Collecting Single Ended Channel col:BA");
                    // n is the lower of the channel numbers 
                    this.collect(Sing1, 1, AcqPoints, 0x35);

                    Debug.WriteLine("Collecting Single Ended Channel col:BB");
                    this.collect(Sing2, 1, AcqPoints, 0x36);

                    Debug.WriteLine("Complete");
                    return true;
                }
                else
                    this.ExecuteCmdList("noOffset");
            }

            return false;
        }
        /// <summary>
        /// <see cref="SingleEndTest">SE calibration</see> measurement for CH(n)+ to Tp1m Tp2m, CH(n+1)- to Tp1p top2p acquisition routine.  Acquisition time is 8000 samples (50 ms) 
        /// </summary>
        /// <param name="tstMsg">Label of <see cref="MainForm">SQT</see>control to update with current measurement status</param>
        /// <returns>
        /// <value>true if acquisition is successful.</value>
        /// <value>false if no trigger datat capture is aborted..</value>
        /// </returns>
        private bool Acquire_SE2_Test(Label tstMsg)
        {
            int AcqPoints = GetSampleSize(true);

            Debug.WriteLine(string.Format("SE-2 test: CH(n)-> Tp1- Tp2-, CH(n+1)-> Tp1+ Tp2+", Sing2));
            if (!this.visaDebug)
            {
                // set tail and head header values
                this.qSQT.repTx.poke(this.qSQT.repTx.peek(ScopeModel, "hdr1se"), ScopeModel, m_bXLsmSupport ? "_hdr1" : "hdr1");
                this.qSQT.repTx.poke(this.qSQT.repTx.peek(ScopeModel, "yOff"), DataSheetName(), "DQ9");
                this.qSQT.repTx.poke(this.qSQT.repTx.peek(ScopeModel, "yOff"), DataSheetName(), "DR9");
            }
            if (this.TrainingTrigger(false))
            {
                if (!visaDebug)
                {
                    object cmvalue = this.SetOffset();

                    //record the common mode voltage accross the termination resistor (50ohm)	
                    this.qSQT.repTx.poke(cmvalue, DataSheetName(), "B19");
                }

                if (this.TrainingTrigger(false))
                {
                    tstMsg.Text = "Downloading stream data...";
                    tstMsg.Refresh();

                    if (visaDebug)
                    {
                        Thread.Sleep(2000);
                        return true;
                    }

                    if (this.qSQT.repTx.peekString(this.DataSheetName(), "BD50") != "")	// Data is there
                    {
                        Debug.WriteLine("Overwriting existing SingTest data.");
                    }

                    //give scope time to make last bit error count measurement
                    Thread.Sleep(2000);

                    /* D->
                     * CHn + to Tp1+ Tp2+ / CHn+1 - to Tp1- Tp2-
                     * */
                    Debug.WriteLine("Collecting Single Ended Channel col:BD");
                    // n is the lower of the channel numbers 
                    this.collect(Sing1, 1, AcqPoints, 0x38);

                    Debug.WriteLine("Collecting Single Ended Channel col:BE");
                    this.collect(Sing2, 1, AcqPoints, 0x39);

                    Debug.WriteLine("Complete");
                    return true;
                }
                else
                    this.ExecuteCmdList("noOffset");
            }

            return false;
        }
        /// <summary>
        /// <see cref="SingleEndTest">SE calibration</see> measurement common mode voltage for SE1 and SE2 acquisition.  
        /// </summary>
        /// <returns>string of the scope measurement.</returns>
        private object SetOffset()
        {
            string cmvalue = this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(ScopeModel, "getVcm"));
            // Only one trailing newline is removed. A reply of two characters or fewer, or none,
            // is kept as it is.
            if (cmvalue != null && cmvalue.Length > 2 && cmvalue[cmvalue.Length - 1].Equals('\n')) // check for returned arguments
            {
                // resize the return string to remove trailing cr
                cmvalue = cmvalue.Substring(0, cmvalue.Length - 1);
            }
            //write initial common mode offset to Vcm
            this.qSQT.repTx.poke(cmvalue, ScopeModel, "Vcm");
            System.Threading.Thread.Sleep(1000);	// needed to set the scope for the Vcm

            //program SCOPE for common mode setup prior to using it
            this.ExecuteCmdList("cmOffset");

            return cmvalue;
        }
        /// <summary>
        /// Execute the digital storage measurement using the appropriate channel acquisition and report worksheet.
        /// </summary>
        /// <param name="tstMsg">Label of <see cref="MainForm">SQT</see>control to update with current measurement status</param>
        /// <returns>
        /// <value>true if acquisition is successful.</value>
        /// <value>false if no trigger datat capture is aborted..</value>
        /// </returns>
        public int DSTest(Label tstMsg, bool singlePort)
        {
            this.CurrentSetup = "NONE";         // force set scope to use correct waveform footer

            if (!visaDebug) this.SetupScope("DS");
            else
                Debug.WriteLine("visaDebug enabled: SetupScope()");         // force reset so we always use correct waveform footer

            // With the test trigger set, the sheet is neither created nor labelled, and
            // Acquire_DS_Test reports success without reading data.
            if (this.TestTrigger == false)
            {
                if (this.CreateSheet(true))
                {
                    this.LabelSheet(true);
                }
                else
                    return DS_SHEET_FAIL;
            }

            return Acquire_DS_Test(tstMsg, singlePort);
        }
        /// <summary>
        /// SiIB-A beta - determines if the device under test is a single port device.
        /// </summary>
        /// <returns>
        /// <value>true if single port test board.</value>
        /// <value>false if standard test board.</value>
        /// </returns>
        public bool SinglePortUUT()
        {
            return (this.qSQT.qpSQT.SSIBCtrl.SinglePortUUT());
        }
        /// <summary>
        /// SiIB-A beta - determines if the device under test is a single port device.
        /// </summary>
        /// <value>true if single port test board.</value>
        /// <value>false if standard test board.</value>
        public bool SinglePortDevice
        {
            get { return (this.qSQT.qpSQT.SSIBCtrl.SinglePortDut); }
        }
        /// <summary>
        /// SiIB-A beta - Initiate Responder Digital storage capture routine.
        /// </summary>
        /// <returns>
        /// <value>DS_PASS_ACQ = 0; Capture passed</value>
        /// <value>DS_FAIL_TOPO = 1; Fail SSIB B-speed topology</value>
        /// <value>DS_FAIL_ACQ = 2; "CH1 Acquisition Failed" letter designation not available</value>
        /// </returns>
        public int Acquire_DS_Test(Label tstMsg, bool singlePort)
        {
            // The result starts as a topology failure, so a failed responder setup returns
            // DS_FAIL_TOPO without ever touching the scope.
            int retVal = this.DS_FAIL_TOPO;
            if (this.InitializeResponder(singlePort))
            {
                Debug.WriteLine("Connect CH1 to TPA and CH2 to TPB");
                if (this.TrainingTrigger(true))
                {
                    if (!TestTrigger)
                        tstMsg.Text = "Downloading stream data...";
                    tstMsg.Refresh();

                    if (visaDebug || TestTrigger)
                    {
                        retVal = this.DS_PASS_ACQ;
                        Debug.WriteLine("Acquisition Complete");
                    }
                    else
                    {
                        // Each channel's read must write more than 30000 bytes (SETUP_TIMEOUT
                        // serves as that count). Channel 2 is read only if channel 1 passes.
                        if (CollectDSAcq(1) > SETUP_TIMEOUT)
                        {
                            if (CollectDSAcq(2) > SETUP_TIMEOUT)
                            {
                                retVal = this.DS_PASS_ACQ;
                                Debug.WriteLine("Acquisition Complete");
                            }
                            else
                            {
                                retVal = this.DS_FAIL_ACQ;
                                Debug.WriteLine("CH2 Acquisition Failed");
                            }
                        }
                        else
                        {
                            retVal = this.DS_FAIL_ACQ;
                            Debug.WriteLine("CH1 Acquisition Failed");
                        }
                    }
                }
                else
                {
                    Debug.WriteLine("Scope acquisition failed!");
                    retVal = this.DS_FAIL_ACQ;
                }
            }
            else
                Debug.WriteLine("Initialize Responder topo failed!");

            // The topology is reset on every path, including failures, so the next test starts
            // from a connected bus.
            this.ResetSsibTopology();

            return (retVal);
        }

        private void ResetSsibTopology()
        {
            this.qSQT.qpSQT.SSIBCtrl.BusReset(true);
            System.Threading.Thread.Sleep(2000);
            this.qSQT.qpSQT.SSIBCtrl.Connect_SSIB();
            System.Threading.Thread.Sleep(2000);
            this.qSQT.qpSQT.SSIBCtrl.ResumePkt(0x3F);
        }
        /// <summary>Execute Two back to back BusReset(true) commands.
        ///  System reset - Needed to reset the UBs.
        /// </summary>
        public void InitUBStackGapCount()
        {
            this.qSQT.qpSQT.SSIBCtrl.BusReset(true);
            System.Threading.Thread.Sleep(2500);
            this.qSQT.qpSQT.SSIBCtrl.BusReset(true);
            System.Threading.Thread.Sleep(2500);
        }
        /// <summary>
        /// Acquires a waveform over a range of data points and writes waveform footer to one column of digital storage worksheet.
        /// </summary>
        /// <param name="chNum">Scope channel number to capture sample from</param>
        private int CollectDSAcq(int chNum)
        {
            int retVal = 0;

            this.qSQT.viChannel.Timeout(TENSEC_TIMEOUT);

            // set the data capture range
            this.qSQT.repTx.poke(1, ScopeModel, "Data_Start");
            // The capture always covers samples 1 to 60000. Channel n writes to column n from row
            // 100 onward.
            this.qSQT.repTx.poke(DS_DATA_SAMPLES, ScopeModel, "Data_Stop");

            // set channel number and get its waveform
            this.qSQT.repTx.poke(chNum, ScopeModel, "Channel");
            this.ExecuteCmdList("SetData");
            Debug.WriteLine(String.Format("collecting: start sample:00001, stop sample:" + Convert.ToString(DS_DATA_SAMPLES) + " CH:{0}", chNum));

            this.GetDSWaveFormInfo(chNum);
            Thread.Sleep(1000);
            Debug.WriteLine(this.qSQT.repTx.peekString(ScopeModel, "GetData"));
            Thread.Sleep(1000);

            // save scope waveform data to excel sheet
            int row = 100;
            Debug.WriteLine(String.Format("writing channel {0} data col {1} row {2}", chNum, chNum, row));
            retVal = this.qSQT.viChannel.ExecpokeByNumbers(this.qSQT.repTx.peekString(ScopeModel, "GetData"), this.qSQT.repTx, DataSheetName(), row, chNum);
            this.qSQT.viChannel.Timeout(NORMAL_TIMEOUT);

            return (retVal);
        }
        /// <summary>
        /// Supplimental routine to get the scope waveform footer.  This callback routine is specific to different specific model of oscilloscope.
        /// </summary>
        private void GetDSWaveFormInfo(int chNum)
        {
            int col = 1;
            bool bLecroy = ScopeModel.Contains(LECROY_SCOPE);

            //get required scope waveform parameters
            Debug.WriteLine(String.Format("collecting channel {0} config info", chNum));
            // Channel 1 goes to column A, and any other channel goes to column B. This matches the
            // ch letter used in the LeCroy corrections below.
            col = chNum == 1 ? 1 : 2;

            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(ScopeModel, "xincr")).TrimEnd((char[])null),
                DataSheetName(), 2, col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(ScopeModel, "xunit")).TrimEnd((char[])null),
                DataSheetName(), 3, col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(ScopeModel, "ymult")).TrimEnd((char[])null),
                DataSheetName(), 4, col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.repTx.peekString(ScopeModel, "yoff"),
                DataSheetName(), 5, col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(ScopeModel, "yunit")).TrimEnd((char[])null),
                DataSheetName(), 6, col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(ScopeModel, "yzero")).TrimEnd((char[])null),
                DataSheetName(), 7, col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(ScopeModel, "xzero")).TrimEnd((char[])null),
                DataSheetName(), 8, col);

            // LECROY units seem scaled 10**15 too large
            if (bLecroy)
            {
                string str;
                // remove unit string from xincr ("S" is retrieved from scope)
                string ch = (chNum == 1 ? "A" : "B");
                str = this.qSQT.repTx.peekString(DataSheetName(), ch + "2");
                // Remove(1, 2) drops characters 1 and 2 and keeps character 0 and everything after
                // the third. A cell shorter than three characters throws an exception.
                str = str.Remove(1, 2);
                this.qSQT.repTx.poke(str, DataSheetName(), ch + "2");

                // remove unit string from xunit ("S" is retrieved from scope)
                str = this.qSQT.repTx.peekString(DataSheetName(), ch + "3");
                str = str.Remove(1, 2);
                this.qSQT.repTx.poke(str, DataSheetName(), ch + "3");

                // adjust for scaling error
                int val = Convert.ToInt32(this.qSQT.repTx.peek(DataSheetName(), ch + "4"));
                // This is integer division, so a ymult of 100 becomes 3. Values that are not whole
                // numbers fail in Convert.ToInt32.
                val /= 32;
                this.qSQT.repTx.poke(val, DataSheetName(), ch + "4");

                // remove unit string from yunit ("e-3" is retrieved from scope)
                str = this.qSQT.repTx.peekString(DataSheetName(), ch + "6");
                str = str.Remove(1, 2);
                this.qSQT.repTx.poke(str, DataSheetName(), ch + "6");

                // remove unit string from yzero ("e-6" is retrieved from scope)
                str = this.qSQT.repTx.peekString(DataSheetName(), ch + "7");
                str = str.Remove(1, 2);
                this.qSQT.repTx.poke(str, DataSheetName(), ch + "7");

                // remove unit string from xzero ("S" is retrieved from scope)
                str = this.qSQT.repTx.peekString(DataSheetName(), ch + "8");
                str = str.Remove(1, 2);
                this.qSQT.repTx.poke(str, DataSheetName(), ch + "8");
            }
        }
        /// <summary>
        /// Pass required flags, timing registers and resource control to SIB topology controller for setup of B-speed topology
        /// </summary>
        /// <returns>
        /// <value>true if single port test board.</value>
        /// <value>false if standard test board.</value>
        /// </returns>
        private bool InitializeResponder(bool singlePort)
        {
            byte b = 0;

            // set correct topology
            this.qSQT.qpSQT.SSIBCtrl.SpeedCode = (VPSILib.VpLIB.SSIBInterface.SPEED_CODE)TSpeed;
            if (this.qSQT.qpSQT.SSIBCtrl.SetTopo(out b))
            {
                this.qSQT.qpSQT.SSIBCtrl.WBRpattern();

                // set TpBias for aux interface tx termination
                this.qSQT.qpSQT.SSIBCtrl.Set_TpBias();
                this.qSQT.qpSQT.SSIBCtrl.Set_TpBias();
                this.qSQT.qpSQT.SSIBCtrl.Flag_SSIB();
                return true;
            }
            else	// topology failed
                return false;
        }
        /// <summary>
        /// Wrapper for Differential calibration test routine.  Includes <see cref="SetupScope">scope setup</see>, <see cref="CreateSheet">reporting sheet</see>, <see cref="LabelSheet">labels</see> and <see cref="SetUpScopeSheet">calculation setup</see>
        /// </summary>
        /// <param name="tstMsg">Label of <see cref="MainForm">SQT</see>control to update with current measurement status</param>
        /// <returns></returns>
        public bool DiffTest(Label tstMsg)
        {
            int AcqPoints = this.GetSampleSize(false);

            if (!visaDebug)
            {
                this.CurrentSetup = "NONE";         //force reset so we always use correct waveform footer
                this.SetupScope("Differential");        //make sure we are reported for proper measurement type

                //write out the header information, create a worksheet instance and tell all the data cells where they reside for the peeks and pokes
                if (this.CreateSheet(false))
                {
                    this.LabelSheet(false);
                    this.SetUpScopeSheet(true);
                    //Spin down the scope until trigger.
                    SetAcqusitionSampleRate();
                }
            }
            else
            {
                Debug.WriteLine("visaDebug enabled: SetupScope('Differential')");
                Debug.WriteLine("visaDebug enabled: CreateSheet()");
                Debug.WriteLine("visaDebug enabled: LabelSheet()");
            }

            Debug.WriteLine(string.Format("Connect Diff probe to test fixture: Probe Ch{0} to TP1 and Aux Trigger to TP3 for trigger", this.Diff1));
            if (this.TrainingTrigger(false))
            {
                tstMsg.Text = "Downloading stream data...";
                tstMsg.Refresh();

                if (visaDebug)
                {
                    Thread.Sleep(1000);
                    return true;
                }
                else
                {
                    if (this.qSQT.repTx.peekString(this.DataSheetName(), "BF50") != "")	// Data is there
                    {
                        Debug.WriteLine("Overwriting existing DiffTest data.");
                    }

                    //give scope time to make last bit error count measurement
                    Thread.Sleep(1000);
                    /* D->
                        * CHn + to TP1+ (output driver 1M Bit pattern +2cm 1M Bit cycles +2cm)
                        * CHn + to TP1+ (output driver Vh-Vl Bit pattern (WBR))
                        * CHn + to TP1+ (DS Bit pattern)
                        * */
                    if (!m_bXLsmSupport)
                    {
                        // The sample numbers in these log lines are fixed text. They match the
                        // collect ranges only while AcqPoints is 24000.
                        Debug.WriteLine("collecting 1/3: start sample:00001, stop sample:24000, col:58");
                        // n is the lower of the channel numbers 
                        this.collect(Diff1, 1, AcqPoints, 0x3A);

                        Debug.WriteLine("collecting 2/3: start sample:24001, stop sample:48000, col:59");
                        // In the non-xlsm case AcqPoints is 24000, so the three calls cover
                        // samples 1-24000, 24001-48000 and 48001-72000. The start values are fixed
                        // and the stop values are multiples, so a different AcqPoints would
                        // misalign the blocks.
                        this.collect(Diff1, 24001, AcqPoints * 2, 0x3B);

                        Debug.WriteLine("collecting 3/3: start sample:48001, stop sample:72000, col:60");
                        this.collect(Diff1, 48001, AcqPoints * 3, 0x3C);
                    }
                    else
                    {
                        Debug.WriteLine("collecting: start sample:00001, stop sample:" + Convert.ToString(AcqPoints) + ", col:58");
                        // n is the lower of the channel numbers 
                        this.collect(Diff1, 1, AcqPoints, 0x3A);
                    }

                    Debug.WriteLine("Complete");

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Acquires value of scope picket fence sample size <E>acquisition time)</E> from selected scope.  
        /// </summary>
        /// <returns>
        /// <value>integer value of sample size from workbook.</value>
        /// </returns>
        private int GetSampleSize(bool SEtest)
        {
            // These defaults are used only when the workbook has no xlsm support. In that case
            // m_IStartRowOffset is left unchanged, and collect reads its row from the "dataOfset"
            // cell instead.
            int AcqPoints = SEtest ? 8000 : 24000;
            if (!m_bXLsmSupport)
            {
                // Without deep memory the buffer is sized for every block read: two 8000-sample
                // blocks for single-ended and three 24000-sample blocks for differential, plus the
                // 16-byte footer. For example, 3 * 24000 + 16 = 72016.
                int numPt = SEtest ? AcqPoints * 2 : AcqPoints * 3;
                qSQT.viChannel.MaxAcqByteArray = numPt + ACQ_FTR_SIZE;
                return AcqPoints;
            }
            else             // model has xlsm deep memory option
            {
                //set unique data offset needed by scope command
                switch (TSpeed)
                {
                    case 0:   // Data Transfer size @ 65535
                        AcqPoints = SEtest ? 128000 : 576000;
                        m_IStartRowOffset = 8;
                        break;
                    case 1:    // Data Transfer size @ 65535
                        AcqPoints = SEtest ? 64000 : 288000;
                        m_IStartRowOffset = SEtest ? 7 : 8;
                        break;
                    case 2:    // Data Transfer size @ 65535
                        AcqPoints = SEtest ? 32000 : 144000;
                        m_IStartRowOffset = SEtest ? 7 : 8;
                        break;
                    case 3:    // Data Transfer size @ 65535
                        AcqPoints = SEtest ? 16000 : 72000;
                        m_IStartRowOffset = 7;
                        break;
                    case 4:     // Data Transfer size @ 65535
                        AcqPoints = SEtest ? 8000 : 36000;
                        m_IStartRowOffset = SEtest ? 6 : 7;
                        break;
                    case 5:     // Data Transfer size @ 65535
                        AcqPoints = SEtest ? 4000 : 18000;
                        m_IStartRowOffset = SEtest ? 6 : 7;
                        break;
                }
                // The transfer buffer holds the samples plus the leading offset rows plus the
                // footer. For example, S400 differential gives 144000 + 8 + 16 = 144024.
                qSQT.viChannel.MaxAcqByteArray = AcqPoints + m_IStartRowOffset + ACQ_FTR_SIZE;
                // The offset is turned into a worksheet row counted back from row 50, so it only
                // means a row after this line. For S400 differential it is 50 - 8 = 42, and
                // collect writes the data there when xlsm support is on.
                m_IStartRowOffset = ACQ_SAVE_ROW_LOC - m_IStartRowOffset;
                return AcqPoints;
            }
        }
        /// <summary>
        /// Acquires and sets value of scope picket fence sample size and sample rate from selected <E>Excel workbook</E>.  
        /// </summary>
        public void SetAcqusitionSampleRate()
        {
            // Write TEst Freq to Model Worksheet
            this.ExecuteCmdList((string)this.samplSXXX);
        }
        /// <summary>
        /// Configure the excel digitizing waveform report worksheet to pass data to the calculation worksheet. 
        /// </summary>
        /// <param name="diffTest">
        /// <value>true if acquisings is from a differential type measurement.</value>
        /// <value>false if acquiring SE measurement.</value>
        /// </param>
        private void SetUpScopeSheet(bool diffTest)
        {
            string headerName = diffTest ? "hdr1diff" : "hdr1se";
            object headerValue = qSQT.repTx.peek(ScopeModel, headerName);
            //set tail and head header values
            qSQT.repTx.poke(headerValue, ScopeModel, m_bXLsmSupport ? "_hdr1" : "hdr1");
        }
        
        /// <summary>
        /// take all channel measurements at once; this is the heart of the test
        /// single==true (Diff == false)
        /// </summary>
        /// <param name="bIsDSmode">
        /// Flag to control tone and clear trigger code for <see cref="DSTest">Digital Storage</see> acquisitions.
        /// <seealso cref="ClearTrigger"/>
        /// </param>
        /// <returns>
        /// <value>true if scope training trigger acquisition completes.</value>
        /// <value>false if scope training acquisition fail to occur.</value>
        /// </returns>
        private bool TrainingTrigger(bool bIsDSmode)
        {
            string strEvents = "0";

            if (!visaDebug)
            {
                // In DS mode any stale trigger state is read out first, so the acquisition count
                // reflects only this capture.
                if (bIsDSmode)      // image from DS test routine
                    this.ClearTrigger();
                this.ExecuteCmdList("arm");
            }

            if (!bIsDSmode)
            {
                if (visaDebug != true)
                {
                    strEvents = this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(ScopeModel, "triggered"));
                    //start TONING in about 3 cm
                    Thread.Sleep(2000);
                }
                // The tone is started twice: once after arming plus 2 seconds, and again after the
                // 6-second trigger check. The result is taken from the second query.
                this.goTone();

                if (visaDebug)
                    strEvents = "Triggered";
                else
                {
                    Thread.Sleep(6000);

                    // here a test for failure to trigger, maybe loop goTone
                    strEvents = this.qSQT.viChannel.Exec(Convert.ToString(this.qSQT.repTx.peek(ScopeModel, "triggered")))?.TrimEnd();
                }
                this.goTone();
            }
            else
            {
                this.qSQT.qpSQT.SSIBCtrl.RBRpattern();
                if (!visaDebug)
                {
                    //give the addressable sits a little time to compute speed and start responding
                    Thread.Sleep(2000);
                    if (ScopeGetAcqCount())
                        strEvents = "Triggered";
                }
                else
                    strEvents = "Triggered";
            }

            //give the scope some time to decide if it triggered.  Make another loop out of this part and it can't trigger then go again.
            if (!visaDebug) this.ExecuteCmdList("stop");

            //decide here whether or not to gather data if the scope did not trigger
            if (strEvents == "0")
            {
                Debug.WriteLine("Scope didn't trigger, last measurement was not logged.  Measurement Aborted.");
                return (false);
            }
            Debug.WriteLine("visaDebug enabled:  Stream acquired");
            return (true);
        }

        /// <summary>
        /// "q" controls the training trigger variable.  Train one shot, train definite event, single shot non-training.
        /// </summary>
        /// <returns>
        /// <value>true if condition met.</value>
        /// <value>false otherwise.</value>
        /// </returns>
        private bool ScopeGetAcqCount()
        {
            string s1, s2 = "";

            s1 = this.qSQT.repTx.peek(ScopeModel, "Triggered").ToString();
            if (s1 != "")
            {
                if (visaDebug != true)
                {
                    if ((s2 = this.qSQT.viChannel.Exec(s1)) != null)
                    {
                        if (s2.Length > 1 && s2[s2.Length - 1].Equals('\n'))        // check for returned arguments
                            s2 = s2.Substring(0, s2.Length - 1);
                    }
                }
                else
                    return true;
            }

            // Each vendor has its own rule. Agilent needs "+1", Tektronix needs anything but "0",
            // and LeCroy always counts as triggered.
            if (ScopeModel == AGILENT_SHEET)
                return (s2 == "+1");
            else if (ScopeModel == TEKTRONIX_SHEET)
                return (s2 != "0");
            else if (ScopeModel == LECROY_SHEET)
                return (true);
            else
                return (false);
        }

        /// <summary>
        /// Clears trigger status of scope to remove stale trigger events from last capture
        /// </summary>
        private void ClearTrigger()
        {
            string CmdStr = "";
            string readBuf = "";

            CmdStr = this.qSQT.repTx.peek(ScopeModel, "Triggered").ToString();
            if (CmdStr != "")
            {
                if (!visaDebug) readBuf = this.qSQT.viChannel.Exec(CmdStr);
                Debug.WriteLine("Clear scope trigger");
            }
            else
                Debug.WriteLine("Unable to clear scope trigger");
        }

        /// <summary>
        /// toning code is now done here....
        /// </summary>
        private void goTone()
        {
            qSQT.qpSQT.SQT_StartToning(true);

            Debug.WriteLine("Toning");
        }

        /// <summary>
        /// label sheet with various test settings
        /// </summary>
        private void LabelSheet(bool bDSmode)
        {
            //update the sheet headers to report tested parameters
            if (bDSmode)
            {
                if (this.qSQT.repTx.poke(this.CurrentSpeedLabel, this.DataSheetName(), "E3"))
                    this.qSQT.repTx.poke(this.CurrentPortLabel, this.DataSheetName(), "E5");
            }
            else
            {
                if (this.qSQT.repTx.poke(this.CurrentPortLabel, this.DataSheetName(), "B2"))
                {
                    this.qSQT.repTx.poke(this.CurrentSpeedLabel, this.DataSheetName(), "B3");
                    this.qSQT.repTx.poke(this.CurrentRunLabel, this.DataSheetName(), "B4");
                    this.qSQT.repTx.poke(this.CurrentTestPosition, this.DataSheetName(), "B5");
                    if (this.m_bMilSTD)
                        this.qSQT.repTx.poke(this.m_bMilNameActive ? "MILA" : "MILP", this.DataSheetName(), "B6");
                    else
                        this.qSQT.repTx.poke(this.CurrentTestStd, this.DataSheetName(), "B6");
                    this.qSQT.repTx.poke(this.qSQT.vtgAmp, this.DataSheetName(), "B12");
                }
            }
        }

        /// <summary>
        /// MILA/MILP Label of test sheet worksheet mil_std_type
        /// </summary>
        /// <value>
        /// <list type="bullet">
        /// true - Label type A
        /// false - Apply tyoe P
        /// </list>
        /// </value>
        public bool MilSheetNameActive
        {
           set { this.m_bMilNameActive = value; }
        }

        /// <summary>Run the appropriate calculation routine based on the acquisition type.
        /// Write the calculated values to the result worksheet.
        /// </summary>
        /// <param name="bDsMode">SIT tests use true.  SPEC tests use false.</param>
        /// <returns>
        /// <list type="bullet">
        /// <item>true if calculation successful.</item>
        /// <item>false if failed or error.</item>
        /// </list>
        /// </returns>
        public bool Calculate(bool bDsMode)
        {
            bool retVal = false;
            Debug.WriteLine(string.Format("Enter SQTmodule:Calculate with visaDebug: {0}", visaDebug));
            if (!visaDebug)
            {
                if (!bDsMode)  // SIT tests
                {
                    // test for number of ticks current time is written to the results sheet
                    int cnt = 0;
                    string s = "";
                    int i = 60;
                    this.qSQT.repTx.showXlWbk();
                    this.qSQT.repTx.poke(this.DataSheetName(), "Setups", "Calculate");
                    // The workbook's Calculate step is finished once B10 contains a ':' or '.',
                    // which is a time stamp. The loop polls once a second for up to 60 seconds.
                    while (i > 0 && !retVal)
                    {
                        s = this.qSQT.repTx.peekString(this.DataSheetName(), "B10");
                        if(i == 60)
                            Debug.WriteLine(string.Format("Enter peek loop cell B10 value: " + s));
                        foreach (char c in s)
                        {
                            if (c == ':' || c == '.')
                                ++cnt;
                        }
                        retVal = cnt > 0;
                        if (!retVal)
                        {
                            Thread.Sleep(1000);
                            i--;
                        }
                    }
                    Debug.WriteLine(string.Format("Exit peek loop cell B10 value: " + s));
                    Debug.WriteLine(string.Format("Exit timeStamp indicator cnt:{0}", cnt));
                }
                else            // DSO_Cal
                {
                    retVal = this.qSQT.repTx.poke(this.DataSheetName(), "DSO_CAL", "FindData");
                    // The calculation and summary steps run only if FindData succeeded and A96 is
                    // not zero.
                    if (retVal && Convert.ToInt32(this.qSQT.repTx.peek(this.DataSheetName(), "A96")) != 0)
                    {
                        retVal = this.qSQT.repTx.poke(this.DataSheetName(), "DSO_Cal", "Calculate");

                        if (retVal)
                            retVal = this.qSQT.repTx.poke(this.DataSheetName(), "DSO_Cal", "Summary");
                    }
                    else
                        retVal = false;
                }
            }
            else
                retVal = true;

            // view results
            this.qSQT.repRx.view(true);

            return (retVal);
        }

        /// <summary>
        /// Property tx tab sheet import control returns 3000 reads and returns true if found, false if not.  50ms to 500ms
        /// </summary>
        public bool ReadyState
        {
            get { return (this.Automation_Enable); }
        }

        private bool Automation_Enable = false;

        /// <summary>
        /// Property tx tab sheet import control used when an instrument driver needs to be loaded after startup
        /// </summary>
        public bool TestTrigger
        {
            // Outside mode A this always reads false, even after a value has been set.
            get { return (this.m_SSIBmodeA ? this.qSQT.qpSQT.SSIBCtrl.TestTrigger : false); }
            set { this.qSQT.qpSQT.SSIBCtrl.TestTrigger = value; }
        }

        /// <summary>
        /// Property tx tab sheet import control used when an child instrument driver needs to be loaded after startup
        /// </summary>
        public bool TestPosition
        {
            // True means the far end, which is labelled Receive on the report.
            set { this.farEndTest = value; this.CurrentTestPosition = value ? "Receive" : "Transmit"; }
        }

        /// <summary>
        /// Property tx tab sheet import control used when an child instrument driver needs to be loaded after startup
        /// </summary>
        public bool TestStandard
        {
            set { this.m_bMilSTD = value; this.CurrentTestStd = value ? "MIL" : "STP"; }
        }

        /// <summary>
        /// Property tx tab sheet import control used when an child instrument driver needs to be loaded after startup
        /// </summary>
        public bool MilStdTest
        {
            set { this.TestStandard = value; }
        }

        /// <summary>
        /// Property tx tab sheet import control sqt load debug modeled scope
        /// </summary>
        public bool VirtualDevice
        {
            set { this.visaDebug = value; }
        }

        /// <summary>
        /// Property tx tab sheet model-A beta support
        /// </summary>
        public bool SSIBmodeA
        {
            get { return (this.m_SSIBmodeA); }
            set { this.m_SSIBmodeA = value; }
        }

        /// <summary>
        /// Property speed, S100, S200, S400.  Set up by sqt or configured by operator when not in auto = getNextSpeed == S400
        /// </summary>
        public string CurrentSpeedLabel
        {
            get
            {
                return this.m_myTestSpeed;
            }
            set
            {
                this.m_myTestSpeed = value;
            }
        }

        /// <summary>
        /// Property scope label:  Hostname, IP address, <instrument driver name and version>, usb plug and play
        /// </summary>
        public string ScopeLabel
        {
            get { return (this.ScopeName); }
        }
    }
}
