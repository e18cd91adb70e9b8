// Stand-in for Internet Explorer's WebBrowser control and the printer behind it: Mono's control
// has no engine, so it never completes a document. This one keeps the document, raises
// DocumentCompleted on the UI message loop, and "prints" or "previews" by writing the document as
// an .html file into PrintFolder. It lives in the add-in's namespace so that GyM finds it before
// System.Windows.Forms.WebBrowser.
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace GreenyMail_Remake
{
    public class WebBrowser : Control
    {
        public static readonly string PrintFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GreenyMail", "Printed");

        private string documentText;

        public event WebBrowserDocumentCompletedEventHandler DocumentCompleted;

        static WebBrowser()
        {
            // Internet Explorer creates its page setup key on Windows; the add-in edits it.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Internet Explorer\\PageSetup"))
            {
                foreach (string margin in new[] { "margin_top", "margin_right", "margin_bottom", "margin_left" })
                {
                    if (key.GetValue(margin) == null) key.SetValue(margin, "0.750000");
                }
                if (key.GetValue("header") == null) key.SetValue("header", "&w&bPage &p of &P");
                if (key.GetValue("footer") == null) key.SetValue("footer", "&u&b&d");
            }
        }

        public string DocumentText
        {
            get { return documentText; }
            set
            {
                documentText = value;
                if (!IsHandleCreated) CreateHandle();
                BeginInvoke(new MethodInvoker(delegate
                {
                    if (DocumentCompleted != null) DocumentCompleted(this, new WebBrowserDocumentCompletedEventArgs(new Uri("about:blank")));
                }));
            }
        }

        public void ShowPrintPreviewDialog()
        {
            Write("preview");
        }

        public void Print()
        {
            Write("print");
        }

        private void Write(string kind)
        {
            Directory.CreateDirectory(PrintFolder);
            string path = Path.Combine(PrintFolder, DateTime.Now.ToString("yyyyMMdd_HHmmss_fffffff") + "_" + kind + ".html");
            File.WriteAllText(path, documentText);
            Console.WriteLine(kind + ": " + path);
        }
    }
}
