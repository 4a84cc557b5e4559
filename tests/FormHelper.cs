using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace SqtTests
{
    /// <summary>
    /// Runs a piece of the program on its own STA thread, in a fresh working folder, and answers
    /// the program's message boxes as an operator would (the first button), noting their text.
    /// </summary>
    internal static class FormHelper
    {
        public static readonly System.Collections.Generic.List<string> Boxes = new System.Collections.Generic.List<string>();

        /// <summary>The path the next file dialog is given in its "File name:" box before Save.</summary>
        public static string SaveAs;

        public static void RunSta(Action body)
        {
            Exception failure = null;
            Thread t = new Thread(() =>
            {
                string dir = Path.Combine(Path.GetTempPath(), "sqt-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                Environment.CurrentDirectory = dir;
                System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 300 };
                closer.Tick += (s, e) => AnswerBoxes();
                closer.Start();
                try { body(); }
                catch (Exception ex) { failure = ex; }
                finally
                {
                    closer.Stop();
                    // The run's images and forms are finalized here, while nothing else draws:
                    // libgdiplus does not take finalizers on another thread well.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            if (!t.Join(TimeSpan.FromMinutes(8)))
                throw new TimeoutException("the program did not finish");
            if (failure != null)
                throw new Exception("run failed", failure);
        }

        private static void AnswerBoxes()
        {
            foreach (Form f in Application.OpenForms)
            {
                if (!f.Modal)
                    continue;
                foreach (Control c in f.Controls)
                    if (c is Label || c.GetType().Name.Contains("Label"))
                        Boxes.Add(c.Text);
                Boxes.Add(f.Text);
                System.Reflection.FieldInfo message = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (message != null)
                    Boxes.Add((string)message.GetValue(f));        // Mono's message box draws its text itself
                Label fileName = f.Controls.OfType<Label>().FirstOrDefault(c => c.Text == "File name:");
                if (fileName != null && SaveAs != null)
                {
                    f.Controls.OfType<ComboBox>().First(c => c.Top == fileName.Top).Text = SaveAs;
                    SaveAs = null;
                    f.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
                    return;
                }
                foreach (Control c in f.Controls)
                {
                    Button b = c as Button;
                    if (b != null && (b.DialogResult == DialogResult.Yes || b.DialogResult == DialogResult.OK || b.Text == "&Yes" || b.Text == "Yes" || b.Text == "OK"))
                    {
                        b.PerformClick();
                        return;
                    }
                }
                f.DialogResult = DialogResult.OK;
                f.Close();
                return;
            }
        }

        /// <summary>
        /// Closes a run's form. Its report channels are not finalized later, while another run's
        /// form is open: all channels share one workbook, and their finalizer closes it.
        /// </summary>
        public static void Close(sqtMain.frmMain form)
        {
            form.Close();
            form.Dispose();
            GC.SuppressFinalize(form.qSQT.repRx);
            GC.SuppressFinalize(form.qSQT.repTx);
        }

        /// <summary>Lets the form handle its events for a while.</summary>
        public static void Pump(int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(o);
        }

        public static void Call(object o, string name, params object[] args)
        {
            o.GetType().GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(o, args);
        }
    }
}
