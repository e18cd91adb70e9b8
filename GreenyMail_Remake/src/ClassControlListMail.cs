/*
 * Tracks the mail shown in each Outlook read window and keeps one GyM entry per mail in listGYM,
 * keyed by conversionIndex. The constructor must run first: it sets up logging, creates listGYM
 * and rebuilds the temp and log folders. setFirstMailItem registers the newest window's mail.
 * createEvent then makes every new window register itself, and hooks activation on all windows.
 * Each activation after the first resets mailItem and conversionIndex, so the ribbon buttons act
 * on the mail whose window was last activated.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using log4net;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;
using Exception = System.Exception;
using Inspector = Microsoft.Office.Interop.Outlook.Inspector;

namespace GreenyMail_Remake
{
    public partial class ClassControlListMail
    {
        /// <summary>
        /// Shared by setConversionIndex, getTempMail and InspectorActivate; it holds whichever mail
        /// was last registered or activated.
        /// </summary>
        public static MailItem mailItem;
        private static Application application = Globals.ThisAddIn.Application;
        public static string tempFolder = Environment.GetEnvironmentVariable("temp") + @"\GreenyMail";
        public static string greenyMailLog = tempFolder + @"\log";
        /// <summary>
        /// Stays null until the first ClassControlListMail is built; Ribbon1_Load uses that null as
        /// its "not yet set up" test.
        /// </summary>
        public static Dictionary<string, GyM> listGYM;
        private static string greenyPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\GreenyMail";
        /// <summary>
        /// Key of the current mail in listGYM, which the ribbon buttons use for their lookup.
        /// </summary>
        public static string conversionIndex;

        protected static readonly ILog logger = LogManager.GetLogger(typeof(ClassControlListMail));

        /// <summary>
        /// False until the first activation, which only sets it to true.
        /// </summary>
        private bool flagActive = false;

        public ClassControlListMail()
        {
            log4net.Config.XmlConfigurator.Configure();
            listGYM = new Dictionary<string, GyM>();
            createTempFolder();
        }

        private void createTempFolder()
        {
            try
            {
                // Deletes the temp folder and its contents, so files saved by getTempMail are
                // removed each time this class is built.
                if (Directory.Exists(tempFolder)) Directory.Delete(tempFolder, true);
                Directory.CreateDirectory(tempFolder);

                if (!Directory.Exists(greenyPath))
                {
                    Directory.CreateDirectory(greenyPath);
                    Directory.CreateDirectory(greenyPath + "\\log");
                }
                else
                {
                    if (Directory.Exists(greenyPath + "\\log")) Directory.Delete(greenyPath + "\\log", true);
                    Directory.CreateDirectory(greenyPath + "\\log");
                }
            }
            catch (Exception e)
            {
                log(e.Message);
            }
        }

        /// <summary>
        /// Names the saved file from the static mailItem's ConversationIndex, not from the
        /// argument, cut to 200 characters, then reopens the saved file as a template copy.
        /// </summary>
        public static MailItem getTempMail(MailItem mail)
        {
            String index;
            if (mailItem.ConversationIndex.Length > 200)
            {
                index = mailItem.ConversationIndex.Substring(0, 200);
            }
            else
            {
                index = mailItem.ConversationIndex;
            }
            mail.SaveAs(tempFolder + "\\" + index);
            return (MailItem)application.CreateItemFromTemplate(tempFolder + "\\" + index);
        }

        public void setFirstMailItem()
        {
            try
            {
                // Inspectors is 1-based, so index Count is the last one in the collection.
                mailItem = (MailItem)application.Inspectors[application.Inspectors.Count].CurrentItem;
                setConversionIndex();
                GyM gym = new GyM();
                gym.FirstLoad();
                // Dictionary.Add throws on a key already present; the catch logs it, and the GyM
                // just built is dropped.
                listGYM.Add(conversionIndex, gym);
            }
            catch (Exception e)
            {
                log(e.Message);
            }
        }

        /// <summary>
        /// Each read window opened later registers its mail through setFirstMailItem, and every
        /// read window, the first included, reports its activation to InspectorActivate.
        /// </summary>
        public void createEvent()
        {
            application.Inspectors.NewInspector += new InspectorsEvents_NewInspectorEventHandler(newInspector);
            // Loops from 1 to Count because the Inspectors collection is 1-based.
            for (int i = 1; i <= application.Inspectors.Count; i++)
            {
                hookActivate(application.Inspectors[i]);
            }
        }

        private void newInspector(Inspector inspector)
        {
            hookActivate(inspector);
            setFirstMailItem();
        }

        private void hookActivate(Inspector inspector)
        {
            ((InspectorEvents_10_Event)inspector).Activate += new InspectorEvents_10_ActivateEventHandler(InspectorActivate);
        }

        public void setConversionIndex()
        {

            Debugger.Log(1, "debug", "\r\nsetConversionIndex: " + mailItem.Subject);
            try
            {
                // The EntryID is used when the item has one. Otherwise the ConversationIndex is
                // used, cut to 200 characters; a 250-character index keeps its first 200.
                if (mailItem.EntryID != null)
                {
                    conversionIndex = mailItem.EntryID;
                    log("\n\rEvent Change EntryID : " + mailItem.EntryID);
                }
                else
                {
                    if (mailItem.ConversationIndex.Length > 200)
                    {
                        conversionIndex = mailItem.ConversationIndex.Substring(0, 200);
                    }
                    else
                    {
                        conversionIndex = mailItem.ConversationIndex;
                    }
                    log("\n\rEvent Change ConversationIndex : " + mailItem.ConversationIndex);
                }
                log("\r\nSubject: " + mailItem.Subject);

                log("\r\n-------");
            }
            catch (Exception e)
            {
                log(e.Message);
            }
        }

        private void InspectorActivate()
        {
            try
            {
                // "as" yields null when the active window's item is not a mail, and the Subject
                // read below then throws into the catch.
                mailItem = ((dynamic)application.ActiveWindow()).CurrentItem as MailItem;
                Debugger.Log(1, "debug", "\r\nInspectorActivate: " + mailItem.Subject);
                // The first activation skips setConversionIndex, because setFirstMailItem has
                // already set the key for the first window.
                if (!flagActive)
                    flagActive = true;
                else
                {                  
                    setConversionIndex();
                }
                log("-Active:  " + mailItem.Subject);
            }
            catch (Exception e)
            {
                // The active window may hold no mail, so mailItem can be null here.
                log("Active:False   " + (mailItem != null ? mailItem.Subject : "") + "\r\n Exception: " + e.Message);
            }
        }

        public static void log(String content)
        {
            // Every message goes through log4net at Info level with a fixed prefix.
            logger.Info("ClassControlListOpeningMail: " + content);
        }


    }
}
