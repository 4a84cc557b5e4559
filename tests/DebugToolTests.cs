/*
 * Drives the main form through its debug and port tools and through changes of the nodes on the
 * bus. Each test runs on its own STA thread in a fresh temporary folder via FormHelper.RunSta.
 * Controls and handlers are private, so they are reached by name through reflection, and handlers
 * are invoked directly with the form as sender. Changes of the bus are made through SimSetNodes
 * and then given time by pumping messages, because the form only reacts to them while its messages
 * are handled. Each such test restores three line cards in its finally block, even after a failed
 * assert.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace SqtTests
{
    public class DebugToolTests
    {
        // The line-card stand-in's hook for changing the nodes on the bus.
        [DllImport("QPVpSDK.dll")]
        private static extern void SimSetNodes(int lineCards, int ssibBoard);

        [Fact]
        public void Gpib_commands_reach_the_instrument_and_the_reply_shows_in_the_trace()
        {
            FormHelper.RunSta(() =>
            {
                sqtMain.frmMain form = new sqtMain.frmMain();
                try
                {
                    TextBox cmd = FormHelper.Field<TextBox>(form, "txtGpibCmd");
                    TextBox trace = FormHelper.Field<TextBox>(form, "txtDebug");
                    // The execute option sends the command and reads back a reply, which is why a
                    // query such as the identification request shows its answer in the trace.
                    FormHelper.Field<RadioButton>(form, "rdoGpibExe").Checked = true;
                    cmd.Text = "*IDN?";
                    FormHelper.Call(form, "btnGpibCmd_Click", form, EventArgs.Empty);   // no resource open yet
                    Assert.Contains("No Result returned", trace.Text);

                    // Opening the instrument's VISA resource on the form's own channel is what
                    // lets the same button press return the instrument's identification.
                    Assert.True(form.qSQT.viChannel.OpenResource("GPIB0::7::INSTR"));
                    FormHelper.Call(form, "btnGpibCmd_Click", form, EventArgs.Empty);
                    Assert.Contains("TEKTRONIX,TDS7404", trace.Text);

                    // The write option only sends. The query that follows, with execute chosen
                    // again, reads the scale back, showing that the setting reached the instrument
                    // and stayed.
                    FormHelper.Field<RadioButton>(form, "rdoGpibWrt").Checked = true;
                    cmd.Text = ":CHANnel1:SCALe 0.25";
                    FormHelper.Call(form, "btnGpibCmd_Click", form, EventArgs.Empty);
                    FormHelper.Field<RadioButton>(form, "rdoGpibExe").Checked = true;
                    cmd.Text = ":CHANnel1:SCALe?";
                    FormHelper.Call(form, "btnGpibCmd_Click", form, EventArgs.Empty);
                    Assert.Contains("0.25", trace.Text);
                }
                finally
                {
                    FormHelper.Close(form);
                }
            });
        }

        [Fact]
        public void Unplugging_and_replugging_the_cards_shows_on_the_screen()
        {
            FormHelper.RunSta(() =>
            {
                sqtMain.frmMain form = new sqtMain.frmMain();
                try
                {
                    Label status = FormHelper.Field<Label>(form, "txtStatus");
                    SimSetNodes(0, 0);
                    // Half a second of message pumping lets the form see the change of nodes
                    // before its status and node count are read.
                    FormHelper.Pump(500);
                    Assert.Equal("QP-SQT module was unplugged. Reconnect to continue...", status.Text);
                    Assert.Equal(1, form.NodeCnt);

                    SimSetNodes(3, 0);
                    FormHelper.Pump(500);
                    Assert.StartsWith("QP SQT-SSIB driver active", status.Text);
                    Assert.Equal(4, form.NodeCnt);
                }
                finally
                {
                    // Restores the three line cards even if an assert failed, so the bus is as the
                    // other tests expect when they start.
                    SimSetNodes(3, 0);
                    FormHelper.Close(form);
                }
            });
        }

        [Fact]
        public void Replacing_the_cards_by_an_ssib_switches_to_ssib_mode_and_back()
        {
            // The SSIB interface sends its service commands to cmd, which the build puts beside the tests.
            Environment.SetEnvironmentVariable("PATH", AppDomain.CurrentDomain.BaseDirectory + ":" + Environment.GetEnvironmentVariable("PATH"));
            // PATH is set before the STA thread starts, with ':' as the separator, so the
            // directory holding cmd is searched first by anything the form launches.
            FormHelper.RunSta(() =>
            {
                sqtMain.frmMain form = new sqtMain.frmMain();
                try
                {
                    SimSetNodes(0, 1);
                    // A full second is pumped here, twice the unplug test's wait, before the SSIB
                    // mode flags and the enabled state of the transmit and receive choices are
                    // checked.
                    FormHelper.Pump(1000);
                    Assert.True(FormHelper.Field<bool>(form, "SSIBModActive"));
                    Assert.True(form.qSQT.SSibActive);
                    Assert.True(FormHelper.Field<RadioButton>(form, "txSelDSSitBtn").Enabled);
                    Assert.False(FormHelper.Field<RadioButton>(form, "rxSelBertBtn").Enabled);

                    // Bringing back the three line cards without the SSIB board leaves SSIB mode
                    // and reconnects the tester.
                    SimSetNodes(3, 0);
                    FormHelper.Pump(1000);
                    Assert.False(FormHelper.Field<bool>(form, "SSIBModActive"));
                    Assert.True(form.SQTConnected);
                }
                finally
                {
                    SimSetNodes(3, 0);
                    FormHelper.Close(form);
                }
            });
        }

        [Fact]
        public void The_port_tools_check_the_frame_again_and_enable_and_disable_the_port_named_in_the_boxes()
        {
            FormHelper.RunSta(() =>
            {
                sqtMain.frmMain form = new sqtMain.frmMain();
                try
                {
                    // Count of message boxes answered so far. A box opened inside a handler is
                    // still recorded by FormHelper's timer while the box waits, so an unchanged
                    // count at the end shows that none of the calls raised one.
                    int boxes = FormHelper.Boxes.Count;
                    ListView info = FormHelper.Field<ListView>(form, "listView2");
                    // The ID and port boxes name node 1, port 1 for the enable, disable and info
                    // buttons. The info handler fills listView2, and its first row is read by
                    // column index.
                    FormHelper.Field<TextBox>(form, "txtID").Text = "1";
                    FormHelper.Field<TextBox>(form, "txtPort").Text = "1";
                    FormHelper.Call(form, "btnEnablePort_Click", form, EventArgs.Empty);
                    FormHelper.Call(form, "btnGetInfo_Click", form, EventArgs.Empty);
                    Assert.Equal("1", info.Items[0].SubItems[2].Text);     // Connected
                    Assert.Equal("0", info.Items[0].SubItems[4].Text);     // Disabled
                    Assert.Equal("S400", info.Items[0].SubItems[6].Text);  // N_Speed

                    FormHelper.Call(form, "btnDisablePort_Click", form, EventArgs.Empty);
                    FormHelper.Call(form, "btnGetInfo_Click", form, EventArgs.Empty);
                    Assert.Equal("0", info.Items[0].SubItems[2].Text);
                    Assert.Equal("1", info.Items[0].SubItems[4].Text);
                    FormHelper.Field<TextBox>(form, "txtPort").Text = "x";   // not a number: nothing is changed or read
                    FormHelper.Call(form, "btnEnablePort_Click", form, EventArgs.Empty);
                    FormHelper.Call(form, "btnGetInfo_Click", form, EventArgs.Empty);
                    Assert.Equal("1", info.Items[0].SubItems[4].Text);
                    Assert.Equal(boxes, FormHelper.Boxes.Count);          // each re-check finds the frame: no "could not be activated"
                    Assert.True(form.SQTConnected);
                }
                finally
                {
                    FormHelper.Close(form);
                }
            });
        }
    }
}
