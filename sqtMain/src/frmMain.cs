/*
 * Builds and starts the application's main window and holds the state that the rest of the partial
 * class frmMain works from. The constructor runs in a fixed order. It creates the designer
 * controls, shows the assembly version and loads the resource manager. It then shows each tab in
 * turn, routes Debug output into txtDebug, creates the ELSAVEX module and advances a timed
 * progress bar. Only when the module reports PlugActivated does it wire events with SetSQTEvents
 * and call SQTConnect(true). The many private flags, counters and connection objects are shared
 * between the class's methods, and the small properties expose some of them to other code.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Resources;
using System.Reflection;

using LantaVel;

namespace sqtMain
{
	public partial class frmMain : System.Windows.Forms.Form
	{
        #region SQT Defines/Constants
        /// <summary>
        /// Fixed limits used elsewhere in the class. NOPKTSRCVD, NOCONNECTION and NOTXENABLE hold
        /// the distinct values 1, 2 and 3, so one int can tell them apart.
        /// </summary>
        private const int MAXRCVLEVEL = 450;
        private const int MAXDACVAL = 255;
        private const int MAX_OUT_DELTA = 20;
        private const int NOPKTSRCVD = 1;
        private const int NOCONNECTION = 2;
        private const int NOTXENABLE = 3;
        private const int POLL_DELAY = 200;
        private const int ROLLOVER_SIZE = 65536;  // 2^16
        private const int MB_PER_SEC = 1000000;   // 10^6
        private const int MAX_TONE_CNT = 32;
        #endregion
	
		/// <summary>
		/// Static reference to the form instance. It stays null until the last steps of the
		/// constructor, so code run from SetSQTEvents or SQTConnect during construction that reads
		/// frmMain.Me sees null on the first construction.
		/// </summary>
		public static frmMain Me;

		/// <summary>
		/// Read and written unchanged through the VirtualDevice property, which adds no checks of
		/// its own.
		/// </summary>
		private bool visaDebug = false;							// Force visa session to return test data for basic GUI debug - doesn't work with SIT currently

		/// <summary>
		/// These two are starting values only; nothing in this part of the class recomputes them.
		/// </summary>
		private int m_HighestLvl = 752;						// Max level calculated from the actual device test
		private int m_LowestLvl = 67;							// Min level calculated from the actual device test
		private int m_UUTtestLevel = 1;						// Default level on all three connectors	
		private const string DFLT_TX_PATH = "TxPath.txt";
		private const string DFLT_RX_PATH = "RxPath.txt";
		/// <summary>
		/// Together with m_endPort this gives an inclusive port range of 0 to 2, which is three
		/// ports.
		/// </summary>
		private int m_startPort = 0;							// Start port to test
		private int m_endPort = 2;							// Last port to test
		/// <summary>
		/// Declared as a mutable field rather than a const, despite its upper-case name. It starts
		/// at 255, the same value as MAXDACVAL.
		/// </summary>
		private int MAXRCVSLIDER = 255;						// Max pwr that will be put on receive VIs
		private int m_PortsToTest = 0;
		private int m_lastCnt = 0;
		private int m_NodeCnt = 0;
		/// <summary>
		/// Both trackers start at -1, outside the 0..2 port range, so they cannot match a real port
		/// before one has been handled.
		/// </summary>
		private int readyForPort = -1;
		private int lastPortTested = -1;
		private int m_SSIBIntStepCnt = 0;
		private int m_lastSpeed = 0;
		/// <summary>
		/// By the rule in the note, a StartAmp of 5 stays 5 with the peak method and becomes 50
		/// with the differential method.
		/// </summary>
		private int ampScale = 1;							// scalar to apply to StartAmp and StepAmp based on amplitude method (1 for peak or 10 for differential)

        /// <summary>
        /// All three SIT state trackers start at SIT_INACTIVE, so the current, last and last
        /// single-ended modes agree until something changes one of them.
        /// </summary>
        private frmMain.SITstate m_SITmode = frmMain.SITstate.SIT_INACTIVE;
        private frmMain.SITstate m_lastSITmode = frmMain.SITstate.SIT_INACTIVE; 
        private frmMain.SITstate m_lastSE_SITmode = frmMain.SITstate.SIT_INACTIVE;

		/// <summary>
		/// Both speeds start at SPD_COMM. The Rx test speed and the negotiated maximum therefore
		/// match until they are updated.
		/// </summary>
		private LantaVel.CONN_SPEEDK m_RxTestSpeed = LantaVel.CONN_SPEEDK.SPD_COMM;	// Initial connection speed for Rx test
		private LantaVel.CONN_SPEEDK maxConnSpeed = LantaVel.CONN_SPEEDK.SPD_COMM;	// Max speed supported by both ends of connection

		private bool m_SSIB_SinglePort = false;						// SSIB test only on Port 2
		private bool m_SSIBmodeA = false;
		/// <summary>
		/// Taking the stated rate at face value, a trigger delay of 3 ns corresponds to 3 × 667 =
		/// 2001 offset units.
		/// </summary>
		private const int TRG_DELAY_INC = 667;						// 1.36GHz per nsec or 667 offset per nsec
		private bool m_SITAutomation = false;
		private bool m_BERTLvlChange = false;
		private bool m_UUTConnected = false;
		private bool m_Level4Mode = false;
		private bool m_PortInitComplete = false;
		/// <summary>
		/// Defaults to true, so three-port behaviour applies until something clears this flag.
		/// </summary>
		private bool m_ThreePortDevice = true;						// Current UUT supports 3 ports - set from Config.dat file
        private bool doTestLoop = false;
        private bool localShutdown = false;
        private bool RxInitExcel_status = false;
        private bool TxInitExcel_status = false;
        #region Operating State-flags
        #region MOD-Control Global State Flags
        /// <summary>
        /// The only non-false defaults here are m_doUpdate, which enables polling from the start,
        /// and the two "Removed" flags, which start true. Every other flag in this group starts
        /// false, the C# default for bool fields.
        /// </summary>
        private bool
            SQTModActive,       // SQT Mod Activated
            m_doUpdate = true,  // Enable PollingThread Polling
            m_btnStop,          // Frame GUI Stop Button pressed - ReadUUTResults() should not run
            m_SQTConnected,     // SQT connection established at "Start"
            m_SQTInitialized,   // SQT Module has Initialized
            m_SQTRemoved = true,    // Indicate SQT Mode not supported
            m_SSIBRemoved = true;   // Indicate SSIB Mode not supported
        #endregion
        #region ConnectionClickEvents
        private System.Windows.Forms.RadioButton rxSelBertBtn;
        private System.Windows.Forms.RadioButton txSelSitBtn;
        private System.Windows.Forms.RadioButton txSelDSSitBtn;
        private System.Windows.Forms.Panel pnlNewStuff;
        private System.Windows.Forms.RadioButton radioButton4;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Both flags start false, the default for bool fields.
        /// </summary>
        private bool
            m_rdBtnConClick,    // flag for radiobtn / checkbox link
            SIBOnly;            // bool to disable exception testing
        #endregion
        #region SIT flags
        /// <summary>
        /// These SIT progress and result flags all start false. Only m_bXLsmSupport is set
        /// explicitly, and it gets the same value.
        /// </summary>
        private bool
            sitDEPortTestDone,
            sitSEPortTestDone,   // no power found when in muliti-port mode
            sitSEinProcess,      // result of no power found when in muliti-port mode
            sitResultsSaved,
            bertResultsSaved,
            openFileWarn,
            m_ToneCntTestBusy,
            m_bXLsmSupport = false;  // is SIT XLSM currently supported, default to "NO"
        #endregion
        #region SSIB flags
        /// <summary>
        /// The SSIB flags start false. ModActive reads SSIBModActive, so SSIB mode counts as
        /// inactive until this flag is set.
        /// </summary>
        private bool
            SSIBModActive,              // SSIB Mod Activated 
            SSIBTestActive,             // User selected "SSIB BER Automation"mode 
            SSIBTestInProcess,
            b_mEndTest,                 // End the SSIB LoopBack test.
            b_mBackStep;                // Ignore result for this node, use next node in stream".
        #endregion
        #endregion
        /// <summary>
        /// Stays null until the constructor creates the module. Any use of qSQT before that point
        /// would hit a null reference.
        /// </summary>
        public LantaVel.ELSAVEX qSQT = null;       // SQT Module
        /// <summary>
        /// findLevel and cfgData are left null by the constructor and must be assigned before
        /// anything dereferences them.
        /// </summary>
        public LantaVel.Level    findLevel = null;   // pwrLevel
        private LantaVel.Config  cfgData = null; // Configuration.txt File
        /// <summary>
        /// The constructor sets this to tabMain after cycling through the debug tabs, so it is
        /// non-null once construction completes.
        /// </summary>
        private System.Windows.Forms.TabPage lastSelectedTab = null;
        #region Initialization
        /// <summary>
        /// Starts as the text "NONE", which the note gives as meaning the default paths.
        /// </summary>
        private string curInit = "NONE";			// Current type of initialiation running (Normal, Service, default paths are "NONE"
		private string RxCopyExcelFilename = "copyfile";
		private string TxCopyExcelFilename = "copyfile";
		/// <summary>
		/// No thread is created in the constructor, so this stays null until polling is started
		/// elsewhere.
		/// </summary>
		private System.Threading.Thread pollingThread = null;
        #endregion
        #region Connection objects
        /// <summary>
        /// Three connector objects and two helper connections, all null at construction. They are
        /// internal, so other types in this assembly can reach them directly.
        /// </summary>
        internal LantaVel.Connection Connector1 = null;
        internal LantaVel.Connection Connector2 = null;
        internal LantaVel.Connection Connector3 = null;
        internal LantaVel.Connection disableNode = null;
        internal LantaVel.Connection sendNode = null;
        #endregion
        private string currentConnection = "";
        private int virtualModeCount = 0;
        /// <summary>
        /// Assigned in the constructor from the embedded resource set "sqtMain.sqtMainResources".
        /// Status texts such as MsgElsaVexActivateFail and MsgWaitForConnection are looked up
        /// through it by key.
        /// </summary>
        private ResourceManager rcMgr;

        // Reference to this assemply
		private Assembly thisAssy;
        /// <summary>
        /// Controls created by the designer. InitializeComponent in the constructor must run before
        /// any of them is read or written.
        /// </summary>
        private System.Windows.Forms.ListView listViewTmp;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.RadioButton radioButton1;

        /// <summary>
        /// Built in the constructor as the executable's folder plus a trailing backslash, so a file
        /// name can be appended with plain concatenation.
        /// </summary>
        private string mainPath = null;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label txtStatus;
		private System.Windows.Forms.TrackBar trackBarCustom;
		private System.Windows.Forms.RadioButton rdoSQTdflt;
		private System.Windows.Forms.RadioButton rdoCustom;
		private System.Windows.Forms.GroupBox grpBERTOptions;
		private System.Windows.Forms.Label lblMV;
		private System.Windows.Forms.TabPage tbpgRcvAdvs;
		private System.Windows.Forms.CheckBox chkViewXL;
		private System.Windows.Forms.CheckBox chkContMode;
		private System.Windows.Forms.RadioButton radioButton7;
		private System.Windows.Forms.ToolTip cfgTonetoolTip;
		private System.Windows.Forms.GroupBox groupBox9;
		private System.Windows.Forms.RadioButton tstSpdS800;
		private System.Windows.Forms.RadioButton tstSpdS400;
		private System.Windows.Forms.RadioButton tstSpdS200;
		private System.Windows.Forms.RadioButton tstSpdS100;
		private System.Windows.Forms.CheckBox txChkSinglePort;
		private System.Windows.Forms.GroupBox grpSSIBUutOpt;
		private System.Windows.Forms.CheckBox txChkHub;
		private System.Windows.Forms.Label assemVer;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.RadioButton btnConfigure;
		private System.Windows.Forms.RadioButton dSelDebugBtn;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabBERT;
		private System.Windows.Forms.Panel pnlBERTcentering;
		private System.Windows.Forms.TabPage tabSIT;
		private System.Windows.Forms.Panel pnlSITcentering;
		private System.Windows.Forms.GroupBox grpTxTest;
		private System.Windows.Forms.GroupBox grpBertNodes;
		private System.Windows.Forms.PictureBox pbRcvUUTConn;
		private System.Windows.Forms.Button btnLp0;
		private System.Windows.Forms.Button btnDp2;
		private System.Windows.Forms.Button btnDp1;
		private System.Windows.Forms.Button btnDp0;
		private System.Windows.Forms.Button btnC0;
		private System.Windows.Forms.Button btnB0;
		private System.Windows.Forms.Button btnA0;
		private System.Windows.Forms.Button btnD3;
		private System.Windows.Forms.Button btnD2;
		private System.Windows.Forms.Button btnD1;
		private System.Windows.Forms.Button btnBERTphy2;
		private System.Windows.Forms.Button btnBERTphy3;
		private System.Windows.Forms.Button btnBERTdut;
		private System.Windows.Forms.Button btnBERTphy1;
		private System.Windows.Forms.Button btnBERTlocal;
		private System.Windows.Forms.PictureBox pbConnL1;
		private System.Windows.Forms.PictureBox pbConnD1;
		private System.Windows.Forms.PictureBox pbConnD2;
		private System.Windows.Forms.PictureBox pbConnD3;
		private System.Windows.Forms.GroupBox grpSQTdiag;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Button btnSelScope;
		private System.Windows.Forms.TabControl tabTxOptions;
		private System.Windows.Forms.TabPage tbTxOptions;
		private System.Windows.Forms.GroupBox grpMeasType;
		private System.Windows.Forms.RadioButton rdbDiffMeas;
		private System.Windows.Forms.CheckBox ckSigEndMeas;
		private System.Windows.Forms.GroupBox grpTestPos;
		private System.Windows.Forms.RadioButton rdbRxPos;
		private System.Windows.Forms.RadioButton rdbTxPos;
		private System.Windows.Forms.GroupBox grpTestStd;
		private System.Windows.Forms.GroupBox grpBxMIL;
		private System.Windows.Forms.RadioButton rdoMILPassive;
		private System.Windows.Forms.RadioButton rdoMILActive;
		private System.Windows.Forms.RadioButton rdbStdMIL;
		private System.Windows.Forms.RadioButton rdbStdSTP;
		private System.Windows.Forms.GroupBox grpSpeedOpts;
		private System.Windows.Forms.RadioButton txToneSpdS100;
		private System.Windows.Forms.RadioButton txToneSpdS3200;
		private System.Windows.Forms.RadioButton txToneSpdS200;
		private System.Windows.Forms.RadioButton txToneSpdS1600;
		private System.Windows.Forms.RadioButton txToneSpdS400;
		private System.Windows.Forms.RadioButton txToneSpdS800;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox txChkPort2;
		private System.Windows.Forms.CheckBox txChkPort1;
		private System.Windows.Forms.CheckBox txchkAllPorts;
		private System.Windows.Forms.CheckBox txChkPort0;
		private System.Windows.Forms.Button btnTxOptsNext;
		private System.Windows.Forms.Button btnTxOptsBack;
		private System.Windows.Forms.TabPage ttbTxAdvanced;
		private System.Windows.Forms.Button btnSSIBtstTrg;
		private System.Windows.Forms.GroupBox grpToneConfig;
		private System.Windows.Forms.Button btnTestTone;
		private System.Windows.Forms.GroupBox scopeTrgDelay;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.NumericUpDown trgDelayUpDwn;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.NumericUpDown toneRegOffUpDwn;
		private System.Windows.Forms.GroupBox groupBox14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.NumericUpDown spdWAckUpDwn;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.NumericUpDown spdNoAckUpDwn;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown bSpdUpDwn;
		private System.Windows.Forms.CheckBox chkTxViewXLFile;
		private System.Windows.Forms.Label labelMultiPt;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label lblSITstatus;
		private System.Windows.Forms.Button btnRtryStep;
		private System.Windows.Forms.Button btnReAcquire;
		private System.Windows.Forms.Button btnBkStep;
		private System.Windows.Forms.Button btnTestEnd;
		private System.Windows.Forms.PictureBox pbSITsteps;
		private System.Windows.Forms.Panel pnlTxResultFileName;
		private System.Windows.Forms.GroupBox grpTxPath;
		private System.Windows.Forms.Button btnNewTxPath;
		private System.Windows.Forms.TextBox tbTxPath;
		private System.Windows.Forms.Button btnSITgo;
		private System.Windows.Forms.GroupBox grpSITFilename;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.CheckBox chkAppendTxTimestamp;
		private System.Windows.Forms.TextBox txtRunLabel;
		private System.Windows.Forms.GroupBox grpTxMap;
		private System.Windows.Forms.Button btnExcel_map;
		private System.Windows.Forms.Button btnGND1;
		private System.Windows.Forms.Button btnTP1;
		private System.Windows.Forms.Button btnGND2;
		private System.Windows.Forms.Button btnTP2;
		private System.Windows.Forms.Button btnGND0;
		private System.Windows.Forms.Button btnCh1;
		private System.Windows.Forms.Button btnTP0;
		private System.Windows.Forms.PictureBox pbCh1a;
		private System.Windows.Forms.PictureBox pbCh1b;
		private System.Windows.Forms.PictureBox pbHighlight;
		private System.Windows.Forms.Button btnSITfpga;
		private System.Windows.Forms.Button btnAuxTrig;
		private System.Windows.Forms.Button btnSQTtrg;
		private System.Windows.Forms.PictureBox pbConnTrigger;
		private System.Windows.Forms.PictureBox pbSQTTopSitMap;
		private System.Windows.Forms.PictureBox pbSITSystemMapTop;
		private System.Windows.Forms.Button btnLocalGPIB;
		private System.Windows.Forms.Button btnSITlocal;
		private System.Windows.Forms.PictureBox pbConnSITlocal;
		private System.Windows.Forms.Button btnFixConn;
		private System.Windows.Forms.GroupBox grpTestFixture;
		private System.Windows.Forms.Label lbSITfixture;
		private System.Windows.Forms.PictureBox pictureBox13;
		private System.Windows.Forms.GroupBox grpSITport2;
		private System.Windows.Forms.CheckBox chkSITport2;
		private System.Windows.Forms.GroupBox grpSITport1;
		private System.Windows.Forms.CheckBox chkSITport1;
		private System.Windows.Forms.GroupBox grpSITport0;
		private System.Windows.Forms.CheckBox chkSITport0;
		private System.Windows.Forms.Button btnDUT_SIT;
		private System.Windows.Forms.PictureBox pbDUT1;
		private System.Windows.Forms.PictureBox pbDUT2;
		private System.Windows.Forms.PictureBox pbDUT0;
		private System.Windows.Forms.PictureBox pbConnFixture;
		private System.Windows.Forms.GroupBox grpScope;
		private System.Windows.Forms.GroupBox groupBox16;
		private System.Windows.Forms.Label lblScopeTitle;
		private System.Windows.Forms.PictureBox pbConnGPIB;
		private System.Windows.Forms.GroupBox grpSITlocal;
		private System.Windows.Forms.Label label31;
		private System.Windows.Forms.GroupBox grpSITSQT;
		private System.Windows.Forms.Label label32;
		private System.Windows.Forms.Label lblSITmapUpdating;
	    
		private System.Windows.Forms.PictureBox pbSQTmask;
		private System.Windows.Forms.Label lblBERTNodesWorking;
		private System.Windows.Forms.GroupBox grpUnkNodes;
		private System.Windows.Forms.Button btnBERTunk;
		private System.Windows.Forms.GroupBox grpRcvTest;
		private System.Windows.Forms.Panel RcvResultFileName;
		private System.Windows.Forms.Button btnConnectBack;
		private System.Windows.Forms.GroupBox groupBox13;
		private System.Windows.Forms.CheckBox chkTstP2;
		private System.Windows.Forms.CheckBox chkTstP1;
		private System.Windows.Forms.CheckBox chkTstP0;
		private System.Windows.Forms.GroupBox grpDevPorts;
		private System.Windows.Forms.RadioButton rdbtn2Ports;
		private System.Windows.Forms.RadioButton rdbtn3Ports;
		private System.Windows.Forms.GroupBox grpRxPath;
		private System.Windows.Forms.Button btnChngRcvPath;
		private System.Windows.Forms.TextBox tbRxPath;
		private System.Windows.Forms.GroupBox grpRcvResultFile;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox chkTimestampBERT;
		private System.Windows.Forms.TextBox txtBERTUUT;
		private System.Windows.Forms.Panel panelStart;
		private System.Windows.Forms.Button btnStop;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.TextBox txtTgtLvl;
		private System.Windows.Forms.TextBox txtTgtBer;
		private System.Windows.Forms.TextBox txtPortSelect;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label24;
		/// <summary>
		/// These result boxes are internal rather than private, so other types in the assembly can
		/// read or update them directly.
		/// </summary>
		internal System.Windows.Forms.TextBox txtPacketRate;
		private System.Windows.Forms.Label label29;
		private System.Windows.Forms.TextBox txtRemainTime;
		private System.Windows.Forms.GroupBox grpBertTestTime;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label25;
		internal System.Windows.Forms.TextBox txtPort0Errors;
		internal System.Windows.Forms.TextBox txtPort1Errors;
		internal System.Windows.Forms.TextBox txtPort2Errors;
		internal System.Windows.Forms.TextBox txtPort0TotRecv;
		internal System.Windows.Forms.TextBox txtPort1TotRecv;
		internal System.Windows.Forms.TextBox txtPort2TotRecv;
		internal System.Windows.Forms.TextBox txtElapsedTime;
		private System.Windows.Forms.Button btnPolling;
		private System.Windows.Forms.Button btnRcvNew;
		private System.Windows.Forms.Button btnStartPrevious;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.Label lblBERTresult;
		private System.Windows.Forms.TabControl RcvOptions;
		private System.Windows.Forms.TabPage tbpgRcvOpts;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.RadioButton rdbtnContMode;
		private System.Windows.Forms.RadioButton rdbtnLevQual;
		private System.Windows.Forms.RadioButton rdbtnLevAccept;
		private System.Windows.Forms.RadioButton rdbtnLevDbg;
		private System.Windows.Forms.GroupBox grpRcvPorts;
		private System.Windows.Forms.Label label37;
		private System.Windows.Forms.Label label36;
		private System.Windows.Forms.Label label35;
		private System.Windows.Forms.GroupBox groupBox15;
		private System.Windows.Forms.Button btnAutoStop;
		private System.Windows.Forms.Label lblMargin;
		private System.Windows.Forms.TextBox txtMargin;
		private System.Windows.Forms.Button btnAutoSet;
		private System.Windows.Forms.TextBox txtLvlConn3;
		private System.Windows.Forms.TextBox txtLvlConn2;
		private System.Windows.Forms.TextBox txtLvlConn1;
		private System.Windows.Forms.CheckBox rcvChkPort2;
		private System.Windows.Forms.CheckBox rcvChkPort1;
		private System.Windows.Forms.CheckBox rcvChkPort0;
		private System.Windows.Forms.Button btnRcvOptsPrevious;
		private System.Windows.Forms.Button btnRcvOptsNext;
		private System.Windows.Forms.CheckBox rcvChkAllPorts;
        
        /// <summary>
        /// The constructor selects this page briefly before moving on to tabDebug3 and then
        /// tabMain.
        /// </summary>
        private TabPage tabDebug;           // KEEP

        private Panel pnlPolling;
		private GroupBox groupBox11;
		private GroupBox grpGpibParms;
		private Label label34;
		private Label label33;
		private TextBox txtCellLoc;
		private TextBox txtSheetName;
		private GroupBox groupBox12;
		private RadioButton rdoGpibRead;
		private RadioButton rdoGpibWrt;
		private RadioButton rdoGpibMeas;
		private RadioButton rdoGpibExe;
		private RadioButton rdoGpibExePoke;
		private Button btnGpibSend;
		private TextBox txtGpibCmd;
		/// <summary>
		/// The constructor adds a TraceOverride listener that writes into this box. It is internal,
		/// so other types in the assembly can also write to it.
		/// </summary>
		internal TextBox txtDebug;
		private ProgressBar progressBar1;
		private Label label14;
		private TabPage tabDebug3;
		private CheckBox chkLocalDUT;
		private Label lblBERTStatus;
		private ListView listView2;
		private ColumnHeader col_1000;
		private ColumnHeader col_Child;
		private ColumnHeader col_Connected;
		private ColumnHeader col_Receive_OK;
		private ColumnHeader col_Disabled;
		private ColumnHeader col_1001;
		private ColumnHeader col_Negotiated_speed;
		private ColumnHeader col_1010;
		private ColumnHeader col_1011;
		private ColumnHeader col_1100;
		private ColumnHeader col_1101;
		private ColumnHeader col_Loop_disable;
		private ColumnHeader col_In_standby;
		private ColumnHeader col_Hard_disable;
		private TextBox txtID;
		private TextBox txtPort;
		private Button btnPopulate;
		private Button btnRefresh;
		private Button btnEnablePort;
		private Button btnGetInfo;
		private Label label1;
		private Button btnDisablePort;
		private Label label2;
		private ListView listView1;
		private ColumnHeader col_field;
		private ColumnHeader col_local;
		private ColumnHeader col_phy_ID;
		private ColumnHeader col_L;
		private ColumnHeader col_gap_cnt;
		private ColumnHeader col_sp;
		private ColumnHeader col_rsv;
		private ColumnHeader col_c;
		private ColumnHeader col_pwr;
		private ColumnHeader col_p0;
		private ColumnHeader col_p1;
		private ColumnHeader col_p2;
		private ColumnHeader col_i;
		private ColumnHeader col_m;
		private ColumnHeader p0Node;
		private ColumnHeader p1Node;
		private ColumnHeader p2Node;
		private ColumnHeader p0Port;
		private ColumnHeader p1Port;
		private ColumnHeader p2Port;
		private ColumnHeader col_Label;
        private TreeView treeView1;
        private TabPage tabDebug4;
        private GroupBox groupBox4;
        private Label labelConnSpdUpdate;
        private GroupBox grpBoxDfltTstLvl;
		private Button btnAutoFind;
		private TextBox txtBoxDfltLevel;
		private Button btnResetAllDflts;
		private Button btnSetAllDflts;
		private GroupBox grpBoxVtgAmplitude;
		private RadioButton rdoPeakAmplitude;
		private RadioButton rdoDiffAmplitude;
		private GroupBox grpConnSpd;
		private RadioButton rxConSpdS800;
		private RadioButton rxConSpdS400;
		private RadioButton rxConSpdS200;
		private RadioButton rxConSpdS100;
		/// <summary>
		/// Public, so code outside this assembly can set the displayed version text.
		/// </summary>
		public Label lantaVelVer;

		private GroupBox grpConn3Cal;
		private ComboBox cmboConn3Sel;
		private Button btnCon3Reset;
		private Button btnCon3Set;
		private GroupBox grpConn3Level;
		private Label label30;
		private Label label21;
		private TextBox txtBoxCon3MvLvl;
		private TrackBar trkBarCalConn3;
		private GroupBox grpConn2Cal;
		private ComboBox cmboConn2Sel;
		private Button btnCon2Reset;
		private Button btnCon2Set;
		private GroupBox grpConn2Level;
		private Label label28;
		private Label label22;
		private TextBox txtBoxCon2MvLvl;
		private TrackBar trkBarCalConn2;
		private GroupBox groupBox8;
		private Button btnCalSaveCgs;
		private System.Windows.Forms.RadioButton doNewCalibrate;
		private System.Windows.Forms.Button calDefaults;
		private System.Windows.Forms.RadioButton useCalAdjSet;
		private GroupBox grpConn1Cal;
		private ComboBox cmboConn1Sel;
		private Button btnCon1Reset;
		private Button btnCon1Set;
		private GroupBox grpConn1Level;
		private Label label26;
		private Label label23;
		private TextBox txtBoxCon1MvLvl;
		private TrackBar trkBarCalConn1;
        /// <summary>
        /// Ends up as the selected tab once the constructor has cycled through the debug pages.
        /// </summary>
        private TabPage tabMain;
        private PictureBox pbLight;
        private PictureBox pbDark;
        /// <summary>
        /// Reset to 0, made visible and then stepped to 5, 10 and 15 by the constructor.
        /// </summary>
        private ProgressBar progMain;
        /// <summary>
        /// Handed to the ELSAVEX constructor and also written by this form. Its final text comes
        /// from whichever of them writes last.
        /// </summary>
        private Label lblMainStatus;
        private Label label27;
        private GroupBox groupBox10;
        private PictureBox pbMain;
		private Button btnRcvFileNext;

		/// <summary>
		/// Win32 Beep from kernel32 takes a frequency in hertz and a duration in milliseconds. It
		/// is public static, so it can be called as frmMain.Beep without an instance.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="Beep")]
		public static extern bool Beep (int freq, int duration);
        
		// Main Form Constructor
		public frmMain()
		{
            // Stored before InitializeComponent; the version lookup that follows reads it.
            thisAssy = Assembly.GetExecutingAssembly();
            // Must come before any control access, because the control fields stay null until this
            // call creates them.
            InitializeComponent();

            var assyName = thisAssy.GetName();
            // Recover the version number from the main project
            // Ex: "1.0.23.0"
            assemVer.Text = String.Format("QP SQT-SSIB App. Ver: {0}.{1}.{2}.{3}"
                , assyName.Version.Major
                , assyName.Version.Minor
                , assyName.Version.Build
                , assyName.Version.Revision);
            // The module's Location is a full file path. GetDirectoryName strips the file name,
            // and the appended backslash lets later names be joined directly.
            mainPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\";
			// This is the Resource manager for all text related to the sqtMain assemblies.
			rcMgr = new ResourceManager("sqtMain.sqtMainResources", Assembly.GetExecutingAssembly());
            // The constructor runs on the UI thread. DoEvents processes pending window messages so
            // the form can repaint during this long setup.
            Application.DoEvents();

            // start with a wait cursor until find resources complete...
            Cursor.Current = Cursors.WaitCursor;
            Application.DoEvents();

            // Each debug page is selected and repainted in turn. The loop ends on tabMain, which
            // is also recorded as the last selected tab.
            tabControl1.SelectedTab = tabDebug;
            Show();
            this.Refresh(); 

            tabControl1.SelectedTab = tabDebug3;
            Show();
            this.Refresh(); 

            tabControl1.SelectedTab = tabMain;
            lastSelectedTab = tabMain;
            Show();
            this.Refresh(); 

            // Debug.Write and WriteLine calls are conditional on the DEBUG symbol. In builds
            // without it, those calls are removed, so nothing reaches txtDebug through this
            // listener.
            System.Diagnostics.Debug.Listeners.Add(new TraceOverride(txtDebug));

            //-----------------------------------------------------------------------+
            Application.DoEvents();
            // Create new QP-SQT Module object...
            lblMainStatus.Text = "Activating QP-SQT...";

            // The module receives the status label, and the constructor then reads its
            // PlugActivated result.
            qSQT = new LantaVel.ELSAVEX(lblMainStatus);

            Application.DoEvents();
            // Initialize progress bar...
            progMain.Value = 0;
            progMain.Visible = true;
            progMain.Refresh();

            Application.DoEvents();
            Thread.Sleep(100);
            progMain.Value = 5;

            Application.DoEvents();
            Thread.Sleep(100);
            progMain.Value = 10;

            Application.DoEvents();
            Thread.Sleep(100);
            progMain.Value = 15;

            Application.DoEvents();
            Thread.Sleep(100);

            // Proceed...
            m_SQTInitialized = qSQT.PlugActivated;
            // When activation fails, only a status message is shown. No events are wired, no
            // connection is attempted, and the local control button keeps its designer settings.
            if (!m_SQTInitialized)
                lblMainStatus.Text = rcMgr.GetString("MsgElsaVexActivateFail");
            else
            {
                // The diagnostics group turns light green and the local control button is enabled,
                // relabelled and coloured, as a visible sign of successful activation.
                grpSQTdiag.BackColor = Color.FromArgb(215, 255, 215);
                btnBERTlocal.BackColor = Color.PaleGreen;
                btnBERTlocal.Text = "Test CTRL";
                btnBERTlocal.Enabled = true;

                // Events are wired before SQTConnect runs, so anything the connection attempt
                // raises can reach its handlers.
                SetSQTEvents();

                // A failed connection attempt does not stop construction. It only leaves a waiting
                // message in the status label.
                if (!SQTConnect(true))
                {
                    lblMainStatus.Text = rcMgr.GetString("MsgWaitForConnection");
                }
            }
            // Runs on both branches, so the wait cursor is cleared whether or not activation
            // succeeded.
            Cursor.Current = Cursors.Default;

            // Enabled whatever the outcome of activation and connection.
            grpRcvResultFile.Enabled = true;

            // Create object instance for global (static) callbacks...
            Me = this;

            Application.DoEvents();
		}

		/// <summary>
		/// Direct pass-through to visaDebug, with no validation and no side effects.
		/// </summary>
		public bool VirtualDevice 
		{
			get {return visaDebug;}
			set {visaDebug = value;}
		}

		/// <summary>
		/// Read-only view of m_lastCnt, which is 0 until it is set elsewhere in the class.
		/// </summary>
		public int LastNodeCnt 
		{
			get {return m_lastCnt;}
		}
		
		/// <summary>
		/// Read-only view of m_NodeCnt, which starts at 0.
		/// </summary>
		public int NodeCnt 
		{
			get {return m_NodeCnt;}
		}

		/// <summary>
		/// Read and write access to m_SQTConnected with no side effects. Setting it does not
		/// connect or disconnect anything.
		/// </summary>
		public bool SQTConnected 
		{
			get { return m_SQTConnected; }
			set { m_SQTConnected = value; }
		}

		// Is either mode currently active?
		public bool ModActive 
		{
			// True when either mode flag is set. Both flags start false, so this reports false
			// until one of them is switched on.
			get {return SQTModActive || SSIBModActive;}
		}
	}
}
