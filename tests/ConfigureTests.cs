using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SqtTests
{
    public class ConfigureTests
    {
        [Fact]
        public void Saved_settings_come_back_at_the_next_start()
        {
            string cfgFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SQT_MOD.cfg");
            FormHelper.RunSta(() =>
            {
                sqtMain.frmMain form = new sqtMain.frmMain();
                FormHelper.Field<RadioButton>(form, "btnConfigure").Checked = true;
                FormHelper.Call(form, "btnConfigure_Click", form, EventArgs.Empty);
                FormHelper.Field<NumericUpDown>(form, "bSpdUpDwn").Value = 5;
                FormHelper.Field<NumericUpDown>(form, "spdWAckUpDwn").Value = 3;
                FormHelper.Call(form, "btnCalSaveCgs_Click", form, EventArgs.Empty);   // answers Yes: create the file
                form.Close();
                form.Dispose();
                Assert.True(File.Exists(cfgFile));

                form = new sqtMain.frmMain();
                try
                {
                    Assert.Equal(5, FormHelper.Field<NumericUpDown>(form, "bSpdUpDwn").Value);
                    Assert.Equal(3, FormHelper.Field<NumericUpDown>(form, "spdWAckUpDwn").Value);
                }
                finally
                {
                    form.Close();
                    form.Dispose();
                    File.Delete(cfgFile);
                }
            });
        }
    }
}
