/*
 * Drives the main form's configuration features on an STA thread: saving settings to a config file
 * and reloading them in a fresh form, deriving the shared output range from per-connection
 * calibration tables, the auto-level search, and the scope-based automatic calibration. Each test
 * builds frmMain instances, reaches private controls and handlers by name through FormHelper.Field
 * and FormHelper.Call, and closes the forms when done. Message box texts are checked through
 * FormHelper.Boxes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SqtTests
{
    public class ConfigureTests
    {
        [Fact]
        public void Saved_settings_come_back_at_the_next_start()
        {
            // The config file sits beside the test binaries. The test deletes it at the end so a
            // later run or test does not start from the saved values.
            string cfgFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SQT_MOD.cfg");
            FormHelper.RunSta(() =>
            {
                sqtMain.frmMain form = new sqtMain.frmMain();
                // Checked is set by hand because calling the handler by reflection does not change
                // it, so the handler sees the Configure option as chosen.
                FormHelper.Field<RadioButton>(form, "btnConfigure").Checked = true;
                FormHelper.Call(form, "btnConfigure_Click", form, EventArgs.Empty);
                Assert.True(int.Parse(FormHelper.Field<TextBox>(form, "txtBoxDfltLevel").Text) > 0);   // levels shown in differential mode
                // Two different values are used, so the reload checks below would catch the two
                // fields being swapped.
                FormHelper.Field<NumericUpDown>(form, "bSpdUpDwn").Value = 5;
                FormHelper.Field<NumericUpDown>(form, "spdWAckUpDwn").Value = 3;
                FormHelper.Call(form, "btnCalSaveCgs_Click", form, EventArgs.Empty);   // answers Yes: create the file
                // The first form is closed before the second is built, so the second form can only
                // get these values from what was saved to disk.
                FormHelper.Close(form);
                Assert.True(File.Exists(cfgFile));

                // A freshly started form must load bSpdUpDwn and spdWAckUpDwn from the file rather
                // than from its defaults.
                form = new sqtMain.frmMain();
                try
                {
                    Assert.Equal(5, FormHelper.Field<NumericUpDown>(form, "bSpdUpDwn").Value);
                    Assert.Equal(3, FormHelper.Field<NumericUpDown>(form, "spdWAckUpDwn").Value);
                }
                finally
                {
                    FormHelper.Close(form);
                    // Deleting in finally keeps the saved file out of other tests even when an
                    // assertion fails.
                    File.Delete(cfgFile);
                }
            });
        }

        [Fact]
        public void A_new_calibration_limits_the_levels_to_what_every_connection_can_reach()
        {
            FormHelper.RunSta(() =>
            {
                sqtMain.frmMain form = new sqtMain.frmMain();
                try
                {
                    // The form's own Config instance is edited directly, so Calibration and the
                    // form's handlers work on these values.
                    LantaVel.Config cfg = FormHelper.Field<LantaVel.Config>(form, "cfgData");
                    int[] rdac = { 0, 60, 120, 180, 255 };
                    LantaVel.CONN_NUM[] conns = { LantaVel.CONN_NUM.CONN1, LantaVel.CONN_NUM.CONN2, LantaVel.CONN_NUM.CONN3 };
                    // Connections 1 and 3 get 800, 620, 440, 260 and 35 mV at RDAC 0, 60, 120, 180
                    // and 255. Connection 2 gets 780, 600, 420, 240 and 15.
                    for (int c = 0; c < 3; c++)
                        for (int pt = 0; pt < 5; pt++)
                        {
                            // 3 mV less a step from 800 mV; connection 2 is 20 mV lower throughout
                            cfg.GetConnCfgData(conns[c]).VoutLevel(0, pt, 800 - 3 * rdac[pt] - (c == 1 ? 20 : 0));
                            cfg.GetConnCfgData(conns[c]).RdacCalSet(0, pt, rdac[pt]);
                        }
                    int lowest, highest;
                    // Calibration yields the range that all three connections share. The lowest is
                    // the maximum of their bottom points, max(35, 15, 35) = 35, and the highest is
                    // the minimum of their top points, min(800, 780, 800) = 780. MaxOutputLevel is
                    // expected to follow that highest value.
                    cfg.Calibration(true, out lowest, out highest);
                    Assert.Equal(35, lowest);       // the highest of the bottom levels (800 - 3 * 255)
                    Assert.Equal(780, highest);     // the lowest of the top levels
                    Assert.Equal(780, cfg.MaxOutputLevel);

                    // Resetting one level of connection 2 touches neither connection 1 nor the
                    // EEPROM slots of the other levels (LOW is slot 11, MAX slot 5).
                    VPSILib.VpLIB lib = form.qSQT.qpSQT;
                    // Known values go into slots 5 and 11 of connection 2's EEPROM first, so the
                    // reads afterwards show which slot the reset rewrote.
                    lib.SQT_WrtEEMem(2, 5, 33);
                    lib.SQT_WrtEEMem(2, 11, 44);
                    // Index 3 selects calibration point 3 (RDAC 180), where connection 1 holds 800
                    // - 3 * 180 = 260 mV and connection 2 held 240 before the reset.
                    FormHelper.Field<ComboBox>(form, "cmboConn2Sel").SelectedIndex = 3;
                    FormHelper.Call(form, "btnCon2Reset_Click", form, EventArgs.Empty);
                    Assert.Equal(280, cfg.GetConnCfgData(LantaVel.CONN_NUM.CONN2).VoutLevel(0, 3));
                    Assert.Equal(260, cfg.GetConnCfgData(LantaVel.CONN_NUM.CONN1).VoutLevel(0, 3));
                    // The reset is expected to write 190 over the 44 in slot 11, while slot 5
                    // keeps its 33.
                    Assert.Equal(190, lib.SQT_RdEEMem(2, 11));
                    Assert.Equal(33, lib.SQT_RdEEMem(2, 5));

                    // A level typed that is not a number is not stored.
                    FormHelper.Field<ComboBox>(form, "cmboConn1Sel").SelectedIndex = 3;
                    FormHelper.Field<TextBox>(form, "txtBoxCon1MvLvl").Text = "x";
                    // The set handler must reject text that does not parse and leave the 260 in
                    // place.
                    FormHelper.Call(form, "btnCon1Set_Click", form, EventArgs.Empty);
                    Assert.Equal(260, cfg.GetConnCfgData(LantaVel.CONN_NUM.CONN1).VoutLevel(0, 3));
                    // The amplitude mode handler is called with null event args, and the box must
                    // still read x afterwards rather than a converted value.
                    FormHelper.Call(form, "peakAmplitude_MouseUp", form, null);   // nor doubled by the amplitude mode
                    Assert.Equal("x", FormHelper.Field<TextBox>(form, "txtBoxCon1MvLvl").Text);
                }
                finally
                {
                    FormHelper.Close(form);
                }
            });
        }

        [Fact]
        public void Auto_level_finds_the_highest_rdac_setting_the_uut_still_receives_cleanly()
        {
            FormHelper.RunSta(() =>
            {
                sqtMain.frmMain form = new sqtMain.frmMain();
                try
                {
                    // As btnAutoFind_Click builds it, run on one connection without showing the dialog.
                    LantaVel.Connection c1 = FormHelper.Field<LantaVel.Connection>(form, "Connector1"), c2 = FormHelper.Field<LantaVel.Connection>(form, "Connector2"), c3 = FormHelper.Field<LantaVel.Connection>(form, "Connector3");
                    Button autoSet = FormHelper.Field<Button>(form, "btnAutoSet");
                    // The Level constructor takes the button and the connections by ref, so they
                    // are held in locals first.
                    LantaVel.Level level = new LantaVel.Level(null, ref autoSet, FormHelper.Field<LantaVel.Config>(form, "cfgData"), 3, ref c1, ref c2, ref c3);
                    level.InitConnections(null, true, true, true);
                    level.StartStopConns(1, 3, false);
                    FormHelper.Call(level, "rdoBtnSingle_Click", level, EventArgs.Empty);
                    // Once FindLevels returns, its result is read back from connection 1's TST_LVL
                    // calibration point for PHY 0.
                    level.FindLevels();

                    int rdac = c1.configData.RdacCalGet(0, (int)LantaVel.OUT_LVL.TST_LVL);
                    // The found RDAC must lie above 230 and at most 240. If it does not, the
                    // message shows the value found.
                    Assert.True(rdac > 230 && rdac <= 240, "found RDAC " + rdac);     // the stand-in UUT errs above 240
                    // MarginLevel must be the value RdacVal gives for the found RDAC, not the raw
                    // RDAC.
                    Assert.Equal(c1.configData.RdacVal(0, rdac), level.MarginLevel);

                    // Auto Set Level Start on the receive options runs on the form's own thread; Stop at its first status.
                    int ui = Environment.CurrentManagedThreadId;
                    System.Collections.Generic.List<int> threads = new System.Collections.Generic.List<int>();
                    // On the first status change the handler presses Stop. It then records the
                    // thread of every change, including that first one.
                    FormHelper.Field<Label>(form, "lblBERTresult").TextChanged += (s, e) =>
                    {
                        if (threads.Count == 0) FormHelper.Call(form, "btnAutoStop_Click", form, EventArgs.Empty);
                        threads.Add(Environment.CurrentManagedThreadId);
                    };
                    // Reading Handle creates the window handle, which marshalling calls onto the
                    // form's thread needs before the run starts.
                    IntPtr handle = form.Handle;
                    FormHelper.Call(form, "btnAutoSet_Click", form, EventArgs.Empty);
                    // Messages are pumped in 100 ms steps for up to 600 rounds, about 60 s, until
                    // btnRcvOptsNext is enabled again, which the test takes as the end of the run.
                    for (int i = 0; i < 600 && !FormHelper.Field<Button>(form, "btnRcvOptsNext").Enabled; i++)
                        FormHelper.Pump(100);
                    Assert.NotEmpty(threads);
                    // Every status update must have arrived on the test's own thread, which is the
                    // form's thread.
                    Assert.All(threads, t => Assert.Equal(ui, t));
                }
                finally
                {
                    FormHelper.Close(form);
                }
            });
        }

        [Fact]
        public void Automatic_calibration_measures_each_point_on_the_scope_and_verifies_the_levels()
        {
            FormHelper.RunSta(() =>
            {
                sqtMain.frmMain form = new sqtMain.frmMain();
                try
                {
                    LantaVel.ConfigData c1 = FormHelper.Field<LantaVel.Config>(form, "cfgData").GetConnCfgData(LantaVel.CONN_NUM.CONN1);
                    int before = c1.VoutLevel(0, 0);
                    // AutoCal takes the connection number. With no instrument resource open it
                    // reports the missing scope and leaves the calibration unchanged.
                    FormHelper.Call(form, "AutoCal", 1);                  // Ctrl+click on C-1's Set, no scope opened
                    Assert.StartsWith("Scope not found!", FormHelper.Boxes.Last());
                    Assert.Equal(before, c1.VoutLevel(0, 0));

                    // Opening the VISA resource on the channel lets the second AutoCal call find a
                    // scope.
                    Assert.True(form.qSQT.viChannel.OpenResource("GPIB0::7::INSTR"));
                    FormHelper.Call(form, "AutoCal", 1);
                    // Each stored level is half the measured peak-to-peak value, using integer
                    // division. For RDAC 0 that is 1560 / 2 = 780, and for RDAC 100 it is (1560 -
                    // 600) / 2 = 480.
                    for (int point = 0; point < 5; point++)               // the stand-in's output: 1560 - 6 * RDAC mV p-p
                        Assert.Equal((1560 - 6 * c1.RdacCalGet(0, point)) / 2, c1.VoutLevel(0, point));
                    // The verification step must report the readings for both 650mv and 200mv in a
                    // box that starts with Results:.
                    Assert.Contains(FormHelper.Boxes, b => b.StartsWith("Results:") && b.Contains("650mv = ") && b.Contains("200mv = "));
                }
                finally
                {
                    FormHelper.Close(form);
                }
            });
        }
    }
}
