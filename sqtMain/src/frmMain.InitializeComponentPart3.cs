/*
 * Configures placement, captions, tooltips and event handlers for the form's calibration,
 * test-speed and system-map controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using NationalInstruments.VisaNS;
using lantaVel;

namespace sqtMain {
    public partial class frmMain : System.Windows.Forms.Form {
        /// <summary>
        /// Images for pbLight, pbDark and pbMain are read from frmMain's embedded resources.
        /// </summary>
        private void InitializeComponentPart3() {
            System.ComponentModel.ComponentResourceManager componentResources =
                new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.rdoPeakAmplitude.Name = "rdoPeakAmplitude";
            this.rdoPeakAmplitude.Size = new System.Drawing.Size(105, MAX_OUT_DELTA);
            this.rdoPeakAmplitude.TabIndex = 3;
            this.rdoPeakAmplitude.TabStop = true;
            this.rdoPeakAmplitude.Text = "Peak-to-Peak";
            this.rdoPeakAmplitude.UseVisualStyleBackColor = true;
            this.rdoPeakAmplitude.MouseUp +=
                new System.Windows.Forms.MouseEventHandler(this.peakAmplitude_MouseUp);
            // 
            // rdoDiffAmplitude
            // 
            this.rdoDiffAmplitude.AutoSize = true;
            this.rdoDiffAmplitude.Location = new System.Drawing.Point(10, 40);
            this.rdoDiffAmplitude.Name = "rdoDiffAmplitude";
            this.rdoDiffAmplitude.Size = new System.Drawing.Size(86, MAX_OUT_DELTA);
            this.rdoDiffAmplitude.TabIndex = 3;
            this.rdoDiffAmplitude.TabStop = true;
            this.rdoDiffAmplitude.Text = "Differential";
            this.rdoDiffAmplitude.UseVisualStyleBackColor = true;
            this.rdoDiffAmplitude.MouseUp += new System.Windows.Forms.MouseEventHandler(this.diffAmplitude_MouseUp);
            // 
            // grpConnSpd
            // 
            this.grpConnSpd.Controls.Add(this.rxConSpdS800);
            this.grpConnSpd.Controls.Add(this.rxConSpdS400);
            this.grpConnSpd.Controls.Add(this.rxConSpdS200);
            this.grpConnSpd.Controls.Add(this.rxConSpdS100);
            this.grpConnSpd.Location = new System.Drawing.Point(7, 277);
            this.grpConnSpd.Name = "grpConnSpd";
            this.grpConnSpd.Size = new System.Drawing.Size(199, 109);
            this.grpConnSpd.TabIndex = 55;
            this.grpConnSpd.TabStop = false;
            this.grpConnSpd.Text = "Max Rx Connection Speed";
            this.cfgTonetoolTip.SetToolTip(this.grpConnSpd,
                "UUT Max_port_speed for Rx Test Connection. UUT must be disconnected in order to change.");
            // 
            // rxConSpdS800
            // 
            this.rxConSpdS800.AutoSize = true;
            this.rxConSpdS800.Location = new System.Drawing.Point(91, 61);
            this.rxConSpdS800.Name = "rxConSpdS800";
            this.rxConSpdS800.Size = new System.Drawing.Size(56, MAX_OUT_DELTA);
            this.rxConSpdS800.TabIndex = 3;
            this.rxConSpdS800.TabStop = true;
            this.rxConSpdS800.Text = "S800";
            this.rxConSpdS800.UseVisualStyleBackColor = true;
            this.rxConSpdS800.MouseUp += new System.Windows.Forms.MouseEventHandler(this.rxConSpdS800_MouseUp);
            // 
            // rxConSpdS400
            // 
            this.rxConSpdS400.AutoSize = true;
            this.rxConSpdS400.Checked = true;
            this.rxConSpdS400.Location = new System.Drawing.Point(91, 28);
            this.rxConSpdS400.Name = "rxConSpdS400";
            this.rxConSpdS400.Size = new System.Drawing.Size(56, MAX_OUT_DELTA);
            this.rxConSpdS400.TabIndex = 2;
            this.rxConSpdS400.TabStop = true;
            this.rxConSpdS400.Text = "S400";
            this.rxConSpdS400.UseVisualStyleBackColor = true;
            this.rxConSpdS400.MouseUp += new System.Windows.Forms.MouseEventHandler(this.rxConSpdS400_MouseUp);
            // 
            // rxConSpdS200
            // 
            this.rxConSpdS200.AutoSize = true;
            this.rxConSpdS200.Location = new System.Drawing.Point(21, 61);
            this.rxConSpdS200.Name = "rxConSpdS200";
            this.rxConSpdS200.Size = new System.Drawing.Size(56, MAX_OUT_DELTA);
            this.rxConSpdS200.TabIndex = 1;
            this.rxConSpdS200.Text = "S200";
            this.rxConSpdS200.UseVisualStyleBackColor = true;
            this.rxConSpdS200.MouseUp += new System.Windows.Forms.MouseEventHandler(this.rxConSpdS200_MouseUp);
            // 
            // rxConSpdS100
            // 
            this.rxConSpdS100.AutoSize = true;
            this.rxConSpdS100.Location = new System.Drawing.Point(MAX_OUT_DELTA, 27);
            this.rxConSpdS100.Name = "rxConSpdS100";
            this.rxConSpdS100.Size = new System.Drawing.Size(56, MAX_OUT_DELTA);
            this.rxConSpdS100.TabIndex = 0;
            this.rxConSpdS100.Text = "S100";
            this.rxConSpdS100.UseVisualStyleBackColor = true;
            this.rxConSpdS100.MouseUp += new System.Windows.Forms.MouseEventHandler(this.rxConSpdS100_MouseUp);
            // 
            // lantaVelVer
            // 
            this.lantaVelVer.AutoSize = true;
            this.lantaVelVer.Location = new System.Drawing.Point(649, 448);
            this.lantaVelVer.Name = "lantaVelVer";
            this.lantaVelVer.Size = new System.Drawing.Size(MAX_OUT_DELTA, 16);
            this.lantaVelVer.TabIndex = 8;
            this.lantaVelVer.Text = "...";
            // 
            // grpConn3Cal
            // 
            this.grpConn3Cal.Controls.Add(this.cmboConn3Sel);
            this.grpConn3Cal.Controls.Add(this.btnCon3Reset);
            this.grpConn3Cal.Controls.Add(this.btnCon3Set);
            this.grpConn3Cal.Controls.Add(this.grpConn3Level);
            this.grpConn3Cal.Location = new System.Drawing.Point(417, 26);
            this.grpConn3Cal.Name = "grpConn3Cal";
            this.grpConn3Cal.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.grpConn3Cal.Size = new System.Drawing.Size(POLL_DELAY, 243);
            this.grpConn3Cal.TabIndex = 7;
            this.grpConn3Cal.TabStop = false;
            this.grpConn3Cal.Text = "Port Connection C-3";
            this.cfgTonetoolTip.SetToolTip(this.grpConn3Cal, "RDAC level adjust Port Connection 3");
            // 
            // cmboConn3Sel
            // 
            this.cmboConn3Sel.Enabled = false;
            this.cmboConn3Sel.FormattingEnabled = true;
            this.cmboConn3Sel.Items.AddRange(new object[] {
            "MAX LEVEL",
            "HI",
            "NOM",
            "LOW",
            "MIN LEVEL",
            "TEST LEVEL"});
            this.cmboConn3Sel.Location = new System.Drawing.Point(14, 35);
            this.cmboConn3Sel.Name = "cmboConn3Sel";
            this.cmboConn3Sel.Size = new System.Drawing.Size(172, 24);
            this.cmboConn3Sel.TabIndex = 0;
            this.cfgTonetoolTip.SetToolTip(this.cmboConn3Sel,
                "Select Rx Test Run Level or new calibration level points\r\nfor Port Connection 3");
            this.cmboConn3Sel.SelectedIndexChanged += new System.EventHandler(this.cmboConn3Sel_Changed);
            // 
            // btnCon3Reset
            // 
            this.btnCon3Reset.Location = new System.Drawing.Point(116, 187);
            this.btnCon3Reset.Name = "btnCon3Reset";
            this.btnCon3Reset.Size = new System.Drawing.Size(61, 23);
            this.btnCon3Reset.TabIndex = 5;
            this.btnCon3Reset.Text = "Reset";
            this.cfgTonetoolTip.SetToolTip(this.btnCon3Reset, "Reset previous calibration setting back to default\r\nfor Port Connection 3");
            this.btnCon3Reset.UseVisualStyleBackColor = true;
            this.btnCon3Reset.Click += new System.EventHandler(this.btnCon3Reset_Click);
            // 
            // btnCon3Set
            // 
            this.btnCon3Set.Location = new System.Drawing.Point(21, 187);
            this.btnCon3Set.Name = "btnCon3Set";
            this.btnCon3Set.Size = new System.Drawing.Size(61, 23);
            this.btnCon3Set.TabIndex = 0;
            this.btnCon3Set.Text = "Set";
            this.cfgTonetoolTip.SetToolTip(this.btnCon3Set, "Set the new calibration level point selection\r\nfor Port Connection 3");
            this.btnCon3Set.UseVisualStyleBackColor = true;
            this.btnCon3Set.Click += new System.EventHandler(this.btnCon3Set_Click);
            // 
            // grpConn3Level
            // 
            this.grpConn3Level.Controls.Add(this.label30);
            this.grpConn3Level.Controls.Add(this.label21);
            this.grpConn3Level.Controls.Add(this.txtBoxCon3MvLvl);
            this.grpConn3Level.Controls.Add(this.trkBarCalConn3);
            this.grpConn3Level.Location = new System.Drawing.Point(13, 76);
            this.grpConn3Level.Name = "grpConn3Level";
            this.grpConn3Level.Size = new System.Drawing.Size(173, 159);
            this.grpConn3Level.TabIndex = 4;
            this.grpConn3Level.TabStop = false;
            this.grpConn3Level.Text = "Output Level Adjust";
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(52, 81);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(68, 16);
            this.label30.TabIndex = 13;
            this.label30.Text = "RDAC C-3";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(119, 25);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(28, 16);
            this.label21.TabIndex = 10;
            this.label21.Text = "mV";
            this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtBoxCon3MvLvl
            // 
            this.txtBoxCon3MvLvl.Location = new System.Drawing.Point(59, 22);
            this.txtBoxCon3MvLvl.MaxLength = 4;
            this.txtBoxCon3MvLvl.Name = "txtBoxCon3MvLvl";
            this.txtBoxCon3MvLvl.ReadOnly = true;
            this.txtBoxCon3MvLvl.Size = new System.Drawing.Size(54, 22);
            this.txtBoxCon3MvLvl.TabIndex = 9;
            this.txtBoxCon3MvLvl.Text = "560";
            this.txtBoxCon3MvLvl.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.cfgTonetoolTip.SetToolTip(this.txtBoxCon3MvLvl,
                "Enter new calibration output level when Calibrate New Settings selected");
            this.txtBoxCon3MvLvl.TextChanged += new System.EventHandler(this.txtBoxCon3MvLvl_Changed);
            // 
            // trkBarCalConn3
            // 
            this.trkBarCalConn3.Enabled = false;
            this.trkBarCalConn3.Location = new System.Drawing.Point(6, 47);
            this.trkBarCalConn3.Maximum = MAXDACVAL;
            this.trkBarCalConn3.Name = "trkBarCalConn3";
            this.trkBarCalConn3.Size = new System.Drawing.Size(160, 45);
            this.trkBarCalConn3.TabIndex = 2;
            this.trkBarCalConn3.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trkBarCalConn3.Value = 70;
            this.trkBarCalConn3.Scroll += new System.EventHandler(this.trkBarCalConn3_Scroll);
            // 
            // grpConn2Cal
            // 
            this.grpConn2Cal.Controls.Add(this.cmboConn2Sel);
            this.grpConn2Cal.Controls.Add(this.btnCon2Reset);
            this.grpConn2Cal.Controls.Add(this.btnCon2Set);
            this.grpConn2Cal.Controls.Add(this.grpConn2Level);
            this.grpConn2Cal.Location = new System.Drawing.Point(211, 25);
            this.grpConn2Cal.Name = "grpConn2Cal";
            this.grpConn2Cal.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.grpConn2Cal.Size = new System.Drawing.Size(POLL_DELAY, 243);
            this.grpConn2Cal.TabIndex = 6;
            this.grpConn2Cal.TabStop = false;
            this.grpConn2Cal.Text = "Port Connection C-2";
            this.cfgTonetoolTip.SetToolTip(this.grpConn2Cal, "RDAC level adjust Port Connection 2");
            // 
            // cmboConn2Sel
            // 
            this.cmboConn2Sel.Enabled = false;
            this.cmboConn2Sel.FormattingEnabled = true;
            this.cmboConn2Sel.Items.AddRange(new object[] {
            "MAX LEVEL",
            "HI",
            "NOM",
            "LOW",
            "MIN LEVEL",
            "TEST LEVEL"});
            this.cmboConn2Sel.Location = new System.Drawing.Point(14, 35);
            this.cmboConn2Sel.Name = "cmboConn2Sel";
            this.cmboConn2Sel.Size = new System.Drawing.Size(172, 24);
            this.cmboConn2Sel.TabIndex = 0;
            this.cfgTonetoolTip.SetToolTip(this.cmboConn2Sel,
                "Select Rx Test Run Level or new calibration level points\r\nfor Port Connection 2");
            this.cmboConn2Sel.SelectedIndexChanged += new System.EventHandler(this.cmboConn2Sel_Changed);
            // 
            // btnCon2Reset
            // 
            this.btnCon2Reset.Location = new System.Drawing.Point(116, 187);
            this.btnCon2Reset.Name = "btnCon2Reset";
            this.btnCon2Reset.Size = new System.Drawing.Size(61, 23);
            this.btnCon2Reset.TabIndex = 5;
            this.btnCon2Reset.Text = "Reset";
            this.cfgTonetoolTip.SetToolTip(this.btnCon2Reset, "Reset previous calibration setting back to default\r\nfor Port Connection 2");
            this.btnCon2Reset.UseVisualStyleBackColor = true;
            this.btnCon2Reset.Click += new System.EventHandler(this.btnCon2Reset_Click);
            // 
            // btnCon2Set
            // 
            this.btnCon2Set.Location = new System.Drawing.Point(21, 187);
            this.btnCon2Set.Name = "btnCon2Set";
            this.btnCon2Set.Size = new System.Drawing.Size(61, 23);
            this.btnCon2Set.TabIndex = 0;
            this.btnCon2Set.Text = "Set";
            this.cfgTonetoolTip.SetToolTip(this.btnCon2Set, "Set the new calibration level point selection\r\nfor Port Connection 2");
            this.btnCon2Set.UseVisualStyleBackColor = true;
            this.btnCon2Set.Click += new System.EventHandler(this.btnCon2Set_Click);
            // 
            // grpConn2Level
            // 
            this.grpConn2Level.Controls.Add(this.label28);
            this.grpConn2Level.Controls.Add(this.label22);
            this.grpConn2Level.Controls.Add(this.txtBoxCon2MvLvl);
            this.grpConn2Level.Controls.Add(this.trkBarCalConn2);
            this.grpConn2Level.Location = new System.Drawing.Point(13, 77);
            this.grpConn2Level.Name = "grpConn2Level";
            this.grpConn2Level.Size = new System.Drawing.Size(173, 159);
            this.grpConn2Level.TabIndex = 4;
            this.grpConn2Level.TabStop = false;
            this.grpConn2Level.Text = "Output Level Adjust";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(52, 81);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(68, 16);
            this.label28.TabIndex = 13;
            this.label28.Text = "RDAC C-2";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(115, 26);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(28, 16);
            this.label22.TabIndex = 11;
            this.label22.Text = "mV";
            this.label22.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtBoxCon2MvLvl
            // 
            this.txtBoxCon2MvLvl.Location = new System.Drawing.Point(60, 23);
            this.txtBoxCon2MvLvl.MaxLength = 4;
            this.txtBoxCon2MvLvl.Name = "txtBoxCon2MvLvl";
            this.txtBoxCon2MvLvl.ReadOnly = true;
            this.txtBoxCon2MvLvl.Size = new System.Drawing.Size(52, 22);
            this.txtBoxCon2MvLvl.TabIndex = 9;
            this.txtBoxCon2MvLvl.Text = "560";
            this.txtBoxCon2MvLvl.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.cfgTonetoolTip.SetToolTip(this.txtBoxCon2MvLvl,
                "Enter new calibration output level when Calibrate New Settings selected");
            this.txtBoxCon2MvLvl.TextChanged += new System.EventHandler(this.txtBoxCon2MvLvl_Changed);
            // 
            // trkBarCalConn2
            // 
            this.trkBarCalConn2.Enabled = false;
            this.trkBarCalConn2.Location = new System.Drawing.Point(6, 47);
            this.trkBarCalConn2.Maximum = MAXDACVAL;
            this.trkBarCalConn2.Name = "trkBarCalConn2";
            this.trkBarCalConn2.Size = new System.Drawing.Size(160, 45);
            this.trkBarCalConn2.TabIndex = 2;
            this.trkBarCalConn2.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trkBarCalConn2.Value = 70;
            this.trkBarCalConn2.Scroll += new System.EventHandler(this.trkBarCalConn2_Scroll);
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.btnCalSaveCgs);
            this.groupBox8.Controls.Add(this.doNewCalibrate);
            this.groupBox8.Controls.Add(this.calDefaults);
            this.groupBox8.Controls.Add(this.useCalAdjSet);
            this.groupBox8.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox8.Location = new System.Drawing.Point(623, 26);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(211, 243);
            this.groupBox8.TabIndex = 0;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "Calibration Update";
            // 
            // btnCalSaveCgs
            // 
            this.btnCalSaveCgs.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCalSaveCgs.Location = new System.Drawing.Point(123, 102);
            this.btnCalSaveCgs.Name = "btnCalSaveCgs";
            this.btnCalSaveCgs.Size = new System.Drawing.Size(75, 47);
            this.btnCalSaveCgs.TabIndex = 3;
            this.btnCalSaveCgs.Text = "Save Changes";
            this.cfgTonetoolTip.SetToolTip(this.btnCalSaveCgs, "Saves all configuration setting updates");
            this.btnCalSaveCgs.UseVisualStyleBackColor = true;
            this.btnCalSaveCgs.Click += new System.EventHandler(this.btnCalSaveCgs_Click);
            // 
            // doNewCalibrate
            // 
            this.doNewCalibrate.AutoSize = true;
            this.doNewCalibrate.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.doNewCalibrate.Location = new System.Drawing.Point(12, 46);
            this.doNewCalibrate.Name = "doNewCalibrate";
            this.doNewCalibrate.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.doNewCalibrate.Size = new System.Drawing.Size(158, MAX_OUT_DELTA);
            this.doNewCalibrate.TabIndex = 2;
            this.doNewCalibrate.Text = "Calibrate New Settings";
            this.cfgTonetoolTip.SetToolTip(this.doNewCalibrate,
                "Selection allows control to set ALL the\r\ndefault Rx Test Run Output levels");
            this.doNewCalibrate.UseVisualStyleBackColor = true;
            this.doNewCalibrate.Click += new System.EventHandler(this.doNewCalibrate_Click);
            // 
            // calDefaults
            // 
            this.calDefaults.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.calDefaults.Location = new System.Drawing.Point(12, 101);
            this.calDefaults.Name = "calDefaults";
            this.calDefaults.Size = new System.Drawing.Size(72, 47);
            this.calDefaults.TabIndex = 1;
            this.calDefaults.Text = "Set Defaults";
            this.cfgTonetoolTip.SetToolTip(this.calDefaults, "Resets configuration settings to defaults");
            this.calDefaults.UseVisualStyleBackColor = true;
            this.calDefaults.Click += new System.EventHandler(this.calDefaults_Click);
            // 
            // useCalAdjSet
            // 
            this.useCalAdjSet.AutoSize = true;
            this.useCalAdjSet.Checked = true;
            this.useCalAdjSet.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.useCalAdjSet.Location = new System.Drawing.Point(11, MAX_OUT_DELTA);
            this.useCalAdjSet.Name = "useCalAdjSet";
            this.useCalAdjSet.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.useCalAdjSet.Size = new System.Drawing.Size(172, MAX_OUT_DELTA);
            this.useCalAdjSet.TabIndex = 1;
            this.useCalAdjSet.TabStop = true;
            this.useCalAdjSet.Text = "Adjust Default Test Level ";
            this.cfgTonetoolTip.SetToolTip(this.useCalAdjSet,
                "Selection allows control to set only the\r\ndefault Rx Test Run Output level");
            this.useCalAdjSet.UseVisualStyleBackColor = true;
            this.useCalAdjSet.Click += new System.EventHandler(this.useCalAdjSet_Click);
            // 
            // grpConn1Cal
            // 
            this.grpConn1Cal.Controls.Add(this.cmboConn1Sel);
            this.grpConn1Cal.Controls.Add(this.btnCon1Reset);
            this.grpConn1Cal.Controls.Add(this.btnCon1Set);
            this.grpConn1Cal.Controls.Add(this.grpConn1Level);
            this.grpConn1Cal.Location = new System.Drawing.Point(6, 24);
            this.grpConn1Cal.Name = "grpConn1Cal";
            this.grpConn1Cal.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.grpConn1Cal.Size = new System.Drawing.Size(POLL_DELAY, 243);
            this.grpConn1Cal.TabIndex = 5;
            this.grpConn1Cal.TabStop = false;
            this.grpConn1Cal.Text = "Port Connection C-1";
            // 
            // cmboConn1Sel
            // 
            this.cmboConn1Sel.Enabled = false;
            this.cmboConn1Sel.FormattingEnabled = true;
            this.cmboConn1Sel.Items.AddRange(new object[] {
            "MAX LEVEL",
            "HI",
            "NOM",
            "LOW",
            "MIN LEVEL",
            "TEST LEVEL"});
            this.cmboConn1Sel.Location = new System.Drawing.Point(14, 35);
            this.cmboConn1Sel.Name = "cmboConn1Sel";
            this.cmboConn1Sel.Size = new System.Drawing.Size(172, 24);
            this.cmboConn1Sel.TabIndex = 0;
            this.cfgTonetoolTip.SetToolTip(this.cmboConn1Sel,
                "Select Rx Test Run Level or new calibration level points\r\nfor Port Connection 1");
            this.cmboConn1Sel.SelectedIndexChanged += new System.EventHandler(this.cmboConn1Sel_Changed);
            // 
            // btnCon1Reset
            // 
            this.btnCon1Reset.Location = new System.Drawing.Point(118, 187);
            this.btnCon1Reset.Name = "btnCon1Reset";
            this.btnCon1Reset.Size = new System.Drawing.Size(61, 23);
            this.btnCon1Reset.TabIndex = 5;
            this.btnCon1Reset.Text = "Reset";
            this.cfgTonetoolTip.SetToolTip(this.btnCon1Reset, "Reset previous calibration setting back to default\r\nfor Port Connection 1");
            this.btnCon1Reset.UseVisualStyleBackColor = true;
            this.btnCon1Reset.Click += new System.EventHandler(this.btnCon1Reset_Click);
            // 
            // btnCon1Set
            // 
            this.btnCon1Set.Location = new System.Drawing.Point(21, 187);
            this.btnCon1Set.Name = "btnCon1Set";
            this.btnCon1Set.Size = new System.Drawing.Size(61, 23);
            this.btnCon1Set.TabIndex = 0;
            this.btnCon1Set.Text = "Set";
            this.cfgTonetoolTip.SetToolTip(this.btnCon1Set, "Set the new calibration level point selection\r\nfor Port Connection 1");
            this.btnCon1Set.UseVisualStyleBackColor = true;
            this.btnCon1Set.Click += new System.EventHandler(this.btnCon1Set_Click);
            // 
            // grpConn1Level
            // 
            this.grpConn1Level.Controls.Add(this.label26);
            this.grpConn1Level.Controls.Add(this.label23);
            this.grpConn1Level.Controls.Add(this.txtBoxCon1MvLvl);
            this.grpConn1Level.Controls.Add(this.trkBarCalConn1);
            this.grpConn1Level.Location = new System.Drawing.Point(13, 78);
            this.grpConn1Level.Name = "grpConn1Level";
            this.grpConn1Level.Size = new System.Drawing.Size(173, 159);
            this.grpConn1Level.TabIndex = 4;
            this.grpConn1Level.TabStop = false;
            this.grpConn1Level.Text = "Output Level Adjust";
            this.cfgTonetoolTip.SetToolTip(this.grpConn1Level, "RDAC level adjust Port Connection 1");
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(52, 79);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(68, 16);
            this.label26.TabIndex = 12;
            this.label26.Text = "RDAC C-1";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(118, 26);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(28, 16);
            this.label23.TabIndex = 11;
            this.label23.Text = "mV";
            this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtBoxCon1MvLvl
            // 
            this.txtBoxCon1MvLvl.Location = new System.Drawing.Point(60, 23);
            this.txtBoxCon1MvLvl.MaxLength = 4;
            this.txtBoxCon1MvLvl.Name = "txtBoxCon1MvLvl";
            this.txtBoxCon1MvLvl.ReadOnly = true;
            this.txtBoxCon1MvLvl.Size = new System.Drawing.Size(52, 22);
            this.txtBoxCon1MvLvl.TabIndex = 8;
            this.txtBoxCon1MvLvl.Text = "560";
            this.txtBoxCon1MvLvl.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.cfgTonetoolTip.SetToolTip(this.txtBoxCon1MvLvl,
                "Enter new calibration output level when Calibrate New Settings selected");
            this.txtBoxCon1MvLvl.TextChanged += new System.EventHandler(this.txtBoxCon1MvLvl_Changed);
            // 
            // trkBarCalConn1
            // 
            this.trkBarCalConn1.Enabled = false;
            this.trkBarCalConn1.Location = new System.Drawing.Point(6, 47);
            this.trkBarCalConn1.Maximum = MAXDACVAL;
            this.trkBarCalConn1.Name = "trkBarCalConn1";
            this.trkBarCalConn1.Size = new System.Drawing.Size(160, 45);
            this.trkBarCalConn1.TabIndex = 2;
            this.trkBarCalConn1.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trkBarCalConn1.Value = 70;
            this.trkBarCalConn1.Scroll += new System.EventHandler(this.trkBarCalConn1_Scroll);
            // 
            // tabMain
            // 
            this.tabMain.Controls.Add(this.pbLight);
            this.tabMain.Controls.Add(this.pbDark);
            this.tabMain.Controls.Add(this.progMain);
            this.tabMain.Controls.Add(this.lblMainStatus);
            this.tabMain.Controls.Add(this.label27);
            this.tabMain.Controls.Add(this.groupBox10);
            this.tabMain.Controls.Add(this.pbMain);
            this.tabMain.Location = new System.Drawing.Point(4, 31);
            this.tabMain.Name = "tabMain";
            this.tabMain.Size = new System.Drawing.Size(856, 499);
            this.tabMain.TabIndex = 0;
            this.tabMain.Text = "Main";
            // 
            // pbLight
            // 
            this.pbLight.BorderStyle = BorderStyle.FixedSingle;
            this.pbLight.Image = ((System.Drawing.Image)(componentResources.GetObject("pbLight.Image")));
            this.pbLight.Location = new System.Drawing.Point(56, 144);
            this.pbLight.Name = "pbLight";
            this.pbLight.Size = new System.Drawing.Size(96, 48);
            this.pbLight.TabIndex = 50;
            this.pbLight.TabStop = false;
            this.pbLight.Visible = false;
            // 
            // pbDark
            // 
            this.pbDark.BorderStyle = BorderStyle.FixedSingle;
            this.pbDark.Image = ((System.Drawing.Image)(componentResources.GetObject("pbDark.Image")));
            this.pbDark.Location = new System.Drawing.Point(MAX_TONE_CNT, 119);
            this.pbDark.Name = "pbDark";
            this.pbDark.Size = new System.Drawing.Size(80, 49);
            this.pbDark.TabIndex = 49;
            this.pbDark.TabStop = false;
            this.pbDark.Visible = false;
            // 
            // progMain
            // 
            this.progMain.Anchor =
                ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top |
                                                       System.Windows.Forms.AnchorStyles.Left)
                                                      | System.Windows.Forms.AnchorStyles.Right)));
            this.progMain.Location = new System.Drawing.Point(16, 73);
            this.progMain.Name = "progMain";
            this.progMain.Size = new System.Drawing.Size(817, 25);
            this.progMain.TabIndex = 45;
            this.progMain.Visible = false;
            // 
            // lblMainStatus
            // 
            this.lblMainStatus.Anchor =
                ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top |
                                                      System.Windows.Forms.AnchorStyles.Right)));
            this.lblMainStatus.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMainStatus.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblMainStatus.Location = new System.Drawing.Point(401, 8);
            this.lblMainStatus.Name = "lblMainStatus";
            this.lblMainStatus.Size = new System.Drawing.Size(424, 56);
            this.lblMainStatus.TabIndex = 44;
            this.lblMainStatus.Text = "Loading...";
            this.lblMainStatus.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label27
            // 
            this.label27.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label27.Location = new System.Drawing.Point(11, 12);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(277, 56);
            this.label27.TabIndex = 42;
            this.label27.Text = "Veltronix Signal Quality Tester (SQT)";
            // 
            // groupBox10
            // 
            this.groupBox10.Anchor =
                ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top |
                                                       System.Windows.Forms.AnchorStyles.Left)
                                                      | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox10.BackColor = System.Drawing.Color.Transparent;
            this.groupBox10.Location = new System.Drawing.Point(16, 62);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(817, 8);
            this.groupBox10.TabIndex = 43;
            this.groupBox10.TabStop = false;
            // 
            // pbMain
            // 
            this.pbMain.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pbMain.Image = ((System.Drawing.Image)(componentResources.GetObject("pbMain.Image")));
            this.pbMain.Location = new System.Drawing.Point(227, 136);
            this.pbMain.Name = "pbMain";
            this.pbMain.Size = new System.Drawing.Size(389, 299);
            this.pbMain.TabIndex = 48;
            this.pbMain.TabStop = false;
            // 
            // txtStatus
            // 
            this.txtStatus.Anchor =
                ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom |
                                                      System.Windows.Forms.AnchorStyles.Left)));
            this.txtStatus.Location = new System.Drawing.Point(8, 534);
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.Size = new System.Drawing.Size(530, 16);
            this.txtStatus.TabIndex = 48;
            this.txtStatus.Text = "Loading Drivers and Assemblies...";
            this.txtStatus.DoubleClick += new System.EventHandler(this.txtStatus_DoubleClick);
            // 
            // radioButton7
            // 
            this.radioButton7.Anchor =
                ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top |
                                                      System.Windows.Forms.AnchorStyles.Right)));
            this.radioButton7.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButton7.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButton7.Location = new System.Drawing.Point(817, 8);
            this.radioButton7.Name = "radioButton7";
            this.radioButton7.Size = new System.Drawing.Size(MAX_TONE_CNT, 24);
            this.radioButton7.TabIndex = 50;
            this.radioButton7.Text = "D2";
            this.radioButton7.Visible = false;
            // 
            // tbpgRcvAdvs
            // 
            this.tbpgRcvAdvs.Controls.Add(this.groupBox9);
            this.tbpgRcvAdvs.Controls.Add(this.grpBERTOptions);
            this.tbpgRcvAdvs.Controls.Add(this.chkContMode);
            this.tbpgRcvAdvs.Controls.Add(this.chkViewXL);
            this.tbpgRcvAdvs.Location = new System.Drawing.Point(4, 25);
            this.tbpgRcvAdvs.Name = "tbpgRcvAdvs";
            this.tbpgRcvAdvs.Size = new System.Drawing.Size(360, 325);
            this.tbpgRcvAdvs.TabIndex = 1;
            this.tbpgRcvAdvs.Text = "Advanced";
            // 
            // groupBox9
            // 
            this.groupBox9.Controls.Add(this.tstSpdS800);
            this.groupBox9.Controls.Add(this.tstSpdS400);
            this.groupBox9.Controls.Add(this.tstSpdS200);
            this.groupBox9.Controls.Add(this.tstSpdS100);
            this.groupBox9.Location = new System.Drawing.Point(193, 10);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Size = new System.Drawing.Size(157, 118);
            this.groupBox9.TabIndex = 56;
            this.groupBox9.TabStop = false;
            this.groupBox9.Text = "Rx Conn Test Speed";
            this.cfgTonetoolTip.SetToolTip(this.groupBox9,
                "Current Rx test connection speed. UUT must be disconnected to change. Select \"Configure\" tab in order to change.");
            // 
            // tstSpdS800
            // 
            this.tstSpdS800.AutoSize = true;
            this.tstSpdS800.Enabled = false;
            this.tstSpdS800.Location = new System.Drawing.Point(86, 66);
            this.tstSpdS800.Name = "tstSpdS800";
            this.tstSpdS800.Size = new System.Drawing.Size(50, 17);
            this.tstSpdS800.TabIndex = 7;
            this.tstSpdS800.TabStop = true;
            this.tstSpdS800.Text = "S800";
            this.tstSpdS800.UseVisualStyleBackColor = true;
            // 
            // tstSpdS400
            // 
            this.tstSpdS400.AutoSize = true;
            this.tstSpdS400.Checked = true;
            this.tstSpdS400.Enabled = false;
            this.tstSpdS400.Location = new System.Drawing.Point(86, 33);
            this.tstSpdS400.Name = "tstSpdS400";
            this.tstSpdS400.Size = new System.Drawing.Size(50, 17);
            this.tstSpdS400.TabIndex = 6;
            this.tstSpdS400.TabStop = true;
            this.tstSpdS400.Text = "S400";
            this.tstSpdS400.UseVisualStyleBackColor = true;
            // 
            // tstSpdS200
            // 
            this.tstSpdS200.AutoSize = true;
            this.tstSpdS200.Enabled = false;
            this.tstSpdS200.Location = new System.Drawing.Point(16, 66);
            this.tstSpdS200.Name = "tstSpdS200";
            this.tstSpdS200.Size = new System.Drawing.Size(50, 17);
            this.tstSpdS200.TabIndex = 5;
            this.tstSpdS200.Text = "S200";
            this.tstSpdS200.UseVisualStyleBackColor = true;
            // tstSpdS100
            // 
            this.tstSpdS100.AutoSize = true;
            this.tstSpdS100.Enabled = false;
            this.tstSpdS100.Location = new System.Drawing.Point(15, MAX_TONE_CNT);
            this.tstSpdS100.Name = "tstSpdS100";
            this.tstSpdS100.Size = new System.Drawing.Size(50, 17);
            this.tstSpdS100.TabIndex = 4;
            this.tstSpdS100.Text = "S100";
            this.tstSpdS100.UseVisualStyleBackColor = true;
            //
            // grpBERTOptions
            //
            this.grpBERTOptions.Controls.Add(this.rdoCustom);
            this.grpBERTOptions.Controls.Add(this.lblMV);
            this.grpBERTOptions.Controls.Add(this.rdoSQTdflt);
            this.grpBERTOptions.Controls.Add(this.trackBarCustom);
            this.grpBERTOptions.Location = new System.Drawing.Point(8, 8);
            this.grpBERTOptions.Name = "grpBERTOptions";
            this.grpBERTOptions.Size = new System.Drawing.Size(179, 120);
            this.grpBERTOptions.TabIndex = 51;
            this.grpBERTOptions.TabStop = false;
            this.grpBERTOptions.Text = "Amplitude Level";
            // 
            // rdoCustom
            // 
            this.rdoCustom.Location = new System.Drawing.Point(98, 24);
            this.rdoCustom.Name = "rdoCustom";
            this.rdoCustom.Size = new System.Drawing.Size(74, 24);
            this.rdoCustom.TabIndex = 52;
            this.rdoCustom.Text = "Custom";
            this.cfgTonetoolTip.SetToolTip(this.rdoCustom, "Adjust for custom Test Output Amplitude Level");
            this.rdoCustom.CheckedChanged += new System.EventHandler(this.bertOption_CheckedChanged);
            // 
            // lblMV
            // 
            this.lblMV.Enabled = false;
            this.lblMV.Location = new System.Drawing.Point(42, 53);
            this.lblMV.Name = "lblMV";
            this.lblMV.Size = new System.Drawing.Size(97, 18);
            this.lblMV.TabIndex = 53;
            this.lblMV.Text = "560mV";
            this.lblMV.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // rdoSQTdflt
            // 
            this.rdoSQTdflt.Checked = true;
            this.rdoSQTdflt.Location = new System.Drawing.Point(8, 24);
            this.rdoSQTdflt.Name = "rdoSQTdflt";
            this.rdoSQTdflt.Size = new System.Drawing.Size(80, 24);
            this.rdoSQTdflt.TabIndex = 51;
            this.rdoSQTdflt.TabStop = true;
            this.rdoSQTdflt.Text = "Default";
            this.cfgTonetoolTip.SetToolTip(this.rdoSQTdflt,
                "Use default calibrated Test Output Amplitude Level");
            this.rdoSQTdflt.CheckedChanged += new System.EventHandler(this.bertOption_CheckedChanged);
            // 
            // trackBarCustom
            // 
            this.trackBarCustom.BackColor = System.Drawing.SystemColors.Control;
            this.trackBarCustom.Enabled = false;
            this.trackBarCustom.LargeChange = 1;
            this.trackBarCustom.Location = new System.Drawing.Point(6, 72);
            this.trackBarCustom.Maximum = MAXDACVAL;
            this.trackBarCustom.Name = "trackBarCustom";
            this.trackBarCustom.Size = new System.Drawing.Size(167, 45);
            this.trackBarCustom.TabIndex = 50;
            this.trackBarCustom.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.trackBarCustom.Value = 185;
            this.trackBarCustom.ValueChanged += new System.EventHandler(this.trackBarCustom_ValueChanged);
            // 
            // chkContMode
            // 
            this.chkContMode.Checked = true;
            this.chkContMode.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkContMode.Location = new System.Drawing.Point(8, 184);
            this.chkContMode.Name = "chkContMode";
            this.chkContMode.Size = new System.Drawing.Size(248, 24);
            this.chkContMode.TabIndex = 53;
            this.chkContMode.Text = "Stop Test at Target Confidence Level";
            this.cfgTonetoolTip.SetToolTip(this.chkContMode,
                "Test will stop at calculated target total bits received\r\nfor selected BER confidence level");
            this.chkContMode.CheckedChanged += new System.EventHandler(this.chkContMode_Click);
            // 
            // chkViewXL
            // 
            this.chkViewXL.Checked = true;
            this.chkViewXL.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkViewXL.Location = new System.Drawing.Point(8, 152);
            this.chkViewXL.Name = "chkViewXL";
            this.chkViewXL.Size = new System.Drawing.Size(152, 24);
            this.chkViewXL.TabIndex = 52;
            this.chkViewXL.Text = "Show Excel file";
            this.cfgTonetoolTip.SetToolTip(this.chkViewXL,
                "Make visible the Excel Rx test\r\nresults file while test is in progress");
            // 
            // lastSelectedTab
            // 
            this.lastSelectedTab.Location = new System.Drawing.Point(0, 0);
            this.lastSelectedTab.Name = "lastSelectedTab";
            this.lastSelectedTab.Size = new System.Drawing.Size(POLL_DELAY, 100);
            this.lastSelectedTab.TabIndex = 0;
            //
            // cfgTonetoolTip
            //
            this.cfgTonetoolTip.AutoPopDelay = 15000;
            this.cfgTonetoolTip.InitialDelay = 500;
            this.cfgTonetoolTip.IsBalloon = true;
            this.cfgTonetoolTip.ReshowDelay = 100;
            this.cfgTonetoolTip.ShowAlways = true;
            // 
            // pnlSITcentering
            //
            this.pnlSITcentering.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlSITcentering.Controls.Add(this.grpTxTest);
            this.pnlSITcentering.Controls.Add(this.grpTxMap);
            this.pnlSITcentering.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlSITcentering.Location = new System.Drawing.Point(8, 14);
            this.pnlSITcentering.Name = "pnlSITcentering";
            this.pnlSITcentering.Size = new System.Drawing.Size(832, 464);
            this.pnlSITcentering.TabIndex = 35;
            // 
            // grpTxMap
            //
            this.grpTxMap.BackColor = System.Drawing.Color.Transparent;
            this.grpTxMap.Controls.Add(this.btnExcel_map);
            this.grpTxMap.Controls.Add(this.btnGND1);
            this.grpTxMap.Controls.Add(this.btnTP1);
            this.grpTxMap.Controls.Add(this.btnGND2);
            this.grpTxMap.Controls.Add(this.btnTP2);
            this.grpTxMap.Controls.Add(this.btnGND0);
            this.grpTxMap.Controls.Add(this.btnCh1);
            this.grpTxMap.Controls.Add(this.btnTP0);
            this.grpTxMap.Controls.Add(this.pbCh1a);
            this.grpTxMap.Controls.Add(this.pbCh1b);
            this.grpTxMap.Controls.Add(this.pbHighlight);
            this.grpTxMap.Controls.Add(this.btnSITfpga);
            this.grpTxMap.Controls.Add(this.btnAuxTrig);
            this.grpTxMap.Controls.Add(this.btnSQTtrg);
            this.grpTxMap.Controls.Add(this.pbConnTrigger);
            this.grpTxMap.Controls.Add(this.pbSQTTopSitMap);
            this.grpTxMap.Controls.Add(this.pbSITSystemMapTop);
            this.grpTxMap.Controls.Add(this.btnLocalGPIB);
            this.grpTxMap.Controls.Add(this.btnSITlocal);
            this.grpTxMap.Controls.Add(this.pbConnSITlocal);
            this.grpTxMap.Controls.Add(this.btnFixConn);
            this.grpTxMap.Controls.Add(this.grpTestFixture);
            this.grpTxMap.Controls.Add(this.btnDUT_SIT);
            this.grpTxMap.Controls.Add(this.pbDUT1);
            this.grpTxMap.Controls.Add(this.pbDUT2);
            this.grpTxMap.Controls.Add(this.pbDUT0);
            this.grpTxMap.Controls.Add(this.pbConnFixture);
            this.grpTxMap.Controls.Add(this.grpScope);
            this.grpTxMap.Controls.Add(this.pbConnGPIB);
            this.grpTxMap.Controls.Add(this.grpSITlocal);
            this.grpTxMap.Controls.Add(this.grpSITSQT);
            this.grpTxMap.Controls.Add(this.lblSITmapUpdating);
            this.grpTxMap.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpTxMap.Location = new System.Drawing.Point(6, 16);
            this.grpTxMap.Name = "grpTxMap";
            this.grpTxMap.Size = new System.Drawing.Size(444, 248);
            this.grpTxMap.TabIndex = 19;
            this.grpTxMap.TabStop = false;
            this.grpTxMap.Text = "System Map";
            // 
            // lblSITmapUpdating
            // 
            this.lblSITmapUpdating.Anchor =
                ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top |
                                                      System.Windows.Forms.AnchorStyles.Right)));
            this.lblSITmapUpdating.BackColor = System.Drawing.SystemColors.Control;
            this.lblSITmapUpdating.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSITmapUpdating.ForeColor = System.Drawing.Color.Red;
            this.lblSITmapUpdating.Location = new System.Drawing.Point(359, 71);
            this.lblSITmapUpdating.Name = "lblSITmapUpdating";
            this.lblSITmapUpdating.Size = new System.Drawing.Size(72, 16);
            this.lblSITmapUpdating.TabIndex = 18;
            this.lblSITmapUpdating.Text = "Updating...";
            this.lblSITmapUpdating.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblSITmapUpdating.Visible = false;
            // 
            // grpSITSQT
            //
            this.grpSITSQT.BackColor = System.Drawing.Color.FromArgb(240, 178, 178);
            this.grpSITSQT.Controls.Add(this.label32);
            this.grpSITSQT.Location = new System.Drawing.Point(88, 112);
            this.grpSITSQT.Name = "grpSITSQT";
            this.grpSITSQT.Size = new System.Drawing.Size(64, 120);
            this.grpSITSQT.TabIndex = 69;
            this.grpSITSQT.TabStop = false;
            // 
            // label32
            //
            this.label32.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom |
                                                                          System.Windows.Forms.AnchorStyles.Left)
                                                                         |
                                                                         System.Windows.Forms.AnchorStyles.Right)));
            this.label32.BackColor = System.Drawing.Color.Transparent;
            this.label32.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label32.Location = new System.Drawing.Point(4, 104);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(56, 13);
            this.label32.TabIndex = 69;
            this.label32.Text = "SQT-SSIB";
            this.label32.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // grpSITlocal
            //
            this.grpSITlocal.BackColor = System.Drawing.Color.FromArgb(240, 178, 178);
            this.grpSITlocal.Controls.Add(this.label31);
            this.grpSITlocal.Location = new System.Drawing.Point(16, 16);
            this.grpSITlocal.Name = "grpSITlocal";
            this.grpSITlocal.Size = new System.Drawing.Size(64, 216);
            this.grpSITlocal.TabIndex = 67;
            this.grpSITlocal.TabStop = false;
            // 
            // label31
            //
            this.label31.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom |
                                                                          System.Windows.Forms.AnchorStyles.Left)
                                                                         |
                                                                         System.Windows.Forms.AnchorStyles.Right)));
            this.label31.BackColor = System.Drawing.Color.Transparent;
            this.label31.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label31.Location = new System.Drawing.Point(8, POLL_DELAY);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(48, 11);
            this.label31.TabIndex = MAX_OUT_DELTA;
            this.label31.Text = "PC";
            this.label31.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pbConnGPIB
            //
            this.pbConnGPIB.BackColor = System.Drawing.Color.Gray;
            this.pbConnGPIB.BorderStyle = BorderStyle.FixedSingle;
            this.pbConnGPIB.Location = new System.Drawing.Point(64, 47);
            this.pbConnGPIB.Name = "pbConnGPIB";
            this.pbConnGPIB.Size = new System.Drawing.Size(MAX_TONE_CNT, 8);
            this.pbConnGPIB.TabIndex = 68;
            this.pbConnGPIB.TabStop = false;
            // 
            // grpScope
            //
            this.grpScope.BackColor = System.Drawing.Color.FromArgb(240, 178, 178);
            this.grpScope.Controls.Add(this.groupBox16);
            this.grpScope.Location = new System.Drawing.Point(88, 16);
            this.grpScope.Name = "grpScope";
            this.grpScope.Size = new System.Drawing.Size(336, 96);
            this.grpScope.TabIndex = 66;
            this.grpScope.TabStop = false;
            // 
            // groupBox16
            //
            this.groupBox16.Controls.Add(this.lblScopeTitle);
            this.groupBox16.Location = new System.Drawing.Point(0, 0);
            this.groupBox16.Name = "groupBox16";
            this.groupBox16.Size = new System.Drawing.Size(336, 23);
            this.groupBox16.TabIndex = 67;
            this.groupBox16.TabStop = false;
            // 
            // lblScopeTitle
            //
            this.lblScopeTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom |
                                                                                System.Windows.Forms.AnchorStyles.Left)
                                                                               |
                                                                               System.Windows.Forms.AnchorStyles.Right)))
                ;
            this.lblScopeTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblScopeTitle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblScopeTitle.Location = new System.Drawing.Point(8, 7);
            this.lblScopeTitle.Name = "lblScopeTitle";
            this.lblScopeTitle.Size = new System.Drawing.Size(320, 24);
            this.lblScopeTitle.TabIndex = 1;
            this.lblScopeTitle.Text = "Scope";
            this.lblScopeTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pbConnFixture
            //
            this.pbConnFixture.BackColor = System.Drawing.Color.FromArgb(240, 209, 178);
            this.pbConnFixture.BorderStyle = BorderStyle.FixedSingle;
            this.pbConnFixture.Location = new System.Drawing.Point(128, 186);
            this.pbConnFixture.Name = "pbConnFixture";
            this.pbConnFixture.Size = new System.Drawing.Size(40, 8);
            this.pbConnFixture.TabIndex = 71;
            this.pbConnFixture.TabStop = false;
            // 
            // pbDUT0
            //
            this.pbDUT0.BackColor = System.Drawing.Color.FromArgb(240, 209, 178);
            this.pbDUT0.BorderStyle = BorderStyle.FixedSingle;
            this.pbDUT0.Location = new System.Drawing.Point(248, 192);
            this.pbDUT0.Name = "pbDUT0";
            this.pbDUT0.Size = new System.Drawing.Size(24, 24);
            this.pbDUT0.TabIndex = 46;
            this.pbDUT0.TabStop = false;
            // 
            // pbDUT2
            //
            this.pbDUT2.BackColor = System.Drawing.Color.FromArgb(240, 209, 178);
            this.pbDUT2.BorderStyle = BorderStyle.FixedSingle;
            this.pbDUT2.Location = new System.Drawing.Point(312, 192);
            this.pbDUT2.Name = "pbDUT2";
            this.pbDUT2.Size = new System.Drawing.Size(24, 24);
            this.pbDUT2.TabIndex = 49;
            this.pbDUT2.TabStop = false;
            // 
            // pbDUT1
            //
            this.pbDUT1.BackColor = System.Drawing.Color.FromArgb(240, 209, 178);
            this.pbDUT1.BorderStyle = BorderStyle.FixedSingle;
            this.pbDUT1.Location = new System.Drawing.Point(280, 192);
            this.pbDUT1.Name = "pbDUT1";
            this.pbDUT1.Size = new System.Drawing.Size(24, 24);
            this.pbDUT1.TabIndex = 48;
            this.pbDUT1.TabStop = false;
            // 
            // btnDUT_SIT
            //
            this.btnDUT_SIT.BackColor = System.Drawing.Color.FromArgb(240, 240, 178);
            this.btnDUT_SIT.Enabled = false;
            this.btnDUT_SIT.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDUT_SIT.Location = new System.Drawing.Point(160, 208);
            this.btnDUT_SIT.Name = "btnDUT_SIT";
            this.btnDUT_SIT.Size = new System.Drawing.Size(264, 24);
            this.btnDUT_SIT.TabIndex = 16;
            this.btnDUT_SIT.Text = "UUT";
            this.btnDUT_SIT.UseVisualStyleBackColor = false;
            // 
            // grpTestFixture
            //
            this.grpTestFixture.BackColor = System.Drawing.Color.FromArgb(240, 240, 178);
            this.grpTestFixture.Controls.Add(this.lbSITfixture);
            this.grpTestFixture.Controls.Add(this.pictureBox13);
            this.grpTestFixture.Controls.Add(this.grpSITport2);
            this.grpTestFixture.Controls.Add(this.grpSITport1);
            this.grpTestFixture.Controls.Add(this.grpSITport0);
            this.grpTestFixture.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpTestFixture.Location = new System.Drawing.Point(160, 112);
            this.grpTestFixture.Name = "grpTestFixture";
            this.grpTestFixture.Size = new System.Drawing.Size(264, 88);
            this.grpTestFixture.TabIndex = 47;
            this.grpTestFixture.TabStop = false;
            // 
            // grpSITport0
            //
            this.grpSITport0.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top |
                                                                              System.Windows.Forms.AnchorStyles.Bottom)
                                                                             |
                                                                             System.Windows.Forms.AnchorStyles.Right)))
                ;
            this.grpSITport0.BackColor = System.Drawing.Color.Gray;
            this.grpSITport0.Controls.Add(this.chkSITport0);
            this.grpSITport0.Location = new System.Drawing.Point(0, 0);
            this.grpSITport0.Name = "grpSITport0";
            this.grpSITport0.Size = new System.Drawing.Size(88, 72);
            this.grpSITport0.TabIndex = 56;
            this.grpSITport0.TabStop = false;
            // 
            // chkSITport0
            //
            this.chkSITport0.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkSITport0.Enabled = false;
            this.chkSITport0.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.chkSITport0.Location = new System.Drawing.Point(5, 49);
            this.chkSITport0.Name = "chkSITport0";
            this.chkSITport0.Size = new System.Drawing.Size(77, 18);
            this.chkSITport0.TabIndex = 74;
            this.chkSITport0.Text = "Port 0";
            this.chkSITport0.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkSITport0.CheckedChanged += new System.EventHandler(this.chkSITport0_CheckedChanged);
            // 
            // grpSITport1
            //
            this.grpSITport1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top |
                                                                              System.Windows.Forms.AnchorStyles.Bottom)
                                                                             |
                                                                             System.Windows.Forms.AnchorStyles.Right)))
                ;
            this.grpSITport1.BackColor = System.Drawing.Color.Gray;
            this.grpSITport1.Controls.Add(this.chkSITport1);
            this.grpSITport1.Location = new System.Drawing.Point(88, 0);
            this.grpSITport1.Name = "grpSITport1";
            this.grpSITport1.Size = new System.Drawing.Size(88, 72);
            this.grpSITport1.TabIndex = 55;
            this.grpSITport1.TabStop = false;
            // 
            // chkSITport1
            //
            this.chkSITport1.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkSITport1.Enabled = false;
            this.chkSITport1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.chkSITport1.Location = new System.Drawing.Point(5, 49);
            this.chkSITport1.Name = "chkSITport1";
            this.chkSITport1.Size = new System.Drawing.Size(77, 18);
            this.chkSITport1.TabIndex = 75;
            this.chkSITport1.Text = "Port 1";
            this.chkSITport1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkSITport1.CheckedChanged += new System.EventHandler(this.chkSITport1_CheckedChanged);
            // 
            // grpSITport2
            //
            this.grpSITport2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top |
                                                                              System.Windows.Forms.AnchorStyles.Bottom)
                                                                             |
                                                                             System.Windows.Forms.AnchorStyles.Right)))
                ;
            this.grpSITport2.BackColor = System.Drawing.Color.Gray;
            this.grpSITport2.Controls.Add(this.chkSITport2);
            this.grpSITport2.Location = new System.Drawing.Point(176, 0);
            this.grpSITport2.Name = "grpSITport2";
            this.grpSITport2.Size = new System.Drawing.Size(88, 72);
            this.grpSITport2.TabIndex = 50;
            this.grpSITport2.TabStop = false;
            // 
            // chkSITport2
            //
            this.chkSITport2.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkSITport2.Enabled = false;
            this.chkSITport2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.chkSITport2.Location = new System.Drawing.Point(5, 49);
            this.chkSITport2.Name = "chkSITport2";
            this.chkSITport2.Size = new System.Drawing.Size(77, 18);
            this.chkSITport2.TabIndex = 75;
            this.chkSITport2.Text = "Port 2";
            this.chkSITport2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkSITport2.CheckedChanged += new System.EventHandler(this.chkSITport2_CheckedChanged);
            // 
            // pictureBox13
            //
            this.pictureBox13.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top |
                                                                                System.Windows.Forms.AnchorStyles.Left)
                                                                               |
                                                                               System.Windows.Forms.AnchorStyles.Right)))
                ;
            this.pictureBox13.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox13.Location = new System.Drawing.Point(0, 0);
            this.pictureBox13.Name = "pictureBox13";
            this.pictureBox13.Size = new System.Drawing.Size(264, 6);
            this.pictureBox13.TabIndex = 48;
            this.pictureBox13.TabStop = false;
            // 
            // lbSITfixture
            //
            this.lbSITfixture.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom |
                                                                                System.Windows.Forms.AnchorStyles.Left)
                                                                               |
                                                                               System.Windows.Forms.AnchorStyles.Right)))
                ;
            this.lbSITfixture.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbSITfixture.Location = new System.Drawing.Point(24, 72);
            this.lbSITfixture.Name = "lbSITfixture";
            this.lbSITfixture.Size = new System.Drawing.Size(216, 11);
            this.lbSITfixture.TabIndex = 0;
            this.lbSITfixture.Text = "Test Fixture";
            this.lbSITfixture.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnFixConn
            //
            this.btnFixConn.BackColor = System.Drawing.Color.FromArgb(240, 240, 178);
            this.btnFixConn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFixConn.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnFixConn.Location = new System.Drawing.Point(95, 183);
            this.btnFixConn.Name = "btnFixConn";
            this.btnFixConn.Size = new System.Drawing.Size(50, 31);
            this.btnFixConn.TabIndex = 42;
            this.btnFixConn.Text = "Fixture conn.";
            this.btnFixConn.UseVisualStyleBackColor = false;
            // 
            // pbConnSITlocal
            //
            this.pbConnSITlocal.BackColor = System.Drawing.Color.Gray;
            this.pbConnSITlocal.BorderStyle = BorderStyle.FixedSingle;
            this.pbConnSITlocal.Location = new System.Drawing.Point(64, 161);
            this.pbConnSITlocal.Name = "pbConnSITlocal";
            this.pbConnSITlocal.Size = new System.Drawing.Size(40, 8);
            this.pbConnSITlocal.TabIndex = 70;
            this.pbConnSITlocal.TabStop = false;
            // 
            // btnSITlocal
            //
            this.btnSITlocal.BackColor = System.Drawing.Color.FromArgb(230, 127, 127);
            this.btnSITlocal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSITlocal.Location = new System.Drawing.Point(24, 89);
            this.btnSITlocal.Name = "btnSITlocal";
            this.btnSITlocal.Size = new System.Drawing.Size(48, 88);
            this.btnSITlocal.TabIndex = 42;
            this.btnSITlocal.Text = "PC Ctrl";
            this.btnSITlocal.UseVisualStyleBackColor = false;
            this.btnSITlocal.BackColorChanged += new System.EventHandler(this.grpSITLocal_ColorCheck);
            // 
            // btnLocalGPIB
            //
            this.btnLocalGPIB.BackColor = System.Drawing.Color.FromArgb(230, 127, 127);
            this.btnLocalGPIB.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLocalGPIB.Location = new System.Drawing.Point(24, 33);
            this.btnLocalGPIB.Name = "btnLocalGPIB";
            this.btnLocalGPIB.Size = new System.Drawing.Size(48, 48);
            this.btnLocalGPIB.TabIndex = 41;
            this.btnLocalGPIB.Text = "INST";
            this.btnLocalGPIB.UseVisualStyleBackColor = false;
            this.btnLocalGPIB.BackColorChanged += new System.EventHandler(this.grpSITLocal_ColorCheck);
            // 
            // pbSITSystemMapTop
            //
            this.pbSITSystemMapTop.BackColor = System.Drawing.SystemColors.Control;
            this.pbSITSystemMapTop.Location = new System.Drawing.Point(14, 16);
            this.pbSITSystemMapTop.Name = "pbSITSystemMapTop";
            this.pbSITSystemMapTop.Size = new System.Drawing.Size(411, 6);
            this.pbSITSystemMapTop.TabIndex = 49;
            this.pbSITSystemMapTop.TabStop = false;
            // 
            // pbSQTTopSitMap
            //
            this.pbSQTTopSitMap.BackColor = System.Drawing.SystemColors.Control;
            this.pbSQTTopSitMap.Location = new System.Drawing.Point(88, 111);
            this.pbSQTTopSitMap.Name = "pbSQTTopSitMap";
            this.pbSQTTopSitMap.Size = new System.Drawing.Size(72, 7);
            this.pbSQTTopSitMap.TabIndex = 1;
            this.pbSQTTopSitMap.TabStop = false;
            // 
            // pbConnTrigger
            //
            this.pbConnTrigger.BackColor = System.Drawing.Color.FromArgb(240, 209, 178);
            this.pbConnTrigger.BorderStyle = BorderStyle.FixedSingle;
            this.pbConnTrigger.Location = new System.Drawing.Point(116, 88);
            this.pbConnTrigger.Name = "pbConnTrigger";
            this.pbConnTrigger.Size = new System.Drawing.Size(8, 40);
            this.pbConnTrigger.TabIndex = 72;
            this.pbConnTrigger.TabStop = false;
            // 
            // btnSQTtrg
            //
            this.btnSQTtrg.BackColor = System.Drawing.Color.FromArgb(240, 240, 178);
            this.btnSQTtrg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSQTtrg.Location = new System.Drawing.Point(95, 124);
            this.btnSQTtrg.Name = "btnSQTtrg";
            this.btnSQTtrg.Size = new System.Drawing.Size(50, 24);
            this.btnSQTtrg.TabIndex = 43;
            this.btnSQTtrg.Text = "Trig";
            this.btnSQTtrg.UseVisualStyleBackColor = false;
            // 
            // btnAuxTrig
            //
            this.btnAuxTrig.BackColor = System.Drawing.Color.FromArgb(240, 240, 178);
            this.btnAuxTrig.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAuxTrig.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAuxTrig.Location = new System.Drawing.Point(95, 56);
            this.btnAuxTrig.Name = "btnAuxTrig";
            this.btnAuxTrig.Size = new System.Drawing.Size(50, 48);
            this.btnAuxTrig.TabIndex = 68;
            this.btnAuxTrig.Text = "Aux Trig In";
            this.btnAuxTrig.UseVisualStyleBackColor = false;
            // 
            // btnSITfpga
            //
            this.btnSITfpga.BackColor = System.Drawing.Color.FromArgb(230, 127, 127);
            this.btnSITfpga.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSITfpga.Location = new System.Drawing.Point(95, 155);
            this.btnSITfpga.Name = "btnSITfpga";
            this.btnSITfpga.Size = new System.Drawing.Size(50, 21);
            this.btnSITfpga.TabIndex = 43;
            this.btnSITfpga.Text = "A-1";
            this.btnSITfpga.UseVisualStyleBackColor = false;
            this.btnSITfpga.BackColorChanged += new System.EventHandler(this.grpSITSQT_ColorCheck);
            // 
            // pbHighlight
            //
            this.pbHighlight.BackColor = System.Drawing.Color.MediumPurple;
            this.pbHighlight.BorderStyle = BorderStyle.FixedSingle;
            this.pbHighlight.Location = new System.Drawing.Point(163, 70);
            this.pbHighlight.Name = "pbHighlight";
            this.pbHighlight.Size = new System.Drawing.Size(41, 90);
            this.pbHighlight.TabIndex = 73;
            this.pbHighlight.TabStop = false;
            this.pbHighlight.Visible = false;
            // 
            // pbCh1b
            //
            this.pbCh1b.BackColor = System.Drawing.Color.FromArgb(240, 209, 178);
            this.pbCh1b.BorderStyle = BorderStyle.FixedSingle;
            this.pbCh1b.Location = new System.Drawing.Point(187, 82);
            this.pbCh1b.Name = "pbCh1b";
            this.pbCh1b.Size = new System.Drawing.Size(7, 56);
            this.pbCh1b.TabIndex = 54;
            this.pbCh1b.TabStop = false;
            this.pbCh1b.Visible = false;
            // 
            // pbCh1a
            //
            this.pbCh1a.BackColor = System.Drawing.Color.FromArgb(240, 209, 178);
            this.pbCh1a.BorderStyle = BorderStyle.FixedSingle;
            this.pbCh1a.Location = new System.Drawing.Point(173, 82);
            this.pbCh1a.Name = "pbCh1a";
            this.pbCh1a.Size = new System.Drawing.Size(7, 56);
            this.pbCh1a.TabIndex = 55;
            this.pbCh1a.TabStop = false;
            this.pbCh1a.Visible = false;
            // 
            // btnTP0
            //
            this.btnTP0.BackColor = System.Drawing.Color.FromArgb(240, 240, 178);
            this.btnTP0.Enabled = false;
            this.btnTP0.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTP0.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnTP0.Location = new System.Drawing.Point(165, 122);
            this.btnTP0.Name = "btnTP0";
            this.btnTP0.Size = new System.Drawing.Size(37, 35);
            this.btnTP0.TabIndex = 52;
            this.btnTP0.Text = "+  – TP";
            this.btnTP0.UseVisualStyleBackColor = false;
            // 
            // btnCh1
            //
            this.btnCh1.BackColor = System.Drawing.Color.FromArgb(240, 240, 178);
            this.btnCh1.Enabled = false;
            this.btnCh1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCh1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCh1.Location = new System.Drawing.Point(161, 56);
            this.btnCh1.Name = "btnCh1";
            this.btnCh1.Size = new System.Drawing.Size(42, 48);
            this.btnCh1.TabIndex = 57;
            this.btnCh1.Text = "Test Prob";
            this.btnCh1.UseVisualStyleBackColor = false;
            // 
            // btnGND0
            //
            this.btnGND0.BackColor = System.Drawing.Color.FromArgb(240, 240, 178);
            this.btnGND0.Enabled = false;
            this.btnGND0.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGND0.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnGND0.Location = new System.Drawing.Point(205, 123);
            this.btnGND0.Name = "btnGND0";
            this.btnGND0.Size = new System.Drawing.Size(37, 35);
            this.btnGND0.TabIndex = 53;
            this.btnGND0.Text = "GND";
            this.btnGND0.UseVisualStyleBackColor = false;
            // 
            // btnTP2
            //
            this.btnTP2.BackColor = System.Drawing.Color.FromArgb(240, 240, 178);
            this.btnTP2.Enabled = false;
            this.btnTP2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTP2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnTP2.Location = new System.Drawing.Point(341, 123);
            this.btnTP2.Name = "btnTP2";
            this.btnTP2.Size = new System.Drawing.Size(37, 35);
            this.btnTP2.TabIndex = 52;
            this.btnTP2.Text = "+  – TP";
        }
    }
}
