/*
 * Unit tests for the TalviRa cleaning library. They cover CoreProgress's signature detection and
 * duplicate removal. They also cover the GymUtils routines that recognise header labels and
 * quoted-message markers, split a conversation into blocks, condense quoted headers, remove
 * repeated signatures, logos and images, adjust layout and cut out the newest message. Each
 * GymUtils test builds a fresh instance through Utils, loaded with the ';'-separated word lists
 * kept in the add-in's settings, so the results follow those settings. Some tests set public state
 * such as htmlOr, bodyOr, bodyOrginal, AddressZone or imageDict before calling the method that
 * reads it.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using GreenyMail_Remake.Properties;
using TalviRa;
using Xunit;

namespace GreenyMail.Tests
{
    public class CoreProgressTests
    {
        [Fact]
        public void IsSignatureNeedsThreeClues()
        {
            CoreProgress core = new CoreProgress();

            // A closing phrase, a name line and an address line are enough; the ordinary sentence
            // below is not.
            Assert.True(core.IsSignature("Best regards\r\nJohn Smith\r\njohn.smith@example.com"));
            Assert.False(core.IsSignature("See you tomorrow for lunch"));
            // An address, a link and a name with an initial each stay whole and count.
            Assert.True(core.IsSignature("Jane Doe\r\njane.doe@example.com\r\nhttp://www.example.com"));
            // The name with an initial and the address may also share one line.
            Assert.True(core.IsSignature("John A. Smith, john@example.com"));
            // Keywords count as whole words only ("add" is not in "address").
            Assert.False(core.IsSignature("Please send me your new address"));
        }

        [Fact]
        public void ReduceDuplicateKeepsEachFirstOccurrenceInOrder()
        {
            // Later copies are dropped and the survivors keep their order of first appearance: b,
            // a, b, c, a gives b, a, c.
            List<string> reduced = new CoreProgress().ReduceDuplicate(new List<string> { "b", "a", "b", "c", "a" });

            Assert.Equal(new[] { "b", "a", "c" }, reduced);
        }
    }

    public class GymUtilsTests
    {
        /// <summary>The library with the word lists the add-in gives it.</summary>
        private static GymUtils Utils()
        {
            // Every word list is one settings string split on ';', filled in the same way the
            // add-in fills it.
            Settings settings = Settings.Default;
            GymUtils utils = new GymUtils();
            utils.pool = settings.blockmail_signs_full.Split(';');
            utils.poolDate = settings.Date.Split(';');
            utils.poolFrom = settings.From.Split(';');
            utils.poolTo = settings.To.Split(';');
            utils.poolSubject = settings.Subject.Split(';');
            utils.poolCC = settings.CC.Split(';');
            utils.prefix = settings.OnWrote_prefix.Split(';');
            utils.suffix = settings.OnWrote_suffix.Split(';');
            utils.poolOriginalForward = settings.OriginalForward.Split(';');
            utils.pool_signature_top = settings.signature_top.Split(';');
            utils.pool_signature_middle = settings.signature_middle.Split(';');
            utils.pool_disclaimer = settings.disclaimer.Split(';');
            return utils;
        }

        /// <summary>
        /// A four-line quoted header (From, Sent, To, Subject), each line ending in CRLF, reused by
        /// the splitting, condensing and last-message tests.
        /// </summary>
        private const string Header = "From: Bob <bob@example.com>\r\nSent: Monday, March 2, 2026 4:05 PM\r\nTo: Alice\r\nSubject: Budget\r\n";

        /// <summary>A saved signature, as Outlook keeps it in a .txt file.</summary>
        private static string SignatureFile(string text)
        {
            // The file sits next to the test binaries and each call overwrites it, so a test must
            // use the path before the next call.
            string path = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "signature.txt");
            File.WriteAllText(path, text);
            return path;
        }

        // Header lines and blocks

        [Fact]
        public void AddressZoneStartNamesTheHeaderLabel()
        {
            GymUtils utils = Utils();

            // Labels map to fixed keys: Sent gives Date, Cc gives CC and Objet gives Subject. A
            // space before the colon is allowed, and a line with no label gives the empty string.
            Assert.Equal("From", utils.addressZoneStart("From: Bob"));
            Assert.Equal("To", utils.addressZoneStart("To : Alice"));
            Assert.Equal("Date", utils.addressZoneStart("Sent: Monday"));
            Assert.Equal("CC", utils.addressZoneStart("Cc: Carol"));
            Assert.Equal("Subject", utils.addressZoneStart("Objet: Budget"));
            Assert.Equal("", utils.addressZoneStart("Hello Bob"));
        }

        [Fact]
        public void AddressingZoneHTMLShowsToAndCCOnlyWhenAsked()
        {
            GymUtils utils = Utils();
            utils.AddressZone = new Dictionary<string, string> { { "From", "Bob" }, { "To", "Alice <alice@example.com>" }, { "CC", "Carol" }, { "Subject", "Budget" }, { "Sent", "Monday" } };

            // The first two flags turn on the To and CC lines; values are HTML-escaped.
            string both = utils.AddressingZoneHTML(true, true, false, "Me");
            Assert.Contains("To:</span>&nbsp;Alice &lt;alice@example.com&gt;</div>", both);
            Assert.Contains("CC:</span>&nbsp;Carol</div>", both);

            string neither = utils.AddressingZoneHTML(false, false, false, "Me");
            Assert.DoesNotContain("To:", neither);
            Assert.DoesNotContain("CC:", neither);

            // An empty CC value is left out even when CC is asked for.
            utils.AddressZone["CC"] = "";
            Assert.DoesNotContain("CC:", utils.AddressingZoneHTML(true, true, false, "Me"));
        }

        [Fact]
        public void SplitBlockMailStartsABlockAtEachQuotedMessage()
        {
            List<string> blocks = Utils().splitBlockMail(
                "Newest\r\n" + Header + "\r\nSecond\r\nOn Mon, Mar 2, 2026 at 9:15 AM, Carol wrote:\r\nThird\r\n-----Original Message-----\r\nFourth", false);

            // A block starts at a From header, at an On ... wrote: line and at an Original Message
            // separator. The text before the first marker is its own block and keeps its line
            // break.
            Assert.Equal(4, blocks.Count);
            Assert.Equal("Newest\r\n", blocks[0]);
            Assert.StartsWith("From: Bob", blocks[1]);
            Assert.Contains("Second", blocks[1]);
            Assert.StartsWith("On Mon", blocks[2]);
            Assert.StartsWith("-----Original Message-----", blocks[3]);

            List<string> quoted = Utils().splitBlockMail("Hi\r\n" + Header + "On Mon, Mar 2, 2026 at 9:15 AM, Carol wrote:\r\n> Third\r\n> Fourth", false);
            // Quoted lines after the last marker stay in the output.
            Assert.Contains("> Fourth", string.Concat(quoted));
        }

        [Fact]
        public void SplitBlockMailAcceptsAHeaderLineAsTheBodysLastLine()
        {
            foreach (string last in new[] { "From: Carl Moe", "-----Original Message-----", "On Fri, 13 Nov 2026 at 09:00, Carl Moe <carl@example.org> wrote:" })
            {
                // A marker on the very last line, with nothing after it, must still appear in the
                // blocks.
                List<string> blocks = Utils().splitBlockMail("Hello\r\n" + last, false);

                Assert.Contains(last, string.Concat(blocks));
            }
        }

        [Fact]
        public void ShortResponsePlainTextCondensesRunsOfFourHeaderFields()
        {
            GymUtils utils = Utils();

            // A run of four header lines becomes one From line with the address and a short
            // numeric date; a run of only two lines is left unchanged.
            Assert.Equal("Hi\r\nFrom: Bob <bob@example.com>, 03/02/2026 04:05 PM\r\nBody",
                utils.ShortResponsePlainText("Hi\r\n" + Header + "Body"));
            Assert.Equal("Hi\r\nFrom: Bob\r\nTo: Alice\r\n\r\nBody",
                utils.ShortResponsePlainText("Hi\r\nFrom: Bob\r\nTo: Alice\r\n\r\nBody"));
        }

        [Fact]
        public void ShortResponseHTMLCondensesAQuotedHeaderBlock()
        {
            string html = Utils().ShortResponseHTML("<div><p>Hi</p>\r\n<div style=\"border-top:solid 1pt\">"
                + "<p><b>From:</b> Bob<br><b>Sent:</b> Monday, March 2, 2026 4:05 PM<br><b>To:</b> Alice<br><b>Subject:</b> Budget</p></div>\r\n<p>Old</p></div>");

            // The bold four-field paragraph becomes one underlined From label followed by the
            // sender and the short date. The Sent and Subject lines go, and the quoted text after
            // it stays.
            Assert.Contains("<span style='font-weight: bold; text-decoration:underline;'>From:</span>&nbsp;Bob, 03/02/2026 04:05 PM", html);
            Assert.DoesNotContain("Sent:", html);
            Assert.DoesNotContain("Subject:", html);
            Assert.Contains("<p>Old</p>", html);
        }

        [Fact]
        public void CheckOnwroteNeedsThePrefixAndTheSuffix()
        {
            GymUtils utils = Utils();

            // Both a prefix (On, Le) and a suffix (wrote, a écrit) are needed; a leading quote
            // mark is allowed, and On without wrote fails.
            Assert.True(utils.checkOnwrote("On Mon, Mar 2, 2026 at 9:15 AM, Bob <bob@example.com> wrote:"));
            Assert.True(utils.checkOnwrote("Le 2 mars 2026, Bob a écrit :"));
            Assert.True(utils.checkOnwrote("> On Monday, Bob wrote:"));
            Assert.False(utils.checkOnwrote("On Monday we meet."));
        }

        [Fact]
        public void CheckOriginalForwardIgnoresCaseAndSpaces()
        {
            GymUtils utils = Utils();

            // Dashes, spacing and case may vary; a plain sentence with the same words is not a
            // marker.
            Assert.True(utils.checkOriginalForward("----- Original Message -----"));
            Assert.True(utils.checkOriginalForward("---------- Forwarded message ---------"));
            Assert.True(utils.checkOriginalForward("--- Forwarded by Bob/Corp on 03/02/2026 ---"));
            Assert.False(utils.checkOriginalForward("The original message follows"));
        }

        // Removal

        [Fact]
        public void RemoveContentPlainTextFlagsChooseWhichCopiesGo()
        {
            GymUtils utils = Utils();

            // Flag 0 removes every copy, 1 keeps the first, 2 keeps the last and 3 removes only
            // the first. Applied to A.x.A.y.A they give .x..y., A.x..y., .x..y.A and .x.A.y.A.
            Assert.Equal(".x..y.", utils.RemoveContentPlainText("A", "A.x.A.y.A", 0));
            Assert.Equal("A.x..y.", utils.RemoveContentPlainText("A", "A.x.A.y.A", 1));
            Assert.Equal(".x..y.A", utils.RemoveContentPlainText("A", "A.x.A.y.A", 2));
            Assert.Equal(".x.A.y.A", utils.RemoveContentPlainText("A", "A.x.A.y.A", 3));
        }

        [Fact]
        public void RemoveContentHTMLMarksCopiesAndRemoveContentTermDropsThem()
        {
            GymUtils utils = Utils();
            string html = "<div><p>Hi</p><p>John</p><p>Sales</p><p>Bye</p><p>John</p><p>Sales</p><p>End</p></div>";

            // RemoveContentHTML only marks the copies and removeContentTerm deletes the marked
            // parts. With flag 1 the second name/title pair goes, and with flag 3 the first goes,
            // the same as the plain-text flags.
            string repeats = utils.removeContentTerm(utils.RemoveContentHTML("John\r\nSales", html, 1));
            Assert.Equal("<div><p>Hi</p><p>John</p><p>Sales</p><p>Bye</p><p>End</p></div>", repeats);

            string banner = utils.removeContentTerm(utils.RemoveContentHTML("John\r\nSales", html, 3));
            Assert.Equal("<div><p>Hi</p><p>Bye</p><p>John</p><p>Sales</p><p>End</p></div>", banner);
        }

        [Fact]
        public void DeleteDuplicateImagesRemovesEveryCopyOfARepeatedImage()
        {
            string html = Utils().DeleteDuplicateImages("<div><img src=\"a.png\"></div><p>text</p><div><img src=\"a.png\"></div><img src=\"b.png\">"
                + "<img src=\"c1.png\" alt=\"Logo\" width=\"10\" height=\"10\"><p>more</p><img src=\"c2.png\" alt=\"Logo\" width=\"10\" height=\"10\">");

            // An image counts as repeated when its src recurs, or when different srcs share alt,
            // width and height. Every copy of a repeated image is removed, while a single image
            // and the text stay.
            Assert.DoesNotContain("a.png", html);
            Assert.DoesNotContain("c1.png", html);
            Assert.DoesNotContain("c2.png", html);
            Assert.Contains("<img src=\"b.png\">", html);
            Assert.Contains("<p>text</p>", html);
        }

        [Fact]
        public void RemoveLogoRemovesSmallImagesOfASignatureZone()
        {
            GymUtils utils = Utils();
            // imageDict holds each image's size as width;height. The small logo follows a name and
            // phone line; the large photo follows a From line.
            utils.imageDict.Add("logo.png", "100;40");
            utils.imageDict.Add("photo.png", "400;300");

            string html = utils.RemoveLogo("<p>Hi</p><p>John Smith</p><p>Tel +33 1 23 45 67 89</p><img src=\"logo.png\">"
                + "<p>From: Bob</p><p>See the photo</p><img src=\"photo.png\"><p>End</p>");

            Assert.DoesNotContain("logo.png", html);
            Assert.Contains("photo.png", html);
        }

        [Fact]
        public void RemoveLogoFromStartsRemovesEveryImageUpToTheNextFrom()
        {
            string html = "<p>Hi</p><p>John Smith</p><img src=\"a.png\"><img src=\"b.png\"><p>From: Bob</p><img src=\"c.png\">";
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(html);

            // This overload starts at the given stream positions, here the name paragraph. It
            // removes each image up to the next From paragraph, so the image after it stays.
            html = Utils().RemoveLogo(html, new[] { doc.DocumentNode.SelectNodes("//p")[1].StreamPosition });

            Assert.DoesNotContain("a.png", html);
            Assert.DoesNotContain("b.png", html);
            Assert.Contains("c.png", html);
        }

        // Layout

        [Fact]
        public void RemoveBlankInHTMLTurnsEmptyParagraphsIntoBreaksAndThinsThem()
        {
            GymUtils utils = Utils();
            string html = "<body><p>a</p><p>&nbsp;</p><p></p><p> </p><p></p><p>b</p></body>";

            // RemoveBlankInHTML works on htmlOr, so htmlOr is reset before each call. The four
            // blank paragraphs between a and b become one break with "100" and two with "50".
            utils.htmlOr = html;
            Assert.Single(Regex.Matches(utils.RemoveBlankInHTML("100"), "<br>"));
            utils.htmlOr = html;
            Assert.Equal(2, Regex.Matches(utils.RemoveBlankInHTML("50"), "<br>").Count);
        }

        [Fact]
        public void SetFontSizeClampsSizesIntoTheRange()
        {
            string html = Utils().SetFontSize("<span style=\"font-size: 8pt\">a</span><span style=\"font-size:14pt;color:red\">b</span><span style=\"font-size: 30px\">c</span>", 10, 20);

            // Each style attribute is rewritten without spaces and with a trailing semicolon,
            // keeping its unit and other properties such as color.
            Assert.Contains("style=\"font-size:8pt;\"", html);
            Assert.Contains("style=\"font-size:10pt;color:red;\"", html);
            Assert.Contains("style=\"font-size:20px;\"", html);
        }

        [Fact]
        public void TrimBlankEndHTMLDropsTrailingBlanksAndTheTitle()
        {
            string html = Utils().TrimBlankEndHTML("<html><head><title>T</title></head><body><p>text</p><p>&nbsp;</p><br><br></body></html>");

            // Trailing blank paragraphs and breaks are dropped along with the title, and the body
            // gets a white background and a 10px margin.
            Assert.Equal("<html><head></head><body bgcolor=\"#ffffff\" style=\"margin: 10px !important\"><p>text</p></body></html>", html);
        }

        // The last message

        [Fact]
        public void PrintLastEmailHTMLCutsBeforeTheFirstQuotedMessage()
        {
            GymUtils utils = Utils();

            // With an Original Message paragraph, the cut falls just before the marker text, so
            // the paragraph's opening tag remains.
            Assert.Equal("<div><p>Newest</p><p>",
                utils.PrintLastEmailHTML("<div><p>Newest</p><p>-----Original Message-----</p><p>From: Bob</p><p>Old</p></div>"));
            // With an On ... wrote: div, the cut falls before that div, whether wrote: ends with a
            // space or sits in misnested tags.
            Assert.Equal("<div><p>Newest</p>",
                utils.PrintLastEmailHTML("<div><p>Newest</p><div>On Mon, Mar 2, 2026, Bob <b>wrote:</b><br></div><blockquote>Old</blockquote></div>"));
            Assert.Equal("<div><p>Newest</p>",
                utils.PrintLastEmailHTML("<div><p>Newest</p><div>On Mon, Mar 2, 2026, Bob <b>wrote: </b><br></div><blockquote>Old</blockquote></div>"));
            // Misnested tags: the parsed markup differs from the source.
            Assert.Equal("<div><p>Newest</p>",
                utils.PrintLastEmailHTML("<div><p>Newest</p><div>On Mon, Mar 2, 2026, Bob <i><b>wrote:</i></b><br></div><blockquote>Old</blockquote></div>"));
        }

        [Fact]
        public void PrintLastEmailPlainTextKeepsTheFirstBlock()
        {
            GymUtils utils = Utils();
            // bodyOrginal is read directly. The text before the Original Message line is kept,
            // line breaks become BR tags and angle brackets are escaped.
            utils.bodyOrginal = "Newest\r\nline <b>\r\n\r\n-----Original Message-----\r\n" + Header + "\r\nOld";

            Assert.Equal("<BR>Newest<BR>line &lt;b&gt;<BR><BR>", utils.PrintLastEmailPlainText());
        }

        // The owner's signature

        [Fact]
        public void DeleteOwnerSignRemovesTheSignatureUpToTheNextHeader()
        {
            // The signature file's lines are found in the plain body and the matching paragraphs
            // are removed up to the next header line. The greeting, the header and the older text
            // stay.
            string html = Utils().DeleteOwnerSign("<div>\r\n<p>Hello</p>\r\n<p>John Smith</p>\r\n<p>Sales</p>\r\n<p>From: Bob</p>\r\n<p>Old</p>\r\n</div>",
                "Hello\r\nJohn Smith\r\nSales\r\nFrom: Bob\r\nOld", new[] { SignatureFile("John Smith\r\nSales") });

            Assert.Contains("<p>Hello</p>", html);
            Assert.DoesNotContain("John Smith", html);
            Assert.DoesNotContain("Sales", html);
            Assert.Contains("<p>From: Bob</p>", html);
            Assert.Contains("<p>Old</p>", html);
        }

        [Fact]
        public void QuanotoAlgorithmDeleteHidesLogosFromTheRepeatedSignaturesFirstLine()
        {
            GymUtils utils = Utils();
            utils.htmlOr = "<html><body><div><p>Hi</p><p>John Smith</p><img src=\"logo.png\"><p>Sales</p><p>From: Bob</p><p>Old</p>"
                + "<p>John Smith</p><img src=\"logo.png\"><p>Sales</p></div></body></html>";
            utils.bodyOr = "Hi\r\nJohn Smith\r\nSales\r\nFrom: Bob\r\nOld\r\nJohn Smith\r\nSales";

            // The method reads htmlOr and bodyOr and writes its result back to htmlOr.
            utils.QuanotoAlgorithm_Delete();

            // The logo after the repeated signature's first line is hidden with an inline display
            // none style instead of being removed.
            Assert.Contains("<p>John Smith</p><img src=\"logo.png\" style=\"display: none\"><p>Sales</p>", utils.htmlOr);
        }

        [Fact]
        public void DeleteOwnerSignPlainTextRemovesEveryCopy()
        {
            // Every copy of the signature text is removed, including the last one, which has no
            // line break after it; the surrounding line breaks stay.
            string text = Utils().DeleteOwnerSignPlainText("Hi\r\nJohn Smith\r\nSales\r\n\r\nOld\r\nJohn Smith\r\nSales",
                new[] { SignatureFile("John Smith\r\nSales\r\n") });

            Assert.Equal("Hi\r\n\r\n\r\nOld\r\n", text);
        }
    }
}
