/*
 * Runs oscilloscope-based signal tests on a bus port. A VISA channel drives the scope, a
 * spreadsheet report (repTx) holds both the scope command lists and the captured data, and the
 * SSIB controller on qSQT drives the bus side. The expected order is Initialize, then
 * InitializeScope, then optionally StoreScopeSetup, then a test (CalibrateDiff, DiffTest,
 * SingleEndTest or DSTest), then Calculate. Each test loads a scope setup, creates and labels a
 * data sheet named from the port, speed and run labels, and arms the scope. It triggers the scope
 * by toning or by a bus training pattern, then copies waveform scaling values and samples into
 * that sheet. Most methods share ScopeModel (the setup sheet every command lookup uses), visaDebug
 * (skips instrument I/O), m_bXLsmSupport, m_IStartRowOffset and CurrentSetup.
 */
namespace LantaVel
{
    using NationalInstruments.VisaNS;
    using System;
    using System.Diagnostics;
    using System.Threading;
    using System.Windows.Forms;

    public class SQTmodule
    {
        /// <summary>
        /// Scope channel numbers for the differential and single-ended probes. Finish_Inst_Select
        /// reads them from the setup sheet, but only when SSIB mode A is off.
        /// </summary>
        private int Diff1;
        private int Diff2;
        /// <summary>
        /// Supplies the report (repTx), the VISA channel (viChannel), the SSIB controller and the
        /// tone control that every test goes through.
        /// </summary>
        private QPSQT qSQT;
        private int Sing1;
        private int Sing2;
        /// <summary>
        /// Speed index 0–5 set by Speed. It selects the sample counts in GetSampleSize, is cast to
        /// the controller speed code in InitializeResponder and is passed to SQT_SetToneCodes.
        /// </summary>
        private int TSpeed;
        /// <summary>
        /// Name of the setup sheet that is the first argument of every scope-command peek. Outside
        /// mode A it is the scope's identity string. In mode A it is one of the three *_SHEET
        /// constants.
        /// </summary>
        private string ScopeModel;
        private string ScopeName;
        /// <summary>
        /// Name of the scope setup last loaded. SetupScope reloads only when the requested name
        /// differs, so the tests set "NONE" first to force a reload.
        /// </summary>
        private string CurrentSetup;
        private string CurrentPortLabel;
        private string CurrentRunLabel;
        private string TrigSetting;
        /// <summary>
        /// Command-group name sent by SetAcqusitionSampleRate. It is set only by Speed.
        /// </summary>
        private string samplSXXX;
        private string CurrentTestPosition;
        private string CurrentTestStd;
        private const string VERSION = "2.0.0";
        private const int QPVERSION = 2;
        private bool Initialized = false;
        private bool visaDebug = false;
        private bool S100Capable = false;
        private bool S200Capable = false;
        /// <summary>
        /// S400 starts true and the others false. Finish_Inst_Select overwrites S100–S800 from the
        /// setup sheet, and S1600/S3200 keep these defaults in this class.
        /// </summary>
        private bool S400Capable = true;
        private bool S800Capable = false;
        private bool S1600Capable = false;
        private bool S3200Capable = false;
        /// <summary>
        /// Result codes returned by DSTest and Acquire_DS_Test.
        /// </summary>
        public int DS_PASS_ACQ = 0;
        public int DS_FAIL_TOPO = 1;
        public int DS_FAIL_ACQ = 2;
        public int DS_SHEET_FAIL = 3;
        private bool m_bMilSTD = false;
        private bool farEndTest = false;
        private bool m_bXLsmSupport = false;
        /// <summary>
        /// 16; the same value is added as a literal to MaxAcqByteArray in GetSampleSize.
        /// </summary>
        private const int ACQ_FTR_SIZE = 0x10;
        /// <summary>
        /// Set by scopeProgramFound when the directory query gets no reply. StoreScopeSetup reads
        /// it to tell "setups found" from "no reply".
        /// </summary>
        private bool m_scopeCmdErr = false;
        /// <summary>
        /// Row 50 is where sample data starts in the data sheet. The BA50/BC50/BD50/BF50 checks in
        /// the tests look at this row.
        /// </summary>
        private const int ACQ_SAVE_ROW_LOC = 50;
        /// <summary>
        /// Start row that collect uses when XLsm support is on. GetSampleSize and CalibrateDiff set
        /// it to 50 minus a header length, e.g. 50 - 8 = 42.
        /// </summary>
        private int m_IStartRowOffset = ACQ_SAVE_ROW_LOC;
        private bool m_bMilNameActive = true;
        private bool m_SSIBmodeA = false;
        private const int DS_DATA_SAMPLES = 60000;
        /// <summary>
        /// 3000, 10000 and 30000, the same values passed as literals to viChannel.Timeout for
        /// normal commands, data downloads and setup loads.
        /// </summary>
        private const int NORMAL_TIMEOUT = 0xbb8;
        private const int TENSEC_TIMEOUT = 0x2710;
        private const int SETUP_TIMEOUT = 0x7530;
        private const uint NSEC = 1000000000;
        private const string AGILENT_SHEET = "AgiSetups";
        private const string TEKTRONIX_SHEET = "TekSetups";
        private const string LECROY_SHEET = "LecSetups";
        private const string AGILENT_SCOPE = "Agilent";
        private const string TEKTRONIX_SCOPE = "TEKTRONIX";
        private const string LECROY_SCOPE = "LECROY";
        private string m_myTestSpeed;
        /// <summary>
        /// Set only by InitializeScope/Finish_Inst_Select and exposed as ReadyState. SetupScope and
        /// StoreScopeSetup do nothing useful while it is false.
        /// </summary>
        private bool Automation_Enable = false;

        public SQTmodule(QPSQT qpsqt)
        {
            this.qSQT = qpsqt;
        }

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

        public bool SSIBmodeA
        {
            get
            {
                return this.m_SSIBmodeA;
            }
            set
            {
                this.m_SSIBmodeA = value;
            }
        }

        public bool TestTrigger
        {
            get
            {
                // True only in SSIB mode A with the controller's trigger flag set. In that case
                // DSTest skips sheet creation and Acquire_DS_Test skips the download.
                return this.m_SSIBmodeA && this.qSQT.qpSQT.SSIBCtrl.TestTrigger;
            }
            set
            {
                this.qSQT.qpSQT.SSIBCtrl.TestTrigger = value;
            }
        }

        public bool TestPosition
        {
            set
            {
                // Far end (true) is labelled "Receive" and near end "Transmit". LabelSheet writes
                // the label to cell B5.
                this.farEndTest = value;
                this.CurrentTestPosition = value ? "Receive" : "Transmit";
            }
        }

        public bool MilSheetNameActive
        {
            set
            {
                this.m_bMilNameActive = value;
            }
        }

        public bool TestStandard
        {
            set
            {
                // DataSheetName and LabelSheet read the MIL flag. "STP" is written to B6 only when
                // the flag is false.
                this.m_bMilSTD = value;
                this.CurrentTestStd = value ? "MIL" : "STP";
            }
        }

        public bool MilStdTest
        {
            set
            {
                this.TestStandard = value;
            }
        }

        /// <summary>
        /// Sets visaDebug to the assigned value.
        /// </summary>
        public bool VirtualDevice
        {
            // With visaDebug set, the methods below skip VISA writes and queries and report
            // success or log instead, but many spreadsheet writes still happen.
            set
            {
                this.visaDebug = value;
            }
        }

        public bool ReadyState
        {
            get
            {
                return this.Automation_Enable;
            }
        }

        public string ScopeLabel
        {
            get
            {
                return this.ScopeName;
            }
        }


        /// <summary>
        /// Succeeds only when the plug is activated, and otherwise returns the earlier Initialized
        /// value. The default labels give the sheet name "Port0_S400_UUT". TSpeed and samplSXXX
        /// stay unset until Speed is assigned.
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
            return this.Initialized;
        }

        public bool isInitialized
        {
            get
            {
                return this.Initialized;
            }
        }

        public bool InitializeScope()
        {
            // Outside mode A the Setups sheet's ScriptVersion cell must equal VERSION exactly
            // ("2.0.0"). A mismatch closes the report and disables automation before any scope
            // traffic.
            if (false == (this.m_SSIBmodeA ? true : this.qSQT.repTx.peek("Setups", "ScriptVersion").Equals(VERSION)))
            {
                this.qSQT.repTx.closeFile("");
                this.Automation_Enable = false;
                Debug.WriteLine("Excel setup file version doesn't match SIB script version");
                Debug.WriteLine("Automation_Enable: false");
                return false;
            }
            // With visaDebug on, no scope is queried and automation is simply enabled, so
            // ScopeModel and the channel numbers stay unset.
            if (!this.visaDebug)
            {
                if (false == this.m_SSIBmodeA)
                {
                object obj2 = this.qSQT.repTx.peek("Setups", "InstrumentModel");
                string str = (obj2 != null) ? obj2.ToString() : null;
                if (str != null)
                {
                    bool flag1 = this.qSQT.viChannel.Supported(str);
                }
                }
                this.Finish_Inst_Select();
                if (this.Automation_Enable)
                {
                    // Finish_Inst_Select may leave longer timeouts behind. Once automation is on,
                    // the normal 3000 timeout is restored.
                    this.qSQT.viChannel.Timeout(0xbb8);
                }
            }
            else
            {
                this.Automation_Enable = true;
            }
            return this.Automation_Enable;
        }

        private void Finish_Inst_Select()
        {
            string instName;
            int num = -1;
            // A null reply or the "No Result returned" text skips everything below and disables
            // automation.
            instName = this.qSQT.viChannel.Exec("*IDN?");
            if ((instName != null) && (instName != "No Result returned"))
            {
                if (instName.StartsWith("*IDN "))
                {
                    instName = instName.Remove(0, 5);
                }
                // Keeps the first two comma-separated fields of the identity reply, e.g. "X,Y,Z,W"
                // gives "X,Y". A reply with no comma makes the [1] index throw.
                this.ScopeName = instName.Split(new char[] { ',' })[0] + "," + instName.Split(new char[] { ',' })[1];
                // If no worksheet is named after the full identity, the word TECHNOLOGIES is cut
                // out, e.g. "A TECHNOLOGIES,M" becomes "A ,M". The surrounding spaces are left in
                // place.
                if (!this.qSQT.repTx.isValidWorkSheetNoMsg(this.ScopeName))
                {
                    num = this.ScopeName.IndexOf("TECHNOLOGIES");
                    if (num != -1)
                    {
                        this.ScopeName = this.ScopeName.Remove(num, "TECHNOLOGIES".Length);
                    }
                }
                if (false == this.m_SSIBmodeA)
                {
                    // Outside mode A the sheet name is the identity string itself, and it is
                    // written back to Setups/InstrumentModel.
                    this.ScopeModel = this.ScopeName;
                    this.qSQT.repTx.poke(this.ScopeName, "Setups", "InstrumentModel");
                }
                else
                {
                    // These Contains checks are case-sensitive. If none matches, ScopeModel keeps
                    // its earlier value, which is null on the first call.
                    if (this.ScopeName.Contains("Agilent"))
                    {
                        this.ScopeModel = "AgiSetups";
                    }
                    else if (this.ScopeName.Contains("TEKTRONIX"))
                    {
                        this.ScopeModel = "TekSetups";
                    }
                    else if (this.ScopeName.Contains("LECROY"))
                    {
                        this.ScopeModel = "LecSetups";
                    }
                }
                Debug.WriteLine(this.ScopeModel + " found.");
                // When the setup sheet is missing, the method returns after logging and leaves
                // Automation_Enable as it was.
                if (this.qSQT.repTx.isValidWorkSheet(this.ScopeModel))
                {
                    this.m_bXLsmSupport = this.qSQT.repTx.XLsmSupport();
                    if (false == this.m_SSIBmodeA)
                    {
                        this.Diff1 = Convert.ToInt32(this.qSQT.repTx.peek(this.ScopeModel, "Diff1"));
                        this.Diff2 = Convert.ToInt32(this.qSQT.repTx.peek(this.ScopeModel, "Diff2"));
                        this.Sing1 = Convert.ToInt32(this.qSQT.repTx.peek(this.ScopeModel, "Sing1"));
                        this.Sing2 = Convert.ToInt32(this.qSQT.repTx.peek(this.ScopeModel, "Sing2"));
                        this.ExecuteCmdList("setData");
                        // The S100/S200 sample cells are read only with XLsm support. Each
                        // capability is true when its cell is non-empty.
                        if (this.m_bXLsmSupport)
                        {
                            this.S100Capable = Convert.ToString(this.qSQT.repTx.peek(this.ScopeModel, "Sample_S100")) != "";
                            this.S200Capable = Convert.ToString(this.qSQT.repTx.peek(this.ScopeModel, "Sample_S200")) != "";
                        }
                        this.S400Capable = Convert.ToString(this.qSQT.repTx.peek(this.ScopeModel, "Sample_S400")) != "";
                        this.S800Capable = Convert.ToString(this.qSQT.repTx.peek(this.ScopeModel, "Sample_S800")) != "";
                    }
                    else
                    {
                        // Mode A reads no channel numbers. It only sends the hdrOff and stop
                        // command groups.
                        this.ExecuteCmdList("hdrOff");
                        this.ExecuteCmdList("stop");
                    }
                    this.Automation_Enable = true;
                    Debug.WriteLine("Automation_Enable: true");
                    Debug.WriteLine("Automation Enabled");
                    return;
                }
                Debug.WriteLine("Could not find setup sheet: " + this.ScopeModel);
                return;
            }
            this.Automation_Enable = false;
            Debug.WriteLine("No scope found.");
        }

        /// <summary>
        /// Sleeps 1000 ms per pass, so loop 8 waits about 8 s. The result is true while deltaT, a
        /// budget of 30 busy queries across all passes, stays above zero.
        /// </summary>
        private bool ScopeCmdWait(int loop)
        {
            string resp = "no";
            int deltaT = 30;
            int i = loop;
            while (i > 0)
            {
                Thread.Sleep(0x3e8);
                if ("TekSetups" == this.ScopeModel)
                {
                    while ((resp == ":BUSY 1" || resp == "1") && deltaT > 0)
                    {
                        resp = this.qSQT.viChannel.Exec("busy?");
                        deltaT--;
                    }
                }
                i--;
            }
            return (deltaT > 0);
        }



        public bool S100_Capable
        {
            get
            {
                return this.S100Capable;
            }
        }

        public bool S200_Capable
        {
            get
            {
                return this.S200Capable;
            }
        }

        public bool S400_Capable
        {
            get
            {
                return this.S400Capable;
            }
        }

        public bool S800_Capable
        {
            get
            {
                return this.S800Capable;
            }
        }

        public bool S1600_Capable
        {
            get
            {
                return this.S1600Capable;
            }
        }

        public bool S3200_Capable
        {
            get
            {
                return this.S3200Capable;
            }
        }

        /// <summary>
        /// Sends one scope command group. It finds the cell named CmdGroup on the setup sheet and
        /// writes that cell's text to the scope. It then moves down the same column, sending each
        /// cell, until it reaches an empty one. Any exception, such as a missing cell name, shows a
        /// message box with the row and column reached and is not passed on. Row and column are 0
        /// if the lookup itself failed.
        /// </summary>
        private void ExecuteCmdList(string CmdGroup)
        {
            string peekResult = "";
            int Row = 0;
            int column = 0;
            try
            {
                peekResult = this.qSQT.repTx.peek(this.ScopeModel, CmdGroup).ToString();
                Row = this.qSQT.repTx.rowNumberIs(this.ScopeModel, CmdGroup);
                column = this.qSQT.repTx.colNumberIs(this.ScopeModel, CmdGroup);
                while (peekResult != "")
                {
                    // In visaDebug the column is still walked, but nothing is sent.
                    if (!this.visaDebug)
                    {
                        this.qSQT.viChannel.Write(peekResult);
                    }
                    Row++;
                    peekResult = this.qSQT.repTx.peekByNumber(this.ScopeModel, Row, column);
                }
            }
            catch (Exception eEC)
            {
                MessageBox.Show("Row: " + Row.ToString() + " Col: " + column.ToString() + eEC.Message, "Error ExecuteCmdList: " + CmdGroup);
            }
        }

        /// <summary>
        /// Writes the data-sheet name into the CreateSheet cell of DSO_Cal (DS mode) or Setups and
        /// returns the poke result. DSTest returns DS_SHEET_FAIL when this is false.
        /// </summary>
        private bool CreateSheet(bool bDSmode)
        {
            if (bDSmode)
            {
                return this.qSQT.repTx.poke((object)this.DataSheetName(), "DSO_Cal", "CreateSheet");
            }
            return this.qSQT.repTx.poke((object)this.DataSheetName(), "Setups", "CreateSheet");
        }

        /// <summary>
        /// Name of the sheet that receives every label and capture. For example, port 1, speed 3,
        /// run "UUT" gives "Port1_S800_UUT", and MIL mode with the name active appends "MILA".
        /// Changing the labels mid-test redirects all later writes.
        /// </summary>
        private string DataSheetName()
        {
            string retVal = this.CurrentPortLabel + "_" + this.CurrentSpeedLabel + "_" + this.CurrentRunLabel;
            if (this.m_bMilSTD)
            {
                retVal += this.m_bMilNameActive ? "MILA" : "MILP";
            }
            return retVal;
        }

        public string RunLabel
        {
            get
            {
                return this.CurrentRunLabel;
            }
            set
            {
                this.CurrentRunLabel = value;
            }
        }

        public int Port
        {
            set
            {
                // E.g. value 2 gives "Port2".
                this.CurrentPortLabel = $"Port{value}";
            }
        }

        public int Speed
        {
            set
            {
                this.TSpeed = value;
                // Values outside 0–5 store TSpeed but leave the speed label and sample command
                // group unchanged.
                switch (value)
                {
                    case 0:
                        this.CurrentSpeedLabel = "S100";
                        this.samplSXXX = "sample_S100";
                        break;

                    case 1:
                        this.CurrentSpeedLabel = "S200";
                        this.samplSXXX = "sample_S200";
                        break;

                    case 2:
                        this.CurrentSpeedLabel = "S400";
                        this.samplSXXX = "sample_S400";
                        break;

                    case 3:
                        this.CurrentSpeedLabel = "S800";
                        this.samplSXXX = "sample_S800";
                        break;

                    case 4:
                        this.CurrentSpeedLabel = "S1600";
                        this.samplSXXX = "sample_S1600";
                        break;

                    case 5:
                        this.CurrentSpeedLabel = "S3200";
                        this.samplSXXX = "sample_S3200";
                        break;
                }
            }
        }

        public void SetToneRegisters(int TBeforeSpeed, int TSpeedNoAck, int TSpeedAck, int TrigOffset, int trigDelay)
        {
            Debug.WriteLine("Setting SIB Tone Registers");
            // Passes the TSpeed stored by Speed, so Speed must be set before this call.
            this.qSQT.qpSQT.SQT_SetToneCodes(TBeforeSpeed, TSpeedNoAck, TSpeedAck, this.TSpeed, TrigOffset, trigDelay);
        }

        public void StartTone()
        {
            this.goTone();
        }

        public bool CalibrateSingle()
        {
            return false;
        }

        public bool CalibrateDiff()
        {
            if (!this.Initialized)
            {
                return false;
            }
            // Loads the "Differential" setup, which sends the "loadDifferential" command group
            // outside mode A.
            if (!this.visaDebug)
            {
                this.SetupScope("Differential");
            }
            else
            {
                Debug.WriteLine("visaDebug enabled: SetupScope('Differential')");
            }
            // The sheet is created even in visaDebug, and the existing-data check below only logs
            // before the data is overwritten.
            this.CreateSheet(false);
            Debug.WriteLine("Connect Diff Probe to test fixture: Probe CH(n) to (GND of current port).");
            if (this.qSQT.repTx.peekString(this.DataSheetName(), "BC50") != "")
            {
                Debug.WriteLine("Overwriting existing DiffCal data");
            }
            this.ExecuteCmdList("forceTrigger");
            // Waits 2 s after forcing a trigger so that the acquisition finishes before the stop.
            Thread.Sleep(0x7d0);
            this.ExecuteCmdList("stop");
            Debug.WriteLine("capturing baseline");
            if (!this.visaDebug)
            {
                if (this.m_bXLsmSupport)
                {
                    // XLsm captures use a 1016-byte buffer (0x3f8) and a 6-row header. Data then
                    // starts at row 50 - 6 = 44.
                    this.qSQT.viChannel.MaxAcqByteArray = 0x3f8;
                    this.m_IStartRowOffset = 6;
                    this.m_IStartRowOffset = ACQ_SAVE_ROW_LOC - this.m_IStartRowOffset;
                }
                // Captures samples 5000–5999 of the Diff1 channel into column 55, which is BC, the
                // column checked at BC50 above.
                this.collect(this.Diff1, 0x1388, 0x176f, 0x37);
                this.ExecuteCmdList("arm");
                this.ExecuteCmdList("stop");
            }
            Debug.WriteLine("Complete");
            return true;
        }

        private void SetupScope(string Test)
        {
            if (this.Automation_Enable)
            {
                // A matching CurrentSetup skips the reload and its waits of over 11 s.
                if (this.CurrentSetup != Test)
                {
                    this.ExecuteCmdList("stop");
                    Thread.Sleep(0x7d0);
                    // Loading a setup can take long, so the 30000 timeout is set for the load and
                    // the 3000 timeout is restored afterwards.
                    this.qSQT.viChannel.Timeout(0x7530);
                    if (false == this.m_SSIBmodeA)
                    {
                        this.ExecuteCmdList("load" + Test);
                    }
                    else
                    {
                        this.ExecuteCmdList("LoadScope");
                        // Mode A waits about 8 s after LoadScope on the Agilent sheet and 4 s on
                        // others before sending stop again.
                        this.ScopeCmdWait(("AgiSetups" == this.ScopeModel) ? 8 : 4);
                        this.ExecuteCmdList("stop");
                    }
                    Debug.WriteLine("Setting Scope Setup: " + Test);
                    Thread.Sleep(0x1388);
                    this.ExecuteCmdList("stop");
                    this.qSQT.viChannel.Timeout(0xbb8);
                    Thread.Sleep(0xfa0);
                    // Recorded only after a full load, so a later call with the same name does
                    // nothing.
                    this.CurrentSetup = Test;
                }
            }
            else
            {
                Debug.WriteLine("SetupScope: Automation_Enable = false");
            }
        }

        private void collect(int chan, int startSamp, int stopSamp, int col)
        {
            Debug.WriteLine($"collecting channel {chan} config");
            // Uses a 10000 timeout for the whole capture and restores 3000 at the end.
            this.qSQT.viChannel.Timeout(0x2710);
            // Channel and sample range are written to the setup sheet before setChannel is sent.
            this.qSQT.repTx.poke(chan, this.ScopeModel, "curChannel");
            this.qSQT.repTx.poke(startSamp, this.ScopeModel, "startSamp");
            this.qSQT.repTx.poke(stopSamp, this.ScopeModel, "stopSamp");
            Thread.Sleep(0x3e8);
            this.ExecuteCmdList("setChannel");
            // Rows 2–8 of column col get the scale values: xincr, xunit, ymult, yoff, yunit, yzero
            // and xzero. Row 5 copies the sheet's yoff text itself and not a scope reply. TrimEnd
            // with an empty array trims trailing whitespace.
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(this.ScopeModel, "xincr")).TrimEnd(new char[0]), this.DataSheetName(), 2, col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(this.ScopeModel, "xunit")).TrimEnd(new char[0]), this.DataSheetName(), 3, col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(this.ScopeModel, "ymult")).TrimEnd(new char[0]), this.DataSheetName(), 4, col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.repTx.peekString(this.ScopeModel, "yoff"), this.DataSheetName(), 5, col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(this.ScopeModel, "yunit")).TrimEnd(new char[0]), this.DataSheetName(), 6, col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(this.ScopeModel, "yzero")).TrimEnd(new char[0]), this.DataSheetName(), 7, col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(this.ScopeModel, "xzero")).TrimEnd(new char[0]), this.DataSheetName(), 8, col);
            Debug.WriteLine($"collecting channel {chan} data  {startSamp} to {stopSamp}");
            Debug.WriteLine(this.qSQT.repTx.peekString(this.ScopeModel, "getData"));
            Thread.Sleep(0x3e8);
            // Despite its name, col_num is the start row for the samples. With XLsm it comes from
            // m_IStartRowOffset, e.g. 42; otherwise it comes from the dataOfset cell.
            int col_num = this.m_bXLsmSupport ? this.m_IStartRowOffset : Convert.ToInt32(qSQT.repTx.peek(ScopeModel, "dataOfset"));
            Debug.WriteLine(col_num.ToString());
            Debug.WriteLine($"writing channel {chan} data {col_num}");
            String Index = col.ToString() + col_num.ToString();
            // Sends the getData command and writes the returned samples down column col from row
            // col_num. The logged value is the count that ExecpokeByNumbers returns.
            Debug.WriteLine($"bytes written: {this.qSQT.viChannel.ExecpokeByNumbers(this.qSQT.repTx.peekString(this.ScopeModel, "getData"), this.qSQT.repTx, this.DataSheetName(), col_num, col)}");
            this.qSQT.viChannel.Timeout(0xbb8);
        }

        /// <summary>
        /// Copies every element but the last, since GetUpperBound(0) is Length - 1 for a zero-based
        /// array; a 5-byte input gives its first 4 bytes.
        /// </summary>
        private byte[] RemoveNLValue(Array myArr)
        {
            byte[] result = new byte[myArr.GetUpperBound(0)];
            Array.Copy(myArr, result, myArr.GetUpperBound(0));
            return result;
        }

        private static void PrintValues(byte[] myArr)
        {
            // Prints one debug line per byte.
            Debug.WriteLine("Print out array: ");
            foreach (byte b in myArr)
                Debug.WriteLine($"\t{b}");
        }

        public bool scopeProgramFound()
        {
            string cmdString = this.qSQT.repTx.peekString(this.ScopeModel, "GetDirList");
            Debug.WriteLine($"command: {cmdString}");
            string AvailableProgList = this.qSQT.viChannel.Exec(cmdString);
            if (AvailableProgList != null)
            {
                this.m_scopeCmdErr = false;
                Debug.WriteLine($"Response: {AvailableProgList}");
                // Both program names must appear in the upper-cased listing. Because the test is
                // IndexOf > 0, a name at position 0 does not count.
                return AvailableProgList.ToUpper().IndexOf("1394BDIFFERENTIAL") > 0 && AvailableProgList.ToUpper().IndexOf("1394BSINGLE") > 0;
            }
            // A null reply sets m_scopeCmdErr and returns true. StoreScopeSetup then sees the flag
            // and reports failure instead of treating the setups as present. A later reply clears
            // the flag.
            this.m_scopeCmdErr = true;
            return this.m_scopeCmdErr;
        }

        public bool StoreScopeSetup()
        {
            if (this.Automation_Enable)
            {
                // A scope that lacks either setup gets both programmed, Differential first and
                // Single second.
                if (!this.scopeProgramFound())
                {
                    Debug.WriteLine("Programming setups to scope");
                    this.Setup("Differential");
                    this.Setup("Single");
                    Debug.WriteLine("Download is complete.  You may begin automated testing.");
                }
                else if (!this.m_scopeCmdErr)
                {
                    Debug.WriteLine("Setups found on scope, upload not required.");
                }
                else
                {
                    // A null directory reply makes scopeProgramFound return true with
                    // m_scopeCmdErr set, which ends here as failure.
                    return false;
                }
                return true;
            }
            Debug.WriteLine("StoreScopeSetup: Automation must be turned ON first");
            return false;
        }

        private void Setup(string setup)
        {
            // Cleared first so that a failed upload does not leave a stale setup name for
            // SetupScope.
            this.CurrentSetup = "";
            int num = Convert.ToInt32(this.qSQT.repTx.peek(this.ScopeModel, setup + "Count"));
            int num2 = 1;
            Debug.WriteLine($"Setting up instrument with Setup: {setup}...");
            this.qSQT.viChannel.Timeout(0x7530);
            Thread.Sleep(0x3e8);
            // The first command sent is the setup-named cell itself. The following commands come
            // from the rows below the query1 row, in the setup cell's column.
            string command = this.qSQT.repTx.peekString(this.ScopeModel, setup);
            int row = this.qSQT.repTx.rowNumberIs(this.ScopeModel, "query1");
            int column = this.qSQT.repTx.colNumberIs(this.ScopeModel, setup);
            Debug.WriteLine($"SIT.Setup: Call to qSQT.viChannel.Setup with row:{row} col:{column}");
            Debug.WriteLine(command);
            // Unlike ExecuteCmdList, this loop skips empty cells and scans up to row 149, so blank
            // gaps in the column don't end the upload.
            while (row < 150)
            {
                if (((command != null) && (command != "")))
                {
                    Debug.WriteLine("SIT.Setup call to qSQT.viChannel.Setup(" + command + ")");
                    this.qSQT.viChannel.Setup(command);
                    num2++;
                }
                row++;
                command = this.qSQT.repTx.peekByNumber(this.ScopeModel, row, column);
            }
            this.qSQT.viChannel.Timeout(0xbb8);
            // After StoreScopeSetup runs Setup("Single") last, CurrentSetup is "Single".
            this.CurrentSetup = setup;
            Debug.WriteLine($"{setup} setup complete.");
        }

        public bool SingleEndTest(Label tstMsg, bool testSE2)
        {
            bool retVal = false;
            if (!this.visaDebug)
            {
                // Forces SetupScope to reload the Single setup even if it was loaded earlier.
                this.CurrentSetup = "NONE";
                this.SetupScope("Single");
                // Only the SE-1 run creates and labels the sheet. SE-2 writes into the same sheet
                // name, so it relies on SE-1 having created it.
                if (!testSE2 && this.CreateSheet(false))
                {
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
                retVal = this.Acquire_SE2_Test(tstMsg);
            }
            else
            {
                retVal = this.Acquire_SE1_Test(tstMsg);
            }
            return retVal;
        }

        private bool Acquire_SE1_Test(Label tstMsg)
        {
            // Also sizes the VISA buffer and, with XLsm support, sets m_IStartRowOffset used by
            // collect.
            int maxSize = this.GetSampleSize(true);
            Debug.WriteLine($"SE-1 test: CH(n)-> Tp1+ Tp2+, CH(n+1)-> Tp1- Tp2-", this.Sing1);
            if (!this.visaDebug)
            {
                this.qSQT.repTx.poke(this.qSQT.repTx.peek(this.ScopeModel, "hdr1se"), this.ScopeModel, this.m_bXLsmSupport ? "_hdr1" : "hdr1");
                this.qSQT.repTx.poke(this.qSQT.repTx.peek(this.ScopeModel, "yOff"), this.DataSheetName(), "DO9");
                this.qSQT.repTx.poke(this.qSQT.repTx.peek(this.ScopeModel, "yOff"), this.DataSheetName(), "DP9");
            }
            // The first trigger captures a stream so SetOffset can measure the common-mode level
            // and apply it. The second trigger captures with that offset. If the second trigger
            // fails, the noOffset command group is sent.
            if (this.TrainingTrigger(false))
            {
                if (!this.visaDebug)
                {
                    object b = this.SetOffset();
                    // The measured common-mode value is recorded in cell B19 of the data sheet.
                    this.qSQT.repTx.poke(b, this.DataSheetName(), "B19");
                }
                if (this.TrainingTrigger(false))
                {
                    tstMsg.Text = "Downloading stream data...";
                    tstMsg.Refresh();
                    if (this.visaDebug)
                    {
                        Thread.Sleep(0x3e8);
                        return true;
                    }
                    if (this.qSQT.repTx.peekString(this.DataSheetName(), "BA50") != "")
                    {
                        Debug.WriteLine("Overwriting existing SingTest data.");
                    }
                    Thread.Sleep(0x7d0);
                    Debug.WriteLine("Collecting Single Ended Channel col:BA");
                    // SE-1 puts Sing1 in column 53 (BA) and Sing2 in column 54 (BB), samples 1 to
                    // maxSize, starting at the row checked by BA50.
                    this.collect(this.Sing1, 1, maxSize, 0x35);
                    Debug.WriteLine("Collecting Single Ended Channel col:BB");
                    this.collect(this.Sing2, 1, maxSize, 0x36);
                    Debug.WriteLine("Complete");
                    return true;
                }
                this.ExecuteCmdList("noOffset");
            }
            return false;
        }

        private bool Acquire_SE2_Test(Label tstMsg)
        {
            int maxSize = this.GetSampleSize(true);
            Debug.WriteLine($"SE-2 test: CH(n)-> Tp1- Tp2-, CH(n+1)-> Tp1+ Tp2+", this.Sing2);
            if (!this.visaDebug)
            {
                this.qSQT.repTx.poke(this.qSQT.repTx.peek(this.ScopeModel, "hdr1se"), this.ScopeModel, this.m_bXLsmSupport ? "_hdr1" : "hdr1");
                // SE-2 writes yOff to DQ9/DR9 instead of SE-1's DO9/DP9, so both runs' offsets
                // stay on the sheet.
                this.qSQT.repTx.poke(this.qSQT.repTx.peek(this.ScopeModel, "yOff"), this.DataSheetName(), "DQ9");
                this.qSQT.repTx.poke(this.qSQT.repTx.peek(this.ScopeModel, "yOff"), this.DataSheetName(), "DR9");
            }
            if (this.TrainingTrigger(false))
            {
                if (!this.visaDebug)
                {
                    object b = this.SetOffset();
                    this.qSQT.repTx.poke(b, this.DataSheetName(), "B19");
                }
                if (this.TrainingTrigger(false))
                {
                    tstMsg.Text = "Downloading stream data...";
                    tstMsg.Refresh();
                    if (this.visaDebug)
                    {
                        Thread.Sleep(0x7d0);
                        return true;
                    }
                    if (this.qSQT.repTx.peekString(this.DataSheetName(), "BD50") != "")
                    {
                        Debug.WriteLine("Overwriting existing SingTest data.");
                    }
                    Thread.Sleep(0x7d0);
                    Debug.WriteLine("Collecting Single Ended Channel col:BD");
                    // SE-2 writes to columns 56 (BD) and 57 (BE), next to SE-1's BA/BB, so the two
                    // runs do not overwrite each other.
                    this.collect(this.Sing1, 1, maxSize, 0x38);
                    Debug.WriteLine("Collecting Single Ended Channel col:BE");
                    this.collect(this.Sing2, 1, maxSize, 0x39);
                    Debug.WriteLine("Complete");
                    return true;
                }
                this.ExecuteCmdList("noOffset");
            }
            return false;
        }

        private object SetOffset()
        {
            string vcmResult = this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(this.ScopeModel, "getVcm"));
            // Strips one trailing newline only when the reply has more than 2 characters. The
            // value is stored in the Vcm cell before cmOffset is sent.
            if ((vcmResult != null) && (vcmResult.Length > 2) && vcmResult[vcmResult.Length - 1].Equals('\n'))
            {
                vcmResult = vcmResult.Substring(0, vcmResult.Length - 1);
            }
            this.qSQT.repTx.poke(vcmResult, this.ScopeModel, "Vcm");
            Thread.Sleep(0x3e8);
            this.ExecuteCmdList("cmOffset");
            return vcmResult;
        }

        public int DSTest(Label tstMsg, bool singlePort)
        {
            // Forces a reload of the DS setup.
            this.CurrentSetup = "NONE";
            if (!this.visaDebug)
            {
                this.SetupScope("DS");
            }
            else
            {
                Debug.WriteLine("visaDebug enabled: SetupScope()");
            }
            // In test-trigger mode no sheet is created or labelled, matching the skipped download
            // in Acquire_DS_Test.
            if (!this.TestTrigger)
            {
                if (!this.CreateSheet(true))
                {
                    return this.DS_SHEET_FAIL;
                }
                this.LabelSheet(true);
            }
            return this.Acquire_DS_Test(tstMsg, singlePort);
        }

        public bool SinglePortUUT()
        {
            return this.qSQT.qpSQT.SSIBCtrl.SinglePortUUT();
        }

        public bool SinglePortDevice
        {
            get
            {
                return this.qSQT.qpSQT.SSIBCtrl.SinglePortDut;
            }
        }

        public int Acquire_DS_Test(Label tstMsg, bool singlePort)
        {
            // Stays DS_FAIL_TOPO only when the responder topology cannot be set.
            int resp = this.DS_FAIL_TOPO;
            if (this.InitializeResponder(singlePort))
            {
                Debug.WriteLine("Connect CH1 to TPA and CH2 to TPB");
                if (this.TrainingTrigger(true))
                {
                    if (!this.TestTrigger)
                    {
                        tstMsg.Text = "Downloading stream data...";
                    }
                    tstMsg.Refresh();
                    if (!this.visaDebug && !this.TestTrigger)
                    {
                        // Each channel requests 60000 samples, and a count of 30000 (0x7530) or
                        // less counts as failure. CH2 is collected only after CH1 passes.
                        if (this.CollectDSAcq(1) > 0x7530)
                        {
                            if (this.CollectDSAcq(2) > 0x7530)
                            {
                                resp = this.DS_PASS_ACQ;
                                Debug.WriteLine("Acquisition Complete");
                            }
                            else
                            {
                                resp = this.DS_FAIL_ACQ;
                                Debug.WriteLine("CH2 Acquisition Failed");
                            }
                        }
                        else
                        {
                            resp = this.DS_FAIL_ACQ;
                            Debug.WriteLine("CH1 Acquisition Failed");
                        }
                    }
                    else
                    {
                        // visaDebug and test-trigger runs pass without downloading.
                        resp = this.DS_PASS_ACQ;
                        Debug.WriteLine("Acquisition Complete");
                    }
                }
                else
                {
                    Debug.WriteLine("Scope acquisition failed!");
                    resp = this.DS_FAIL_ACQ;
                }
            }
            else
            {
                Debug.WriteLine("Initialize Responder topo failed!");
            }
            // Runs on every outcome, so the bus is reset and reconnected after each DS attempt.
            this.ResetSsibTopology();
            return resp;
        }

        private void ResetSsibTopology()
        {
            // Bus reset, 2 s, reconnect, 2 s, then ResumePkt.
            this.qSQT.qpSQT.SSIBCtrl.BusReset(true);
            Thread.Sleep(0x7d0);
            this.qSQT.qpSQT.SSIBCtrl.Connect_SSIB();
            Thread.Sleep(0x7d0);
            this.qSQT.qpSQT.SSIBCtrl.ResumePkt(0x3f);
        }

        public void InitUBStackGapCount()
        {
            // Two bus resets 2.5 s (0x9c4) apart.
            this.qSQT.qpSQT.SSIBCtrl.BusReset(true);
            Thread.Sleep(0x9c4);
            this.qSQT.qpSQT.SSIBCtrl.BusReset(true);
            Thread.Sleep(0x9c4);
        }

        private int CollectDSAcq(int chNum)
        {
            int retVal = 0;
            this.qSQT.viChannel.Timeout(0x2710);
            // Sample range 1–60000 and the channel go to the setup sheet before the SetData
            // command group is sent.
            this.qSQT.repTx.poke(1, this.ScopeModel, "Data_Start");
            this.qSQT.repTx.poke(60000, this.ScopeModel, "Data_Stop");
            this.qSQT.repTx.poke(chNum, this.ScopeModel, "Channel");
            this.ExecuteCmdList("SetData");
            Debug.WriteLine("collecting: start sample:00001, stop sample:" + Convert.ToString(60000) + $" CH:{chNum}");
            this.GetDSWaveFormInfo(chNum);
            Thread.Sleep(0x3e8);
            Debug.WriteLine(this.qSQT.repTx.peekString(this.ScopeModel, "GetData"));
            Thread.Sleep(0x3e8);
            Debug.WriteLine($"writing channel {chNum} data col {chNum} row {100}");
            // Samples go down column chNum from row 100. The returned count is what
            // Acquire_DS_Test compares against 30000.
            retVal = this.qSQT.viChannel.ExecpokeByNumbers(this.qSQT.repTx.peekString(this.ScopeModel, "GetData"), this.qSQT.repTx, this.DataSheetName(), 100, chNum);
            this.qSQT.viChannel.Timeout(0xbb8);
            return retVal;
        }

        private void GetDSWaveFormInfo(int chNum)
        {
            int Col = 1;
            // True only when ScopeModel holds an identity-based name containing LECROY. The mode-A
            // sheet name "LecSetups" does not contain it.
            bool isLeCroy = this.ScopeModel.Contains("LECROY");
            Debug.WriteLine($"collecting channel {chNum} config info");
            // Channel 1 writes to column 1 (A) and any other channel to column 2 (B), matching the
            // cell letters used in the LeCroy fixups below.
            Col = (chNum == 1) ? 1 : 2;
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(this.ScopeModel, "xincr")).TrimEnd(new char[0]), this.DataSheetName(), 2, Col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(this.ScopeModel, "xunit")).TrimEnd(new char[0]), this.DataSheetName(), 3, Col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(this.ScopeModel, "ymult")).TrimEnd(new char[0]), this.DataSheetName(), 4, Col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.repTx.peekString(this.ScopeModel, "yoff"), this.DataSheetName(), 5, Col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(this.ScopeModel, "yunit")).TrimEnd(new char[0]), this.DataSheetName(), 6, Col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(this.ScopeModel, "yzero")).TrimEnd(new char[0]), this.DataSheetName(), 7, Col);
            this.qSQT.repTx.pokeByNumbers(this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(this.ScopeModel, "xzero")).TrimEnd(new char[0]), this.DataSheetName(), 8, Col);
            if (isLeCroy)
            {
                string result2;
                string ch = (chNum == 1) ? "A" : "B";
                result2 = this.qSQT.repTx.peekString(this.DataSheetName(), ch + "2");
                // Remove(1, 2) deletes the 2nd and 3rd characters, e.g. "abcdef" becomes "adef".
                // Values shorter than 3 characters throw. Rows 2, 3, 6, 7 and 8 get this edit, and
                // row 5 is left alone.
                result2 = result2.Remove(1, 2);
                this.qSQT.repTx.poke(result2, this.DataSheetName(), ch + "2");
                result2 = this.qSQT.repTx.peekString(this.DataSheetName(), ch + "3");
                result2 = result2.Remove(1, 2);
                this.qSQT.repTx.poke(result2, this.DataSheetName(), ch + "3");
                int temp = Convert.ToInt32(this.qSQT.repTx.peek(this.DataSheetName(), ch + "4"));
                // Row 4 (ymult) must parse as an integer and is divided by 32 with truncation,
                // e.g. 320 becomes 10.
                temp /= 0x20;
                this.qSQT.repTx.poke(temp, this.DataSheetName(), ch + "4");
                result2 = this.qSQT.repTx.peekString(this.DataSheetName(), ch + "6");
                result2 = result2.Remove(1, 2);
                this.qSQT.repTx.poke(result2, this.DataSheetName(), ch + "6");
                result2 = this.qSQT.repTx.peekString(this.DataSheetName(), ch + "7");
                result2 = result2.Remove(1, 2);
                this.qSQT.repTx.poke(result2, this.DataSheetName(), ch + "7");
                result2 = this.qSQT.repTx.peekString(this.DataSheetName(), ch + "8");
                result2 = result2.Remove(1, 2);
                this.qSQT.repTx.poke(result2, this.DataSheetName(), ch + "8");
            }
        }

        private bool InitializeResponder(bool singlePort)
        {
            byte TopoId = 0;
            // The speed code comes straight from TSpeed, so Speed must have been set to a value
            // the controller accepts.
            this.qSQT.qpSQT.SSIBCtrl.SpeedCode = (VPSILib.VpLIB.SSIBInterface.SPEED_CODE)this.TSpeed;
            if (this.qSQT.qpSQT.SSIBCtrl.SetTopo(out TopoId))
            {
                // Runs only after the topology is set: write pattern, tone bias twice, then the
                // flag.
                this.qSQT.qpSQT.SSIBCtrl.WBRpattern();
                this.qSQT.qpSQT.SSIBCtrl.Set_TpBias();
                this.qSQT.qpSQT.SSIBCtrl.Set_TpBias();
                this.qSQT.qpSQT.SSIBCtrl.Flag_SSIB();
                return true;
            }
            return false;
        }

        public bool DiffTest(Label tstMsg)
        {
            // Called before the setup load so that the VISA buffer and start row match the current
            // speed.
            int maxSize = this.GetSampleSize(false);
            if (!this.visaDebug)
            {
                this.CurrentSetup = "NONE";
                this.SetupScope("Differential");
                // The labels, header copy and sample rate are applied only when the sheet was
                // created.
                if (this.CreateSheet(false))
                {
                    this.LabelSheet(false);
                    this.SetUpScopeSheet(true);
                    this.SetAcqusitionSampleRate();
                }
            }
            else
            {
                Debug.WriteLine("visaDebug enabled: SetupScope('Differential')");
                Debug.WriteLine("visaDebug enabled: CreateSheet()");
                Debug.WriteLine("visaDebug enabled: LabelSheet()");
            }
            Debug.WriteLine($"Connect Diff probe to test fixture: Probe Ch{this.Diff1} to TP1 and Aux Trigger to TP3 for trigger");
            if (this.TrainingTrigger(false))
            {
                tstMsg.Text = "Downloading stream data...";
                tstMsg.Refresh();
                if (this.visaDebug)
                {
                    Thread.Sleep(0x3e8);
                    return true;
                }
                if (this.qSQT.repTx.peekString(this.DataSheetName(), "BF50") != "")
                {
                    Debug.WriteLine("Overwriting existing DiffTest data.");
                }
                Thread.Sleep(0x3e8);
                // Without XLsm support, 72000 samples are split into three 24000-sample blocks.
                // The blocks are 1–24000, 24001 (0x5dc1)–48000 and 48001 (0xbb81)–72000, written
                // to columns 58–60 (BF–BH).
                if (!this.m_bXLsmSupport)
                {
                    Debug.WriteLine("collecting 1/3: start sample:00001, stop sample:24000, col:58");
                    this.collect(this.Diff1, 1, maxSize, 0x3a);
                    Debug.WriteLine("collecting 2/3: start sample:24001, stop sample:48000, col:59");
                    this.collect(this.Diff1, 0x5dc1, maxSize * 2, 0x3b);
                    Debug.WriteLine("collecting 3/3: start sample:48001, stop sample:72000, col:60");
                    this.collect(this.Diff1, 0xbb81, maxSize * 3, 0x3c);
                }
                else
                {
                    // With XLsm support, one capture of the speed-dependent size goes to column 58
                    // (BF), e.g. 144000 samples at speed index 2.
                    Debug.WriteLine("collecting: start sample:00001, stop sample:" + Convert.ToString(maxSize) + ", col:58");
                    this.collect(this.Diff1, 1, maxSize, 0x3a);
                }
                Debug.WriteLine("Complete");
                return true;
            }
            return false;
        }

        private int GetSampleSize(bool SEtest)
        {
            // The defaults are 8000 single-ended (0x1f40) and 24000 differential (0x5dc0) samples.
            // Without XLsm the buffer holds two or three channels' worth plus 16 bytes: 16016 or
            // 72016.
            int numSamples = SEtest ? 0x1f40 : 0x5dc0;
            if (!this.m_bXLsmSupport)
            {
                int sampleBuffSize = SEtest ? (numSamples * 2) : (numSamples * 3);
                this.qSQT.viChannel.MaxAcqByteArray = sampleBuffSize + 0x10;
            }
            else
            {
                // Sample counts halve with each speed step. Single-ended runs from 128000 at index
                // 0 to 4000 at index 5; differential runs from 576000 to 18000. The header is 6–8
                // rows. Other TSpeed values keep the defaults and the previous offset.
                switch (this.TSpeed)
                {
                    case 0:
                        numSamples = SEtest ? 0x1f400 : 0x8ca00;
                        this.m_IStartRowOffset = 8;
                        break;

                    case 1:
                        numSamples = SEtest ? 0xfa00 : 0x46500;
                        this.m_IStartRowOffset = SEtest ? 7 : 8;
                        break;

                    case 2:
                        numSamples = SEtest ? 0x7d00 : 0x23280;
                        this.m_IStartRowOffset = SEtest ? 7 : 8;
                        break;

                    case 3:
                        numSamples = SEtest ? 0x3e80 : 0x11940;
                        this.m_IStartRowOffset = 7;
                        break;

                    case 4:
                        numSamples = SEtest ? 0x1f40 : 0x8ca0;
                        this.m_IStartRowOffset = SEtest ? 6 : 7;
                        break;

                    case 5:
                        numSamples = SEtest ? 0xfa0 : 0x4650;
                        this.m_IStartRowOffset = SEtest ? 6 : 7;
                        break;
                }
                // E.g. speed 2 differential: 144000 + 8 + 16 = 144024 bytes. The offset then
                // becomes 50 - 8 = 42, the start row used by collect.
                this.qSQT.viChannel.MaxAcqByteArray = (numSamples + this.m_IStartRowOffset) + 0x10;
                this.m_IStartRowOffset = ACQ_SAVE_ROW_LOC - this.m_IStartRowOffset;
            }
            return numSamples;
        }

        public void SetAcqusitionSampleRate()
        {
            this.ExecuteCmdList(this.samplSXXX);
        }

        private void SetUpScopeSheet(bool diffTest)
        {
            // Copies the differential or single-ended header template into the _hdr1 cell (XLsm)
            // or the hdr1 cell.
            string opendHdr1 = diffTest ? "hdr1diff" : "hdr1se";
            object result = this.qSQT.repTx.peek(this.ScopeModel, opendHdr1);
            this.qSQT.repTx.poke(result, this.ScopeModel, this.m_bXLsmSupport ? "_hdr1" : "hdr1");
        }

        private bool TrainingTrigger(bool bIsDSmode)
        {
            string retVal = "0";
            if (!this.visaDebug)
            {
                // DS mode clears any previous trigger before arming, so a stale trigger is not
                // taken as a new acquisition.
                if (bIsDSmode)
                {
                    this.ClearTrigger();
                }
                this.ExecuteCmdList("arm");
            }
            if (!bIsDSmode)
            {
                if (!this.visaDebug)
                {
                    // This first reply is overwritten below. Only the query taken 6 s after toning
                    // starts decides the result.
                    retVal = this.qSQT.viChannel.Exec(this.qSQT.repTx.peekString(this.ScopeModel, "triggered"));
                    Thread.Sleep(0x7d0);
                }
                this.goTone();
                if (!this.visaDebug)
                {
                    Thread.Sleep(0x1770);
                    retVal = this.qSQT.viChannel.Exec(Convert.ToString(this.qSQT.repTx.peek(this.ScopeModel, "triggered")))?.TrimEnd();
                }
                else
                {
                    retVal = "Triggered";
                }
                // goTone is called a second time after the read, with the same true argument.
                this.goTone();
            }
            else
            {
                // DS mode triggers on the read pattern and, after 2 s, asks ScopeGetAcqCount.
                // retVal stays "0" unless that returns true.
                this.qSQT.qpSQT.SSIBCtrl.RBRpattern();
                if (!this.visaDebug)
                {
                    Thread.Sleep(0x7d0);
                    if (this.ScopeGetAcqCount())
                    {
                        retVal = "Triggered";
                    }
                }
                else
                {
                    retVal = "Triggered";
                }
            }
            if (!this.visaDebug)
            {
                this.ExecuteCmdList("stop");
            }
            // Only an exact "0" counts as no trigger. The scope is stopped first in either case.
            if (retVal == "0")
            {
                Debug.WriteLine("Scope didn't trigger, last measurement was not logged.  Measurement Aborted.");
                return false;
            }
            Debug.WriteLine("visaDebug enabled:  Stream acquired");
            return true;
        }

        private bool ScopeGetAcqCount()
        {
            string cmd;
            string trigVal = "";
            // An empty query leaves trigVal as "". The Agilent sheet then reports false and the
            // Tek sheet reports true, since "" is not "0".
            cmd = this.qSQT.repTx.peek(this.ScopeModel, "Triggered").ToString();
            if (cmd != "")
            {
                if (!this.visaDebug)
                {
                    // Only one trailing newline is removed.
                    if (((trigVal = this.qSQT.viChannel.Exec(cmd)) != null) && ((trigVal.Length > 1) && trigVal[trigVal.Length - 1].Equals('\n')))
                    {
                        trigVal = trigVal.Substring(0, trigVal.Length - 1);
                    }
                }
                else
                {
                    return true;
                }
            }
            // Agilent must answer exactly "+1", Tek anything but "0". LeCroy always passes, and
            // any other sheet name fails.
            if (this.ScopeModel == "AgiSetups")
            {
                return (trigVal == "+1");
            }
            if (this.ScopeModel == "TekSetups")
            {
                return (trigVal != "0");
            }
            if (this.ScopeModel == "LecSetups")
            {
                return true;
            }
            return false;
        }

        private void ClearTrigger()
        {
            string cmd = "";
            string result = "";
            // Sends the Triggered query once and drops the reply. An empty query cell only logs.
            cmd = this.qSQT.repTx.peek(this.ScopeModel, "Triggered").ToString();
            if (cmd != "")
            {
                if (!this.visaDebug)
                {
                    result = this.qSQT.viChannel.Exec(cmd);
                }
                Debug.WriteLine("Clear scope trigger");
            }
            else
            {
                Debug.WriteLine("Unable to clear scope trigger");
            }
        }

        private void goTone()
        {
            this.qSQT.qpSQT.SQT_StartToning(true);
            Debug.WriteLine("Toning");
        }

        private void LabelSheet(bool bDSmode)
        {
            if (bDSmode)
            {
                // DS sheets get speed in E3 and port in E5. In both branches, a failed first poke
                // skips the remaining labels.
                if (this.qSQT.repTx.poke((object)this.CurrentSpeedLabel, this.DataSheetName(), "E3"))
                {
                    this.qSQT.repTx.poke((object)this.CurrentPortLabel, this.DataSheetName(), "E5");
                }
            }
            else if (this.qSQT.repTx.poke((object)this.CurrentPortLabel, this.DataSheetName(), "B2"))
            {
                this.qSQT.repTx.poke((object)this.CurrentSpeedLabel, this.DataSheetName(), "B3");
                this.qSQT.repTx.poke((object)this.CurrentRunLabel, this.DataSheetName(), "B4");
                this.qSQT.repTx.poke((object)this.CurrentTestPosition, this.DataSheetName(), "B5");
                // MIL runs label B6 "MILA" or "MILP". Others use CurrentTestStd, which stays null
                // until TestStandard is set.
                if (this.m_bMilSTD)
                    this.qSQT.repTx.poke((object)(m_bMilNameActive ? "MILA" : "MILP"), this.DataSheetName(), "B6");
                else
                    this.qSQT.repTx.poke((object)CurrentTestStd, this.DataSheetName(), "B6");
                // B12 receives the amplitude value held by qSQT.
                this.qSQT.repTx.poke((object)this.qSQT.vtgAmp, this.DataSheetName(), "B12");

            }
        }

        public bool Calculate(bool bDsMode)
        {
            bool retVal = false;
            Debug.WriteLine($"Enter SQTmodule:Calculate with visaDebug: {this.visaDebug}");
            if (!this.visaDebug)
            {
                if (!bDsMode)
                {
                    int colonCount = 0;
                    string tVal = "";
                    int timeOut = 60;
                    this.qSQT.repTx.showXlWbk();
                    // Writes the sheet name into Setups/Calculate, then polls B10 once a second
                    // for up to 60 s. The run counts as done when B10 holds a ':' or '.'.
                    this.qSQT.repTx.poke(this.DataSheetName(), "Setups", "Calculate");
                    while (((timeOut > 0) && !(retVal)))
                    {
                        tVal = this.qSQT.repTx.peekString(this.DataSheetName(), "B10");
                        // Logs B10 only on the first pass, while timeOut is still 60 (0x3c).
                        if (timeOut == 0x3c)
                        {
                            Debug.WriteLine($"Enter peek loop cell B10 value: " + tVal);
                        }
                        foreach (char c in tVal)
                        {
                            if (((c == ':') || (c == '.')))
                            {
                                colonCount++;
                            }
                        }
                        // colonCount is not reset between passes, so one hit ends the loop.
                        retVal = (colonCount > 0);
                        if (!retVal)
                        {
                            Thread.Sleep(0x3e8);
                            timeOut--;
                        }
                    }
                    Debug.WriteLine($"Exit peek loop cell B10 value: " + tVal);
                    Debug.WriteLine($"Exit timeStamp indicator cnt:{colonCount}");
                }
                else
                {
                    // In DS mode, Calculate and Summary run only after FindData succeeds and cell
                    // A96 is non-zero. The first failing step gives false.
                    retVal = this.qSQT.repTx.poke((object)this.DataSheetName(), "DSO_CAL", "FindData");
                    if (retVal && (Convert.ToInt32(this.qSQT.repTx.peek(this.DataSheetName(), "A96")) != 0))
                    {
                        retVal = this.qSQT.repTx.poke((object)this.DataSheetName(), "DSO_Cal", "Calculate");
                        if (retVal)
                        {
                            retVal = this.qSQT.repTx.poke((object)this.DataSheetName(), "DSO_Cal", "Summary");
                        }
                    }
                    else
                    {
                        retVal = false;
                    }
                }
            }
            else
            {
                retVal = true;
            }
            // The workbook is shown on every outcome, including visaDebug runs.
            this.qSQT.repTx.view(true);
            return retVal;
        }

    }
}
