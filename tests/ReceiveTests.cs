/*
 * Runs the main form's receive test flow end to end: naming the UUT, stepping through the file and
 * options screens, and starting the polling loop. It then reads the result label, the port
 * counters and the saved report. Setup shortens connection 1's run to 2 seconds and picks the BERT
 * receive mode. RunReceive drives the screens in order and returns the one report whose name
 * carries the UUT. A further test checks that the path buttons take the folder and the name from
 * the save dialog's answer.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SqtTests
{
    public class ReceiveTests
    {
        private static void Click(object form, string button)
        {
            // Handlers are found by the control name plus _Click and are called with the form as
            // sender.
            FormHelper.Call(form, button + "_Click", form, EventArgs.Empty);
        }

        // A receive run: the UUT name, the options, Start; returns the saved report.
        private static string RunReceive(sqtMain.frmMain form, string uut)
        {
            FormHelper.Field<TextBox>(form, "txtBERTUUT").Text = uut;
            // Each step depends on the one before it: the options tab must be visible before its
            // Next button is pressed.
            Click(form, "btnRcvFileNext");
            Assert.True(FormHelper.Field<TabControl>(form, "RcvOptions").Visible);
            Click(form, "btnRcvOptsNext");
            Click(form, "btnPolling");          // Start: verify the UUT, run the loop
            // The path box may hold backslashes, and these are turned into / before the folder is
            // listed.
            string folder = FormHelper.Field<TextBox>(form, "tbRxPath").Text.Replace('\\', '/');
            // Single requires exactly one report for this UUT. A leftover report from an earlier
            // run with the same name would fail the test, which is why each test deletes its
            // report.
            return Directory.GetFiles(folder, "receiveResults_" + uut + "_*.xlsm").Single();
        }

        // The receive screen, with 2 s of test a port.
        private static LantaVel.Config Setup(sqtMain.frmMain form)
        {
            LantaVel.Config cfg = FormHelper.Field<LantaVel.Config>(form, "cfgData");
            // Only connection 1's run time is shortened, and the assertions read the port 0
            // results.
            cfg.GetConnCfgData(LantaVel.CONN_NUM.CONN1).SecsToRun = 2;
            FormHelper.Field<RadioButton>(form, "rxSelBertBtn").Checked = true;
            return cfg;
        }

        [Fact]
        public void A_short_receive_test_passes_and_its_report_is_saved()
        {
            FormHelper.RunSta(() =>
            {
                sqtMain.frmMain form = new sqtMain.frmMain();
                try
                {
                    Setup(form);
                    // With the UUT name cleared, the first Next must refuse to advance.
                    FormHelper.Field<TextBox>(form, "txtBERTUUT").Text = "";
                    int boxes = FormHelper.Boxes.Count;
                    Click(form, "btnRcvFileNext");      // no UUT name: a warning, and the screen stays
                    // The group box must not have taken the title it gets on advancing.
                    Assert.NotEqual("Receive Test Setup - 2", FormHelper.Field<GroupBox>(form, "grpRcvTest").Text);
                    Assert.True(FormHelper.Boxes.Count > boxes);
                    // Port 0 unchecked on the first screen: the options screen's port boxes can be chosen, and port 0 is again.
                    FormHelper.Field<CheckBox>(form, "chkTstP0").Checked = false;
                    Assert.True(FormHelper.Field<CheckBox>(form, "rcvChkPort0").Enabled && FormHelper.Field<CheckBox>(form, "rcvChkPort1").Enabled);
                    FormHelper.Field<CheckBox>(form, "rcvChkPort0").Checked = true;
                    // Checking port 0 on the options screen checks it again on the first screen,
                    // so the two boxes stay linked in that direction.
                    Assert.True(FormHelper.Field<CheckBox>(form, "chkTstP0").Checked);
                    string report = RunReceive(form, "UUT7");

                    Assert.Equal("PASS", FormHelper.Field<Label>(form, "lblBERTresult").Text);
                    // A pass also needs a nonzero received total on port 0.
                    Assert.True(long.Parse(FormHelper.Field<TextBox>(form, "txtPort0TotRecv").Text) > 0);
                    string text = File.ReadAllText(report);
                    // The report text holds cell references, each followed by a tab and its value:
                    // B2 holds the UUT name, and B6 and E9 both carry PASS.
                    Assert.Contains("B2\tUUT7", text);
                    Assert.Contains("B6\tPASS", text);
                    Assert.Contains("E9\tPASS", text);
                    File.Delete(report);
                }
                finally
                {
                    FormHelper.Close(form);
                }
            });
        }

        [Fact]
        public void A_test_level_the_uut_cannot_receive_gives_errors_and_fails()
        {
            FormHelper.RunSta(() =>
            {
                sqtMain.frmMain form = new sqtMain.frmMain();
                try
                {
                    LantaVel.Config cfg = Setup(form);
                    foreach (LantaVel.CONN_NUM conn in new[] { LantaVel.CONN_NUM.CONN1, LantaVel.CONN_NUM.CONN2, LantaVel.CONN_NUM.CONN3 })
                        for (int phy = 0; phy < 2; phy++)
                            cfg.GetConnCfgData(conn).RdacCalSet(phy, (int)LantaVel.OUT_LVL.TST_LVL, 250);   // above the stand-in UUT's limit
                    string report = RunReceive(form, "UUT8");

                    Assert.Equal("FAIL", FormHelper.Field<Label>(form, "lblBERTresult").Text);
                    // The failure must show as counted errors on port 0.
                    Assert.True(int.Parse(FormHelper.Field<TextBox>(form, "txtPort0Errors").Text) > 0);
                    Assert.Contains("E9\tFAIL", File.ReadAllText(report));
                    File.Delete(report);
                }
                finally
                {
                    FormHelper.Close(form);
                }
            });
        }

        [Fact]
        public void The_new_buttons_keep_the_result_folder_and_name_picked_in_the_dialog()
        {
            FormHelper.RunSta(() =>
            {
                sqtMain.frmMain form = new sqtMain.frmMain();
                try
                {
                    string folder = Path.Combine(Environment.CurrentDirectory, "picked");
                    Directory.CreateDirectory(folder);
                    // Both path boxes start at the same folder, so the checks show that each
                    // button stores the folder taken from the dialog.
                    FormHelper.Field<TextBox>(form, "tbRxPath").Text = FormHelper.Field<TextBox>(form, "tbTxPath").Text = folder;
                    FormHelper.SaveAs = folder + "/Board9";     // the dialog answers with / paths
                    Click(form, "btnChngRcvPath");
                    FormHelper.SaveAs = folder + "/Run9";
                    // The transmit-side button gets a different name, so its result cannot be
                    // confused with the receive one.
                    Click(form, "btnNewTxPath");

                    LantaVel.Config cfg = FormHelper.Field<LantaVel.Config>(form, "cfgData");
                    Assert.Equal("Board9", FormHelper.Field<TextBox>(form, "txtBERTUUT").Text);
                    // The dialog answered with / paths, yet the stored path must equal folder
                    // exactly as Path.Combine built it.
                    Assert.Equal(folder, cfg.BertResultPath);
                    Assert.Equal("Run9", FormHelper.Field<TextBox>(form, "txtRunLabel").Text);
                    Assert.Equal(folder, cfg.SitResultPath);
                }
                finally
                {
                    // SaveAs is cleared so that later tests do not receive this canned dialog
                    // answer.
                    FormHelper.SaveAs = null;
                    FormHelper.Close(form);
                }
            });
        }
    }
}
