/*
 * Part of the main form that drives the SQT test screens. It decides which mode buttons and tabs
 * are usable from the module flags and the connection state. It chooses which connector sends
 * during a receive (BERT) test and colours the connection diagram to match. It also runs the
 * receive test start/re-test cycle from the polling button. InitializeSQT pauses the polling
 * thread, refreshes the SIT and BERT panels and then calls checkForMainScreen. Shared fields such
 * as curInit, lastSelectedTab, m_SITAutomation, sendNode and doTestLoop carry state between these
 * handlers.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using lantaVel;
using System.IO;
using System.Resources;
using NationalInstruments.VisaNS;
using System.Threading;


namespace sqtMain
{
    #region frmMain
	public partial class frmMain : System.Windows.Forms.Form
    {

        #region routines

            #region tabControl routines
                /// <summary>
                /// Sets the enabled state of the mode buttons and the active tab from the flags
                /// progMain.Visible, doTestLoop, SQTModActive, m_SQTConnected, SIBOnly and
                /// SSIBModActive. When safe is false, the status label text is left unchanged, but
                /// buttons and tabs are still updated.
                /// </summary>
                public void checkForMainScreen(bool safe)
                {
                    // While the progress bar is shown, the only change is the status text.
                    if (progMain.Visible)
                    {
                        if (safe) lblMainStatus.Text = "Initializing...";
                    }
                    else
                    {
                        // Being ready needs both an active and a connected SQT and no running
                        // receive loop. If doTestLoop is true, control falls to the else branch,
                        // which disables the mode buttons and returns to the main tab even though
                        // the SQT is connected.
                        if (!doTestLoop && (SQTModActive && m_SQTConnected))
                        {
                            if (safe)
                            {
                                // m_SQTRemoved selects the Reconnect prompt instead of Ready.
                                if (!m_SQTRemoved) lblMainStatus.Text = "Ready..."; else lblMainStatus.Text = "Reconnect...";
                            }
                            pbMain.Image = pbLight.Image;
                            // Outside SSIB mode, SIBOnly disables and hides the receive and
                            // configure buttons. In SSIB mode, only the DSIT transmit button stays
                            // enabled.
                            if (!SSIBModActive)
                            {
                                rxSelBertBtn.Enabled = (SIBOnly ? false : true);			//RECEIVE --//
                                txSelSitBtn.Enabled = true;                                 //TRANSMIT --//
                                btnConfigure.Enabled = (SIBOnly ? false : true);
                                btnConfigure.Visible = (SIBOnly ? false : true);
                            }
                            else
                            {
                                btnConfigure.Visible = false;
                                rxSelBertBtn.Enabled = false;
                                txSelSitBtn.Enabled = false;                                //TRANSMIT SIT Mode --//
                                txSelDSSitBtn.Enabled = true;                               //TRANSMIT DSIT Mode --//
                            }
                            grpSITSQT.BackColor = colorGroupGood;
                            // The receive counters are cleared only when the BERT tab is already
                            // selected and curInit is not yet "BERT". Setting curInit makes this a
                            // one-time reset until another mode changes curInit.
                            if (!SIBOnly && safe && curInit != "BERT" && tabControl1.SelectedTab.Equals(tabBERT) && !m_SQTRemoved)
                            {
                                lblBERTresult.ForeColor = System.Drawing.Color.Black;
                                txtPort0TotRecv.Text = ""; txtPort1TotRecv.Text = ""; txtPort2TotRecv.Text = "";
                                txtPort0Errors.Text = ""; txtPort1Errors.Text = ""; txtPort2Errors.Text = "";
                                curInit = "BERT";
                            }

                            // A SIB-only setup is switched to the SIT tab once, until curInit
                            // becomes "SIT". An SSIB setup is switched on every call while the SQT
                            // is not removed.
                            if ((SIBOnly && curInit != "SIT") || (SSIBModActive && !m_SQTRemoved))
                            {
                                SetBertTab(safe);
                                // Throughout these routines, the selected mode button is drawn
                                // Flat and the others Standard. In SSIB mode the DSIT button is
                                // the selected one, so the SIT button stays Standard.
                                txSelSitBtn.FlatStyle = (SSIBModActive ? FlatStyle.Standard : FlatStyle.Flat);     //FlatStyle.Flat for test standard modes --//
                                rxSelBertBtn.FlatStyle = FlatStyle.Standard;                                        //FlatStyle.Standard for receive and debug modes --//
                                radioButton4.FlatStyle = FlatStyle.Standard;				//DEBUG --//
                                btnConfigure.FlatStyle = FlatStyle.Standard;
                                dSelDebugBtn.FlatStyle = FlatStyle.Standard;
                                tabControl1.SelectedTab = tabSIT;
                                lastSelectedTab = tabSIT;
                                tabControl1.SelectedTab.Refresh();
                                curInit = "SIT";
                                // ActivateAutomation runs only when automation is not yet active,
                                // and its result is kept in m_SITAutomation, so it is not repeated
                                // on later calls.
                                if (!m_SITAutomation)
                                {
                                    btnSITgo.Enabled = false;
                                    btnBkStep.Visible = true;
                                    m_SITAutomation = ActivateAutomation(SSIBModActive);
                                }
                                SelectTransmitTest(SSIBModActive);
                            }
                        }
                        else
                        {
                            lblMainStatus.TextAlign = ContentAlignment.TopLeft;
                            // The "no SQT" message and picture step 5 are shown only when the SQT
                            // is inactive or disconnected, not when the branch was reached because
                            // a test loop is running.
                            if (!SQTModActive || !m_SQTConnected)
                            {
                                if (safe) lblMainStatus.Text = rcMgr.GetString("MsgNoSQTconnected");
                                LoadNewPictStep(5, pbMain);
                            }
                            pbMain.SizeMode = PictureBoxSizeMode.CenterImage;
                            rxSelBertBtn.Enabled = false;				//RECEIVE --//
                            txSelSitBtn.Enabled = false;                //TRANSMIT SIT Mode --//
                            txSelDSSitBtn.Enabled = false;              //TRANSMIT DSIT Mode --//
                            tabControl1.SelectedTab = tabMain;
                            radioButton1.Checked = true;
                        }
                    }
                    // Pumps pending window messages so the label and button changes are painted
                    // before the caller continues.
                    System.Windows.Forms.Application.DoEvents();
                }

                /// <summary>
                /// Refreshes the SIT and BERT panels after the SQT module comes up. The polling
                /// thread is paused during the refresh, and the screen state is settled at the end
                /// through checkForMainScreen.
                /// </summary>
                public void InitializeSQT(bool safe)
                {
                    // The polling button's enabled state is saved here because it is disabled
                    // while the thread is suspended and must be restored afterwards.
                    bool tempPollingButtonEnabledState = btnPolling.Enabled;
                    bool pollSuspended = false;
                    // localShutdown is set by frmMain_Closing, so no UI work starts once the form
                    // is closing.
                    if (localShutdown) return;

                    // A null SIT result path falls back to SetDefaultDir(false) and a null BERT
                    // path to SetDefaultDir(true); otherwise the stored paths are shown in the
                    // path boxes.
                    if (cfgData.SitResultPath == null) { SetDefaultDir(false); }	// -- SIT
                    else tbTxPath.Text = cfgData.SitResultPath;
                    if (cfgData.BertResultPath == null) { SetDefaultDir(true); }	// -- Rx
                    else tbRxPath.Text = cfgData.BertResultPath;

                    lblMainStatus.TextAlign = ContentAlignment.TopRight;

                    lblBERTNodesWorking.Visible = true;
                    lblSITmapUpdating.Visible = true;
                    if (safe)
                    {
                        lblMainStatus.Text = "Searching...";
                        lblBERTNodesWorking.Refresh();
                        lblSITmapUpdating.Refresh();
                        lblMainStatus.Refresh();
                        Application.DoEvents();
                    }

                    // ANDing with Unstarted|Stopped gives zero only when neither flag is set.
                    // Suspend is therefore tried only on a thread that has started and not
                    // finished.
                    if (pollingThread != null && (pollingThread.ThreadState & (ThreadState.Unstarted | ThreadState.Stopped)) == 0)
                    {
                        btnPolling.Enabled = false;
                        try
                        {
                            pollingThread.Suspend();
                            // pollSuspended is set only after Suspend returns, so Resume below is
                            // called only for a thread that this method actually suspended.
                            pollSuspended = true;
                        }
                        catch { System.Diagnostics.Debug.WriteLine("  *** exception in pollingThread.Suspend ***  "); }
                    }
                    Application.DoEvents();
                    pbMain.Image = pbLight.Image;
                    if (safe)
                    {
                        lblMainStatus.Text = "SQT module activated";
                        Application.DoEvents();
                    }

                    if (safe) System.Diagnostics.Debug.WriteLine("starting SITready");
                    SITready();
                    // BERT readiness is refreshed only when neither SIBOnly nor SSIBModActive is
                    // set, because those setups use the SIT path only.
                    if (!SIBOnly && !SSIBModActive)
                    {
                        if (safe) System.Diagnostics.Debug.WriteLine("starting BERTready");
                        BERTready(safe);
                        if (safe) System.Diagnostics.Debug.WriteLine("finished BERTready");
                    }
                    if (pollSuspended)
                    {
                        try { pollingThread.Resume(); }
                        catch { System.Diagnostics.Debug.WriteLine("  *** exception in pollingThread.Resume ***  "); }
                    }
                    // The button goes back to its state before the call, not unconditionally to
                    // enabled.
                    btnPolling.Enabled = tempPollingButtonEnabledState;
                    // checkForMainScreen runs after the panels are refreshed, so tab and button
                    // choices use the new connector state.
                    checkForMainScreen(safe);
                    lblBERTNodesWorking.Visible = false;
                    lblSITmapUpdating.Visible = false;
                }

                private void DebugTree()
                {
                    System.Diagnostics.Debug.WriteLine("debugtree complete");
                }

                //------------------------------------//
                #region connector routines
				private void MapConnLabel(int conn) 
				{
					// conn is the sending connector (1 to 3) and selects which phy button reads as
					// send. The receive-port checkboxes decide whether each other button reads as
					// recv or FPGA. Example: conn 1 with port 1 checked gives send, recv, FPGA.
					// Any other conn value changes no label.
					switch(conn)
					{
						case 1:
							btnBERTphy1.Text = rcvChkPort0.Checked ? lbl_send : lbl_FPGA;
                            btnBERTphy2.Text = rcvChkPort1.Checked ? lbl_recv : lbl_FPGA;
                            btnBERTphy3.Text = rcvChkPort1.Checked ? lbl_FPGA : lbl_recv;
							break;
						case 2:
							btnBERTphy2.Text = rcvChkPort1.Checked ? lbl_send : lbl_FPGA;
                            btnBERTphy1.Text = rcvChkPort0.Checked ? lbl_recv : lbl_FPGA;
                            btnBERTphy3.Text = rcvChkPort0.Checked ? lbl_FPGA : lbl_recv;
							break;
						case 3:
							btnBERTphy3.Text = rcvChkPort2.Checked ? lbl_send : lbl_FPGA;
                            btnBERTphy1.Text = rcvChkPort1.Checked ? lbl_FPGA : lbl_recv;
                            btnBERTphy2.Text = rcvChkPort1.Checked ? lbl_recv : lbl_FPGA;
                            break;
					}
                    Application.DoEvents();

                }
				
                
                
                /// <summary>
                /// Returns false when there is no sendNode. Stopping always reports true, and
                /// starting returns StartTest's result.
                /// </summary>
                private bool setRunStatus(bool runIfTrue)
				{
					if (!runIfTrue && sendNode != null)
					{
						sendNode.StopTest(true);
						return true;
					}
					else if (runIfTrue && sendNode != null)
						return sendNode.StartTest(true);
					else
						return false;
				}

                /**
				 * Display the local S-Cat/BERT node connected, and cause the DUT to 
				 * connect to the selected port. 
				 */
                private void SetConnection(int conn)
                {
                    // All DUT port buttons are reset to gray before the chosen pair is coloured
                    // again by SetDUTConnStatus.
                    btnDp0.BackColor = System.Drawing.Color.Gray;
                    btnDp1.BackColor = System.Drawing.Color.Gray;
                    btnDp2.BackColor = System.Drawing.Color.Gray;
                    // Only ports whose test checkbox is checked have their DUT connection picture
                    // shown. Those pictures are grayed here and recoloured later.
                    if (chkTstP0.Checked)
                    {
                        pbConnD1.Visible = true;
                        pbConnD1.BackColor = System.Drawing.Color.Gray;
                    }
                    if (chkTstP1.Checked)
                    {
                        pbConnD2.Visible = true;
                        pbConnD2.BackColor = System.Drawing.Color.Gray;
                    }
                    if (chkTstP2.Checked)
                    {
                        pbConnD3.Visible = true;
                        pbConnD3.BackColor = System.Drawing.Color.Gray;
                    }
                    // In each case, sendNode becomes the connector named by conn and disableNode
                    // the one left out of the pair. Example: conn 1 with only receive port 2
                    // checked pairs Connector1 with Connector3 and disables Connector2. If no
                    // receive checkbox matches a case, sendNode and disableNode keep their earlier
                    // values.
                    switch (conn)
                    {
                        case 1:
                            if (rcvChkAllPorts.Checked || rcvChkPort1.Checked)
                            {
                                Port0ConnectionDefault();
                            }
                            else if (rcvChkPort2.Checked)
                            {
                                // In every ConfigurePortConnections call in this file, the first
                                // argument is the calling connector's own number.
                                Connector1.ConfigurePortConnections(1, 3, 2);
                                Connector3.ConfigurePortConnections(3, 1, 2);
                                sendNode = Connector1; disableNode = Connector2;
                                SetDUTConnStatus(0, pbConnD1, btnDp0, pbConnD3, btnDp2);
                            }
                            break;
                        case 2:
                            if (rcvChkAllPorts.Checked || rcvChkPort0.Checked)
                            {
                                Port1ConnectionDefault();
                            }
                            else if (rcvChkPort2.Checked)
                            {
                                Connector2.ConfigurePortConnections(2, 3, 1);
                                Connector3.ConfigurePortConnections(3, 2, 1);
                                sendNode = Connector2; disableNode = Connector1;
                                SetDUTConnStatus(1, pbConnD2, btnDp1, pbConnD3, btnDp2);
                            }
                            break;
                        case 3:
                            if (rcvChkAllPorts.Checked || rcvChkPort1.Checked)
                            {
                                Port2ConnectionDefault();
                            }
                            else if (rcvChkPort0.Checked)
                            {
                                Connector3.ConfigurePortConnections(3, 1, 2);
                                Connector1.ConfigurePortConnections(1, 3, 2);
                                sendNode = Connector3; disableNode = Connector2;
                                SetDUTConnStatus(2, pbConnD3, btnDp2, pbConnD1, btnDp0);
                            }
                            break;
                    }
                    Application.DoEvents();
                    // Labels are mapped after the connection is set, using the same conn.
                    MapConnLabel(conn);
                }

                /// <summary>
                /// Default pairing for sending from connector 1: Connector1 with Connector2, and
                /// Connector3 disabled.
                /// </summary>
                private void Port0ConnectionDefault() {
                    Connector1.ConfigurePortConnections(1, 2, 3);
                    Connector1.SetPortConnectionUI(btnDp0, btnDp1, btnDp2);
                    Connector2.ConfigurePortConnections(2, 1, 3);
                    sendNode = Connector1; disableNode = Connector3;
                    SetDUTConnStatus(0, pbConnD1, btnDp0, pbConnD2, btnDp1);
                }

                /// <summary>
                /// Default pairing for sending from connector 2: Connector2 with Connector1, and
                /// Connector3 disabled.
                /// </summary>
                private void Port1ConnectionDefault()
                {
                    Connector2.ConfigurePortConnections(2, 1, 3);
                    Connector2.SetPortConnectionUI(btnDp1, btnDp0, btnDp2);
                    Connector1.ConfigurePortConnections(1, 2, 3);
                    sendNode = Connector2; disableNode = Connector3;
                    SetDUTConnStatus(1, pbConnD2, btnDp1, pbConnD1, btnDp0);
                }

                /// <summary>
                /// Default pairing for sending from connector 3: Connector3 with Connector2, and
                /// Connector1 disabled.
                /// </summary>
                private void Port2ConnectionDefault()
                {
                    Connector3.ConfigurePortConnections(3, 2, 1);
                    Connector3.SetPortConnectionUI(btnDp0, btnDp1, btnDp2);
                    Connector2.ConfigurePortConnections(2, 3, 1);
                    sendNode = Connector3; disableNode = Connector1;
                    SetDUTConnStatus(2, pbConnD3, btnDp2, pbConnD2, btnDp1);
                }

                /// <summary>
                /// Returns true only when both Connector1 and Connector2 exist. The third phy
                /// button is shown only for a three-port device. On failure, the first two phy
                /// buttons are hidden and labelled "--", and the A0/B0/C0 buttons are hidden.
                /// </summary>
                private bool InitBertConnMap()
                {
                    bool connMapReady = false;
                    pbConnL1.Visible = true;
                    pbConnL1.BackColor = Color.LimeGreen;
                    if (Connector1 != null && Connector2 != null)
                    {
                        btnBERTphy1.BackColor = System.Drawing.Color.PaleGreen;
                        btnBERTphy1.Enabled = true;
                        btnBERTphy1.Visible = true;
                        pbConnD1.Visible = false;

                        btnA0.Visible = true;

                        btnBERTphy2.BackColor = System.Drawing.Color.PaleGreen;
                        btnBERTphy2.Enabled = true;
                        btnBERTphy2.Visible = true;
                        pbConnD2.Visible = false;
                        btnB0.Visible = true;
                        connMapReady = true;
                        if (m_ThreePortDevice)
                        {
                            btnBERTphy3.BackColor = System.Drawing.Color.PaleGreen;
                            btnBERTphy3.Enabled = true;
                            btnBERTphy3.Visible = true;
                            btnC0.Visible = true;
                            pbConnD3.Visible = false;
                        }
                    }
                    else
                    {
                        btnBERTphy1.BackColor = System.Drawing.Color.LightCoral;
                        btnBERTphy1.Text = "--";
                        btnBERTphy1.Enabled = false;
                        btnBERTphy1.Visible = false;
                        btnA0.Visible = false;
                        btnB0.Visible = false;
                        btnC0.Visible = false;

                        btnBERTphy2.BackColor = System.Drawing.Color.LightCoral;
                        btnBERTphy2.Text = "--";
                        btnBERTphy2.Enabled = false;
                        btnBERTphy2.Visible = false;

                    }
                    return connMapReady;
                }
                #endregion
                //------------------------------------//
                #region application specific routines
                private bool GetPortInfo()
				{
					uint ds=0,cs=0,es=0,max_port_speed=0,renego=0,rx_status=0;
					// Returns false when qActive() fails, when either text box is empty, or when
					// either entry does not parse as an integer. In those cases listView2 is left
					// untouched.
					if(qActive()) 
					{
						// Both ID and port fields must be filled, or false is returned.
						// Text that is not a number also returns false.
						if(txtID.Text != "" && txtPort.Text != "")
						{
							int id, port;
							if (!int.TryParse(txtID.Text, out id) || !int.TryParse(txtPort.Text, out port)) return false;
							// The list is cleared first, so the row built below is always item 0.
							listView2.Items.Clear();
							listView2.Items.Add(string.Format("{0:X2}", ds));
							// Status bits are split into separate columns: bits 3 to 0 of ds and
							// bits 2 to 0 of rx_status. Bits 7 to 5 of cs give an exponent n,
							// shown as "S" + hex(2^n) + "00". For example, n = 3 gives 8 and the
							// text "S800".
							listView2.Items[0].SubItems.AddRange(new string[] { 
								string.Format("{0:X}",(ds & 0x08) >> 3), 
								string.Format("{0:X}",(ds & 0x04) >> 2),
								string.Format("{0:X}",(ds & 0x02) >> 1),
								string.Format("{0:X}",ds & 0x01),
								string.Format("{0:X2}",cs),
								"S" + string.Format("{0:X}",(int)(Math.Pow(2, (int)((cs & 0xE0) >> 5)))) + "00",
								string.Format("{0:X2}",es),
								string.Format("{0:X2}",max_port_speed),
								string.Format("{0:X2}",renego),
								string.Format("{0:X2}",rx_status),
								string.Format("{0:X}",(rx_status & 0x04) >> 2),
								string.Format("{0:X}",(rx_status & 0x02) >> 1),
								string.Format("{0:X}",rx_status & 0x01),
							});
							return true;
						}
						return false;
					}
					else return false;
				}
                #endregion
                //------------------------------------//
			#endregion

			#region SIT button_click routines
				private void btnDisablePort_Click(object sender, System.EventArgs e)
				{
					if (qActive()) {
					}
				}

				private void btnEnablePort_Click(object sender, System.EventArgs e)
				{
					if (qActive()) {
					}
				}
				#endregion

			#region BERT button_click routines

				private void btnGetInfo_Click(object sender, System.EventArgs e)
				{
					GetPortInfo();
				}

                private void btnPolling_Click(object sender, System.EventArgs e)
				{
                    // Default value only, because Negotiated_speedCorrect assigns it through its
                    // out parameter.
                    LantaVel.CONN_SPEEDK negSpeed = default(LantaVel.CONN_SPEEDK);
                    lblBERTresult.BackColor = System.Drawing.Color.Transparent;
					// The button stays disabled while the request is checked. Each branch below
					// re-enables it, except the speed-cancel path.
					btnPolling.Enabled = false;
					lblBERTresult.Text = "Verifying UUT State...";

					// With all ports not selected, the sending connector is the first checked test
					// port: port 0 gives 1, port 1 gives 2, port 2 gives 3.
					if (!rcvChkAllPorts.Checked)
					{
						if (chkTstP0.Checked)    SetConnection(1);
						else if (chkTstP1.Checked)    SetConnection(2);
						else if (chkTstP2.Checked)    SetConnection(3);
					}

					// "Re-Test" is the caption set after a finished BertTestLoop, so this click
					// only resets to "Start" and runs no test. The receive Excel copy is closed
					// first when viewing is on.
					if (btnPolling.Text == "Re-Test")
					{
						if (chkViewXL.Checked)
						{
							qSQT.repRx.closeFile();
							RxInitExcel_status = false;
                            deleteCopyExcel(true);
						}
						btnPolling.Text = "Start";
						btnRcvNew.Visible = false;
						btnStartPrevious.Visible = true;
						lblBERTresult.Text = "'Start' or 'Back' for options";
						lblBERTresult.Font = setStatusLabelFont(14.0F);
						btnPolling.Enabled = true;
                    }
					else if (!TestForUUT())
					{
						BERTready(true);
						btnPolling.Enabled = true;
					}
					else if (VirtualDevice && !(MessageBox.Show(rcMgr.GetString("MsgWarnVirtualModeON"),
							"BERT Test Mode Active", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK))
					{
						lblBERTresult.Text = "Test Canceled";
						Application.DoEvents();
						btnPolling.Enabled = true;
					}
					else {
                        // The click toggles the loop flag. Going false resets the captions; going
                        // true starts a test.
                        doTestLoop = !doTestLoop;
						if (doTestLoop)
						{
							btnPolling.Visible = false;
							btnRcvNew.Visible = false;
							btnStartPrevious.Visible = false;
							btnStop.Visible = true;
							// Port 2 counters start at "0" only on a three-port device and are
							// blank otherwise.
							txtPort0Errors.Text = "0"; txtPort0TotRecv.Text = "0";
							txtPort1Errors.Text = "0"; txtPort1TotRecv.Text = "0";
							txtPort2TotRecv.Text = ((m_ThreePortDevice) ? "0" : ""); 
							txtPort2Errors.Text = ((m_ThreePortDevice) ? "0" : "");
							grpRcvTest.Text = "Test Status";
							grpBertTestTime.Enabled = true;
							lblBERTresult.Text = "Initializing...";
							lblBERTresult.Font = setStatusLabelFont(18.0F);
                            Application.DoEvents();
							// m_startPort is the lowest checked receive port and m_endPort the
							// highest. Example: ports 0 and 2 checked give start 0 and end 2. When
							// all ports are selected, the previous values are kept.
							if (!rcvChkAllPorts.Checked)
							{
								if (rcvChkPort0.Checked)	m_startPort = 0;
								else if (rcvChkPort1.Checked)	m_startPort = 1;
								else	m_startPort = 2;
								if (rcvChkPort2.Checked)	m_endPort = 2;
								else if (rcvChkPort1.Checked)	m_endPort = 1;
								else	m_endPort = 0;
							}
                            // When the negotiated speed differs from the requested one, negSpeed
                            // is mapped to the qSQT.sit.Speed index: S100 = 0, S200 = 1, S800 = 2,
                            // S1600 = 3. NONE leaves the index as it was.
                            if (!sendNode.Negotiated_speedCorrect(out negSpeed)) {
                                String hexSpeed = sendNode.ConnectionSpeed;
                                switch (negSpeed)
                                {
                                    case LantaVel.CONN_SPEEDK.S100:
                                        qSQT.sit.Speed = 0;
                                        break;
                                    case LantaVel.CONN_SPEEDK.S200:
                                        qSQT.sit.Speed = 1;
                                        break;
                                    case LantaVel.CONN_SPEEDK.S800:
                                        qSQT.sit.Speed = 2;
                                        break;
                                    case LantaVel.CONN_SPEEDK.S1600:
                                        qSQT.sit.Speed = 3;
                                        break;
                                    case LantaVel.CONN_SPEEDK.NONE:
                                        break;
                                }
                
                                // The label is read after Speed is set, so the message shows the
                                // label for that updated index. hexSpeed is the connector's own
                                // ConnectionSpeed value.
                                string maxCorrectSpeed = qSQT.sit.CurrentSpeedLabel;
                                if (MessageBox.Show(String.Format("Negotiated_speed {0} NOT equal to Requested UUT Max_port_speed {1}. Do you want to continue test using Negotiated_speed {2}", maxCorrectSpeed, hexSpeed, maxCorrectSpeed), "QP-SQT", MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK) {
                                    System.Windows.Forms.Application.DoEvents();
                                    // Continuing applies the negotiated speed before the loop
                                    // starts.
                                    SetConnectionSpeed(negSpeed, false);
                                }
                                else
                                {
                                    // Cancel ends the loop and returns early, leaving the Start
                                    // button visible but disabled. The user must go Back to the
                                    // Configure tab.
                                    doTestLoop = false;
                                    btnPolling.Text = "Start";
                                    btnStop.Visible = false;
                                    btnRcvNew.Visible = false;
                                    btnStartPrevious.Visible = true;
                                    lblBERTresult.Text = "Test Canceled 'Back' for Configure tab to change";
                                    lblBERTresult.Font = setStatusLabelFont(14.0F);
                                    btnPolling.Visible = true;
                                    btnPolling.Enabled = false;
                                    System.Windows.Forms.Application.DoEvents();

                                    return;
                                }
                            }
                 
							BertTestLoop();
							// The caption is changed only after BertTestLoop returns, so the next
							// click takes the Re-Test reset path.
							btnPolling.Text = "Re-Test";
						}
						else
						{
							btnPolling.Text = "Start"; grpRcvTest.Text = "Receive Test Start...";
							System.Windows.Forms.Application.DoEvents();
						}
						btnPolling.Enabled = true;
					}
				}
				#endregion

        #region frmMain routines
        private void frmMain_DoubleClick(object sender, System.EventArgs e)
		{
			MessageBox.Show("dClick");

		}

		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			System.Diagnostics.Debug.WriteLine("Aborting pollingThread from main_Closing...");
			// localShutdown is set before the abort, so an InitializeSQT call made after this
			// returns at once.
			localShutdown = true;
			if (pollingThread != null)
			{
				// Abort failures are only logged, and closing continues.
				try { pollingThread.Abort(); }
				catch { System.Diagnostics.Debug.WriteLine("  *** exception in pollingThread.Abort ***  "); }
			}
			System.Diagnostics.Debug.WriteLine(String.Format("last position: x{0}, y{1} ({2}x{3})", Left, Right, Width, Height));
		}
        #endregion frmMain routines

        #region radio button routines
			/// <summary>
			/// Shared handler for the mode radio buttons. Only the first checked button in this
			/// order is acted on.
			/// </summary>
			private void menuGroup_CheckedChanged(object sender, System.EventArgs e)
			{
                // openFileWarn is a one-time flag set when the transmit switch is refused below.
                // The next call only clears it, so the programmatic re-check of the receive button
                // does not run the branches again.
                if (openFileWarn)
                {
                    openFileWarn = false;
                }
                else if (radioButton1.Checked)
				{
					tabControl1.SelectedTab = tabMain;
				}
				else if (rxSelBertBtn.Checked)	//--RECEIVE--//
                {
                    // Switching to receive closes any open transmit Excel copy without asking, and
                    // clears TxInitExcel_status.
                    if (TxInitExcel_status)
                    {
                        lblSITstatus.Text = "Deleting temp file..."; Application.DoEvents();
                        qSQT.repTx.closeFile();
                        TxInitExcel_status = false;
                        deleteCopyExcel(false);
                        lblSITstatus.Text = "Verifying DSO resource..."; 
                    }
                    SelectReceiveTest(); 
                }
				else if (txSelSitBtn.Checked)		//--TRANSMIT--//
                {
                    // Switching to transmit with a receive file open asks first. OK saves, closes
                    // and deletes the copy; Cancel returns to receive.
                    if (RxInitExcel_status) 
                    {
                        if (MessageBox.Show(rcMgr.GetString("MsgWarnOpenRxFile"),"Rx Result File Open", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                        { lblBERTStatus.Text = "Saving results file..."; Application.DoEvents();
                          SaveRXResults();
                          qSQT.repRx.closeFile();
                          RxInitExcel_status = false;
                          deleteCopyExcel(true);
                        } 
                        else
                        {
                            // The flag must be set before rxSelBertBtn.Checked changes, because
                            // that change raises this handler again.
                            openFileWarn = true;
                            SelectReceiveTest();
                            rxSelBertBtn.Checked = true;
                            return;
                        }
                    }
                    SelectTransmitTest(SSIBModActive);
                }
                else if (radioButton4.Checked)						//--DEBUG 1--//
                {
                    // Debug 1 shows tabDebug and marks only radioButton4 as selected.
                    tabControl1.SelectedTab = tabDebug;
                    radioButton4.FlatStyle = FlatStyle.Flat;
                    rxSelBertBtn.FlatStyle = FlatStyle.Standard;
                    txSelSitBtn.FlatStyle = FlatStyle.Standard;
                    btnConfigure.FlatStyle = FlatStyle.Standard;
                    dSelDebugBtn.FlatStyle = FlatStyle.Standard;
                    lastSelectedTab = tabDebug;
                }
                else if (dSelDebugBtn.Checked)							//--DEBUG 2--//
                {
                    // Debug 2 shows tabDebug3 and marks only dSelDebugBtn as selected.
                    tabControl1.SelectedTab = tabDebug3;
                    lastSelectedTab = tabDebug3;
                    dSelDebugBtn.FlatStyle = FlatStyle.Flat;
                    rxSelBertBtn.FlatStyle = FlatStyle.Standard;
                    txSelSitBtn.FlatStyle = FlatStyle.Standard;
                    radioButton4.FlatStyle = FlatStyle.Standard;
                    btnConfigure.FlatStyle = FlatStyle.Standard;
                }
			}

            /// <summary>
            /// Switches to the BERT tab. Active SIT automation is only flagged off here. Port 2 of
            /// the transmit panel is enabled only on three-port devices.
            /// </summary>
            private void SelectReceiveTest()
            {
                if (m_SITAutomation) { m_SITAutomation = false; }
                rxSelBertBtn.FlatStyle = FlatStyle.Flat;
                txSelSitBtn.FlatStyle = FlatStyle.Standard;
                radioButton4.FlatStyle = FlatStyle.Standard;
                btnConfigure.FlatStyle = FlatStyle.Standard;
                dSelDebugBtn.FlatStyle = FlatStyle.Standard;
                txChkPort2.Enabled = m_ThreePortDevice;
                // The object casts force a reference comparison, so the ports are disabled only
                // when the previous tab was tabDebug4.
                if ((object)lastSelectedTab == (object)tabDebug4) qSQT.DisablePorts();
                tabControl1.SelectedTab = tabBERT;
                lastSelectedTab = tabBERT;
                if (curInit != "BERT")
                {
                    curInit = "BERT";
                }
            }

            /// <summary>
            /// dsMode true sets up SSIB mode A: S100, S200 and an "All" button replace the speed
            /// list, and the standard, position, measurement and tone groups are hidden. dsMode
            /// false restores those groups and enables each speed button from the qSQT.sit
            /// capability flags.
            /// </summary>
            private void SelectTransmitTest(bool dsMode)
            {
                if (dsMode)
                {
                    txSelDSSitBtn.FlatStyle = FlatStyle.Flat;
                    txSelSitBtn.FlatStyle = FlatStyle.Standard;
                    rxSelBertBtn.FlatStyle = FlatStyle.Standard;
                    radioButton4.FlatStyle = FlatStyle.Standard;
                    btnConfigure.FlatStyle = FlatStyle.Standard;
                    dSelDebugBtn.FlatStyle = FlatStyle.Standard;
                    m_SSIBmodeA = true;
                    txToneSpdS100.Enabled = true;
                    txToneSpdS200.Enabled = true;
                    txToneSpdS800.Text = "All";
                    txToneSpdS800.Enabled = true;
                    txToneSpdS1600.Visible = false;
                
                    txToneSpdS3200.Visible = false;
                    grpTestStd.Visible = false;
                    grpTestPos.Visible = false;
                    grpMeasType.Visible = false;
                    grpToneConfig.Visible = false;
                    grpSpeedOpts.Text = "Speed";
                    grpTestStd.Enabled = false;
                    grpTestPos.Enabled = false;
                    grpToneConfig.Enabled = false;
                    txchkAllPorts.Visible = true;
                    btnSSIBtstTrg.Visible = true;
                }
                else
                {
                    txSelSitBtn.FlatStyle = FlatStyle.Flat;
                    txSelDSSitBtn.FlatStyle = FlatStyle.Standard;
                    rxSelBertBtn.FlatStyle = FlatStyle.Standard;
                    radioButton4.FlatStyle = FlatStyle.Standard;
                    btnConfigure.FlatStyle = FlatStyle.Standard;
                    dSelDebugBtn.FlatStyle = FlatStyle.Standard;
                    m_SSIBmodeA = false;
                    // qSQT.sit.SSIBmodeA is cleared here, but the dsMode branch sets only the
                    // form's m_SSIBmodeA.
                    qSQT.sit.SSIBmodeA = false;
                    btnSSIBtstTrg.Visible = false;
                    if (grpSSIBUutOpt != null) { grpSSIBUutOpt.Visible = false; }
                    txToneSpdS100.Enabled = qSQT.sit.S100_Capable;
                    txToneSpdS200.Enabled = qSQT.sit.S200_Capable;
                    txToneSpdS800.Enabled = qSQT.sit.S800_Capable;
                    txToneSpdS1600.Enabled = qSQT.sit.S1600_Capable;
                    txChkPort0.Enabled = true;
                    txChkPort1.Enabled = true;
                    txChkPort2.Enabled = true;
                    grpTestStd.Visible = true;
                    grpTestPos.Visible = true;
                    grpMeasType.Visible = true;
                    grpToneConfig.Visible = true;
                    grpSpeedOpts.Text = "Negotiated Speed";
                    txToneSpdS800.Text = "S800";
                    txToneSpdS1600.Visible = true;
                    txToneSpdS3200.Visible = true;
                    grpTestStd.Enabled = true;
                    grpTestPos.Enabled = true;
                    grpToneConfig.Enabled = true;
                    txchkAllPorts.Visible = false;
                    m_SSIB_SinglePort = false;
                }
                tabControl1.SelectedTab = tabSIT;
                lastSelectedTab = tabSIT;
                tabControl1.SelectedTab.Refresh();
                if (curInit != "SIT")
                {
                    curInit = "SIT";
                }
                // Automation is started only for the non-ds mode and only once. The
                // ActivateAutomation result keeps it from running again.
                if (!m_SITAutomation && !dsMode)
                {
                    btnSITgo.Enabled = false;
                    btnBkStep.Visible = true;
                    m_SITAutomation = ActivateAutomation(SSIBModActive);
                }
            }
            #endregion
        #endregion //routines

        #region combo box routines			
            #region bert result status routines
                /// <summary>
                /// The first picture/button pair is the sending side and the second the receiving
                /// side. portNum 0 to 2 picks which of A0/B0/C0 is always connected, and the
                /// receive checkboxes colour the other two.
                /// </summary>
                private void SetDUTConnStatus(int portNum, PictureBox pbTxConn, Button btnTxPort, PictureBox pbRxConn, Button btnRxPort)
			{
				if (m_UUTConnected) {
					pbTxConn.Visible = true;
					btnTxPort.BackColor = colorBtnGood;
					pbTxConn.BackColor = Color.LimeGreen;
					pbRxConn.Visible = true;
					btnRxPort.BackColor = colorBtnGood;
					pbRxConn.BackColor = Color.LimeGreen;

					switch (portNum)
					{
						case 0:
							btnA0.BackColor = colorConnected; 
							btnB0.BackColor = (rcvChkPort1.Checked) ? colorConnected : colorDisabled;
							btnC0.BackColor = (rcvChkPort1.Checked) ? colorDisabled : colorConnected;
							pbConnD1.BackColor = (chkTstP0.Checked) ? colorConnected : colorDisabled;
							if (!m_ThreePortDevice) pbConnD3.Visible = false; 
							break;
						case 1:
							btnA0.BackColor = rcvChkPort0.Checked ? colorConnected : colorDisabled; 
							btnB0.BackColor = colorConnected; 
							btnC0.BackColor = rcvChkPort0.Checked ? colorDisabled : colorConnected;
							pbConnD2.BackColor = (chkTstP1.Checked) ? colorConnected : colorDisabled;
							if (!m_ThreePortDevice) pbConnD3.Visible = false; 
							break;
						case 2:
							btnA0.BackColor = (rcvChkPort1.Checked) ? colorDisabled : colorConnected; 
							btnB0.BackColor = (rcvChkPort1.Checked) ? colorConnected : colorDisabled; 
							btnC0.BackColor = colorConnected;
							pbConnD3.BackColor = (chkTstP2.Checked) ? colorConnected : colorDisabled; 
							break;
					}
				} else {
					// Without a UUT, each DUT picture follows the connector's own report: D1 and
					// D2 from Connector1 ports A and B, and D3 from Connector3 port A on
					// three-port devices. This needs an active SQT and both Connector1 and
					// Connector2.
					if (SQTModActive && Connector1 != null && Connector2 != null) {
						pbConnD1.Visible = Connector1.PortAConnected;
						if (pbConnD1.Visible) pbConnD1.BackColor = (chkTstP0.Checked) ? Color.LimeGreen : colorDisabled;
						pbConnD2.Visible = Connector1.PortBConnected;
						if (pbConnD2.Visible) pbConnD2.BackColor = (chkTstP1.Checked) ? Color.LimeGreen : colorDisabled;
						if (m_ThreePortDevice && Connector3 != null) {
							pbConnD3.Visible = Connector3.PortAConnected;
							if (pbConnD3.Visible) pbConnD3.BackColor = (chkTstP2.Checked) ? Color.LimeGreen : colorDisabled;
						}
						// Two-port devices never show the third DUT connection picture.
						if (!m_ThreePortDevice) pbConnD3.Visible = false;
					}
				}
			}

			/// <summary>
			/// Colours the SIT local button from m_SQTInitialized and the FPGA button from
			/// SQTModActive. The local connection picture is coloured only when the module is
			/// active.
			/// </summary>
			private void SITready()
			{
				if (m_SQTInitialized) btnSITlocal.BackColor = colorBtnGood; else btnSITlocal.BackColor = colorBtnBad;
				if (SQTModActive)
				{
					btnSITfpga.BackColor = colorBtnGood;
					pbConnSITlocal.BackColor = colorConnected;
                }
				else
				{
					btnSITfpga.BackColor = colorBtnBad;
				}
			}

			/// <summary>
			/// Rebuilds the connector map, then shows the default connection. The connection is 1
			/// when test port 0 is checked and 2 otherwise.
			/// </summary>
			private void BERTready(bool safe)
			{
                int show_conn = 0;
                InitBertConnMap();
                lblBERTresult.ForeColor = System.Drawing.Color.Black;    
				lblBERTresult.BackColor = System.Drawing.Color.Transparent;
				btnRcvFileNext.Enabled = true;

				// The three-port choice is enabled for a three-port device or when more than two
				// ports are to be tested.
				if(m_ThreePortDevice || m_PortsToTest  > 2) {
					rdbtn3Ports.Enabled = true;
				}
				show_conn = sendNode != null ? sendNode.ConnNum : 1;
                show_conn = chkTstP0.Checked ? 1 : 2;
                SetConnection(show_conn);
				// When no UUT is connected, the connect prompt and picture step 7 are shown. If
				// the start panel is visible, it is hidden and the navigation controls are enabled
				// so the user can go on.
				if (!m_UUTConnected)
				{
					LoadNewPictStep(7, pbRcvUUTConn);
					pbRcvUUTConn.Visible = true;
					if (safe) lblBERTresult.Text = "Connect UUT to SQT:             Error Rate  connector(s)";
					lblBERTresult.Font = setStatusLabelFont(14.0F);
					if (panelStart.Visible) {
						panelStart.Visible = false;
						btnStartPrevious.Enabled = true;
						btnPolling.Enabled = true;   
						RcvResultFileName.Visible = true;
						btnRcvFileNext.Focus();
					}
				}
			}
            #endregion

        #endregion
    }
	#endregion

}
