using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GreenyMail_Remake;
using OutlookHost;
using Xunit;

namespace GreenyMail.Tests
{
    /// <summary>
    /// One add-in per process (Globals.ThisAddIn is set once), started by the Outlook stand-in on
    /// its own UI thread, as Outlook runs it.
    /// </summary>
    public class AddInFixture
    {
        private readonly Control ui;

        public AddInFixture()
        {
            Control created = null;
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(delegate ()
            {
                created = new Control();
                created.CreateControl();
                Host = new Host();
                Host.Start(typeof(ThisAddIn).Assembly);
                ready.Set();
                System.Windows.Forms.Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
            ui = created;
        }

        public Host Host { get; private set; }

        /// <summary>Runs on the UI thread, after everything already queued there.</summary>
        public T Ui<T>(Func<T> action)
        {
            return (T)ui.Invoke(action);
        }

        public void Ui(Action action)
        {
            ui.Invoke(action);
        }

        /// <summary>Queues the action on the UI thread and returns at once (for modal windows).</summary>
        public void UiLater(Action action)
        {
            ui.BeginInvoke(action);
        }

        public ReadWindow Open(string mail)
        {
            return Ui(() => Host.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", mail)));
        }

        /// <summary>Clicks a read window's button for a ribbon button, as a user does.</summary>
        public void Click(ReadWindow window, string ribbonButton)
        {
            Ui(() => window.Buttons[ribbonButton].PerformClick());
        }

        /// <summary>The documents the action printed or previewed, in the order written.</summary>
        public string[] Printed(Action action)
        {
            Directory.CreateDirectory(GreenyMail_Remake.WebBrowser.PrintFolder);
            string[] before = Directory.GetFiles(GreenyMail_Remake.WebBrowser.PrintFolder);
            action();
            string[] written = new string[0];
            for (int wait = 0; wait < 600 && written.Length == 0; wait++)
            {
                // Documents are completed on the UI thread after what queued them.
                Ui(() => { });
                written = Directory.GetFiles(GreenyMail_Remake.WebBrowser.PrintFolder).Except(before).OrderBy(f => f).ToArray();
                if (written.Length == 0) Thread.Sleep(100);
            }
            return written;
        }

        /// <summary>
        /// Waits for a shown window with this caption, then closes it with the result, as a user
        /// answers a dialog.
        /// </summary>
        public static Form Answer(string caption, DialogResult result, int seconds = 30)
        {
            for (int wait = 0; wait < seconds * 10; wait++)
            {
                Form form = null;
                try
                {
                    form = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == caption);
                }
                catch (InvalidOperationException)
                {
                    // The list changed while it was read: read it again.
                }
                if (form != null)
                {
                    form.Invoke(new MethodInvoker(() => form.DialogResult = result));
                    return form;
                }
                Thread.Sleep(100);
            }
            return null;
        }
    }

    [CollectionDefinition("add-in")]
    public class AddInCollection : ICollectionFixture<AddInFixture>
    {
    }
}
