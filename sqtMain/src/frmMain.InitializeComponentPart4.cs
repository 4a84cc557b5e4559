/*
 * Sets layout, default values and event handlers for the Tx test controls, then finishes
 * initialization and resumes layout for every container.
 */
using System;
using System.Windows.Forms;
using lantaVel;  // required to access sqt parameter module

namespace sqtMain
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        private void InitializeComponentPart4()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.btnTP2.UseVisualStyleBackColor = false;
            //
            // btnGND2
            //
            this.btnGND2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(178)))));
            this.btnGND2.Enabled = false;
            this.btnGND2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGND2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.btnGND2.Location = new System.Drawing.Point(381, 123);
            this.btnGND2.Name = "btnGND2";
            this.btnGND2.Size = new System.Drawing.Size(37, 35);
            this.btnGND2.TabIndex = 53;
            this.btnGND2.Text = "GND";
            this.btnGND2.UseVisualStyleBackColor = false;
            //
            // btnTP1
            //
            this.btnTP1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(178)))));
            this.btnTP1.Enabled = false;
            this.btnTP1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTP1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.btnTP1.Location = new System.Drawing.Point(253, 123);
            this.btnTP1.Name = "btnTP1";
            this.btnTP1.Size = new System.Drawing.Size(37, 35);
            this.btnTP1.TabIndex = 52;
            this.btnTP1.Text = "+  – TP";
            this.btnTP1.UseVisualStyleBackColor = false;
            //
            // btnGND1
            //
            this.btnGND1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(178)))));
            this.btnGND1.Enabled = false;
            this.btnGND1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGND1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.btnGND1.Location = new System.Drawing.Point(293, 123);
            this.btnGND1.Name = "btnGND1";
            this.btnGND1.Size = new System.Drawing.Size(37, 35);
            this.btnGND1.TabIndex = 53;
            this.btnGND1.Text = "GND";
            this.btnGND1.UseVisualStyleBackColor = false;



            //
            // btnExcel_map
            //
            this.btnExcel_map.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
            this.btnExcel_map.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExcel_map.ForeColor = System.Drawing.Color.Black;
            this.btnExcel_map.Location = new System.Drawing.Point(24, 185);
            this.btnExcel_map.Name = "btnExcel_map";
            this.btnExcel_map.Size = new System.Drawing.Size(48, 24);
            this.btnExcel_map.TabIndex = 13;
            this.btnExcel_map.Text = "Excel";
            this.btnExcel_map.UseVisualStyleBackColor = false;
            this.btnExcel_map.BackColorChanged += new System.EventHandler(this.grpSITLocal_ColorCheck);
            this.btnExcel_map.Click += new System.EventHandler(this.btnExcel_map_Click);

            //
            // grpTxTest
            //
            this.grpTxTest.Controls.Add(this.btnSelScope);
            this.grpTxTest.Controls.Add(this.tabTxOptions);
            this.grpTxTest.Controls.Add(this.labelMultiPt);
            this.grpTxTest.Controls.Add(this.groupBox1);
            this.grpTxTest.Controls.Add(this.btnRtryStep);
            this.grpTxTest.Controls.Add(this.btnReAcquire);
            this.grpTxTest.Controls.Add(this.btnBkStep);
            this.grpTxTest.Controls.Add(this.btnTestEnd);
            this.grpTxTest.Controls.Add(this.pbSITsteps);
            this.grpTxTest.Controls.Add(this.pnlTxResultFileName);
            this.grpTxTest.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.grpTxTest.Location = new System.Drawing.Point(456, 16);
            this.grpTxTest.Name = "grpTxTest";
            this.grpTxTest.Size = new System.Drawing.Size(376, 448);
            this.grpTxTest.TabIndex = 34;
            this.grpTxTest.TabStop = false;
            this.grpTxTest.Text = "Test Control";
            //
            // pnlTxResultFileName
            //
            this.pnlTxResultFileName.Controls.Add(this.grpTxPath);
            this.pnlTxResultFileName.Controls.Add(this.btnSITgo);
            this.pnlTxResultFileName.Controls.Add(this.grpSITFilename);
            this.pnlTxResultFileName.Location = new System.Drawing.Point(8, 88);
            this.pnlTxResultFileName.Name = "pnlTxResultFileName";
            this.pnlTxResultFileName.Size = new System.Drawing.Size(360, 320);
            this.pnlTxResultFileName.TabIndex = 56;
            //
            // grpSITFilename
            //
            this.grpSITFilename.Controls.Add(this.label19);
            this.grpSITFilename.Controls.Add(this.chkAppendTxTimestamp);
            this.grpSITFilename.Controls.Add(this.txtRunLabel);
            this.grpSITFilename.Enabled = false;
            this.grpSITFilename.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.grpSITFilename.Location = new System.Drawing.Point(12, 8);
            this.grpSITFilename.Name = "grpSITFilename";
            this.grpSITFilename.Size = new System.Drawing.Size(328, 96);
            this.grpSITFilename.TabIndex = 0;
            this.grpSITFilename.TabStop = false;
            this.grpSITFilename.Text = "Result File";
            this.cfgTonetoolTip.SetToolTip(this.grpSITFilename, "UUT test result file name");
            //
            // txtRunLabel
            //
            this.txtRunLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRunLabel.Location = new System.Drawing.Point(56, MAX_TONE_CNT);
            this.txtRunLabel.Name = "txtRunLabel";
            this.txtRunLabel.Size = new System.Drawing.Size(256, 22);
            this.txtRunLabel.TabIndex = 34;
            this.txtRunLabel.Text = "UUT123";
            this.txtRunLabel.TextChanged += new System.EventHandler(this.txtRunLabel_TextChanged);
            //
            // chkAppendTxTimestamp
            //
            this.chkAppendTxTimestamp.Checked = true;
            this.chkAppendTxTimestamp.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAppendTxTimestamp.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.chkAppendTxTimestamp.Location = new System.Drawing.Point(16, 64);
            this.chkAppendTxTimestamp.Name = "chkAppendTxTimestamp";
            this.chkAppendTxTimestamp.Size = new System.Drawing.Size(144, 24);
            this.chkAppendTxTimestamp.TabIndex = 41;
            this.chkAppendTxTimestamp.Text = "Append timestamp";
            this.cfgTonetoolTip.SetToolTip(this.chkAppendTxTimestamp, "Check to append a time stamp to Tx test result XCEL file");
            //
            // label19
            //
            this.label19.Location = new System.Drawing.Point(8, MAX_TONE_CNT);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(48, 17);
            this.label19.TabIndex = 35;
            this.label19.Text = "Name:";
            //
            // btnSITgo
            //
            this.btnSITgo.Enabled = false;
            this.btnSITgo.Location = new System.Drawing.Point(296, 280);
            this.btnSITgo.Name = "btnSITgo";
            this.btnSITgo.Size = new System.Drawing.Size(48, 23);
            this.btnSITgo.TabIndex = 1;
            this.btnSITgo.Text = "Next>";
            this.btnSITgo.Click += new System.EventHandler(this.btnSITgo_Click);
            //
            // grpTxPath
            //
            this.grpTxPath.Controls.Add(this.btnNewTxPath);
            this.grpTxPath.Controls.Add(this.tbTxPath);
            this.grpTxPath.Enabled = false;
            this.grpTxPath.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.grpTxPath.Location = new System.Drawing.Point(12, 108);
            this.grpTxPath.Name = "grpTxPath";
            this.grpTxPath.Size = new System.Drawing.Size(328, 103);
            this.grpTxPath.TabIndex = 2;
            this.grpTxPath.TabStop = false;
            this.grpTxPath.Text = "Result Path";
            this.cfgTonetoolTip.SetToolTip(this.grpTxPath, "Default SIB Test Results file path. Click New to change or type in new path.");
            //
            // tbTxPath
            //
            this.tbTxPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbTxPath.Location = new System.Drawing.Point(16, 63);
            this.tbTxPath.Name = "tbTxPath";
            this.tbTxPath.Size = new System.Drawing.Size(296, 22);
            this.tbTxPath.TabIndex = 34;
            this.tbTxPath.Text = "C:\\Program Files\\Example Labs\\ELSAVEX\\Results";
            //
            // btnNewTxPath
            //
            this.btnNewTxPath.Location = new System.Drawing.Point(16, 25);
            this.btnNewTxPath.Name = "btnNewTxPath";
            this.btnNewTxPath.Size = new System.Drawing.Size(50, 27);
            this.btnNewTxPath.TabIndex = 35;
            this.btnNewTxPath.Text = "New";
            this.btnNewTxPath.UseVisualStyleBackColor = true;
            this.btnNewTxPath.Click += new System.EventHandler(this.btnNewTxPath_Click);
            //
            // pbSITsteps
            //
            this.pbSITsteps.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pbSITsteps.Location = new System.Drawing.Point(12, 114);
            this.pbSITsteps.Name = "pbSITsteps";
            this.pbSITsteps.Size = new System.Drawing.Size(350, POLL_DELAY);
            this.pbSITsteps.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbSITsteps.TabIndex = 57;
            this.pbSITsteps.TabStop = false;
            this.pbSITsteps.Visible = false;
            //
            // btnTestEnd
            //
            this.btnTestEnd.Location = new System.Drawing.Point(152, 368);
            this.btnTestEnd.Name = "btnTestEnd";
            this.btnTestEnd.Size = new System.Drawing.Size(72, 24);
            this.btnTestEnd.TabIndex = 55;
            this.btnTestEnd.Text = "End Test";
            this.btnTestEnd.Visible = false;
            this.btnTestEnd.Click += new System.EventHandler(this.btnTestEnd_Click);
            //
            // btnBkStep
            //
            this.btnBkStep.Location = new System.Drawing.Point(24, 368);
            this.btnBkStep.Name = "btnBkStep";
            this.btnBkStep.Size = new System.Drawing.Size(56, 24);
            this.btnBkStep.TabIndex = 42;
            this.btnBkStep.Text = "<Back";
            this.btnBkStep.Visible = false;
            this.btnBkStep.Click += new System.EventHandler(this.btnBkStep_Click);
            //
            // btnReAcquire
            //
            this.btnReAcquire.Location = new System.Drawing.Point(MAX_OUT_DELTA, 368);
            this.btnReAcquire.Name = "btnReAcquire";
            this.btnReAcquire.Size = new System.Drawing.Size(88, 24);
            this.btnReAcquire.TabIndex = 59;
            this.btnReAcquire.Text = "<Reacquire";
            this.btnReAcquire.Visible = false;
            this.btnReAcquire.Click += new System.EventHandler(this.btnReAcquire_Click);
            //
            // btnRtryStep
            //
            this.btnRtryStep.Location = new System.Drawing.Point(304, 368);
            this.btnRtryStep.Name = "btnRtryStep";
            this.btnRtryStep.Size = new System.Drawing.Size(48, 24);
            this.btnRtryStep.TabIndex = 41;
            this.btnRtryStep.Text = "Next>";
            this.btnRtryStep.Visible = false;
            this.btnRtryStep.Click += new System.EventHandler(this.btnRtryStep_Click);
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.lblSITstatus);
            this.groupBox1.Location = new System.Drawing.Point(8, 16);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(360, 72);
            this.groupBox1.TabIndex = 58;
            this.groupBox1.TabStop = false;
            //
            // lblSITstatus
            //
            this.lblSITstatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblSITstatus.Font = new System.Drawing.Font("Arial Black", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.lblSITstatus.Location = new System.Drawing.Point(4, 8);
            this.lblSITstatus.Name = "lblSITstatus";
            this.lblSITstatus.Size = new System.Drawing.Size(352, 56);
            this.lblSITstatus.TabIndex = 34;
            this.lblSITstatus.Text = "Verifying DSO resource...";
            this.lblSITstatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // labelMultiPt
            //
            this.labelMultiPt.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.labelMultiPt.Location = new System.Drawing.Point(16, 288);
            this.labelMultiPt.Name = "labelMultiPt";
            this.labelMultiPt.Size = new System.Drawing.Size(344, 64);
            this.labelMultiPt.TabIndex = 60;
            this.labelMultiPt.Visible = false;
            //
            // tabTxOptions
            //
            this.tabTxOptions.Controls.Add(this.tbTxOptions);
            this.tabTxOptions.Controls.Add(this.ttbTxAdvanced);
            this.tabTxOptions.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.tabTxOptions.Location = new System.Drawing.Point(8, 88);
            this.tabTxOptions.Name = "tabTxOptions";
            this.tabTxOptions.SelectedIndex = 0;
            this.tabTxOptions.Size = new System.Drawing.Size(360, 320);
            this.tabTxOptions.TabIndex = 55;
            this.cfgTonetoolTip.SetToolTip(this.tabTxOptions, "Tx test port, Negotiated Speed, and\r\nSpeed Tone settings");
            this.tabTxOptions.Visible = false;
            //
            // ttbTxAdvanced
            //
            this.ttbTxAdvanced.Controls.Add(this.btnSSIBtstTrg);
            this.ttbTxAdvanced.Controls.Add(this.grpToneConfig);
            this.ttbTxAdvanced.Controls.Add(this.chkTxViewXLFile);
            this.ttbTxAdvanced.Location = new System.Drawing.Point(4, 25);
            this.ttbTxAdvanced.Name = "ttbTxAdvanced";
            this.ttbTxAdvanced.Size = new System.Drawing.Size(352, 291);
            this.ttbTxAdvanced.TabIndex = 1;
            this.ttbTxAdvanced.Text = "Advanced";
            this.cfgTonetoolTip.SetToolTip(this.ttbTxAdvanced, "Tx Toning and result file view configuration settings");
            this.ttbTxAdvanced.Visible = false;
            //
            // chkTxViewXLFile
            //
            this.chkTxViewXLFile.Checked = true;
            this.chkTxViewXLFile.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTxViewXLFile.Location = new System.Drawing.Point(16, 13);
            this.chkTxViewXLFile.Name = "chkTxViewXLFile";
            this.chkTxViewXLFile.Size = new System.Drawing.Size(125, 24);
            this.chkTxViewXLFile.TabIndex = 52;
            this.chkTxViewXLFile.Text = "Show Excel file";
            this.cfgTonetoolTip.SetToolTip(this.chkTxViewXLFile, "Make visible the Excel Tx test\r\nresults file while test is in progress");
            //
            // grpToneConfig
            //
            this.grpToneConfig.Controls.Add(this.btnTestTone);
            this.grpToneConfig.Controls.Add(this.scopeTrgDelay);
            this.grpToneConfig.Controls.Add(this.groupBox14);
            this.grpToneConfig.Location = new System.Drawing.Point(9, 51);
            this.grpToneConfig.Name = "grpToneConfig";
            this.grpToneConfig.Size = new System.Drawing.Size(334, 228);
            this.grpToneConfig.TabIndex = 53;
            this.grpToneConfig.TabStop = false;
            this.grpToneConfig.Text = "Tx Toning Configuration";
            this.cfgTonetoolTip.SetToolTip(this.grpToneConfig, resources.GetString("grpToneConfig.ToolTip"));
            //
            // groupBox14
            //
            this.groupBox14.Controls.Add(this.label15);
            this.groupBox14.Controls.Add(this.spdWAckUpDwn);
            this.groupBox14.Controls.Add(this.label6);
            this.groupBox14.Controls.Add(this.spdNoAckUpDwn);
            this.groupBox14.Controls.Add(this.label3);
            this.groupBox14.Controls.Add(this.bSpdUpDwn);
            this.groupBox14.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.groupBox14.Location = new System.Drawing.Point(9, 26);
            this.groupBox14.Name = "groupBox14";
            this.groupBox14.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.groupBox14.Size = new System.Drawing.Size(193, 145);
            this.groupBox14.TabIndex = 8;
            this.groupBox14.TabStop = false;
            this.groupBox14.Text = "Speed Intervals";
            this.cfgTonetoolTip.SetToolTip(this.groupBox14, resources.GetString("groupBox14.ToolTip"));
            //
            // bSpdUpDwn
            //
            this.bSpdUpDwn.BackColor = System.Drawing.SystemColors.Window;
            this.bSpdUpDwn.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.bSpdUpDwn.Location = new System.Drawing.Point(6, 26);
            this.bSpdUpDwn.Maximum = new decimal(new int[] {
																MAX_TONE_CNT,
																0,
																0,
																0});
            this.bSpdUpDwn.Name = "bSpdUpDwn";
            this.bSpdUpDwn.ReadOnly = true;
            this.bSpdUpDwn.Size = new System.Drawing.Size(47, 22);
            this.bSpdUpDwn.TabIndex = 0;
            this.bSpdUpDwn.Value = new decimal(new int[] {
															  10,
															  0,
															  0,
															  0});
            this.bSpdUpDwn.ValueChanged += new System.EventHandler(this.bSpdUpDwn_Changed);
            //
            // label3
            //
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.label3.Location = new System.Drawing.Point(58, 30);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(131, 16);
            this.label3.TabIndex = 1;
            this.label3.Text = "Before Spd Indication";
            //
            // spdNoAckUpDwn
            //
            this.spdNoAckUpDwn.BackColor = System.Drawing.SystemColors.Window;
            this.spdNoAckUpDwn.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.spdNoAckUpDwn.Location = new System.Drawing.Point(6, 67);
            this.spdNoAckUpDwn.Maximum = new decimal(new int[] {
																   MAX_TONE_CNT,
																   0,
																   0,
																   0});
            this.spdNoAckUpDwn.Name = "spdNoAckUpDwn";
            this.spdNoAckUpDwn.ReadOnly = true;
            this.spdNoAckUpDwn.Size = new System.Drawing.Size(47, 22);
            this.spdNoAckUpDwn.TabIndex = 2;
            this.spdNoAckUpDwn.Value = new decimal(new int[] {
																  2,
																  0,
																  0,
																  0});
            this.spdNoAckUpDwn.ValueChanged += new System.EventHandler(this.spdNoAckUpDwn_Changed);
            //
            // label6
            //
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.label6.Location = new System.Drawing.Point(58, 73);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(116, 16);
            this.label6.TabIndex = 3;
            this.label6.Text = "Speed Before ACK";
            //
            // spdWAckUpDwn
            //
            this.spdWAckUpDwn.BackColor = System.Drawing.SystemColors.Window;
            this.spdWAckUpDwn.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.spdWAckUpDwn.Location = new System.Drawing.Point(7, 110);
            this.spdWAckUpDwn.Maximum = new decimal(new int[] {
																  MAX_TONE_CNT,
																  0,
																  0,
																  0});
            this.spdWAckUpDwn.Name = "spdWAckUpDwn";
            this.spdWAckUpDwn.ReadOnly = true;
            this.spdWAckUpDwn.Size = new System.Drawing.Size(46, 22);
            this.spdWAckUpDwn.TabIndex = 4;
            this.spdWAckUpDwn.Value = new decimal(new int[] {
																 1,
																 0,
																 0,
																 0});
            this.spdWAckUpDwn.ValueChanged += new System.EventHandler(this.spdWAckUpDwn_Changed);
            //
            // label15
            //
            this.label15.AutoSize = true;
            this.label15.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.label15.Location = new System.Drawing.Point(58, 112);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(106, 16);
            this.label15.TabIndex = 5;
            this.label15.Text = "Speed With ACK";
            //
            // scopeTrgDelay
            //
            this.scopeTrgDelay.Controls.Add(this.label20);
            this.scopeTrgDelay.Controls.Add(this.trgDelayUpDwn);
            this.scopeTrgDelay.Controls.Add(this.label16);
            this.scopeTrgDelay.Controls.Add(this.toneRegOffUpDwn);
            this.scopeTrgDelay.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.scopeTrgDelay.Location = new System.Drawing.Point(208, 26);
            this.scopeTrgDelay.Name = "scopeTrgDelay";
            this.scopeTrgDelay.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.scopeTrgDelay.Size = new System.Drawing.Size(117, 145);
            this.scopeTrgDelay.TabIndex = 9;
            this.scopeTrgDelay.TabStop = false;
            this.scopeTrgDelay.Text = "Scope Trigger";
            this.cfgTonetoolTip.SetToolTip(this.scopeTrgDelay, resources.GetString("scopeTrgDelay.ToolTip"));
            //
            // toneRegOffUpDwn
            //
            this.toneRegOffUpDwn.BackColor = System.Drawing.SystemColors.Window;
            this.toneRegOffUpDwn.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.toneRegOffUpDwn.Location = new System.Drawing.Point(11, 54);
            this.toneRegOffUpDwn.Maximum = new decimal(new int[] {
																	  MAX_TONE_CNT,
																	  0,
																	  0,
																	  0});
            this.toneRegOffUpDwn.Name = "toneRegOffUpDwn";
            this.toneRegOffUpDwn.ReadOnly = true;
            this.toneRegOffUpDwn.Size = new System.Drawing.Size(45, 22);
            this.toneRegOffUpDwn.TabIndex = 6;
            this.toneRegOffUpDwn.ValueChanged += new System.EventHandler(this.toneRegOffset_Change);
            //
            // label16
            //
            this.label16.AutoSize = true;
            this.label16.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.label16.Location = new System.Drawing.Point(8, 30);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(82, 16);
            this.label16.TabIndex = 7;
            this.label16.Text = "Reg Position";
            //
            // trgDelayUpDwn
            //
            this.trgDelayUpDwn.BackColor = System.Drawing.SystemColors.Window;
            this.trgDelayUpDwn.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.trgDelayUpDwn.Increment = new decimal(new int[] {
																	  TRG_DELAY_INC,
																	  0,
																	  0,
																	  0});
            this.trgDelayUpDwn.Location = new System.Drawing.Point(11, 112);
            this.trgDelayUpDwn.Maximum = new decimal(new int[] {
																   42668,
																   0,
																   0,
																   0});
            this.trgDelayUpDwn.Name = "trgDelayUpDwn";
            this.trgDelayUpDwn.ReadOnly = true;
            this.trgDelayUpDwn.Size = new System.Drawing.Size(70, 22);
            this.trgDelayUpDwn.TabIndex = 8;
            this.trgDelayUpDwn.Value = new decimal(new int[] {
																 21344,
																 0,
																 0,
																 0});
            this.trgDelayUpDwn.ValueChanged += new System.EventHandler(this.trigDelay_Changed);
            //
            // label20
            //
            this.label20.AutoSize = true;
            this.label20.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.label20.Location = new System.Drawing.Point(7, 89);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(69, 16);
            this.label20.TabIndex = 9;
            this.label20.Text = "Delay (uS)";
            //
            // btnTestTone
            //
            this.btnTestTone.Location = new System.Drawing.Point(130, 188);
            this.btnTestTone.Name = "btnTestTone";
            this.btnTestTone.Size = new System.Drawing.Size(75, 24);
            this.btnTestTone.TabIndex = 10;
            this.btnTestTone.Text = "Test Tone";
            this.btnTestTone.UseVisualStyleBackColor = true;
            this.btnTestTone.Click += new System.EventHandler(this.btnTestTone_Click);
            //
            // btnSSIBtstTrg
            //
            this.btnSSIBtstTrg.Location = new System.Drawing.Point(143, 238);
            this.btnSSIBtstTrg.Name = "btnSSIBtstTrg";
            this.btnSSIBtstTrg.Size = new System.Drawing.Size(68, 30);
            this.btnSSIBtstTrg.TabIndex = 54;
            this.btnSSIBtstTrg.Text = "Test Trig";
            this.btnSSIBtstTrg.UseVisualStyleBackColor = true;
            this.btnSSIBtstTrg.Visible = false;
            this.btnSSIBtstTrg.Click += new System.EventHandler(this.btnSSIBtstTrg_Click);
            //
            // tbTxOptions
            //
            this.tbTxOptions.Controls.Add(this.grpMeasType);
            this.tbTxOptions.Controls.Add(this.grpTestPos);
            this.tbTxOptions.Controls.Add(this.grpTestStd);
            this.tbTxOptions.Controls.Add(this.grpSpeedOpts);
            this.tbTxOptions.Controls.Add(this.groupBox2);
            this.tbTxOptions.Controls.Add(this.btnTxOptsNext);
            this.tbTxOptions.Controls.Add(this.btnTxOptsBack);
            this.tbTxOptions.Location = new System.Drawing.Point(4, 25);
            this.tbTxOptions.Name = "tbTxOptions";
            this.tbTxOptions.Size = new System.Drawing.Size(352, 291);
            this.tbTxOptions.TabIndex = 0;
            this.tbTxOptions.Text = "Options";
            //
            // btnTxOptsBack
            //
            this.btnTxOptsBack.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.btnTxOptsBack.Location = new System.Drawing.Point(8, 256);
            this.btnTxOptsBack.Name = "btnTxOptsBack";
            this.btnTxOptsBack.Size = new System.Drawing.Size(56, 23);
            this.btnTxOptsBack.TabIndex = 54;
            this.btnTxOptsBack.Text = "<Back";
            this.btnTxOptsBack.Click += new System.EventHandler(this.btnTxOptsBack_Click);
            //
            // btnTxOptsNext
            //
            this.btnTxOptsNext.Location = new System.Drawing.Point(288, 256);
            this.btnTxOptsNext.Name = "btnTxOptsNext";
            this.btnTxOptsNext.Size = new System.Drawing.Size(56, 23);
            this.btnTxOptsNext.TabIndex = 1;
            this.btnTxOptsNext.Text = "Next>";
            this.btnTxOptsNext.Click += new System.EventHandler(this.btnTxOptsNext_Click);
            //
            // groupBox2
            //
            this.groupBox2.Controls.Add(this.txChkPort2);
            this.groupBox2.Controls.Add(this.txChkPort1);
            this.groupBox2.Controls.Add(this.txchkAllPorts);
            this.groupBox2.Controls.Add(this.txChkPort0);
            this.groupBox2.Location = new System.Drawing.Point(11, 11);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(171, 96);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Ports";
            //
            // txChkPort0
            //
            this.txChkPort0.Checked = true;
            this.txChkPort0.CheckState = System.Windows.Forms.CheckState.Checked;
            this.txChkPort0.Enabled = false;
            this.txChkPort0.Location = new System.Drawing.Point(11, 16);
            this.txChkPort0.Name = "txChkPort0";
            this.txChkPort0.Size = new System.Drawing.Size(80, 24);
            this.txChkPort0.TabIndex = 0;
            this.txChkPort0.Text = "Port 0";
            //
            // txchkAllPorts
            //
            this.txchkAllPorts.Checked = true;
            this.txchkAllPorts.CheckState = System.Windows.Forms.CheckState.Checked;
            this.txchkAllPorts.Location = new System.Drawing.Point(112, 16);
            this.txchkAllPorts.Name = "txchkAllPorts";
            this.txchkAllPorts.Size = new System.Drawing.Size(43, 24);
            this.txchkAllPorts.TabIndex = 3;
            this.txchkAllPorts.Text = "All";
            this.txchkAllPorts.Click += new System.EventHandler(this.txchkAllPorts_Click);
            //
            // txChkPort1
            //
            this.txChkPort1.Checked = true;
            this.txChkPort1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.txChkPort1.Enabled = false;
            this.txChkPort1.Location = new System.Drawing.Point(11, 40);
            this.txChkPort1.Name = "txChkPort1";
            this.txChkPort1.Size = new System.Drawing.Size(80, 24);
            this.txChkPort1.TabIndex = 4;
            this.txChkPort1.Text = "Port 1";
            //
            // txChkPort2
            //
            this.txChkPort2.Checked = true;
            this.txChkPort2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.txChkPort2.Enabled = false;
            this.txChkPort2.Location = new System.Drawing.Point(11, 64);
            this.txChkPort2.Name = "txChkPort2";
            this.txChkPort2.Size = new System.Drawing.Size(80, 24);
            this.txChkPort2.TabIndex = 5;
            this.txChkPort2.Text = "Port 2";
            //
            // grpSpeedOpts
            //
            this.grpSpeedOpts.Controls.Add(this.txToneSpdS100);
            this.grpSpeedOpts.Controls.Add(this.txToneSpdS3200);
            this.grpSpeedOpts.Controls.Add(this.txToneSpdS200);
            this.grpSpeedOpts.Controls.Add(this.txToneSpdS1600);
            this.grpSpeedOpts.Controls.Add(this.txToneSpdS400);
            this.grpSpeedOpts.Controls.Add(this.txToneSpdS800);
            this.grpSpeedOpts.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.grpSpeedOpts.Location = new System.Drawing.Point(11, 108);
            this.grpSpeedOpts.Name = "grpSpeedOpts";
            this.grpSpeedOpts.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.grpSpeedOpts.Size = new System.Drawing.Size(171, 131);
            this.grpSpeedOpts.TabIndex = 5;
            this.grpSpeedOpts.TabStop = false;
            this.grpSpeedOpts.Text = "Negotiated Speed";
            this.cfgTonetoolTip.SetToolTip(this.grpSpeedOpts, "Tx Negotiated Speed Indication settings");
            //
            // txToneSpdS800
            //
            this.txToneSpdS800.AutoSize = true;
            this.txToneSpdS800.Enabled = false;
            this.txToneSpdS800.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.txToneSpdS800.Location = new System.Drawing.Point(95, 28);
            this.txToneSpdS800.Name = "txToneSpdS800";
            this.txToneSpdS800.Size = new System.Drawing.Size(56, MAX_OUT_DELTA);
            this.txToneSpdS800.TabIndex = 3;
            this.txToneSpdS800.Text = "S800";
            this.txToneSpdS800.UseVisualStyleBackColor = true;
            //
            // txToneSpdS400
            //
            this.txToneSpdS400.AutoSize = true;
            this.txToneSpdS400.Checked = true;
            this.txToneSpdS400.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.txToneSpdS400.Location = new System.Drawing.Point(18, 89);
            this.txToneSpdS400.Name = "txToneSpdS400";
            this.txToneSpdS400.Size = new System.Drawing.Size(56, MAX_OUT_DELTA);
            this.txToneSpdS400.TabIndex = 2;
            this.txToneSpdS400.TabStop = true;
            this.txToneSpdS400.Text = "S400";
            this.txToneSpdS400.UseVisualStyleBackColor = true;
            //
            // txToneSpdS1600
            //
            this.txToneSpdS1600.AutoSize = true;
            this.txToneSpdS1600.Enabled = false;
            this.txToneSpdS1600.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.txToneSpdS1600.Location = new System.Drawing.Point(95, 59);
            this.txToneSpdS1600.Name = "txToneSpdS1600";
            this.txToneSpdS1600.Size = new System.Drawing.Size(63, MAX_OUT_DELTA);
            this.txToneSpdS1600.TabIndex = 4;
            this.txToneSpdS1600.Text = "S1600";
            this.txToneSpdS1600.UseVisualStyleBackColor = true;
            //
            // txToneSpdS200
            //
            this.txToneSpdS200.AutoSize = true;
            this.txToneSpdS200.Enabled = false;
            this.txToneSpdS200.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.txToneSpdS200.Location = new System.Drawing.Point(18, 58);
            this.txToneSpdS200.Name = "txToneSpdS200";
            this.txToneSpdS200.Size = new System.Drawing.Size(56, MAX_OUT_DELTA);
            this.txToneSpdS200.TabIndex = 1;
            this.txToneSpdS200.Text = "S200";
            this.txToneSpdS200.UseVisualStyleBackColor = true;
            //
            // txToneSpdS3200
            //
            this.txToneSpdS3200.AutoSize = true;
            this.txToneSpdS3200.Enabled = false;
            this.txToneSpdS3200.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.txToneSpdS3200.Location = new System.Drawing.Point(95, 89);
            this.txToneSpdS3200.Name = "txToneSpdS3200";
            this.txToneSpdS3200.Size = new System.Drawing.Size(63, MAX_OUT_DELTA);
            this.txToneSpdS3200.TabIndex = 1;
            this.txToneSpdS3200.Text = "S3200";
            this.txToneSpdS3200.UseVisualStyleBackColor = true;
            //
            // txToneSpdS100
            //
            this.txToneSpdS100.AutoSize = true;
            this.txToneSpdS100.Enabled = false;
            this.txToneSpdS100.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.txToneSpdS100.Location = new System.Drawing.Point(18, 26);
            this.txToneSpdS100.Name = "txToneSpdS100";
            this.txToneSpdS100.Size = new System.Drawing.Size(56, MAX_OUT_DELTA);
            this.txToneSpdS100.TabIndex = 0;
            this.txToneSpdS100.Text = "S100";
            this.txToneSpdS100.UseVisualStyleBackColor = true;
            //
            // grpTestStd
            //
            this.grpTestStd.Controls.Add(this.grpBxMIL);
            this.grpTestStd.Controls.Add(this.rdbStdMIL);
            this.grpTestStd.Controls.Add(this.rdbStdSTP);
            this.grpTestStd.Location = new System.Drawing.Point(187, 11);
            this.grpTestStd.Name = "grpTestStd";
            this.grpTestStd.Size = new System.Drawing.Size(157, 96);
            this.grpTestStd.TabIndex = 55;
            this.grpTestStd.TabStop = false;
            this.grpTestStd.Text = "Test Standard";
            //
            // rdbStdSTP
            //
            this.rdbStdSTP.AutoSize = true;
            this.rdbStdSTP.Checked = true;
            this.rdbStdSTP.Location = new System.Drawing.Point(13, 19);
            this.rdbStdSTP.Name = "rdbStdSTP";
            this.rdbStdSTP.Size = new System.Drawing.Size(51, MAX_OUT_DELTA);
            this.rdbStdSTP.TabIndex = 0;
            this.rdbStdSTP.TabStop = true;
            this.rdbStdSTP.Text = "STP";
            this.rdbStdSTP.UseVisualStyleBackColor = true;
            this.rdbStdSTP.Click += new System.EventHandler(this.rdbStdSTP_Click);
            //
            // rdbStdMIL
            //
            this.rdbStdMIL.AutoSize = true;
            this.rdbStdMIL.Location = new System.Drawing.Point(13, 42);
            this.rdbStdMIL.Name = "rdbStdMIL";
            this.rdbStdMIL.Size = new System.Drawing.Size(47, MAX_OUT_DELTA);
            this.rdbStdMIL.TabIndex = 1;
            this.rdbStdMIL.Text = "MIL";
            this.rdbStdMIL.UseVisualStyleBackColor = true;
            this.rdbStdMIL.Click += new System.EventHandler(this.rdbStdMIL_Click);
            //
            // grpBxMIL
            //
            this.grpBxMIL.Controls.Add(this.rdoMILPassive);
            this.grpBxMIL.Controls.Add(this.rdoMILActive);
            this.grpBxMIL.Enabled = false;
            this.grpBxMIL.Location = new System.Drawing.Point(63, 16);
            this.grpBxMIL.Name = "grpBxMIL";
            this.grpBxMIL.Size = new System.Drawing.Size(80, 76);
            this.grpBxMIL.TabIndex = 2;
            this.grpBxMIL.TabStop = false;
            this.grpBxMIL.Text = "MIL Opts";
            //
            // rdoMILActive
            //
            this.rdoMILActive.AutoSize = true;
            this.rdoMILActive.Checked = true;
            this.rdoMILActive.Location = new System.Drawing.Point(8, 27);
            this.rdoMILActive.Name = "rdoMILActive";
            this.rdoMILActive.Size = new System.Drawing.Size(61, MAX_OUT_DELTA);
            this.rdoMILActive.TabIndex = 0;
            this.rdoMILActive.TabStop = true;
            this.rdoMILActive.Text = "Active";
            this.rdoMILActive.UseVisualStyleBackColor = true;
            this.rdoMILActive.Click += new System.EventHandler(this.rdoMILActive_Click);
            //
            // rdoMILPassive
            //
            this.rdoMILPassive.AutoSize = true;
            this.rdoMILPassive.Location = new System.Drawing.Point(8, 49);
            this.rdoMILPassive.Name = "rdoMILPassive";
            this.rdoMILPassive.Size = new System.Drawing.Size(71, MAX_OUT_DELTA);
            this.rdoMILPassive.TabIndex = 1;
            this.rdoMILPassive.Text = "Passive";
            this.rdoMILPassive.UseVisualStyleBackColor = true;
            this.rdoMILPassive.Click += new System.EventHandler(this.rdoMILPassive_Click);
            //
            // grpTestPos
            //
            this.grpTestPos.Controls.Add(this.rdbRxPos);
            this.grpTestPos.Controls.Add(this.rdbTxPos);
            this.grpTestPos.Location = new System.Drawing.Point(187, 108);
            this.grpTestPos.Name = "grpTestPos";
            this.grpTestPos.Size = new System.Drawing.Size(156, 68);
            this.grpTestPos.TabIndex = 56;
            this.grpTestPos.TabStop = false;
            this.grpTestPos.Text = "Test Point Position";
            //
            // rdbTxPos
            //
            this.rdbTxPos.AutoSize = true;
            this.rdbTxPos.Checked = true;
            this.rdbTxPos.Location = new System.Drawing.Point(12, 19);
            this.rdbTxPos.Name = "rdbTxPos";
            this.rdbTxPos.Size = new System.Drawing.Size(138, MAX_OUT_DELTA);
            this.rdbTxPos.TabIndex = 2;
            this.rdbTxPos.TabStop = true;
            this.rdbTxPos.Text = "Near End 'Transmit'";
            this.rdbTxPos.UseVisualStyleBackColor = true;
            //
            // rdbRxPos
            //
            this.rdbRxPos.AutoSize = true;
            this.rdbRxPos.Location = new System.Drawing.Point(13, 45);
            this.rdbRxPos.Name = "rdbRxPos";
            this.rdbRxPos.Size = new System.Drawing.Size(125, MAX_OUT_DELTA);
            this.rdbRxPos.TabIndex = 3;
            this.rdbRxPos.Text = "Far End 'Receive'";
            this.rdbRxPos.UseVisualStyleBackColor = true;
            //
            // grpMeasType
            //
            this.grpMeasType.Controls.Add(this.rdbDiffMeas);
            this.grpMeasType.Controls.Add(this.ckSigEndMeas);
            this.grpMeasType.Location = new System.Drawing.Point(188, 177);
            this.grpMeasType.Name = "grpMeasType";
            this.grpMeasType.Size = new System.Drawing.Size(153, 62);
            this.grpMeasType.TabIndex = 57;
            this.grpMeasType.TabStop = false;
            this.grpMeasType.Text = "Measurement";
            //
            // ckSigEndMeas
            //
            this.ckSigEndMeas.AutoSize = true;
            this.ckSigEndMeas.Location = new System.Drawing.Point(12, 36);
            this.ckSigEndMeas.Name = "ckSigEndMeas";
            this.ckSigEndMeas.Size = new System.Drawing.Size(104, MAX_OUT_DELTA);
            this.ckSigEndMeas.TabIndex = 1;
            this.ckSigEndMeas.Text = "Single Ended";
            this.ckSigEndMeas.UseVisualStyleBackColor = true;
            //
            // rdbDiffMeas
            //
            this.rdbDiffMeas.AutoSize = true;
            this.rdbDiffMeas.Checked = true;
            this.rdbDiffMeas.Enabled = false;
            this.rdbDiffMeas.Location = new System.Drawing.Point(11, 15);
            this.rdbDiffMeas.Name = "rdbDiffMeas";
            this.rdbDiffMeas.Size = new System.Drawing.Size(86, MAX_OUT_DELTA);
            this.rdbDiffMeas.TabIndex = 2;
            this.rdbDiffMeas.TabStop = true;
            this.rdbDiffMeas.Text = "Differential";
            this.rdbDiffMeas.UseVisualStyleBackColor = true;
            //
            // btnSelScope
            //
            this.btnSelScope.Location = new System.Drawing.Point(132, 414);
            this.btnSelScope.Name = "btnSelScope";
            this.btnSelScope.Size = new System.Drawing.Size(112, 28);
            this.btnSelScope.TabIndex = 35;
            this.btnSelScope.Text = "Change OScope";
            this.btnSelScope.UseVisualStyleBackColor = true;
            this.btnSelScope.Visible = false;
            this.btnSelScope.Click += new System.EventHandler(this.btnSelScope_Click);

            //
            // tabSIT
            //

            this.tabSIT.Controls.Add(this.pnlSITcentering);
            this.tabSIT.Location = new System.Drawing.Point(4, 31);
            this.tabSIT.Name = "tabSIT";
            this.tabSIT.Size = new System.Drawing.Size(856, 499);
            this.tabSIT.TabIndex = 2;
            this.tabSIT.Text = "SIT";

            //
            // frmMain
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(880, 556);
            this.Controls.Add(this.pnlNewStuff);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(1605, 565);
            this.MinimumSize = new System.Drawing.Size(799, 452);
            this.Name = "frmMain";
            this.Text = "FENVENIA-SQT";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.pnlNewStuff.ResumeLayout(false);
            this.pnlNewStuff.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabBERT.ResumeLayout(false);
            this.pnlBERTcentering.ResumeLayout(false);
            this.grpBertNodes.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbRcvUUTConn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbConnL1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbConnD1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbConnD2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbConnD3)).EndInit();
            this.grpSQTdiag.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbSQTmask)).EndInit();
            this.grpUnkNodes.ResumeLayout(false);
            this.grpRcvTest.ResumeLayout(false);
            this.RcvResultFileName.ResumeLayout(false);
            this.groupBox13.ResumeLayout(false);
            this.groupBox13.PerformLayout();
            this.grpDevPorts.ResumeLayout(false);
            this.grpRxPath.ResumeLayout(false);
            this.grpRxPath.PerformLayout();
            this.grpRcvResultFile.ResumeLayout(false);
            this.grpRcvResultFile.PerformLayout();
            this.panelStart.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.grpBertTestTime.ResumeLayout(false);
            this.grpBertTestTime.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.RcvOptions.ResumeLayout(false);
            this.tbpgRcvOpts.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.grpRcvPorts.ResumeLayout(false);
            this.grpRcvPorts.PerformLayout();
            this.groupBox15.ResumeLayout(false);
            this.groupBox15.PerformLayout();
            this.tabDebug.ResumeLayout(false);
            this.pnlPolling.ResumeLayout(false);
            this.pnlPolling.PerformLayout();
            this.groupBox11.ResumeLayout(false);
            this.groupBox11.PerformLayout();
            this.grpGpibParms.ResumeLayout(false);
            this.grpGpibParms.PerformLayout();
            this.groupBox12.ResumeLayout(false);
            this.groupBox12.PerformLayout();
            this.tabDebug3.ResumeLayout(false);
            this.tabDebug3.PerformLayout();
            this.tabDebug4.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.grpBoxDfltTstLvl.ResumeLayout(false);
            this.grpBoxDfltTstLvl.PerformLayout();
            this.grpBoxVtgAmplitude.ResumeLayout(false);
            this.grpBoxVtgAmplitude.PerformLayout();
            this.grpConnSpd.ResumeLayout(false);
            this.grpConnSpd.PerformLayout();
            this.grpConn3Cal.ResumeLayout(false);
            this.grpConn3Level.ResumeLayout(false);
            this.grpConn3Level.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trkBarCalConn3)).EndInit();
            this.grpConn2Cal.ResumeLayout(false);
            this.grpConn2Level.ResumeLayout(false);
            this.grpConn2Level.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trkBarCalConn2)).EndInit();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.grpConn1Cal.ResumeLayout(false);
            this.grpConn1Level.ResumeLayout(false);
            this.grpConn1Level.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trkBarCalConn1)).EndInit();
            this.tabMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbLight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDark)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbMain)).EndInit();
            this.tbpgRcvAdvs.ResumeLayout(false);
            this.groupBox9.ResumeLayout(false);
            this.groupBox9.PerformLayout();
            this.grpBERTOptions.ResumeLayout(false);
            this.grpBERTOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarCustom)).EndInit();
            this.pnlSITcentering.ResumeLayout(false);
            this.grpTxMap.ResumeLayout(false);
            this.grpSITSQT.ResumeLayout(false);
            this.grpSITlocal.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbConnGPIB)).EndInit();
            this.grpScope.ResumeLayout(false);
            this.groupBox16.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbConnFixture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDUT0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDUT2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDUT1)).EndInit();
            this.grpTestFixture.ResumeLayout(false);
            this.grpSITport0.ResumeLayout(false);
            this.grpSITport1.ResumeLayout(false);
            this.grpSITport2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbConnSITlocal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSITSystemMapTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSQTTopSitMap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbConnTrigger)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHighlight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbCh1b)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbCh1a)).EndInit();
            this.grpTxTest.ResumeLayout(false);
            this.pnlTxResultFileName.ResumeLayout(false);
            this.grpSITFilename.ResumeLayout(false);
            this.grpSITFilename.PerformLayout();
            this.grpTxPath.ResumeLayout(false);
            this.grpTxPath.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSITsteps)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.tabTxOptions.ResumeLayout(false);
            this.ttbTxAdvanced.ResumeLayout(false);
            this.grpToneConfig.ResumeLayout(false);
            this.groupBox14.ResumeLayout(false);
            this.groupBox14.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bSpdUpDwn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spdNoAckUpDwn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spdWAckUpDwn)).EndInit();
            this.scopeTrgDelay.ResumeLayout(false);
            this.scopeTrgDelay.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.toneRegOffUpDwn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trgDelayUpDwn)).EndInit();
            this.tbTxOptions.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.grpSpeedOpts.ResumeLayout(false);
            this.grpSpeedOpts.PerformLayout();
            this.grpTestStd.ResumeLayout(false);
            this.grpTestStd.PerformLayout();
            this.grpBxMIL.ResumeLayout(false);
            this.grpBxMIL.PerformLayout();
            this.grpTestPos.ResumeLayout(false);
            this.grpTestPos.PerformLayout();
            this.grpMeasType.ResumeLayout(false);
            this.grpMeasType.PerformLayout();
            this.tabSIT.ResumeLayout(false);

            this.ResumeLayout(false);

        }
    }
}
