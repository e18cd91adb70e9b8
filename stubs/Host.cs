// Stand-in for Outlook the program: it does Outlook's part for the add-in and no more.
// Usage: OutlookHost.exe <add-in dll> <mail.eml>...
// It loads the add-in in an AppDomain whose configuration file is the add-in's .dll.config,
// creates and starts it as the Office runtime does, and opens each mail in a read window that
// shows the add-in's read-window ribbon buttons. Closing the last window shuts the add-in down.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;
using Microsoft.Office.Tools.Ribbon;

namespace OutlookHost
{
    public class Host
    {
        private const string DomainName = "GreenyMail add-in";
        private readonly Factory factory = new Factory();
        private readonly List<ReadWindow> windows = new List<ReadWindow>();

        public readonly Microsoft.Office.Interop.Outlook.Application Application = new Microsoft.Office.Interop.Outlook.Application();

        public OutlookAddInBase AddIn { get; private set; }

        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: OutlookHost.exe <add-in dll> <mail.eml>...");
                Environment.Exit(2);
            }
            string addIn = Path.GetFullPath(args[0]);
            if (AppDomain.CurrentDomain.FriendlyName != DomainName)
            {
                AppDomainSetup setup = new AppDomainSetup();
                setup.ApplicationBase = Path.GetDirectoryName(addIn);
                setup.ConfigurationFile = addIn + ".config";
                AppDomain domain = AppDomain.CreateDomain(DomainName, null, setup);
                domain.ExecuteAssemblyByName(typeof(Host).Assembly.GetName(), args);
                return;
            }
            Host host = new Host();
            host.Start(Assembly.Load(Path.GetFileNameWithoutExtension(addIn)));
            foreach (string mail in args.Skip(1)) host.Open(mail);
            if (host.windows.Count > 0) System.Windows.Forms.Application.Run();
        }

        /// <summary>Creates the add-in as the Office runtime does and raises its Startup.</summary>
        public void Start(Assembly addInAssembly)
        {
            // Windows always sets temp; the add-in's temporary copies go there.
            if (Environment.GetEnvironmentVariable("temp") == null)
                Environment.SetEnvironmentVariable("temp", Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar));
            Type type = addInAssembly.GetTypes().First(t => typeof(OutlookAddInBase).IsAssignableFrom(t));
            AddIn = (OutlookAddInBase)Activator.CreateInstance(type, factory, Application);
            AddIn.OnStartup();
        }

        /// <summary>
        /// Opens a mail in a read window: NewInspector, then each read-window ribbon's Load, then
        /// the window is shown and activated.
        /// </summary>
        public ReadWindow Open(string emlPath)
        {
            MailItem mail = (MailItem)Application.CreateItemFromTemplate(emlPath);
            mail.EntryID = Guid.NewGuid().ToString("N").ToUpper();
            Inspector inspector = new Inspector(mail);
            Application.Inspectors.Add(inspector);
            ReadWindow window = new ReadWindow(this, inspector);
            foreach (RibbonBase ribbon in AddIn.CreateRibbonObjects().Where(r => r.RibbonType == "Microsoft.Outlook.Mail.Read"))
            {
                ribbon.Context = inspector;
                ribbon.OnLoad();
                window.AddRibbon(ribbon);
            }
            windows.Add(window);
            window.Show();
            Activate(window);
            return window;
        }

        /// <summary>Makes the window Outlook's active window and raises its inspector's Activate.</summary>
        public void Activate(ReadWindow window)
        {
            Application.activeWindow = window.Inspector;
            window.Inspector.OnActivate();
        }

        internal void Closed(ReadWindow window)
        {
            windows.Remove(window);
            Application.Inspectors.Remove(window.Inspector);
            foreach (RibbonBase ribbon in window.Ribbons) ribbon.OnClose();
            if (windows.Count == 0)
            {
                AddIn.OnShutdown();
                System.Windows.Forms.Application.ExitThread();
            }
        }
    }

    /// <summary>A read window: the mail's sender, subject and body under the ribbon's buttons.</summary>
    public class ReadWindow : Form
    {
        private readonly Host host;
        private readonly FlowLayoutPanel ribbonBar = new FlowLayoutPanel();
        internal readonly List<RibbonBase> Ribbons = new List<RibbonBase>();

        internal ReadWindow(Host host, Inspector inspector)
        {
            this.host = host;
            Inspector = inspector;
            MailItem mail = (MailItem)inspector.CurrentItem;
            Text = mail.Subject;
            Width = 800;
            Height = 600;
            TextBox body = new TextBox();
            body.Multiline = true;
            body.ReadOnly = true;
            body.TabStop = false;
            body.ScrollBars = ScrollBars.Vertical;
            body.Dock = DockStyle.Fill;
            body.Text = mail.Body;
            Label header = new Label();
            header.Dock = DockStyle.Top;
            header.Height = 40;
            header.Text = "From: " + mail.SenderName + "\r\nSubject: " + mail.Subject;
            ribbonBar.Dock = DockStyle.Top;
            ribbonBar.Height = 36;
            Controls.Add(body);
            Controls.Add(header);
            Controls.Add(ribbonBar);
        }

        public Inspector Inspector { get; private set; }

        /// <summary>The window's buttons for the ribbon's visible buttons, by their ribbon names.</summary>
        public Dictionary<string, Button> Buttons { get; } = new Dictionary<string, Button>();

        internal void AddRibbon(RibbonBase ribbon)
        {
            Ribbons.Add(ribbon);
            foreach (RibbonButton ribbonButton in ribbon.Tabs.SelectMany(t => t.Groups).SelectMany(g => g.Items).OfType<RibbonButton>().Where(b => b.Visible))
            {
                Button button = new Button();
                button.AutoSize = true;
                button.Text = ribbonButton.Label.Trim();
                button.Enabled = ribbonButton.Enabled;
                button.Click += delegate
                {
                    ribbonButton.PerformClick();
                    button.Enabled = ribbonButton.Enabled;
                };
                ribbonBar.Controls.Add(button);
                Buttons[ribbonButton.Name] = button;
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (host.Application.ActiveWindow() != Inspector) host.Activate(this);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            host.Closed(this);
        }
    }
}
