/*
 * Part of the main form that drives the transmit test flow: it builds the UUT-type group on the
 * transmit options tab, brings up scope automation, walks each UUT port through acquisition and
 * then triggers result calculation. ActivateAutomation checks the scope resource through
 * Check4Resource, copies and opens a report workbook through initExcel, and initializes the scope
 * before btnSITgo_Click and btnTxOptsNext_Click can move on to calibration or port setup. The
 * steps share form-level state: m_SITmode and m_lastSITmode track the current stage, m_startPort
 * and m_endPort hold the chosen port range, TxInitExcel_status and RxInitExcel_status record
 * whether a report copy is already open, and m_SSIBmodeA captures the mode taken at activation.
 * SetStartnEndPort must run before testPort so that qSQT.sit.Port and the mode match the checked
 * ports, and doCalc runs only after a port acquisition has been accepted.
 */
#define DEBUG
using System;
using System.Data;
using System.Diagnostics;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using sqtLib;
using sqtMultiportTest;
using System.Resources;
using System.Timers;
using sqtSca;
using System.Xml.Serialization;
using System.Windows.Forms.DataVisualization.Charting;

#region Instructions

/*
    The SQT data and functions for a current UUT are
    held in a class called qSQT.
*/

#endregion

namespace sqtMain
{
/// <summary>
/// Summary description for frmMain.
/// </summary>
public partial class frmMain:Form
{
    #region Create Controls

    #region default UI  CreateSSIBControls() w/menus
    /// <summary>
    /// Creates the UUT Type group box with its Single Port and HUB check boxes, places it on
    /// tbTxOptions and wires both CheckedChanged handlers.
    /// </summary>
    void CreateSSIBControls()
    {
        //
        // NISSIB UUT Settings
        //
        this.grpSSIBUutOpt = new System.Windows.Forms.GroupBox();
        this.txChkSinglePort = new System.Windows.Forms.CheckBox();
        this.txChkHub = new System.Windows.Forms.CheckBox();
        // Layout of the group is suspended while children and properties are set, and is resumed
        // at the end of the method with ResumeLayout(false) followed by PerformLayout, so the
        // layout is applied once.
        this.grpSSIBUutOpt.SuspendLayout();

        #region GUI Controls
        //-----------SSIB Modifications for Components contained in the tbTxOptions Control Group
        this.tbTxOptions.Controls.Add(this.grpSSIBUutOpt);

        //
        // grpUutOpt
        //
        this.grpSSIBUutOpt.Controls.Add(this.txChkSinglePort);
        this.grpSSIBUutOpt.Controls.Add(this.txChkHub);
        // The group sits at (187, 11) inside tbTxOptions; its 96-pixel height holds the two check
        // boxes placed at y = 30 and y = 56.
        this.grpSSIBUutOpt.Location = new System.Drawing.Point(187, 11);
        this.grpSSIBUutOpt.Name = "grpSSIBUutOpt";
        this.grpSSIBUutOpt.Size = new System.Drawing.Size(157, 96);
        this.grpSSIBUutOpt.TabIndex = 55;
        this.grpSSIBUutOpt.TabStop = false;
        this.grpSSIBUutOpt.Text = "UUT Type";

        // chkSinglePort
        txChkSinglePort.AutoSize = true;
        txChkSinglePort.Location = new System.Drawing.Point(13, 30);
        txChkSinglePort.Name = "txChkSinglePort";
        txChkSinglePort.Size = new System.Drawing.Size(89, 17);
        txChkSinglePort.TabIndex = 0;
        txChkSinglePort.Text = "Single Port";
        txChkSinglePort.UseVisualStyleBackColor = true;
        txChkSinglePort.Visible = true;
        txChkSinglePort.Enabled = true;
        // Each toggle of Single Port is routed to txChkSinglePort_CheckedChanged; the Checked
        // state itself is not set here.
        txChkSinglePort.CheckedChanged += new System.EventHandler(this.txChkSinglePort_CheckedChanged);
        //
        // chkHub
        //
        this.txChkHub.AutoSize = true;
        this.txChkHub.Location = new System.Drawing.Point(13, 56);
        this.txChkHub.Name = "txChkHub";
        this.txChkHub.Size = new System.Drawing.Size(50, 17);
        this.txChkHub.TabIndex = 1;
        this.txChkHub.Text = "HUB";
        txChkHub.Visible = true;
        txChkHub.Enabled = true;
        txChkHub.UseVisualStyleBackColor = true;
        this.txChkHub.CheckedChanged += new System.EventHandler(this.txChkHub_CheckedChanged);
        #endregion //GUI COntrols

        // ResumeLayout(false) skips the pending layout, and PerformLayout then forces a single
        // layout pass over the finished group.
        grpSSIBUutOpt.ResumeLayout(false);
        grpSSIBUutOpt.PerformLayout();
    }
    #endregion Ds UI

    #endregion // Create Controls

    #region Helper Functions

    /// <summary>
    /// Brings up scope automation and returns true only when three things hold: the scope resource
    /// opens (or visaDebug is set), the transmit report workbook opens, and the scope reports a
    /// label (or visaDebug is set). On success it sets m_SITmode to SIT_NO_SIACONN and records
    /// m_SSIBmodeA. Choosing Retry on a resource failure calls the method again and returns that
    /// result, so each Retry adds one level of recursion.
    /// </summary>
    bool ActivateAutomation(bool bDSMode)
    {
        bool success = false;
        //
        // disable BERT BUT select  - re-enabled based on lots of conditions
        //
        rxSelBertBtn.Enabled = false;

        // When qSQT.sit is null none of the setup runs; success stays false and only the BERT
        // button is re-enabled.
        if (qSQT.sit != null)
        {
            lblSITstatus.Text = "Verifying DSO resource present...";
            // visaDebug short-circuits the check, so Check4Resource never runs and no resource is
            // opened.
            bool resource = (visaDebug || Check4Resource());
            if (resource)
            {
                btnLocalGPIB.BackColor = colorBtnGood;
            }
            else
            {
                btnLocalGPIB.BackColor = colorBtnBad;
                lblSITstatus.Text = "Unable to open DSO resource interface";
                lblSITstatus.Refresh();

                // Retry clears cfgData.ResourceName so Check4Resource shows the resource picker
                // again, then stores the recursive result in m_SITAutomation and returns it.
                if (MessageBox.Show("Unable to open DSO resource interface", "FENVENIA-SQT", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Retry)
                {
                    Refresh();
                    cfgData.ResourceName = null;
                    m_SITAutomation = ActivateAutomation(bDSMode);
                    return m_SITAutomation;
                }
                else
                {
                    if (!SSIBModActive)
                        rxSelBertBtn.Enabled = (SIBOnly) ? false : true;
                    Refresh();
                    return success;
                }
            }

            btnRtryStep.Enabled = false;
            lblSITstatus.Text = "Opening xmit report file...";
            lblSITstatus.Refresh();

            // initExcel with false selects the transmit report; bDSMode picks the DS template.
            // Because initExcel returns TxInitExcel_status, a report that is already open is
            // reused and no new copy is made.
            if (initExcel(false, bDSMode))
            {
                btnExcel_map.BackColor = colorBtnGood;
                lblSITstatus.Text = "Initilaizing OSCILLISCOPE...";
                lblSITstatus.Refresh();

                // A scope initialization failure only updates the status and leaves Next disabled;
                // the ScopeLabel test below still decides the return value.
                if (!qSQT.sit.InitializeScope())
                {
                    lblSITstatus.Text = "Unable to activate OSCILLISCOPE automation!";
                    lblSITstatus.Refresh();
                    if (!SSIBModActive)
                        rxSelBertBtn.Enabled = (SIBOnly) ? false : true;
                }
                else
                    btnRtryStep.Enabled = true;     

                // A null ScopeLabel means the scope was not found, unless visaDebug is set. In
                // that case success stays false, the scope step picture (6) is shown and Retry
                // stays visible.
                if ((qSQT.sit.ScopeLabel == null) && (!visaDebug))
                {
                    lblScopeTitle.Text = "Scope: not found";
                    lblSITstatus.Text = "Verify connection to OSCILLISCOPE to continue";

                    grpScope.BackColor = colorGroupBad;
                    pnlTxResultFileName.Visible = false;
                    btnBkStep.Visible = false;
                    btnRtryStep.Visible = true;
                    pbSITsteps.Visible = true;
                    btnSelScope.Visible = true;

                    LoadNewPictStep(6, pbSITsteps);

                    // The GPIB indicator shows colorError only when btnLocalGPIB's back color is
                    // exactly PaleGreen; any other color leaves the indicator colorDisabled.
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
                    grpTxTest.Text = "Setup";
                    lblSITstatus.Text = (!SSIBModActive) ? "At back of SQT connect Trigger to scope AUX trigger" :
                                                             "Connect SSIB Trigger to Scope AUX trigger";
                    // m_SSIBmodeA is a snapshot of SSIBModActive taken at activation.
                    // LoadNewPictStep, btnSITgo_Click's report reopen and testPort branch on this
                    // snapshot, not on the live flag.
                    m_SSIBmodeA = SSIBModActive;

                    // Step 8 shows the trigger-to-scope picture, and m_SSIBmodeA chooses between
                    // the two variants of that picture.
                    LoadNewPictStep(8, pbSITsteps);                                         // trig to scope aux in

                    // The next stage waits for the connection that follows the trigger step; this
                    // is the only place in this part that sets SIT_NO_SIACONN.
                    m_SITmode = SITstate.SIT_NO_SIACONN;

                    pnlTxResultFileName.Visible = false;
                    btnBkStep.Visible = false;
                    pbSITsteps.Visible = true;
                    btnRtryStep.Visible = true;
                    grpTxTest.Refresh();
                    success = true;
                }
            }
            else
            {
                txtStatus.Text = "Correct automation Excel file not found.  Automation cannot be activated.";
                lblSITstatus.Text = "Excel error!";
                btnExcel_map.BackColor = colorBtnBad;
            }
        }

        //
        // re-enable BERT BUT selection
        //
        if (!SSIBModActive) 
            rxSelBertBtn.Enabled = (SIBOnly) ? false : true;

        return success;
    }

    void InitConfigureTab()
    {
        // calLow is passed together with index 0 to each RdacCalGet call below.
        int calLow = 5;      // lowest cal value

        // Items.Count - 1 selects the last entry of each connector combo; an empty combo yields
        // -1, which leaves nothing selected.
        cmboConn1Sel.SelectedIndex = cmboConn1Sel.Items.Count - 1;
        cmboConn2Sel.SelectedIndex = cmboConn2Sel.Items.Count - 1;
        SetOutputLevels();
        trkBarCalConn1.Value = Connector1.configData.RdacCalGet(0, calLow);
        trkBarCalConn2.Value = Connector2.configData.RdacCalGet(0, calLow);

        // All Set and Reset buttons start disabled whatever the device type; the three-port branch
        // below does not enable the connector 3 buttons.
        btnCon1Set.Enabled = false;
        btnCon2Set.Enabled = false;
        btnCon3Set.Enabled = false;
        btnCon1Reset.Enabled = false;
        btnCon2Reset.Enabled = false;
        btnCon3Reset.Enabled = false;

        // A two-port device has every connector 3 control disabled, so its combo and trackbar keep
        // their previous values.
        if (!m_ThreePortDevice)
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
            cmboConn3Sel.SelectedIndex = cmboConn3Sel.Items.Count - 1;

            // Any exception while reading or applying the connector 3 calibration value, including
            // an out-of-range TrackBar value, is shown in a message box and setup continues.
            try
            {
                trkBarCalConn3.Value = Connector3.configData.RdacCalGet(0, calLow);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        txtBoxDfltLevel.Text = txtBoxCon1MvLvl.Text;
        // Both level groups become usable only when the config data of the currently selected
        // connector reports IsCalibrated.
        grpBoxDfltTstLvl.Enabled = GetConfigDataSel().IsCalibrated;
        grpBoxVtgAmplitude.Enabled = GetConfigDataSel().IsCalibrated;

        SetConnectionSpeedOpts(m_RxTestSpeed);
        // The flag is cleared after all controls have been populated, so any level change recorded
        // during this setup is discarded.
        m_BERTLvlChange = false;
    }


    /// <summary>
    /// Returns true only when qSQT.viChannel opens cfgData.ResourceName. A missing or empty name
    /// first opens the resource picker, and an open session gets a timeout of 10000.
    /// </summary>
    bool Check4Resource()
    {
        try
        {
            if ((cfgData.ResourceName == null) || (cfgData.ResourceName == ""))
            {
                lblSITstatus.Text = "Checking for DSO resource interface...";
                SelectAutomationResource();
            }

            lblSITstatus.Text = "Verifying DSO connected...";
            // DoEvents lets the status label repaint before the open call, which may block.
            Application.DoEvents();
            if (qSQT.viChannel.OpenResource(cfgData.ResourceName))
            {
                qSQT.viChannel.SessionTimeOut(10000);
                Debug.WriteLine("DSO resource interface open");
                return true;
            }
            Debug.WriteLine("Unable to open DSO resource interface");
        }
        catch
        {
            return false;
        }

        return false;
    }

    /// <summary>
    /// Shows the resource picker modally and copies its ResourceName into cfgData whatever way the
    /// dialog was closed.
    /// </summary>
    void SelectAutomationResource()
    {
        FindResources.MainForm resourceForm = new FindResources.MainForm();
        resourceForm.ShowDialog();
        cfgData.ResourceName = resourceForm.ResourceName;
    }


    //
    // Excel fcnts
    //
    bool initExcel(bool isRxTest, bool bDSmode)
    {
        // Copies a report template once per direction and opens the copy. RxInitExcel_status and
        // TxInitExcel_status stay true after a successful open, so later calls skip the copy and
        // only return the flag.
        string from;
        string to;

        #region location
        if (isRxTest)
        {
            // XLsmSupport picks both the template and the output extension: .xlsm when it returns
            // true, otherwise .xls.
            m_bXLsmSupport = qSQT.repRx.XLsmSupport();
            //
            // sixth position to tag BERT test - RDABS function for combining information
            //
            if (!RxInitExcel_status)
            {
                from = mainPath + ((m_bXLsmSupport) ? "templateReceive.xlsm" : "templateReceive.xls");
                // The output name has the form receiveResults_<UUT text>_yyyyMMddHHmmss plus the
                // extension. It carries no mainPath prefix, unlike the template path.
                to = "receiveResults_" + txtBERTUUT.Text + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ((m_bXLsmSupport) ? ".xlsm" : ".xls");
                if (from != to)
                {
                    qSQT.repRx.copyFile(from, to);
                    // The status holds the openFile result; if the open fails, the next call
                    // copies the template again under a new timestamp.
                    RxInitExcel_status = qSQT.repRx.openFile(to);
                    RxCopyExcelFilename = to;
                    // Once a receive report is open, both transmit select buttons are disabled,
                    // and the transmit branch likewise disables the BERT button, so a session
                    // works on one report direction.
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
            //
            // use BERT labels for SIT is enabled
            //
            if (!TxInitExcel_status)
            {
                // Four templates are possible: templateTransmit or templateTransmitDS, chosen by
                // bDSmode, each as .xlsm or .xls.
                from = mainPath + ((m_bXLsmSupport) ?
                    ((!bDSmode) ? "templateTransmit.xlsm" : "templateTransmitDS.xlsm") :
                    ((!bDSmode) ? "templateTransmit.xls" : "templateTransmitDS.xls"));
                // A non-DS run named R gives Beta_transmitResults_R_yyyyMMddHHmmss.xls; a DS run
                // with .xlsm support gives DS_transmitResults_R_yyyyMMddHHmmss.xlsm.
                to = ((!bDSmode) ? "Beta_transmitResults_" : "DS_transmitResults_") + txtRunLabel.Text + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ((m_bXLsmSupport) ? ".xlsm" : ".xls");
                if (from != to)
                {
                    qSQT.repTx.copyFile(from, to);
                    TxInitExcel_status = qSQT.repTx.openFile(to);
                    TxCopyExcelFilename = to;

                    rxSelBertBtn.Enabled = false;
                }
            }
            else
            {
                rxSelBertBtn.Enabled = false;
            }
        }
        #endregion location

        // The flag for the requested direction is returned, so the result is true both for a fresh
        // open and for a report opened by an earlier call.
        return (isRxTest) ? RxInitExcel_status : TxInitExcel_status;
    }


    /// <summary>
    /// Closes and deletes the copied workbook for the chosen direction, and returns true whenever
    /// it completes. The copy filename must already be set by initExcel; a null name makes the
    /// FileInfo constructor throw ArgumentNullException.
    /// </summary>
    bool deleteCopyExcel(bool isRx)
    {
        FileInfo fi;
        string excelFile = (isRx) ? RxCopyExcelFilename : TxCopyExcelFilename;

        fi = new FileInfo(excelFile);
        // If the copy is not on disk, nothing is closed or deleted.
        if (fi.Exists)
        {
            //
            // close the file
            //
            if (isRx)
                qSQT.repRx.closeFile();
            else
                qSQT.repTx.closeFile();

            //
            // delete the copy
            //
            File.Delete(excelFile);
        }

        return true;
    }

    //
    // SIT
    //
    void resetSIT()
    {
        // Closing the report and clearing TxInitExcel_status makes the next initExcel call copy a
        // fresh transmit template; the indicators return to disabled and Go is relabeled New Test.
        qSQT.repTx.closeFile(false);
        TxInitExcel_status = false;

        pbHighlight.Visible = false;
        pbCh1a.Visible = false;
        pbCh1b.Visible = false;

        grpSITport0.BackColor = colorDisabled;
        grpSITport1.BackColor = colorDisabled;
        grpSITport2.BackColor = colorDisabled;

        btnSITgo.Text = "New Test";
        btnSITgo.BackColor = colorBtnGood;
    }


    /// <summary>
    /// Acts only when m_SITmode is SIT_UUT; clicks in any other mode are ignored. The button is
    /// disabled while the work runs, and it is enabled again on both the Excel-failure return and
    /// the normal path.
    /// </summary>
    private void btnSITgo_Click(object sender, EventArgs e)
    {
        if (m_SITmode == SITstate.SIT_UUT)
        {
            btnSITgo.Enabled = false;
            if (m_SITAutomation)
            {
                lblSITstatus.Refresh();
                lblSITstatus.Text = "Opening new report template...";

                // The report is reopened with the m_SSIBmodeA snapshot; after resetSIT has cleared
                // the status, a new copy is made, otherwise the open report is reused.
                if (!initExcel(false, m_SSIBmodeA))
                {
                    txtStatus.Text = "Correct Excel file not found.  Automation cannot be activated.";
                    lblSITstatus.Text = "Excel error!";
                    btnExcel_map.BackColor = colorBtnBad;
                    // An Excel failure switches automation off, so later clicks skip the report
                    // step until automation is activated again.
                    m_SITAutomation = false;
                    btnSITgo.Enabled = true;
                    return;
                }
            }

            Refresh();
            // Initialize runs before SSIBmodeA and SinglePortUUT are read and before Speed and
            // Port are assigned.
            qSQT.sit.Initialize();

            if (qSQT.sit.SSIBmodeA)
            {
                // A single-port UUT locks the All Ports box and all three port boxes, and clears
                // ports 1 and 2; port 0 keeps its checked state.
                m_SSIB_SinglePort = qSQT.sit.SinglePortUUT();
                txchkAllPorts.Enabled = (m_SSIB_SinglePort) ? false : true;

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

                // With All Ports checked, the individual port boxes stay locked, matching
                // txchkAllPorts_Click.
                if (txchkAllPorts.Checked)
                {
                    // disable the port controls allPorts is selected
                    txChkPort0.Enabled = false;
                    txChkPort1.Enabled = false;
                    txChkPort2.Enabled = false;
                }
            }

            //DC-13-0757 - speed selected from dropdown reflected on GUI and Report label
            qSQT.sit.Speed = (txToneSpdS800.Checked && SSIBTestActive) ? m_lastSpeed : TxConnectionSpeed();
            
            // Port is reset to 0 here; SetStartnEndPort and testPort overwrite it later with the
            // selected port.
            qSQT.sit.Port = 0;
            qSQT.sit.RunLabel = txtRunLabel.Text;

            pnlTxResultFileName.Visible = false;
            grpTxTest.Text = "Test Setup";
            lblSITstatus.Text = "Select UUT Port test options";
            // Showing the options tab hands control to btnTxOptsNext_Click.
            tabTxOptions.Visible = true;           

            btnSITgo.Enabled = true;
        }
    }


    /// <summary>
    /// Leaves the options tab. A non-SSIB setup moves to SIT_CAL and calibration; an SSIB setup
    /// skips calibration, computes the port range and enters the test mode for the first port.
    /// </summary>
    private void btnTxOptsNext_Click(object sender, EventArgs e)
    {
        btnTxOptsNext.Enabled = false;
        tabTxOptions.Visible = false;

        pbSITsteps.Visible = true;
        btnRtryStep.Visible = true;

        if (chkTxViewXLFile.Checked)
        {
            // The workbook is shown only when the view option is checked, and Focus then returns
            // input to the form.
            qSQT.repTx.view(true);
            Focus();
        }

        #region single/Multi port speed control placeholder
        if (!SSIBModActive)
        {
            m_SITmode = SITstate.SIT_CAL;
            SetupForCalibration();
        }
        else
        {
            // The mode is saved before SetStartnEndPort changes m_SITmode to the port mode of the
            // first selected port.
            m_lastSITmode = m_SITmode;                                              // starting point - original SITmode
            SetStartnEndPort();
            SetupSitTestMode(m_SITmode);
        }
        #endregion

        btnTxOptsNext.Enabled = true;
    }


    /// <summary>
    /// Starts the test for one port by passing that port's group box and button to testPort; values
    /// other than 0, 1 and 2 match no case and do nothing.
    /// </summary>
    void StartPortTests(int beginPort)
    {
        int port = beginPort;

        //
        // disable BERT BUT select
        //
        rxSelBertBtn.Enabled = false;

        //
        // Set port Tests in SSIB Mode
        //
        if (m_SSIBmodeA)
            SSIBTestActive = true;

        // Port 2 is the last port, so it receives no next-port button.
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
        }
    }

    /// <summary>
    /// Maps a step number to a picture file in mainPath plus BETA_Resource or DS_Resource and loads
    /// it into pB. A step without a case leaves the name empty, so the load points at the folder
    /// itself and ends in the error message.
    /// </summary>
    private void LoadNewPictStep(int step, PictureBox pB)
    {
        string bmp = "";

        // The size mode is always applied to pbSITsteps, even when another PictureBox is passed as
        // pB.
        pbSITsteps.SizeMode = PictureBoxSizeMode.CenterImage;               // resets style to normal and allows a different size pict

        switch (step)
        {
            case 0:
                bmp = "PbCalStep.JPG";
                break;
            case 16:
                bmp = "SSIB_multiport.jpg";    
                break;
            case 1:
                // Steps 1, 2 and 3 share one probe picture in SSIB mode and use a picture per test
                // point otherwise.
                bmp = (m_SSIBmodeA) ? "SSIB_ConnectProbes.jpg" : "PbTp0Step.JPG";            
                break;
            case 2:
                bmp = (m_SSIBmodeA) ? "SSIB_ConnectProbes.jpg" :  "PbTp1Step.JPG";
                break;
            case 3:
                bmp = (m_SSIBmodeA) ? "SSIB_ConnectProbes.jpg" : "PbTp2Step.JPG";           // Rx Disconnect RJ45 step and pict
                break;
            case 7:
                // Step 7 tests the live SSIBModActive flag rather than the m_SSIBmodeA snapshot;
                // outside SSIB the picture depends on whether pB is named pbRcvUUTConn.
                if (SSIBModActive)
                    bmp = "SSIBTPtoDUT.jpg";
                else
                    bmp = (pB.Name == "pbRcvUUTConn") ? "PbUUTStep.JPG" : "PbTxUUTStep.JPG";;
                break;
            case 4:
                bmp = "PbTrigStep.JPG";
                break;
            case 5:
                bmp = "PbSQTStep.JPG";
                break;
            case 6:
                bmp = "PbScopeStep.JPG";
                break;
            case 8:
                bmp = (m_SSIBmodeA) ? "PbssibScopeTrig.jpg" : "PbSQTtrigStep.JPG";
                break;
            case 9:
                bmp = (m_SSIBmodeA) ? "PbssibRJ45Probe.jpg" : "PbSIAConnStep.jpg";
                break;
            case 10:
                bmp = (!m_SSIBmodeA) ? "PbTxUUTStepOut.jpg" : "SSIB_DisconnectProbes.JPG";
                break;
            case 11:
                bmp = "SE_MEAS1.jpg";       // SE Test pictures
                break;
            case 12:
                bmp = "SE_MEAS2.jpg";
                break;
            case 13:
                bmp = "SQT_cal_Reacq.jpg";  // accept and reaquire images
                break;
            case 14:
                bmp = (!m_SSIBmodeA) ? "SQT_diff_reacq.jpg" : "SSIB_diff_reacq.jpg";
                break;
            case 15:
                bmp = "SQT_SE_reacq.jpg";
                break;
        }

        if (bmp != null)
        {
            try
            {
                // The folder follows m_SSIBmodeA; for example, step 6 without SSIB mode loads
                // mainPath + BETA_Resource\PbScopeStep.JPG.
                bmp = mainPath + ((!m_SSIBmodeA) ? "BETA_Resource" : "DS_Resource") + "\\" + bmp;
                pB.Image = Image.FromFile(bmp);
            }
            catch
            {
                // Any load failure reports the full path and leaves the image that pB already
                // showed.
                MessageBox.Show("Exception in frmMain.LoadNewPictStep: " + bmp, "FENVENIA-SQT", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }

    /// <summary>
    /// With All Ports checked, the range becomes 0 to 2 on a three-port device and 0 to 1
    /// otherwise, and the port boxes are checked and locked. Unchecking unlocks them. In both cases
    /// port 2 is available when BERT is selected only on a three-port device.
    /// </summary>
    private void txchkAllPorts_Click(object sender, EventArgs e)
    {
        if (txchkAllPorts.Checked)
        {
            m_startPort = 0;
            // On a two-port device m_endPort becomes 1 even though port 2 may still be checked
            // while BERT is not selected.
            m_endPort = (m_ThreePortDevice) ? 2 : 1;                    // if RX test set for port 1 only

            txChkPort0.Checked = true;
            txChkPort1.Checked = true;
            if (rxSelBertBtn.Checked)
                txChkPort2.Checked = (m_ThreePortDevice) ? true : false;   // added check for 2port to prevent damage
            else
                txChkPort2.Checked = true;

            txChkPort0.Enabled = false;
            txChkPort1.Enabled = false;
            txChkPort2.Enabled = false;
            return;
        }

        txChkPort0.Enabled = true;
        txChkPort1.Enabled = true;
        if (rxSelBertBtn.Checked)
            txChkPort2.Enabled = (m_ThreePortDevice) ? true : false;   // added check for 2port to prevent damage
        else
            txChkPort2.Enabled = true;
    }
    #endregion // Helper Functions

    #region Event Handlers

    #region menu selections

    private void btnExcel_map_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Sends the stored scope setup to the scope; with visaDebug set, only a debug line is written.
    /// </summary>
    private void cmdStore_Click(object sender, EventArgs e)
    {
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

    /// <summary>
    /// Runs probe calibration. The speed is set and the scope setup stored first, then the port
    /// range is refreshed, then the differential or single-ended calibration runs. On success the
    /// Retry button becomes Next&gt; and Reacquire is offered.
    /// </summary>
    void btnCalib_Port()
    {
        int port = m_startPort;


        //
        // disable BERT BUT select
        //
        rxSelBertBtn.Enabled = false;

        btnExcel_map.BackColor = colorBtnGood;
        lblSITstatus.Text = "Setting up scope...";
        // Retry and Back are disabled while the scope is being set, and both are enabled again at
        // the end whatever the outcome.
        btnRtryStep.Enabled = false;                        // disabled when setting scope, Store button below for error
        btnBkStep.Enabled = false;
        btnBkStep.Visible = true;
        Refresh();
        Cursor = Cursors.WaitCursor;


        if (!visaDebug)
        {
            //DC-13-0757 - speed selected from dropdown reflected on GUI and Report label
            qSQT.sit.Speed = (txToneSpdS800.Checked && SSIBTestActive) ? m_lastSpeed : TxConnectionSpeed();

            // A failed setup store is reported, but calibration is still attempted below.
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

        // Refreshing the range before calibration makes qSQT.sit.Port hold the first selected
        // port.
        SetStartnEndPort();

        // The Diff radio button selects CalibrateDiff; otherwise CalibrateSingle runs.
        if (rdbDiffMeas.Checked ? qSQT.sit.CalibrateDiff() : qSQT.sit.CalibrateSingle())
        {
            LoadNewPictStep(13, pbSITsteps);                        // Cal Accept and Reacquire pict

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

        Cursor = Cursors.Default;
        btnRtryStep.Enabled = true;
        btnBkStep.Enabled = true;
        Refresh();
    }

    /// <summary>
    /// Sets m_startPort from the lowest checked port box and m_endPort from the highest, then
    /// copies the start into qSQT.sit.Port. For example, ports 1 and 2 checked give start 1 with
    /// mode SIT_TP1 and end 2. With no box checked, start falls to 2 and end to 0.
    /// </summary>
    private void SetStartnEndPort()
    {
        //
        // Diff Meas
        //
        if (!txchkAllPorts.Checked)
        {
            // The previous mode is saved only on this path; the All Ports path leaves
            // m_lastSITmode unchanged.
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

            if (txChkPort2.Checked)
                m_endPort = 2;
            else if (txChkPort1.Checked)
                m_endPort = 1;
            else
                m_endPort = 0;
        }
        else
        {
            // All Ports sets the range 0 to 2 on a three-port device and 0 to 1 otherwise.
            m_SITmode = SITstate.SIT_TP0;
            m_startPort = 0;
            m_endPort = (m_ThreePortDevice) ? 2 : 1;
        }



        qSQT.sit.Port = m_startPort;
    }

    /// <summary>
    /// Disables every ground and test-point button. For port -1 it hides the channel markers and
    /// asks for a retest or Finish; otherwise it enables only the calling button and lines up the
    /// channel button, markers and highlight with it, then records readyForPort.
    /// </summary>
    void makeReady(GroupBox portBox, int port, Button callingTPButton)
    {
        btnGND0.Enabled = false;
        btnGND1.Enabled = false;
        btnGND2.Enabled = false;

        btnTP0.Enabled = false;
        btnTP1.Enabled = false;
        btnTP2.Enabled = false;

        if (port == -1)         // last test port tested, choose another or Finish
        {
            btnCh1.Enabled = false;
            pbCh1a.Visible = false;
            pbCh1b.Visible = false;

            lblSITstatus.Text = "Select port to retest, or Finish";
        }
        else
        {
            callingTPButton.Enabled = true;

            // For a calling button at x = 100, btnCh1 and the highlight move to 98, pbCh1a to 108
            // and pbCh1b to 122.
            int x = callingTPButton.Location.X;
            btnCh1.Location = new Point(x - 2, btnCh1.Location.Y);
            pbCh1a.Location = new Point(x + 8, pbCh1a.Location.Y);
            pbCh1b.Location = new Point(x + 22, pbCh1b.Location.Y);
            pbHighlight.Location = new Point(x - 2, pbHighlight.Location.Y);
            pbHighlight.Visible = true;
            pbCh1a.BackColor = colorNA;
            pbCh1b.BackColor = colorNA;
            readyForPort = port;
        }
    }


    /// <summary>
    /// Acquires one port and leaves the form waiting for Calc/OK or Reacquire. The non-SSIB path
    /// starts the tone and runs a differential or single-ended test; the SSIB path runs DSTest and
    /// returns early on any result other than DS_PASS_ACQ.
    /// </summary>
    void testPort(GroupBox portBox, int port, Button callingTPButton, Button nextTPButton)
    {
        bool success = false;
        // A second single-ended measurement is recognized from the mode saved before this call,
        // not from m_SITmode.
        bool secondMeasure = m_lastSITmode == SITstate.SIT_SE_MEAS2;

        pbHighlight.Visible = false;
        pbCh1a.BackColor = colorConnected;
        pbCh1b.BackColor = colorConnected;
        portBox.BackColor = colorBtnActive;
        btnRtryStep.Enabled = false;                        // don't allow native testing only through buttons
        btnBkStep.Visible = true;
        btnBkStep.Enabled = false;
        grpTxTest.Text = "Test Control";

        // speed selected from dropdown reflected on GUI and Report label
        qSQT.sit.Speed = (txToneSpdS800.Checked && SSIBTestActive) ? m_lastSpeed : TxConnectionSpeed();  // use the last speed for a MultiPort test.

        // Port, test position and test standard are pushed to qSQT.sit before the acquisition so
        // the run and its report use them.
        qSQT.sit.Port = port;
        qSQT.sit.TestPosition = rdbRxPos.Checked;               // added for test Position control
        qSQT.sit.TestStandard = rdbStdMIL.Checked;              // separate Test Spec into MIL or DOCSIS

        //
        // ReportLabels - made these specific for Multiport / Single ended mode labeling
        //
        if (!m_SSIBmodeA)
        {
            // Outside SSIB mode the status label names SE-1 or SE-2 when the saved mode is a
            // single-ended measurement, and DIFF otherwise.
            if((m_lastSITmode == SITstate.SIT_SE_MEAS0) || (m_lastSITmode == SITstate.SIT_SE_MEAS2))
            {
                lblSITstatus.Text = (secondMeasure) ? string.Format("SE-2: Testing Port {0}...", port) :
                                                   string.Format("SE-1: Testing Port {0}...", port);
            }
            else
                lblSITstatus.Text = string.Format("DIFF: Testing Port {0}...", port);
        }
        else
            lblSITstatus.Text = string.Format("Testing Port {0} @ {1}...", port, qSQT.sit.CurrentSpeedLabel);

        Cursor = Cursors.WaitCursor;
        Refresh();

        if (!m_SSIBmodeA)
        {
            //
            // Start Test - in the middle of the first connection, where we need to setup for the second
            //
            qSQT.sit.SetToneRegisters(cfgData.TonesBeforeSpeed(0), cfgData.TonesSpeedNoAck(0), cfgData.TonesSpeedAck(0), cfgData.TriggerOffset(0), cfgData.TriggerDelay(0));  


            qSQT.sit.StartTone();


            // single ended setup to input and test two ports as a single port port
            success = (sitDEPortTestDone && ckSigEndMeas.Checked) ? qSQT.sit.SingleEndTest(lblSITstatus, secondMeasure) : qSQT.sit.DiffTest(lblSITstatus);
        }
        else
        {
            int testResult = 0;

            //
            // Start Test - in the middle of the first connection, where we need to setup for the second
            //
            SSIBTestInProcess = true;
            // SSIBTestInProcess is true only while DSTest runs.
            testResult = qSQT.sit.DSTest(lblSITstatus, m_SSIB_SinglePort);                                  // saved jumper position test - single or multi port
            SSIBTestInProcess = false;


            // Any result other than DS_PASS_ACQ shows a message chosen by result: DS_FAIL_TOPO
            // gives MsgResponderInitFail, DS_FAIL_ACQ gives MsgAcquisitionFail, and anything else
            // gives MsgDsSheetFail.
            if (testResult != (int) qSQT.sit.DS_PASS_ACQ)
            {
                MessageBox.Show( (testResult == (int) qSQT.sit.DS_FAIL_TOPO ) ? rcMgr.GetString("MsgResponderInitFail") :
                    (testResult == (int) qSQT.sit.DS_FAIL_ACQ) ?
                     rcMgr.GetString("MsgAcquisitionFail") : rcMgr.GetString("MsgDsSheetFail") );

                if (testResult == (int) qSQT.sit.DS_FAIL_ACQ)    
                    lblSITstatus.Text = "Capture error, Next to retry";
                else
                    lblSITstatus.Text = (testResult == (int) qSQT.sit.DS_FAIL_TOPO) ? "Topo error, Next to retry" : "Excel error" ;


                // The current mode goes back to the test-point mode saved in m_lastSITmode; any
                // other saved mode leaves m_SITmode as it is.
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
                m_lastSITmode = m_SITmode;


                // setup for reaquire with the new mode
                btnReAcquire.Enabled = true;
                btnRtryStep.Enabled = false;                        // back to original state, use next and backstep buttons to 
                                                                    // adv after move

                btnBkStep.Enabled = true;

                Cursor = Cursors.Default;

                // The early return skips the end of the method, so Retry stays disabled and Back
                // and Reacquire are the only way forward.
                return;
            }

            success = true;
        }




        // On success the picture, prompt and Retry label depend on whether a single-ended run is
        // in process and on TestTrigger. The port box turns to colorBtnDone only when the
        // measurement sequence for that port is complete.
        if (success)
        {
            //
            // for multi port changes
            if (!sitSEinProcess)
            {
                LoadNewPictStep(14, pbSITsteps);                        // tp0Step - Diff Accept and Reacquire pict

                // On the first single-ended acquisition only Next or Reacquire is offered, and the
                // port is not yet marked done.
                if (ckSigEndMeas.Checked && !sitSEPortTestDone)         // single ended mode
                    lblSITstatus.Text = string.Format("Verify: Port {0} acquisition. Next or Reacquire?", port);
                else
                {
                    lblSITstatus.Text = (!qSQT.sit.TestTrigger) ? string.Format("Verify: Port {0} {1} data    Calc. results or Reacquire?", port, qSQT.sit.CurrentSpeedLabel) :
                        string.Format("Verify: Port {0} acquisition. Or Reacquire?", port);
                    sitSEPortTestDone = true;                                                                 // prevent single end from multi port test starting
                    // With TestTrigger false the Retry button becomes Calc; with it true the
                    // button reads OK.
                    btnRtryStep.Text = (!qSQT.sit.TestTrigger) ? "Calc" : "OK";
                    portBox.BackColor = colorBtnDone;
                }
            }
            else
            {
                LoadNewPictStep(15, pbSITsteps);
                if (!m_SSIBmodeA)
                {
                    // In a single-ended run, mode SIT_SE_MEAS2 prompts for SE-1 and leaves the
                    // port unfinished; any other mode is treated as SE-2 and completes the port.
                    switch (m_SITmode)
                    {
                        case SITstate.SIT_SE_MEAS2:
                            lblSITstatus.Text = string.Format("Verify SE-1: Port {0} acquisition. Next or Reacquire?", port);
                            break;
                        default:
                            lblSITstatus.Text = string.Format("Verify SE-2: Port {0} acquisition. Calc. or Reacquire?", port);
                            sitSEPortTestDone = true;                                                // allow skip of already tested 1st meas
                            btnRtryStep.Text = (!qSQT.sit.TestTrigger) ? "Calc" : "OK";
                            portBox.BackColor = colorBtnDone;
                            break;
                    }

                }
                else
                {
                    lblSITstatus.Text = (!qSQT.sit.TestTrigger) ? string.Format("Verify: Port {0} acquisition. Calc. or Reacquire?", port) :
                        string.Format("Verify: Port {0} acquisition. Or Reacquire?", port);
                    btnRtryStep.Text = (!qSQT.sit.TestTrigger) ? "Calc" : "OK";
                    portBox.BackColor = colorBtnDone;
                }
            }


            btnCh1.Enabled = false;                                     // previously hidden buttons at RH of GUI disabled
            btnBkStep.Visible = false;

            btnReAcquire.Visible = true;
            btnReAcquire.Enabled = true;
            callingTPButton.Enabled = false;
            pbCh1a.BackColor = colorNA;
            pbCh1b.BackColor = colorNA;

            // lastPortTested and sitDEPortTestDone change only on success; sitDEPortTestDone then
            // lets the next call choose SingleEndTest when the single-ended box is checked.
            lastPortTested = port;
            sitDEPortTestDone = true;                          // revert to original default state for single ended - set after diff test for multi port
        }

        Cursor = Cursors.Default;
        // Reached after success and after a failed non-SSIB test, so Retry and Back work again in
        // both cases.
        btnRtryStep.Enabled = true;                                 // reenable buttons for use if test fails, okay at end of test
        btnBkStep.Enabled = true;
    }

    /// <summary>
    /// Runs qSQT.sit.Calculate for the current mode and returns its result. On success it reports
    /// completion; on failure it shows an error and brings up the workbook if it was not already
    /// shown.
    /// </summary>
    private bool doCalc()
    {
        lblSITstatus.Text = string.Format("Calculating {0} results...", qSQT.sit.CurrentSpeedLabel);
        Cursor = Cursors.WaitCursor;
        Refresh();
        Application.DoEvents();
        bool success = qSQT.sit.Calculate(m_SSIBmodeA);
        string strResult;
        if (success)
            strResult = "TRUE";
        else
            strResult = "FALSE";

        Debug.WriteLine(string.Format("Calculate returns " + strResult));

        if (success)
        {
            // added to overcome Excel calc contention in calc - ?? 500 was the max allowd on XP 
            if (visaDebug)
                System.Threading.Thread.Sleep(500);

            lblSITstatus.Text = "Calculation complete.";
            Cursor = Cursors.Default;
            return true;
        }

        Cursor = Cursors.Default;

        MessageBox.Show("Error calculating results, verify scope setup", "FENVENIA-SIT", MessageBoxButtons.OK, MessageBoxIcon.Error);

        // The workbook is shown here only if the view option is unchecked; when it is checked,
        // btnTxOptsNext_Click already displayed it.
        if (!chkTxViewXLFile.Checked)
        {
            qSQT.repTx.view(true);
            qSQT.repTx.showXlWbk();
        }

        return false;
    }

    #endregion

    #region Automation tab events

    private void chkSITport0_CheckedChanged(object sender, EventArgs e)
    {
        chkSITportN_CheckedChanged(chkSITport0, grpSITport0);
    }

    private void chkSITport1_CheckedChanged(object sender, EventArgs e)
    {
        chkSITportN_CheckedChanged(chkSITport1, grpSITport1);
    }

    private void chkSITport2_CheckedChanged(object sender, EventArgs e)
    {
        chkSITportN_CheckedChanged(chkSITport2, grpSITport2);
    }

    /// <summary>
    /// Shared by the three port check boxes: a checked box paints its group colorBtnGood, an
    /// unchecked one colorDisabled.
    /// </summary>
    private void chkSITportN_CheckedChanged(CheckBox n, GroupBox g)
    {
        g.BackColor = (n.Checked) ? colorBtnGood : colorDisabled;
    }

    private void grpSITLocal_ColorCheck(object sender, EventArgs e)
    {
        // The local group is painted good on every call, whatever the sender.
        grpSITlocal.BackColor = colorGroupGood;
        grpSITlocal.Refresh();
    }

    private void grpSITSQT_ColorCheck(object sender, EventArgs e)
    {
        // Go is enabled only when the FPGA button shows colorBtnGood and automation is active; the
        // other branch paints the group bad but leaves Go as it was.
        if (btnSITfpga.BackColor == colorBtnGood && m_SITAutomation)
        {
            grpSITSQT.BackColor = colorGroupGood;
            btnSITgo.Enabled = true;
            btnSITgo.BackColor = colorBtnGood;
        }
        else
            grpSITSQT.BackColor = colorGroupBad;

        grpSITSQT.Refresh();
    }


    private void button7_Click(object sender, EventArgs e)
    {
        // Requests connection 2 through ChangeConnection.
        ChangeConnection(2);
    }
    #endregion
    #endregion // Event Handlers
}
}
