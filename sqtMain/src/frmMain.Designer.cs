using System;
using System.Windows.Forms;
using lantaVel;

namespace sqtMain
{
    public partial class frmMain : Form
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.listViewTmp = new System.Windows.Forms.ListView();
            this.pnlNewStuff = new System.Windows.Forms.Panel();
            this.assemVer = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.btnConfigure = new System.Windows.Forms.RadioButton();
            this.dSelDebugBtn = new System.Windows.Forms.RadioButton();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.txSelSitBtn = new System.Windows.Forms.RadioButton();
            this.txSelDSSitBtn = new System.Windows.Forms.RadioButton();
            this.rxSelBertBtn = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label17 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabBERT = new System.Windows.Forms.TabPage();
            this.pnlBERTcentering = new System.Windows.Forms.Panel();
            this.grpBertNodes = new System.Windows.Forms.GroupBox();
            this.pbRcvUUTConn = new System.Windows.Forms.PictureBox();
            this.btnLp0 = new System.Windows.Forms.Button();
            this.btnDp2 = new System.Windows.Forms.Button();
            this.btnDp1 = new System.Windows.Forms.Button();
            this.btnDp0 = new System.Windows.Forms.Button();
            this.btnC0 = new System.Windows.Forms.Button();
            this.btnB0 = new System.Windows.Forms.Button();
            this.btnA0 = new System.Windows.Forms.Button();
            this.btnD3 = new System.Windows.Forms.Button();
            this.btnD2 = new System.Windows.Forms.Button();
            this.btnD1 = new System.Windows.Forms.Button();
            this.btnBERTphy2 = new System.Windows.Forms.Button();
            this.btnBERTphy3 = new System.Windows.Forms.Button();
            this.btnBERTdut = new System.Windows.Forms.Button();
            this.btnBERTphy1 = new System.Windows.Forms.Button();
            this.btnBERTlocal = new System.Windows.Forms.Button();
            this.pbConnL1 = new System.Windows.Forms.PictureBox();
            this.pbConnD1 = new System.Windows.Forms.PictureBox();
            this.pbConnD2 = new System.Windows.Forms.PictureBox();
            this.pbConnD3 = new System.Windows.Forms.PictureBox();
            this.grpSQTdiag = new System.Windows.Forms.GroupBox();
            this.label18 = new System.Windows.Forms.Label();
            this.pbSQTmask = new System.Windows.Forms.PictureBox();
            this.lblBERTNodesWorking = new System.Windows.Forms.Label();
            this.grpUnkNodes = new System.Windows.Forms.GroupBox();
            this.btnBERTunk = new System.Windows.Forms.Button();
            this.grpRcvTest = new System.Windows.Forms.GroupBox();
            this.RcvResultFileName = new System.Windows.Forms.Panel();
            this.btnConnectBack = new System.Windows.Forms.Button();
            this.groupBox13 = new System.Windows.Forms.GroupBox();
            this.chkTstP2 = new System.Windows.Forms.CheckBox();
            this.chkTstP1 = new System.Windows.Forms.CheckBox();
            this.chkTstP0 = new System.Windows.Forms.CheckBox();
            this.grpDevPorts = new System.Windows.Forms.GroupBox();
            this.rdbtn2Ports = new System.Windows.Forms.RadioButton();
            this.rdbtn3Ports = new System.Windows.Forms.RadioButton();
            this.grpRxPath = new System.Windows.Forms.GroupBox();
            this.btnChngRcvPath = new System.Windows.Forms.Button();
            this.tbRxPath = new System.Windows.Forms.TextBox();
            this.btnRcvFileNext = new System.Windows.Forms.Button();
            this.grpRcvResultFile = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.chkTimestampBERT = new System.Windows.Forms.CheckBox();
            this.txtBERTUUT = new System.Windows.Forms.TextBox();
            this.panelStart = new System.Windows.Forms.Panel();
            this.btnStop = new System.Windows.Forms.Button();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.txtTgtLvl = new System.Windows.Forms.TextBox();
            this.txtTgtBer = new System.Windows.Forms.TextBox();
            this.txtPortSelect = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.txtPacketRate = new System.Windows.Forms.TextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.txtRemainTime = new System.Windows.Forms.TextBox();
            this.grpBertTestTime = new System.Windows.Forms.GroupBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.txtPort0Errors = new System.Windows.Forms.TextBox();
            this.txtPort1Errors = new System.Windows.Forms.TextBox();
            this.txtPort2Errors = new System.Windows.Forms.TextBox();
            this.txtPort0TotRecv = new System.Windows.Forms.TextBox();
            this.txtPort1TotRecv = new System.Windows.Forms.TextBox();
            this.txtPort2TotRecv = new System.Windows.Forms.TextBox();
            this.txtElapsedTime = new System.Windows.Forms.TextBox();
            this.btnPolling = new System.Windows.Forms.Button();
            this.btnRcvNew = new System.Windows.Forms.Button();
            this.btnStartPrevious = new System.Windows.Forms.Button();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.lblBERTresult = new System.Windows.Forms.Label();
            this.RcvOptions = new System.Windows.Forms.TabControl();
            this.tbpgRcvOpts = new System.Windows.Forms.TabPage();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.rdbtnContMode = new System.Windows.Forms.RadioButton();
            this.rdbtnLevQual = new System.Windows.Forms.RadioButton();
            this.rdbtnLevAccept = new System.Windows.Forms.RadioButton();
            this.rdbtnLevDbg = new System.Windows.Forms.RadioButton();
            this.grpRcvPorts = new System.Windows.Forms.GroupBox();
            this.label37 = new System.Windows.Forms.Label();
            this.label36 = new System.Windows.Forms.Label();
            this.label35 = new System.Windows.Forms.Label();
            this.groupBox15 = new System.Windows.Forms.GroupBox();
            this.btnAutoStop = new System.Windows.Forms.Button();
            this.lblMargin = new System.Windows.Forms.Label();
            this.txtMargin = new System.Windows.Forms.TextBox();
            this.btnAutoSet = new System.Windows.Forms.Button();
            this.txtLvlConn3 = new System.Windows.Forms.TextBox();
            this.txtLvlConn2 = new System.Windows.Forms.TextBox();
            this.txtLvlConn1 = new System.Windows.Forms.TextBox();
            this.rcvChkPort2 = new System.Windows.Forms.CheckBox();
            this.rcvChkPort1 = new System.Windows.Forms.CheckBox();
            this.rcvChkPort0 = new System.Windows.Forms.CheckBox();
            this.btnRcvOptsPrevious = new System.Windows.Forms.Button();
            this.btnRcvOptsNext = new System.Windows.Forms.Button();
            this.rcvChkAllPorts = new System.Windows.Forms.CheckBox();
            this.tabDebug = new System.Windows.Forms.TabPage();
            this.pnlPolling = new System.Windows.Forms.Panel();
            this.groupBox11 = new System.Windows.Forms.GroupBox();
            this.grpGpibParms = new System.Windows.Forms.GroupBox();
            this.label34 = new System.Windows.Forms.Label();
            this.label33 = new System.Windows.Forms.Label();
            this.txtCellLoc = new System.Windows.Forms.TextBox();
            this.txtSheetName = new System.Windows.Forms.TextBox();
            this.groupBox12 = new System.Windows.Forms.GroupBox();
            this.rdoGpibRead = new System.Windows.Forms.RadioButton();
            this.rdoGpibWrt = new System.Windows.Forms.RadioButton();
            this.rdoGpibMeas = new System.Windows.Forms.RadioButton();
            this.rdoGpibExe = new System.Windows.Forms.RadioButton();
            this.rdoGpibExePoke = new System.Windows.Forms.RadioButton();
            this.btnGpibSend = new System.Windows.Forms.Button();
            this.txtGpibCmd = new System.Windows.Forms.TextBox();
            this.txtDebug = new System.Windows.Forms.TextBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label14 = new System.Windows.Forms.Label();
            this.tabDebug3 = new System.Windows.Forms.TabPage();
            this.chkLocalDUT = new System.Windows.Forms.CheckBox();
            this.lblBERTStatus = new System.Windows.Forms.Label();
            this.listView2 = new System.Windows.Forms.ListView();
            this.col_1000 = new System.Windows.Forms.ColumnHeader();
            this.col_Child = new System.Windows.Forms.ColumnHeader();
            this.col_Connected = new System.Windows.Forms.ColumnHeader();
            this.col_Receive_OK = new System.Windows.Forms.ColumnHeader();
            this.col_Disabled = new System.Windows.Forms.ColumnHeader();
            this.col_1001 = new System.Windows.Forms.ColumnHeader();
            this.col_Negotiated_speed = new System.Windows.Forms.ColumnHeader();
            this.col_1010 = new System.Windows.Forms.ColumnHeader();
            this.col_1011 = new System.Windows.Forms.ColumnHeader();
            this.col_1100 = new System.Windows.Forms.ColumnHeader();
            this.col_1101 = new System.Windows.Forms.ColumnHeader();
            this.col_Loop_disable = new System.Windows.Forms.ColumnHeader();
            this.col_In_standby = new System.Windows.Forms.ColumnHeader();
            this.col_Hard_disable = new System.Windows.Forms.ColumnHeader();
            this.txtID = new System.Windows.Forms.TextBox();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.btnPopulate = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnEnablePort = new System.Windows.Forms.Button();
            this.btnGetInfo = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btnDisablePort = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.listView1 = new System.Windows.Forms.ListView();
            this.col_field = new System.Windows.Forms.ColumnHeader();
            this.col_local = new System.Windows.Forms.ColumnHeader();
            this.col_phy_ID = new System.Windows.Forms.ColumnHeader();
            this.col_L = new System.Windows.Forms.ColumnHeader();
            this.col_gap_cnt = new System.Windows.Forms.ColumnHeader();
            this.col_sp = new System.Windows.Forms.ColumnHeader();
            this.col_rsv = new System.Windows.Forms.ColumnHeader();
            this.col_c = new System.Windows.Forms.ColumnHeader();
            this.col_pwr = new System.Windows.Forms.ColumnHeader();
            this.col_p0 = new System.Windows.Forms.ColumnHeader();
            this.col_p1 = new System.Windows.Forms.ColumnHeader();
            this.col_p2 = new System.Windows.Forms.ColumnHeader();
            this.col_i = new System.Windows.Forms.ColumnHeader();
            this.col_m = new System.Windows.Forms.ColumnHeader();
            this.p0Node = new System.Windows.Forms.ColumnHeader();
            this.p1Node = new System.Windows.Forms.ColumnHeader();
            this.p2Node = new System.Windows.Forms.ColumnHeader();
            this.p0Port = new System.Windows.Forms.ColumnHeader();
            this.p1Port = new System.Windows.Forms.ColumnHeader();
            this.p2Port = new System.Windows.Forms.ColumnHeader();
            this.col_Label = new System.Windows.Forms.ColumnHeader();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.tabDebug4 = new System.Windows.Forms.TabPage();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.labelConnSpdUpdate = new System.Windows.Forms.Label();
            this.grpBoxDfltTstLvl = new System.Windows.Forms.GroupBox();
            this.btnAutoFind = new System.Windows.Forms.Button();
            this.txtBoxDfltLevel = new System.Windows.Forms.TextBox();
            this.btnResetAllDflts = new System.Windows.Forms.Button();
            this.btnSetAllDflts = new System.Windows.Forms.Button();
            this.grpBoxVtgAmplitude = new System.Windows.Forms.GroupBox();
            this.rdoPeakAmplitude = new System.Windows.Forms.RadioButton();
            this.rdoDiffAmplitude = new System.Windows.Forms.RadioButton();
            this.grpConnSpd = new System.Windows.Forms.GroupBox();
            this.rxConSpdS800 = new System.Windows.Forms.RadioButton();
            this.rxConSpdS400 = new System.Windows.Forms.RadioButton();
            this.rxConSpdS200 = new System.Windows.Forms.RadioButton();
            this.rxConSpdS100 = new System.Windows.Forms.RadioButton();
            this.lantaVelVer = new System.Windows.Forms.Label();
            this.grpConn3Cal = new System.Windows.Forms.GroupBox();
            this.cmboConn3Sel = new System.Windows.Forms.ComboBox();
            this.btnCon3Reset = new System.Windows.Forms.Button();
            this.btnCon3Set = new System.Windows.Forms.Button();
            this.grpConn3Level = new System.Windows.Forms.GroupBox();
            this.label30 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.txtBoxCon3MvLvl = new System.Windows.Forms.TextBox();
            this.trkBarCalConn3 = new System.Windows.Forms.TrackBar();
            this.grpConn2Cal = new System.Windows.Forms.GroupBox();
            this.cmboConn2Sel = new System.Windows.Forms.ComboBox();
            this.btnCon2Reset = new System.Windows.Forms.Button();
            this.btnCon2Set = new System.Windows.Forms.Button();
            this.grpConn2Level = new System.Windows.Forms.GroupBox();
            this.label28 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.txtBoxCon2MvLvl = new System.Windows.Forms.TextBox();
            this.trkBarCalConn2 = new System.Windows.Forms.TrackBar();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.btnCalSaveCgs = new System.Windows.Forms.Button();
            this.doNewCalibrate = new System.Windows.Forms.RadioButton();
            this.calDefaults = new System.Windows.Forms.Button();
            this.useCalAdjSet = new System.Windows.Forms.RadioButton();
            this.grpConn1Cal = new System.Windows.Forms.GroupBox();
            this.cmboConn1Sel = new System.Windows.Forms.ComboBox();
            this.btnCon1Reset = new System.Windows.Forms.Button();
            this.btnCon1Set = new System.Windows.Forms.Button();
            this.grpConn1Level = new System.Windows.Forms.GroupBox();
            this.label26 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.txtBoxCon1MvLvl = new System.Windows.Forms.TextBox();
            this.trkBarCalConn1 = new System.Windows.Forms.TrackBar();
            this.tabMain = new System.Windows.Forms.TabPage();
            this.pbLight = new System.Windows.Forms.PictureBox();
            this.pbDark = new System.Windows.Forms.PictureBox();
            this.progMain = new System.Windows.Forms.ProgressBar();
            this.lblMainStatus = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.pbMain = new System.Windows.Forms.PictureBox();
            this.txtStatus = new System.Windows.Forms.Label();
            this.radioButton7 = new System.Windows.Forms.RadioButton();
            this.tbpgRcvAdvs = new System.Windows.Forms.TabPage();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.tstSpdS800 = new System.Windows.Forms.RadioButton();
            this.tstSpdS400 = new System.Windows.Forms.RadioButton();
            this.tstSpdS200 = new System.Windows.Forms.RadioButton();
            this.tstSpdS100 = new System.Windows.Forms.RadioButton();
            this.grpBERTOptions = new System.Windows.Forms.GroupBox();
            this.rdoCustom = new System.Windows.Forms.RadioButton();
            this.lblMV = new System.Windows.Forms.Label();
            this.rdoSQTdflt = new System.Windows.Forms.RadioButton();
            this.trackBarCustom = new System.Windows.Forms.TrackBar();
            this.chkContMode = new System.Windows.Forms.CheckBox();
            this.chkViewXL = new System.Windows.Forms.CheckBox();
            this.lastSelectedTab = new System.Windows.Forms.TabPage();
            this.cfgTonetoolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlSITcentering = new System.Windows.Forms.Panel();
            this.grpTxMap = new System.Windows.Forms.GroupBox();
            this.lblSITmapUpdating = new System.Windows.Forms.Label();
            this.grpSITSQT = new System.Windows.Forms.GroupBox();
            this.label32 = new System.Windows.Forms.Label();
            this.grpSITlocal = new System.Windows.Forms.GroupBox();
            this.label31 = new System.Windows.Forms.Label();
            this.pbConnGPIB = new System.Windows.Forms.PictureBox();
            this.grpScope = new System.Windows.Forms.GroupBox();
            this.groupBox16 = new System.Windows.Forms.GroupBox();
            this.lblScopeTitle = new System.Windows.Forms.Label();
            this.pbConnFixture = new System.Windows.Forms.PictureBox();
            this.pbDUT0 = new System.Windows.Forms.PictureBox();
            this.pbDUT2 = new System.Windows.Forms.PictureBox();
            this.pbDUT1 = new System.Windows.Forms.PictureBox();
            this.btnDUT_SIT = new System.Windows.Forms.Button();
            this.grpTestFixture = new System.Windows.Forms.GroupBox();
            this.grpSITport0 = new System.Windows.Forms.GroupBox();
            this.chkSITport0 = new System.Windows.Forms.CheckBox();
            this.grpSITport1 = new System.Windows.Forms.GroupBox();
            this.chkSITport1 = new System.Windows.Forms.CheckBox();
            this.grpSITport2 = new System.Windows.Forms.GroupBox();
            this.chkSITport2 = new System.Windows.Forms.CheckBox();
            this.pictureBox13 = new System.Windows.Forms.PictureBox();
            this.lbSITfixture = new System.Windows.Forms.Label();
            this.btnFixConn = new System.Windows.Forms.Button();
            this.pbConnSITlocal = new System.Windows.Forms.PictureBox();
            this.btnSITlocal = new System.Windows.Forms.Button();
            this.btnLocalGPIB = new System.Windows.Forms.Button();
            this.pbSITSystemMapTop = new System.Windows.Forms.PictureBox();
            this.pbSQTTopSitMap = new System.Windows.Forms.PictureBox();
            this.pbConnTrigger = new System.Windows.Forms.PictureBox();
            this.btnSQTtrg = new System.Windows.Forms.Button();
            this.btnAuxTrig = new System.Windows.Forms.Button();
            this.btnSITfpga = new System.Windows.Forms.Button();
            this.pbHighlight = new System.Windows.Forms.PictureBox();
            this.pbCh1b = new System.Windows.Forms.PictureBox();
            this.pbCh1a = new System.Windows.Forms.PictureBox();
            this.btnTP0 = new System.Windows.Forms.Button();
            this.btnCh1 = new System.Windows.Forms.Button();
            this.btnGND0 = new System.Windows.Forms.Button();
            this.btnTP2 = new System.Windows.Forms.Button();
            this.btnGND2 = new System.Windows.Forms.Button();
            this.btnTP1 = new System.Windows.Forms.Button();
            this.btnGND1 = new System.Windows.Forms.Button();
            this.btnExcel_map = new System.Windows.Forms.Button();
            this.grpTxTest = new System.Windows.Forms.GroupBox();
            this.pnlTxResultFileName = new System.Windows.Forms.Panel();
            this.grpSITFilename = new System.Windows.Forms.GroupBox();
            this.txtRunLabel = new System.Windows.Forms.TextBox();
            this.chkAppendTxTimestamp = new System.Windows.Forms.CheckBox();
            this.label19 = new System.Windows.Forms.Label();
            this.btnSITgo = new System.Windows.Forms.Button();
            this.grpTxPath = new System.Windows.Forms.GroupBox();
            this.tbTxPath = new System.Windows.Forms.TextBox();
            this.btnNewTxPath = new System.Windows.Forms.Button();
            this.pbSITsteps = new System.Windows.Forms.PictureBox();
            this.btnTestEnd = new System.Windows.Forms.Button();
            this.btnBkStep = new System.Windows.Forms.Button();
            this.btnReAcquire = new System.Windows.Forms.Button();
            this.btnRtryStep = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblSITstatus = new System.Windows.Forms.Label();
            this.labelMultiPt = new System.Windows.Forms.Label();
            this.tabTxOptions = new System.Windows.Forms.TabControl();
            this.ttbTxAdvanced = new System.Windows.Forms.TabPage();
            this.chkTxViewXLFile = new System.Windows.Forms.CheckBox();
            this.grpToneConfig = new System.Windows.Forms.GroupBox();
            this.groupBox14 = new System.Windows.Forms.GroupBox();
            this.bSpdUpDwn = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.spdNoAckUpDwn = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.spdWAckUpDwn = new System.Windows.Forms.NumericUpDown();
            this.label15 = new System.Windows.Forms.Label();
            this.scopeTrgDelay = new System.Windows.Forms.GroupBox();
            this.toneRegOffUpDwn = new System.Windows.Forms.NumericUpDown();
            this.label16 = new System.Windows.Forms.Label();
            this.trgDelayUpDwn = new System.Windows.Forms.NumericUpDown();
            this.label20 = new System.Windows.Forms.Label();
            this.btnTestTone = new System.Windows.Forms.Button();
            this.btnSSIBtstTrg = new System.Windows.Forms.Button();
            this.tbTxOptions = new System.Windows.Forms.TabPage();
            this.btnTxOptsBack = new System.Windows.Forms.Button();
            this.btnTxOptsNext = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txChkPort0 = new System.Windows.Forms.CheckBox();
            this.txchkAllPorts = new System.Windows.Forms.CheckBox();
            this.txChkPort1 = new System.Windows.Forms.CheckBox();
            this.txChkPort2 = new System.Windows.Forms.CheckBox();
            this.grpSpeedOpts = new System.Windows.Forms.GroupBox();
            this.txToneSpdS800 = new System.Windows.Forms.RadioButton();
            this.txToneSpdS400 = new System.Windows.Forms.RadioButton();
            this.txToneSpdS1600 = new System.Windows.Forms.RadioButton();
            this.txToneSpdS200 = new System.Windows.Forms.RadioButton();
            this.txToneSpdS3200 = new System.Windows.Forms.RadioButton();
            this.txToneSpdS100 = new System.Windows.Forms.RadioButton();
            this.grpTestStd = new System.Windows.Forms.GroupBox();
            this.rdbStdSTP = new System.Windows.Forms.RadioButton();
            this.rdbStdMIL = new System.Windows.Forms.RadioButton();
            this.grpBxMIL = new System.Windows.Forms.GroupBox();
            this.rdoMILActive = new System.Windows.Forms.RadioButton();
            this.rdoMILPassive = new System.Windows.Forms.RadioButton();
            this.grpTestPos = new System.Windows.Forms.GroupBox();
            this.rdbTxPos = new System.Windows.Forms.RadioButton();
            this.rdbRxPos = new System.Windows.Forms.RadioButton();
            this.grpMeasType = new System.Windows.Forms.GroupBox();
            this.ckSigEndMeas = new System.Windows.Forms.CheckBox();
            this.rdbDiffMeas = new System.Windows.Forms.RadioButton();
            this.btnSelScope = new System.Windows.Forms.Button();
            this.tabSIT = new System.Windows.Forms.TabPage();
            this.pnlNewStuff.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabBERT.SuspendLayout();
            this.pnlBERTcentering.SuspendLayout();
            this.grpBertNodes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbRcvUUTConn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbConnL1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbConnD1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbConnD2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbConnD3)).BeginInit();
            this.grpSQTdiag.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSQTmask)).BeginInit();
            this.grpUnkNodes.SuspendLayout();
            this.grpRcvTest.SuspendLayout();
            this.RcvResultFileName.SuspendLayout();
            this.groupBox13.SuspendLayout();
            this.grpDevPorts.SuspendLayout();
            this.grpRxPath.SuspendLayout();
            this.grpRcvResultFile.SuspendLayout();
            this.panelStart.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.grpBertTestTime.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.RcvOptions.SuspendLayout();
            this.tbpgRcvOpts.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.grpRcvPorts.SuspendLayout();
            this.groupBox15.SuspendLayout();
            this.tabDebug.SuspendLayout();
            this.pnlPolling.SuspendLayout();
            this.groupBox11.SuspendLayout();
            this.grpGpibParms.SuspendLayout();
            this.groupBox12.SuspendLayout();
            this.tabDebug3.SuspendLayout();
            this.tabDebug4.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.grpBoxDfltTstLvl.SuspendLayout();
            this.grpBoxVtgAmplitude.SuspendLayout();
            this.grpConnSpd.SuspendLayout();
            this.grpConn3Cal.SuspendLayout();
            this.grpConn3Level.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trkBarCalConn3)).BeginInit();
            this.grpConn2Cal.SuspendLayout();
            this.grpConn2Level.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trkBarCalConn2)).BeginInit();
            this.groupBox8.SuspendLayout();
            this.grpConn1Cal.SuspendLayout();
            this.grpConn1Level.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trkBarCalConn1)).BeginInit();
            this.tabMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDark)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbMain)).BeginInit();
            this.tbpgRcvAdvs.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.grpBERTOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarCustom)).BeginInit();
            this.pnlSITcentering.SuspendLayout();
            this.grpTxMap.SuspendLayout();
            this.grpSITSQT.SuspendLayout();
            this.grpSITlocal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbConnGPIB)).BeginInit();
            this.grpScope.SuspendLayout();
            this.groupBox16.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbConnFixture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDUT0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDUT2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDUT1)).BeginInit();
            this.grpTestFixture.SuspendLayout();
            this.grpSITport0.SuspendLayout();
            this.grpSITport1.SuspendLayout();
            this.grpSITport2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbConnSITlocal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSITSystemMapTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSQTTopSitMap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbConnTrigger)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHighlight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbCh1b)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbCh1a)).BeginInit();
            this.grpTxTest.SuspendLayout();
            this.pnlTxResultFileName.SuspendLayout();
            this.grpSITFilename.SuspendLayout();
            this.grpTxPath.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSITsteps)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.tabTxOptions.SuspendLayout();
            this.ttbTxAdvanced.SuspendLayout();
            this.grpToneConfig.SuspendLayout();
            this.groupBox14.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bSpdUpDwn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spdNoAckUpDwn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spdWAckUpDwn)).BeginInit();
            this.scopeTrgDelay.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.toneRegOffUpDwn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trgDelayUpDwn)).BeginInit();
            this.tbTxOptions.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.grpSpeedOpts.SuspendLayout();
            this.grpTestStd.SuspendLayout();
            this.grpBxMIL.SuspendLayout();
            this.grpTestPos.SuspendLayout();
            this.grpMeasType.SuspendLayout();
            this.tabSIT.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewTmp
            // 
            this.listViewTmp.AllowColumnReorder = true;
            this.listViewTmp.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewTmp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listViewTmp.FullRowSelect = true;
            this.listViewTmp.GridLines = true;
            this.listViewTmp.HideSelection = false;
            this.listViewTmp.LabelEdit = true;
            this.listViewTmp.Location = new System.Drawing.Point(8, 16);
            this.listViewTmp.Name = "listViewTmp";
            this.listViewTmp.Size = new System.Drawing.Size(792, 280);
            this.listViewTmp.TabIndex = 6;
            this.listViewTmp.UseCompatibleStateImageBehavior = false;
            this.listViewTmp.View = System.Windows.Forms.View.Details;
            this.listViewTmp.Visible = false;
            // 
            // pnlNewStuff
            // 
            this.pnlNewStuff.BackColor = System.Drawing.Color.Transparent;
            this.pnlNewStuff.Controls.Add(this.assemVer);
            this.pnlNewStuff.Controls.Add(this.pictureBox2);
            this.pnlNewStuff.Controls.Add(this.btnConfigure);
            this.pnlNewStuff.Controls.Add(this.dSelDebugBtn);
            this.pnlNewStuff.Controls.Add(this.radioButton4);
            this.pnlNewStuff.Controls.Add(this.txSelSitBtn);
            this.pnlNewStuff.Controls.Add(this.txSelDSSitBtn);
            this.pnlNewStuff.Controls.Add(this.rxSelBertBtn);
            this.pnlNewStuff.Controls.Add(this.radioButton1);
            this.pnlNewStuff.Controls.Add(this.pictureBox1);
            this.pnlNewStuff.Controls.Add(this.label17);
            this.pnlNewStuff.Controls.Add(this.tabControl1);
            this.pnlNewStuff.Controls.Add(this.txtStatus);
            this.pnlNewStuff.Controls.Add(this.radioButton7);
            this.pnlNewStuff.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlNewStuff.Location = new System.Drawing.Point(0, 0);
            this.pnlNewStuff.Name = "pnlNewStuff";
            this.pnlNewStuff.Size = new System.Drawing.Size(880, 556);
            this.pnlNewStuff.TabIndex = MAX_OUT_DELTA;
            // 
            // assemVer
            // 
            this.assemVer.AutoSize = true;
            this.assemVer.Location = new System.Drawing.Point(TRG_DELAY_INC, 536);
            this.assemVer.Name = "assemVer";
            this.assemVer.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.assemVer.Size = new System.Drawing.Size(123, 13);
            this.assemVer.TabIndex = 51;
            this.assemVer.Text = "Intializing Application....";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Location = new System.Drawing.Point(0, 31);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(1600, 3);
            this.pictureBox2.TabIndex = 24;
            this.pictureBox2.TabStop = false;
            // 
            // btnConfigure
            // 
            this.btnConfigure.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnConfigure.Appearance = System.Windows.Forms.Appearance.Button;
            this.btnConfigure.Enabled = false;
            this.btnConfigure.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConfigure.Location = new System.Drawing.Point(795, 8);
            this.btnConfigure.Name = "btnConfigure";
            this.btnConfigure.Size = new System.Drawing.Size(82, 24);
            this.btnConfigure.TabIndex = 50;
            this.btnConfigure.Text = "Configure";
            this.cfgTonetoolTip.SetToolTip(this.btnConfigure, "UUT must be disconnected in order to Configure and Calibrate SQT Rx test 1394 por" +
        "t amplitude levels");
            this.btnConfigure.CheckedChanged += new System.EventHandler(this.menuGroup_CheckedChanged);
            this.btnConfigure.Click += new System.EventHandler(this.btnConfigure_Click);
            // 
            // dSelDebugBtn
            // 
            this.dSelDebugBtn.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.dSelDebugBtn.Appearance = System.Windows.Forms.Appearance.Button;
            this.dSelDebugBtn.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dSelDebugBtn.Location = new System.Drawing.Point(660, 8);
            this.dSelDebugBtn.Name = "dSelDebugBtn";
            this.dSelDebugBtn.Size = new System.Drawing.Size(56, 24);
            this.dSelDebugBtn.TabIndex = 19;
            this.dSelDebugBtn.Text = "Debug";
            this.dSelDebugBtn.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.dSelDebugBtn.Visible = false;
            this.dSelDebugBtn.CheckedChanged += new System.EventHandler(this.menuGroup_CheckedChanged);
            // 
            // radioButton4
            // 
            this.radioButton4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.radioButton4.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButton4.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButton4.Location = new System.Drawing.Point(715, 8);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new System.Drawing.Size(81, 24);
            this.radioButton4.TabIndex = 17;
            this.radioButton4.Text = "Dbg Trace";
            this.radioButton4.Visible = false;
            this.radioButton4.CheckedChanged += new System.EventHandler(this.menuGroup_CheckedChanged);
            // 
            // txSelSitBtn
            // 
            this.txSelSitBtn.Appearance = System.Windows.Forms.Appearance.Button;
            this.txSelSitBtn.Enabled = false;
            this.txSelSitBtn.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txSelSitBtn.Location = new System.Drawing.Point(88, 8);
            this.txSelSitBtn.Name = "txSelSitBtn";
            this.txSelSitBtn.Size = new System.Drawing.Size(98, 24);
            this.txSelSitBtn.TabIndex = 16;
            this.txSelSitBtn.Text = "Beta Transmit";
            this.cfgTonetoolTip.SetToolTip(this.txSelSitBtn, "SQT DS Tx Signal Integrity test run configuration panel");
            this.txSelSitBtn.CheckedChanged += new System.EventHandler(this.menuGroup_CheckedChanged);
            // 
            // txSelDSSitBtn
            // 
            this.txSelDSSitBtn.Appearance = System.Windows.Forms.Appearance.Button;
            this.txSelDSSitBtn.Enabled = false;
            this.txSelDSSitBtn.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txSelDSSitBtn.Location = new System.Drawing.Point(185, 8);
            this.txSelDSSitBtn.Name = "txSelDSSitBtn";
            this.txSelDSSitBtn.Size = new System.Drawing.Size(89, 24);
            this.txSelDSSitBtn.TabIndex = 17;
            this.txSelDSSitBtn.Text = "DS Transmit";
            // 
            // rxSelBertBtn
            // 
            this.rxSelBertBtn.Appearance = System.Windows.Forms.Appearance.Button;
            this.rxSelBertBtn.Enabled = false;
            this.rxSelBertBtn.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rxSelBertBtn.Location = new System.Drawing.Point(0, 8);
            this.rxSelBertBtn.Name = "rxSelBertBtn";
            this.rxSelBertBtn.Size = new System.Drawing.Size(88, 24);
            this.rxSelBertBtn.TabIndex = 15;
            this.rxSelBertBtn.Text = "Receive";
            this.cfgTonetoolTip.SetToolTip(this.rxSelBertBtn, "SQT Rx test run configuration panel");
            this.rxSelBertBtn.CheckedChanged += new System.EventHandler(this.menuGroup_CheckedChanged);
            this.rxSelBertBtn.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RcvKeyPressEventHandler);
            // 
            // radioButton1
            // 
            this.radioButton1.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButton1.Checked = true;
            this.radioButton1.Location = new System.Drawing.Point(8, 8);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(88, 24);
            this.radioButton1.TabIndex = 14;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "Setup";
            this.radioButton1.Visible = false;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.menuGroup_CheckedChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.Location = new System.Drawing.Point(-2, -1);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(884, MAX_TONE_CNT);
            this.pictureBox1.TabIndex = 23;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // label17
            // 
            this.label17.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label17.Location = new System.Drawing.Point(8, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(864, MAX_TONE_CNT);
            this.label17.TabIndex = 14;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabControl1.Controls.Add(this.tabSIT);
            this.tabControl1.Controls.Add(this.tabBERT);
            this.tabControl1.Controls.Add(this.tabDebug);
            this.tabControl1.Controls.Add(this.tabDebug3);
            this.tabControl1.Controls.Add(this.tabDebug4);
            this.tabControl1.Controls.Add(this.tabMain);
            this.tabControl1.HotTrack = true;
            this.tabControl1.Location = new System.Drawing.Point(8, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.Padding = new System.Drawing.Point(6, 6);
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(864, 534);
            this.tabControl1.TabIndex = 0;
            // 
            // tabBERT
            // 
            this.tabBERT.BackColor = System.Drawing.Color.Transparent;
            this.tabBERT.Controls.Add(this.pnlBERTcentering);
            this.tabBERT.Controls.Add(this.grpRcvTest);
            this.tabBERT.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tabBERT.Location = new System.Drawing.Point(4, 31);
            this.tabBERT.Name = "tabBERT";
            this.tabBERT.Size = new System.Drawing.Size(856, 499);
            this.tabBERT.TabIndex = 1;
            this.tabBERT.Text = "BERT";
            // 
            // pnlBERTcentering
            // 
            this.pnlBERTcentering.Controls.Add(this.grpBertNodes);
            this.pnlBERTcentering.Location = new System.Drawing.Point(16, 27);
            this.pnlBERTcentering.Name = "pnlBERTcentering";
            this.pnlBERTcentering.Size = new System.Drawing.Size(336, 464);
            this.pnlBERTcentering.TabIndex = 53;
            // 
            // grpBertNodes
            // 
            this.grpBertNodes.BackColor = System.Drawing.Color.Transparent;
            this.grpBertNodes.Controls.Add(this.pbRcvUUTConn);
            this.grpBertNodes.Controls.Add(this.btnLp0);
            this.grpBertNodes.Controls.Add(this.btnDp2);
            this.grpBertNodes.Controls.Add(this.btnDp1);
            this.grpBertNodes.Controls.Add(this.btnDp0);
            this.grpBertNodes.Controls.Add(this.btnC0);
            this.grpBertNodes.Controls.Add(this.btnB0);
            this.grpBertNodes.Controls.Add(this.btnA0);
            this.grpBertNodes.Controls.Add(this.btnD3);
            this.grpBertNodes.Controls.Add(this.btnD2);
            this.grpBertNodes.Controls.Add(this.btnD1);
            this.grpBertNodes.Controls.Add(this.btnBERTphy2);
            this.grpBertNodes.Controls.Add(this.btnBERTphy3);
            this.grpBertNodes.Controls.Add(this.btnBERTdut);
            this.grpBertNodes.Controls.Add(this.btnBERTphy1);
            this.grpBertNodes.Controls.Add(this.btnBERTlocal);
            this.grpBertNodes.Controls.Add(this.pbConnL1);
            this.grpBertNodes.Controls.Add(this.pbConnD1);
            this.grpBertNodes.Controls.Add(this.pbConnD2);
            this.grpBertNodes.Controls.Add(this.pbConnD3);
            this.grpBertNodes.Controls.Add(this.grpSQTdiag);
            this.grpBertNodes.Controls.Add(this.lblBERTNodesWorking);
            this.grpBertNodes.Controls.Add(this.grpUnkNodes);
            this.grpBertNodes.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpBertNodes.Location = new System.Drawing.Point(12, 8);
            this.grpBertNodes.Name = "grpBertNodes";
            this.grpBertNodes.Size = new System.Drawing.Size(312, 448);
            this.grpBertNodes.TabIndex = 39;
            this.grpBertNodes.TabStop = false;
            this.grpBertNodes.Text = "SQT Configuration Map";
            // 
            // pbRcvUUTConn
            // 
            this.pbRcvUUTConn.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pbRcvUUTConn.Location = new System.Drawing.Point(16, 248);
            this.pbRcvUUTConn.Name = "pbRcvUUTConn";
            this.pbRcvUUTConn.Size = new System.Drawing.Size(280, 184);
            this.pbRcvUUTConn.TabIndex = 75;
            this.pbRcvUUTConn.TabStop = false;
            this.pbRcvUUTConn.Visible = false;
            // 
            // btnLp0
            // 
            this.btnLp0.BackColor = System.Drawing.Color.DimGray;
            this.btnLp0.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLp0.Location = new System.Drawing.Point(46, 52);
            this.btnLp0.Name = "btnLp0";
            this.btnLp0.Size = new System.Drawing.Size(18, 48);
            this.btnLp0.TabIndex = 74;
            this.btnLp0.Tag = "1024";
            this.btnLp0.Text = "--";
            this.btnLp0.UseVisualStyleBackColor = false;
            // 
            // btnDp2
            // 
            this.btnDp2.BackColor = System.Drawing.Color.DimGray;
            this.btnDp2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDp2.Location = new System.Drawing.Point(226, 161);
            this.btnDp2.Name = "btnDp2";
            this.btnDp2.Size = new System.Drawing.Size(22, 48);
            this.btnDp2.TabIndex = 73;
            this.btnDp2.Tag = "1024";
            this.btnDp2.Text = "2";
            this.btnDp2.UseVisualStyleBackColor = false;
            // 
            // btnDp1
            // 
            this.btnDp1.BackColor = System.Drawing.Color.DimGray;
            this.btnDp1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDp1.Location = new System.Drawing.Point(226, 115);
            this.btnDp1.Name = "btnDp1";
            this.btnDp1.Size = new System.Drawing.Size(22, 48);
            this.btnDp1.TabIndex = 72;
            this.btnDp1.Tag = "1024";
            this.btnDp1.Text = "1";
            this.btnDp1.UseVisualStyleBackColor = false;
            // 
            // btnDp0
            // 
            this.btnDp0.BackColor = System.Drawing.Color.DimGray;
            this.btnDp0.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDp0.Location = new System.Drawing.Point(226, 68);
            this.btnDp0.Name = "btnDp0";
            this.btnDp0.Size = new System.Drawing.Size(22, 48);
            this.btnDp0.TabIndex = 71;
            this.btnDp0.Tag = "1024";
            this.btnDp0.Text = "0";
            this.btnDp0.UseVisualStyleBackColor = false;
            // 
            // btnC0
            // 
            this.btnC0.BackColor = System.Drawing.Color.DimGray;
            this.btnC0.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnC0.Location = new System.Drawing.Point(166, 175);
            this.btnC0.Name = "btnC0";
            this.btnC0.Size = new System.Drawing.Size(15, 35);
            this.btnC0.TabIndex = 57;
            this.btnC0.Tag = "4";
            this.btnC0.Text = "-";
            this.btnC0.UseVisualStyleBackColor = false;
            this.btnC0.Visible = false;
            // 
            // btnB0
            // 
            this.btnB0.BackColor = System.Drawing.Color.DimGray;
            this.btnB0.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnB0.Location = new System.Drawing.Point(166, 118);
            this.btnB0.Name = "btnB0";
            this.btnB0.Size = new System.Drawing.Size(15, 35);
            this.btnB0.TabIndex = 54;
            this.btnB0.Tag = "64";
            this.btnB0.Text = "-";
            this.btnB0.UseVisualStyleBackColor = false;
            this.btnB0.Visible = false;
            // 
            // btnA0
            // 
            this.btnA0.BackColor = System.Drawing.Color.DimGray;
            this.btnA0.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnA0.Location = new System.Drawing.Point(166, 64);
            this.btnA0.Name = "btnA0";
            this.btnA0.Size = new System.Drawing.Size(15, 35);
            this.btnA0.TabIndex = 51;
            this.btnA0.Tag = "1024";
            this.btnA0.Text = "-";
            this.btnA0.UseVisualStyleBackColor = false;
            this.btnA0.Visible = false;
            // 
            // btnD3
            // 
            this.btnD3.BackColor = System.Drawing.Color.Gold;
            this.btnD3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnD3.Location = new System.Drawing.Point(190, 184);
            this.btnD3.Name = "btnD3";
            this.btnD3.Size = new System.Drawing.Size(27, 18);
            this.btnD3.TabIndex = 46;
            this.btnD3.Text = "--";
            this.btnD3.UseVisualStyleBackColor = false;
            this.btnD3.Visible = false;
            // 
            // btnD2
            // 
            this.btnD2.BackColor = System.Drawing.Color.Gold;
            this.btnD2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnD2.Location = new System.Drawing.Point(190, 129);
            this.btnD2.Name = "btnD2";
            this.btnD2.Size = new System.Drawing.Size(27, 18);
            this.btnD2.TabIndex = 45;
            this.btnD2.Text = "--";
            this.btnD2.UseVisualStyleBackColor = false;
            this.btnD2.Visible = false;
            // 
            // btnD1
            // 
            this.btnD1.BackColor = System.Drawing.Color.Gold;
            this.btnD1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnD1.Location = new System.Drawing.Point(190, 74);
            this.btnD1.Name = "btnD1";
            this.btnD1.Size = new System.Drawing.Size(27, 18);
            this.btnD1.TabIndex = 44;
            this.btnD1.Text = "--";
            this.btnD1.UseVisualStyleBackColor = false;
            this.btnD1.Visible = false;
            // 
            // btnBERTphy2
            // 
            this.btnBERTphy2.BackColor = System.Drawing.Color.LightCoral;
            this.btnBERTphy2.Enabled = false;
            this.btnBERTphy2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBERTphy2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBERTphy2.ForeColor = System.Drawing.Color.Black;
            this.btnBERTphy2.Location = new System.Drawing.Point(110, 118);
            this.btnBERTphy2.Name = "btnBERTphy2";
            this.btnBERTphy2.Size = new System.Drawing.Size(57, 35);
            this.btnBERTphy2.TabIndex = 14;
            this.btnBERTphy2.Text = "SEND ---";
            this.btnBERTphy2.UseVisualStyleBackColor = false;
            this.btnBERTphy2.Visible = false;
            // 
            // btnBERTphy3
            // 
            this.btnBERTphy3.BackColor = System.Drawing.Color.LightCoral;
            this.btnBERTphy3.Enabled = false;
            this.btnBERTphy3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBERTphy3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBERTphy3.Location = new System.Drawing.Point(110, 175);
            this.btnBERTphy3.Name = "btnBERTphy3";
            this.btnBERTphy3.Size = new System.Drawing.Size(57, 35);
            this.btnBERTphy3.TabIndex = 15;
            this.btnBERTphy3.Text = "---";
            this.btnBERTphy3.UseVisualStyleBackColor = false;
            this.btnBERTphy3.Visible = false;
            // 
            // btnBERTdut
            // 
            this.btnBERTdut.BackColor = System.Drawing.Color.MistyRose;
            this.btnBERTdut.Enabled = false;
            this.btnBERTdut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBERTdut.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBERTdut.Location = new System.Drawing.Point(240, 68);
            this.btnBERTdut.Name = "btnBERTdut";
            this.btnBERTdut.Size = new System.Drawing.Size(39, 141);
            this.btnBERTdut.TabIndex = 16;
            this.btnBERTdut.Text = "UUT ---";
            this.btnBERTdut.UseVisualStyleBackColor = false;
            // 
            // btnBERTphy1
            // 
            this.btnBERTphy1.BackColor = System.Drawing.Color.LightCoral;
            this.btnBERTphy1.Enabled = false;
            this.btnBERTphy1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBERTphy1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBERTphy1.ForeColor = System.Drawing.Color.Black;
            this.btnBERTphy1.Location = new System.Drawing.Point(110, 64);
            this.btnBERTphy1.Name = "btnBERTphy1";
            this.btnBERTphy1.Size = new System.Drawing.Size(57, 35);
            this.btnBERTphy1.TabIndex = 13;
            this.btnBERTphy1.Text = "SEND ---";
            this.btnBERTphy1.UseVisualStyleBackColor = false;
            this.btnBERTphy1.Visible = false;
            // 
            // btnBERTlocal
            // 
            this.btnBERTlocal.BackColor = System.Drawing.Color.LightCoral;
            this.btnBERTlocal.Enabled = false;
            this.btnBERTlocal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBERTlocal.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBERTlocal.Location = new System.Drawing.Point(7, 52);
            this.btnBERTlocal.Name = "btnBERTlocal";
            this.btnBERTlocal.Size = new System.Drawing.Size(40, 48);
            this.btnBERTlocal.TabIndex = 12;
            this.btnBERTlocal.Text = "Test Ctrlr   ---";
            this.btnBERTlocal.UseVisualStyleBackColor = false;
            // 
            // pbConnL1
            // 
            this.pbConnL1.BackColor = System.Drawing.Color.DimGray;
            this.pbConnL1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbConnL1.Location = new System.Drawing.Point(52, 73);
            this.pbConnL1.Name = "pbConnL1";
            this.pbConnL1.Size = new System.Drawing.Size(34, 8);
            this.pbConnL1.TabIndex = 19;
            this.pbConnL1.TabStop = false;
            this.pbConnL1.Visible = false;
            // 
            // pbConnD1
            // 
            this.pbConnD1.BackColor = System.Drawing.Color.DimGray;
            this.pbConnD1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbConnD1.Location = new System.Drawing.Point(176, 79);
            this.pbConnD1.Name = "pbConnD1";
            this.pbConnD1.Size = new System.Drawing.Size(64, 8);
            this.pbConnD1.TabIndex = MAX_OUT_DELTA;
            this.pbConnD1.TabStop = false;
            // 
            // pbConnD2
            // 
            this.pbConnD2.BackColor = System.Drawing.Color.DimGray;
            this.pbConnD2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbConnD2.Location = new System.Drawing.Point(176, 132);
            this.pbConnD2.Name = "pbConnD2";
            this.pbConnD2.Size = new System.Drawing.Size(64, 8);
            this.pbConnD2.TabIndex = 21;
            this.pbConnD2.TabStop = false;
            // 
            // pbConnD3
            // 
            this.pbConnD3.BackColor = System.Drawing.Color.DimGray;
            this.pbConnD3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbConnD3.Location = new System.Drawing.Point(176, 188);
            this.pbConnD3.Name = "pbConnD3";
            this.pbConnD3.Size = new System.Drawing.Size(64, 8);
            this.pbConnD3.TabIndex = 22;
            this.pbConnD3.TabStop = false;
            this.pbConnD3.Visible = false;
            // 
            // grpSQTdiag
            // 
            this.grpSQTdiag.BackColor = System.Drawing.Color.MistyRose;
            this.grpSQTdiag.Controls.Add(this.label18);
            this.grpSQTdiag.Controls.Add(this.pbSQTmask);
            this.grpSQTdiag.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpSQTdiag.Location = new System.Drawing.Point(82, MAX_OUT_DELTA);
            this.grpSQTdiag.Name = "grpSQTdiag";
            this.grpSQTdiag.Size = new System.Drawing.Size(128, 211);
            this.grpSQTdiag.TabIndex = 28;
            this.grpSQTdiag.TabStop = false;
            // 
            // label18
            // 
            this.label18.BackColor = System.Drawing.Color.Transparent;
            this.label18.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label18.Location = new System.Drawing.Point(8, 16);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(112, 14);
            this.label18.TabIndex = 0;
            this.label18.Text = "Signal Quality Tester";
            this.label18.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pbSQTmask
            // 
            this.pbSQTmask.BackColor = System.Drawing.SystemColors.Control;
            this.pbSQTmask.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pbSQTmask.Location = new System.Drawing.Point(0, 0);
            this.pbSQTmask.Name = "pbSQTmask";
            this.pbSQTmask.Size = new System.Drawing.Size(128, 5);
            this.pbSQTmask.TabIndex = 36;
            this.pbSQTmask.TabStop = false;
            // 
            // lblBERTNodesWorking
            // 
            this.lblBERTNodesWorking.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblBERTNodesWorking.BackColor = System.Drawing.SystemColors.Control;
            this.lblBERTNodesWorking.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBERTNodesWorking.ForeColor = System.Drawing.Color.Black;
            this.lblBERTNodesWorking.Location = new System.Drawing.Point(231, 36);
            this.lblBERTNodesWorking.Name = "lblBERTNodesWorking";
            this.lblBERTNodesWorking.Size = new System.Drawing.Size(72, 16);
            this.lblBERTNodesWorking.TabIndex = 18;
            this.lblBERTNodesWorking.Text = "Updating...";
            this.lblBERTNodesWorking.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblBERTNodesWorking.Visible = false;
            // 
            // grpUnkNodes
            // 
            this.grpUnkNodes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpUnkNodes.Controls.Add(this.btnBERTunk);
            this.grpUnkNodes.Location = new System.Drawing.Point(16, 307);
            this.grpUnkNodes.Name = "grpUnkNodes";
            this.grpUnkNodes.Size = new System.Drawing.Size(280, 121);
            this.grpUnkNodes.TabIndex = 30;
            this.grpUnkNodes.TabStop = false;
            this.grpUnkNodes.Text = "Unknown Nodes";
            this.grpUnkNodes.Visible = false;
            this.grpUnkNodes.Enter += new System.EventHandler(this.groupBox1_Enter);
            // 
            // btnBERTunk
            // 
            this.btnBERTunk.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnBERTunk.BackColor = System.Drawing.Color.Silver;
            this.btnBERTunk.Enabled = false;
            this.btnBERTunk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBERTunk.Location = new System.Drawing.Point(84, 111);
            this.btnBERTunk.Name = "btnBERTunk";
            this.btnBERTunk.Size = new System.Drawing.Size(112, 24);
            this.btnBERTunk.TabIndex = 17;
            this.btnBERTunk.Text = "0 node(s)";
            this.btnBERTunk.UseVisualStyleBackColor = false;
            this.btnBERTunk.Visible = false;
            // 
            // grpRcvTest
            // 
            this.grpRcvTest.Controls.Add(this.RcvResultFileName);
            this.grpRcvTest.Controls.Add(this.panelStart);
            this.grpRcvTest.Controls.Add(this.groupBox5);
            this.grpRcvTest.Controls.Add(this.RcvOptions);
            this.grpRcvTest.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpRcvTest.Location = new System.Drawing.Point(392, 35);
            this.grpRcvTest.Name = "grpRcvTest";
            this.grpRcvTest.Size = new System.Drawing.Size(392, 448);
            this.grpRcvTest.TabIndex = 57;
            this.grpRcvTest.TabStop = false;
            this.grpRcvTest.Text = "Receive Test Setup - 1";
            // 
            // RcvResultFileName
            // 
            this.RcvResultFileName.Controls.Add(this.btnConnectBack);
            this.RcvResultFileName.Controls.Add(this.groupBox13);
            this.RcvResultFileName.Controls.Add(this.grpDevPorts);
            this.RcvResultFileName.Controls.Add(this.grpRxPath);
            this.RcvResultFileName.Controls.Add(this.btnRcvFileNext);
            this.RcvResultFileName.Controls.Add(this.grpRcvResultFile);
            this.RcvResultFileName.Location = new System.Drawing.Point(18, 80);
            this.RcvResultFileName.Name = "RcvResultFileName";
            this.RcvResultFileName.Size = new System.Drawing.Size(356, 359);
            this.RcvResultFileName.TabIndex = 55;
            // 
            // btnConnectBack
            // 
            this.btnConnectBack.Location = new System.Drawing.Point(17, 323);
            this.btnConnectBack.Name = "btnConnectBack";
            this.btnConnectBack.Size = new System.Drawing.Size(69, 23);
            this.btnConnectBack.TabIndex = 6;
            this.btnConnectBack.Text = "<Back";
            this.btnConnectBack.UseVisualStyleBackColor = true;
            this.btnConnectBack.Visible = false;
            this.btnConnectBack.Click += new System.EventHandler(this.btnConnectBack_Click);
            // 
            // groupBox13
            // 
            this.groupBox13.Controls.Add(this.chkTstP2);
            this.groupBox13.Controls.Add(this.chkTstP1);
            this.groupBox13.Controls.Add(this.chkTstP0);
            this.groupBox13.Location = new System.Drawing.Point(17, 216);
            this.groupBox13.Name = "groupBox13";
            this.groupBox13.Size = new System.Drawing.Size(197, 90);
            this.groupBox13.TabIndex = 5;
            this.groupBox13.TabStop = false;
            this.groupBox13.Text = "Verify Port Connection";
            // 
            // chkTstP2
            // 
            this.chkTstP2.AutoSize = true;
            this.chkTstP2.Checked = true;
            this.chkTstP2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTstP2.Location = new System.Drawing.Point(19, 68);
            this.chkTstP2.Name = "chkTstP2";
            this.chkTstP2.Size = new System.Drawing.Size(62, MAX_OUT_DELTA);
            this.chkTstP2.TabIndex = 2;
            this.chkTstP2.Text = "Port 2";
            this.chkTstP2.UseVisualStyleBackColor = true;
            this.chkTstP2.CheckedChanged += new System.EventHandler(this.chkTstP2_CheckedChanged);
            // 
            // chkTstP1
            // 
            this.chkTstP1.AutoSize = true;
            this.chkTstP1.Checked = true;
            this.chkTstP1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTstP1.Location = new System.Drawing.Point(19, 43);
            this.chkTstP1.Name = "chkTstP1";
            this.chkTstP1.Size = new System.Drawing.Size(62, MAX_OUT_DELTA);
            this.chkTstP1.TabIndex = 1;
            this.chkTstP1.Text = "Port 1";
            this.chkTstP1.UseVisualStyleBackColor = true;
            this.chkTstP1.CheckedChanged += new System.EventHandler(this.chkTstP1_CheckedChanged);
            // 
            // chkTstP0
            // 
            this.chkTstP0.AutoSize = true;
            this.chkTstP0.Checked = true;
            this.chkTstP0.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTstP0.Location = new System.Drawing.Point(19, 19);
            this.chkTstP0.Name = "chkTstP0";
            this.chkTstP0.Size = new System.Drawing.Size(62, MAX_OUT_DELTA);
            this.chkTstP0.TabIndex = 0;
            this.chkTstP0.Text = "Port 0";
            this.chkTstP0.UseVisualStyleBackColor = true;
            this.chkTstP0.CheckedChanged += new System.EventHandler(this.chkTstP0_CheckedChanged);
            // 
            // grpDevPorts
            // 
            this.grpDevPorts.Controls.Add(this.rdbtn2Ports);
            this.grpDevPorts.Controls.Add(this.rdbtn3Ports);
            this.grpDevPorts.Enabled = false;
            this.grpDevPorts.Location = new System.Drawing.Point(217, 216);
            this.grpDevPorts.Name = "grpDevPorts";
            this.grpDevPorts.Size = new System.Drawing.Size(127, 83);
            this.grpDevPorts.TabIndex = 4;
            this.grpDevPorts.TabStop = false;
            this.grpDevPorts.Text = "Max UUT Ports";
            this.cfgTonetoolTip.SetToolTip(this.grpDevPorts, "Maximum number of UUT ports that can be tested\r\nbased on SQT module configuration and UUT port count");
            this.grpDevPorts.Visible = false;
            // 
            // rdbtn2Ports
            // 
            this.rdbtn2Ports.Location = new System.Drawing.Point(16, 21);
            this.rdbtn2Ports.Name = "rdbtn2Ports";
            this.rdbtn2Ports.Size = new System.Drawing.Size(102, 24);
            this.rdbtn2Ports.TabIndex = 1;
            this.rdbtn2Ports.Text = "2 port device";
            this.InitializeComponentPart2();
            this.InitializeComponentPart3();
            this.InitializeComponentPart4();
        }
    }
}
