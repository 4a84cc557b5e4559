/*
 * Holds the main window's control references, tuning constants and the shared state flags that the
 * rest of this partial form class reads and writes. The constructor brings the window up in a
 * fixed order. It shows the assembly version, resolves the program folder and loads string
 * resources. It then cycles through the debug tabs and sends Debug output to a text box. Next it
 * creates the QPSQT object and, only if that activates, wires events and tries to connect. The
 * static Me is assigned last, so it stays null until a constructor finishes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;

using System.Reflection;
using System.Resources;
using System.Threading;

using LantaVel;
using NationalInstruments.VisaNS;

namespace sqtMain {
  public partial class frmMain : System.Windows.Forms.Form {
    #region Forms editor components
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Created in the constructor after InitializeComponent, so nothing that runs before that point
    /// can look up resource strings through it.
    /// </summary>
    private System.Resources.ResourceManager rcMgr;
    /// <summary>
    /// Set as the very first step of the constructor; the version label is built from this
    /// assembly's name.
    /// </summary>
    private System.Reflection.Assembly thisAssy;
    private System.Windows.Forms.ListView listViewTmp;
    private System.Windows.Forms.Label label17;
    private System.Windows.Forms.RadioButton radioButton1;
    private System.Windows.Forms.RadioButton rxSelBertBtn;
    private System.Windows.Forms.RadioButton txSelSitBtn;
    private System.Windows.Forms.RadioButton txSelDSSitBtn;
    private System.Windows.Forms.Panel pnlNewStuff;
    private System.Windows.Forms.RadioButton radioButton4;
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
    private TabControl tabControl1;
    private TabPage tabBERT;
    private Panel pnlBERTcentering;
    private GroupBox grpBertNodes;
    private PictureBox pbRcvUUTConn;
    private Button btnLp0;
    private Button btnDp2;
    private Button btnDp1;
    private Button btnDp0;
    private Button btnC0;
    private Button btnB0;
    private Button btnA0;
    private Button btnD3;
    private Button btnD2;
    private Button btnD1;
    private Button btnBERTphy2;
    private Button btnBERTphy3;
    private Button btnBERTdut;
    private Button btnBERTphy1;
    private Button btnBERTlocal;
    private PictureBox pbConnL1;
    private PictureBox pbConnD1;
    private PictureBox pbConnD2;
    private PictureBox pbConnD3;
    private GroupBox grpSQTdiag;
    private Label label18;
    private PictureBox pbSQTmask;
    private Label lblBERTNodesWorking;
    private GroupBox grpUnkNodes;
    private Button btnBERTunk;
    private GroupBox grpRcvTest;
    private GroupBox groupBox5;
    private Label lblBERTresult;
    private TabControl RcvOptions;
    private TabPage tbpgRcvOpts;
    private GroupBox groupBox6;
    private RadioButton rdbtnContMode;
    private RadioButton rdbtnLevQual;
    private RadioButton rdbtnLevAccept;
    private RadioButton rdbtnLevDbg;
    private GroupBox grpRcvPorts;
    private Label label37;
    private Label label36;
    private Label label35;
    private GroupBox groupBox15;
    private Button btnAutoStop;
    private Label lblMargin;
    private TextBox txtMargin;
    private Button btnAutoSet;
    private TextBox txtLvlConn3;
    private TextBox txtLvlConn2;
    private TextBox txtLvlConn1;
    private CheckBox rcvChkPort2;
    private CheckBox rcvChkPort1;
    private CheckBox rcvChkPort0;
    private Button btnRcvOptsPrevious;
    private Button btnRcvOptsNext;
    private CheckBox rcvChkAllPorts;
    private TabPage tabDebug;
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
    /// Becomes the target of a TraceOverride listener in the constructor. Being internal, other
    /// classes in this assembly can also write to it directly.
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
    private RadioButton doNewCalibrate;
    private Button calDefaults;
    private RadioButton useCalAdjSet;
    private GroupBox grpConn1Cal;
    private ComboBox cmboConn1Sel;
    private Button btnCon1Reset;
    private Button btnCon1Set;
    private GroupBox grpConn1Level;
    private Label label26;
    private Label label23;
    private TextBox txtBoxCon1MvLvl;
    private TrackBar trkBarCalConn1;
    private TabPage tabMain;
    private PictureBox pbLight;
    private PictureBox pbDark;
    private ProgressBar progMain;
    private Label lblMainStatus;
    private Label label27;
    private GroupBox groupBox10;
    private PictureBox pbMain;
    private TabPage tabSIT;
    private Panel pnlSITcentering;
    private GroupBox grpTxTest;
    private Button btnSelScope;
    private TabControl tabTxOptions;
    private TabPage tbTxOptions;
    private GroupBox grpMeasType;
    private RadioButton rdbDiffMeas;
    private CheckBox ckSigEndMeas;
    private GroupBox grpTestPos;
    private RadioButton rdbRxPos;
    private RadioButton rdbTxPos;
    private GroupBox grpTestStd;
    private GroupBox grpBxMIL;
    private RadioButton rdoMILPassive;
    private RadioButton rdoMILActive;
    private RadioButton rdbStdMIL;
    private RadioButton rdbStdSTP;
    private GroupBox grpSpeedOpts;
    private RadioButton txToneSpdS100;
    private RadioButton txToneSpdS3200;
    private RadioButton txToneSpdS200;
    private RadioButton txToneSpdS1600;
    private RadioButton txToneSpdS400;
    private RadioButton txToneSpdS800;
    private GroupBox groupBox2;
    private CheckBox txChkPort2;
    private CheckBox txChkPort1;
    private CheckBox txchkAllPorts;
    private CheckBox txChkPort0;
    private Button btnTxOptsNext;
    private Button btnTxOptsBack;
    private TabPage ttbTxAdvanced;
    private Button btnSSIBtstTrg;
    private GroupBox grpToneConfig;
    private Button btnTestTone;
    private GroupBox scopeTrgDelay;
    private Label label20;
    private NumericUpDown trgDelayUpDwn;
    private Label label16;
    private NumericUpDown toneRegOffUpDwn;
    private GroupBox groupBox14;
    private Label label15;
    private NumericUpDown spdWAckUpDwn;
    private Label label6;
    private NumericUpDown spdNoAckUpDwn;
    private Label label3;
    private NumericUpDown bSpdUpDwn;
    private CheckBox chkTxViewXLFile;
    private Label labelMultiPt;
    private GroupBox groupBox1;
    private Label lblSITstatus;
    private Button btnRtryStep;
    private Button btnReAcquire;
    private Button btnBkStep;
    private Button btnTestEnd;
    private PictureBox pbSITsteps;
    private Panel pnlTxResultFileName;
    private GroupBox grpTxPath;
    private Button btnNewTxPath;
    private TextBox tbTxPath;
    private Button btnSITgo;
    private GroupBox grpSITFilename;
    private Label label19;
    private CheckBox chkAppendTxTimestamp;
    private TextBox txtRunLabel;
    private GroupBox grpTxMap;
    private Button btnExcel_map;
    private Button btnGND1;
    private Button btnTP1;
    private Button btnGND2;
    private Button btnTP2;
    private Button btnGND0;
    private Button btnCh1;
    private Button btnTP0;
    private PictureBox pbCh1a;
    private PictureBox pbCh1b;
    private PictureBox pbHighlight;
    private Button btnSITfpga;
    private Button btnAuxTrig;
    private Button btnSQTtrg;
    private PictureBox pbConnTrigger;
    private PictureBox pbSQTTopSitMap;
    private PictureBox pbSITSystemMapTop;
    private Button btnLocalGPIB;
    private Button btnSITlocal;
    private PictureBox pbConnSITlocal;
    private Button btnFixConn;
    private GroupBox grpTestFixture;
    private Label lbSITfixture;
    private PictureBox pictureBox13;
    private GroupBox grpSITport2;
    private CheckBox chkSITport2;
    private GroupBox grpSITport1;
    private CheckBox chkSITport1;
    private GroupBox grpSITport0;
    private CheckBox chkSITport0;
    private Button btnDUT_SIT;
    private PictureBox pbDUT1;
    private PictureBox pbDUT2;
    private PictureBox pbDUT0;
    private PictureBox pbConnFixture;
    private GroupBox grpScope;
    private GroupBox groupBox16;
    private Label lblScopeTitle;
    private PictureBox pbConnGPIB;
    private GroupBox grpSITlocal;
    private Label label31;
    private GroupBox grpSITSQT;
    private Label label32;
    private Label lblSITmapUpdating;
    private Panel RcvResultFileName;
    private Button btnConnectBack;
    private GroupBox groupBox13;
    private CheckBox chkTstP2;
    private CheckBox chkTstP1;
    private CheckBox chkTstP0;
    private GroupBox grpDevPorts;
    private RadioButton rdbtn2Ports;
    private RadioButton rdbtn3Ports;
    private GroupBox grpRxPath;
    private Button btnChngRcvPath;
    private TextBox tbRxPath;
    private Button btnRcvFileNext;
    private GroupBox grpRcvResultFile;
    private Label label5;
    private CheckBox chkTimestampBERT;
    private TextBox txtBERTUUT;
    private Panel panelStart;
    private Button btnStop;
    private GroupBox groupBox7;
    private TextBox txtTgtLvl;
    private TextBox txtTgtBer;
    private TextBox txtPortSelect;
    private Label label8;
    private Label label7;
    private Label label4;
    private Label label24;
    /// <summary>
    /// Internal rather than private, like the error and received-count boxes below, so code
    /// elsewhere in the assembly can write live BERT figures into them.
    /// </summary>
    internal TextBox txtPacketRate;
    private Label label29;
    private TextBox txtRemainTime;
    private GroupBox grpBertTestTime;
    private Label label13;
    private Label label12;
    private Label label11;
    private Label label10;
    private Label label9;
    private Label label25;
    internal TextBox txtPort0Errors;
    internal TextBox txtPort1Errors;
    internal TextBox txtPort2Errors;
    internal TextBox txtPort0TotRecv;
    internal TextBox txtPort1TotRecv;
    internal TextBox txtPort2TotRecv;
    internal TextBox txtElapsedTime;
    private Button btnPolling;
    private Button btnRcvNew;
    private Button btnStartPrevious;
    #endregion

    private const int MAXRCVLEVEL = 450;  // maximum level at a received connection - empiric 
    private const int MAXDACVAL = 255;    // highest value for 8-bit DAC
    /// <summary>
    /// to prevent connector misconnects - modified in increments by rcvLvlAutoSet()
    /// </summary>
    private const int MAX_OUT_DELTA = 20; // max amount to incr or decr level 
    /// <summary>
    /// Three distinct non-zero codes, so a zero result cannot be mistaken for any of them.
    /// </summary>
    private const int NOPKTSRCVD = 1;
    private const int NOCONNECTION = 2;
    private const int NOTXENABLE = 3;
    private const int POLL_DELAY = 200;
    /// <summary>
    /// Scope readings TakeMeasurement takes before an out-of-range reading counts as a failure.
    /// </summary>
    private const int MAX_MEAS_TRIES = 10;
    /// <summary>
    /// 65536 is 2^16, the number of distinct values an unsigned 16-bit count can take (0 to 65535).
    /// </summary>
    private const int ROLLOVER_SIZE = 65536;
    /// <summary>
    /// Decimal mega (1,000,000), not the binary 1,048,576.
    /// </summary>
    private const int MB_PER_SEC = 1000000;
    /// <summary>
    /// A bare file name with no folder part; where it resolves depends on the directory it is later
    /// combined with.
    /// </summary>
    private const string DFLT_TX_PATH = "TxPath.txt";
    private const string DFLT_RX_PATH = "RxPath.txt";
    private const int MAX_TONE_CNT = 32;
    private const int TRG_DELAY_INC = 667;
    /// <summary>
    /// Unlike the const limits above, this pair are instance fields and so can be changed at run
    /// time.
    /// </summary>
    private int m_HighestLvl = 752;       // highest level returned at incoming node with all attenuators removed
    private int m_LowestLvl = 67;         // lowest level returned at incoming node with all attenuators installed
                                          // (this is a starting point) 
    private int m_UUTtestLevel = 1;
    /// <summary>
    /// The defaults span ports 0 to 2. That matches the three per-port check boxes on each page and
    /// m_ThreePortDevice starting true.
    /// </summary>
    private int m_startPort = 0;
    private int m_endPort = 2;

    /// <summary>
    /// Same 255 as MAXDACVAL, but an ordinary field, so it can be reassigned.
    /// </summary>
    private int MAXRCVSLIDER = 255;
    private int m_PortsToTest = 0;
    private int m_lastCnt = 0;
    private int m_NodeCnt = 0;
    /// <summary>
    /// This field and lastPortTested start at -1, outside the port numbers 0 to 2, so no port
    /// counts as ready or tested at startup.
    /// </summary>
    private int readyForPort = -1;
    private int lastPortTested = -1;
    private int m_SSIBIntStepCnt = 0;
    private int m_lastSpeed = 0;
    private int ampScale = 1;

    /// <summary>
    /// The current, previous and previous single-ended SIT modes all start as SIT_INACTIVE.
    /// </summary>
    private SITstate m_SITmode = SITstate.SIT_INACTIVE;
    private SITstate m_lastSITmode = SITstate.SIT_INACTIVE;
    private SITstate m_lastSE_SITmode = SITstate.SIT_INACTIVE;

    /// <summary>
    /// The receive test speed and the maximum connection speed both start at S800.
    /// </summary>
    private LantaVel.CONN_SPEEDK m_RxTestSpeed = LantaVel.CONN_SPEEDK.SPEEDk_S800;
    private LantaVel.CONN_SPEEDK maxConnSpeed = LantaVel.CONN_SPEEDK.SPEEDk_S800;

    private bool m_SSIB_SinglePort = false;
    private bool m_SSIBmodeA = false;
    private bool m_SITAutomation = false;
    private bool m_BERTLvlChange = false;
    private bool m_UUTConnected = false;
    private bool m_Level4Mode = false;
    private bool m_PortInitComplete = false;
    private bool m_ThreePortDevice = true;
    private bool doTestLoop = false;
    private bool localShutdown = false;
    private bool RxInitExcel_status = false;
    private bool TxInitExcel_status = false;
    private bool SQTModActive = false;
    private bool m_doUpdate = true;
    private bool m_btnStop = false;
    private bool m_SQTConnected = false;
    private bool m_SQTInitialized = false;
    /// <summary>
    /// Unlike most flags here, both removal flags start true, so the modules are treated as removed
    /// until something clears them.
    /// </summary>
    private bool m_SQTRemoved = true;
    private bool m_SSIBRemoved = true;
    private bool m_rdBtnConClick = false;
    private bool m_ToneCntTestBusy = false;
    private bool SIBOnly = false;
    private bool sitDEPortTestDone = false;
    private bool sitSEPortTestDone = false;
    private bool sitSEinProcess = false;
    private bool sitResultsSaved = false;
    private bool bertResultsSaved = false;
    private bool openFileWarn = false;
    private bool m_bXLsmSupport = false;
    private bool SSIBModActive = false;
    private bool SSIBTestActive = false;
    private bool SSIBTestInProcess = false;
    private bool b_mEndTest = false;
    private bool b_mBackStep = false;

    /// <summary>
    /// Null until the constructor creates it. Public, together with findLevel, so other classes can
    /// reach the device object through the form.
    /// </summary>
    public LantaVel.QPSQT qSQT = null;
    public LantaVel.Level findLevel = null;
    private LantaVel.Config cfgData = null;

    /// <summary>
    /// Set to tabMain by the constructor once the startup tab cycling has ended.
    /// </summary>
    private System.Windows.Forms.TabPage lastSelectedTab = null;

    /// <summary>
    /// Starts as the literal "NONE" rather than null.
    /// </summary>
    private string curInit = "NONE";
    private string RxCopyExcelFilename = "copyfile";
    private string TxCopyExcelFilename = "copyfile";
    /// <summary>
    /// Filled in by the constructor with the executable's folder plus a trailing backslash, so a
    /// file name can be appended with no separator.
    /// </summary>
    private string mainPath = null;

    /// <summary>
    /// Win32 Beep from kernel32: frequency in hertz and duration in milliseconds; the call blocks
    /// until the tone ends.
    /// </summary>
    [DllImport("kernel32.dll")]
    public static extern bool Beep(int freq, int duration);

    /// <summary>
    /// Null here; the constructor does not start any thread.
    /// </summary>
    private System.Threading.Thread pollingThread = null;

    /// <summary>
    /// All five connection references start null; the constructor assigns none of them.
    /// </summary>
    internal LantaVel.Connection Connector1 = null;
    internal LantaVel.Connection Connector2 = null;
    internal LantaVel.Connection Connector3 = null;
    internal LantaVel.Connection disableNode = null;
    internal LantaVel.Connection sendNode = null;

    private string currentConnection = "";
    private int virtualModeCount = 0;
    private bool visaDebug = false;
    /// <summary>
    /// Reads and writes visaDebug only, with no other side effect.
    /// </summary>
    public bool VirtualDevice { get { return visaDebug; } set { this.visaDebug = value; } }

    public frmMain() {
      // Must run before the version label is built, which reads this assembly's name.
      thisAssy = Assembly.GetExecutingAssembly();
      InitializeComponent();

      // display assembly version number
      AssemblyName aName = thisAssy.GetName();
      assemVer.Text = String.Format("QP SQT-SSIB App. Ver: {0}.{1}.{2}.{3}",
        aName.Version.Major, aName.Version.Minor, aName.Version.Build, aName.Version.Revision);

      // get main path
      mainPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\";

      // Form resource manager
      rcMgr = new System.Resources.ResourceManager("sqtMain.sqtMainResources", System.Reflection.Assembly.GetExecutingAssembly());
      // Pumps pending window messages so updates made so far can paint while the constructor is
      // still running.
      Application.DoEvents();

      System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
      Application.DoEvents();

      // Selects and paints tabDebug, then tabDebug3, so each page is shown once before the window
      // settles on tabMain. Show makes the form visible while construction is still running.
      tabControl1.SelectedTab = tabDebug;
      Show();
      Refresh();
      tabControl1.SelectedTab = tabDebug3;
      Show();
      Refresh();

      tabControl1.SelectedTab = tabMain;
      // Keeps lastSelectedTab in step with the tab that is actually selected at the end of
      // startup.
      lastSelectedTab = tabMain;
      Show();
      Refresh();

      // From here on, Debug output also goes to txtDebug. Debug calls are only compiled when DEBUG
      // is defined, so a build without it writes nothing there.
      Debug.Listeners.Add(new TraceOverride(txtDebug));
      Application.DoEvents();

      lblMainStatus.Text = "Activating QP-SQT...";
      // The status label is handed to QPSQT, so that object can change the label's text itself.
      qSQT = new LantaVel.QPSQT(lblMainStatus);
      Application.DoEvents();

      // Four 100 ms sleeps step the bar through 0, 5, 10 and 15. This blocks the UI thread for
      // about 400 ms, and DoEvents lets each step paint.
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
      
      // The activation result is read only after the pauses above. Every later startup branch
      // depends on this flag.
      m_SQTInitialized = qSQT.PlugActivated;

      // On failure, only the status message changes. No events are wired, no connection is
      // attempted, and btnBERTlocal keeps its designer settings.
      if (!m_SQTInitialized)
        lblMainStatus.Text = rcMgr.GetString("MsgQPsqtActivateFail");
      else {
        // Tints the diagnostic group light green (RGB 215, 255, 215) to show activation succeeded.
        grpSQTdiag.BackColor = Color.FromArgb(215, 255, 215);

        btnBERTlocal.BackColor = Color.PaleGreen;
        btnBERTlocal.Text = "Test CTRL";
        btnBERTlocal.Enabled = true;
        // Events are wired before SQTConnect runs, so the handlers are in place during the
        // connection attempt.
        SetSQTEvents();
        // A successful connection leaves the label untouched; only a failure replaces it with the
        // wait message.
        if (!SQTConnect(true))
          lblMainStatus.Text = rcMgr.GetString("MsgWaitForConnection");
      }

      // Restores the normal cursor on both the success and the failure path.
      System.Windows.Forms.Cursor.Current = Cursors.Default;

      // Enabled whether or not the device activated.
      grpRcvResultFile.Enabled = true;

      // Assigned at the very end, so frmMain.Me is null for any code that runs while this
      // constructor is still executing.
      Me = this;

      Application.DoEvents();
    }
    /// <summary>
    /// One static slot. Constructing a second frmMain would overwrite it with the newer form.
    /// </summary>
    public static frmMain Me;

    /// <summary>
    /// Returns m_lastCnt. Like NodeCnt it is read-only, so the counts can only be changed from
    /// inside the form.
    /// </summary>
    public int LastNodeCnt {
      get { return m_lastCnt; }
    }
    public int NodeCnt {
      get { return m_NodeCnt; }
    }
    /// <summary>
    /// The only one of these properties with a setter, so code outside the form can change the
    /// connection flag directly.
    /// </summary>
    public bool SQTConnected {
      get { return m_SQTConnected; }
      set { m_SQTConnected = value; }
    }
    /// <summary>
    /// True when either the SQT or the SSIB module flag is set, and false only when both are clear.
    /// </summary>
    public bool ModActive {
      get { return SQTModActive || SSIBModActive; }
    }
  }
}
