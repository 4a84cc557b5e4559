/*
 * Connects the main form to the tester hardware through the driver object qSQT and keeps the
 * form's controls in step with which module is plugged in. PlugConnections activates either the
 * standard module or the SSIB module. SQTConnect then loads configuration into the controls,
 * builds up to three Connection objects for receive testing and calls InitializeSQT. The driver's
 * NotifyDeviceChange event, wired by SetSQTEvents, reaches OnFrmDeviceChange, which compares node
 * counts and probes the hardware before calling UpdateSqtState to reconnect, switch modes or
 * report removal through SQTStateMessage. The shared flags SQTModActive, SSIBModActive, SIBOnly
 * and m_SQTRemoved decide which tab and buttons are live.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

namespace sqtMain
{
	/// <summary>
	/// Summary description for frmMain.
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region MainControl
		/// <summary>
		/// The trigger-delay spinner shows the stored delay step count multiplied by this value, so
		/// a stored delay of 3 displays as 2001.
		/// </summary>
		private const	int	TRG_DELAY_INC	= 667;	// increments per LSB of the five bit range 00000 = 0uS delay, 11111 = 21.3333uS;

		/// <summary>
		/// Every hardware probe, plug and unplug in this file goes through this object, and
		/// PlugConnections uses it without testing for null, so it must be set before SQTConnect or
		/// qActive runs.
		/// </summary>
		public LantaVel.ELSAVEX qSQT;
		/// <summary>
		/// Created once, on the first SQTConnect, and reused across later reconnects so the
		/// amplitude radio choice is read only once; Dispose saves its options.
		/// </summary>
		private LantaVel.Config cfgData;
		private System.ComponentModel.IContainer components;
		private System.Resources.ResourceManager rcMgr;
		private System.Windows.Forms.RadioButton rxSelBertBtn;
		private System.Windows.Forms.RadioButton txSelSitBtn;
		private System.Windows.Forms.RadioButton txSelDSSitBtn;
		private System.Windows.Forms.Label		txtStatus;
		private System.Windows.Forms.TrackBar trackBarCustom;
		private System.Windows.Forms.RadioButton rdoCustom;
		private System.Windows.Forms.RadioButton tstSpdS800;
		private System.Windows.Forms.RadioButton tstSpdS400;
		private System.Windows.Forms.RadioButton tstSpdS200;
		private System.Windows.Forms.RadioButton tstSpdS100;
		private System.Windows.Forms.RadioButton btnConfigure;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabBERT;
		private System.Windows.Forms.Button btnLp0;
		private System.Windows.Forms.Button btnBERTphy2;
		private System.Windows.Forms.Button btnBERTphy3;
		private System.Windows.Forms.Button btnBERTphy1;
		private System.Windows.Forms.Label lblBERTresult;
		private System.Windows.Forms.TextBox txtMargin;
		private System.Windows.Forms.TextBox txtLvlConn3;
		private System.Windows.Forms.TextBox txtLvlConn2;
		private System.Windows.Forms.TextBox txtLvlConn1;
		private System.Windows.Forms.CheckBox rcvChkPort2;
		private System.Windows.Forms.RadioButton rdoPeakAmplitude;
		private System.Windows.Forms.RadioButton rdoDiffAmplitude;
		private System.Windows.Forms.RadioButton rxConSpdS800;
		private System.Windows.Forms.RadioButton rxConSpdS400;
		private System.Windows.Forms.RadioButton rxConSpdS200;
		private System.Windows.Forms.RadioButton rxConSpdS100;
		private System.Windows.Forms.TabPage tabMain;
		private System.Windows.Forms.ProgressBar progMain;
		private System.Windows.Forms.Label lblMainStatus;
		private System.Windows.Forms.TabPage tabSIT;
		private System.Windows.Forms.RadioButton txToneSpdS100;
		private System.Windows.Forms.RadioButton txToneSpdS3200;
		private System.Windows.Forms.RadioButton txToneSpdS200;
		private System.Windows.Forms.RadioButton txToneSpdS1600;
		private System.Windows.Forms.RadioButton txToneSpdS400;
		private System.Windows.Forms.RadioButton txToneSpdS800;
		private System.Windows.Forms.CheckBox txChkPort2;
		private System.Windows.Forms.CheckBox	txchkAllPorts;
		private System.Windows.Forms.Button btnTxOptsBack;
		private System.Windows.Forms.NumericUpDown trgDelayUpDwn;
		private System.Windows.Forms.NumericUpDown toneRegOffUpDwn;
		private System.Windows.Forms.NumericUpDown spdWAckUpDwn;
		private System.Windows.Forms.NumericUpDown spdNoAckUpDwn;
		private System.Windows.Forms.NumericUpDown bSpdUpDwn;
		private System.Windows.Forms.TextBox tbTxPath;
		private System.Windows.Forms.CheckBox chkTstP2;
		private System.Windows.Forms.CheckBox chkTstP1;
		private System.Windows.Forms.CheckBox chkTstP0;
		private System.Windows.Forms.TextBox tbRxPath;

		#region PrivateVariabls
		/// <summary>
		/// Filled from the configuration's output-level limits on each non-SSIB connect.
		/// </summary>
		private int		m_HighestLvl;
		private int		m_LowestLvl;
		/// <summary>
		/// TestForUUT inverts the custom track bar against this value before writing it to the
		/// ports.
		/// </summary>
		private int		MAXRCVSLIDER	= 91;		// Value to Max Receive Slider Control Must be Changed in InitializeComponent too!
		/// <summary>
		/// Taken from qSQT.NumberPorts only when the SSIB module is not active; it bounds both the
		/// Connection creation loop and the custom-level loop.
		/// </summary>
		private int		m_PortsToTest;					// Number of Ports to Test
		/// <summary>
		/// Node count seen on the previous device-change event; its comparison with m_NodeCnt
		/// drives reconnect and removal decisions.
		/// </summary>
		private int		m_lastCnt = 0;
		private int		m_NodeCnt = 0;
		/// <summary>
		/// Multiplier from the configuration's amplitude mode, applied to each connector's test
		/// level before it is shown.
		/// </summary>
		private int		ampScale;
		private SITstate m_SITmode;
		private LantaVel.CONN_SPEEDK m_RxTestSpeed;
		private bool	m_SQTConnected;
		private bool	m_SQTInitialized;
		private bool	m_SQTRemoved;
		private bool	m_SSIBRemoved;
		/// <summary>
		/// Picks the DS_TxResults folder in SetDefaultDir; UpdateSqtState sets it after a
		/// successful switch to the SSIB module.
		/// </summary>
		private bool	m_SSIBmodeA;
		/// <summary>
		/// While set, SetConnectionSpeedOpts only enables the speed buttons and leaves their
		/// checked state alone.
		/// </summary>
		private bool	m_rdBtnConClick;
		private bool	m_SITAutomation;
		private bool	m_UUTConnected;
		private bool	m_ThreePortDevice;
		private bool	doTestLoop;
		/// <summary>
		/// While set, device-change events only record node counts and trigger nothing.
		/// </summary>
		private bool	localShutdown;
		private bool	SIBOnly;
		/// <summary>
		/// Dispose pairs each of these init flags with the matching saved flag to decide whether
		/// results still need saving.
		/// </summary>
		private bool	RxInitExcel_status;
		private bool	TxInitExcel_status;
		private bool	sitResultsSaved = false;
		private bool	bertResultsSaved = false;
		private bool	SQTModActive;
		private bool	SSIBModActive;
		private bool	SSIBTestActive;
		/// <summary>
		/// Like localShutdown, makes OnFrmDeviceChange return after recording the node counts.
		/// </summary>
		private bool	SSIBTestInProcess;
		private LantaVel.CONN_SPEEDK maxConnSpeed;
		/// <summary>
		/// Tab restored by SQTStateMessage whenever the module is not marked removed.
		/// </summary>
		private TabPage lastSelectedTab = null;
		private string curInit;
		internal LantaVel.Connection Connector1;
		internal LantaVel.Connection Connector2;
		internal LantaVel.Connection Connector3;
		private static Color colorDisabled = System.Drawing.Color.LightGray;
		private static Color colorBtnActive = System.Drawing.Color.Lime;
		#endregion //PrivateVariables

		#region GetSQTphyPortModified
		/// <summary>
		/// Unlike m_SQTConnected, this is set by SQTStateMessage to initialized-and-active, not by
		/// PlugConnections.
		/// </summary>
		public bool SQTConnected { get; set; }
		#endregion //GetSQTphyPortModified

		#region SQTConnect
		/// <summary>
		/// With safe true, it also updates the status text, progress bar and loop button. It
		/// returns SQTModActive as left by PlugConnections, and it skips all setup when
		/// PlugConnections fails.
		/// </summary>
		public bool SQTConnect(bool safe)
		{	if (PlugConnections(true,safe))
			{	m_SQTRemoved = false;				//  Note initial plug and qSQT.PlugSQTConnect do the same job
				if (safe)
				{	txtStatus.Text = String.Format("SQT-SSIB Driver Ver: {0}",qSQT.SQTVersion());
					progMain.Visible = false;
					progMain.Value = 100;
					btnLp0.BackColor = colorBtnActive;
				}
				// In SSIB mode the port count and receive-port options are left as they were.
				if (!SSIBModActive)																// for SSIB
				{	m_PortsToTest = qSQT.NumberPorts;											// for SSIB
					// A three-port device enables the third receive port here and makes
					// SetConnectionSpeed and TestForUUT use Connector3.
					m_ThreePortDevice = (m_PortsToTest == 3 ? true : false);					// for SSIB
					rcvChkPort2.Checked = m_ThreePortDevice;									// for SSIB
					rcvChkPort2.Enabled = m_ThreePortDevice;									// for SSIB
					txChkPort2.Checked = true;
				}																				// for SSIB
				lblMainStatus.Text = rcMgr.GetString("MsgSetConfig");
				//
				// Setup Configuration and Connection objects
				//
				if (cfgData == null)
				{	cfgData = new LantaVel.Config(qSQT, this);
					cfgData.GetCfgOptions();
					ampScale = cfgData.getAmplitudeMode();
					// Only PEAK_DIFF selects the peak radio; any other mode selects differential.
					if (ampScale == (int) LantaVel.AMP_SCALE_CONST.PEAK_DIFF)
					{	rdoPeakAmplitude.Checked = true;
						rdoDiffAmplitude.Checked = false;
					}
					else
					{	rdoPeakAmplitude.Checked = false;
						rdoDiffAmplitude.Checked = true;
					}
				}
				if (!SSIBModActive)																	// for SSIB
				{	m_HighestLvl = cfgData.MaxOutputLevel;
					m_LowestLvl = cfgData.MinOutputLevel;
					maxConnSpeed = cfgData.MaximumModSpeed;
					// S800 is offered only when the module maximum, compared by underlying enum
					// value, reaches S800X.
					rxConSpdS800.Enabled = ( (int) maxConnSpeed >= (int) LantaVel.CONN_SPEEDK.S800X ? true : false);
					// If port 0's configured maximum differs from the module maximum, every port's
					// configured maximum is overwritten with the module value.
					if (maxConnSpeed != cfgData.MaxCfgSpeed(0))
					{	for (int i=0; i<qSQT.NumberPorts; i++)
							cfgData.MaxCfgSpeed(i,maxConnSpeed);
					}
					if (!SIBOnly)
					{													// for SSIB
						// Each Connection receives its own BERT button first, then the other two;
						// for example, port 2 gets btnBERTphy2, btnBERTphy1, btnBERTphy3.
						for (int i=0; i<m_PortsToTest; i++)
						{	switch(i)
							{	case  0:    Connector1 = new LantaVel.Connection(qSQT,this,i+1,cfgData.GetConnCfgData( (LantaVel.CONN_NUM) 0),this.btnBERTphy1,this.btnBERTphy2,this.btnBERTphy3);
												if (Connector1 != null)
												{	this.txtLvlConn1.Text = String.Format("{0}",ampScale * Connector1.TestLevel());
													Connector1.SetMessageControl(ref this.txtLvlConn1,ref this.lblBERTresult);
												}
												break;
								case  1:    Connector2 = new LantaVel.Connection(qSQT,this,i+1,cfgData.GetConnCfgData( (LantaVel.CONN_NUM) 1),this.btnBERTphy2,this.btnBERTphy1,this.btnBERTphy3);
												if (Connector2 != null)
												{	this.txtLvlConn2.Text = String.Format("{0}",ampScale * Connector2.TestLevel());
													Connector2.SetMessageControl(ref this.txtLvlConn2,ref this.lblBERTresult);
												}
												break;
								case  2:   	Connector3 = new LantaVel.Connection(qSQT,this,i+1,cfgData.GetConnCfgData( (LantaVel.CONN_NUM) 2),this.btnBERTphy3,this.btnBERTphy2,this.btnBERTphy1);
												if (Connector3 != null)
												{	this.txtLvlConn3.Text = String.Format("{0}",ampScale * Connector3.TestLevel());
													Connector3.SetMessageControl(ref this.txtLvlConn3,ref this.lblBERTresult);
												}
												break;
							} // switch(i)
						} //for
						m_RxTestSpeed = cfgData.RxTestConnectionSpeed();
						// A configured receive speed above the module maximum is lowered to it,
						// for example S800X on an S400X module becomes S400X.
						if ((int) m_RxTestSpeed > (int) maxConnSpeed)								// for SSIB
							m_RxTestSpeed = maxConnSpeed;											// for SSIB
						// The button availability is set before the speed is applied, and the PHYs
						// are not reinitialized at this point.
						SetConnectionSpeedOpts(m_RxTestSpeed);
						SetConnectionSpeed(m_RxTestSpeed,false);
						// The margin shown comes from port 0's configuration only.
						txtMargin.Text = cfgData.GetConnCfgData((LantaVel.CONN_NUM) 0).MarginPercent.ToString();
					}	// if (!SIBOnly)
					bSpdUpDwn.Value = (decimal) cfgData.TonesBeforeSpeed(0);
					spdNoAckUpDwn.Value = (decimal) cfgData.TonesSpeedNoAck(0);
					spdWAckUpDwn.Value = (decimal) cfgData.TonesSpeedAck(0);
					toneRegOffUpDwn.Value = (decimal) cfgData.TriggerOffset(0);
					trgDelayUpDwn.Value = (decimal) (cfgData.TriggerDelay(0) * TRG_DELAY_INC);
				}	// if (!SSIBModActive)
				// Runs after the controls are loaded, in both standard and SSIB modes.
				InitializeSQT(safe);
				if (!SSIBModActive)																// for SSIB
				{	tabControl1.SelectedTab = (!SIBOnly ? this.tabBERT : this.tabSIT);
					lastSelectedTab = (!SIBOnly ? this.tabBERT : this.tabSIT);
				}																				// for SSIB
				else																			// for SSIB
				{	tabControl1.SelectedTab = this.tabSIT;										// for SSIB
					lastSelectedTab = this.tabSIT;												// for SSIB
				}																				// for SSIB
			}	// if (PlugConnections(true,safe))
			// False here means neither module could be activated.
			return SQTModActive;
		}
		#endregion
		#region SetConnectionSpeed
		/// <summary>
		/// Stores the speed and forwards it, with the PHY-init choice, to Connector1 and
		/// Connector2, and to Connector3 only on a three-port device.
		/// </summary>
		private void SetConnectionSpeed(LantaVel.CONN_SPEEDK speed, bool b_initPHY)
		{	m_RxTestSpeed = speed;
			Connector1.SetRxConnectionSpeed(speed,b_initPHY);
			Connector2.SetRxConnectionSpeed(speed,b_initPHY);
			if (m_ThreePortDevice)
				Connector3.SetRxConnectionSpeed(speed,b_initPHY);
		}
		#endregion
		#region TxConnectionSpeed
		/// <summary>
		/// Maps the checked tone-speed button to an index from 0 for S100 up to 5 for S3200; with
		/// none checked it returns 2, the S400 index.
		/// </summary>
		private int TxConnectionSpeed()
		{	if (this.txToneSpdS100.Checked) return 0;
			if (this.txToneSpdS200.Checked) return 1;
			if (this.txToneSpdS400.Checked) return 2;
			if (this.txToneSpdS800.Checked) return 3;
			if (this.txToneSpdS1600.Checked) return 4;
			if (this.txToneSpdS3200.Checked) return 5;
			return 2;
		}
		#endregion
		#region TestForUUT
		/// <summary>
		/// On a two-port device Connector1 checks both port flags at once. On a three-port device
		/// each connector checks its own port, all three probes run, and all must succeed.
		/// </summary>
		private bool TestForUUT()
		{	lblMainStatus.Text =  rcMgr.GetString("MsgTestForUUT");
			// Lets the status label repaint before the probes block the UI thread.
			Application.DoEvents();
			if (!m_ThreePortDevice) m_UUTConnected = Connector1.VerifyConnection(chkTstP0.Checked,chkTstP1.Checked);
			else
			{	bool tst1;
				bool tst2;
				bool tst3;
				tst1 = Connector1.VerifyConnection(chkTstP0.Checked,false);
				tst2 = Connector2.VerifyConnection(chkTstP1.Checked,false);
				tst3 = Connector3.VerifyConnection(chkTstP2.Checked,false);
				m_UUTConnected = (tst1 & tst2 & tst3);
			}
			// The custom level is inverted against MAXRCVSLIDER, so a slider value of 30 writes 61
			// to ports 1 through m_PortsToTest.
			if (m_UUTConnected && this.rdoCustom.Checked == true)
			{	int rcvSlideValue = MAXRCVSLIDER - trackBarCustom.Value;
				// Set the custom Level when UUT is Connected
				for (int i=1; i<=m_PortsToTest; i++)
					cfgData.SetRDACValue(i,rcvSlideValue);
			}
			// Once a UUT is found, the SIT mode buttons, configure button and port checkboxes are
			// locked; nothing in this file re-enables them.
			if (m_UUTConnected == true)
			{	// Turn Off Connection Selection Controls
				txSelSitBtn.Enabled = false;
				txSelDSSitBtn.Enabled = false;
				btnConfigure.Enabled = false;
				chkTstP0.Enabled = false;
				chkTstP1.Enabled = false;
				chkTstP2.Enabled = false;
			}
			return m_UUTConnected;
		}
		#endregion
		#region SetConnectionSpeedOpts
		/// <summary>
		/// Enables receive-speed buttons according to the module maximum. S800X modules leave only
		/// S400 and S800 enabled; lower maxima enable every speed up to the maximum and leave the
		/// rest untouched; unknown values change nothing.
		/// </summary>
		private void SetConnectionSpeedOpts(LantaVel.CONN_SPEEDK speed)
		{	switch (maxConnSpeed)
			{	case LantaVel.CONN_SPEEDK.S100X:
					rxConSpdS100.Enabled = true;
					break;
				case LantaVel.CONN_SPEEDK.S200X:
					rxConSpdS100.Enabled = true;
					rxConSpdS200.Enabled = true;
					break;
				case LantaVel.CONN_SPEEDK.S400X:
					rxConSpdS100.Enabled = true;
					rxConSpdS200.Enabled = true;
					rxConSpdS400.Enabled = true;
					break;
				case LantaVel.CONN_SPEEDK.S800X:
					rxConSpdS100.Enabled = false;
					rxConSpdS200.Enabled = false;
					rxConSpdS400.Enabled = true;
					rxConSpdS800.Enabled = true;
					break;
				default:
					break;
			}
			if (!m_rdBtnConClick)
				SetConnectionSpeedSels(speed);
		}
		#endregion
		#region SetConnectionSpeedSels
		/// <summary>
		/// Checks the matching button in both the receive and test-speed groups so they agree; an
		/// unknown speed leaves both groups unchanged.
		/// </summary>
		private void SetConnectionSpeedSels(LantaVel.CONN_SPEEDK speed)
		{	switch (speed)
			{	case LantaVel.CONN_SPEEDK.S100X:
					rxConSpdS100.Checked = true;
					tstSpdS100.Checked = true;
					break;
				case LantaVel.CONN_SPEEDK.S200X:
					rxConSpdS200.Checked = true;
					tstSpdS200.Checked = true;
					break;
				case LantaVel.CONN_SPEEDK.S400X:
					rxConSpdS400.Checked = true;
					tstSpdS400.Checked = true;
					break;
				case LantaVel.CONN_SPEEDK.S800X:
					rxConSpdS800.Checked = true;
					tstSpdS800.Checked = true;
					break;
				default:
					break;
			}
		}
		#endregion
		
		#region SetDefaultDir
		/// <summary>
		/// Builds the results folder beside the executing assembly and stores it in the
		/// configuration, for example &lt;EXE&gt;\RxResults for receive results.
		/// </summary>
		private void SetDefaultDir(bool isRx)
		{	if (isRx)
			{	tbRxPath.Text = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);	// <EXE>/bin/Debug
				tbRxPath.Text += @"\" + "RxResults";
				cfgData.BertResultPath = tbRxPath.Text;
			}
			else
			{	tbTxPath.Text = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);	// <EXE>/bin/Debug
				// The transmit folder name depends on whether the SSIB mode flag is set.
				tbTxPath.Text = tbTxPath.Text + @"\" + (m_SSIBmodeA ? "DS_TxResults" : "Beta_TxResults");
				cfgData.SitResultPath = tbTxPath.Text;
			}
		}
		#endregion
		
		#region SetSQTEvents
		/// <summary>
		/// Each call adds another subscription, so the handler runs once per call made.
		/// </summary>
		private void SetSQTEvents()
		{
			if (qSQT != null)
			{
				qSQT.NotifyDeviceChange += new LantaVel.DeviceChangeEventHandler(OnFrmDeviceChange);
			}
		}
		#endregion

		#region OnFrmDeviceChange
		/// <summary>
		/// May arrive off the UI thread; UpdateSqtState does the marshaling.
		/// </summary>
		private void OnFrmDeviceChange(object sender, LantaVel.SQTEventArgs e) 
		{	bool isChanged = false;
			
			// Counts are updated before the early return so the next event compares against the
			// latest count even when this one is ignored.
			m_lastCnt = m_NodeCnt;
			m_NodeCnt = e.VPnodeCnt;
			if (localShutdown || SSIBTestInProcess) return;
			// A change is flagged when an inactive module sees more nodes, when nothing is
			// connected, when an active module sees any count change, or when only one node
			// remains.
			if ((SQTModActive == false && m_NodeCnt > m_lastCnt) || m_SQTConnected == false || (SQTModActive == true && m_NodeCnt != m_lastCnt) || m_NodeCnt == 1)
			{	isChanged = true;
			}
			// Removal is probed only on a count change while connected, or when a single node
			// remains.
			if ((m_NodeCnt != m_lastCnt && m_SQTConnected == true) || m_NodeCnt == 1)
			{	if (SSIBModActive)														// for SSIB   
				{	m_SQTRemoved = false;												// for SSIB
					m_SSIBRemoved = false;												// for SSIB
					if (m_SQTConnected)													// for SSIB
					{	m_SQTRemoved = !qSQT.SSIBPresent() && !qSQT.TestForSQT();		// for SSIB
						m_SSIBRemoved = m_SQTRemoved;
					} //if (m_SQTConnected)												// for SSIB
				} //if (SSIBModActive)													// for SSIB
				else																	// for SSIB
				{	m_SQTRemoved = false;
					m_SSIBRemoved = false;
					// In standard mode only m_SQTRemoved can become true, so the message names the
					// SQT.
					if (m_SQTConnected) m_SQTRemoved = !qSQT.TestForSQT() && !qSQT.TestForSSIB();
				} //else -- if (SSIBModActive) 											// for SSIB
			}
			if (isChanged || m_SQTRemoved) 
			{	UpdateSqtState();			
			}
		}
		#endregion

		#region UpdateSqtState
		/// <summary>
		/// Re-invokes itself synchronously on the UI thread through the TestForSQT delegate;
		/// exceptions from the hardware calls are shown in a message box.
		/// </summary>
		public void UpdateSqtState()
		{
			if (this.InvokeRequired) 
			{
				TestForSQT d = new TestForSQT(UpdateSqtState);
				this.Invoke(d);
			} 
			else 
			{	try
				{
				// Reconnect path: initialized, not active and the node count grew.
				if (m_SQTInitialized && !SQTModActive && m_NodeCnt > m_lastCnt)
				{	if (SQTConnect(true))
					{	SQTStateMessage(String.Format("QP SQT driver active. Version: {0}",qSQT.SQTVersion()));
					}
					else
					{	SQTStateMessage(rcMgr.GetString("MsgNoSQTconnected"));
					}
				}
				else 
				{	if (m_SQTRemoved)
						this.SQTStateMessage(String.Format("QP-{0} module was unplugged. Reconnect to continue...",m_SSIBRemoved? "SSIB" : "SQT"));
					else
					{	if (SSIBModActive)
						{	if (!qSQT.TestForSSIB())
							{	if (qSQT.TestForSQT())
								{	qSQT.repTx.closeFile();							// save SSIB testing results
									TxInitExcel_status = false;
									qSQT.PlugSSIBConnect(false);
									SIBOnly = false;
									SSIBModActive = false;
									m_SSIBmodeA = false;
									txSelDSSitBtn.Enabled = false;
									txSelDSSitBtn.FlatStyle = FlatStyle.Standard;
									m_SITAutomation = false;
									txchkAllPorts.Visible = true;
									curInit = "NONE";
									m_SITmode = SITstate.SIT_NO_SIACONN;
									if(!SQTConnect(true))
										this.SQTStateMessage(rcMgr.GetString("MsgNoSQTconnected"));
								} //if (qSQT.TestForSQT())
							} //if (!qSQT.TestForSSIB())
						} //if (SSIBModActive)
						else
						{	if (!qSQT.TestForSQT())								
							{	if(qSQT.TestForSSIB())
								{	qSQT.repRx.closeFile();							// save standard mod receiver testing results
									qSQT.repTx.closeFile();							// save standard mod transmitter testing results
									m_SITmode = SITstate.SIT_INACTIVE;
									TxInitExcel_status = false;
									qSQT.PlugSQTConnect(false);
									SIBOnly = false;
									txSelSitBtn.Enabled = false;
									rxSelBertBtn.Enabled = false;
									txSelSitBtn.FlatStyle = FlatStyle.Standard;
									rxSelBertBtn.FlatStyle = FlatStyle.Standard;
									m_SITAutomation = false;
									btnTxOptsBack.Visible = false;
									curInit = "NONE";
									if(!SQTConnect(true))
										this.SQTStateMessage(rcMgr.GetString("MsgNoSQTconnected"));
									else m_SSIBmodeA = true;
								} //if(qSQT.TestForSSIB())
							} //if (!qSQT.TestForSQT())
						} //else -- if (SSIBModActive)
						// Reached on every path that is not a removal, including after either mode
						// switch.
						this.SQTStateMessage(String.Format("QP SQT-SSIB driver active. Version: {0}",qSQT.SQTVersion()));
					} //else -- if (m_SQTRemoved)
				}
				}	//try
				catch (System.Exception ex) 
				{	MessageBox.Show(ex.Message);
				}
			}
		}
		#endregion

		#region SQTStateMessage
		/// <summary>
		/// Marshals onto the UI thread through SetTextCallback, then refreshes the status, progress
		/// bar, loop button colour and selected tab.
		/// </summary>
		private void SQTStateMessage(string text)
		{
			// use call back to change frmMain status when not in same thread
			if (this.txtStatus.InvokeRequired) 
			{	SetTextCallback d = new SetTextCallback(SQTStateMessage);
				this.Invoke(d, new object[] { text });
			} 
			else 
			{	System.Diagnostics.Debug.WriteLine(String.Format("Bus Reset occurred @ UTC {0}",DateTime.UtcNow));
				txtStatus.Text = text;
				// The public flag is true only when the module is both initialized and active.
				SQTConnected = m_SQTInitialized && SQTModActive;
				progMain.Visible = m_SQTInitialized && SQTModActive ? false : true;
				btnLp0.BackColor = m_SQTRemoved ? colorDisabled : colorBtnActive;

				// force the focus to switch to the main inital tab
				if (m_SQTRemoved)
				{	this.lblMainStatus.Text = "Initializing...";
					// Clears doTestLoop on removal.
					doTestLoop = false;
				}
				// A removed module forces the initial tab; otherwise the last chosen tab returns.
				this.tabControl1.SelectedTab = m_SQTRemoved ? this.tabMain : this.lastSelectedTab;

				// The main-screen check runs only when active and no SSIB test is running.
				if (m_SQTInitialized && SQTModActive == true )
				{	if(!SSIBTestActive)
						this.checkForMainScreen(true);
				}
				System.Diagnostics.Debug.WriteLine(String.Format("END busReset @ UTC {0}",DateTime.UtcNow));
			}
		}
		#endregion

		#region QActive
		/// <summary>
		/// Same as PlugConnections with activation and UI updates both on.
		/// </summary>
		private bool qActive() 
		{	return PlugConnections(true,true);
		}
		#endregion

		#region PlugConnections
		/// <summary>
		/// Tries the SQT first. If both SQT and SSIB are present, it reports an invalid topology,
		/// unplugs the SQT and returns false. SSIB alone plugs the SSIB and enters SSIB mode; SQT
		/// alone stays active. With activate false it only clears SQTModActive and returns false.
		/// </summary>
		private bool PlugConnections(bool activate, bool safe)
		{	bool tmpSSIB = false;
			SQTModActive = false;
			if (activate == true)
			{	SQTModActive = qSQT.PlugSQTConnect(true);
				m_SQTConnected = SQTModActive;
				tmpSSIB = qSQT.TestForSSIB();
				if (SQTModActive == false && safe == true && tmpSSIB == false)
				{	txtStatus.Text = rcMgr.GetString("MsgNoSQTconnected");
				}
				else
				{	if (tmpSSIB == true && SQTModActive == true)
					{	txtStatus.Text = rcMgr.GetString("MsgInvalidTopology");
						qSQT.PlugSQTConnect(false);
						SQTModActive = false;
						m_SQTConnected = false;
					}
					else
					{	if (tmpSSIB == true)
						{	SQTModActive = qSQT.PlugSSIBConnect(true);
							if (SQTModActive)
							{	qSQT.sit.InitUBStackGapCount();
								this.SSIBModActive = true;
								rxSelBertBtn.Enabled = false;
								txSelSitBtn.Enabled = false;
								txSelDSSitBtn.Enabled = true;
							}
							m_SQTConnected = SQTModActive;
						}
						else
						{	if (qSQT.SIBOnly == true)
							{
								// SIT-only hardware shows the SIT button in flat style.
								txSelSitBtn.FlatStyle = FlatStyle.Flat;
							}
						}
						if (SQTModActive == false && safe == true && tmpSSIB == false) txtStatus.Text = rcMgr.GetString("MsgNoSQTconnected");
						else
						{	txtStatus.Text = rcMgr.GetString("MsgActivateControls");
							// Controls are activated only when a module is live or an SSIB was
							// seen.
							SetBertTab(safe);
						}
						// Sets the node-count baseline the next device-change event compares
						// against.
						m_NodeCnt = qSQT.elsaVex.NodeCount;
					}
				}
			}
		return SQTModActive;
		}
		#endregion
		
		#region SetBertTab
		/// <summary>
		/// Acts only when safe and the hardware is SIT-only or in SSIB mode; inside that branch the
		/// ternaries always disable the BERT button and choose the SIT tab, or tabMain if the
		/// module is marked removed.
		/// </summary>
		private void SetBertTab(bool safe)
		{	SIBOnly = qSQT.SIBOnly;
			if (safe && (SIBOnly || SSIBModActive))
			{	rxSelBertBtn.Enabled = (!SIBOnly && !SSIBModActive ? true : false);
				if (!m_SQTRemoved) tabControl1.SelectedTab = (!SIBOnly && !SSIBModActive ? this.tabBERT : this.tabSIT);
				else tabControl1.SelectedTab = this.tabMain;
				lastSelectedTab = (!SIBOnly && !SSIBModActive ? this.tabBERT : this.tabSIT);
				Show();
			}
		}
		#endregion
		#endregion // MainControl

		#region DisposeFunction
		/// <summary>
		/// Order: save pending receive and transmit results, end the spawned processes, dispose
		/// components, then save configuration options.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (RxInitExcel_status && !bertResultsSaved)
				SaveRXResults();										// Save current receiver ibert testing results
			if (TxInitExcel_status && !sitResultsSaved)
				SaveTXResults();										// Save current transmitter sit testing results
			deleteCopyExcel(true);										// Kill the excel process if started - rx
			deleteCopyExcel(false);										// Kill the excel process if started - tx
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			// ELSAVEXDriver Shutdown;
			if (qSQT != null)
			{
				try
				{	if (this.SQTModActive)
					{	SQTModActive = false;
					}
					// Any exception here, including a null cfgData, is caught and ignored so that
					// base.Dispose still runs.
					cfgData.SaveCfgOptions();
				}
				catch
				{
				}
			}
			
			base.Dispose( disposing );
		}
		#endregion
	}
}
