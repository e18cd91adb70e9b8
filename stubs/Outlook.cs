// Stand-in for Outlook's object model (Microsoft.Office.Interop.Outlook), which exists only inside
// Outlook on Windows. It holds just the members the add-in calls. Mails are .eml files read and
// written with MimeKit; HTMLBody and Body are kept consistent as Outlook keeps them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using MimeKit;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Imitates Outlook's object model over .eml files: the Application holds the open inspectors,
    /// the active one and a session. A MailItem loads its message with MimeKit and collects
    /// Content-Id parts as attachments. Setting HTMLBody or Body rebuilds the other, and saving
    /// writes it all back.
    /// </summary>
    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);
    public delegate void InspectorEvents_10_ActivateEventHandler();

    public enum OlInspectorClose
    {
        olSave = 0,
        olDiscard = 1,
        olPromptForSave = 2
    }

    public class Application
    {
        private readonly Inspectors inspectors = new Inspectors();
        private readonly NameSpace session = new NameSpace();
        internal Inspector activeWindow;

        public Inspectors Inspectors
        {
            get { return inspectors; }
        }

        public NameSpace Session
        {
            get { return session; }
        }

        public object ActiveWindow()
        {
            // Returns only an inspector the host activated, or null before the first; Outlook's
            // ActiveWindow can also return the Explorer.
            return activeWindow;
        }

        /// <summary>
        /// The main window is not shown; its selection is the mails of the open read windows.
        /// </summary>
        public Explorer ActiveExplorer()
        {
            return new Explorer(Enumerable.Range(1, inspectors.Count).Select(i => inspectors[i].CurrentItem).ToList());
        }

        public object CreateItemFromTemplate(string TemplatePath)
        {
            return MailItem.Load(TemplatePath);
        }
    }

    public class NameSpace
    {
        /// <summary>
        /// The current user is the process's login name here, where Outlook gives the logged-on
        /// user's display name.
        /// </summary>
        private readonly Recipient currentUser = new Recipient(Environment.UserName);

        public Recipient CurrentUser
        {
            get { return currentUser; }
        }
    }

    public class Recipient
    {
        internal Recipient(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class Explorer
    {
        private readonly Selection selection;

        internal Explorer(List<object> items)
        {
            selection = new Selection(items);
        }

        public Selection Selection
        {
            get { return selection; }
        }
    }

    public class Selection
    {
        private readonly List<object> items;

        internal Selection(List<object> items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>1-based, as in Outlook.</summary>
        public object this[int index]
        {
            get { return items[index - 1]; }
        }
    }

    public class Inspectors
    {
        private readonly List<Inspector> list = new List<Inspector>();

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        public int Count
        {
            get { return list.Count; }
        }

        /// <summary>1-based, as in Outlook.</summary>
        public Inspector this[int index]
        {
            get { return list[index - 1]; }
        }

        internal void Add(Inspector inspector)
        {
            list.Add(inspector);
            if (NewInspector != null) NewInspector(inspector);
        }

        internal void Remove(Inspector inspector)
        {
            list.Remove(inspector);
        }
    }

    public interface InspectorEvents_10_Event
    {
        event InspectorEvents_10_ActivateEventHandler Activate;
    }

    public class Inspector : InspectorEvents_10_Event
    {
        internal Inspector(object item)
        {
            CurrentItem = item;
        }

        public object CurrentItem { get; private set; }

        public event InspectorEvents_10_ActivateEventHandler Activate;

        internal void OnActivate()
        {
            if (Activate != null) Activate();
        }
    }

    public class MailItem
    {
        private const string ConvertedComment = "<!-- Converted from text/plain format -->";
        private readonly MimeMessage message;
        private readonly string path;
        private readonly Attachments attachments;
        private string htmlBody;
        private string body;
        private bool plainText;

        private MailItem(MimeMessage message, string path)
        {
            this.message = message;
            this.path = path;
            string threadIndex = message.Headers["Thread-Index"];
            // Without a Thread-Index header the index is 44 hex digits, 22 bytes: the top 12
            // digits of the current UTC ticks, then a new Guid. Outlook instead starts its header
            // with a reserved byte and five bytes of a FILETIME.
            ConversationIndex = threadIndex != null
                ? BitConverter.ToString(Convert.FromBase64String(threadIndex)).Replace("-", "")
                : DateTime.UtcNow.Ticks.ToString("X16").Substring(0, 12) + Guid.NewGuid().ToString("N").ToUpper();
            // Only parts with a Content-Id become attachments; Outlook's Attachments also lists
            // ordinary file attachments.
            attachments = new Attachments(message.BodyParts.OfType<MimePart>().Where(p => p.ContentId != null)
                .Select((p, i) => new Attachment(p, i + 1)).ToList());
            if (message.HtmlBody != null) HTMLBody = message.HtmlBody;
            else Body = Regex.Replace(message.TextBody ?? "", "\r?\n", "\r\n");
        }

        internal static MailItem Load(string path)
        {
            return new MailItem(MimeMessage.Load(path), path);
        }

        public string EntryID { get; internal set; }

        public string ConversationIndex { get; private set; }

        public string Subject
        {
            get { return message.Subject ?? ""; }
        }

        public string SenderName
        {
            get
            {
                MailboxAddress from = message.From.Mailboxes.FirstOrDefault();
                return from == null ? "" : string.IsNullOrEmpty(from.Name) ? from.Address : from.Name;
            }
        }

        public string To
        {
            get { return Names(message.To); }
        }

        public string CC
        {
            get { return Names(message.Cc); }
        }

        public DateTime SentOn
        {
            get { return message.Date.LocalDateTime; }
        }

        public Attachments Attachments
        {
            get { return attachments; }
        }

        public string HTMLBody
        {
            get { return htmlBody; }
            set
            {
                htmlBody = value;
                plainText = false;
                body = HtmlToText(value);
            }
        }

        public string Body
        {
            get { return body; }
            set
            {
                body = value;
                plainText = true;
                htmlBody = "<html>\r\n<head>\r\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n"
                    + ConvertedComment + "\r\n</head>\r\n<body>\r\n"
                    + string.Join("<br>\r\n", value.Split(new[] { "\r\n" }, StringSplitOptions.None).Select(WebUtility.HtmlEncode))
                    + "\r\n</body>\r\n</html>\r\n";
            }
        }

        /// <summary>Writes the item, its fields, body and inline attachments, as an .eml file.</summary>
        public void SaveAs(string Path)
        {
            byte[] index = Enumerable.Range(0, ConversationIndex.Length / 2)
                .Select(i => Convert.ToByte(ConversationIndex.Substring(i * 2, 2), 16)).ToArray();
            message.Headers["Thread-Index"] = Convert.ToBase64String(index);
            BodyBuilder builder = new BodyBuilder();
            if (plainText) builder.TextBody = body;
            else builder.HtmlBody = htmlBody;
            foreach (Attachment attachment in attachments.List) builder.LinkedResources.Add(attachment.Part);
            message.Body = builder.ToMessageBody();
            // Always writes MIME, whatever Path's extension; Outlook's SaveAs without a type
            // argument writes the .msg format.
            message.WriteTo(Path);
        }

        public void Save()
        {
            if (path != null) SaveAs(path);
        }

        public void Delete()
        {
            // Deletes the file outright, where Outlook moves a deleted item to the Deleted Items
            // folder.
            if (path != null) File.Delete(path);
        }

        public void Close(OlInspectorClose SaveMode)
        {
            // olDiscard and olPromptForSave do nothing here, where Outlook discards the changes or
            // asks the user whether to save.
            if (SaveMode == OlInspectorClose.olSave) Save();
        }

        private static string Names(InternetAddressList list)
        {
            return string.Join("; ", list.Mailboxes.Select(m => string.IsNullOrEmpty(m.Name) ? m.Address : m.Name));
        }

        /// <summary>
        /// Outlook's text of an HTML mail: block elements and &lt;br&gt; end lines, an empty
        /// paragraph gives an empty line, entities are decoded and &amp;nbsp; stays char 160.
        /// </summary>
        private static string HtmlToText(string html)
        {
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(html ?? "");
            StringBuilder text = new StringBuilder();
            AppendText(doc.DocumentNode, text);
            return Regex.Replace(text.ToString(), " +\r\n", "\r\n").TrimEnd('\r', '\n', ' ');
        }

        private static readonly string[] Hidden = { "head", "style", "script", "title" };
        private static readonly string[] Blocks = { "p", "div", "table", "tr", "li", "ul", "ol", "blockquote", "pre", "h1", "h2", "h3", "h4", "h5", "h6", "hr" };

        private static void AppendText(HtmlAgilityPack.HtmlNode node, StringBuilder text)
        {
            bool lineStart = text.Length == 0 || text[text.Length - 1] == '\n';
            if (node.NodeType == HtmlAgilityPack.HtmlNodeType.Text)
            {
                string s = Regex.Replace(WebUtility.HtmlDecode(node.InnerText), "[ \t\r\n]+", " ");
                text.Append(lineStart ? s.TrimStart(' ') : s);
                return;
            }
            if (node.NodeType == HtmlAgilityPack.HtmlNodeType.Comment || Hidden.Contains(node.Name)) return;
            if (node.Name == "br")
            {
                text.Append("\r\n");
                return;
            }
            bool block = Blocks.Contains(node.Name);
            if (block && !lineStart) text.Append("\r\n");
            int start = text.Length;
            foreach (HtmlAgilityPack.HtmlNode child in node.ChildNodes) AppendText(child, text);
            bool ended = text.Length > 0 && text[text.Length - 1] == '\n';
            if (block && (!ended || text.Length == start)) text.Append("\r\n");
        }
    }

    public class Attachments
    {
        internal readonly List<Attachment> List;

        internal Attachments(List<Attachment> list)
        {
            List = list;
        }

        public int Count
        {
            get { return List.Count; }
        }

        /// <summary>1-based, as in Outlook.</summary>
        public Attachment this[int index]
        {
            get { return List[index - 1]; }
        }
    }

    public class Attachment
    {
        internal readonly MimePart Part;
        private readonly PropertyAccessor propertyAccessor;

        internal Attachment(MimePart part, int number)
        {
            Part = part;
            FileName = part.FileName ?? "ATT" + number.ToString("00000") + "." + part.ContentType.MediaSubtype;
            propertyAccessor = new PropertyAccessor(part.ContentId);
        }

        public string FileName { get; private set; }

        public PropertyAccessor PropertyAccessor
        {
            get { return propertyAccessor; }
        }

        public void SaveAsFile(string Path)
        {
            using (FileStream stream = File.Create(Path))
            {
                Part.Content.DecodeTo(stream);
            }
        }
    }

    public class PropertyAccessor
    {
        private const string PR_ATTACH_CONTENT_ID = "http://schemas.microsoft.com/mapi/proptag/0x3712001E";
        private readonly string contentId;

        internal PropertyAccessor(string contentId)
        {
            this.contentId = contentId;
        }

        /// <summary>Knows the one property an attachment is asked for: its content id.</summary>
        public object GetProperty(string SchemaName)
        {
            if (SchemaName != PR_ATTACH_CONTENT_ID)
                throw new System.Runtime.InteropServices.COMException("The property \"" + SchemaName + "\" is unknown or cannot be found.");
            return contentId;
        }
    }
}
