/*
 * Runs the transmit (SIT) test workflow on the main form, driving an oscilloscope over VISA and
 * writing results into an Excel report. ActivateAutomation opens the scope resource through
 * Check4Resource, which falls back to SelectAutomationResource when no resource name is stored. It
 * then creates a timestamped report with initExcel and initializes the scope. After that,
 * btnSITgo_Click, btnTxOptsNext_Click, btnCalib_Port, SetStartnEndPort, StartPortTests/testPort
 * and doCalc step an operator through setup, calibration, per-port acquisition and calculation.
 * They coordinate through shared form fields: m_SITmode and m_lastSITmode as the step state,
 * m_startPort and m_endPort for the port range, the latched m_SSIBmodeA, TxInitExcel_status, and
 * the sitSEPortTestDone/sitDEPortTestDone flags. resetSIT closes the report and clears its status
 * so the next run copies a fresh template.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Resources;

using lantaVel;

namespace sqtMain
{
	/**************************************************************************************/
	/*************************** Class frmMain ********************************************/
	/**************************************************************************************/
	public partial class frmMain : System.Windows.Forms.Form
	{
        


        /// <summary>
        /// Builds the "UUT Type" group with its Single Port and HUB check boxes on the transmit
        /// options tab and wires their CheckedChanged handlers. SuspendLayout is paired with
        /// ResumeLayout(false) and PerformLayout at the end, so the group lays out once after every
        /// property is set, not after each assignment.
        /// </summary>
        private void CreateSSIBControls()
        {
            this.grpSSIBUutOpt = new System.Windows.Forms.GroupBox();
            this.txChkSinglePort = new System.Windows.Forms.CheckBox();
            this.txChkHub = new System.Windows.Forms.CheckBox();
            this.grpSSIBUutOpt.SuspendLayout();

            this.tbTxOptions.Controls.Add(this.grpSSIBUutOpt);
            this.grpSSIBUutOpt.Controls.Add(this.txChkSinglePort);
            this.grpSSIBUutOpt.Controls.Add(this.txChkHub);

            this.grpSSIBUutOpt.Location = new System.Drawing.Point(187, 11);
            this.grpSSIBUutOpt.Name = "grpSSIBUutOpt";
            this.grpSSIBUutOpt.Size = new System.Drawing.Size(157, 96);
            this.grpSSIBUutOpt.TabIndex = 55;
            this.grpSSIBUutOpt.TabStop = false;
            this.grpSSIBUutOpt.Text = "UUT Type";

            this.txChkSinglePort.AutoSize = true;
            this.txChkSinglePort.Location = new System.Drawing.Point(13, 30);
            this.txChkSinglePort.Name = "txChkSinglePort";
            this.txChkSinglePort.Size = new System.Drawing.Size(89, 17);
            this.txChkSinglePort.TabIndex = 0;
            this.txChkSinglePort.Text = "Single Port";
            this.txChkSinglePort.UseVisualStyleBackColor = true;
            this.txChkSinglePort.Visible = true;
            this.txChkSinglePort.Enabled = true;
            this.txChkSinglePort.CheckedChanged += new System.EventHandler(this.txChkSinglePort_CheckedChanged);

            this.txChkHub.AutoSize = true;
            this.txChkHub.Location = new System.Drawing.Point(13, 56);
            this.txChkHub.Name = "txChkHub";
            this.txChkHub.Size = new System.Drawing.Size(50, 17);
            this.txChkHub.TabIndex = 1;
            this.txChkHub.Text = "HUB";
            this.txChkHub.Visible = true;
            this.txChkHub.Enabled = true;
            this.txChkHub.UseVisualStyleBackColor = true;
            this.txChkHub.CheckedChanged += new System.EventHandler(this.txChkHub_CheckedChanged);

            this.grpSSIBUutOpt.ResumeLayout(false);
            this.grpSSIBUutOpt.PerformLayout();
        }



		//==============================================
        // Activate SIT
        //==============================================
        private bool ActivateAutomation(bool bDSMode)
        {
            // Stays false unless the DSO resource opens, the report file opens and a scope label
            // is found (or visaDebug is on); the caller treats true as "automation active".
            bool bresult = false;

            // disable rx test display so to not confuse report status CBs
            rxSelBertBtn.Enabled = false;

            if (qSQT.sit != null)
            {
                // Check for scope resource, opening new session if necessary
                lblSITstatus.Text = "Verifying DSO resource present...";
                // With visaDebug set, no VISA session is opened and the scope is treated as
                // present, so the rest of the sequence can run without hardware.
                bool res = visaDebug ? true : Check4Resource();
                if (res)
                {
                    btnLocalGPIB.BackColor = colorBtnGood;
                }
                else
                {
                    btnLocalGPIB.BackColor = colorBtnBad;
                    lblSITstatus.Text = "Unable to open DSO resource interface";
                    lblSITstatus.Refresh();

                    // On Retry, ResourceName is cleared so the recursive call makes Check4Resource
                    // show the resource picker again. That call's result is stored in
                    // m_SITAutomation and returned directly, and the inner call handles restoring
                    // rxSelBertBtn.
                    if (MessageBox.Show("Unable to open DSO resource interface",
                        "FENVENIA-SQT", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Retry)
                    {
                        this.Refresh();
                        cfgData.ResourceName = null;
                        m_SITAutomation = ActivateAutomation(bDSMode);

                        return m_SITAutomation;
                    }

                    // restore normal mode when no SSIB activation
                    if (!SSIBModActive) rxSelBertBtn.Enabled = SIBOnly ? false : true;
                    this.Refresh();
                    return bresult;
                }

                btnRtryStep.Enabled = false;
                lblSITstatus.Text = "Opening xmit report file...";
                lblSITstatus.Refresh();
                // Opens the transmit report (isRxTest false); bDSMode picks the DS template and
                // file prefix over the Beta ones inside initExcel.
                if (initExcel(false, bDSMode))
                {
                    btnExcel_map.BackColor = colorBtnGood;
                    lblSITstatus.Text = "Initilaizing OSCILLISCOPE...";
                    lblSITstatus.Refresh();
                    // A failed scope initialization does not stop the sequence; it only leaves
                    // btnRtryStep disabled, and the ScopeLabel check below decides whether setup
                    // counts as complete.
                    if (!qSQT.sit.InitializeScope())
                    {
                        lblSITstatus.Text = "Unable to activate OSCILLISCOPE automation!";
                        lblSITstatus.Refresh();

                        // restore normal mode when no SSIB activation
                        if (!SSIBModActive) rxSelBertBtn.Enabled = SIBOnly ? false : true;
                    }
                    else
                        btnRtryStep.Enabled = true;

                    // A null ScopeLabel means no scope answered. Outside visaDebug, this shows the
                    // scope fault picture and keeps Retry visible, and bresult stays false.
                    if (qSQT.sit.ScopeLabel == null && !visaDebug)
                    {
                        lblScopeTitle.Text = "Scope: not found";
                        lblSITstatus.Text = "Verify connection to OSCILLISCOPE to continue";

                        grpScope.BackColor = colorGroupBad;
                        pnlTxResultFileName.Visible = false;
                        btnBkStep.Visible = false;
                        btnRtryStep.Visible = true;
                        pbSITsteps.Visible = true;
                        btnSelScope.Visible = true;
                        LoadNewPictStep((int)SIT_FAULT_OPTS.SIT_STEP_SCOPE, pbSITsteps);

                        // The GPIB indicator shows an error only when the GPIB button already
                        // shows PaleGreen; otherwise it is shown as disabled.
                        if (btnLocalGPIB.BackColor == Color.PaleGreen)
                            pbConnGPIB.BackColor = colorError;
                        else
                            pbConnGPIB.BackColor = colorDisabled;
                    }
                    else
                    {
                        pbConnGPIB.BackColor = colorConnected;

                        if (!visaDebug)
                        {
                            lblScopeTitle.Text = string.Format("Scope: {0}", qSQT.sit.ScopeLabel);
                            btnSelScope.Visible = true;
                        }
                        else
                            lblScopeTitle.Text = "Virtual Scope";

                        grpScope.BackColor = colorGroupGood;

                        // Setup is complete, continue with tests
                        grpTxTest.Text = "Setup";
                        lblSITstatus.Text = SSIBModActive ? "Connect SSIB Trigger to Scope AUX trigger" : "At back of SQT connect Trigger to scope AUX trigger";
                        // Latches the SSIB mode for this run; LoadNewPictStep, btnSITgo_Click,
                        // testPort and doCalc read m_SSIBmodeA afterwards, so changing
                        // SSIBModActive later does not switch an activated run.
                        m_SSIBmodeA = SSIBModActive;
                        LoadNewPictStep((int)SIT_FAULT_OPTS.SIT_STEP_GPIB, pbSITsteps);

                        // Moves the step state to the "no SIA connection" stage; the handlers that
                        // advance from here read m_SITmode.
                        m_SITmode = SITstate.SIT_NO_SIACONN;
                        pnlTxResultFileName.Visible = false;
                        btnBkStep.Visible = false;
                        pbSITsteps.Visible = true;
                        btnRtryStep.Visible = true;

                        grpTxTest.Refresh();

                        bresult = true;
                    }
                }
                else
                {
                    txtStatus.Text = "Correct automation Excel file not found.  Automation cannot be activated.";
                    lblSITstatus.Text = "Excel error!";
                    btnExcel_map.BackColor = colorBtnBad;
                }
            }

            // restore normal mode when no SSIB activation
            if (!SSIBModActive) rxSelBertBtn.Enabled = SIBOnly ? false : true;
            // Reached on success, on an Excel failure and when qSQT.sit is null; in that last case
            // nothing is attempted and false is returned.
            return bresult;
        }


		//=================================================
		private void InitConfigureTab()
        {
            // Passed as the second argument of every RdacCalGet call below, with 0 as the first,
            // to read each connector's stored calibration value.
            int calFreq = 5;

			// Selects the last entry of each connector combo box; an empty list would give index
			// -1, which clears the selection.
			cmboConn1Sel.SelectedIndex = cmboConn1Sel.Items.Count-1;
			cmboConn2Sel.SelectedIndex = cmboConn2Sel.Items.Count-1;

			SetOutputLevels();

			// Setting TrackBar.Value outside its Minimum..Maximum throws. Only connector 3 is
			// guarded by a try block, which shows the message and leaves its track bar unchanged.
			trkBarCalConn1.Value = Connector1.configData.RdacCalGet(0,calFreq);
			trkBarCalConn2.Value = Connector2.configData.RdacCalGet(0,calFreq);

			// The Set and Reset buttons start disabled for all three connectors.
			btnCon1Set.Enabled = false;
			btnCon2Set.Enabled = false;
			btnCon3Set.Enabled = false;
			btnCon1Reset.Enabled = false;
			btnCon2Reset.Enabled = false;
			btnCon3Reset.Enabled = false;

			// On a two-port device, every connector-3 control is disabled and Connector3 is never
			// read.
			if(!m_ThreePortDevice)
			{
				grpConn3Cal.Enabled = false;
				cmboConn3Sel.Enabled = false;
				grpConn3Level.Enabled = false;
				trkBarCalConn3.Enabled = false;
				btnCon3Set.Enabled = false;
				btnCon3Reset.Enabled = false;
			}
			else
			{
				cmboConn3Sel.SelectedIndex = cmboConn3Sel.Items.Count-1;
                try
                {
				    trkBarCalConn3.Value = Connector3.configData.RdacCalGet(0,calFreq);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }

			}
			
			// The default test level is seeded from connector 1's millivolt text box.
			txtBoxDfltLevel.Text = txtBoxCon1MvLvl.Text;
			// Both level groups can be edited only when the configuration data from
			// GetConfigDataSel reports it is calibrated.
			grpBoxDfltTstLvl.Enabled = GetConfigDataSel().IsCalibrated;
			grpBoxVtgAmplitude.Enabled = GetConfigDataSel().IsCalibrated;

			SetConnectionSpeedOpts(m_RxTestSpeed);

			// Cleared last, after every control above has been set.
			m_BERTLvlChange = false;
		}

		//===========================================
		// Load instrument resource name if needed
		//===========================================
		private bool Check4Resource()
		{
			// Returns true only when OpenResource succeeds; an open failure and any exception
			// thrown inside the try block both return false.
			try
			{
				// An absent or empty resource name triggers the selection dialog first; if the
				// user picks nothing, ResourceName stays null for the open attempt.
				if(cfgData.ResourceName==null || cfgData.ResourceName=="")
				{
					lblSITstatus.Text = "Checking for DSO resource interface...";
					SelectAutomationResource();
				}

				lblSITstatus.Text = "Verifying DSO connected...";
				// Pumps pending messages so the status text repaints before the open call, which
				// may block.
				System.Windows.Forms.Application.DoEvents();
				if(qSQT.viChannel.OpenResource(cfgData.ResourceName))
				{
					// Sets a 10000 ms VISA timeout on the newly opened session.
					qSQT.viChannel.SessionTimeOut(10000);
					Debug.WriteLine("DSO resource interface open");
					return true;
				}
				else
				{
					Debug.WriteLine("Unable to open DSO resource interface");
				}
			}
			catch
			{return false;}
			return false;
		}

		//====================================================
		// Have user choose proper resource interface
		//====================================================
		private void SelectAutomationResource()
		{
			// One row a VISA instrument found: primary address, secondary address, resource name.
			ListView found = new ListView();
			// The VISA expression "?*INSTR" matches every INSTR resource the local resource
			// manager can see.
			foreach (string rsrc in NationalInstruments.VisaNS.ResourceManager.GetLocalManager().FindResources("?*INSTR"))
			{
				// Example: "GPIB0::7::INSTR" splits into 3 parts, so pri is "7" and sec is "0" (it
				// needs more than 3 parts). "GPIB0::7::2::INSTR" gives pri "7" and sec "2". A
				// field that does not parse as a byte (non-numeric, or above 255) falls back to
				// "0".
				string[] parts = rsrc.Split(new string[] { "::" }, StringSplitOptions.None);
				byte address;
				string pri = (parts.Length > 2 && byte.TryParse(parts[1], out address)) ? parts[1] : "0";
				string sec = (parts.Length > 3 && byte.TryParse(parts[2], out address)) ? parts[2] : "0";
				found.Items.Add(new ListViewItem(new string[] { pri, sec, rsrc }));
			}
			LantaVel.VisaSelect resourceForm = new LantaVel.VisaSelect(found);
			resourceForm.ShowDialog();
			// Column 2 of the chosen row holds the full resource string; closing the dialog
			// without a selection stores null.
			cfgData.ResourceName = (resourceForm.instrumentSelected != null) ? resourceForm.instrumentSelected.SubItems[2].Text : null;
		}

        //=================================================
        // load template if needed and fill in Tx report
        //=================================================
        private bool initExcel(bool isRxTest, bool bDSmode)
        {
            // Copies a template into a timestamped report and opens it, but only while the
            // report's status flag is false. Once it is true, later calls skip the copy and just
            // disable the other test type's selection buttons. The return value is the status flag
            // for the chosen report.
            string templateFile;
            string newFile;

            if (isRxTest)
            {
                m_bXLsmSupport = qSQT.repRx.XLsmSupport();

                if (!RxInitExcel_status)
                {
                    // The .xlsm template and extension are used when the report object reports
                    // xlsm support; otherwise the .xls forms are used.
                    templateFile = mainPath + (m_bXLsmSupport ? "templateReceive.xlsm" : "templateReceive.xls");
                    // Gives names of the form receiveResults_<UUT>_yyyyMMddHHmmss.xls(m), with no
                    // directory, unlike templateFile, which is prefixed with mainPath.
                    newFile = "receiveResults_" + txtBERTUUT.Text
                        + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + (m_bXLsmSupport ? ".xlsm" : ".xls");
                    if (templateFile != newFile)
                    {

                        qSQT.repRx.copyFile(templateFile, newFile);
                        // The status takes openFile's result, so a failed open leaves it false and
                        // the next call copies again. The transmit selections are disabled either
                        // way.
                        RxInitExcel_status = qSQT.repRx.openFile(newFile);
                        RxCopyExcelFilename = newFile;

                        // disable further test selections
                        txSelSitBtn.Enabled = false;
                        txSelDSSitBtn.Enabled = false;
                    }
                }
                else
                {
                    txSelSitBtn.Enabled = false;
                    txSelDSSitBtn.Enabled = false;
                }
            }
            else
            {
                m_bXLsmSupport = qSQT.repTx.XLsmSupport();

                if (!TxInitExcel_status)
                {
                    // Four transmit templates exist: Beta or DS, each as .xlsm or .xls.
                    templateFile = mainPath + (m_bXLsmSupport 
                        ? (!bDSmode ? "templateTransmit.xlsm" : "templateTransmitDS.xlsm")
                        : (!bDSmode ? "templateTransmit.xls" : "templateTransmitDS.xls"));
                    // The prefix follows the same Beta/DS choice, and the run label comes from
                    // txtRunLabel.
                    newFile = (!bDSmode ? "Beta_transmitResults_" : "DS_transmitResults_") 
                        + txtRunLabel.Text + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + (m_bXLsmSupport ? ".xlsm" : ".xls");

                    if (templateFile != newFile)
                    {
                        qSQT.repTx.copyFile(templateFile, newFile);

                        // Once this is true, later initExcel(false, …) calls reuse the open report
                        // until resetSIT clears the flag.
                        TxInitExcel_status = qSQT.repTx.openFile(newFile);
                        TxCopyExcelFilename = newFile;

                        // disable further test selections
                        rxSelBertBtn.Enabled = false;
                    }
                }
                else
                    rxSelBertBtn.Enabled = false;
            }

            return isRxTest ? RxInitExcel_status : TxInitExcel_status;
        }
		//=================================================
		// kill file after save as...
		//=================================================
		private bool deleteCopyExcel(bool isRx)
		{
            // Closes the open report before deleting its copy, so the file is no longer held open
            // by the report object when File.Delete runs. A missing file is skipped, and true is
            // returned in every case that completes.
            FileInfo fInfo;
            string copyXLFilename = isRx ? RxCopyExcelFilename : TxCopyExcelFilename;

			fInfo = new FileInfo(copyXLFilename);
			if(fInfo.Exists)
			{
				if(isRx) qSQT.repRx.closeFile();
				else qSQT.repTx.closeFile();
				File.Delete(copyXLFilename);
			}
			return true;
		}
		//=================================================
		// reset Tx test automation
		//=================================================
		private void resetSIT()
		{
			// Clearing TxInitExcel_status after closing makes the next initExcel(false, …) call,
			// such as the one in btnSITgo_Click, copy and open a fresh template.
			qSQT.repTx.closeFile(false);

			TxInitExcel_status = false;

			// Hides the probe highlight and channel pictures, and greys all three port groups,
			// ready for a new test.
			pbHighlight.Visible = false;
			pbCh1a.Visible = false;
			pbCh1b.Visible = false;

			grpSITport0.BackColor=colorDisabled;
			grpSITport1.BackColor=colorDisabled;
			grpSITport2.BackColor=colorDisabled;

			btnSITgo.Text="New Test";
			btnSITgo.BackColor=colorBtnGood;
		}
		//=================================================
		//    SIT CONTROL                                 //
		//=================================================
		private void btnSITgo_Click(object sender, System.EventArgs e)
		{
			// Acts only in the SIT_UUT step; the button is disabled while it works and re-enabled
			// on both the Excel-failure return and normal completion.
			if (m_SITmode == SITstate.SIT_UUT)
			{
				btnSITgo.Enabled = false;

				if(m_SITAutomation)
				{
					lblSITstatus.Refresh();
					lblSITstatus.Text = "Opening new report template...";

                    // A report that cannot be opened switches automation off for the session and
                    // aborts this step.
                    if (!initExcel(false, m_SSIBmodeA))
                    {
                        txtStatus.Text = "Correct Excel file not found.  Automation cannot be activated.";
                        lblSITstatus.Text = "Excel error!";
                        btnExcel_map.BackColor = colorBtnBad;
                        m_SITAutomation = false;
                        btnSITgo.Enabled = true;
                        return;
                    }
				}
				Refresh();
                // Initialize runs before SSIBmodeA and SinglePortUUT are read.
                qSQT.sit.Initialize();

                if (qSQT.sit.SSIBmodeA)
                {
                    // For a single-port SSIB UUT, the per-port and all-ports boxes are locked and
                    // ports 1 and 2 are unchecked, leaving port 0 as the only box that can stay
                    // checked for SetStartnEndPort.
                    m_SSIB_SinglePort = qSQT.sit.SinglePortUUT();

                    txchkAllPorts.Enabled = m_SSIB_SinglePort ? false : true;

                    if (m_SSIB_SinglePort)
                    {
                        txChkPort0.Enabled = false;
                        txChkPort1.Enabled = false;
                        txChkPort2.Enabled = false;

                        txChkPort1.Checked = false;
                        txChkPort2.Checked = false;
                    }
                }
                else
                {
                    txchkAllPorts.Visible = true;
                    txchkAllPorts.Enabled = true;

                    // In non-SSIB mode, a checked all-ports box keeps the individual port boxes
                    // disabled, matching txchkAllPorts_Click.
                    if (txchkAllPorts.Checked)
                    {
                        txChkPort0.Enabled = false;
                        txChkPort1.Enabled = false;
                        txChkPort2.Enabled = false;
                    }
                }

                // When the S800 tone is checked and an SSIB test has already run, the previous
                // speed m_lastSpeed is reused; otherwise the speed comes from TxConnectionSpeed.
                // The same rule is applied in btnCalib_Port and testPort.
                qSQT.sit.Speed = txToneSpdS800.Checked && SSIBTestActive == true ? m_lastSpeed : TxConnectionSpeed();
                qSQT.sit.Port = 0;
                qSQT.sit.RunLabel = txtRunLabel.Text;

				pnlTxResultFileName.Visible=false;
				grpTxTest.Text="Test Setup";
				lblSITstatus.Text="Select UUT Port test options";

				// Shows the options tab; the run continues in btnTxOptsNext_Click.
				tabTxOptions.Visible=true;

				btnSITgo.Enabled = true;
			}
		}

		//===========================
		private void btnTxOptsNext_Click(object sender, System.EventArgs e)
		{
			// The Next button is disabled while the step runs and re-enabled at the end.
			btnTxOptsNext.Enabled = false;
			tabTxOptions.Visible = false;
            pbSITsteps.Visible = true;
            btnRtryStep.Visible = true;

			// When chkTxViewXLFile is checked, the workbook is shown and focus returns to the
			// form; doCalc skips showing it again on error in that case.
			if (chkTxViewXLFile.Checked)
			{
				qSQT.repTx.view(true);
				Focus();
			}

            // Non-SSIB runs go to probe calibration first. SSIB runs skip calibration: they
            // compute the port range and enter the test mode that SetStartnEndPort selected.
            if (!SSIBModActive)
            {
                m_SITmode = SITstate.SIT_CAL;
                SetupForCalibration();
            }
            else
            {
                m_lastSITmode = m_SITmode;
                SetStartnEndPort();
                SetupSitTestMode(m_SITmode);
            }

			btnTxOptsNext.Enabled = true;
		}

        //======================================
        private void StartPortTests(int beginPort)
        {
            // Dispatches to testPort with that port's group box, its TP button and the next port's
            // TP button (null after port 2). Any port outside 0–2 returns without testing.
            int port = beginPort;

            rxSelBertBtn.Enabled = false;
            // Marks an SSIB test as having run, which turns on the m_lastSpeed reuse in the speed
            // selection.
            if (m_SSIBmodeA) SSIBTestActive = true;
            switch (port)
            {
                case 0:
                    testPort(grpSITport0, 0, btnTP0, btnTP1);
                    break;
                case 1:
                    testPort(grpSITport1, 1, btnTP1, btnTP2);
                    break;
                case 2:
                    testPort(grpSITport2, 2, btnTP2, null);
                    break;
                default:
                    return;
            }
        }

		//====================================
		private void LoadNewPictStep(int step, PictureBox pB)
		{
			String fileName = "";

			// load new pict
            pbSITsteps.SizeMode = PictureBoxSizeMode.CenterImage;
			switch (step)
			{
				// Step 0 is handled as a literal case for the calibration picture; all other steps
				// are SIT_FAULT_OPTS values.
				case 0:               // cal done
					fileName = "PbCalStep.JPG";
					break;
                case (int)SIT_FAULT_OPTS.SIT_USE_SSIB_MULT:
                    fileName = "SSIB_multiport.jpg";
                    break;
                case (int)SIT_FAULT_OPTS.SIT_STEP_PORT0:               
                    fileName = m_SSIBmodeA ? "SSIB_ConnectProbes.jpg" : "PbTp0Step.JPG";
                    break;
                case (int)SIT_FAULT_OPTS.SIT_STEP_PORT1:               
                    fileName = m_SSIBmodeA ? "SSIB_ConnectProbes.jpg" : "PbTp1Step.JPG";
                    break;
                case (int)SIT_FAULT_OPTS.SIT_STEP_PORT2:             
                    fileName = m_SSIBmodeA ? "SSIB_ConnectProbes.jpg" : "PbTp2Step.JPG";
                    break;
                case (int)SIT_FAULT_OPTS.SIT_UUTCONN:         
                    // Unlike the other cases, this one checks the live SSIBModActive flag rather
                    // than the latched m_SSIBmodeA, and outside SSIB it picks the picture by the
                    // target box's name.
                    fileName = SSIBModActive == true ? "SSIBTPtoDUT.jpg" : (pB.Name == "pbRcvUUTConn" ? "PbUUTStep.JPG" : "PbTxUUTStep.JPG");
                    break;
                case (int)SIT_FAULT_OPTS.SIT_STEP_TRIGGER:             // trigger cal complete
                    fileName = "PbTrigStep.JPG";
                    break;
                case (int)SIT_FAULT_OPTS.SIT_STEP_SQTCONN:         
                    fileName = "PbSQTStep.JPG";
                    break;
                case (int)SIT_FAULT_OPTS.SIT_STEP_SCOPE:         
                    fileName = "PbScopeStep.JPG";
                    break;
                case (int)SIT_FAULT_OPTS.SIT_STEP_GPIB:  
                    fileName = m_SSIBmodeA ? "PbssibScopeTrig.jpg" : "PbSQTtrigStep.JPG";
                    break;
                case (int)SIT_FAULT_OPTS.SIT_STEP_PICKUP1:         
                    fileName = m_SSIBmodeA ? "PbssibRJ45Probe.jpg" : "PbSIAConnStep.jpg";
                    break;
                case (int)SIT_FAULT_OPTS.SIT_STEP_DISCONN:
                    fileName = m_SSIBmodeA ? "SSIB_DisconnectProbes.JPG" : "PbTxUUTStepOut.jpg";
					break;
                case (int)SIT_FAULT_OPTS.SIT_STEP_CH1_SE:
                    fileName = "SE_MEAS1.jpg";
                    break;
                case (int)SIT_FAULT_OPTS.SIT_STEP_CH2_SE:
                    fileName = "SE_MEAS2.jpg";
                    break;
                case (int)SIT_FAULT_OPTS.SIT_MODE_SE_CAL_REACQ:
                    fileName = "SQT_cal_Reacq.jpg";
                    break;
                case (int)SIT_FAULT_OPTS.SIT_MODE_DIFF_REACQ:
                    fileName = m_SSIBmodeA == true ? "SSIB_diff_reacq.jpg" : "SQT_diff_reacq.jpg";
                    break;
                 case (int)SIT_FAULT_OPTS.SIT_MODE_SE_REACQ:
                    fileName = "SQT_SE_reacq.jpg";
                    break;
			}
			// A step with no matching case leaves fileName empty, so the path names only the
			// resource folder; the load then fails and lands in the catch, which shows the error
			// box.
			if (fileName != null)
			{
				try
				{
                    // Pictures live in BETA_Resource or DS_Resource under mainPath, chosen by
                    // m_SSIBmodeA.
                    fileName = mainPath + (!m_SSIBmodeA ? "BETA_Resource" : "DS_Resource") + "\\" + fileName;
					// Backslashes are turned into the platform's directory separator before
					// loading.
					pB.Image = Image.FromFile(fileName.Replace('\\', Path.DirectorySeparatorChar));
				}
				catch
				{
					MessageBox.Show("Exception in frmMain.LoadNewPictStep: "+fileName, "FENVENIA-SQT",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		//=======================================================
		//--Checkbox to udpate state of individual port checkbox
		//=======================================================
		private void txchkAllPorts_Click(object sender, System.EventArgs e)
		{
			// Checking all ports sets the range to 0–2 on a three-port device or 0–1 otherwise,
			// checks the port boxes and locks them.
			if (txchkAllPorts.Checked)
			{
				m_startPort = 0;
				m_endPort = m_ThreePortDevice ? 2 : 1;

				// force to check so all ports are tested
				txChkPort0.Checked = true;
				txChkPort1.Checked = true;

                // With rxSelBertBtn checked, port 2 is included only on a three-port device;
                // without it, port 2 is always checked.
                if (rxSelBertBtn.Checked)
                    txChkPort2.Checked = m_ThreePortDevice ? true : false;  // SSIB
                else
                    txChkPort2.Checked = true;

                // disable port checkboxes while Dsiable All checkbox is checked
				txChkPort0.Enabled = false;
				txChkPort1.Enabled = false;
				txChkPort2.Enabled = false;
			}
			else
			{
				// Unchecking unlocks ports 0 and 1, and unlocks port 2 under the same three-port
				// rule as above.
				txChkPort0.Enabled = true;
				txChkPort1.Enabled = true;

                if (rxSelBertBtn.Checked)
                    txChkPort2.Enabled = m_ThreePortDevice ? true : false;
                else
                    txChkPort2.Enabled = true;

			}
		}
		//========================================
		private void btnExcel_map_Click(object sender, System.EventArgs e)
		{
		}
        
		//=======================================
		private void cmdStore_Click(object sender, System.EventArgs e)
		{
			// In visaDebug mode, no scope command is sent and only a debug line is written.
			if (!visaDebug)
			{
				if (!qSQT.sit.StoreScopeSetup())
				{
					MessageBox.Show("DSO setup command error", "FENVENIA-SQT", MessageBoxButtons.OK, MessageBoxIcon.Error);
					lblSITstatus.Text = "Unable to load DSO setup...";
					lblSITstatus.Refresh();
				}
			}
			else
			{
				Debug.WriteLine("visaDebug enabled:  StoreScopeSetup()");
			}
		}
		//====================================
		// Calibration Routine         SIT
		//====================================
		private void btnCalib_Port()
		{
			int port = m_startPort;

			// Receive test selection stays disabled while the transmit calibration runs.
			rxSelBertBtn.Enabled = false;

			btnExcel_map.BackColor = colorBtnGood;
			lblSITstatus.Text = "Setting up scope...";
			btnRtryStep.Enabled = false;
			btnBkStep.Enabled=false;
			btnBkStep.Visible = true;
			Refresh();

			Cursor = Cursors.WaitCursor; 
			if (!visaDebug)
			{
                // The scope setup is stored with the current speed applied, before the probe
                // calibration.
                qSQT.sit.Speed = txToneSpdS800.Checked && SSIBTestActive == true ? m_lastSpeed : TxConnectionSpeed();
				if (!qSQT.sit.StoreScopeSetup())
				{
					MessageBox.Show("DSO setup command error", "FENVENIA-SQT", MessageBoxButtons.OK, MessageBoxIcon.Error);
					lblSITstatus.Text = "Unable to load DSO setup...";
					lblSITstatus.Refresh();
				}
			}
			else
			{
				Debug.WriteLine("visaDebug enabled:  StoreScopeSetup()");
			}

			lblSITstatus.Text = "Calibrating CH(n) probe...";
			Refresh();
            // Fixes the port range and sets qSQT.sit.Port to the start port before calibration.
            SetStartnEndPort();

            // The differential or single-ended calibration is chosen by the rdbDiffMeas radio
            // button.
            bool bres = rdbDiffMeas.Checked ? qSQT.sit.CalibrateDiff() : qSQT.sit.CalibrateSingle();

			// On success, the Retry button becomes "Next>" and Reacquire appears; on failure, only
			// the status text changes.
			if (bres)
			{
				LoadNewPictStep((int)SIT_FAULT_OPTS.SIT_MODE_SE_CAL_REACQ, pbSITsteps);
				lblSITstatus.Text = "Verify: 'Next' to accept acquisiton or Reacquire?";
				btnRtryStep.Text = "Next>";
				btnReAcquire.Visible = true;
				btnReAcquire.Enabled = true;
				btnBkStep.Visible = false;
				Refresh();
			}
			else
			{
				lblSITstatus.Text = "Error attempting Calibration!";
			}

			// The cursor and the step buttons are restored on both outcomes.
			Cursor = Cursors.Default;
			btnRtryStep.Enabled = true;
			btnBkStep.Enabled=true;
			Refresh();

		}
        /// <summary>
        /// Example: port 0 unchecked, ports 1 and 2 checked gives start 1 (SIT_TP1) and end 2. With
        /// no port box checked, start is 2 (SIT_TP2) and end is 0. Only the individual-ports path
        /// saves m_SITmode into m_lastSITmode first.
        /// </summary>
        private void SetStartnEndPort()
        {
            // prepare for full test
            if (!txchkAllPorts.Checked)
            {
                m_lastSITmode = m_SITmode;

                if (txChkPort0.Checked)
                {
                    m_startPort = 0;
                    m_SITmode = SITstate.SIT_TP0;
                }
                else if (txChkPort1.Checked)
                {
                    m_startPort = 1;
                    m_SITmode = SITstate.SIT_TP1;
                }
                else
                {
                    m_startPort = 2;
                    m_SITmode = SITstate.SIT_TP2;
                }

                if (txChkPort2.Checked) m_endPort = 2;
                else if (txChkPort1.Checked) m_endPort = 1;
                else m_endPort = 0;
            }
            else
            {
                // 0 to 2 on a three-port device and 0 to 1 otherwise
                m_SITmode = SITstate.SIT_TP0;
                m_startPort = 0;
                m_endPort = m_ThreePortDevice ? 2 : 1;
            }

            // Publishes the start port to the automation object.
            qSQT.sit.Port = m_startPort;
        }
		//=================================================
		// get CH(n) ready for connection to current port
		//=================================================
		private void makeReady(GroupBox portBox, int port, Button callingTPButton)
		{
			// Disables every GND and TP button, then re-enables only the calling TP button. Port
			// -1 means no port is ready.
			btnGND0.Enabled = false;
			btnGND1.Enabled = false;
			btnGND2.Enabled = false;

			btnTP0.Enabled = false;
			btnTP1.Enabled = false;
			btnTP2.Enabled = false;

            if (port == -1)
            {
                btnCh1.Enabled = false;
                pbCh1a.Visible = false;
                pbCh1b.Visible = false;
				lblSITstatus.Text = "Select port to retest, or Finish";
            }
            else
            {
                callingTPButton.Enabled = true;

                // Moves the channel widgets to line up with the calling TP button. For an X of
                // 100, btnCh1 and the highlight go to 98, pbCh1a to 108 and pbCh1b to 122.
                // callingTPButton must be non-null here.
                int pbId = (callingTPButton.Location.X);
                btnCh1.Location = new System.Drawing.Point(pbId - 2, btnCh1.Location.Y);
                pbCh1a.Location = new System.Drawing.Point(pbId + 8, pbCh1a.Location.Y);
                pbCh1b.Location = new System.Drawing.Point(pbId + 22, pbCh1b.Location.Y);
				pbHighlight.Location = new System.Drawing.Point(pbId - 2, pbHighlight.Location.Y);
				
				pbHighlight.Visible = true;
                pbCh1a.BackColor = colorNA;
                pbCh1b.BackColor = colorNA;
                readyForPort = port;
            }
		}

		//======================================
		// Test PORTn after CH(n) readied
		//======================================
		private void testPort(GroupBox portBox, int port, Button callingTPButton, Button nextTPButton)
		{
			bool bRes = false;
            // Chooses the SE-2 label and the second single-ended pass when the previous step was
            // SIT_SE_MEAS2.
            bool SEmeasPort2 = m_lastSITmode == SITstate.SIT_SE_MEAS2 ? true : false;

			pbHighlight.Visible=false;
			pbCh1a.BackColor=colorConnected;
			pbCh1b.BackColor=colorConnected;
			portBox.BackColor=colorBtnActive;
			btnRtryStep.Enabled = false;
			btnBkStep.Visible = true;
			btnBkStep.Enabled=false;
			grpTxTest.Text = "Test Control";

            // Speed, port, test position and test standard are pushed to qSQT.sit before any
            // measurement starts.
            qSQT.sit.Speed = txToneSpdS800.Checked && SSIBTestActive == true ? m_lastSpeed : TxConnectionSpeed();
			qSQT.sit.Port = port;
			qSQT.sit.TestPosition = rdbRxPos.Checked;
            qSQT.sit.TestStandard = rdbStdMIL.Checked;

            if (!m_SSIBmodeA)
            {
                if (m_lastSITmode == SITstate.SIT_SE_MEAS0 || m_lastSITmode == SITstate.SIT_SE_MEAS2)
                {
                    lblSITstatus.Text = SEmeasPort2 == true
                        ? string.Format("SE-2: Testing Port {0}...", port)
                        : string.Format("SE-1: Testing Port {0}...", port);
                }
                else
                    lblSITstatus.Text = string.Format("DIFF: Testing Port {0}...", port);
            }
            else
            {
                lblSITstatus.Text = string.Format("Testing Port {0} @ {1}...", port, qSQT.sit.CurrentSpeedLabel);
            }

			Cursor = Cursors.WaitCursor;
			Refresh();

            if (!m_SSIBmodeA)
            {
                // Loads the tone timing registers from cfgData entry 0 and starts the tone before
                // acquiring.
                qSQT.sit.SetToneRegisters(cfgData.TonesBeforeSpeed(0), cfgData.TonesSpeedNoAck(0), cfgData.TonesSpeedAck(0), cfgData.TriggerOffset(0), cfgData.TriggerDelay(0));
                qSQT.sit.StartTone();
                // The single-ended test runs only after a differential pass has completed
                // (sitDEPortTestDone) and single-ended measurement is checked; otherwise the
                // differential test runs.
                bRes = sitDEPortTestDone && ckSigEndMeas.Checked  // workaround for DiffMeas incorrectly setting sitDEPortTestDone flag to true after each port test
                    ? qSQT.sit.SingleEndTest(lblSITstatus, SEmeasPort2)
                    : qSQT.sit.DiffTest(lblSITstatus);
            }
            else
            {
                int tRes = 0;
                // SSIBTestInProcess is set only for the duration of the DSTest call.
                SSIBTestInProcess = true;

                tRes = qSQT.sit.DSTest(lblSITstatus, m_SSIB_SinglePort);

                SSIBTestInProcess = false;

                // Any result other than DS_PASS_ACQ shows a message: DS_FAIL_TOPO maps to
                // MsgResponderInitFail, DS_FAIL_ACQ to MsgAcquisitionFail, and anything else to
                // MsgDsSheetFail.
                if (tRes != qSQT.sit.DS_PASS_ACQ)
                {
                    MessageBox.Show(tRes == qSQT.sit.DS_FAIL_TOPO ?
                        rcMgr.GetString("MsgResponderInitFail") : tRes == qSQT.sit.DS_FAIL_ACQ ?
                        rcMgr.GetString("MsgAcquisitionFail") : rcMgr.GetString("MsgDsSheetFail"));

                    if (tRes == qSQT.sit.DS_FAIL_ACQ)
                    {
                        lblSITstatus.Text = "Capture error, Next to retry";
                    }
                    else
                    {
                        lblSITstatus.Text = tRes == qSQT.sit.DS_FAIL_TOPO
                            ? "Topo error, Next to retry" : "Excel error";
                    }

                    // restore defaults errror recovery (simply repeat port test)
                    switch (m_lastSITmode)
                    {
                        case SITstate.SIT_TP0:
                            m_SITmode = SITstate.SIT_TP0;
                            break;
                        case SITstate.SIT_TP1:
                            m_SITmode = SITstate.SIT_TP1;
                            break;
                        case SITstate.SIT_TP2:
                            m_SITmode = SITstate.SIT_TP2;
                            break;
                    }
                    // A failure in a TP0–TP2 step restores that step, so pressing Next retests the
                    // same port. Reacquire is enabled, Retry is disabled, and the method returns
                    // early after restoring the cursor.
                    m_lastSITmode = m_SITmode;

                    btnReAcquire.Enabled = true;
                    btnRtryStep.Enabled = false;
                    btnBkStep.Enabled = true;
                    Cursor = Cursors.Default;
                    return;
                }
                else
                    bRes = true;
            }
            //=========================================================================
			if (bRes)
			{
				// Post acquire...verify
				if (!sitSEinProcess)
				{
					// The differential path: with single-ended measurement still pending, the
					// operator is asked for Next; otherwise the port is marked done and the button
					// becomes Calc (or OK for a trigger test).
					LoadNewPictStep((int)SIT_FAULT_OPTS.SIT_MODE_DIFF_REACQ, pbSITsteps);
					if (ckSigEndMeas.Checked && !sitSEPortTestDone)
					{
						lblSITstatus.Text = string.Format("Verify: Port {0} acquisition. Next or Reacquire?", port);
					}
					else
					{
                        if (!qSQT.sit.TestTrigger)
                            lblSITstatus.Text = string.Format("Verify: Port {0} {1} data    Calc. results or Reacquire?", port, qSQT.sit.CurrentSpeedLabel);
                        else
                            lblSITstatus.Text = string.Format("Verify: Port {0} acquisition. Or Reacquire?", port);
                        
						sitSEPortTestDone = true;
                        btnRtryStep.Text = qSQT.sit.TestTrigger ? "OK" : "Calc";
						portBox.BackColor=colorBtnDone;
					}
				}
                else
                {
                    // The single-ended path: outside SSIB, the SIT_SE_MEAS2 state only asks to
                    // verify SE-1, and any other state marks the port done and offers Calc or OK.
                    LoadNewPictStep((int)SIT_FAULT_OPTS.SIT_MODE_SE_REACQ, pbSITsteps);

                    if (!m_SSIBmodeA)
                    {
                        switch (m_SITmode)
                        {
                            case SITstate.SIT_SE_MEAS2:
                                lblSITstatus.Text = string.Format("Verify SE-1: Port {0} acquisition. Next or Reacquire?", port);
                                break;

                            default:
                                lblSITstatus.Text = string.Format("Verify SE-2: Port {0} acquisition. Calc. or Reacquire?", port);
                                sitSEPortTestDone = true;
                                btnRtryStep.Text = qSQT.sit.TestTrigger ? "OK" : "Calc";
                                portBox.BackColor = colorBtnDone;
                                break;
                        }
                    }
                    else
                    {
                        // multi-port
                        if (!qSQT.sit.TestTrigger)
                            lblSITstatus.Text = string.Format("Verify: Port {0} acquisition. Calc. or Reacquire?", port);
                        else
                            lblSITstatus.Text = string.Format("Verify: Port {0} acquisition. Or Reacquire?", port);
                            
                        // In SSIB mode, every successful acquisition marks the port done and
                        // offers Calc or OK.
                        btnRtryStep.Text = qSQT.sit.TestTrigger ? "OK" : "Calc";
                        portBox.BackColor = colorBtnDone;
                    }
                }
				btnCh1.Enabled=false;
				btnBkStep.Visible = false;
				btnReAcquire.Visible = true;
				btnReAcquire.Enabled = true;
				callingTPButton.Enabled = false;
				pbCh1a.BackColor=colorNA;
				pbCh1b.BackColor=colorNA;
				// Records the tested port and sets sitDEPortTestDone, which makes the next call
				// choose SingleEndTest when single-ended measurement is checked.
				lastPortTested = port;
				sitDEPortTestDone = true;
			}

			// Reached on success and on a false bRes; in the false case the status text stays as
			// the test left it.
			Cursor = Cursors.Default;
			btnRtryStep.Enabled = true;
			btnBkStep.Enabled=true;
		}

        //=================================
        // Calculate using Automation
        //=================================
        private bool doCalc()
        {
            // Pumps messages so the status text and wait cursor show before the calculation, which
            // may block.
            lblSITstatus.Text = string.Format("Calculating {0} results...", qSQT.sit.CurrentSpeedLabel);
            Cursor = Cursors.WaitCursor;
            Refresh();
            System.Windows.Forms.Application.DoEvents();

            // Passes the latched SSIB mode so Calculate uses the matching report layout; a true
            // result returns true.
            bool bRes = qSQT.sit.Calculate(m_SSIBmodeA);

            string trueFalse;
            if (bRes) trueFalse = "TRUE"; else trueFalse = "FALSE";
            Debug.WriteLine(string.Format("Calculate returns " + trueFalse));

            if (bRes)
            {
				// delay for debugging because visaDebug returns rights to calcuation immeduiately
				if (visaDebug) System.Threading.Thread.Sleep(500);

                lblSITstatus.Text = "Calculation complete.";
                Cursor = Cursors.Default;
                return true;
            }
            else
            {
                Cursor = Cursors.Default;
                MessageBox.Show("Error calculating results, verify scope setup", "FENVENIA-SIT", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // On failure, the workbook is brought up for inspection unless chkTxViewXLFile
                // already showed it in btnTxOptsNext_Click.
                if (!chkTxViewXLFile.Checked)
                {
                    qSQT.repTx.view(true);
                    qSQT.repTx.showXlWbk();
                }
            }

            return false;
        }


		//===================================
		// SIAs readied before postcal test
		//===================================
		private void chkSITport0_CheckedChanged(object sender, System.EventArgs e)
		{
			// All three port check boxes route to one helper with their own group box.
			chkSITportN_CheckedChanged(chkSITport0, grpSITport0);
		}
		private void chkSITport1_CheckedChanged(object sender, System.EventArgs e)
		{
			chkSITportN_CheckedChanged(chkSITport1, grpSITport1);
		}
		private void chkSITport2_CheckedChanged(object sender, System.EventArgs e)
		{
			chkSITportN_CheckedChanged(chkSITport2, grpSITport2);
		}
		private void chkSITportN_CheckedChanged(CheckBox n, GroupBox g)
		{
			// A checked box colors its port group as good; an unchecked box greys it.
			g.BackColor = n.Checked ? colorBtnGood : colorDisabled;
		}

		private void grpSITLocal_ColorCheck(object sender, System.EventArgs e)
		{
			grpSITlocal.BackColor = colorGroupGood;   // we'll assume BERT is configured for now
			grpSITlocal.Refresh();
		}

		private void grpSITSQT_ColorCheck(object sender, System.EventArgs e)
		{
			// The Go button is enabled only when the FPGA button shows good and automation is
			// active. Otherwise only the group turns bad, and btnSITgo keeps whatever state it
			// already had.
			if(btnSITfpga.BackColor == colorBtnGood && m_SITAutomation)
			{
				grpSITSQT.BackColor = colorGroupGood;
				btnSITgo.Enabled = true;
				btnSITgo.BackColor = colorBtnGood;
			}
			else grpSITSQT.BackColor = colorGroupBad;
			grpSITSQT.Refresh();
		}

	}
}
