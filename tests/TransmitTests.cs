/*
 * Runs whole transmit tests from the main form, one with the scope alone and one with the SSIB
 * board, and reads the saved report back. NameTheRun clicks through the first steps and starts the
 * run. RunToReport then clicks Next on the options page and retries steps until a report for the
 * run label appears in the folder named on the form. Sheet picks one sheet's lines out of the
 * plain-text report, so cells can be matched as address-tab-value lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace SqtTests
{
    public class TransmitTests
    {
        [DllImport("QPVpSDK.dll")]
        private static extern void SimSetNodes(int lineCards, int ssibBoard);

        private static string[] Sheet(string report, string name)
        {
            // Takes the lines after the '[name]' header up to the next header. An absent sheet
            // gives an empty array, so the asserts that follow fail rather than throw.
            return File.ReadAllLines(report).SkipWhile(l => l != "[" + name + "]").Skip(1).TakeWhile(l => !l.StartsWith("[")).ToArray();
        }

        // From the options page on: Next through the steps until the report is saved.
        private static string RunToReport(sqtMain.frmMain form, string label)
        {
            // Backslashes in the form's path become forward slashes so the folder can be looked up
            // here.
            string folder = FormHelper.Field<TextBox>(form, "tbTxPath").Text.Replace('\\', '/');
            // Before the first save the folder may not exist yet, and that counts as no report
            // rather than an error.
            Func<string[]> reports = () => Directory.Exists(folder) ? Directory.GetFiles(folder, "transmitResults_" + label + "_*.xlsm") : new string[0];
            FormHelper.Call(form, "btnTxOptsNext_Click", form, EventArgs.Empty);
            for (int step = 0; step < 10 && reports().Length == 0; step++)         // calibrate, port 0, Calc, save
                FormHelper.Call(form, "btnRtryStep_Click", form, EventArgs.Empty);
            // There are at most ten step retries, and the loop ends as soon as a matching report
            // is there. Single then fails if none or more than one was saved.
            return reports().Single();
        }

        private static void NameTheRun(sqtMain.frmMain form, string label)
        {
            for (int step = 0; step < 3; step++)                                   // trigger, fixture, UUT steps
                FormHelper.Call(form, "btnRtryStep_Click", form, EventArgs.Empty);
            FormHelper.Field<TextBox>(form, "txtRunLabel").Text = label;
            FormHelper.Call(form, "btnSITgo_Click", form, EventArgs.Empty);
        }

        [Fact]
        public void A_beta_transmit_test_of_one_port_measures_the_scope_data_into_the_saved_report()
        {
            FormHelper.RunSta(() =>
            {
                sqtMain.frmMain form = new sqtMain.frmMain();
                try
                {
                    // The resource is set before the Beta choice is checked, and the scope title
                    // read right after already names the instrument on it.
                    FormHelper.Field<LantaVel.Config>(form, "cfgData").ResourceName = "GPIB0::7::INSTR";   // picked before
                    FormHelper.Field<RadioButton>(form, "txSelSitBtn").Checked = true;     // Beta Transmit: scope and report
                    Assert.Equal("Scope: TEKTRONIX,TDS7404", FormHelper.Field<Label>(form, "lblScopeTitle").Text);

                    NameTheRun(form, "T9");
                    // Clearing all-ports and ports 1 and 2 leaves port 0 only, which is why the
                    // report has a Port0 sheet and no sheet starting with Port1.
                    FormHelper.Field<CheckBox>(form, "txchkAllPorts").Checked = false;
                    FormHelper.Field<CheckBox>(form, "txChkPort1").Checked = false;
                    FormHelper.Field<CheckBox>(form, "txChkPort2").Checked = false;
                    string report = RunToReport(form, "T9");
                    // Sheet names join port, speed and run label.
                    string[] sheet = Sheet(report, "Port0_S400_T9");
                    Assert.Contains("B8\t400", sheet);                                     // the simulated scope's 400 mV p-p
                    Assert.Contains(sheet, l => l.StartsWith("B10\t2"));                    // calculated
                    Assert.DoesNotContain(File.ReadAllLines(report), l => l.StartsWith("[Port1"));
                    // Deleting the report keeps the folder free of it, so a later run with the
                    // same label still finds exactly one file for Single.
                    File.Delete(report);
                }
                finally
                {
                    FormHelper.Close(form);
                }
            });
        }

        [Fact]
        public void A_ds_transmit_test_with_the_ssib_acquires_both_channels_into_the_saved_report()
        {
            // The SSIB interface sends its service commands to cmd, which the build puts beside the tests.
            Environment.SetEnvironmentVariable("PATH", AppDomain.CurrentDomain.BaseDirectory + ":" + Environment.GetEnvironmentVariable("PATH"));
            FormHelper.RunSta(() =>
            {
                sqtMain.frmMain form = new sqtMain.frmMain();
                try
                {
                    FormHelper.Field<LantaVel.Config>(form, "cfgData").ResourceName = "GPIB0::7::INSTR";
                    SimSetNodes(0, 1);                                                     // the cards give way to the SSIB
                    FormHelper.Pump(1000);
                    // When automation has not already selected the DS transmit choice after the
                    // switch, it is checked by hand. Either way the SSIB mode flag must be set
                    // before the run is named.
                    if (!FormHelper.Field<bool>(form, "m_SITAutomation"))
                        FormHelper.Field<RadioButton>(form, "txSelDSSitBtn").Checked = true;
                    Assert.True(FormHelper.Field<bool>(form, "m_SSIBmodeA"));
                    NameTheRun(form, "D9");
                    string report = RunToReport(form, "D9");

                    string[] sheet = Sheet(report, "Port0_S400_D9");
                    Assert.Contains("A96\t60000", sheet);                                  // samples found
                    Assert.Contains("E7\t400", sheet);                                     // CH1 and CH2 p-p
                    Assert.Contains("E8\t400", sheet);
                    // The Summary sheet lists the run's port sheet in A2.
                    Assert.Contains("A2\tPort0_S400_D9", Sheet(report, "Summary"));
                    File.Delete(report);
                }
                finally
                {
                    // Returns the bus to three line cards without the SSIB board, even after a
                    // failure.
                    SimSetNodes(3, 0);
                    FormHelper.Close(form);
                }
            });
        }
    }
}
