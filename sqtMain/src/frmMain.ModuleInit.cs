/*
 * Drives the main form's start-up and the switching between its SIT and BERT test screens for the
 * connected SQT hardware. InitializeSQT pauses the polling thread and runs SITready, then
 * BERTready, which goes through InitBertConnMap and SetConnection. SetConnection sets sendNode and
 * disableNode, SetDUTConnStatus colours the port indicators, and MapConnLabel names the ports.
 * After that, checkForMainScreen decides which screen to show. btnPolling_Click runs the BERT test
 * as a Start/Re-Test cycle, and menuGroup_CheckedChanged routes the menu radio buttons to
 * SelectReceiveTest or SelectTransmitTest. These methods share curInit ("BERT" or "SIT"),
 * lastSelectedTab, m_SITAutomation and sendNode, and call Application.DoEvents so the form
 * repaints during long steps.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;            // .NET - System Data
using System.Threading;
using LantaVel;

namespace sqtMain
{
	#region public class frmMain : System.Windows.Forms.Form, IMessageFilter
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region ModuleInit & Exit
		/// <summary>
		/// Picks the screen to show from the module and connection flags. A visible progMain means
		/// loading or exit is still under way, so only the status text changes. The safe flag
		/// controls every write to lblMainStatus and lblBERTresult text; when it is false, buttons
		/// and tabs still change but those texts stay as they were.
		/// </summary>
		public void checkForMainScreen(bool safe)
		{
			if (this.progMain.Visible)
			{
				// Loading Screen or Exit
				if (safe) this.lblMainStatus.Text = "Initializing...";
			}
			else //SHOW MAIN SCREEN
			{
				// The ready screen needs an active, connected SQT and no BERT loop running; any
				// other case falls through to the "not connected" main tab.
				if (!doTestLoop && (this.SQTModActive && m_SQTConnected))
				{
					if (safe) this.lblMainStatus.Text = (!this.m_SQTRemoved ? "Ready..." : "Reconnect...");
					this.pbMain.Image = this.pbLight.Image;
					// In SIBOnly mode the BERT and Configure buttons stay off. An active SSIB
					// module instead leaves only the DS SIT button usable.
					if (!this.SSIBModActive)
					{
						this.rxSelBertBtn.Enabled = this.SIBOnly ? false : true;
						this.txSelSitBtn.Enabled = true;
						this.btnConfigure.Enabled = this.SIBOnly ? false : true;
						this.btnConfigure.Visible = this.SIBOnly ? false : true;
					}
					else
					{
						this.btnConfigure.Visible = false;
						this.rxSelBertBtn.Enabled = false;
						this.txSelSitBtn.Enabled = false;
						this.txSelDSSitBtn.Enabled = true;
					}
					this.grpSITSQT.BackColor = colorGroupGood;
					// The BERT counters are cleared only when entering the BERT state. curInit is
					// set to "BERT" afterwards, so repeated calls while BERT is current leave the
					// counts alone.
					if (!this.SIBOnly && safe!=false && this.curInit!="BERT" && this.tabControl1.SelectedTab.Equals(this.tabBERT) && !this.m_SQTRemoved)
					{
						this.lblBERTresult.ForeColor = Color.Black;
						this.txtPort0TotRecv.Text = "";
						this.txtPort1TotRecv.Text = "";
						this.txtPort2TotRecv.Text = "";
						this.txtPort0Errors.Text = "";
						this.txtPort1Errors.Text = "";
						this.txtPort2Errors.Text = "";
						this.curInit = "BERT";
					}
					// Because && binds tighter than ||, this reads as (SIBOnly and not already in
					// SIT) or (SSIB active and SQT not removed).
					if (this.SIBOnly && this.curInit!="SIT" || this.SSIBModActive && !this.m_SQTRemoved)
					{
						this.SetBertTab(safe);
						this.txSelSitBtn.FlatStyle = this.SSIBModActive ? FlatStyle.Standard : FlatStyle.Flat;
						this.rxSelBertBtn.FlatStyle = FlatStyle.Standard;
						this.radioButton4.FlatStyle = FlatStyle.Standard;
						this.btnConfigure.FlatStyle = FlatStyle.Standard;
						this.dSelDebugBtn.FlatStyle = FlatStyle.Standard;
						this.tabControl1.SelectedTab = this.tabSIT;
						this.lastSelectedTab = this.tabSIT;
						this.tabControl1.SelectedTab.Refresh();
						this.curInit = "SIT";
						// Automation is activated only while m_SITAutomation is false. It stores
						// ActivateAutomation's result, so a false result means the next call tries
						// again.
						if (!this.m_SITAutomation)
						{
							this.btnSITgo.Enabled = false;
							this.btnBkStep.Visible = true;
							this.m_SITAutomation = ActivateAutomation(this.SSIBModActive);
						}
						this.SelectTransmitTest(this.SSIBModActive);
					}
				}
				else
				{
					this.lblMainStatus.TextAlign = ContentAlignment.TopLeft;
					// Step picture 5 and the "no SQT" message appear only when the module is
					// inactive or disconnected, not when the branch was reached because a test
					// loop is running.
					if (!this.SQTModActive || !this.m_SQTConnected)
					{
						if (safe) this.lblMainStatus.Text = this.rcMgr.GetString("MsgNoSQTconnected");
						this.LoadNewPictStep(5, this.pbMain);
					}
					this.pbMain.SizeMode = PictureBoxSizeMode.CenterImage;
					this.rxSelBertBtn.Enabled = false;
					this.txSelSitBtn.Enabled = false;
					this.txSelDSSitBtn.Enabled = false;
					this.tabControl1.SelectedTab = this.tabMain;
					this.radioButton1.Checked = true;
				}
			}
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// Runs the readiness checks and refreshes the form. The early return on localShutdown
		/// stops this work once frmMain_Closing has started. The polling thread is paused around
		/// SITready/BERTready so it does not touch the hardware or the controls at the same moment,
		/// and btnPolling gets back its original Enabled state at the end.
		/// </summary>
		public void InitializeSQT(bool safe)
		{
			bool	orgPolState = this.btnPolling.Enabled;
			bool	pollSuspended = false;

			if (localShutdown)
				return;

			// A null result path in cfgData falls back to the default directory.
			// SetDefaultDir(false) handles the SIT path and SetDefaultDir(true) the BERT path.
			if (this.cfgData.SitResultPath == null)
				this.SetDefaultDir(false);
			else
				this.tbTxPath.Text = this.cfgData.SitResultPath;

			if (this.cfgData.BertResultPath == null)
				this.SetDefaultDir(true);
			else
				this.tbRxPath.Text = this.cfgData.BertResultPath;
		
			// check status (connected SQT only, not FPGA...)
			this.lblMainStatus.TextAlign = ContentAlignment.TopRight;
			this.lblBERTNodesWorking.Visible = true;
			this.lblSITmapUpdating.Visible = true;
			// The labels are refreshed and DoEvents is called so "Searching..." is painted before
			// the blocking work below.
			if (safe)
			{
				this.lblMainStatus.Text = "Searching...";
				this.lblBERTNodesWorking.Refresh();
				this.lblSITmapUpdating.Refresh();
				this.lblMainStatus.Refresh();
				System.Windows.Forms.Application.DoEvents();
			}

			// The mask test is zero only for a thread that has been started and has not stopped,
			// so Suspend is never tried on a fresh or finished thread.
			if (this.pollingThread != null &&
				(this.pollingThread.ThreadState & (ThreadState.Unstarted|ThreadState.Stopped)) == 0)
			{
				this.btnPolling.Enabled = false;
				// pollSuspended is set only after Suspend returns. A failed Suspend therefore
				// never leads to a Resume below, and the exception is only written to debug
				// output.
				try { this.pollingThread.Suspend(); pollSuspended = true; }
				catch { System.Diagnostics.Debug.WriteLine("  *** exception in pollingThread.Suspend ***  "); }
			}

			System.Windows.Forms.Application.DoEvents();
					
			this.pbMain.Image = this.pbLight.Image;

			if (safe) 
			{
				this.lblMainStatus.Text = "SQT module activated";
				System.Windows.Forms.Application.DoEvents();
			}

			if (safe)
				System.Diagnostics.Debug.WriteLine("starting SITready");
			this.SITready();

			// BERT initialisation is skipped entirely in SIB-only and SSIB modes, where only SIT
			// is offered.
			if (!this.SIBOnly && !this.SSIBModActive)
			{
				if (safe) 
					System.Diagnostics.Debug.WriteLine("starting BERTready");
				this.BERTready(safe);
				if (safe) 
					System.Diagnostics.Debug.WriteLine("finished BERTready");
			}

			if (pollSuspended)
			{
				try { this.pollingThread.Resume(); }
				catch { System.Diagnostics.Debug.WriteLine("  *** exception in pollingThread.Resume ***  "); }
			}

			this.btnPolling.Enabled = orgPolState;

			// The screen decision comes after the polling thread has resumed, so its state
			// reflects what SITready and BERTready just set.
			this.checkForMainScreen(safe);

			this.lblBERTNodesWorking.Visible = false;
			this.lblSITmapUpdating.Visible = false;
		}

		/// <summary>
		/// Only writes a debug line and has no other effect.
		/// </summary>
		private void DebugTree()
		{
			System.Diagnostics.Debug.WriteLine("debugtree complete");
			return;
		}
		#endregion
		#region BERT Port Init
		/// <summary>
		/// Labels the three PHY buttons for the send port conn (1 to 3) as send, receive or FPGA.
		/// Example: with conn 1, rcvChkPort0 checked and rcvChkPort1 checked, phy1 shows lbl_send,
		/// phy2 lbl_recv and phy3 lbl_FPGA. Any other conn value leaves the labels unchanged.
		/// </summary>
		private void MapConnLabel(int conn)
		{
			switch (conn)
			{
				case 1:
					this.btnBERTphy1.Text = (this.rcvChkPort0.Checked ? lbl_send : lbl_FPGA);
					this.btnBERTphy2.Text = (this.rcvChkPort1.Checked ? lbl_recv : lbl_FPGA);
					this.btnBERTphy3.Text = (this.rcvChkPort1.Checked ? lbl_FPGA : lbl_recv);
					break;
				case 2:
					this.btnBERTphy2.Text = (this.rcvChkPort1.Checked ? lbl_send : lbl_FPGA);
					this.btnBERTphy1.Text = (this.rcvChkPort0.Checked ? lbl_recv : lbl_FPGA);
					this.btnBERTphy3.Text = (this.rcvChkPort0.Checked ? lbl_FPGA : lbl_recv);
					break;
				case 3:
					this.btnBERTphy3.Text = (this.rcvChkPort2.Checked ? lbl_send : lbl_FPGA);
					this.btnBERTphy1.Text = (this.rcvChkPort1.Checked ? lbl_FPGA : lbl_recv);
					this.btnBERTphy2.Text = (this.rcvChkPort1.Checked ? lbl_recv : lbl_FPGA);
					break;
				default:
					//NO-OP
					break;
			}
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// Starts or stops the test on sendNode. Stopping returns true, starting returns
		/// StartTest's result, and false comes back when sendNode is null, in which case nothing is
		/// called.
		/// </summary>
		private bool setRunStatus(bool runIfTrue)
		{
			if (!runIfTrue && this.sendNode != null)
			{
				this.sendNode.StopTest(true);
				return true;
			}
			else
			{
				if (runIfTrue && this.sendNode != null)
				{
					return this.sendNode.StartTest(true);
				}
				else
					return false;
			}
		}


		//Determines the FPGA port that has an active connection and assigns receive, transmit roles
		private void SetConnection(int conn)
		{
			// All three port buttons are first reset to gray, and each checked test port's
			// indicator is shown gray, before the chosen case colours the active pair.
			btnDp0.BackColor = System.Drawing.Color.Gray;
			btnDp1.BackColor = System.Drawing.Color.Gray;
			btnDp2.BackColor = System.Drawing.Color.Gray;

			if (this.chkTstP0.Checked)
			{ this.pbConnD1.Visible = true; this.pbConnD1.BackColor = System.Drawing.Color.Gray; }
			if (this.chkTstP1.Checked)
			{ this.pbConnD2.Visible = true; this.pbConnD2.BackColor = System.Drawing.Color.Gray; }
			if (this.chkTstP2.Checked)
			{ this.pbConnD3.Visible = true; this.pbConnD3.BackColor = System.Drawing.Color.Gray; }

			switch(conn)
			{
				// conn is the 1-based sending port. When the usual receiver checkbox is set (or
				// all ports), the PortNConnectionDefault helper is used; otherwise each connector
				// is configured with its own port first and then the other two, and sendNode and
				// disableNode are set by hand. If neither checkbox matches, only the gray reset
				// happens.
				case 1:
					if (rcvChkAllPorts.Checked || rcvChkPort1.Checked)
					{	// SEND: Port1  RECV: Port2, Port3
						Port0ConnectionDefault();
					}
					else if (rcvChkPort2.Checked)
					{	// SEND: PORT1, RECV: PORT3 & PORT2
						this.Connector1.ConfigurePortConnections(1, 3, 2);
						this.Connector3.ConfigurePortConnections(3, 1, 2);
						this.sendNode = this.Connector1;
						this.disableNode = this.Connector2;
						SetDUTConnStatus(0, this.pbConnD1, this.btnDp0, this.pbConnD3, this.btnDp2);
					}
					break;
				case 2:
					if (rcvChkAllPorts.Checked || rcvChkPort0.Checked)
					{	// SEND: Port2  RECV: Port1, Port3
						Port1ConnectionDefault();
					}
					else if (rcvChkPort2.Checked)
					{	// SEND: PORT2, RECV: PORT3 & PORT1
						this.Connector2.ConfigurePortConnections(2, 3, 1);
						this.Connector3.ConfigurePortConnections(3, 2, 1);
						this.sendNode = this.Connector2;
						this.disableNode = this.Connector1;
						SetDUTConnStatus(1, this.pbConnD2, this.btnDp1, this.pbConnD3, this.btnDp2);
					}
					break;
				case 3:
					if (rcvChkAllPorts.Checked || rcvChkPort1.Checked)
					{	// SEND: Port3  RECV: Port2, Port1
						Port2ConnectionDefault();
					}
					else if (rcvChkPort0.Checked)
					{	// SEND: PORT3, RECV: PORT1 & PORT2
						this.Connector3.ConfigurePortConnections(3, 1, 2);
						this.Connector1.ConfigurePortConnections(1, 3, 2);

						this.sendNode = this.Connector3;
						this.disableNode = this.Connector2;
						SetDUTConnStatus(2, this.pbConnD3, this.btnDp2, this.pbConnD1, this.btnDp0);
					}
					break;
				default:
					// no-op
					break;
			}
			System.Windows.Forms.Application.DoEvents();
			// Labels are set after the connectors and status colours, because they read the same
			// checkboxes to decide send/receive/FPGA text.
			MapConnLabel(conn);
		}

		/// <summary>
		/// Default with port 1 sending: Connector1 transmits to ports 2 and 3, and Connector2 is
		/// set up as its receiving side. Connector3 becomes disableNode and gets no configuration.
		/// The first argument to SetDUTConnStatus is the 0-based index of the sending port.
		/// </summary>
		private void Port0ConnectionDefault()
		{	// SEND: Port1  RECV: Port2, Port3
			this.Connector1.ConfigurePortConnections(1, 2, 3); // (p1==Tx: p2, p3)
			this.Connector1.SetPortConnectionUI(this.btnDp0, this.btnDp1, this.btnDp2);
			this.Connector2.ConfigurePortConnections(2, 1, 3);	// (p2==Rx: p1, p3)
			// [3] no action to connector
			this.sendNode = this.Connector1;
			this.disableNode = this.Connector3;
			SetDUTConnStatus(0, this.pbConnD1, this.btnDp0, this.pbConnD2, this.btnDp1);
		}
		/// <summary>
		/// Default with port 2 sending: Connector2 transmits, Connector1 is set up as the receiver
		/// and Connector3 is disableNode.
		/// </summary>
		private void Port1ConnectionDefault()
		{	// SEND: Port2  RECV: Port 1, Port3
			this.Connector2.ConfigurePortConnections(2, 1, 3); // (p2==Tx: p1, p3)
			this.Connector2.SetPortConnectionUI(this.btnDp1, this.btnDp0, this.btnDp2);
			this.Connector1.ConfigurePortConnections(1, 2, 3);	// (p1==Rx: p2, p3)
			// [3] no action to connector
			this.sendNode = this.Connector2;
			this.disableNode = this.Connector3;
			SetDUTConnStatus(1, this.pbConnD2, this.btnDp1, this.pbConnD1, this.btnDp0);
		}
		/// <summary>
		/// Default with port 3 sending: Connector3 transmits, Connector2 is set up as the receiver
		/// and Connector1 is disableNode.
		/// </summary>
		private void Port2ConnectionDefault()
		{	// SEND: Port3 = RECV: Port1 & Port2
			this.Connector3.ConfigurePortConnections(3, 2, 1);
			this.Connector3.SetPortConnectionUI(this.btnDp0, this.btnDp1, this.btnDp2);
			this.Connector2.ConfigurePortConnections(2, 3, 1);
			// [3] no action to connector
			this.sendNode = this.Connector3;
			this.disableNode = this.Connector1;
			SetDUTConnStatus(2, this.pbConnD3, this.btnDp2, this.pbConnD2, this.btnDp1);
		}

		//initializes BERT connection map using FPGA interface
		private bool InitBertConnMap()
		{
			// Returns true only when Connector1 and Connector2 both exist. In that case their PHY
			// buttons are shown green and enabled, and port 3's only when m_ThreePortDevice is
			// set.
			bool IsInitialized = false;
			this.pbConnL1.Visible = true;
			this.pbConnL1.BackColor = System.Drawing.Color.LimeGreen;

			if (this.Connector1!=null && this.Connector2!=null)
			{
				this.btnBERTphy1.BackColor = System.Drawing.Color.PaleGreen;
				this.btnBERTphy1.Enabled = true;
				this.btnBERTphy1.Visible = true;
				this.pbConnD1.Visible = false;
				this.btnA0.Visible = true;
				this.btnBERTphy2.BackColor = System.Drawing.Color.PaleGreen;
				this.btnBERTphy2.Enabled = true;
				this.btnBERTphy2.Visible = true;
				this.pbConnD2.Visible = false;
				this.btnB0.Visible = true;
				IsInitialized = true;

				if (this.m_ThreePortDevice)
				{
					this.btnBERTphy3.BackColor = System.Drawing.Color.PaleGreen;
					this.btnBERTphy3.Enabled = true;
					this.btnBERTphy3.Visible = true;
					this.btnC0.Visible = true;
					this.pbConnD3.Visible = false;
				}
			}
			else
			{
				// Without both connectors, the first two PHY buttons are hidden, marked "--" and
				// coloured red, and all three error-rate buttons are hidden.
				this.btnBERTphy1.BackColor = System.Drawing.Color.LightCoral;
				this.btnBERTphy1.Text = "--";
				this.btnBERTphy1.Enabled = false;
				this.btnBERTphy1.Visible = false;
				this.btnA0.Visible = false;
				this.btnB0.Visible = false;
				this.btnC0.Visible = false;
				this.btnBERTphy2.BackColor = System.Drawing.Color.LightCoral;
				this.btnBERTphy2.Text = "--";
				this.btnBERTphy2.Enabled = false;
				this.btnBERTphy2.Visible = false;
			}
			return IsInitialized;
		}
		#endregion
		#region SIT BERT initializers
		/// <summary>
		/// Colours the SIT status buttons: btnSITlocal by m_SQTInitialized, and btnSITfpga plus the
		/// local link picture by SQTModActive. When the module is inactive the link picture keeps
		/// its previous colour.
		/// </summary>
		private void SITready()
		{
			if (this.m_SQTInitialized)
				this.btnSITlocal.BackColor = colorBtnGood;
			else
				this.btnSITlocal.BackColor = colorBtnBad;

			if (this.SQTModActive)
			{
				this.btnSITfpga.BackColor = colorBtnGood;
				this.pbConnSITlocal.BackColor = colorConnected;
			}
			else
			{
				this.btnSITfpga.BackColor = colorBtnBad;
			}
		}

		/// <summary>
		/// Prepares the BERT tab: shows the connection map, clears the result label style, and
		/// allows three-port mode when the device has three ports or more than two ports are to be
		/// tested.
		/// </summary>
		private void BERTready(bool safe)
		{
			int      curConnType = 0;

			this.InitBertConnMap();
			this.lblBERTresult.ForeColor = System.Drawing.Color.Black;
			this.lblBERTresult.BackColor = System.Drawing.Color.Transparent;
			this.btnRcvFileNext.Enabled = true;

			if (this.m_ThreePortDevice || this.m_PortsToTest > 2)
			{
				this.rdbtn3Ports.Enabled = true;
			}

			curConnType = (this.sendNode != null ? sendNode.ConnNum : 1);

			// Check/Set top UI button visibility & connections, update enabled settings
			curConnType = (this.chkTstP0.Checked ? 1 : 2);

			#region connection logic check
			// The value passed is 1 when chkTstP0 is checked and 2 otherwise, so this path never
			// selects connection 3. btnPolling_Click can select it.
			this.SetConnection(curConnType);	// establishes Tx & Rx connections
			#endregion

			// With no UUT attached, the tab shows a connect prompt with step picture 7. On the
			// first run the start panel is also swapped for the BERT controls and focus moves to
			// the result-file button.
			if (!m_UUTConnected)
			{
				this.LoadNewPictStep(7, this.pbRcvUUTConn);
				this.pbRcvUUTConn.Visible = true;
				if (safe) this.lblBERTresult.Text = "Connect UUT to SQT:             Error Rate  connector(s)";
				this.lblBERTresult.Font = this.setStatusLabelFont(14.0F);
				// show first run screen
				if (this.panelStart.Visible)
				{
					this.panelStart.Visible = false;
					this.btnStartPrevious.Enabled = true;
					this.btnPolling.Enabled = true;
					this.RcvResultFileName.Visible = true;
					this.btnRcvFileNext.Focus();
				}
			}
		}
		#endregion
		#region UI Port Connection Checks & Updates
		/// <summary>
		/// Colours the sending and receiving port indicators for the 0-based sending port portNum.
		/// With a UUT present, both sides turn green, and the A0/B0/C0 error-rate buttons show
		/// which of the other ports receives. Example: portNum 0 with rcvChkPort1 checked makes B0
		/// connected and C0 disabled.
		/// </summary>
		private void SetDUTConnStatus(int portNum, PictureBox pbTxConn, Button btnTxPort, PictureBox pbRxConn, Button btnRxPort)
		{
			if (this.m_UUTConnected)
			{
				pbTxConn.Visible = true;
				btnTxPort.BackColor = colorBtnGood;
				pbTxConn.BackColor = System.Drawing.Color.LimeGreen;
				pbRxConn.Visible = true;
				btnRxPort.BackColor = colorBtnGood;
				pbRxConn.BackColor = System.Drawing.Color.LimeGreen;
				// portX rcvErrRate button & conn update
				switch(portNum)
				{
					case 0:
						this.btnA0.BackColor = colorConnected;
						this.btnB0.BackColor = this.rcvChkPort1.Checked ? colorConnected : colorDisabled;
						this.btnC0.BackColor = this.rcvChkPort1.Checked ? colorDisabled : colorConnected;
						// rx display update
						this.pbConnD1.BackColor = this.chkTstP0.Checked ? colorConnected : colorDisabled;
						// A two-port device never shows the third port's link picture.
						if (!m_ThreePortDevice) this.pbConnD3.Visible = false;
						break;
					case 1:
						this.btnA0.BackColor = this.rcvChkPort0.Checked ? colorConnected : colorDisabled;
						this.btnB0.BackColor = colorConnected;
						this.btnC0.BackColor = this.rcvChkPort0.Checked ? colorDisabled : colorConnected;
						this.pbConnD2.BackColor = this.chkTstP1.Checked ? colorConnected : colorDisabled;
						if (!m_ThreePortDevice) this.pbConnD3.Visible = false;
						break;
					case 2:
						this.btnA0.BackColor = this.rcvChkPort1.Checked ? colorDisabled : colorConnected;
						this.btnB0.BackColor = this.rcvChkPort1.Checked ? colorConnected : colorDisabled;
						this.btnC0.BackColor = colorConnected;
						this.pbConnD3.BackColor = this.chkTstP2.Checked ? colorConnected : colorDisabled;
						break;
				}
			}
			else // no UUT connected
			{
				// show Rx connections as available
				if (this.SQTModActive && this.Connector1 != null && this.Connector2 != null)
				{
					this.pbConnD1.Visible = this.Connector1.PortAConnected;
					if (this.pbConnD1.Visible) this.pbConnD1.BackColor = (this.chkTstP0.Checked ? System.Drawing.Color.LimeGreen : colorDisabled);
					this.pbConnD2.Visible = this.Connector1.PortBConnected;
					if (this.pbConnD2.Visible) this.pbConnD2.BackColor = (this.chkTstP1.Checked ? System.Drawing.Color.LimeGreen : colorDisabled);
					if (this.m_ThreePortDevice && this.Connector3 != null)
					{
						this.pbConnD3.Visible = this.Connector3.PortAConnected;
						if (this.pbConnD3.Visible) this.pbConnD3.BackColor = (this.chkTstP2.Checked ? System.Drawing.Color.LimeGreen : colorDisabled);
					}
					if (!m_ThreePortDevice) this.pbConnD3.Visible = false;
				} // no-op when disable port
			}
		}
		#endregion
		#region Port Enable/Disable Actions
		/// <summary>
		/// Acts only when qActive() is true and both text boxes parse as integers; otherwise the
		/// click does nothing and shows no message.
		/// </summary>
		private void btnDisablePort_Click(object sender, System.EventArgs e)
		{
			if (this.qActive())
			{
				int id, port;
				if (int.TryParse(this.txtID.Text, out id) && int.TryParse(this.txtPort.Text, out port))
					this.qSQT.qpSQT.SQT_DisablePort(id, port);
			}
		}

		private void btnEnablePort_Click(object sender, System.EventArgs e)
		{
			if (this.qActive())
			{
				int id, port;
				if (int.TryParse(this.txtID.Text, out id) && int.TryParse(this.txtPort.Text, out port))
					this.qSQT.qpSQT.SQT_EnablePort(id, port);
			}
		}
		#endregion
		#region btnGetInfo_Click
		private void btnGetInfo_Click(object sender, System.EventArgs e)
		{
			this.GetPortInfo();
		}

		/// <summary>
		/// Reads the port registers for the serial number and port typed in. It then replaces
		/// listView2's content with one row: the register values in hex, with single flag bits
		/// split out into their own columns. Returns true only when the row was written.
		/// </summary>
		private bool GetPortInfo()
		{
			uint rxenable = 0, rxstate = 0, txstate = 0, ctrl = 0, cr2x = 0, portCtrl = 0 ;

			if (this.qActive())
			{
				// Both boxes must hold whole numbers; otherwise nothing is read.
				int serNum, portNum;
				if (int.TryParse(this.txtID.Text, out serNum) && int.TryParse(this.txtPort.Text, out portNum))
				{
					// PHY port registers 8 to 13; each fills a group of the row's columns.
					rxenable = (uint)this.qSQT.qpSQT.SQT_RdPHYPortRegister(serNum, portNum, 8);
					rxstate = (uint)this.qSQT.qpSQT.SQT_RdPHYPortRegister(serNum, portNum, (int)QPSQTNAMESPACE.PHY_PORT_REG.P_SIZE);
					txstate = (uint)this.qSQT.qpSQT.SQT_RdPHYPortRegister(serNum, portNum, 10);
					ctrl = (uint)this.qSQT.qpSQT.SQT_RdPHYPortRegister(serNum, portNum, 11);
					cr2x = (uint)this.qSQT.qpSQT.SQT_RdPHYPortRegister(serNum, portNum, 12);
					portCtrl = (uint)this.qSQT.qpSQT.SQT_RdPHYPortRegister(serNum, portNum, (int)QPSQTNAMESPACE.PHY_PORT_REG.P_OPTIONS);

					// Clearing first means the row just added is always index 0, which the
					// SubItems line relies on.
					this.listView2.Items.Clear() ;
					this.listView2.Items.Add(String.Format("{0:X2}", rxenable)) ;
					// The seventh column shows 2 raised to bits 7..5 of rxstate, in hex and
					// followed by "00". Example: rxstate 0x40 gives bits 010 = 2, then 2^2 = 4,
					// shown as "S400".
					this.listView2.Items[0].SubItems.AddRange(new string[] 
					{
						String.Format("{0:X}",(rxenable & 8) >> 3), 
						String.Format("{0:X}",(rxenable & 4) >> 2), 
						String.Format("{0:X}",(rxenable & 2) >> 1), 
						String.Format("{0:X}",(rxenable & 1) >> 0), 
						String.Format("{0:X2}",rxstate), 
						String.Format("S{0:X}00", (int)Math.Pow(2, (rxstate & 0xe0) >> 5)), 
						String.Format("{0:X2}",txstate),
						String.Format("{0:X2}",ctrl),
						String.Format("{0:X2}",cr2x),
						String.Format("{0:X2}",portCtrl),
						String.Format("{0:X}",(portCtrl & 4) >> 2), 
						String.Format("{0:X}",(portCtrl & 2) >> 1), 
						String.Format("{0:X}",(portCtrl & 1) >> 0)
					}) ;
					return true;
				}
				else return false;
			}
			else return false;
		}
		#endregion
		#region BERT button event methods
		/// <summary>
		/// Runs the BERT button as a small state machine keyed on its text. "Re-Test" resets it to
		/// "Start"; otherwise the test first needs a UUT and, in virtual mode, user confirmation,
		/// and then doTestLoop is toggled. The button is disabled on entry and enabled again on
		/// every path except a cancel at the speed check.
		/// </summary>
		private void btnPolling_Click(object sender, System.EventArgs e)
		{
			CONN_SPEEDK	actConnSpeed = 0;

			this.lblBERTresult.BackColor = Color.Transparent;
			this.btnPolling.Enabled = false;
			this.lblBERTresult.Text = "Verifying UUT State...";

			// With all ports selected, the connection set up earlier is kept. Otherwise the first
			// checked test port, in order 1, 2, 3, becomes the sending connection.
			if (!this.rcvChkAllPorts.Checked) // set connection
			{
				if (this.chkTstP0.Checked) this.SetConnection(1);
				else if (this.chkTstP1.Checked) this.SetConnection(2);
				else if (this.chkTstP2.Checked) this.SetConnection(3);
			}

			if (this.btnPolling.Text == "Re-Test")
			{
				// When Excel viewing is on, the open Rx report is closed and its working copy
				// deleted so the next run starts a fresh copy.
				if (this.chkViewXL.Checked)
				{
					this.qSQT.repRx.closeFile(); // leave saveFile intact
					this.RxInitExcel_status = false;
					this.deleteCopyExcel(true);
				}
				// stop/reset for test
				this.btnPolling.Text = "Start";
				this.btnRcvNew.Visible = false;
				this.btnStartPrevious.Visible = true;
				this.lblBERTresult.Text = "'Start' or 'Back' for options";
				this.lblBERTresult.Font = this.setStatusLabelFont(14.0F);
				this.btnPolling.Enabled = true;
			}
			else if (!TestForUUT())
			{
				// Without a UUT, the BERT screen is rebuilt to show the connect prompt, and the
				// test does not start.
				this.BERTready(true);
				this.btnPolling.Enabled = true;
			}
			else if (VirtualDevice && 
				MessageBox.Show(this.rcMgr.GetString("MsgWarnVirtualModeON"), "BERT Test Mode Active",
				MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
			{
				this.lblBERTresult.Text = "Test Canceled";
				System.Windows.Forms.Application.DoEvents();
				this.btnPolling.Enabled = true;
			}
			else
			{
				// A second press while doTestLoop is true turns it off and returns the button to
				// "Start".
				this.doTestLoop = !this.doTestLoop;
				if (this.doTestLoop)
				{
					this.btnPolling.Visible = false;
					this.btnRcvNew.Visible = false;
					this.btnStartPrevious.Visible = false;
					this.btnStop.Visible = true;
					this.txtPort0Errors.Text = "0";
					this.txtPort0TotRecv.Text = "0";
					this.txtPort1Errors.Text = "0";
					this.txtPort1TotRecv.Text = "0";
					this.txtPort2TotRecv.Text = this.m_ThreePortDevice ? "0" : "";
					this.txtPort2Errors.Text = this.m_ThreePortDevice ? "0" : "";
					this.grpRcvTest.Text = "Test Status";
					this.grpBertTestTime.Enabled = true;
					this.lblBERTresult.Text = "Initializing...";
					this.lblBERTresult.Font = this.setStatusLabelFont(18.0F);
					System.Windows.Forms.Application.DoEvents();

					// get tested port range
					if (!this.rcvChkAllPorts.Checked)
					{
						// The start port is the lowest checked receive port and the end port the
						// highest. Example: ports 0 and 2 checked give a range of 0 to 2; only
						// port 1 checked gives 1 to 1.
						if (this.rcvChkPort0.Checked) this.m_startPort = 0;
						else if (this.rcvChkPort1.Checked) this.m_startPort = 1;
						else this.m_startPort = 2;
						if (this.rcvChkPort2.Checked) this.m_endPort = 2;
						else if (this.rcvChkPort1.Checked) this.m_endPort = 1;
						else this.m_endPort = 0;
					}

					// When the negotiated speed differs from the requested speed, sit.Speed is
					// moved to the negotiated one before the user is asked. The mapping is S100→0,
					// S200→1, S400→2, S800→3. Any other value leaves Speed as it was.
					if (!(this.sendNode.Negotiated_speedCorrect(out actConnSpeed)))
					{
						// checkRate holds the requested speed label from sendNode, read before the
						// speed mapping below changes sit.Speed.
						string checkRate = this.sendNode.ConnectionSpeed;

						switch(actConnSpeed)
						{
							case CONN_SPEEDK.SPEEDk_S100:
								this.qSQT.sit.Speed = 0;
								break;
							case CONN_SPEEDK.SPEEDk_S200:
								this.qSQT.sit.Speed = 1;
								break;
							case CONN_SPEEDK.SPEEDk_S400:
								this.qSQT.sit.Speed = 2;
								break;
							case CONN_SPEEDK.SPEEDk_S800:
								this.qSQT.sit.Speed = 3;
								break;

							default:
							break;
						}

						// Read after sit.Speed was moved, so it names the negotiated speed when
						// the mapping matched a case.
						string tstRate = this.qSQT.sit.CurrentSpeedLabel;
						if (MessageBox.Show( string.Format("Negotiated_speed {0} NOT equal to Requested UUT Max_port_speed {1}. Do you want to continue test using Negotiated_speed {2}",
							tstRate, checkRate, tstRate), "QP-SQT", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand) == DialogResult.OK)
						{
							System.Windows.Forms.Application.DoEvents();
							this.SetConnectionSpeed(actConnSpeed, false); // don't rewrite registers, SQT to operate at negotiated speed
						}
						else
						{
							// The cancel path puts the controls back in their Start state but
							// leaves btnPolling disabled. It returns before the shared re-enable
							// at the end, so the user has to go Back to Configure.
							this.doTestLoop = false;
							this.btnPolling.Text = "Start";
							this.btnStop.Visible = false;
							this.btnRcvNew.Visible = false;
							this.btnStartPrevious.Visible = true;
							this.lblBERTresult.Text = "Test Canceled 'Back' for Configure tab to change";
							this.lblBERTresult.Font = this.setStatusLabelFont(14.0F);
							this.btnPolling.Visible = true;
							this.btnPolling.Enabled = false;
							System.Windows.Forms.Application.DoEvents();
							return;
						}
					}

					//create new copy (from bert results file) and open; show all
					this.BertTestLoop();
					// "Re-Test" makes the next press take the reset branch above instead of
					// starting another loop directly.
					this.btnPolling.Text = "Re-Test";
				}
				else
				{
					this.btnPolling.Text = "Start";
					this.grpRcvTest.Text = "Receive Test Start...";
					System.Windows.Forms.Application.DoEvents();
				}
				this.btnPolling.Enabled = true;
			}
		}
		#endregion
		#region Form Event methods
		private void frmMain_DoubleClick(object sender, System.EventArgs e)
		{
			System.Windows.Forms.MessageBox.Show("dClick");
		}

		/// <summary>
		/// localShutdown is set before the abort, so an InitializeSQT running after this point
		/// returns at once. An exception from Abort is only logged, and closing goes ahead.
		/// </summary>
		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			System.Diagnostics.Debug.WriteLine("Aborting pollingThread from main_Closing...");
			this.localShutdown = true;
			if (this.pollingThread != null)
			{
				try { this.pollingThread.Abort(); }
				catch { System.Diagnostics.Debug.WriteLine("  *** exception in pollingThread.Abort ***  "); }
			}
			System.Diagnostics.Debug.WriteLine(String.Format("last position: x{0}, y{1} ({2}x{3})", this.Left, this.Top, this.Width,this.Height));
		}
		#endregion
		#region Group Radio Buttons event
		/// <summary>
		/// Routes the menu radio buttons to their tabs. openFileWarn consumes exactly one event:
		/// the one raised when the Tx branch re-checks rxSelBertBtn after the user declines to
		/// close the Rx file.
		/// </summary>
		private void menuGroup_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.openFileWarn)
			{
				this.openFileWarn = false;
			}
			else if (this.radioButton1.Checked)
			{
				this.tabControl1.SelectedTab = this.tabMain;
			}
			else if (this.rxSelBertBtn.Checked)
			{
				// delete temp excel if open
				if (this.TxInitExcel_status)
				{
					this.lblSITstatus.Text = "Deleting temp file...";
					System.Windows.Forms.Application.DoEvents();
					this.qSQT.repTx.closeFile();
					this.TxInitExcel_status = false;
					this.deleteCopyExcel(false);
					this.lblSITstatus.Text = "Verifying DSO resource...";
				}
				this.SelectReceiveTest();
			}
			else if (this.txSelSitBtn.Checked)
			{
				// saveRx if still open
				if (this.RxInitExcel_status)
				{
					// Leaving BERT with an open Rx report asks first. OK saves, closes and deletes
					// the copy; Cancel sets openFileWarn, returns to the BERT tab and re-checks
					// its button.
					if (MessageBox.Show(this.rcMgr.GetString("MsgWarnOpenRxFile"), "Rx Result File Open",
						MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
					{
						this.lblBERTStatus.Text = "Saving results file...";
						System.Windows.Forms.Application.DoEvents();
						this.SaveRXResults();
						this.qSQT.repRx.closeFile();
						this.RxInitExcel_status = false;
						this.deleteCopyExcel(true);
					}
					else
					{
						this.openFileWarn = true;
						this.SelectReceiveTest();
						this.rxSelBertBtn.Checked = true;
						return;
					}
				}
				this.SelectTransmitTest(this.SSIBModActive);
			}
			else if (this.radioButton4.Checked) // debug
			{
				this.tabControl1.SelectedTab = this.tabDebug;
				this.radioButton4.FlatStyle = FlatStyle.Flat;
				this.rxSelBertBtn.FlatStyle = FlatStyle.Standard;
				this.txSelSitBtn.FlatStyle = FlatStyle.Standard;
				this.btnConfigure.FlatStyle = FlatStyle.Standard;
				this.dSelDebugBtn.FlatStyle = FlatStyle.Standard;
				this.lastSelectedTab = this.tabDebug;
			}
			else if (this.dSelDebugBtn.Checked) // debug-3
			{
				this.tabControl1.SelectedTab = this.tabDebug3;
				this.lastSelectedTab = this.tabDebug3;
				this.dSelDebugBtn.FlatStyle = FlatStyle.Flat;
				this.rxSelBertBtn.FlatStyle = FlatStyle.Standard;
				this.txSelSitBtn.FlatStyle = FlatStyle.Standard;
				this.radioButton4.FlatStyle = FlatStyle.Standard;
				this.btnConfigure.FlatStyle = FlatStyle.Standard;
			}
		}

		/// <summary>
		/// Switches to the BERT tab. Clearing m_SITAutomation means the next SelectTransmitTest in
		/// normal mode starts automation again.
		/// </summary>
		private void SelectReceiveTest()
		{
			// IMPORTANT: always start SIT as T1->(T2,T3), A->(B,C) of FPGA and the send logic
			// is handle by binary settings in the packet that indicate which port should send 
			// what data. ONLY SIT needs to stream the right ports while BERT is static.
			//****************************
			this.m_SITAutomation = false;
			//****************************
			this.rxSelBertBtn.FlatStyle = FlatStyle.Flat;
			this.txSelSitBtn.FlatStyle = FlatStyle.Standard;
			this.radioButton4.FlatStyle = FlatStyle.Standard;
			this.btnConfigure.FlatStyle = FlatStyle.Standard;
			this.dSelDebugBtn.FlatStyle = FlatStyle.Standard;
			this.txChkPort2.Enabled = this.m_ThreePortDevice;
			// Coming back from the debug-4 tab puts the ports back to their start-up state before
			// BERT is shown.
			if (this.lastSelectedTab == this.tabDebug4) // returning from debug-4
			{
				this.qSQT.DisablePorts(); // put QP-SQT back to requested start-up state
			}
			this.tabControl1.SelectedTab = this.tabBERT;
			this.lastSelectedTab = this.tabBERT;
			//reset Sit control on this tab
			if (this.curInit != "BERT")
			{
				this.curInit = "BERT";
			}
		}

		/// <summary>
		/// Sets up the SIT tab. dsMode true gives the SSIB layout, with S100, S200 and "All" speed
		/// choices and the test, position, measurement and tone groups hidden. Otherwise speed
		/// buttons are enabled from the sit object's capability flags and the SSIB flags are
		/// cleared. Automation is started only outside dsMode and only while m_SITAutomation is
		/// false.
		/// </summary>
		private void SelectTransmitTest(bool dsMode)
		{
			if (dsMode)
			{
				this.txSelDSSitBtn.FlatStyle = FlatStyle.Flat;
				this.txSelSitBtn.FlatStyle = FlatStyle.Standard;
				this.rxSelBertBtn.FlatStyle = FlatStyle.Standard;
				this.radioButton4.FlatStyle = FlatStyle.Standard;
				this.btnConfigure.FlatStyle = FlatStyle.Standard;
				this.dSelDebugBtn.FlatStyle = FlatStyle.Standard;

				this.m_SSIBmodeA = true;
				this.txToneSpdS100.Enabled = true;
				this.txToneSpdS200.Enabled = true;
				this.txToneSpdS800.Text = "All";
				this.txToneSpdS800.Enabled = true;
				this.txToneSpdS1600.Visible = false;

				this.txToneSpdS3200.Visible = false;

				this.grpTestStd.Visible = false;
				this.grpTestPos.Visible = false;
				this.grpMeasType.Visible = false;
				this.grpToneConfig.Visible = false;
				this.grpSpeedOpts.Text = "Speed";
				this.grpTestStd.Enabled = false;
				this.grpTestPos.Enabled = false;
				this.grpToneConfig.Enabled = false;
				this.txchkAllPorts.Visible = true;
				this.btnSSIBtstTrg.Visible = true;
				this.btnSSIBtstTrg.Visible = true;
			}
			else
			{
				this.txSelSitBtn.FlatStyle = FlatStyle.Flat;
				this.txSelDSSitBtn.FlatStyle = FlatStyle.Standard;
				this.rxSelBertBtn.FlatStyle = FlatStyle.Standard;
				this.radioButton4.FlatStyle = FlatStyle.Standard;
				this.btnConfigure.FlatStyle = FlatStyle.Standard;
				this.dSelDebugBtn.FlatStyle = FlatStyle.Standard;
				this.m_SSIBmodeA = false;
				this.qSQT.sit.SSIBmodeA = false;
				this.btnSSIBtstTrg.Visible = false;
				// hide SSIB UUT options form
				if (this.grpSSIBUutOpt != null)
				{
					this.grpSSIBUutOpt.Visible = false;
				}
				this.txToneSpdS100.Enabled = this.qSQT.sit.S100_Capable;
				this.txToneSpdS200.Enabled = this.qSQT.sit.S200_Capable;
				this.txToneSpdS800.Enabled = this.qSQT.sit.S800_Capable;
				this.txToneSpdS1600.Enabled = this.qSQT.sit.S1600_Capable;
				this.txChkPort0.Enabled = true;
				this.txChkPort1.Enabled = true;
				this.txChkPort2.Enabled = true;
				this.grpTestStd.Visible = true;
				this.grpTestPos.Visible = true;
				this.grpMeasType.Visible = true;
				this.grpToneConfig.Visible = true;
				this.grpSpeedOpts.Text = "Negotiated Speed";
				this.txToneSpdS800.Text = "S800";
				this.txToneSpdS1600.Visible = true;
				this.txToneSpdS3200.Visible = true;
				this.grpTestStd.Enabled = true;
				this.grpTestPos.Enabled = true;
				this.grpToneConfig.Enabled = true;
				this.txchkAllPorts.Visible = false;
				this.m_SSIB_SinglePort = false;
			}

			this.tabControl1.SelectedTab = this.tabSIT;
			this.lastSelectedTab = this.tabSIT;
			this.tabControl1.SelectedTab.Refresh();
			if (this.curInit != "SIT")
			{
				this.curInit = "SIT";
			}
			// startAutomation if not already on-line
			if (!this.m_SITAutomation && !dsMode)
			{
				// go into run-mode (normal SIT screen)
				this.btnSITgo.Enabled = false;
				this.btnBkStep.Visible = true;
				this.m_SITAutomation = ActivateAutomation(this.SSIBModActive);
			}
		}

		#endregion
	}
	#endregion
}
