/*
 * End-to-end tests that drive the add-in through the shared AddInFixture. Each test opens a sample
 * mail from the data folder in a read window, then clicks ribbon buttons or calls the mail's GyM
 * object on the UI thread. It then checks the HTML documents written to the print folder, the
 * static mail registry in ClassControlListMail, the log file or the stored settings. All tests
 * share one add-in and its static state, so the registry also holds mails opened by earlier tests.
 * The settings test that saves new sizes puts the old ones back, so later prints see the same
 * configuration.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using GreenyMail_Remake;
using GreenyMail_Remake.Properties;
using Microsoft.Office.Interop.Outlook;
using OutlookHost;
using Xunit;

namespace GreenyMail.Tests
{
    /// <summary>
    /// Joining the collection gives every test the one AddInFixture, and xUnit runs tests of the
    /// same collection one after another, never in parallel.
    /// </summary>
    [Collection("add-in")]
    public class AddInTests
    {
        private readonly AddInFixture addIn;

        /// <summary>
        /// xUnit passes in the collection's shared fixture, so every test talks to the same add-in
        /// and host.
        /// </summary>
        public AddInTests(AddInFixture addIn)
        {
            this.addIn = addIn;
        }

        /// <summary>
        /// The identifier of the mail shown in the window; the add-in's registry of mails is keyed
        /// by it.
        /// </summary>
        private static string EntryID(ReadWindow window)
        {
            return ((MailItem)window.Inspector.CurrentItem).EntryID;
        }

        /// <summary>
        /// Fails unless the click wrote exactly one document and that document is a preview (name
        /// ending in _preview.html); a direct print ends in _print.html instead.
        /// </summary>
        private string Print(ReadWindow window, string button)
        {
            string[] printed = addIn.Printed(() => addIn.Click(window, button));
            Assert.Single(printed);
            Assert.EndsWith("_preview.html", printed[0]);
            return File.ReadAllText(printed[0]);
        }

        /// <summary>
        /// Reads a private instance field by reflection so the tests can reach the form's designer
        /// controls; an unknown name makes GetField return null and the GetValue call then throws.
        /// </summary>
        private static T Field<T>(Form form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        [Fact]
        public void OpeningAMailShowsTheRibbonAndRegistersTheMail()
        {
            ReadWindow window = addIn.Open("reply-chain.eml");

            // The keys are sorted so the check does not depend on the dictionary's order; the
            // window must expose exactly these two buttons.
            Assert.Equal(new[] { "btnPrint", "btnPrintLast" }, window.Buttons.Keys.OrderBy(k => k));
            // Opening a mail both makes it the current mail and registers its GyM under its
            // EntryID.
            Assert.Equal(EntryID(window), ClassControlListMail.conversionIndex);
            Assert.True(ClassControlListMail.listGYM.ContainsKey(EntryID(window)));
            // FileShare.ReadWrite lets this reader open the log while the add-in's logger may
            // still hold it open for writing.
            string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GreenyMail", "log", "GreenyMail.log");
            using (StreamReader reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                string text = reader.ReadToEnd();
                Assert.Contains("Event Change EntryID : " + EntryID(window), text);
                Assert.Contains("FirstLoad Finished!", text);
            }
        }

        [Fact]
        public void PrintPreviewsTheCleanedConversation()
        {
            ReadWindow window = addIn.Open("reply-chain.eml");

            string preview = Print(window, "btnPrint");

            // The newest header is built from the mail's own send time, which carries a fixed
            // offset. The time is converted to local time and rounded with GymUtils.RoundUp before
            // formatting, so the expected text matches on any machine's time zone.
            DateTime sent = TalviRa.GymUtils.RoundUp(new DateTimeOffset(2026, 3, 3, 10, 20, 15, TimeSpan.FromHours(1)).LocalDateTime);
            // The preview's title block carries the current Windows user name.
            Assert.Contains(">" + Environment.UserName + "</div>", preview);
            Assert.Contains("Subject:</span>&nbsp;RE: RE: Quarterly budget", preview);
            Assert.Contains("From:</span>&nbsp;Alice Martin, " + sent.ToString("dddd, MMMM dd, yyyy HH:mm"), preview);
            // Quoted headers collapse into one From line with the sender's address and a short
            // numeric date and time.
            Assert.Contains("From:</span>&nbsp;Bob Durand &lt;bob@example.com&gt;, 03/02/2026 04:05 PM", preview);
            Assert.Contains("From:</span>&nbsp;Alice Martin &lt;alice@example.com&gt;, 03/02/2026 09:12 AM", preview);
            // Sent lines are folded into From. Only one header keeps its To line. The signature
            // repeated in every quoted message appears once.
            Assert.DoesNotContain("Sent:", preview);
            Assert.Single(Regex.Matches(preview, "To:"));
            Assert.Contains("To:</span>&nbsp;Bob Durand</div>", preview);
            Assert.Single(Regex.Matches(preview, "Finance Manager, Example Corp"));
            // No image follows the signature's phone line, so the signature logo has been removed.
            Assert.DoesNotContain("<img", preview.Substring(preview.IndexOf("Tel +33 1 23 45 67 89")));

            // An inline image whose content id holds a slash and whose name has no dot is saved
            // in the image folder.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "inline-image.eml"),
                File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "reply-chain.eml")).Replace("logo@", "logo/1@").Replace("image001.png", "image001"));
            // The file is named from the part of the content id after the slash. The whole folder
            // listing is compared, so any other file in the image folder also fails the check.
            Print(addIn.Open("inline-image.eml"), "btnPrint");
            string images = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GreenyMail", "img");
            Assert.Equal(new[] { Path.Combine(images, "1@example.com") }, Directory.GetFiles(images));
        }

        [Fact]
        public void PlainTextMailTakesThePlainTextBranches()
        {
            ReadWindow window = addIn.Open("plain-text.eml");

            string preview = Print(window, "btnPrint");
            // A plain-text body is turned into HTML: line breaks become BR tags and angle brackets
            // are escaped.
            Assert.Contains("<BR>Hi Alice,<BR>", preview);
            Assert.Contains("<BR>From: Alice Martin &lt;alice@example.com&gt;, 03/03/2026 05:40 PM<BR>", preview);
            Assert.Contains("<BR>From: Claire Petit &lt;claire@example.org&gt;, 03/03/2026 09:02 AM<BR>", preview);
            Assert.DoesNotContain("Sent:", preview);
            Assert.Single(Regex.Matches(preview, "Office Manager, Example Org"));

            // Print Last on the same window keeps the newest message with its signature and drops
            // the quoted separator.
            string last = Print(window, "btnPrintLast");
            Assert.Contains("<BR>Phone +33 1 98 76 54 32<BR>", last);
            Assert.DoesNotContain("Original Message", last);
        }

        [Fact]
        public void PrintLastAfterPrintPreviewsTheNewestMessageOnlyOnce()
        {
            ReadWindow window = addIn.Open("reply-chain.eml");
            // A full print runs first, so Print Last works on a mail the add-in has already
            // prepared.
            Print(window, "btnPrint");

            string last = Print(window, "btnPrintLast");

            Assert.Contains("Subject:</span>&nbsp;RE: RE: Quarterly budget", last);
            // The newest body is present; text from the older quoted messages is not.
            Assert.Contains("Hi Bob,", last);
            Assert.DoesNotContain("could you send me", last);
            Assert.DoesNotContain("quarterly budget review", last);
        }

        [Fact]
        public void EachReadWindowPrintsItsOwnMail()
        {
            ReadWindow first = addIn.Open("reply-chain.eml");
            ReadWindow second = addIn.Open("plain-text.eml");
            // Both mails are registered at once, each under its own EntryID.
            Assert.True(ClassControlListMail.listGYM.ContainsKey(EntryID(first)));
            Assert.True(ClassControlListMail.listGYM.ContainsKey(EntryID(second)));

            // Each window is made active before its button is clicked. The first window must show
            // its own subject even though the second mail was opened last, so the button does not
            // simply act on the most recently opened mail.
            addIn.Ui(() => addIn.Host.Activate(first));
            Assert.Contains("Quarterly budget", Print(first, "btnPrint"));

            addIn.Ui(() => addIn.Host.Activate(second));
            Assert.Contains("Office move", Print(second, "btnPrint"));
        }

        [Fact]
        public void PrintsWithoutPreviewPrintTheCleanedMail()
        {
            addIn.Open("reply-chain.eml");
            // Right after an open, conversionIndex holds that mail's EntryID, so this fetches its
            // GyM.
            GyM gym = ClassControlListMail.listGYM[ClassControlListMail.conversionIndex];

            // Prints(1) is called on the UI thread, as the add-in calls it, and writes a
            // _print.html file instead of a preview.
            string[] all = addIn.Printed(() => addIn.Ui(() => gym.Prints(1)));
            Assert.Single(all);
            Assert.EndsWith("_print.html", all[0]);
            Assert.Contains("From:</span>&nbsp;Bob Durand &lt;bob@example.com&gt;, 03/02/2026 04:05 PM", File.ReadAllText(all[0]));

            // Print Last waits for the signature step, which also writes the mail.
            gym.threadSigAndDis = new Thread(() => Thread.Sleep(2000));
            // The replacement thread sleeps two seconds, so the check below can tell whether
            // Prints(3) blocks until it ends.
            gym.threadSigAndDis.Start();
            bool waited = false;
            // waited is set on the UI thread right after Prints(3) returns; true means the
            // sleeping thread had already finished, so Prints(3) waited for it before printing.
            string[] last = addIn.Printed(() => addIn.Ui(() => { gym.Prints(3); waited = !gym.threadSigAndDis.IsAlive; }));
            Assert.True(waited);
            Assert.Single(last);
            Assert.EndsWith("_print.html", last[0]);
            Assert.Contains("Hi Bob,", File.ReadAllText(last[0]));
            Assert.DoesNotContain("could you send me", File.ReadAllText(last[0]));
        }

        [Fact]
        public void StatisticShowsThePaperSavedInPercent()
        {
            ReadWindow window = addIn.Open("reply-chain.eml");

            // UiLater is needed because the statistic form is modal: a blocking Ui call would not
            // return until the dialog closed. Answer runs on the test thread, finds the form by
            // its caption and closes it with OK.
            addIn.UiLater(() => Globals.Ribbons[window.Inspector].Ribbon1.btnStatistic.PerformClick());
            StatisticForm statistic = (StatisticForm)AddInFixture.Answer("Statistic", DialogResult.OK);

            Assert.NotNull(statistic);
            // Expects a number with exactly two decimals followed by a percent sign; the label's
            // text is used as the failure message.
            Match percent = Regex.Match(statistic.lbPercentPage.Text, @"^(\d+\.\d\d)%$");
            Assert.True(percent.Success, statistic.lbPercentPage.Text);
            Assert.True(double.Parse(percent.Groups[1].Value) > 0);
        }

        [Fact]
        public void SettingsLoadSaveAndChangeTheNextPrint()
        {
            // Settings.Default is shared by the whole process and stored on disk, so the original
            // sizes are kept for the finally block to restore and save.
            string savedMax = Settings.Default.txtMaxSize;
            string savedMin = Settings.Default.txtMinSize;
            try
            {
                // The form is created and shown on the UI thread and handed back; every later
                // access to its controls also goes through Ui.
                Setting setting = addIn.Ui(() => { Setting s = new Setting(); s.Show(); return s; });
                addIn.Ui(() =>
                {
                    // On load the form shows the stored sizes and selects the first blank-line
                    // choice.
                    Assert.Equal(savedMax, Field<MaskedTextBox>(setting, "txtMaxSize").Text);
                    Assert.Equal(savedMin, Field<MaskedTextBox>(setting, "txtMinSize").Text);
                    Assert.Equal(0, Field<ComboBox>(setting, "cbRemoveBlankLine").SelectedIndex);
                    Field<MaskedTextBox>(setting, "txtMaxSize").Text = "15";
                    Field<MaskedTextBox>(setting, "txtMinSize").Text = "9";
                    Field<Button>(setting, "btnOK").PerformClick();
                });
                // OK with valid sizes hides the form.
                Assert.False(addIn.Ui(() => setting.Visible));
                // Reload rereads the stored values, which proves that OK saved them rather than
                // only changing them in memory.
                Settings.Default.Reload();
                Assert.Equal("15", Settings.Default.txtMaxSize);
                // Settings the form did not touch keep their values after the save.
                Assert.Equal("From:;De:", Settings.Default.From);
                Assert.StartsWith("Preparing this mail", Settings.Default.MessageTooLong);

                // The next print takes the new minimum size: text appears at 9pt and none is left
                // at 10pt.
                string preview = Print(addIn.Open("reply-chain.eml"), "btnPrint");
                Assert.Contains("From:</span>&nbsp;Bob Durand &lt;bob@example.com&gt;, 03/02/2026 04:05 PM", preview);
                Assert.Contains("font-size:9pt", preview);
                Assert.DoesNotContain("font-size:10pt", preview);
            }
            finally
            {
                Settings.Default.txtMaxSize = savedMax;
                Settings.Default.txtMinSize = savedMin;
                Settings.Default.Save();
            }
        }

        [Fact]
        public void SettingsRefuseBlankOrInvertedSizesAndSaveNothingOnDefaultOrCancel()
        {
            string savedMax = Settings.Default.txtMaxSize;
            Setting setting = addIn.Ui(() => { Setting s = new Setting(); s.Show(); return s; });
            MaskedTextBox max = Field<MaskedTextBox>(setting, "txtMaxSize");
            MaskedTextBox min = Field<MaskedTextBox>(setting, "txtMinSize");

            // Two invalid pairs are tried: an empty maximum, and a maximum below the minimum. Each
            // time OK must raise a message box with an empty caption, which Answer closes, and the
            // form stays open.
            foreach (string[] sizes in new[] { new[] { "", "12" }, new[] { "10", "11" } })
            {
                addIn.Ui(() => { max.Text = sizes[0]; min.Text = sizes[1]; });
                // Queued, because the refusal box is modal and would block a synchronous Ui call.
                addIn.UiLater(() => Field<Button>(setting, "btnOK").PerformClick());
                Assert.NotNull(AddInFixture.Answer("", DialogResult.OK));
                Assert.True(addIn.Ui(() => setting.Visible));
            }

            // Default resets both boxes to 20 and 12, whatever was typed before.
            addIn.Ui(() =>
            {
                max.Text = "30";
                Field<Button>(setting, "btnDefault").PerformClick();
            });
            Assert.Equal("20", addIn.Ui(() => max.Text));
            Assert.Equal("12", addIn.Ui(() => min.Text));

            // Cancel hides the form without saving; after Reload the stored maximum is still the
            // original one.
            addIn.Ui(() =>
            {
                max.Text = "16";
                Field<Button>(setting, "btnCancel").PerformClick();
            });
            Assert.False(addIn.Ui(() => setting.Visible));
            Settings.Default.Reload();
            Assert.Equal(savedMax, Settings.Default.txtMaxSize);
        }

        [Fact]
        public void TooLongAPreparationOffersToPrintTheOriginalMail()
        {
            ReadWindow window = addIn.Open("reply-chain.eml");
            // The mail's own signature thread is joined first, so its work is done before the
            // thread is replaced.
            GyM gym = ClassControlListMail.listGYM[EntryID(window)];
            gym.threadSigAndDis.Join();
            // The preparation now waits on a step that takes a minute.
            gym.threadSigAndDis = new Thread(() => Thread.Sleep(60000));
            // The new thread sleeps a minute, longer than the preparation waits before it gives
            // up.
            gym.threadSigAndDis.Start();

            Form warning = null;
            string[] printed = addIn.Printed(() =>
            {
                // The click is queued because it opens a modal Warning box. Answer waits up to 40
                // seconds for that box and answers OK, which prints the original mail.
                addIn.UiLater(() => window.Buttons["btnPrint"].PerformClick());
                warning = AddInFixture.Answer("Warning", DialogResult.OK, 40);
            });

            Assert.NotNull(warning);
            Assert.Single(printed);
            string preview = File.ReadAllText(printed[0]);
            // The printed mail is the uncleaned original: Outlook's own Sent line is kept and the
            // repeated signature appears twice.
            Assert.Contains("<b>Sent:</b> Monday, March 2, 2026 4:05 PM", preview);
            Assert.Equal(2, Regex.Matches(preview, "Finance Manager, Example Corp").Count);
        }
    }
}
