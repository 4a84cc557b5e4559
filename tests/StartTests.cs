/*
 * Checks that building the main form alone activates the tester, connects it with three ports and
 * enables the BERT button.
 */
using System.Windows.Forms;
using Xunit;

namespace SqtTests
{
    public class StartTests
    {
        [Fact]
        public void The_program_starts_activates_the_tester_and_connects()
        {
            FormHelper.RunSta(() =>
            {
                sqtMain.frmMain form = new sqtMain.frmMain();      // as Program.Main does
                try
                {
                    // No handler is called here: each check reads state that was set while the
                    // form was being constructed.
                    Assert.True(form.qSQT.PlugActivated);
                    Assert.True(form.SQTConnected);
                    Assert.Equal(3, form.qSQT.NumberPorts);
                    Assert.Contains("Driver Ver: 1.0.0", FormHelper.Field<Label>(form, "txtStatus").Text);
                    Assert.True(FormHelper.Field<Button>(form, "btnBERTlocal").Enabled);
                    Assert.Contains("step rep1", FormHelper.Field<TextBox>(form, "txtDebug").Text);   // Debug lines of the activation
                }
                finally
                {
                    FormHelper.Close(form);
                }
            });
        }
    }
}
