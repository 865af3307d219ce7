using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// one form, one device on port 5003 and one osc folder at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TCPOscReader03Tests
{
    // Each test runs in the test build folder (Graph.exe lies there), with an empty osc/ as Program.Main
    // makes it, a fresh copy of stubs/card and the form pointed at 127.0.0.1 before it is shown.
    public abstract class FormTest : IDisposable
    {
        protected static readonly string[] Oscillogram001 = { "##TimeStamp 10:15:30-12.12.26", "5.000\t2.000\t", "10.000\t5.000\t", "-2.000\t6.000\t" };
        protected static readonly string[] Oscillogram002 = { "##TimeStamp 09:05:00-13.12.26", "3.000\t3.000\t", "6.000\t-1.000\t" };
        protected const string Name001 = "10_15_30#12_12_26.gra", Name002 = "09_05_00#13_12_26.gra";

        protected readonly TCPOscReader03.TCPOscReader03 Form = new TCPOscReader03.TCPOscReader03();
        protected readonly string Card = Path.Combine(Path.GetTempPath(), "card-" + Guid.NewGuid().ToString("N"));
        Process device;

        // an exception in a handler fails the test instead of opening Mono's error dialog
        static FormTest() => Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);

        protected FormTest()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            if (Directory.Exists("osc"))
            {
                Directory.Delete("osc", true);
            }
            Directory.CreateDirectory("osc");
            Directory.CreateDirectory(Card);
            foreach (string file in Directory.GetFiles("card"))
            {
                File.Copy(file, Path.Combine(Card, Path.GetFileName(file)));
            }
            Form.Controls["IPAddressRemote"].Text = "127.0.0.1";
        }

        // the oscilloscope stand-in serving the card copy; returns once it listens
        protected void StartDevice()
        {
            device = Process.Start(new ProcessStartInfo("mono", "OscDevice.exe \"" + Card + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            device.StandardOutput.ReadLine();
        }

        protected void StopDevice()
        {
            device.Kill();
            device.WaitForExit();
        }

        protected string Text(string control) => Form.Controls[control].Text;

        protected string[] Items(string list) => ((ListBox)Form.Controls[list]).Items.Cast<string>().ToArray();

        protected string[] OscFiles() => Directory.GetFiles("osc").Select(Path.GetFileName).OrderBy(name => name).ToArray();

        protected void Click(string button) => ((Button)Form.Controls[button]).PerformClick();

        protected static void WaitFor(Func<bool> done)
        {
            for (DateTime limit = DateTime.Now.AddSeconds(20); !done() && DateTime.Now < limit; Thread.Sleep(10))
            {
                Application.DoEvents();
            }
        }

        protected bool LogSays(string line) => Items("log").Contains(line);

        // answers the DrivesForm dialog as a person would, once it is open
        protected static void WhenDialogOpens(Action<Form> answer)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.OfType<TCPOscReader03.DrivesForm>().FirstOrDefault();
                if (dialog == null || !dialog.Visible)
                {
                    return;
                }
                timer.Dispose();
                answer(dialog);
            };
            timer.Start();
        }

        protected static void Choose(Form dialog, string folder, string button)
        {
            dialog.Controls["drives"].Text = folder;
            ((Button)dialog.Controls[button]).PerformClick();
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
            if (device != null && !device.HasExited)
            {
                StopDevice();
            }
            Directory.Delete(Card, true);
        }
    }
}
