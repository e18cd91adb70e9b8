/*
 * Prepares an Outlook mail for printing and prints it through a hidden WebBrowser control.
 * FirstLoad captures the chosen mail's original HTML and text, cleans a working item returned by
 * ClassControlListMail.getTempMail and starts two threads in a chain: FirstSetupMail, then
 * ProcressSigDis, which waits for it. Prints sets the Internet Explorer page-setup margins, starts
 * a watchdog thread and runs one of four print modes; each mode waits for the threads it depends
 * on, builds the final HTML and prints once the document has loaded. The working text moves
 * between stages through the htmlOr and bodyOr fields, which are copied to and from the fields of
 * the same names on the shared GymUtils instance. FirstLoad must run before Prints or
 * CalculateStatic, since it creates the form, the browser, the working item and the threads that
 * those methods join.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;
using System.Windows.Forms;
using System.Reflection;
using TalviRa;
using System.Diagnostics;
using System.IO;
using HtmlAgilityPack;
using Microsoft.Win32;
using System.Threading;
using System.Drawing;
using System.Net;
using log4net;
using log4net.Config;
using Application = Microsoft.Office.Interop.Outlook.Application;
using Exception = System.Exception;
using HtmlDocument = HtmlAgilityPack.HtmlDocument;

namespace GreenyMail_Remake
{
    public class GyM
    {
        /// <summary>
        /// One logger for the class; FirstLoad and every print stage write their progress and
        /// caught errors to it.
        /// </summary>
        protected static readonly ILog logger = LogManager.GetLogger(typeof(GyM));
        public const String log_path = "GreenyMail\\log";

        /// <summary>
        /// Untouched HTML of the selected mail; StopAllThreadPrintOrigin restores it into htmlOr,
        /// and CalculateStatic uses it as the baseline for its comparison.
        /// </summary>
        private string htmlOrginal = null;
        private string bodyOrginal = null;
        /// <summary>
        /// Working HTML that each stage reads and replaces in turn; the print methods send its
        /// final value to the browser.
        /// </summary>
        public string htmlOr = null;
        public string bodyOr = null;
        /// <summary>
        /// HTML of the working item before any cleaning; PrintLast and PrintLastWithPreview start
        /// again from it rather than from htmlOr.
        /// </summary>
        public string htmlBK = null;

        private WebBrowser web1;
        public ProgressForm form;
        public Thread threadFirstSetup;
        public Thread threadSigAndDis;
        public Thread threadSetOptions;
        /// <summary>
        /// False until SetOptions has run once after a load; the first run saves htmlOr, and each
        /// later run restores that saved copy so only one addressing zone is ever prepended.
        /// </summary>
        private bool checkHtmlBK = false;
        private int lenghtOr;

        // Variable for mail temporary
        public MailItem mailItem;
        /// <summary>
        /// The item that gets edited, saved, closed or deleted; mailItem only supplies the original
        /// HTML and body.
        /// </summary>
        public MailItem objMailItem;
        private String htmlBR;
        /// <summary>
        /// Set once in FirstLoad; it decides whether each later stage works on bodyOr (plain text)
        /// or on htmlOr (HTML).
        /// </summary>
        private bool isPlainText;

        private Application application;
        
        /// <summary>
        /// Margins that were in the registry before Prints changed them; timer_Tick writes them
        /// back, in the order top, right, bottom, left.
        /// </summary>
        private double[] arrDefaultMargin = new double[4];
        /// <summary>
        /// Local file paths that GetImages wrote into img tags; the list is replaced only when the
        /// HTML contains at least one img.
        /// </summary>
        private List<string> listSourceImage;


        /// <summary>
        /// Shared instance that carries state between the stages through its fields, so every stage
        /// has to use this same object.
        /// </summary>
        private GymUtils GymUtils = new GymUtils();

        /// <summary>
        /// The watchdog keeps polling while this is true. A print method sets it to false when it
        /// reaches output, which ends the watchdog. If the watchdog clears it first, the print
        /// method takes its fallback branch and prints htmlOr as StopAllThreadPrintOrigin left it.
        /// </summary>
        private bool flagPrintNormal = true;
        private Stopwatch timerApplication;
        private Thread threadTimerProcess;
        /// <summary>
        /// WinForms timer that restores the margins about 2 s after a print or preview has started;
        /// timer_Tick disposes it after its first tick.
        /// </summary>
        private System.Windows.Forms.Timer timer;

        /// <summary>
        /// Option flags copied from the settings by LoadOption; the addressing zone and font
        /// resizing depend on them.
        /// </summary>
        private bool ccbCC;
        private bool ccbChangeFontStyle;
        private bool ccbDirectAddress;
        private bool ccbOther;
        private bool ccbResizeFont;

        // 5 option di print
        // All with preview
        // All
        // Last with preview
        // Last
        // Statics
        public bool clickFMenu = false;

        /// <summary>
        /// Configures log4net, prepares the margin-restore timer and fills the signature and
        /// disclaimer pools from ';'-separated settings.
        /// </summary>
        public GyM() {
            log4net.Config.XmlConfigurator.Configure();
            timer = new System.Windows.Forms.Timer();
            timer.Tick += new EventHandler(timer_Tick);
            timer.Interval = 2000; // in miliseconds

            // Split(';') turns a setting such as "a;b" into {"a", "b"}; GymUtils keeps the
            // resulting arrays.
            GymUtils.pool_signature_top = Properties.Settings.Default.signature_top.Split(';');
            GymUtils.pool_signature_middle = Properties.Settings.Default.signature_middle.Split(';');
            GymUtils.pool_signature_middle_firstword = Properties.Settings.Default.signature_middle_firstword.Split(';');
            GymUtils.pool_disclaimer = Properties.Settings.Default.disclaimer.Split(';');

        }

        /// <summary>
        /// Entry point for one mail. It reloads the marker pools, creates a fresh form and browser,
        /// captures the originals and pre-cleans the working HTML. It then starts the two
        /// processing threads and returns without waiting for them.
        /// </summary>
        public void FirstLoad() {
            GymUtils.pool = Properties.Settings.Default.blockmail_signs_full.Split(';');
            GymUtils.poolDate = Properties.Settings.Default.Date.Split(';');
            GymUtils.poolFrom = Properties.Settings.Default.From.Split(';');
            GymUtils.poolTo = Properties.Settings.Default.To.Split(';');
            GymUtils.poolSubject = Properties.Settings.Default.Subject.Split(';');
            GymUtils.poolCC = Properties.Settings.Default.CC.Split(';');
            GymUtils.prefix = Properties.Settings.Default.OnWrote_prefix.Split(';');
            GymUtils.suffix = Properties.Settings.Default.OnWrote_suffix.Split(';');
            GymUtils.poolOriginalForward = Properties.Settings.Default.OriginalForward.Split(';');

            form = new ProgressForm();
            web1 = new WebBrowser();
            // Reset so that the first SetOptions after this load saves a fresh copy of htmlOr
            // instead of reusing one from an earlier mail.
            checkHtmlBK = false;
            // Load option from settings
            LoadOption();

            // Logger
            try {
                logger.Info("OS: " + GymUtils.getOSName());
                logger.Info("Office Version: " + GymUtils.getOfficeVersion());

                application = Globals.ThisAddIn.Application;
                // Outlook collections are indexed from 1, so selection[selection.Count] is the
                // last selected item. A non-mail item gives null, and the HTMLBody access below
                // then throws into the catch, which shows the message.
                if (clickFMenu) {
                    Selection selection = application.ActiveExplorer().Selection;
                    mailItem = selection[selection.Count] as MailItem;
                    // The chosen item is stored back into ClassControlListMail, so later loads
                    // that are not started from the menu use the same mail.
                    ClassControlListMail.mailItem = mailItem;
                } else {
                    mailItem = ClassControlListMail.mailItem;
                }
                htmlOrginal = mailItem.HTMLBody;
                GymUtils.htmlOrginal = htmlOrginal;
                // Trimmed plain text of the untouched mail; CalculateStatic uses its length, and
                // the plain-text path uses it as the starting body.
                bodyOrginal = GymUtils.TrimBlankAfterAndBeforeReturnNewLine(mailItem.Body);
                GymUtils.bodyOrginal = bodyOrginal;

                objMailItem = ClassControlListMail.getTempMail(mailItem);

                logger.Info("FirstLoad Begin!");

                // Load orginal mail
                htmlBK = objMailItem.HTMLBody;
                // Three cleanup passes run on the working item's HTML before any parsing, and the
                // result is written back to the item, so objMailItem.Body below reflects them.
                string temp = GymUtils.RemoveTagA(htmlBK);
                temp = GymUtils.RemoveALTImage(temp);
                temp = GymUtils.RemoveTabHR(temp);
                objMailItem.HTMLBody = temp;

                HtmlDocument finalHtml = new HtmlDocument();
                htmlOr = objMailItem.HTMLBody;
                // Round-tripping through HtmlAgilityPack gives htmlOr the parser's serialized
                // form, the same form that GetImages returns later.
                finalHtml.LoadHtml(htmlOr);
                htmlOr = finalHtml.DocumentNode.OuterHtml;

                isPlainText = GymUtils.checkPlainText(htmlOr);

                // Plain-text mail starts from the original body, while HTML mail takes the body of
                // the working item that now holds the cleaned HTML.
                if (isPlainText) {
                    bodyOr = GymUtils.TrimBlankAfterAndBeforeReturnNewLine(bodyOrginal);
                    
                } else {
                    bodyOr = GymUtils.TrimBlankAfterAndBeforeReturnNewLine( objMailItem.Body );
                }

                char separator = Convert.ToChar(160); // ky tu ASCII 160-32
                char separatorReplacement = Convert.ToChar(32);
                // Non-breaking spaces become ordinary spaces, so text matching and the length
                // count below see the same whitespace in either case.
                bodyOr = bodyOr.Replace(separator, separatorReplacement);

                // A new dictionary on every load, because Add throws on a duplicate key and a
                // second FirstLoad would otherwise fail on "From".
                GymUtils.AddressZone = new Dictionary<string, string>();
                GymUtils.AddressZone.Add("From", objMailItem.SenderName);
                GymUtils.AddressZone.Add("To", objMailItem.To);
                GymUtils.AddressZone.Add("CC", objMailItem.CC);
                GymUtils.AddressZone.Add("Subject", objMailItem.Subject);

                // The send time is passed through RoundUp and formatted as full weekday, full
                // month name, two-digit day, year and 24-hour time.
                GymUtils.AddressZone.Add("Sent", TalviRa.GymUtils.RoundUp(objMailItem.SentOn).ToString("dddd, MMMM dd, yyyy HH:mm"));
                lenghtOr = bodyOr.Replace("\r\n", "").Replace(" ", "").Length;

                // Both threads start together, but ProcressSigDis first joins threadFirstSetup, so
                // the stages run one after the other off the calling thread.
                threadFirstSetup = new Thread(FirstSetupMail);
                threadFirstSetup.Start();

                threadSigAndDis = new Thread(ProcressSigDis);
                threadSigAndDis.Start();
                
            } catch (Exception e) {
                logger.Error("3: " + e.Message);
                MessageBox.Show(e.Message);
            }
            logger.Info("FirstLoad Finished!");
        }

        /// <summary>
        /// Runs on threadFirstSetup. It removes the print footer, resolves inline images, then
        /// passes htmlOr and bodyOr through QuanotoAlgorithm_Delete, the owner-signature removal
        /// and, for HTML, RemoveLogo and removeContentTerm. Each step dumps its input and output
        /// through WriteFileHTML under a timestamped name.
        /// </summary>
        private void FirstSetupMail() {
            // The timestamp includes fractions down to ten-millionths of a second, so the dump
            // files sort in the order the steps ran.
            GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Original.html", htmlBK);
            GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Original.txt", bodyOr);
            GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_OriginalAfterLoadHTMLDOC.html", htmlOr);
            // Print setup
            RemoveFooterPrint();

            GymUtils.htmlOm = htmlOr;
            
            // Seperate and remove images and replace image tags
            GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_GetImages.txt", bodyOr);
            // Rewrites cid image sources to files saved from the working item's attachments, and
            // records image sizes in GymUtils.
            htmlOr = GetImages(htmlOr, objMailItem.Attachments);
            logger.Info("Get Images passed!");
            GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_GetImages.html", htmlOr);
            GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_DeleteDuplicateImages.html", htmlOr);
            GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_DeleteDuplicateImages.txt", bodyOr );

            // Delete duplication images
            htmlOr = GymUtils.DeleteDuplicateImages(htmlOr);
            logger.Info("Delete duplicate images passed!");
            GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_DeleteDuplicateImages.html", htmlOr);
            GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_DeleteDuplicateImages.html", bodyOr);

            // Delete signature and disclaimer
            GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_DisclaimerSignatueProcessHTML_QUANOTO.html", htmlOr);
            GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_DisclaimerSignatueProcessPlainText_QUANOTO.txt", bodyOr );
            // QuanotoAlgorithm_Delete works on GymUtils.htmlOr and bodyOr rather than on
            // arguments, so both are copied in before the call and read back after it.
            objMailItem.HTMLBody = htmlOr;
            logger.Info("Delete Signatures and Disclaimers");
            GymUtils.htmlOr = htmlOr;
            GymUtils.bodyOr = bodyOr;
            GymUtils.QuanotoAlgorithm_Delete();
            htmlOr = GymUtils.htmlOr;
            bodyOr = GymUtils.bodyOr;
            logger.Info("Delete Signatures and Disclaimers passes");
            if (isPlainText) {
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_DisclaimerSignatueProcessPlainText_QUANOTO_QUANOTO.txt", bodyOr);
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_DeleteOwnerSign.txt", bodyOr );
                // Delete owner sign
                try {
                    // Signature files are the *.txt files in the Microsoft\Signatures folder under
                    // the roaming AppData path; the plain-text branch skips the call when that
                    // folder is missing.
                    if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Microsoft\\Signatures")) {
                        bodyOr = GymUtils.DeleteOwnerSignPlainText(bodyOr, Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Microsoft\\Signatures", "*.txt"));
                        logger.Info("Delete Owner Sign passed!");
                    }
                } catch (DirectoryNotFoundException noSig) {
                    logger.Warn("No signatures", noSig);
                }
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_DeleteOwnerSign.txt", bodyOr );
            } else {
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_DisclaimerSignatueProcessHTML_QUANOTO.html", htmlOr);
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_DeleteOwnerSign.html", htmlOr );
                // Delete owner sign
                try {
                    // Here the folder is not checked first: a missing folder makes GetFiles throw
                    // DirectoryNotFoundException, which is logged, and htmlOr stays as
                    // QuanotoAlgorithm_Delete left it.
                    htmlOr = GymUtils.DeleteOwnerSign(htmlOr, bodyOr, Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Microsoft\\Signatures", "*.txt"));
                    logger.Info("Delete Owner Sign passed!");
                } catch (DirectoryNotFoundException noSig) {
                    logger.Warn("No signatures", noSig);
                }
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_DeleteOwnerSign.html", htmlOr);
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_GetImages.html", htmlOr);
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_DeleteOwnerSign.txt", bodyOr );
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_RemoveLogo.html", htmlOr );
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_GetImages.txt", bodyOr );
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_RemoveLogo.txt", bodyOr );


                // Delete Logo
                htmlOr = GymUtils.RemoveLogo(htmlOr);
                htmlOr = GymUtils.removeContentTerm(htmlOr);
                logger.Info("Remove Logo passed!");
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_RemoveLogo.html", htmlOr);
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_RemoveLogo.txt", bodyOr );

                // Exposes the fully cleaned HTML of the first setup to GymUtils as htmlOm.
                GymUtils.htmlOm = htmlOr;
            }
        }

        /// <summary>
        /// Runs on threadSigAndDis after the first setup has finished, so it sees that stage's
        /// htmlOr and bodyOr. It applies the short-response step to whichever form the mail uses.
        /// </summary>
        private void ProcressSigDis() {
            try {
                if (threadFirstSetup.IsAlive) {
                    threadFirstSetup.Join();
                }
            } catch (Exception) { }

            GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_ShortResponse.html", htmlOr);
            GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_ShortResponse.txt", bodyOr );
            if (isPlainText) {
                bodyOr = GymUtils.ShortResponsePlainText(bodyOr);
                // For plain text, the shortened body is written into the working item and htmlOr
                // is read back from its HTMLBody, so both forms reflect the shortened text.
                objMailItem.Body = bodyOr;
                htmlOr = objMailItem.HTMLBody;
            } else {
                htmlOr = GymUtils.ShortResponseHTML(htmlOr);
            }
            logger.Info("Short Response passed!");
            GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_ShortResponse.html", htmlOr);
            GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_ShortResponse.txt", bodyOr );
        }

        /// <summary>
        /// Waits for the signature thread, which itself waits for the first setup, so the whole
        /// chain is done before the options are applied. It then prepends the addressing zone,
        /// removes blank content and optionally resizes fonts. Any failure is logged and leaves
        /// htmlOr at the last step that finished.
        /// </summary>
        private void SetOptions() {
            try {
                try {
                    if (threadSigAndDis.IsAlive) {
                        threadSigAndDis.Join();
                    }
                } catch (Exception e) {
                    logger.Error("11: " + e.Message);
                }
                // For example, a first print run saves the processed htmlOr; a CalculateStatic run
                // after it restores that copy before prepending the zone again, instead of
                // prepending it to HTML that already has one.
                if (!checkHtmlBK) {
                    checkHtmlBK = true;
                    GymUtils.htmlBKSetOptions = htmlOr;
                } else {
                    htmlOr = GymUtils.htmlBKSetOptions;
                }

                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_AddressingZoneHTML.html", htmlOr);
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_AddressingZoneHTML.txt", bodyOr );

                // The zone is built from the three address flags and the current Outlook user's
                // name, and it is placed in front of the body HTML.
                htmlOr = GymUtils.AddressingZoneHTML(ccbDirectAddress, ccbCC, ccbOther, Globals.ThisAddIn.Application.Session.CurrentUser.Name) + htmlOr;

                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_AddressingZoneHTML.html", htmlOr);
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_RemoveBlankInHTML.html", htmlOr);
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_AddressingZoneHTML.txt", bodyOr );
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_RemoveBlankInHTML.txt", bodyOr );


                // Remove Blank, Set font, Set size
                GymUtils.htmlOr = htmlOr;
                htmlOr = GymUtils.RemoveBlankInHTML(Properties.Settings.Default.cbRemoveBlankLine);
                htmlOr = GymUtils.TrimBlankEndHTML(htmlOr);
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_RemoveBlankInHTML.html", htmlOr);
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_RemoveBlankInHTML.txt", bodyOr );

                // Set font size
                if (ccbResizeFont) {
                    GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_SetFontSize.html", htmlOr);
                    // The minimum and maximum sizes are parsed from text settings; a non-numeric
                    // value throws FormatException into the catch below, so the font-resize step
                    // is skipped.
                    htmlOr = GymUtils.SetFontSize(htmlOr, int.Parse(Properties.Settings.Default.txtMinSize), int.Parse(Properties.Settings.Default.txtMaxSize));
                    GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_SetFontSize.html", htmlOr);
                }
            } catch (Exception e) {
                logger.Error("12: " + e.Message);
            }
        }

        /// <summary>
        /// Replaces the form created in FirstLoad, so PrintHTML, NoPreview and CalculateStatic use
        /// the latest one.
        /// </summary>
        private void showWait() {
            form = new ProgressForm();
            form.Show();
            form.Focus();
        }

        /// <summary>
        /// Watchdog loop on its own thread that checks every 5 s, so the prompt appears between 20
        /// and 25 s after the start. Cancel restarts the stopwatch for another 20 s; OK stops the
        /// threads and ends the loop. The loop also ends within 5 s once a print method clears
        /// flagPrintNormal.
        /// </summary>
        private void timerProcess (int option) {
            while (flagPrintNormal) {
                if (timerApplication.ElapsedMilliseconds > 20000) {
                    DialogResult result = MessageBox.Show(Properties.Settings.Default.MessageTooLong, "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    if (result == DialogResult.Cancel) {
                        timerApplication.Restart();
                    } else {
                        timerApplication.Stop();
                        StopAllThreadPrintOrigin(option);
                        break;
                    }
                } else {
                    Thread.Sleep(5000);
                }
            }
        }

        /// <summary>
        /// Clearing the flag first routes the running print method to its fallback branch. The
        /// aborts stop the worker threads, and any exception, such as a null threadSetOptions
        /// before any print mode has created it, is swallowed. htmlOr is then reset to the
        /// untouched mail HTML, which the fallback prints.
        /// </summary>
        private void StopAllThreadPrintOrigin (int option) {
            flagPrintNormal = false;
            try {
                if (threadFirstSetup.IsAlive) {
                    threadFirstSetup.Abort();
                }
                if (threadSigAndDis.IsAlive) {
                    threadSigAndDis.Abort();
                }
                if (threadSetOptions.IsAlive) {
                    threadSetOptions.Abort();
                }
            } catch (Exception) {
                // Do nothing
            }
            htmlOr = htmlOrginal;
        }

        /// <summary>
        /// The margins are set to 0.2 on every side, and the previous values are kept for
        /// timer_Tick. The watchdog starts before the selected mode runs on the calling thread.
        /// </summary>
        public void Prints(int option) {
            arrDefaultMargin = SetMarginPrint(0.2, 0.2, 0.2, 0.2);
            // Each print starts normal and has its own watchdog
            flagPrintNormal = true;
            timerApplication = Stopwatch.StartNew();
            threadTimerProcess = new Thread(() => timerProcess(option));
            threadTimerProcess.Start();
            // Option values 0 to 3 select, in order: all with preview, all, last with preview and
            // last.
            switch (option) {
                case 0:
                    // All with preview
                    PrintAllWithPreview();
                    break;
                case 1:
                    // All
                    PrintAll();
                    break;
                case 2:
                    // Last with preview
                    PrintLastWithPreview();
                    break;
                case 3:
                    PrintLast();
                    break;
            }
        }
        
        /// <summary>
        /// Runs SetOptions on a thread and blocks until it ends, then loads the result into the
        /// browser. PrintHTML shows the preview once the document has loaded.
        /// </summary>
        public void PrintAllWithPreview() {
            logger.Info("PrintAllWithPreview Begin!");
            // Show progress form
            showWait();

            // Thread set options
            threadSetOptions = new Thread(SetOptions);
            threadSetOptions.Start();
            try {
                threadSetOptions.Join();
            } catch (Exception e) {
                logger.Error("5: " + e.Message);
            }

            // Clearing the flag here ends the watchdog; if the watchdog cleared it first, the else
            // branch prints htmlOr as it was restored to the original.
            if (flagPrintNormal) {
                flagPrintNormal = false;
                
                if (isPlainText) {
                    // The text is HTML-encoded before line breaks become <BR>, so "a<b\r\nc"
                    // renders as "a&lt;b<BR>c" and the "<" stays visible as text.
                    web1.DocumentText = GymUtils.AddressingZoneHTML(ccbDirectAddress, ccbCC, ccbOther, Globals.ThisAddIn.Application.Session.CurrentUser.Name) + "<BR>" + WebUtility.HtmlEncode(bodyOr).Replace("\r\n", "<BR>");
                } else {
                    web1.DocumentText = htmlOr;
                }

                // Setting DocumentText only starts loading; DocumentCompleted is raised later
                // through the message loop, so subscribing after the assignment still catches it.
                web1.DocumentCompleted += PrintHTML;
                logger.Info("PrintAllWithPreview Finished!");
            } else {
                logger.Info("Wait too long, print with origin mail.");
                web1.DocumentText = htmlOr;
                web1.DocumentCompleted += PrintHTML;
            }
        }

        /// <summary>
        /// Same preparation as PrintAllWithPreview, but it prints straight away through NoPreview,
        /// and the plain-text body is not rebuilt from bodyOr here.
        /// </summary>
        public void PrintAll() {
            logger.Info("PrintAll Begin!");
            // Show progress form
            showWait();
            // Thread set options
            threadSetOptions = new Thread(SetOptions);
            threadSetOptions.Start();
            try {
                threadSetOptions.Join();
            } catch (Exception e) {
                logger.Error("6: " + e.Message);
            }

            logger.Info("PrintAll Finished!");
            if (clickFMenu) {
                // htmlOr has already been built, so the working item can be deleted before the
                // browser loads it.
                objMailItem.Delete();
            }
            if (flagPrintNormal) {
                flagPrintNormal = false;
                web1.DocumentText = htmlOr;
                web1.DocumentCompleted += NoPreview;
            } else {
                logger.Info("Wait too long, print with origin mail.");
                web1.DocumentText = htmlOr;
                web1.DocumentCompleted += NoPreview;
            }
        }

        /// <summary>
        /// Unsubscribing first keeps a later navigation of web1 from printing again. It hides the
        /// progress form, prints with the current page setup, starts the margin-restore timer and
        /// closes the working item.
        /// </summary>
        private void NoPreview(object sender, WebBrowserDocumentCompletedEventArgs e) {
            web1.DocumentCompleted -= NoPreview;
            logger.Info("NoPreview Begin!");
            form.Visible = false;
            web1.Print();
            timer.Start();
            Close();
            logger.Info("NoPreview Finished!");
        }

        /// <summary>
        /// Waits only for the first setup, then builds the output from htmlBK in a local variable,
        /// leaving htmlOr as the other threads produce it. GetImages runs again on this copy, which
        /// deletes and re-saves the image folder.
        /// </summary>
        public void PrintLastWithPreview() {
            logger.Info("PrintLastWithPreview Begin!");
            try {
                showWait();
                if (threadFirstSetup.IsAlive) {
                    threadFirstSetup.Join();
                }
            } catch (Exception e) {
                logger.Error("7: " + e.Message);
            }

            // The plain-text result comes from PrintLastEmailPlainText with the addressing zone
            // placed in front.
            if (isPlainText) {
                GymUtils.htmlOm = GymUtils.AddressingZoneHTML(ccbDirectAddress, ccbCC, ccbOther, Globals.ThisAddIn.Application.Session.CurrentUser.Name) + GymUtils.PrintLastEmailPlainText();
            } else {
                string html = htmlBK;
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_GetImages.html", html);
                // Seperate and remove images and replace image tags
                html = GetImages(html, objMailItem.Attachments);
                logger.Info("Get Images passed!");
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_GetImages.html", html);

                // Delete Logo
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_RemoveLogo.html", html);
                html = GymUtils.RemoveLogo(html);
                logger.Info("Remove Logo passed!");
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_RemoveLogo.html", html);

                GymUtils.htmlOm = GymUtils.AddressingZoneHTML(ccbDirectAddress, ccbCC, ccbOther, Globals.ThisAddIn.Application.Session.CurrentUser.Name) + GymUtils.PrintLastEmailHTML(html);
            }
            if (flagPrintNormal) {
                flagPrintNormal = false;
                logger.Info("PrintLastWithPreview Finished!");
                web1.DocumentText = GymUtils.htmlOm;
                web1.DocumentCompleted += PrintHTML;
            } else {
                logger.Info("Wait too long, print with origin mail.");
                web1.DocumentText = htmlOr;
                web1.DocumentCompleted += PrintHTML;
            }
        }

        /// <summary>
        /// Like PrintLastWithPreview, but it writes its result into htmlOr, adds the setbackground
        /// step and prints without a preview through NoPreview.
        /// </summary>
        public void PrintLast() {
            try {
                logger.Info("PrintLast Begin!");
                showWait();
                // The signature thread writes htmlOr, bodyOr and the mail body; it waits for the
                // first setup itself.
                if (threadSigAndDis.IsAlive) {
                    threadSigAndDis.Join();
                }
            } catch (Exception e) {
                logger.Error("8: " + e.Message);
            }

            if (isPlainText) {
                GymUtils.htmlOm = GymUtils.AddressingZoneHTML(ccbDirectAddress, ccbCC, ccbOther, Globals.ThisAddIn.Application.Session.CurrentUser.Name) + GymUtils.PrintLastEmailPlainText();
            } else {
                // Replacing htmlOr is done only after the join above; otherwise the signature
                // thread could still write its own htmlOr over this one.
                htmlOr = htmlBK;
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_GetImages.html", htmlOr);
                // Seperate and remove images and replace image tags
                htmlOr = GetImages(htmlOr, objMailItem.Attachments);
                logger.Info("Get Images passed!");
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_GetImages.html", htmlOr);

                // Delete Logo
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_Before_RemoveLogo.html", htmlOr);
                htmlOr = GymUtils.RemoveLogo(htmlOr);

                logger.Info("Remove Logo passed!");
                GymUtils.WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_After_RemoveLogo.html", htmlOr);

                htmlOr = GymUtils.setbackground(htmlOr);
                logger.Info("Set Background passed!");
                GymUtils.htmlOm = GymUtils.AddressingZoneHTML(ccbDirectAddress, ccbCC, ccbOther, Globals.ThisAddIn.Application.Session.CurrentUser.Name) + GymUtils.PrintLastEmailHTML(htmlOr);
            }

            if (clickFMenu) {
                objMailItem.Delete();
            }
            if (flagPrintNormal) {
                flagPrintNormal = false;
                logger.Info("PrintLast Finished!");
                web1.DocumentText = GymUtils.htmlOm;
                web1.DocumentCompleted += NoPreview;
            } else {
                logger.Info("Wait too long, print with origin mail.");
                web1.DocumentText = htmlOr;
                web1.DocumentCompleted += NoPreview;
            }
        }

        /// <summary>
        /// Waits for SetOptions so the item is not closed while that thread is still using it, then
        /// closes it and saves its changes. All exceptions are ignored, including a null
        /// threadSetOptions when no mode has created that thread.
        /// </summary>
        private void DeleteItem() {
            try {
                if (threadSetOptions.IsAlive) {
                    threadSetOptions.Join();
                }
            } catch (Exception) { }
            try {
                objMailItem.Close(OlInspectorClose.olSave);
            } catch (Exception) { }
        }

        /// <summary>
        /// Opens the Internet Explorer PageSetup key for writing; the key must exist, because
        /// OpenSubKey returns null otherwise. It reads the four current margins, with -1 for any
        /// missing value, writes the new ones and returns the old ones in the parameter order top,
        /// right, bottom, left.
        /// </summary>
        private double[] SetMarginPrint(double top, double right, double bottom, double left) {
            RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Internet Explorer\\PageSetup", true);

            double[] baseDefault = new double[4];
            baseDefault[0] = double.Parse(key.GetValue("margin_top", -1).ToString());
            baseDefault[1] = double.Parse(key.GetValue("margin_right", -1).ToString());
            baseDefault[2] = double.Parse(key.GetValue("margin_bottom", -1).ToString());
            baseDefault[3] = double.Parse(key.GetValue("margin_left", -1).ToString());

            // Writing a double stores it as a string value, which double.Parse above can read back
            // on the next call.
            key.SetValue("margin_top", top);
            key.SetValue("margin_right", right);
            key.SetValue("margin_bottom", bottom);
            key.SetValue("margin_left", left);
            key.Close();

            return baseDefault;
        }

        /// <summary>
        /// Writes an empty footer value to the same PageSetup key before printing; timer_Tick
        /// restores only the margins, not the footer.
        /// </summary>
        private void RemoveFooterPrint() {
            RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Internet Explorer\\PageSetup", true);
            key.SetValue("footer", "");
            key.Close();
        }

        /// <summary>
        /// Runs once per load because it unsubscribes first. It saves the working item, then hosts
        /// the hidden browser in a fully transparent 1000×1000 form and opens the print preview
        /// dialog. The margin-restore timer starts after the dialog has been opened.
        /// </summary>
        private void PrintHTML(object sender, WebBrowserDocumentCompletedEventArgs e) {
            web1.DocumentCompleted -= PrintHTML;
            objMailItem.Save();
            logger.Info("PrintHTML Begin!");
            form.Visible = false;
            web1.Visible = false;
            web1.Parent = form;
            form.Opacity = 0;
            form.Width = 1000;
            form.Height = 1000;
            web1.ShowPrintPreviewDialog();
            timer.Start();
            logger.Info("PrintHTML Finished!");
        }

        /// <summary>
        /// Writes back the margins saved by Prints, then stops and disposes the timer so it acts
        /// only once.
        /// </summary>
        private void timer_Tick (object sender, EventArgs e) {
            SetMarginPrint(arrDefaultMargin[0], arrDefaultMargin[1], arrDefaultMargin[2], arrDefaultMargin[3]);
            timer.Stop();
            timer.Dispose();
        }

        /// <summary>
        /// Works in three passes over the parsed HTML. The first pass collects cid sources, drops
        /// img tags without a src and removes an "absolute" style from a parent whose only child is
        /// the image. The second saves each matching attachment to the image folder. The third
        /// rewrites the sources and records image sizes. It returns the reserialized HTML; when no
        /// img exists, the folder and lists are left untouched.
        /// </summary>
        private string GetImages(string htmlContent, Attachments mailAttachments) {
            //Application doesn't render src="cid:".
            //"cid" value is stored as MAPI property "PR_ATTACH_CONTENT_ID" that is accessible via 
            //Attachment.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001E") 

            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(htmlContent);
            Dictionary<string, string> dict = new Dictionary<string, string>();
            string extension;

            if (doc.DocumentNode.SelectNodes("//img") != null) {
                listSourceImage = new List<string>();
                foreach (HtmlNode link in doc.DocumentNode.SelectNodes("//img")) {
                    if (link.Attributes.Contains("src")) {
                        if (link.Attributes["src"].Value.StartsWith("cid:")) {
                            // The dictionary value starts empty and is replaced with the
                            // attachment's file extension once a matching content id is found.
                            if (!dict.ContainsKey(link.Attributes["src"].Value))
                                dict.Add(link.Attributes["src"].Value, "");
                        }

                        if (link.ParentNode != null && link.ParentNode.ChildNodes.Count == 1) {
                            HtmlNode parent = link.ParentNode;
                            if (parent.Attributes.Contains("style") && parent.Attributes["style"].Value.IndexOf("absolute") > -1) {
                                parent.Attributes.Remove("style");
                            }
                        }
                    } else {
                        link.Remove();
                    }
                }

                if (mailAttachments != null) {
                    // The folder is wiped and recreated on every call, so files from an earlier
                    // mail or an earlier pass do not remain.
                    if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + GymUtils.pathImages)) {
                        Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + GymUtils.pathImages, true);
                    }
                    Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + GymUtils.pathImages);
                    //为什么 attach 的下标是从 1 开始的？！
                    for (int i = 1; i <= mailAttachments.Count; i++) {
                        Attachment oAttach = mailAttachments[i];

                        String PR_ATTACH_CONTENT_ID = "http://schemas.microsoft.com/mapi/proptag/0x3712001E";

                        string cid = (string)oAttach.PropertyAccessor.GetProperty(PR_ATTACH_CONTENT_ID);
                        // For example, content id "img1" on an attachment named "photo.jpg" maps
                        // "cid:img1" to ".jpg" and is saved as img1.jpg in the image folder.
                        if (dict.ContainsKey("cid:" + cid)) {
                            extension = Path.GetExtension(oAttach.FileName);
                            dict["cid:" + cid] = extension;
                            // Only the last part of the content id names the file, so it stays in the folder.
                            oAttach.SaveAsFile(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + GymUtils.pathImages + "\\" + Path.GetFileName(cid) + extension);
                        }
                    }
                }

                // Change image tags
                HtmlNodeCollection imgNodes = doc.DocumentNode.SelectNodes("//img");
                if (imgNodes != null) {
                    foreach (HtmlNode link in imgNodes) {
                        if (!link.Attributes.Contains("src")) {
                            continue;
                        }
                        // A cid with no matching attachment keeps an empty extension, so its src
                        // becomes a path with no extension; loading its size then fails and is
                        // only logged.
                        if (dict.ContainsKey(link.Attributes["src"].Value)) {
                            link.Attributes["src"].Value = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + GymUtils.pathImages + "\\" + Path.GetFileName(link.Attributes["src"].Value.Substring("cid:".Length)) + dict[link.Attributes["src"].Value];
                            listSourceImage.Add(link.Attributes["src"].Value);
                        }
                        // Keyed by the tag's position in the source; when a position is already
                        // recorded, the existing entry is kept.
                        if (!GymUtils.imageDictStreamPosition.ContainsKey(link.StreamPosition)) {
                            GymUtils.imageDictStreamPosition.Add(link.StreamPosition, link.Attributes["src"].Value);
                        }
                        // Dictionary
                        if (!GymUtils.imageDict.ContainsKey(link.Attributes["src"].Value)) {
                            // Sizes are stored as "width;height", for example "600;400". They come
                            // from the tag's attributes when both are present, otherwise from the
                            // local file or, for http and https sources, from the downloaded
                            // image.
                            if (link.Attributes.Contains("width") && link.Attributes.Contains("height")) {
                                GymUtils.imageDict.Add(link.Attributes["src"].Value, link.Attributes["width"].Value + ";" + link.Attributes["height"].Value);
                            } else {
                                try {
                                    Uri result;
                                    var isWebAddress = Uri.TryCreate(link.Attributes["src"].Value, UriKind.Absolute, out result) && (result.Scheme == Uri.UriSchemeHttp || result.Scheme == Uri.UriSchemeHttps);
                                    if (!isWebAddress) {
                                        using (var image = new Bitmap(link.Attributes["src"].Value))
                                            GymUtils.imageDict.Add(link.Attributes["src"].Value, image.Width + ";" + image.Height);
                                    } else {
                                        var req = WebRequest.Create(link.Attributes["src"].Value);
                                        using (var resp = req.GetResponse())
                                        using (var stream = resp.GetResponseStream())
                                        using (var bitmap = new Bitmap(stream))
                                            GymUtils.imageDict.Add(link.Attributes["src"].Value, bitmap.Width + ";" + bitmap.Height);
                                    }
                                } catch (Exception e) {
                                    logger.Error("GetImages: " + e.Message);
                                }
                            }
                        }
                    }
                }
            }
            return doc.DocumentNode.OuterHtml;
        }

        /// <summary>
        /// Closes and saves the working item, ignoring any error.
        /// </summary>
        public void Close() {
            try {
                DeleteItem();
            } catch (Exception) { }
        }

        /// <summary>
        /// Finishes the processing chain, writes the result into the working item and compares
        /// estimated page counts for the original and the processed mail. It then shows the saving
        /// as a percentage in a modal dialog placed next to the progress form.
        /// </summary>
        public void CalculateStatic() {
            try {
                if (threadSigAndDis.IsAlive) {
                    threadSigAndDis.Join();
                }
            } catch (Exception) { }

            // SetOptions runs synchronously on its own thread, so htmlOr is final before it is
            // written to the item.
            Thread thr = new Thread(SetOptions);
            thr.Start();
            thr.Join();

            objMailItem.HTMLBody = htmlOr;

            // Calculater
            float lenghtOrginal = bodyOrginal.Replace("\r\n", "").Length;
            float lenghtNew = objMailItem.Body.Replace("\r\n", "").Length;
            float brOr = GymUtils.CountBRHTML(htmlOrginal);
            float brNew = GymUtils.CountBRHTML(htmlOr);

            // Estimate = characters / 108 + <br> count. For example, 10800 characters with 50
            // breaks gives 150; 5400 characters with 20 breaks gives 70.
            float pageOrginal = lenghtOrginal / 108 + brOr;
            float pageNew = lenghtNew / 108 + brNew;

            StatisticForm sf = new StatisticForm();
            // Continuing that example: (70/52) / (150/45) = 0.4038, so the label shows "59.62%". A
            // negative result is shown as "0%".
            float percentSaved = 100 - (pageNew / 52) / (pageOrginal / 45) * 100;
            if (percentSaved < 0) {
                sf.lbPercentPage.Text = "0%";
            } else sf.lbPercentPage.Text = percentSaved.ToString("n2") + "%";

            sf.StartPosition = FormStartPosition.Manual;
            // Uses the form's current location, which is the one from the latest showWait or else
            // from FirstLoad, offset by 20 pixels on each axis.
            Point pt = form.Location;
            pt.X = pt.X + 20;
            pt.Y = pt.Y + 20;
            sf.Location = pt;
            sf.ShowDialog();
        }

        /// <summary>
        /// The flags are copied once per FirstLoad, so settings changed afterwards take effect only
        /// at the next load.
        /// </summary>
        private void LoadOption() {
            ccbCC = Properties.Settings.Default.cbCC;
            ccbChangeFontStyle = Properties.Settings.Default.cbChangeFontStyle;
            ccbDirectAddress = Properties.Settings.Default.cbDirectAddress;
            ccbOther = Properties.Settings.Default.cbOther;
            ccbResizeFont = Properties.Settings.Default.cbResizeFont;
        }
    }
}
