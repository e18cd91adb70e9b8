/*
 * Cleans up and condenses e-mail bodies in HTML or plain text. Header lines of quoted messages are
 * recognized by matching From, To, Date, CC and Subject prefixes from the public pool arrays, and
 * the higher routines build on addressZoneStart and the include methods, so a caller must fill
 * those pools first. A body can be cut into message blocks, trimmed to its newest message, or have
 * each quoted header zone condensed into one sender-and-date line. A deletion pass over the shared
 * htmlOr and bodyOr fields strips repeated signatures, disclaimers and logos block by block and
 * logs what it took to files. HTML edits go through HtmlAgilityPack, and removed HTML text is
 * first marked with #REMOVEDNODECONTENT#, which removeContentTerm prunes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Web;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Collections;

namespace TalviRa
{
    public class GymUtils
    {
        /// <summary>
        /// Relative folder names. WriteFileHTML places FileHTML_path under the roaming
        /// application-data folder and creates it when it is missing.
        /// </summary>
        public const string log_path = @"GreenyMail\log";
        public const string pathImages = @"GreenyMail\img";
        public const string FileHTML_path = @"GreenyMail\FileHTML";
        /// <summary>
        /// Maps an image src to "width;height". RemoveLogo(string) reads it to spare images that
        /// are at least 250 in both dimensions. While it is not null, that method also looks back
        /// 15 text nodes instead of 5.
        /// </summary>
        public Dictionary<string, string> imageDict = new Dictionary<string, string>();
        public Dictionary<int, string> imageDictStreamPosition = new Dictionary<int, string>();
        /// <summary>
        /// RemoveContentHTML adds the stream position of the first text node of each match it
        /// starts. When a match is abandoned part way, its entry is taken back.
        /// </summary>
        List<int> listStartStreamLogo = new List<int>();
        /// <summary>
        /// bodyOrginal is the plain body that PrintLastEmailPlainText splits, so it must be set
        /// before that call.
        /// </summary>
        public string htmlOrginal, bodyOrginal;

        /// <summary>
        /// Prefix pools for header detection. pool is the general list used by checkOutlookprefix
        /// and blockmail_signs_full, each named pool serves its include method, and
        /// poolOriginalForward serves checkOriginalForward. They start null, so testing a non-blank
        /// line against an unset pool throws a NullReferenceException when its Length is read.
        /// </summary>
        public string[] pool = null, poolDate = null, poolFrom = null, poolCC = null, poolSubject = null, poolTo = null, poolOriginalForward;
        /// <summary>
        /// Phrase parts for the reply-intro test. The checkOnwrote methods match prefix entries at
        /// the start of a line or inside it, and suffix entries at its end.
        /// </summary>
        public string[] prefix = null, suffix = null;

        List<string> contentSignature, contentDuplicate, contentHTML;
        List<int> locationlastDuplicate, locationfirstDuplicate, locationBlockMail, locationHTML;

        /// <summary>
        /// Working HTML and plain copies of the message. The deletion helpers read and overwrite
        /// them in place, and RemoveBlankInHTML reads htmlOr rather than a parameter.
        /// </summary>
        public string htmlOr, bodyOr, htmlBK, htmlOm, htmlBKSetOptions;
        private bool checkHtmlBK = false;
        private int lenghtOr;
        private string htmlBR;

        /// <summary>
        /// Set by the deletion entry pass from the plain-text conversion marker. It steers
        /// ShortResponse and most removal helpers between the HTML and the plain copy. Until that
        /// pass runs it stays false, so the HTML routes are taken.
        /// </summary>
        private bool isPlainText;

        private string[] arraySpecChars = new string[]{
            "\r\n"," "
        };

        /// <summary>
        /// Logs of removed disclaimer lines and signature text, each entry prefixed by a block
        /// title. The deletion entry pass clears these two at its start and writes all three
        /// accumulators to files at its end. The combined accumulator on the next field is only
        /// ever appended to.
        /// </summary>
        private string Thuandisclaimer = "";
        private string Thuansignature = "";
        private string QuanotoDisclaimerSignature = "";

        /// <summary>
        /// Keyword pools for signatures and disclaimers. A top entry must equal a whole line,
        /// ignoring case. A middle entry is matched at the start of a line. A disclaimer entry may
        /// appear anywhere in the lowercased line, so it must be lowercase to hit. All must be set
        /// before the deletion helpers run.
        /// </summary>
        public string[] pool_signature_top;
        public string[] pool_signature_middle;
        public string[] pool_signature_middle_firstword;
        public string[] pool_disclaimer;
        /// <summary>
        /// Header values read by AddressingZoneHTML. From, Subject and Sent are always read, To
        /// when cbTo is set and CC when cbCC is set. A missing key makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<string, string> AddressZone;
        double[] arrDefaultMargin;

        private bool checkRemoveHTML = false, checkRemovePlainText = false;

        /// <summary>
        /// Maps normalized removal text to its flag. AddRemoveContentHTML creates it on first use
        /// and keeps the first flag given for any text.
        /// </summary>
        private Dictionary<string, int> listRemoveContent = null;

        ///--------Check content is Plain Text
        public bool checkPlainText(string htmlContent)
        {
            // The comment searched for below marks HTML that was converted from a text/plain
            // message, and finding it anywhere returns true.
            bool tmpBool = false;
            string tmpStr = "<!-- Converted from text/plain format -->";
            if (htmlContent.IndexOf(tmpStr) > -1)
            {
                tmpBool = true;
            }
            return tmpBool;
        }

        //--------Delete Duplicate Images [BEGIN]----------        
        //delete duplacate source image in html        
        public String DeleteDuplicateImages(string htmlContent, List<String> listSourceImages)
        {
            // The first pass gathers every src that occurs more than once in the list, each
            // recorded once. For the list [a, b, a, c], listdup becomes [a].
            List<string> listdup = new List<string>();
            for (int i = 0; i < listSourceImages.Count; i++)
            {
                for (int j = i + 1; j < listSourceImages.Count; j++)
                {
                    if (listSourceImages[i].Equals(listSourceImages[j]))
                    {
                        if (!listdup.Contains(listSourceImages[i]))
                        {
                            listdup.Add(listSourceImages[i]);
                        }

                    }
                }
            }
            
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(htmlContent);
            if (doc.DocumentNode.SelectNodes("//img") == null)
                return doc.DocumentNode.OuterHtml;

            // Every <img> whose src is in the duplicate set is removed, the first copy included.
            // In the example, all images with src a go while b and c stay. An <img> without a src
            // attribute makes the lookup throw, and the catch then returns the document as edited
            // up to that image.
            try
            {
                foreach (var node in doc.DocumentNode.SelectNodes("//img"))
                {
                    if (listdup.Contains(node.Attributes["src"].Value))
                    {
                        node.Remove();
                    }
                }
            }
            catch (Exception)
            {/*NormalError*/}
            return doc.DocumentNode.OuterHtml;
        }

        /// <summary>
        /// Keeps one image per distinct picture and clears the rest. sources holds the srcs kept so
        /// far, listAlt holds a key for each kept image, and related holds the srcs found to
        /// repeat. A repeated src is cleared where it is met, and its earlier copy is cleared in
        /// the second pass. An image with a new src but the same alt-width-height key as a kept
        /// image is handled the same way.
        /// </summary>
        public String DeleteDuplicateImages(string htmlContent)
        {

            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            try
            {
                doc.LoadHtml(htmlContent);
                var sources = new List<string>();
                var related = new List<string>();
                var listAlt = new List<string>();
                if (doc.DocumentNode.SelectNodes("//img") == null)
                    return doc.DocumentNode.OuterHtml;
                string alt;
                foreach (HtmlAgilityPack.HtmlNode node in doc.DocumentNode.SelectNodes("//img"))
                {
                    alt = "";
                    // The key joins alt, width and height, so alt "logo" at 80 by 40 gives
                    // "logo8040". A blank alt leaves the key empty, and such images are matched
                    // only by src. With a non-blank alt, the width and height attributes must
                    // exist, or the exception ends processing in the catch below.
                    if (node.Attributes.Contains("alt") && node.Attributes["alt"].Value.Trim().Length > 0)
                    {
                        alt = node.Attributes["alt"].Value + node.Attributes["width"].Value + node.Attributes["height"].Value;
                    }

                    if (related.Contains(node.Attributes["src"].Value))
                    {
                        clearVCardImage(node);
                    }
                    else if (sources.Contains(node.Attributes["src"].Value))
                    {
                        // On the second sighting the src moves from sources to related. The
                        // listAlt entry is removed by the src's index before the src itself is
                        // removed, which keeps the two lists aligned.
                        related.Add(node.Attributes["src"].Value);
                        listAlt.RemoveAt(sources.IndexOf(node.Attributes["src"].Value));
                        sources.Remove(node.Attributes["src"].Value);
                        clearVCardImage(node);
                    }
                    else
                    {
                        // listAlt holds one key for each src in sources, empty for an image without
                        // alt, so a key's index is also its src's index.
                        if (!alt.Equals(string.Empty) && listAlt.Contains(alt))
                        {
                            // Worked case: src a with key "x1010" is kept, then src b arrives with
                            // the same key. a goes into related and b is cleared now, and a is
                            // cleared by the second pass.
                            related.Add(sources[listAlt.IndexOf(alt)]);
                            clearVCardImage(node);
                        }
                        else
                        {
                            sources.Add(node.Attributes["src"].Value);
                            listAlt.Add(alt);
                        }
                    }
                }
                // The second pass clears the first copies that the first pass left behind, so no
                // image whose src ended in related survives.
                if (doc.DocumentNode.SelectNodes("//img") != null)
                {
                    foreach (HtmlAgilityPack.HtmlNode node in doc.DocumentNode.SelectNodes("//img"))
                    {
                        if (related.Contains(node.Attributes["src"].Value))
                        {
                            clearVCardImage(node);
                        }
                    }
                }
            }
            catch (Exception)
            {/*NormalError*/}
            return doc.DocumentNode.OuterHtml;
        }

        /// <summary>
        /// Removes an image and tidies its parent. Comments and non-image children without visible
        /// text are dropped first, with i stepped back because each removal shifts later children
        /// left. If only one child is then left, the whole parent goes. For example,
        /// &lt;a&gt;&lt;!--c--&gt; &lt;img&gt;&lt;/a&gt; loses the comment and the blank text, then
        /// the &lt;a&gt; itself. Otherwise only the image is removed.
        /// </summary>
        private void clearVCardImage(HtmlAgilityPack.HtmlNode node)
        {
            if (node.ParentNode != null)
            {
                HtmlAgilityPack.HtmlNode parentImg = node.ParentNode;
                try
                {
                    HtmlAgilityPack.HtmlNodeCollection listChild = parentImg.ChildNodes;
                    for (int i = 0; i < listChild.Count; i++)
                    {
                        HtmlAgilityPack.HtmlNode child = listChild[i];
                        if (child.Name == "#comment" || (child.Name != "img" && child.InnerText.Trim().Equals(string.Empty)))
                        {
                            child.Remove();
                            i--;
                        }
                    }
                }
                catch (Exception)
                {/*Hide Error*/}
                
                if (parentImg.ChildNodes.Count == 1) parentImg.Remove(); else node.Remove();
            }
            else
            {
                node.Remove();
            }
        }

        /// <summary>
        /// Formats a free-form date. It is first parsed with the current culture, rounded up to the
        /// next minute and written as MM/dd/yyyy hh:mm tt. On a FormatException it is parsed again
        /// as fr-FR and written day first in 24-hour form, without rounding. If that also fails,
        /// the input comes back unchanged. A time of 10:15:30 is thus shown as 10:16.
        /// </summary>
        public string extractDatePlain(string DateSent)
        {
            DateTime dtDateL = new DateTime();
            string strDateC = string.Empty;
            try
            {
                dtDateL = DateTime.Parse(DateSent);
                dtDateL = RoundUp(dtDateL);
                strDateC = dtDateL.ToString(getDateFormatString(0));

            }
            catch (FormatException)
            {
                try
                {
                    System.Globalization.CultureInfo cultureD = new System.Globalization.CultureInfo("fr-FR");
                    dtDateL = DateTime.Parse(DateSent, cultureD);
                    strDateC = dtDateL.ToString(getDateFormatString(1));
                }
                catch (FormatException)
                {
                    strDateC = DateSent;
                }
            }
            return strDateC;

        }
       
        /// <summary>
        /// Condenses a header zone into a bold label followed by sender and date. After decoding,
        /// the whitespace before a colon is dropped, so "From :" reads "From:". A '|' is then
        /// placed before every sign so that each field becomes its own segment. A later segment of
        /// the same kind overwrites an earlier one.
        /// </summary>
        public string extractAddZone(string AddZone, string[] sign, string[] poolDate, string[] poolFrom)
        {
          
            string fromL, subjectL, sentL;
            fromL = string.Empty; subjectL = string.Empty; sentL = string.Empty;
            AddZone = HttpUtility.HtmlDecode(AddZone.Trim());
            AddZone = Regex.Replace(AddZone, @"\s:", @":");

            for (int i = 0; i < sign.Length; i++)
            {
                // Worked case with the signs From: and Sent:. "From: X Sent: Monday" becomes
                // "|From: X |Sent: Monday" and splits into "", "From: X " and "Sent: Monday".
                AddZone = AddZone.Replace(sign[i], "|" + sign[i]);
            }

            string[] split = AddZone.Split(new char[] { '|' });

            for (int i = 0; i < split.Length; i++)
            {
                if (includeFrom(split[i], "start", poolFrom))
                {
                    fromL = split[i];
                }
                else if (includeDate(split[i], "start", poolDate))
                {
                    sentL = extractDate(split[i]);
                }
            }

            // The label is everything up to the first colon, encoded for HTML. With no From
            // segment, fromL is empty, IndexOf gives -1, and both the label and the value come out
            // empty.
            string signFrom = HttpUtility.HtmlEncode(fromL.Substring(0, fromL.IndexOf(":") + 1));
            // A mailto: prefix from a linked address is dropped before the value is encoded.
            fromL = fromL.Substring(fromL.IndexOf(":") + 1).Replace("mailto:", "");
            fromL = HttpUtility.HtmlEncode(fromL);
            sentL = HttpUtility.HtmlEncode(sentL);

            // The result is markup such as a bold "From:" span, then &nbsp;, then "X, <formatted
            // date>". Both values are HTML-encoded above.
            string htm = "<span style='font-weight: bold; text-decoration:underline;'>" + signFrom + "</span>&nbsp;" + fromL.Trim() + ", " + sentL;

            return htm;
        }

        /// <summary>
        /// Tests a line against a pool: "start" uses StartsWith, "middle" uses IndexOf and "end"
        /// uses EndsWith, and the search stops at the first hit. Any other type string returns
        /// false without looking at the pool.
        /// </summary>
        public bool loopThrough_arr(string[] pool, string line, string type)
        {
            bool check = false;
            if (type == "start")
            {
                for (int i = 0; i < pool.Length; i++)
                {
                    if (line.StartsWith(pool[i]))
                    {
                        check = true;
                        break;
                    }
                }
            }
            else if (type == "middle")
            {
                for (int i = 0; i < pool.Length; i++)
                {
                    if (line.IndexOf(pool[i]) > -1)
                    {
                        check = true;
                        break;
                    }
                }
            }
            else if (type == "end")
            {
                for (int i = 0; i < pool.Length; i++)
                {
                    if (line.EndsWith(pool[i]))
                    {
                        check = true;
                        break;
                    }
                }
            }
            return check;
        }


        /// <summary>
        /// Normalizes the line before matching: line breaks are removed, the line is trimmed and
        /// HTML-decoded, and a whitespace character before a colon is removed, so "From :" matches
        /// a "From:" entry. A blank line returns false without touching the pool. The CC, To and
        /// Subject variants below work the same way.
        /// </summary>
        public bool includeFrom(string line, string type, string[] pool)
        {
            bool check = false;
            line = HttpUtility.HtmlDecode(line.Replace("\r\n", "").Trim());
            if (line.Length > 0)
            {
                line = Regex.Replace(line, @"\s:", @":");
                check = loopThrough_arr(pool, line, type);
            }
            return check;
        }

        /// <summary>
        /// Unlike the other include methods, this one removes all whitespace, so date pool entries
        /// must be written without spaces. "Sent : Monday" is tested as "Sent:Monday".
        /// </summary>
        public bool includeDate(string line, string type, string[] pool)
        {
            bool check = false;
            line = HttpUtility.HtmlDecode(line.Replace("\r\n", "").Trim());
            if (line.Length > 0)
            {
                line = Regex.Replace(line, @"\s", "");
                check = loopThrough_arr(pool, line, type);
            }
            return check;
        }

        /// <summary>
        /// Uses the same normalization as includeFrom, checked against whichever CC pool the caller
        /// passes.
        /// </summary>
        public bool includeCC(string line, string type, string[] pool)
        {
            bool check = false;
            line = HttpUtility.HtmlDecode(line.Replace("\r\n", "").Trim());
            if (line.Length > 0)
            {
                line = Regex.Replace(line, @"\s:", @":");
                check = loopThrough_arr(pool, line, type);
            }
            return check;
        }

        public bool includeTo(string line, string type, string[] pool)
        {
            bool check = false;
            line = HttpUtility.HtmlDecode(line.Replace("\r\n", "").Trim());
            if (line.Length > 0)
            {
                line = Regex.Replace(line, @"\s:", @":");
                check = loopThrough_arr(pool, line, type);
            }
            return check;
        }

        public bool includeSubject(string line, string type, string[] pool)
        {
            bool check = false;
            line = HttpUtility.HtmlDecode(line.Replace("\r\n", "").Trim());
            if (line.Length > 0)
            {
                line = Regex.Replace(line, @"\s:", @":");
                check = loopThrough_arr(pool, line, type);
            }
            return check;
        }


        /// <summary>
        /// Works like extractDatePlain but parses only the text after the first colon. Without a
        /// colon, IndexOf gives -1 and the whole string is used. ShortResponseHTML passes text that
        /// still starts with the header's colon, such as ": Monday 10:15", so the cut lands on that
        /// colon rather than inside the time.
        /// </summary>
        public string extractDate(string DateSent)
        {
            DateTime dtDateL = new DateTime();
            string strDateC = string.Empty;
            try
            {
                dtDateL = DateTime.Parse(DateSent.Substring(DateSent.IndexOf(":") + 1));
                dtDateL = RoundUp(dtDateL);
                strDateC = dtDateL.ToString(getDateFormatString(0));

            }
            catch (FormatException)
            {
                try
                {
                    System.Globalization.CultureInfo cultureD = new System.Globalization.CultureInfo("fr-FR");
                    dtDateL = DateTime.Parse(DateSent.Substring(DateSent.IndexOf(":") + 1).Trim(), cultureD);
                    strDateC = dtDateL.ToString(getDateFormatString(1));
                }
                catch (FormatException)
                {
                    // When neither culture can parse it, the raw text after the colon is returned
                    // trimmed.
                    strDateC = DateSent.Substring(DateSent.IndexOf(":") + 1).Trim();
                }
            }
            return strDateC;

        }

        //--------Short Response [BEGIN]----------
        public string ShortResponse(string htmlContent, string mainSubject)
        {
            // Picks plain or HTML condensing by isPlainText, which the deletion entry pass sets.
            // Before that pass runs it is false, so the HTML route is taken.
            if (isPlainText)
                return ShortResponsePlainText(htmlContent);
            else
                return ShortResponseHTML(htmlContent);
        }

        /// <summary>
        /// Replaces each run of consecutive header lines with a single "From line, date" line and
        /// copies all other lines. The run's lines are joined without separators, whitespace before
        /// colons is dropped, and '|' is inserted before every general-pool sign, then the text is
        /// split into field segments. fromL and sentL take the last From segment and the last date
        /// segment. Unlike in extractAddZone, fromL keeps its label.
        /// </summary>
        public string ShortResponsePlainText(string htmlContent)
        {
            string content = string.Empty;
            string checkSignFirst = "";
            string fromL, sentL;
            fromL = ""; sentL = "";
            string AddzoneNew = string.Empty;
            int counterTotalBlockString;
            string[] splitLines = htmlContent.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            counterTotalBlockString = 0;
            for (int i = 0; i < splitLines.Length; i++)
            {
                if ((checkSignFirst = addressZoneStart(splitLines[i])) != "")
                {
                    AddzoneNew = splitLines[i] + "\r\n";
                    string zoneLine = splitLines[i];
                    counterTotalBlockString = 1;
                    while ((i + counterTotalBlockString < splitLines.Length) && ((checkSignFirst = addressZoneStart(splitLines[i + counterTotalBlockString])) != ""))
                    {
                        AddzoneNew = AddzoneNew + splitLines[i + counterTotalBlockString] + "\r\n";
                        zoneLine += splitLines[i + counterTotalBlockString];
                        counterTotalBlockString++;
                    }
                    zoneLine = Regex.Replace(zoneLine, @"\s:", @":");

                    string[] signsTheSame = blockmail_signs_full();
                    for (int p = 0; p < signsTheSame.Length; p++)
                    {
                        zoneLine = zoneLine.Replace(signsTheSame[p], "|" + signsTheSame[p]);
                    }

                    string[] split = zoneLine.Split(new char[] { '|' });
                    for (int p = 0; p < split.Length; p++)
                    {
                        if (includeFrom(split[p], "start", poolFrom))
                        {
                            fromL = split[p];
                        }
                        else if (includeDate(split[p], "start", poolDate))
                        {
                            sentL = extractDate(split[p]);
                        }
                    }

                    // A zone that starts with a sign yields an empty first segment, so three
                    // header fields already give four segments and are condensed. Two fields keep
                    // the original lines; for example, From plus Sent stays as written.
                    if (split.Length >= 4)
                    {
                        content = content + fromL.Trim() + ", " + sentL + "\r\n";
                    }
                    else
                    {
                        content += AddzoneNew;
                    }

                    // Skips the lines already consumed; the loop's own increment then moves to the
                    // line that ended the run, which is copied like any other.
                    i = i + counterTotalBlockString - 1;
                    continue;
                }
                else
                {
                    // Plain lines are copied with their line break, except the last line, so no
                    // break is added at the end.
                    content += splitLines[i];

                    if (i < splitLines.Length - 1)
                    {
                        content += "\r\n";
                    }
                }
            }
            return content;
        }

        /// <summary>
        /// Condenses each quoted header zone in HTML into "sender, date". Text nodes are visited by
        /// index, and //text() is selected again at every use because edits change that list. For a
        /// node that opens a header line, the branch depends on layout: inside &lt;pre&gt;, a
        /// &lt;blockquote&gt; line followed by &lt;br&gt;, a gmail_quote element, &lt;font&gt;
        /// cells, a label in &lt;b&gt; inside &lt;font&gt;, or else a climb to the ancestor holding
        /// the whole zone. The sender and date variables persist across zones.
        /// </summary>
        public string ShortResponseHTML(string htmlContent)
        {

            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.OptionFixNestedTags = true;
            doc.LoadHtml(htmlContent);
            if (doc.DocumentNode.SelectNodes("//text()") == null)
                return doc.DocumentNode.OuterHtml;

            string blackfrom, greyfrom, sentL, text;
            blackfrom = ""; greyfrom = ""; sentL = ""; text = string.Empty;
            bool isblockquote;

            int counterNumberTrue, position;
            string summary;
            string checkSignFirst = string.Empty;
            for (int i = 0; i < doc.DocumentNode.SelectNodes("//text()").Count; i++)
            {
                HtmlAgilityPack.HtmlNode node = doc.DocumentNode.SelectNodes("//text()")[i];
                // The second test appends a colon, so a label whose colon sits in the next node,
                // such as "From" inside a <b>, still counts.
                if ((checkSignFirst = addressZoneStart(node.InnerText)) != "" || (checkSignFirst = addressZoneStart(node.InnerText + ":")) != "")
                {
                    HtmlAgilityPack.HtmlNode currentNode_0 = node;
                    // Inside <pre>, consecutive header nodes are collected. At the first
                    // non-header node the count rises once more, so three header nodes plus that
                    // node reach the threshold of four. That node's InnerHtml then becomes the
                    // summary and the collected header nodes are removed.
                    if (node.ParentNode != null && node.ParentNode.Name == "pre")
                    {
                        List<HtmlAgilityPack.HtmlNode> listNode = new List<HtmlAgilityPack.HtmlNode>();
                        position = 0;
                        counterNumberTrue = 0;
                        while (i + position < doc.DocumentNode.SelectNodes("//text()").Count)
                        {
                            currentNode_0 = doc.DocumentNode.SelectNodes("//text()")[i + position];
                            if ((checkSignFirst = addressZoneStart(currentNode_0.InnerText)) != "")
                            {
                                counterNumberTrue++;
                                listNode.Add(currentNode_0);
                                // A From node keeps its whole text, label included. A Date node is
                                // cut at its colon and formatted by extractDate.
                                if (checkSignFirst == "From")
                                {
                                    blackfrom = currentNode_0.InnerText;
                                }
                                else if (checkSignFirst == "Date")
                                {
                                    sentL = extractDate(currentNode_0.InnerText.Substring(currentNode_0.InnerText.IndexOf(":")).Trim());
                                }
                                position++;
                                continue;
                            }
                            else
                            {
                                counterNumberTrue++;
                                if (counterNumberTrue >= 4)
                                {
                                    if (checkSignFirst == "From")
                                    {
                                        blackfrom = currentNode_0.InnerText;
                                    }
                                    else if (checkSignFirst == "Date")
                                    {
                                        sentL = extractDate(currentNode_0.InnerText.Substring(currentNode_0.InnerText.IndexOf(":")).Trim());
                                    }
                                    currentNode_0.InnerHtml = blackfrom.Trim() + ", " + sentL + "\r\n";
                                    foreach (var item in listNode)
                                    {
                                        item.Remove();
                                    }
                                }
                                break;
                            }
                        }
                    }
                    else if (node.ParentNode != null && node.ParentNode.Name == "blockquote" && node.NextSibling != null && node.NextSibling.Name == "br")
                    {
                        // For a blockquote line that ends in <br>, the current node already counts
                        // as one, so position and the counter start at 1. Each further header node
                        // queues the previous header node and its leading <br> for removal and
                        // becomes the current node. At the first non-header node, the last header
                        // node receives the summary. With From, Sent, To and Subject lines the
                        // count reaches 4, and the first three lines and the breaks before them
                        // go.
                        List<HtmlAgilityPack.HtmlNode> listNode = new List<HtmlAgilityPack.HtmlNode>();
                        position = 1;
                        counterNumberTrue = 1;
                        if (checkSignFirst == "From")
                        {
                            blackfrom = currentNode_0.InnerText;
                        }
                        else if (checkSignFirst == "Date")
                        {
                            sentL = extractDate(currentNode_0.InnerText.Substring(currentNode_0.InnerText.IndexOf(":")).Trim());
                        }
                        // position counts text nodes only. <br> elements are not in //text(), so i
                        // + position steps from one header line to the next.
                        while (i + position < doc.DocumentNode.SelectNodes("//text()").Count)
                        {
                            HtmlAgilityPack.HtmlNode PstNode = doc.DocumentNode.SelectNodes("//text()")[i + position];
                            if ((checkSignFirst = addressZoneStart(PstNode.InnerText)) != "")
                            {
                                counterNumberTrue++;
                                listNode.Add(currentNode_0);
                                if (checkSignFirst == "From")
                                {
                                    blackfrom = PstNode.InnerText;
                                }
                                else if (checkSignFirst == "Date")
                                {
                                    sentL = extractDate(PstNode.InnerText.Substring(PstNode.InnerText.IndexOf(":")).Trim());
                                }
                                HtmlAgilityPack.HtmlNode preNode = currentNode_0.PreviousSibling;
                                if (preNode != null && preNode.Name == "br")
                                {
                                    listNode.Add(preNode);
                                    preNode = currentNode_0.PreviousSibling;
                                }
                                position++;
                                currentNode_0 = PstNode;
                                continue;
                            }
                            else
                            {
                                if (counterNumberTrue >= 4)
                                {
                                    currentNode_0.InnerHtml = blackfrom.Trim() + ", " + sentL + "\r\n";
                                    foreach (var item in listNode)
                                    {
                                        item.Remove();
                                    }
                                }
                                break;
                            }
                        }
                    }
                    // Check Gmail Reply        
                    else if (node.ParentNode != null && node.ParentNode.HasAttributes && node.ParentNode.Attributes.Contains("class") && node.ParentNode.Attributes["class"].Value == "gmail_quote")
                    {
                        // In a gmail_quote element, the first header node and the <br> before it
                        // are queued at once. The loop below then proceeds as in the blockquote
                        // case, so the last header node receives the summary.
                        List<HtmlAgilityPack.HtmlNode> listNode = new List<HtmlAgilityPack.HtmlNode>();
                        position = 1;
                        counterNumberTrue = 1;
                        listNode.Add(currentNode_0);
                        HtmlAgilityPack.HtmlNode preNode = currentNode_0.PreviousSibling;
                        if (preNode != null && preNode.Name == "br")
                        {
                            listNode.Add(preNode);
                        }
                        if (checkSignFirst == "From")
                        {
                            blackfrom = currentNode_0.InnerText;
                            // An empty value after "From:" means the sender sits in following <b>
                            // or <span> siblings. Their text is appended and each sibling is
                            // queued. position advances once per sibling, which lines up with
                            // siblings that hold one text node each. For example, "From:" followed
                            // by <b>X</b> gives "From:X".
                            if (blackfrom.Substring(blackfrom.IndexOf(":") + 1).Trim() == "")
                            {
                                while (currentNode_0.NextSibling != null && (currentNode_0.NextSibling.Name == "b" || currentNode_0.NextSibling.Name == "span"))
                                {
                                    currentNode_0 = currentNode_0.NextSibling;
                                    blackfrom = blackfrom + currentNode_0.InnerText;
                                    position++;
                                    listNode.Add(currentNode_0);
                                }
                            }
                        }
                        else if (checkSignFirst == "Date")
                        {
                            sentL = extractDate(currentNode_0.InnerText.Substring(currentNode_0.InnerText.IndexOf(":")).Trim());
                        }
                        while (i + position < doc.DocumentNode.SelectNodes("//text()").Count)
                        {
                            HtmlAgilityPack.HtmlNode PstNode = doc.DocumentNode.SelectNodes("//text()")[i + position];
                            if ((checkSignFirst = addressZoneStart(PstNode.InnerText)) != "")
                            {
                                counterNumberTrue++;
                                listNode.Add(currentNode_0);
                                if (checkSignFirst == "From")
                                {
                                    blackfrom = PstNode.InnerText;
                                    if (blackfrom.Substring(blackfrom.IndexOf(":")).Trim() == "")
                                    {
                                        while (currentNode_0.NextSibling != null && (currentNode_0.NextSibling.Name == "b" || currentNode_0.NextSibling.Name == "span"))
                                        {
                                            currentNode_0 = currentNode_0.NextSibling;
                                            blackfrom = blackfrom + currentNode_0.InnerText;
                                            position++;
                                        }
                                    }
                                }
                                else if (checkSignFirst == "Date")
                                {
                                    sentL = extractDate(PstNode.InnerText.Substring(PstNode.InnerText.IndexOf(":")).Trim());
                                }
                                preNode = currentNode_0.PreviousSibling;
                                if (preNode != null && preNode.Name == "br")
                                {
                                    listNode.Add(preNode);
                                }
                                position++;
                                currentNode_0 = PstNode;
                                continue;
                            }
                            else
                            {
                                if (counterNumberTrue >= 4)
                                {
                                    currentNode_0.InnerHtml = blackfrom.Trim() + ", " + sentL + "\r\n";
                                    foreach (var item in listNode)
                                    {
                                        item.Remove();
                                    }
                                }
                                break;
                            }
                        }
                    }
                    //---------------------------------------------------------
                    // CHECK From Note Font
                    //---------------------------------------------------------
                    else if (node.ParentNode != null && node.ParentNode.Name == "font" && i + 2 < doc.DocumentNode.SelectNodes("//text()").Count && doc.DocumentNode.SelectNodes("//text()")[i + 2].ParentNode.Name == "font")
                    {
                        // This branch is taken when the label sits in <font> and the text two
                        // nodes on is also in <font>. When that font lies four levels under a
                        // table or tbody, node2 is that element. With fewer than ten children,
                        // each child's text is tested against all five pools. Four or more hits
                        // replace the element's whole content with a styled summary that
                        // extractAddZone builds from the children's text.
                        if (node.ParentNode.ParentNode != null
                            && node.ParentNode.ParentNode.ParentNode != null
                            && node.ParentNode.ParentNode.ParentNode.ParentNode != null && (node.ParentNode.ParentNode.ParentNode.ParentNode.Name == "table"
                                    || node.ParentNode.ParentNode.ParentNode.ParentNode.Name == "tbody"))
                        {
                            HtmlAgilityPack.HtmlNode node2 = node.ParentNode.ParentNode.ParentNode.ParentNode;
                            if (node2.ChildNodes.Count < 10)
                            {
                                string tmpStrS = string.Empty;
                                counterNumberTrue = 0;
                                foreach (HtmlAgilityPack.HtmlNode child in node2.ChildNodes)
                                {
                                    tmpStrS = child.InnerText.Trim();
                                    text += tmpStrS;
                                    if (includeFrom(tmpStrS, "start", poolFrom) || includeDate(tmpStrS, "start", poolDate) || includeTo(tmpStrS, "start", poolTo) ||
                                        includeCC(child.InnerText.Trim(), "start", poolCC) || includeSubject(tmpStrS, "start", poolSubject))
                                    {
                                        counterNumberTrue++;
                                    }
                                }
                                if (counterNumberTrue >= 4)
                                {
                                    summary = extractAddZone(text, blockmail_signs_full(), poolDate, poolFrom);
                                    summary = "<div style='font-size: 10pt; font-family: Tahoma, Geneva, sans-serif;'>" + summary + "</div>";
                                    node2.InnerHtml = summary;
                                }
                            }
                        }
                        else
                        {
                            // Outside a table, labels and values are sibling <font> elements.
                            // xCheck becomes the From value font when a From label is followed by
                            // a font that is not itself a label. Non-From labels and their value
                            // fonts are queued for removal, the breaks before labels go into a
                            // separate list, and the From label is never queued.
                            List<HtmlAgilityPack.HtmlNode> listNode = new List<HtmlAgilityPack.HtmlNode>();
                            List<HtmlAgilityPack.HtmlNode> listBrNode = new List<HtmlAgilityPack.HtmlNode>();
                            position = 1;
                            counterNumberTrue = 1;
                            currentNode_0 = node.ParentNode;
                            HtmlAgilityPack.HtmlNode xCheck = currentNode_0;
                            HtmlAgilityPack.HtmlNode preNode = currentNode_0.PreviousSibling;
                            if (preNode != null && preNode.Name == "br")
                            {
                                listBrNode.Add(preNode);
                            }
                            if (checkSignFirst == "From")
                            {
                                if (currentNode_0.NextSibling != null && currentNode_0.NextSibling.Name == "font")
                                {
                                    if (addressZoneStart(currentNode_0.NextSibling.InnerText) == "")
                                    {
                                        xCheck = currentNode_0.NextSibling;
                                        position++;
                                    }
                                }
                            }
                            else
                            {
                                listNode.Add(currentNode_0);
                                if (checkSignFirst == "Date")
                                {
                                    if (currentNode_0.NextSibling != null && currentNode_0.NextSibling.Name == "font")
                                    {
                                        if (addressZoneStart(currentNode_0.NextSibling.InnerText) == "")
                                        {
                                            currentNode_0 = currentNode_0.NextSibling;
                                            sentL = extractDatePlain(currentNode_0.InnerText);
                                            position++;
                                            listNode.Add(currentNode_0);
                                        }
                                    }
                                }
                            }
                            bool checkXCheck = false;
                            while (i + position < doc.DocumentNode.SelectNodes("//text()").Count)
                            {
                                HtmlAgilityPack.HtmlNode PstNode = doc.DocumentNode.SelectNodes("//text()")[i + position].ParentNode;
                                if ((checkSignFirst = addressZoneStart(PstNode.InnerText)) != "")
                                {
                                    counterNumberTrue++;
                                    if (PstNode.NextSibling != null && PstNode.NextSibling.Name == "font" && addressZoneStart(PstNode.NextSibling.InnerText) == "")
                                    {
                                        listNode.Add(PstNode.NextSibling);
                                        checkXCheck = true;
                                    }

                                    if (checkSignFirst == "From")
                                    {
                                        blackfrom = HttpUtility.HtmlDecode(PstNode.InnerText);
                                        if (checkXCheck)
                                        {
                                            // The From value is the retained node, so it is not removed.
                                            xCheck = PstNode.NextSibling;
                                            listNode.Remove(xCheck);
                                            blackfrom += HttpUtility.HtmlDecode(PstNode.NextSibling.InnerText);
                                        }
                                    }
                                    else
                                    {
                                        listNode.Add(PstNode);
                                        if (checkSignFirst == "Date")
                                        {
                                            if (checkXCheck)
                                            {
                                                sentL = extractDatePlain(PstNode.NextSibling.InnerText.Trim());
                                            }
                                        }
                                    }
                                    preNode = PstNode.PreviousSibling;
                                    if (preNode != null && preNode.Name == "br")
                                    {
                                        listBrNode.Add(preNode);
                                    }
                                    // Each header line uses two text nodes, a label and a value,
                                    // so position steps by two. Example: fonts From:, X, Sent:,
                                    // Monday, To:, Y, Subject:, Hi reach a count of 4. The X font
                                    // becomes "X, <date>", the other labels and values go, and the
                                    // From label stays.
                                    position = position + 2;
                                    currentNode_0 = PstNode;
                                    checkXCheck = false;
                                    continue;
                                }
                                else
                                {
                                    if (counterNumberTrue >= 4)
                                    {
                                        xCheck.InnerHtml = (xCheck.InnerText + ", " + sentL);
                                        foreach (var item in listNode)
                                        {
                                            item.Remove();
                                        }
                                        foreach (var item in listBrNode)
                                        {
                                            item.Remove();
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    //---------------------------------------------------------
                    // CHECK From Note Font
                    //---------------------------------------------------------
                    else if (node.ParentNode != null
                        && node.ParentNode.Name == "b"
                        && node.ParentNode.ParentNode != null
                        && node.ParentNode.ParentNode.Name == "font"
                        && node.ParentNode.ParentNode.NextSibling != null
                        && node.ParentNode.ParentNode.NextSibling.NextSibling != null
                        && node.ParentNode.ParentNode.NextSibling.Name == "font"
                        && node.ParentNode.ParentNode.NextSibling.NextSibling.Name == "font"
                        && sr_includeOtherSign(checkSignFirst, node.ParentNode.ParentNode.NextSibling.NextSibling.InnerText))
                    {
                        // This branch covers a label in <b> inside a <font> that has two following
                        // <font> siblings, the second holding other header fields. The text of the
                        // three fonts feeds extractAddZone. Removing NextSibling twice drops both
                        // siblings, because after the first removal the second becomes the next
                        // sibling. The first font then receives the summary and a fixed style.
                        node = node.ParentNode.ParentNode;
                        text = node.InnerText + node.NextSibling.InnerText + node.NextSibling.NextSibling.InnerText;
                        node.NextSibling.Remove();
                        node.NextSibling.Remove();
                        summary = extractAddZone(text, blockmail_signs_full(), poolDate, poolFrom);
                        if (node.Attributes.Contains("style"))
                        {
                            node.Attributes["style"].Value = "font-size: 10pt; font-family: Tahoma, Geneva, sans-serif;";
                        }
                        else
                        {
                            node.Attributes.Add("style", "font-size: 10pt; font-family: Tahoma, Geneva, sans-serif;");
                        }
                        node.InnerHtml = summary;
                    }
                    else
                    {

                        // Otherwise the code climbs from the text node while the parent still
                        // contains the same kind of field. A parent with identical text is a plain
                        // wrapper, so the climb continues. A parent that also holds other fields,
                        // per sr_includeOtherSign, is taken as the zone's container. For a table
                        // row, the check moves to the row's parent. Any other parent ends the
                        // climb.
                        isblockquote = false;
                        while (currentNode_0.ParentNode != null && (sr_includeFirstSign(checkSignFirst, currentNode_0.ParentNode.InnerText) || sr_includeFirstSign(checkSignFirst, currentNode_0.ParentNode.InnerText + ":")))
                        {
                            if (currentNode_0.InnerText == currentNode_0.ParentNode.InnerText)
                            {
                                currentNode_0 = currentNode_0.ParentNode;
                            }
                            else
                            {
                                if (isblockquote == false && sr_includeOtherSign(checkSignFirst, currentNode_0.ParentNode.InnerText))
                                {
                                    isblockquote = true;
                                    currentNode_0 = currentNode_0.ParentNode;
                                }
                                else
                                {
                                    if (isblockquote == false && currentNode_0.ParentNode.Name == "tr")
                                    {

                                        if (sr_includeOtherSign(checkSignFirst, currentNode_0.ParentNode.ParentNode.InnerText))
                                        {
                                            isblockquote = true;
                                            currentNode_0 = currentNode_0.ParentNode.ParentNode;
                                        }
                                    }
                                    break;
                                }
                            }
                        }

                        if (isblockquote)
                        {
                            text = "";
                            string restHtml = currentNode_0.InnerHtml;
                            counterNumberTrue = 0;
                            int totalLenthBR = 0;
                            isblockquote = false;
                            int counter = 20;
                            // Reads the container's children in order and sums their markup
                            // lengths, so the header part can later be cut from InnerHtml. counter
                            // allows 20 children without a header match and resets on each match.
                            // The header part ends at the first <br> after four fields, or after
                            // five once a CC line has been seen.
                            foreach (HtmlAgilityPack.HtmlNode PstNode in currentNode_0.ChildNodes)
                            {
                                if (counter == 0)
                                {
                                    break;
                                }
                                if (PstNode.OuterHtml.ToLower() == "<br>")
                                {
                                    // && binds tighter than ||, so this reads: no CC seen and four
                                    // fields, or CC seen and five fields.
                                    if (greyfrom == "" && counterNumberTrue == 4 || greyfrom != "" & counterNumberTrue == 5)
                                    {
                                        isblockquote = true;
                                        break;
                                    }
                                    totalLenthBR += PstNode.OuterHtml.Length;
                                }
                                else
                                {
                                    text += PstNode.InnerText;
                                    totalLenthBR += PstNode.OuterHtml.Length;
                                    if (includeFrom(PstNode.InnerText.Trim(), "start", poolFrom) || includeDate(PstNode.InnerText.Trim(), "start", poolDate) || includeTo(PstNode.InnerText.Trim(), "start", poolTo) ||
                                            includeSubject(PstNode.InnerText.Trim(), "start", poolSubject))
                                    {
                                        counterNumberTrue++;
                                        counter = 20;
                                    }
                                    else if (includeCC(PstNode.InnerText.Trim(), "start", poolCC))
                                    {
                                        counter = 20;
                                        counterNumberTrue++;
                                        greyfrom = "exist";
                                    }

                                }

                                counter--;
                            }

                            // Unless 20 children went by without a match, the summary replaces the
                            // header part by cutting the first totalLenthBR characters of the
                            // original InnerHtml. For <div>From: X<br>Sent: Y<br>To: Z<br>Subject:
                            // H<br>Body</div>, the fourth <br> stops the scan. The cut covers
                            // everything through "Subject: H", and "<br>Body" stays after the
                            // summary.
                            if (counter != 0)
                            {

                                summary = extractAddZone(text, blockmail_signs_full(), poolDate, poolFrom);
                                string rule = string.Empty;
                                // A horizontal rule or a top border in the container is kept as an
                                // <hr> above the summary. A <p> container instead takes the style
                                // itself and receives the bare summary.
                                if (Regex.IsMatch(currentNode_0.InnerHtml, @".*<hr.*>") || currentNode_0.InnerHtml.IndexOf("border-top") > -1)
                                {
                                    rule = "<hr size='1'>";
                                }
                                if (currentNode_0.OriginalName == "p")
                                {
                                    if (currentNode_0.Attributes.Contains("style"))
                                    {
                                        currentNode_0.Attributes["style"].Value = "font-size: 10pt; font-family: Tahoma, Geneva, sans-serif;";
                                    }
                                    else
                                    {
                                        currentNode_0.Attributes.Add("style", "font-size: 10pt; font-family: Tahoma, Geneva, sans-serif;");
                                    }
                                }
                                else
                                {
                                    summary = rule + "<div style='font-size: 10pt; font-family: Tahoma, Geneva, sans-serif;'>" + summary + "</div>";
                                }
                                restHtml = restHtml.Substring(totalLenthBR);
                                currentNode_0.InnerHtml = summary + restHtml;
                                // Blank siblings that follow are removed, so no empty space is
                                // left under the summary.
                                while (currentNode_0.NextSibling != null && HttpUtility.HtmlDecode(currentNode_0.NextSibling.InnerText).Trim().Equals(""))
                                {
                                    currentNode_0.NextSibling.Remove();
                                }
                            }
                        }
                    }
                }
            }
            return doc.DocumentNode.OuterHtml;

        }
        //--------Short Response [END]----------

        public string AddressingZoneHTML(bool cbTo, bool cbCC, bool cbOther, string User)
        {
            // Builds the header block: the User text as an underlined heading, then Subject, then
            // From with the sent time, then To when cbTo is set, and CC when cbCC is set and the
            // CC value is not empty. Field values are HTML-encoded, and the word mailto is
            // stripped from the sender first.
            string from = AddressZone["From"];
            from = HttpUtility.HtmlEncode(from.Replace("mailto", ""));
            string AddZone = " <div id='GYM_AddressingZone' style='font-family: Tahoma, Geneva, sans-serif;' >";

            AddZone += "<div style='font-size: 13pt; font-weight: bold; font-decoration: underline; border-bottom:1px solid #6666'>" + User + "</div>";
            AddZone += "<div style='font-size: 10pt;'><span style='font-weight: bold; text-decoration:underline;'>Subject:</span>&nbsp;" + HttpUtility.HtmlEncode(AddressZone["Subject"]) + "</div>";
            AddZone += "<div style='font-size: 10pt;'><span style='font-weight: bold; text-decoration:underline;'>From:</span>&nbsp;" + from + ", " + HttpUtility.HtmlEncode(AddressZone["Sent"]) + "</div>";
            if (cbTo)
            {
                AddZone += "<div style='font-size: 10pt;'><span style='font-weight: bold; text-decoration:underline;'>To:</span>&nbsp;" + HttpUtility.HtmlEncode(AddressZone["To"]) + "</div>";
            }
            if (cbCC && !string.IsNullOrEmpty(AddressZone["CC"]))
            {
                AddZone += "<div style='font-size: 10pt;'><span style='font-weight: bold; text-decoration:underline;'>CC:</span>&nbsp;" + HttpUtility.HtmlEncode(AddressZone["CC"]) + "</div>";
            }
            AddZone += "</div><br>";
            return AddZone;
        }

        /// <summary>
        /// Removes signature texts read from files. A file's text counts as present when its first
        /// line occurs in the plain body and, if it has several lines, its second line occurs after
        /// that. It is stored with line breaks turned into spaces. Any exception, including one
        /// from a document without text, returns the HTML unchanged.
        /// </summary>
        public string DeleteOwnerSign(string htmlbody, string body, string[] filePaths)
        {
            try
            {
                List<string> signatures = new List<string>();
                int tmp = 0;
                foreach (string filePath in filePaths)
                {
                    StreamReader read = new StreamReader(filePath);
                    string content = read.ReadToEnd().Trim();
                    read.Dispose();
                    string[] tmpStr = content.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    if ((tmp = body.IndexOf(tmpStr[0])) > -1)
                    {
                        if (tmpStr.Length > 1)
                        {
                            if (body.IndexOf(tmpStr[1], tmp) > -1)
                            {
                                signatures.Add(content.Replace("\r\n", " "));
                            }
                        }
                        else signatures.Add(content.Replace("\r\n", " "));
                    }
                }
                HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                doc.LoadHtml(htmlbody);

                string docText = "";
                for (int i = 0; i < doc.DocumentNode.SelectNodes("//text()").Count; i++)
                {
                    HtmlAgilityPack.HtmlNode node = doc.DocumentNode.SelectNodes("//text()")[i];
                    docText = docText + node.InnerText;
                    bool check = false;
                    if (node.InnerText.Trim().Length > 0)
                    {
                        for (int j = 0; j < signatures.Count; j++)
                        {
                            // A text node matches when it equals a signature, or when it starts
                            // the signature and, joined with the next node's trimmed text, still
                            // starts it. The nodes are joined without a space. So "Sales desk"
                            // split into "Sales" and "desk" fails this test, while "Sales desk" in
                            // a single node matches.
                            if (signatures[j] == node.InnerText.Trim())
                            {
                                check = true;
                            }
                            else if (signatures[j].StartsWith(node.InnerText.Trim()))
                            {
                                if (i + 1 < doc.DocumentNode.SelectNodes("//text()").Count)
                                    if (signatures[j].StartsWith(node.InnerText.Trim() + doc.DocumentNode.SelectNodes("//text()")[i + 1].InnerText.Trim()))
                                    {
                                        check = true;
                                    }
                            }
                            if (check)
                            {
                                // First, the blank text nodes just before the match are removed,
                                // each together with its wholly blank ancestors. i steps back as
                                // the list shrinks.
                                while (i - 1 > -1 && doc.DocumentNode.SelectNodes("//text()")[i - 1].InnerText.Trim().Length == 0)
                                {
                                    HtmlAgilityPack.HtmlNode curNode = doc.DocumentNode.SelectNodes("//text()")[i - 1];
                                    while (curNode.ParentNode.InnerText.Trim().Length == 0) curNode = curNode.ParentNode;
                                    curNode.Remove();
                                    i--;
                                }

                                // Then nodes are removed from the match onward until a node that
                                // starts a From line. Each removal climbs to the largest ancestor
                                // whose text equals the node's and takes a trailing <br> or o:p
                                // with it. i stays put because every removal pulls the next node
                                // to index i. With no later From line, everything to the end goes.
                                while (i < doc.DocumentNode.SelectNodes("//text()").Count && !includeFrom(doc.DocumentNode.SelectNodes("//text()")[i].InnerText, "start", poolFrom))
                                {
                                    HtmlAgilityPack.HtmlNode curNode = doc.DocumentNode.SelectNodes("//text()")[i];
                                    while (curNode.ParentNode.InnerText.Trim() == curNode.InnerText.Trim()) curNode = curNode.ParentNode;
                                    if (curNode.NextSibling != null && (curNode.NextSibling.OriginalName == "br" || curNode.NextSibling.OriginalName == "o:p")) curNode.NextSibling.Remove();
                                    curNode.Remove();
                                }
                                // Only the first matching signature is handled for this node.
                                break;
                            }
                        }
                    }
                }
                return doc.DocumentNode.OuterHtml;
            }
            catch (Exception)
            {
                return htmlbody;
            }
        }

        /// <summary>
        /// Returns the newest message of bodyOrginal as HTML. It takes the first block from
        /// splitBlockMail, encodes it, turns line breaks into &lt;BR&gt;, and adds a leading
        /// &lt;BR&gt;.
        /// </summary>
        public string PrintLastEmailPlainText()
        {

            string tmpStr = "";
            List<string> blocks = splitBlockMail(bodyOrginal, false);
            tmpStr = blocks[0];
            tmpStr = "<BR>" + HttpUtility.HtmlEncode(tmpStr).Replace("\r\n", "<BR>");
            return tmpStr;
        }

        /// <summary>
        /// Cuts the HTML before the quoted history. Text and &lt;br&gt; nodes are walked in order
        /// until one of three markers appears: a forward or original-message line, an on-wrote
        /// intro, or a header zone of four lines. The marker element's markup is then looked up in
        /// the original string and everything from there on is dropped. The result is the input
        /// string, cut or not, rather than a re-serialized document.
        /// </summary>
        public string PrintLastEmailHTML(string htmlContent)
        {
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(htmlContent);
            HtmlAgilityPack.HtmlNode node;
            int totalLenth = 0;
            int counterSecond;
            bool isDetectDateTo = false;
            string tmpElementHtml;
            int counter = 0;
            while (counter < doc.DocumentNode.SelectNodes("//text()|//br").Count)
            {
                HtmlAgilityPack.HtmlNode currentNode_0 = doc.DocumentNode.SelectNodes("//text()|//br")[counter];
                if (checkOriginalForward(currentNode_0.InnerText.Trim()))
                {
                    // If the parsed markup is not found verbatim, its first half is tried. If that
                    // also fails, nothing is cut, but the scan still stops.
                    totalLenth = htmlContent.IndexOf(currentNode_0.OuterHtml.Trim());
                    if (totalLenth == -1)
                    {
                        tmpElementHtml = currentNode_0.OuterHtml.Substring(0, currentNode_0.OuterHtml.Length / 2);
                        totalLenth = htmlContent.IndexOf(tmpElementHtml);
                    }
                    if (totalLenth > -1)
                    {
                        htmlContent = htmlContent.Substring(0, totalLenth);
                    }
                    break;
                }

                // For an on-wrote intro, the scan moves j to the last node before the next <br>,
                // which holds the end of the line. For example, "On Monday, X", then a link, then
                // " wrote:" checks " wrote:" against the suffixes. The cut starts at the highest
                // ancestor whose text still begins with a prefix.
                if (checkOnWrotePrefix(currentNode_0.InnerText))
                {
                    int j = counter + 1;
                    node = doc.DocumentNode.SelectNodes("//text()|//br")[j];
                    while (doc.DocumentNode.SelectNodes("//text()|//br")[j + 1].OriginalName != "br")
                    {
                        j++;
                        node = doc.DocumentNode.SelectNodes("//text()|//br")[j];
                    }
                    if (checkOnWroteSuffix(node.InnerText))
                    {
                        while (checkOnWrotePrefix(currentNode_0.ParentNode.InnerText))
                        {
                            currentNode_0 = currentNode_0.ParentNode;
                        }
                        // As for a forward marker: the first half of the markup is the fallback,
                        // and no cut happens when neither is found.
                        totalLenth = htmlContent.IndexOf(currentNode_0.OuterHtml.Trim());
                        if (totalLenth == -1)
                        {
                            tmpElementHtml = currentNode_0.OuterHtml.Substring(0, currentNode_0.OuterHtml.Length / 2);
                            totalLenth = htmlContent.IndexOf(tmpElementHtml);
                        }
                        if (totalLenth > -1)
                        {
                            htmlContent = htmlContent.Substring(0, totalLenth);
                        }
                        break;
                    }
                }
               
                // A header label counts only when its parent is a span, b, blockquote, font, th or
                // div. The colon is appended, so a label split from its colon still matches.
                if (addressZoneStart(currentNode_0.InnerText + ":") != "" && (currentNode_0.ParentNode != null && (currentNode_0.ParentNode.OriginalName == "span"
                    || currentNode_0.ParentNode.OriginalName == "b" || currentNode_0.ParentNode.OriginalName == "blockquote" || currentNode_0.ParentNode.OriginalName == "font" || currentNode_0.ParentNode.OriginalName == "th" || currentNode_0.ParentNode.OriginalName == "div")))
                {
                    if (isDetectDateTo)
                    {
                        isDetectDateTo = false;
                    }
                    else
                    {
                        // counterSecond starts at 1 for this line. For up to three more lines, the
                        // inner loop moves j past the next <br> and one blank node after it,
                        // counting labels met on the way. The node that starts the new line must
                        // itself be a label, or the search stops. Exactly four is required: From,
                        // Sent, To and Subject on separate lines give 1 + 3 = 4.
                        counterSecond = 1;
                        int j = counter + 1;
                        for (int i = 1; i < 4; i++)
                        {
                            node = doc.DocumentNode.SelectNodes("//text()|//br")[j];
                            int numberCountAllCount = doc.DocumentNode.SelectNodes("//text()|//br").Count - j;
                            int lengthControl = numberCountAllCount > 20 ? 20 : numberCountAllCount;
                            // numberCountAllCount caps the inner loop at the number of nodes left
                            // after j.
                            for (; j < doc.DocumentNode.SelectNodes("//text()|//br").Count; numberCountAllCount--)
                            {
                                if (numberCountAllCount > 0)
                                {
                                    if (doc.DocumentNode.SelectNodes("//text()|//br")[j].OriginalName == "br")
                                    {
                                        j += 1;
                                        node = doc.DocumentNode.SelectNodes("//text()|//br")[j];
                                        if (node.InnerText.Trim() == "")
                                        {
                                            node = doc.DocumentNode.SelectNodes("//text()|//br")[j = j + 1];
                                        }
                                        break;
                                    }
                                    if (addressZoneStart(node.InnerText) != "")
                                    {
                                        counterSecond++;
                                    }
                                    j++;
                                    node = doc.DocumentNode.SelectNodes("//text()|//br")[j];
                                }
                                else
                                {
                                    break;
                                }

                            }
                            if (addressZoneStart(node.InnerText + ":") != "")
                            {
                                counterSecond++;
                                j++;
                            }
                            else
                            {
                                break;
                            }
                        }                            
                        
                        if (counterSecond == 4)
                        {
                            // The cut begins at the highest ancestor whose text, with a colon
                            // added, still starts with a From prefix, so the label's wrapper goes
                            // too.
                            while (includeFrom(currentNode_0.ParentNode.InnerText.Trim() + ":", "start", poolFrom))
                            {
                                currentNode_0 = currentNode_0.ParentNode;
                            }
                            totalLenth = htmlContent.IndexOf(currentNode_0.OuterHtml.Trim());
                            if (totalLenth == -1)
                            {
                                tmpElementHtml = currentNode_0.OuterHtml.Substring(0, currentNode_0.OuterHtml.Length / 2);
                                totalLenth = htmlContent.IndexOf(tmpElementHtml);
                            }
                            if (totalLenth > -1)
                            {
                                htmlContent = htmlContent.Substring(0, totalLenth);
                            }
                            break;
                        }
                    }
                }
                counter++;
            }
            return htmlContent;
        }

        /// <summary>
        /// Searches depth-first for an &lt;img&gt; descendant and returns 1 when one is found,
        /// otherwise 0. Once a child subtree has reported one, later siblings are not searched
        /// again. The Debug.Write trace is compiled only into debug builds.
        /// </summary>
        public int checkElementHasIMG(HtmlAgilityPack.HtmlNode item)
        {
            int checkeIMG = 0;
            foreach (HtmlAgilityPack.HtmlNode child in item.ChildNodes)
            {
                if (child.Name.Trim().ToLower().Equals("img"))
                {
                    checkeIMG = 1;
                    return checkeIMG;
                }
                else
                {
                    if (child.HasChildNodes && checkeIMG == 0)
                    {
                        checkeIMG = checkElementHasIMG(child);
                    }

                    System.Diagnostics.Debug.Write(child.Name + "; " + checkeIMG + "\r\n");
                }
            }
            return checkeIMG;
        }

        /// <summary>
        /// Names the kind of header a line starts. From, To, Date and CC are tried in that order
        /// and the first hit wins, but Subject is tested separately afterwards and overrides any of
        /// them. No match gives "". A line that matches both the To and Subject pools returns
        /// "Subject".
        /// </summary>
        public string addressZoneStart(string line)
        {
            string sign;
            sign = "";
            line = HttpUtility.HtmlDecode(line.Trim().Replace("\r\n", ""));
            if (includeFrom(line, "start", poolFrom))
            {
                sign = "From";
            }
            else if (includeTo(line, "start", poolTo))
            {
                sign = "To";
            }
            else if (includeDate(line, "start", poolDate))
            {
                sign = "Date";
            }
            else if (includeCC(line, "start", poolCC))
            {
                sign = "CC";
            }
            if (includeSubject(line, "start", poolSubject))
            {
                sign = "Subject";
            }
            return sign;
        }


        /// <summary>
        /// A same-kind test using "middle" matching, so the sign may appear anywhere in the text.
        /// An unknown or empty sign returns false. It is used while climbing ancestors to check
        /// whether a parent still contains the field.
        /// </summary>
        public bool sr_includeFirstSign(string sign, string line)
        {
            bool check = false;
            switch (sign)
            {
                case "From":
                    {
                        check = includeFrom(line, "middle", poolFrom);
                        break;
                    }
                case "To":
                    {
                        check = includeTo(line, "middle", poolTo);
                        break;
                    }
                case "Date":
                    {
                        check = includeDate(line, "middle", poolDate);
                        break;
                    }
                case "Subject":
                    {
                        check = includeSubject(line, "middle", poolSubject);
                        break;
                    }
                case "CC":
                    {
                        check = includeCC(line, "middle", poolCC);
                        break;
                    }
            }
            return check;
        }

        /// <summary>
        /// Decides whether a text holds other header fields besides the given one. For From, that
        /// means a To field, or both Date and Subject. For To, both From and Subject. For Date and
        /// for CC, both To and Subject. For Subject, both To and From. Any other sign returns
        /// false. A positive result marks an element as the container of a whole zone.
        /// </summary>
        public bool sr_includeOtherSign(string sign, string line)
        {
            bool check = false;
            switch (sign)
            {
                case "From":
                    {
                        if (includeTo(line, "middle", poolTo) || (includeDate(line, "middle", poolDate) && includeSubject(line, "middle", poolSubject)))
                        {
                            check = true;
                        }
                        else
                        {
                            check = false;
                        }
                        break;
                    }
                case "To":
                    {
                        if (!includeFrom(line, "middle", poolFrom) || !includeSubject(line, "middle", poolSubject))
                        {
                            check = false;
                        }
                        else
                        {
                            check = true;
                        }
                        break;
                    }
                case "Date":
                    {
                        if (!includeTo(line, "middle", poolTo) || !includeSubject(line, "middle", poolSubject))
                        {
                            check = false;
                        }
                        else
                        {
                            check = true;
                        }
                        break;
                    }
                case "Subject":
                    {
                        if (!includeTo(line, "middle", poolTo) || !includeFrom(line, "middle", poolFrom))
                        {
                            check = false;
                        }
                        else
                        {
                            check = true;
                        }
                        break;
                    }
                case "CC":
                    {
                        if (!includeTo(line, "middle", poolTo) || !includeSubject(line, "middle", poolSubject))
                        {
                            check = false;
                        }
                        else
                        {
                            check = true;
                        }
                        break;
                    }
            }
            return check;
        }
        /// <summary>
        /// Matches against the general pool after only trimming and removing whitespace before a
        /// colon, with no HTML decoding. splitBlockMail uses it on the lines that follow a header
        /// label.
        /// </summary>
        public bool checkOutlookprefix(string line, string type)
        {
            bool check = false;
            line = line.Trim();
            if (line.Length > 0)
            {
                line = Regex.Replace(line, @"\s:", @":");
                check = loopThrough_arr(pool, line, type);
            }
            return check;
        }

        /// <summary>
        /// Returns the pool array itself, not a copy, so a caller that changes it changes pool.
        /// </summary>
        public string[] blockmail_signs_full()
        {
            return pool;
        }

        /// <summary>
        /// Drops one trailing run of five underscores. "Name" followed by ten underscores keeps
        /// five of them, and shorter tails stay as they are.
        /// </summary>
        public string TrimHR(string line)
        {
            string sign = "_____";
            if (line.EndsWith(sign))
            {
                line = line.Remove(line.Length - sign.Length);
            }
            return line;
        }

        /// <summary>
        /// Recognizes the start of a message header by a fixed list of English and French labels,
        /// independent of the pools. splitBlockMail uses it.
        /// </summary>
        public bool addressZoneBegin(string line, string type)
        {
            line = line.Trim();
            bool check = false;
            if (line.Length > 0)
            {
                line = Regex.Replace(line, @"\s:", @":");
                string[] prefix = new string[] { "From:", "De:", "Subject:", "Objet:", "Sujet:" };
                check = loopThrough_arr(prefix, line, type);
            }
            return check;
        }

        /// <summary>
        /// Removes every occurrence of each file's trimmed text from the plain body, since
        /// splitting on the text and joining with nothing replaces all of it. If a file cannot be
        /// read, the catch returns the text with the earlier files' removals already applied.
        /// </summary>
        public string DeleteOwnerSignPlainText(string plaintextcontent, string[] filePaths)
        {
            try
            {
                foreach (string filePath in filePaths)
                {
                    StreamReader read = new StreamReader(filePath);
                    string lineContent = read.ReadToEnd().Trim();
                    read.Dispose();
                    string[] splittedStr = plaintextcontent.Split(new string[] { lineContent }, StringSplitOptions.None);
                    plaintextcontent = String.Join("", splittedStr);
                }
                return plaintextcontent;
            }
            
            catch (Exception)
            {
                return plaintextcontent;
            }
        }

        /// <summary>
        /// An on-wrote line has a prefix at its start and a suffix at its end. Failing that, a
        /// prefix anywhere in the line with a suffix at the end also counts.
        /// </summary>
        public bool checkOnwrote(string line)
        {
            bool check = false;
            line = Regex.Replace(line, @"\s:", @":");
            check = loopThrough_arr(prefix, line, "start");
            if (check)
            {
                check = loopThrough_arr(suffix, line, "end");
            }
            if (!check)
            {
                check = loopThrough_arr(prefix, line, "middle");
                if (check)
                {
                    check = loopThrough_arr(suffix, line, "end");
                }
            }
            return check;
        }

        /// <summary>
        /// Only line breaks are removed, with no trimming, so leading spaces stop a prefix from
        /// matching.
        /// </summary>
        public bool checkOnWrotePrefix(string line)
        {
            bool check = false;
            line = line.Replace("\r\n", "");
            check = loopThrough_arr(prefix, line, "start");
            return check;
        }

        /// <summary>
        /// Trailing whitespace is trimmed before the suffix test, so "wrote: " still ends with
        /// "wrote:".
        /// </summary>
        public bool checkOnWroteSuffix(string line)
        {
            bool check = false;
            line = line.TrimEnd();
            line = Regex.Replace(line, @"\s:", @":");
            line = line.Replace("\r\n", "");
            check = loopThrough_arr(suffix, line, "end");
            return check;
        }

        /// <summary>
        /// Recognizes a one-line reply intro. The first space-separated word has at most ten
        /// characters and exactly two slashes, like a short numeric date, and the last word
        /// contains '@'.
        /// </summary>
        public bool checkGmailReply(string line)
        {
            string[] words = line.Split(' ');
            bool check = false;
            if (!(words[0].Length > 10 || (words[0].Split('/').Length != 3)))
            {
                if (!(words[words.Length-1].IndexOf("@") == -1))
                    check = true;
            }
            return check;
        }

        /// <summary>
        /// Detects a forward or original-message separator. All whitespace is removed and the text
        /// is lowercased, then tested against a dash-framed "forwarded ... on ..." pattern at the
        /// end of the line. Otherwise, any pool entry contained in the text counts, so pool entries
        /// can only hit when written lowercase and without spaces. A blank line returns false.
        /// </summary>
        public bool checkOriginalForward(string line)
        {
            line = Regex.Replace(line, @"\s+", string.Empty);
            line = line.ToLower();
            bool check = false;
            if (line.Length > 0)
            {
                // Example: "----- Forwarded by Team/Unit on 10:15 -----" collapses to
                // "-----forwardedbyteam/uniton10:15-----", which matches.
                string pattern = @"([\-]+)forwarded([A-Za-z0-9\/\:]+)on([0-9\/\:]+)([\-]+)$";
                if (Regex.IsMatch(line, pattern))
                {
                    check = true;
                }
                else
                {
                    for (int i = 0; i < poolOriginalForward.Length; i++)
                    {
                        if (line == poolOriginalForward[i] || (line.IndexOf(poolOriginalForward[i]) > -1))
                        {
                            check = true;
                            break;
                        }
                    }
                }
            }
            return check;
        }

        /// <summary>
        /// Returns the run of blank lines that follows the header zone at the top of the content,
        /// as line breaks. Leading lines that start a From, To, Date, CC or Subject field, or start
        /// with Importance, are skipped, and at least one line is always skipped. Each empty line
        /// after that adds a break, plus one more if any were found. For "From: a", "To: b", "",
        /// "", "Body" the result is three breaks. With no blank line the result is empty.
        /// </summary>
        public string countRN(string content)
        {
            string result = "";

            string[] splittedContent = content.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            int totalBlockMailLength = 0;

            //calculate position of 1st block mail

            for (; totalBlockMailLength < splittedContent.Length; totalBlockMailLength++)
            {
                string firstLine = splittedContent[totalBlockMailLength].Trim();
                if (!includeFrom(firstLine, "start", poolFrom)
                    && !includeTo(firstLine, "start", poolTo)
                    && !includeDate(firstLine, "start", poolDate)
                    && !includeCC(firstLine, "start", poolCC)
                    && !includeSubject(firstLine, "start", poolSubject)
                    && !firstLine.StartsWith("Importance"))
                {
                    break;
                }
            }

            if (totalBlockMailLength == 0)
                totalBlockMailLength = 1;

            //add space to result

            for (int i = totalBlockMailLength; i < splittedContent.Length; i++)
            {
                if (splittedContent[i].Length > 0)
                {
                    break;
                }
                else
                    result += "\r\n";
            }

            if (!result.Equals(""))
                result += "\r\n";

            return result;
        }

        /// <summary>
        /// Cuts a body into message blocks in body order, keeping each line with its line break. A
        /// new block starts at a header label line whose next lines match the general pool, at an
        /// on-wrote intro, at a one-line date-and-address intro, or at a forward separator. The
        /// text before that point is closed as a block, so the first block may be empty. A body
        /// with no boundary yields one block.
        /// </summary>
        public List<string> splitBlockMail(string mailBody, bool quoted)
        {
            string[] lines = mailBody.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            int minLinesInABlockmail = 0; string check = string.Empty;
            string block = ""; string line = ""; int conFlag = -1; bool mustPush = false;
            List<string> result = new List<string>();
            List<string> lastAddzone = new List<string>();
            bool checkAddzone = false;
            string tmp_mailBody = "";
            for (int i = 0; i < lines.Length; i++)
            {
                if (quoted)
                {
                    if (lines[i].StartsWith(">")) line = lines[i].Substring(1).Trim();
                }
                else
                    line = lines[i].Trim();
                if (!checkAddzone)
                {
                    // A label at the start of a line needs the next line to match the pool, at its
                    // start or inside it. It also needs either the line after that to match at its
                    // start, or the next line to match inside. For example, From:, Sent: and To:
                    // on three lines open a block.
                    if (addressZoneBegin(line, "start"))
                    {
                        // mustPush is set when an intro line is directly followed by a From line.
                        // That From line then stays in the intro's block instead of opening
                        // another one, and the flag is cleared.
                        if (!mustPush)
                        {
                            check = "start";
                            if (i + 1 < lines.Length && (checkOutlookprefix(lines[i + 1], check) || checkOutlookprefix(lines[i + 1], "middle")))
                            {
                                if ((i + 2 < lines.Length && checkOutlookprefix(lines[i + 2], check)) || checkOutlookprefix(lines[i + 1], "middle"))
                                {
                                    result.Add(block);
                                    block = "";
                                    minLinesInABlockmail++;
                                }
                            }
                        }
                        else mustPush = false;
                    }
                    else if (addressZoneBegin(line, "middle"))
                    {
                        if (!mustPush)
                        {
                            check = "middle";
                            if (i + 1 < lines.Length && checkOutlookprefix(lines[i + 1], check))
                            {
                                if (i + 2 < lines.Length && checkOutlookprefix(lines[i + 2], check))
                                {
                                    result.Add(block);
                                    block = "";
                                    minLinesInABlockmail++;
                                }
                            }
                        }
                        else mustPush = false;
                    }
                    else if (checkOnwrote(line))
                    {
                        result.Add(block);
                        block = "";
                        minLinesInABlockmail++;
                        // A quoted section is recognized when the block just closed is blank, or
                        // the line two above matches the pool, and the next line starts with '>'.
                        // conFlag then records the block that receives the text after the section.
                        bool blnCorrect = result[minLinesInABlockmail - 1].Trim() == "";
                        if (!blnCorrect)
                        {
                            if (i - 2 > -1)
                            {
                                blnCorrect = checkOutlookprefix(lines[i - 2], "start") || checkOutlookprefix(lines[i - 2], "middle");
                            }
                        }
                        var isCorrect = (i + 1 < lines.Length && lines[i + 1].StartsWith(">"));
                        // Quoted lines after this point are gathered into tmp_mailBody and split
                        // recursively with quoted set. Their blocks are appended after all
                        // top-level blocks.
                        if (blnCorrect && isCorrect)
                        {
                            conFlag = minLinesInABlockmail - 1;
                            checkAddzone = true;
                        }

                        if (i + 1 < lines.Length && (includeFrom(lines[i + 1], "start", poolFrom) || includeFrom(lines[i + 1], "middle", poolFrom)))
                        {
                            mustPush = true;
                        }
                    }
                    else if (checkGmailReply(line))
                    {
                        result.Add(block);
                        block = "";
                        minLinesInABlockmail++;
                    }
                    else if (checkOriginalForward(line))
                    {
                        result.Add(block);
                        block = "";
                        minLinesInABlockmail++;
                        if (i + 1 < lines.Length && (includeFrom(lines[i + 1], "start", poolFrom) || includeFrom(lines[i + 1], "middle", poolFrom)))
                        {
                            mustPush = true;
                        }
                    }
                }
                if (checkAddzone)
                {
                    // The section ends at the first line that starts with neither '>' nor On, and
                    // that line opens a fresh block.
                    if (!line.StartsWith(">") && !line.StartsWith("On"))
                    {

                        lastAddzone = splitBlockMail(tmp_mailBody, true);
                        block = lines[i] + "\r\n";
                        checkAddzone = false;
                    }
                    else
                        tmp_mailBody = tmp_mailBody + line + "\r\n";
                }
                else
                    block = block + lines[i] + "\r\n";
            }
            // A quoted section that runs to the end of the body has not been split yet.
            if (checkAddzone)
                lastAddzone = splitBlockMail(tmp_mailBody, true);
            // When there was a quoted section, the trailing block is appended to the block
            // recorded in conFlag instead of being added as a new one.
            if (conFlag != -1)
                result[conFlag] += block;
            else
                result.Add(block);
            block = "";
            IEnumerable<string> lastList = result.Concat(lastAddzone);
            result = lastList.ToList();

            return result;
        }


        /// <summary>
        /// Writes text to a file in the application-data subfolder, creating the folder if needed.
        /// File.CreateText overwrites an existing file and writes UTF-8. Any error is swallowed, so
        /// a failed write leaves no trace.
        /// </summary>
        public void WriteFileHTML(String fileName, String text)
        {
            try
            {
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + FileHTML_path);

                using (StreamWriter tmpStreamWriter = File.CreateText(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + FileHTML_path + @"\" + fileName))
                {
                    tmpStreamWriter.Write(text);
                    tmpStreamWriter.Close();
                }
            }
            catch (Exception)
            {/*Hide Error*/}
        }

        /// <summary>
        /// Applies a removal text to the plain body according to flag. 0 removes every occurrence,
        /// 1 keeps the first and removes the rest, 2 keeps the last and removes the rest, and 3
        /// removes the first and keeps the rest. A text made of paragraphs separated by three line
        /// breaks is also tried piece by piece: the whole text first, then the paragraphs from last
        /// to first.
        /// </summary>
        public string RemoveContentPlainText(string contentRemove, string plainTextContent, int flag)
        {
            string tmpProcess = plainTextContent; string[] tmpPlaintextContent;
            checkRemovePlainText = false;
            string[] sparatePlainText = contentRemove.Split(new string[] { "\r\n\r\n\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            List<string> plaintextList = sparatePlainText.ToList<string>();
            if(plaintextList.Count > 1)
            {
                plaintextList.Add(contentRemove);
                plaintextList.Reverse();
            }

            int count = plaintextList.Count;
            int tmpIndex = 1;
            string tmpStrRP = string.Empty;
            foreach (string plaintextContent in plaintextList)
            {
                tmpStrRP = plaintextContent;
                // The final item is the first paragraph. It gets its separator back so it is
                // matched together with the three breaks that followed it.
                if (tmpIndex == count && count>1)
                    tmpStrRP += "\r\n\r\n\r\n";
                switch (flag)
                {
                    case 0:
                        tmpProcess = tmpProcess.Replace(tmpStrRP, "");
                        checkRemovePlainText = true;
                        break;
                    // Flag 1 with S in "S body S more S": the pieces are "", " body ", " more "
                    // and "", rebuilt as "S body  more ".
                    case 1:
                        tmpPlaintextContent = tmpProcess.Split(new string[] { tmpStrRP }, StringSplitOptions.None);
                        if (tmpPlaintextContent.Length >= 2)
                        {
                            tmpProcess = tmpPlaintextContent[0] + tmpStrRP;
                            for (int index = 1; index < tmpPlaintextContent.Length; index++)
                            {
                                tmpProcess = tmpProcess + tmpPlaintextContent[index];
                            }
                        }
                        checkRemovePlainText = true;
                        break;
                    // Flag 2 on the same input joins all pieces except the last and puts S before
                    // it, giving " body  more S".
                    case 2:
                        tmpPlaintextContent = tmpProcess.Split(new string[] { tmpStrRP }, StringSplitOptions.None);
                        if (tmpPlaintextContent.Length >= 2)
                        {
                            tmpProcess = "";
                            for (int index = 0; index < tmpPlaintextContent.Length - 1; index++)
                            {
                                tmpProcess = tmpProcess + tmpPlaintextContent[index];
                            }
                            tmpProcess = tmpProcess + tmpStrRP + tmpPlaintextContent[tmpPlaintextContent.Length - 1];
                        }
                        checkRemovePlainText = true;
                        break;
                    // Flag 3 joins the first two pieces without S and restores S before each later
                    // piece, giving " body S more S".
                    case 3:
                        tmpPlaintextContent = tmpProcess.Split(new string[] { tmpStrRP }, StringSplitOptions.None);
                        if (tmpPlaintextContent.Length >= 2)
                        {
                            tmpProcess = tmpPlaintextContent[0] + tmpPlaintextContent[1];
                            for (int index = 2; index < tmpPlaintextContent.Length; index++)
                            {
                                tmpProcess = tmpProcess + tmpStrRP + tmpPlaintextContent[index];
                            }
                        }
                        checkRemovePlainText = true;
                        break;
                }
                tmpIndex++;
            }
            return tmpProcess;
        }

        /// <summary>
        /// Removes every &lt;hr&gt; element.
        /// </summary>
        public string RemoveTabHR(string htmlOr)
        {
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(htmlOr);
            if (doc.DocumentNode.SelectNodes("//hr") != null)
            {
                foreach (HtmlAgilityPack.HtmlNode inode in doc.DocumentNode.SelectNodes("//hr"))
                {
                    inode.Remove();
                }
            }
            return doc.DocumentNode.OuterHtml;
        }

        /// <summary>
        /// Plain string replacement that also applies inside text. Each background-color gets an
        /// earlier white !important declaration, which outranks the original. Each bgcolor gets a
        /// white bgcolor in front of it, and HTML parsers keep the first of duplicate attributes.
        /// </summary>
        public string setbackground(string htmlOr)
        {
            htmlOr = htmlOr.Replace("background-color", "background-color:#FFF!important; background-color");
            htmlOr = htmlOr.Replace("bgcolor", "bgcolor=\"#FFF\"   bgcolor");
            return htmlOr;
        }

        /// <summary>
        /// Gives the body a white bgcolor and a 10px !important margin, then removes blank trailing
        /// content and any &lt;title&gt;.
        /// </summary>
        public string TrimBlankEndHTML(string htmlContent)
        {
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(htmlContent);
            foreach (HtmlAgilityPack.HtmlNode node in doc.DocumentNode.SelectNodes("//body"))
            {
                if (node.Attributes["bgcolor"] != null)
                {
                    node.Attributes["bgcolor"].Value = "#ffffff";
                }
                else
                {
                    node.Attributes.Add("bgcolor", "#ffffff");
                }

                if (node.Attributes["style"] != null)
                {
                    node.Attributes["style"].Value += "; margin: 10px !important";
                }
                else
                {
                    node.Attributes.Add("style", "margin: 10px !important");
                }
            }

            // Walking text and <br> nodes from the end, each blank one is removed together with
            // the largest ancestor that holds nothing else, until the first node with visible
            // text. A <br> has no text, so trailing breaks count as blank. After decoding, a
            // non-breaking space is removed by Trim.
            HtmlAgilityPack.HtmlNodeCollection listnode = doc.DocumentNode.SelectNodes("//text() |//br");
            for (int i = listnode.Count - 1; i > -1; i--)
            {
                HtmlAgilityPack.HtmlNode trailing = listnode[i];
                string tmp = trailing.InnerText;
                tmp = HttpUtility.HtmlDecode(tmp);
                tmp = tmp.Replace("\r\n", "");
                tmp = tmp.Trim().Replace(" ", "");
                if (tmp.Length == 0)
                {
                    while (trailing.ParentNode != null && trailing.ParentNode.InnerText.Trim() == trailing.InnerText.Trim())
                        trailing = trailing.ParentNode;
                    trailing.Remove();
                }
                else
                {
                    break;
                }
            }
            listnode = doc.DocumentNode.SelectNodes("//title");
            if (listnode != null)
            {
                foreach (HtmlAgilityPack.HtmlNode node in listnode)
                {
                    node.Remove();
                }
            }
            return doc.DocumentNode.OuterHtml;


        }

        /// <summary>
        /// Lists each visible text node with the font size from its parent's inline style. The HTML
        /// is decoded before parsing, so encoded markup in the text is parsed as tags. Nodes whose
        /// whole text is an HTML comment are skipped. The size keeps only the number, dropping the
        /// last two characters as the unit, so "font-size: 12px" gives "12". A size that fails to
        /// parse ends the scan of that style.
        /// </summary>
        public List<DetailText> GetDetailText(string contentHTML)
        {
            contentHTML = HttpUtility.HtmlDecode(contentHTML);
            List<DetailText> lstDetailText = new List<DetailText>();

            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(contentHTML);

            foreach (HtmlAgilityPack.HtmlNode node in doc.DocumentNode.SelectNodes("//text()"))
            {
                if (!node.InnerText.Trim().Equals(""))
                {
                    if (!node.InnerText.Replace("\r\n", "").Trim().StartsWith("<!--") || !node.InnerText.Replace("\r\n", "").Trim().EndsWith("-->"))
                    {
                        HtmlAgilityPack.HtmlNode tnode = node.ParentNode;
                        DetailText detailText = new DetailText();
                        detailText.text = node.InnerText;

                        if (tnode.HasAttributes)
                        {
                            if (tnode.Attributes["style"] != null)
                            {
                                string tmp = tnode.Attributes["style"].Value;
                                List<string> lstTmp = new List<string>(tmp.Split(';'));

                                for (int i = 0; i < lstTmp.Count; i++)
                                {
                                    if (lstTmp[i].Trim().IndexOf("font-size:") >= 0)
                                    {
                                        try
                                        {
                                            string fontsize = lstTmp[i].Trim().Substring("font-size:".Length);
                                            fontsize = fontsize.Trim().Remove(fontsize.Trim().Length - 2);
                                            string unitSize = lstTmp[i].Trim().Remove(0, ("font-size:" + fontsize).Length);

                                            double dbSize = Double.Parse(fontsize);
                                            detailText.fontSize = dbSize.ToString();
                                        }
                                        catch (Exception)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        lstDetailText.Add(detailText);
                    }
                }
            }
            return lstDetailText;
        }

        /// <summary>
        /// Turns every empty paragraph (blank or only "&gt;") whose children are all span, o:p or
        /// &lt;br&gt; into a bare marked &lt;p&gt;, then into &lt;br&gt; by text replacement. It
        /// then counts the paragraphs that remain. Any exception, such as one from a document
        /// without &lt;p&gt;, returns 0.
        /// </summary>
        public int CountBRHTML(string contentHTML)
        {

            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(contentHTML);
            HtmlAgilityPack.HtmlNode nodeB;
            try
            {
                nodeB = HtmlAgilityPack.HtmlNode.CreateNode("<br>");
                foreach (HtmlAgilityPack.HtmlNode paragraph in doc.DocumentNode.SelectNodes("//p"))
                {
                    if (paragraph.InnerText.Trim().Equals("") || paragraph.InnerText.Trim().Equals(">"))
                    {
                        int check = 0;
                        if (paragraph.HasChildNodes)
                        {
                            foreach (HtmlAgilityPack.HtmlNode child in paragraph.ChildNodes)
                            {
                                if (child.Name.Trim() != "span" && child.Name.Trim() != "o:p" && child.Name.Trim() != "br")
                                {
                                    check = 1;
                                    break;
                                }
                            }
                        }
                        if (check == 0)
                        {
                            if (paragraph.HasAttributes)
                            {
                                paragraph.Attributes.RemoveAll();
                            }
                            paragraph.Attributes.Add("id", "tabBR");
                            paragraph.RemoveAllChildren();
                        }
                    }
                }

                contentHTML = doc.DocumentNode.OuterHtml;
                contentHTML = contentHTML.Replace("<p id=\"tabBR\">", "<br>");

                doc.LoadHtml(contentHTML);
                int count = 0;
                count = doc.DocumentNode.SelectNodes("//p").Count;
                return count;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// A single-pass variant of duplicate-image removal. Images are removed where they are met,
        /// with i stepped back because the list is selected again. The first image of a repeated
        /// src or of a repeated alt-width-height key is kept. Every image must carry alt, width and
        /// height; a missing one throws, and the catch returns the document as edited so far.
        /// </summary>
        public String New_DeleteDuplicateImages(string htmlContent)
        {
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            try
            {
                doc.LoadHtml(htmlContent);
                var sources = new List<string>();
                var related = new List<string>();
                var listAlt = new List<string>();
                if (doc.DocumentNode.SelectNodes("//img") == null)
                    return doc.DocumentNode.OuterHtml;
                for (int i = 0; i < doc.DocumentNode.SelectNodes("//img").Count; i++)
                {
                    HtmlAgilityPack.HtmlNode node = doc.DocumentNode.SelectNodes("//img")[i];
                    string alt = node.Attributes["alt"].Value + node.Attributes["width"].Value + node.Attributes["height"].Value;
                    if (related.Contains(node.Attributes["src"].Value))
                    {
                        node.Remove();
                        i--;
                    }
                    else if (sources.Contains(node.Attributes["src"].Value))
                    {
                        related.Add(node.Attributes["src"].Value);
                        sources.Remove(node.Attributes["src"].Value);
                        listAlt.Remove(alt);
                        node.Remove();
                        i--;
                    }
                    else
                    {
                        if (listAlt.Contains(alt))
                        {
                            related.Add(sources[listAlt.IndexOf(alt)]);
                            node.Remove();
                            i--;
                        }
                        else
                        {
                            sources.Add(node.Attributes["src"].Value);
                            listAlt.Add(alt);
                        }
                    }
                }
            }
            catch (Exception)
            {/*Hide Error*/}
            return doc.DocumentNode.OuterHtml;
        }
      
        /// <summary>
        /// Hides images that follow a given text. The text, stripped of whitespace, is matched
        /// against consecutive non-blank text nodes, each of which must be the next part of it, and
        /// a mismatch starts over. Once all of it is consumed, every following &lt;img&gt; gets
        /// display: none until a text node starting a From line resets the match. For example,
        /// "Best regards X" split into "Best regards" and "X" is consumed as "BestregardsX".
        /// </summary>
        public string RemoveLogo(string htmlOr, string startContent)
        {      
            string StartContent = Regex.Replace(startContent, @"\s", "");
            if(startContent.Equals("")) return htmlOr;
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(htmlOr);
            var nodes = doc.DocumentNode.SelectNodes("//text() | //img");
            foreach (HtmlAgilityPack.HtmlNode node in nodes)
            {
                if (node.Name.Equals("#text"))
                {
                    string text = Regex.Replace(node.InnerText, @"\s", "");
                    if (!text.Equals(""))
                    {
                        if (StartContent.Equals(""))
                        {
                            if (includeFrom(text, "start", poolFrom) || text.StartsWith("--- On") || text.StartsWith("-----Original Message-----"))
                                StartContent = Regex.Replace(startContent, @"\s", "");
                        }
                        else if (StartContent.IndexOf(text) == 0)
                            StartContent = StartContent.Remove(0, text.Length);
                        else
                        {
                            StartContent = Regex.Replace(startContent, @"\s", "");
                        }
                    }

                }
                else if (node.Name.Equals("img"))
                {
                    if (StartContent.Equals(""))
                    {
                        node.SetAttributeValue("style", "display: none");
                    }
                }
            }
            return doc.DocumentNode.OuterHtml;
        }

        /// <summary>
        /// Removes images inside position ranges. The starts are sorted. Each end is the stream
        /// position of the first later text node that starts a From line or a separator, or of the
        /// last text node, and ends are assigned in the order of the starts. Example: starts 100
        /// and 900, a From node at 500 and a last node at 1200 give [100,500) and [900,1200).
        /// Images at 150 and 1000 go, and one at 600 stays.
        /// </summary>
        public string RemoveLogo(string htmlOr, int[] startStreamPosition)
        {
            int check;
            if (startStreamPosition.Length == 0) return htmlOr;
            startStreamPosition = startStreamPosition.OrderBy(x => x).ToArray();
            int[] logoEndContent = new int[startStreamPosition.Length];
            check = 0;
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(htmlOr);
            HtmlAgilityPack.HtmlNodeCollection htmlNodes = doc.DocumentNode.SelectNodes("//text()");
            if (htmlNodes != null)
            {
                for (int i = 0; i < htmlNodes.Count; i++)
                {
                    // The loop stops once every start has its end.
                    if (check == startStreamPosition.Length)
                    {
                        break;
                    }
                    HtmlAgilityPack.HtmlNode node = htmlNodes[i];
                    string text = node.InnerText.Trim();

                    if (includeFrom(text, "start", poolFrom) || text.StartsWith("--- On") || text.StartsWith("-----Original Message-----") || i == htmlNodes.Count - 1)
                    {
                        if (node.StreamPosition > startStreamPosition[check])
                        {
                            logoEndContent[check] = node.StreamPosition;
                            check++;
                        }
                    }
                }
            }
            // A start with no end found keeps an end of 0 and matches no image. HTML without
            // images makes SelectNodes return null and the foreach throw, and the catch then
            // returns the document with nothing removed.
            check = 0;

            try
            {
                foreach (HtmlAgilityPack.HtmlNode img in doc.DocumentNode.SelectNodes("//img"))
                {
                    // Each image is tested against every range.
                    for (check = 0; check < startStreamPosition.Length; check++)
                    {
                        if (img.StreamPosition >= startStreamPosition[check] && img.StreamPosition < logoEndContent[check])
                        {
                            img.Remove();
                        }
                    }
                }

            }
            catch (Exception)
            {/*hide error*/}
            return doc.DocumentNode.OuterHtml;
        }

        /// <summary>
        /// Removes small logo images just above each quoted header. For every end node (a From
        /// line, a separator or the last text node), a window of preceding non-blank text is
        /// gathered backwards and its start position recorded. An image between a window's start
        /// and end is removed when the window text passes the top or middle signature test. With
        /// imageDict set, the image must also have a recorded width or height under 250; with
        /// imageDict null, every such image goes.
        /// </summary>
        public string RemoveLogo(string htmlOr)
        {

            List<int> listlogoEnd = new List<int>();
            List<string> listlogoContent = new List<string>();
            List<int> listStartContent = new List<int>();
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(htmlOr);
            if (doc.DocumentNode.SelectNodes("//img") == null) return htmlOr;
            HtmlAgilityPack.HtmlNodeCollection htmlNodes = doc.DocumentNode.SelectNodes("//text()");

            for (int i = 0; i < htmlNodes.Count; i++)
            {
                HtmlAgilityPack.HtmlNode node = htmlNodes[i];
                string text = node.InnerText.Trim();
                if (includeFrom(text, "start", poolFrom) || text.StartsWith("--- On") || text.StartsWith("-----Original Message-----") || i == htmlNodes.Count - 1)
                {
                    listlogoEnd.Add(node.StreamPosition);
                    listlogoContent.Add("");
                    listStartContent.Add(0);
                    int lookBack;
                    // The look-back is 15 text nodes when image sizes are known and 5 when they
                    // are not.
                    if (imageDict != null)
                    {
                        lookBack = 15;
                    }
                    else
                    {
                        lookBack = 5;
                    }
                    // Raising lookBack inside the loop moves the loop's lower bound. Blank nodes,
                    // and nodes read while the gathered text is under 500 characters, therefore do
                    // not use up the window, as long as i - lookBack stays positive. Text is
                    // gathered backwards from the end node, so the window string is in reverse
                    // node order.
                    for (int j = i; j > i - lookBack; j--)
                    {
                        if (j < 0)
                        {
                            break;
                        }
                        if (htmlNodes[j].InnerText.Trim().Equals(""))
                        {
                            if (i - lookBack > 0) lookBack++;
                            continue;
                        }

                        if (listlogoContent[listlogoContent.Count - 1].Length < 500)
                        {
                            if (i - lookBack > 0) lookBack++;
                        }
                        listlogoContent[listlogoContent.Count - 1] += htmlNodes[j].InnerText + " ";
                        listStartContent[listStartContent.Count - 1] = htmlNodes[j].StreamPosition;
                    }
                }
            }

            foreach (HtmlAgilityPack.HtmlNode img in doc.DocumentNode.SelectNodes("//img"))
            {
                for (int i = 0; i < listStartContent.Count; i++)
                {
                    if (img.StreamPosition > listStartContent[i] && img.StreamPosition < listlogoEnd[i])
                    {
                        if (isSignQuanoto_Top(listlogoContent[i]) || isSignQuanoto_Middle(listlogoContent[i]))
                        {
                            if (imageDict != null)
                            {
                                try
                                {
                                    // imageDict holds "width;height" by src. "120;60" or "300;100"
                                    // means removal, and "300;300" keeps the image. An unknown src
                                    // or a bad value throws, and the image stays.
                                    string[] wh = imageDict[img.Attributes["src"].Value].Split(';');
                                    int width = int.Parse(wh[0]);
                                    int height = int.Parse(wh[1]);
                                    if (width < 250 || height < 250)
                                    {
                                        img.Remove();
                                    }
                                }
                                catch (Exception)
                                {/* Hide Error */
                                }
                            }
                            else
                            {
                                img.Remove();
                            }
                        }
                    }
                }
            }
            return doc.DocumentNode.OuterHtml;
        }

        /// <summary>
        /// Scores a line as disclaimer text. Each bag word found adds its length once, and the line
        /// qualifies when the total reaches a tenth of its length, rounded half to even. A
        /// 200-character line needs 20, for example confidenti (10), recipient (9) and email (5)
        /// give 24. Matching is case-sensitive, so only lowercase text hits, and an empty line
        /// qualifies with a threshold of 0.
        /// </summary>
        private bool isDisclaimer(string line)
        {
            string[] disclaimer_word_bag = { "email", "mail", "message", "courriel", "electronique", "électronique", "attach", "pièces jointes", "pieces jointes",
                        "communication", "document", "information", "integrit", "intégrité", "transmitted", "transmis", "émetteur",
                        "confidenti", "intended", "solely", "exclusive", "privilege", "privilège", "recipient",
                        "adresse", "address", "destinataire", "individual", "sender", "expediteur", "expéditeur",
                        "notif", "avetir", "reliance", "content", "contenu",
                        "authori", "autorise", "responsib", "responsab", "strictly", "prohibited", "interdite",
                        "virus", "liable", "liability", "copy", "copie", "utiliser", "falsifi", "disseminat", "distribut", "disclos", "dilvug", "publication", "diffusion",
                        "altered", "alteration", "entreprise", "service", "assur", "protect", "client",
                     };
            int lengthOfMatch = 0, tenPercent = (int)Math.Round((double)line.Length / 10);
            bool isConfirmDisclaimer = false;
            for (int i = 0; i < disclaimer_word_bag.Length; i++)
            {
                if (line.IndexOf(disclaimer_word_bag[i]) != -1)
                    lengthOfMatch += disclaimer_word_bag[i].Length;
                if (lengthOfMatch >= tenPercent) break;
            }
            if (lengthOfMatch >= tenPercent)
                isConfirmDisclaimer = true;


            return isConfirmDisclaimer;
        }

        /// <summary>
        /// Unwraps links by replacing each anchor's markup with its inner HTML in the serialized
        /// document. StringBuilder.Replace changes every identical copy at once.
        /// </summary>
        public string RemoveTagA(string htmlOr)
        {
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(htmlOr);
            StringBuilder strBuilder = new StringBuilder(doc.DocumentNode.OuterHtml);
            if (doc.DocumentNode.SelectNodes("//a") != null)
            {
                foreach (HtmlAgilityPack.HtmlNode link in doc.DocumentNode.SelectNodes("//a"))
                {
                    strBuilder.Replace(link.OuterHtml, link.InnerHtml);
                }
            }
            return strBuilder.ToString();
        }
        /// <summary>
        /// Blanks each image's alt text. An image without alt throws inside the per-image try and
        /// is skipped.
        /// </summary>
        public string RemoveALTImage(string htmlOr)
        {
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(htmlOr);
            if (doc.DocumentNode.SelectNodes("//img") != null)
            {
                foreach (HtmlAgilityPack.HtmlNode img in doc.DocumentNode.SelectNodes("//img"))
                {
                    try
                    {
                        img.Attributes["alt"].Value = "";
                    }
                    catch (Exception)
                    {/*Hide Error*/}
                }
            }
            return doc.DocumentNode.OuterHtml;
        }


        /// <summary>
        /// Prunes what RemoveContentHTML marked. For every &lt;p&gt; or text node whose text is
        /// only the marker, the code climbs while the parent, decoded and stripped of markers, is
        /// empty, so the largest marker-only element is chosen. Its marker-only neighbours on both
        /// sides are removed, then the element itself. A last pass removes text nodes left blank or
        /// holding only markers. Any exception leaves the document as edited so far.
        /// </summary>
        public string removeContentTerm(string html)
        {
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            string prevEmptyNode = "NOT_EMPTY";
            doc.LoadHtml(html);
            doc.LoadHtml(doc.DocumentNode.OuterHtml);

            try
            {
                foreach (HtmlAgilityPack.HtmlNode node in doc.DocumentNode.SelectNodes("//p | //text()"))
                {
                    HtmlAgilityPack.HtmlNode iTmpNode = node;
                    string cleanText = iTmpNode.InnerText.Trim();
                    if (cleanText.IndexOf("#REMOVEDNODECONTENT#") >= 0 && cleanText.Replace("#REMOVEDNODECONTENT#", "").Trim().Equals(""))
                    {
                        if (iTmpNode.ParentNode != null)
                        {
                            prevEmptyNode = iTmpNode.ParentNode.InnerText.Trim();
                            prevEmptyNode = HttpUtility.HtmlDecode(prevEmptyNode).Replace("#REMOVEDNODECONTENT#", "").Trim();
                        }
                        // prevEmptyNode holds the decoded parent text without markers. When no
                        // parent is left, it is set to NOT_EMPTY to end the climb.
                        while (iTmpNode.ParentNode != null && prevEmptyNode.Equals(""))
                        {
                            iTmpNode = iTmpNode.ParentNode;
                            if (iTmpNode.ParentNode != null)
                            {
                                prevEmptyNode = iTmpNode.ParentNode.InnerText.Trim();
                                prevEmptyNode = HttpUtility.HtmlDecode(prevEmptyNode).Replace("#REMOVEDNODECONTENT#", "").Trim();
                            }
                            else
                            {
                                prevEmptyNode = "NOT_EMPTY";
                            }
                        }

                        while (iTmpNode.NextSibling != null)
                        {
                            if (HttpUtility.HtmlDecode(iTmpNode.NextSibling.InnerText).IndexOf("#REMOVEDNODECONTENT#") >= 0)
                            {
                                if (HttpUtility.HtmlDecode(iTmpNode.NextSibling.InnerText).Replace("#REMOVEDNODECONTENT#", "").Trim().Equals(""))
                                {
                                    iTmpNode.NextSibling.Remove();
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }

                        while (iTmpNode.PreviousSibling != null)
                        {
                            if (HttpUtility.HtmlDecode(iTmpNode.PreviousSibling.InnerText).IndexOf("#REMOVEDNODECONTENT#") >= 0)
                            {
                                if (HttpUtility.HtmlDecode(iTmpNode.PreviousSibling.InnerText).Replace("#REMOVEDNODECONTENT#", "").Trim().Equals(""))
                                {
                                    iTmpNode.PreviousSibling.Remove();
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }

                        iTmpNode.Remove();
                    }
                }

                foreach (HtmlAgilityPack.HtmlNode node in doc.DocumentNode.SelectNodes("//text()"))
                {
                    string cleanText = node.InnerText.Trim().Replace("#REMOVEDNODECONTENT#", "");
                    if (cleanText.Equals(""))
                    {
                        node.Remove();
                    }
                }

            }
            catch (Exception)
            {/*Hide error*/
            }
            return doc.DocumentNode.OuterHtml;
        }

        /// <summary>
        /// Adds a title. When an exact lowercase &lt;html&gt; exists without a &lt;head&gt;, a head
        /// with the encoded title is inserted right after it. When a &lt;head&gt; already exists,
        /// nothing changes. With no &lt;html&gt;, the content is wrapped in html, head and body.
        /// Tags in other letter cases or with attributes are not recognized.
        /// </summary>
        public string addTitlePrint(string html, string title)
        {
            title = HttpUtility.HtmlEncode(title);
            if (html.IndexOf("<html>") >= 0)
            {
                if (html.IndexOf("<head>") >= 0)
                {
                    //ignore
                }
                else
                {
                    html = html.Insert(html.IndexOf("<html>") + "<html>".Length, "<head><Title>" + title + "</Title></head>");
                }
            }
            else
            {
                html = "<html><head><Title>" + title + "</Title></head><body>" + html + "</body></html>";
            }

            return html;
        }

        /// <summary>
        /// Clamps inline font sizes. For each element with a style attribute, the first font-size
        /// declaration is parsed after dropping its last two characters as the unit. A size from
        /// minSize up to just below maxSize becomes minSize, a size at or above maxSize becomes
        /// maxSize, and a smaller size stays. With 10 and 12, "font-size: 14px; color: red" becomes
        /// "font-size:12px; color: red;", and 11px becomes 10px.
        /// </summary>
        public string SetFontSize(string htmlContent, int minSize, int maxSize)
        {
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(htmlContent);
            // //@style selects the elements that carry a style attribute, so each item is an
            // element node.
            HtmlAgilityPack.HtmlNodeCollection htmlNodes = doc.DocumentNode.SelectNodes("//@style");
            if (htmlNodes != null)
            {
                for (int i = 0; i < doc.DocumentNode.SelectNodes("//@style").Count; i++)
                {
                    HtmlAgilityPack.HtmlNode item = doc.DocumentNode.SelectNodes("//@style")[i];
                    string tmpStr = item.Attributes["style"].Value;
                    List<string> lstTmp = new List<string>(tmpStr.Split(';'));

                    for (int j = 0; j < lstTmp.Count; j++)
                    {
                        if (lstTmp[j].Trim().IndexOf("font-size:") >= 0)
                        {
                            try
                            {
                                string fontsize = lstTmp[j].Trim().Substring("font-size:".Length);
                                fontsize = fontsize.Trim().Remove(fontsize.Trim().Length - 2);
                                // The unit is what remains after removing "font-size:" and the
                                // number from the declaration stripped of spaces, so "font-size:
                                // 14px" yields "px".
                                string unitSize = lstTmp[j].Replace(" ", "").Replace("\r\n", "").Trim().Remove(0, ("font-size:" + fontsize).Length);
                                double dbSize = Double.Parse(fontsize);
                                if (dbSize >= minSize && dbSize < maxSize)
                                    dbSize = minSize;
                                else if (dbSize >= maxSize)
                                    dbSize = maxSize;
                                lstTmp[j] = "font-size:" + dbSize.ToString() + unitSize;

                            }
                            catch (Exception)
                            {/*nothing*/}
                            break;
                        }
                    }

                    string newStyle = "";
                    foreach (string key in lstTmp)
                    {
                        newStyle += key + ";";
                    }

                    doc.DocumentNode.SelectNodes("//@style")[i].Attributes["style"].Value = newStyle;
                }
            }
            return doc.DocumentNode.InnerHtml;
        }


        /// <summary>
        /// Compacts vertical space in the htmlOr field rather than in an argument. The body gets
        /// full-width wrapping, WordSection1 divs get 98% width, and each paragraph that is empty
        /// or only "&gt;" and holds no image becomes &lt;br&gt;. htmlOr is set to that stage. The
        /// returned HTML is thinned further by percent: "50" removes about half of each run of
        /// breaks, "100" all but one. Tables also lose align.
        /// </summary>
        public string RemoveBlankInHTML(string percent)
        {

            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(htmlOr);

            int removedPrevious = 0;
            try
            {
                try
                {
                    foreach (HtmlAgilityPack.HtmlNode node in doc.DocumentNode.SelectNodes("//body"))
                    {
                        node.Attributes.Add("style", "width: 100%; display:block; word-wrap: break-word;");
                    }
                }
                catch (Exception)
                {/*Nothing*/}

                try
                {
                    foreach (HtmlAgilityPack.HtmlNode node in doc.DocumentNode.SelectNodes("//div[@class='WordSection1']"))
                    {
                        node.Attributes.Add("style", "width:98%;");
                    }
                }
                catch (Exception)
                {/*Nothing*/}

                foreach (HtmlAgilityPack.HtmlNode inode in doc.DocumentNode.SelectNodes("//p"))
                {
                    string FragText = HttpUtility.HtmlDecode(inode.InnerText);

                    if (FragText.Trim().Equals("") || FragText.Trim().Equals(">"))
                    {
                        int check = 0;
                        if (inode.HasChildNodes)
                        {
                            check = checkElementHasIMG(inode);
                        }
                        if (check == 0)
                        {
                            if (inode.HasAttributes)
                            {
                                inode.Attributes.RemoveAll();
                            }
                            inode.Attributes.Add("id", "tabBR");
                            inode.RemoveAllChildren();
                        }
                    }
                }

                htmlOr = doc.DocumentNode.OuterHtml;
                htmlOr = htmlOr.Replace("<p id=\"tabBR\">", "<br>");

                doc.LoadHtml(htmlOr);
                removedPrevious = 0;
                if (percent.Equals("50"))
                {
                    // In "50" mode, blank siblings after a break are skipped to find what follows
                    // it. With four breaks in a row, the first and third are removed and the
                    // second and fourth stay.
                    foreach (HtmlAgilityPack.HtmlNode node in doc.DocumentNode.SelectNodes("//br"))
                    {
                        HtmlAgilityPack.HtmlNode tmp = node;
                        try
                        {
                            while (HttpUtility.HtmlDecode(tmp.NextSibling.OuterHtml).Trim().Equals(""))
                            {
                                tmp = tmp.NextSibling;
                            }
                        }
                        catch (Exception)
                        {/*Nothing*/}

                        if (tmp.NextSibling != null)
                        {
                            // removedPrevious alternates so that, of two adjacent <br>, only the
                            // first is removed.
                            if (tmp.NextSibling.Name == node.Name && removedPrevious == 0)
                            {
                                node.Remove();
                                removedPrevious = 1;
                            }
                            else
                            {
                                removedPrevious = 0;
                            }
                        }
                    }
                }
                else if (percent.Equals("100"))
                {
                    // In "100" mode, every break or blank sibling after a break is removed,
                    // leaving one break per run. A break with no next sibling makes the loop
                    // throw, and the catch absorbs it.
                    foreach (HtmlAgilityPack.HtmlNode node in doc.DocumentNode.SelectNodes("//br")) // Trim all blank
                    {
                        try
                        {
                            while (node.NextSibling.Name.Equals("br") || node.NextSibling.OuterHtml.Trim().Equals(""))
                            {
                                node.NextSibling.Remove();
                            }
                        }
                        catch (Exception)
                        {/*Nothing*/}
                    }
                }

                foreach (HtmlAgilityPack.HtmlNode node in doc.DocumentNode.SelectNodes("//table"))
                {
                    if (node.Attributes.Contains("align"))
                        node.Attributes.Remove("align");
                }

            }
            catch (Exception)
            {/*Nothing*/}
            return doc.DocumentNode.OuterHtml;
        }
        //--------Delete contents [BEGIN]----------
        public void AddRemoveContentHTML(string contentRemove, int flag)
        {
            // Records a text to be removed later, together with its flag. It is normalized much
            // like RemoveContentHTML does it: decoded, with line breaks, the literal &nbsp and
            // spaces removed, and a trailing underscore rule trimmed. A text already present keeps
            // its first flag.
            if (listRemoveContent == null)
            {
                listRemoveContent = new Dictionary<string, int>();
            }
            contentRemove = HttpUtility.HtmlDecode(contentRemove).Replace("\r\n", "");
            contentRemove = contentRemove.Trim().Replace("&nbsp", "").Replace(" ", "");
            contentRemove = TrimHR(contentRemove);
            if (!listRemoveContent.ContainsKey(contentRemove))
            {     
                listRemoveContent.Add(contentRemove, flag);
            }
        }

        /// <summary>
        /// Marks the text nodes that make up a given text. The text, with all whitespace removed,
        /// is matched by ordinal comparison against consecutive non-blank text nodes stripped the
        /// same way, each being the next part of what remains. A completed match records its first
        /// and last node index. Nodes in these windows, blank ones included, then get the marker as
        /// InnerHtml for removeContentTerm. o:p tags are dropped first, and a null input returns
        /// null.
        /// </summary>
        public string RemoveContentHTML(string contentRemove, string HTMLContent, int flag)
        {
            if (HTMLContent == null) return null;
            StringBuilder tmpSb = new StringBuilder(HTMLContent);
            tmpSb.Replace("<o:p>", "").Replace("</o:p>", "");
            checkRemoveHTML = false;
            // For example, "Best regards," then a line break, then "Sales desk" becomes
            // "Bestregards,Salesdesk". The nodes "Best regards," and "Sales desk" match it in two
            // steps and form one window.
            StringBuilder tmpSb1 = new StringBuilder(Regex.Replace(HttpUtility.HtmlDecode(contentRemove), @"\s", ""));
            tmpSb1.Replace("\r\n", "").Replace("&nbsp", "");
            contentRemove = TrimHR(tmpSb1.ToString());
            string RemoveContent = contentRemove;

            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(tmpSb.ToString());
            HtmlAgilityPack.HtmlNodeCollection all = doc.DocumentNode.SelectNodes("//text()");

            bool find = false;
            List<string> removeList = new List<string>();
            List<int> startNodeList = new List<int>();
            List<int> endNodeList = new List<int>();

            for (int i = 0; i < all.Count; i++)
            {
                HtmlAgilityPack.HtmlNode childnode1 = all[i];
                string tmpStr = childnode1.InnerText;
                tmpStr = tmpStr.Replace("&nbsp;", "");
                tmpStr = HttpUtility.HtmlDecode(tmpStr);
                tmpStr = tmpStr.Replace("\r\n", "");
                tmpStr = Regex.Replace(tmpStr, @"\s", "").Trim();
                if (tmpStr != "")
                {
                    if (RemoveContent.StartsWith(tmpStr, StringComparison.Ordinal))
                    {
                        RemoveContent = RemoveContent.Remove(0, tmpStr.Length);
                        if (!find)
                        {
                            find = true;
                            startNodeList.Add(i);
                            listStartStreamLogo.Add(childnode1.StreamPosition);
                        }
                        if (RemoveContent.Length == 0)
                        {
                            endNodeList.Add(i);
                            find = false;
                            RemoveContent = contentRemove;
                            if (flag == 3)    // remove banner
                                break;
                        }
                    }
                    else
                    {
                        // A node that breaks a match in progress drops the partial start and is
                        // tried again as a possible new start.
                        if (RemoveContent.Length < contentRemove.Length)
                        {

                            startNodeList.RemoveAt(startNodeList.Count - 1);
                            listStartStreamLogo.RemoveAt(listStartStreamLogo.Count - 1);
                            find = false;
                            RemoveContent = contentRemove;
                            if (i > 0) i--;
                        }
                    }
                }
            }

            int offset = 0;
            if (endNodeList.Count > 0)
            {
                doc.LoadHtml(doc.DocumentNode.OuterHtml);
                // Flag 1 drops the first complete match, which keeps the first occurrence. Flag 3
                // never has more than one match, because the scan stopped after it.
                if (flag == 1)
                {
                    endNodeList.RemoveAt(0);
                    startNodeList.RemoveAt(0);
                }
                else if (flag == 2)
                {
                    endNodeList.RemoveAt(endNodeList.Count - 1);
                }

                int find_position = 0;

                // The second walk counts every text node, as the first did, so the recorded
                // indexes address the same nodes. A window that has been passed is discarded and
                // the next one is checked.
                foreach (HtmlAgilityPack.HtmlNode childnode1 in doc.DocumentNode.SelectNodes("//text()"))
                {
                    HtmlAgilityPack.HtmlNode node = childnode1;
                    if (endNodeList.Count > 0)
                    {
                        // The index window [start, end] of the current match is compared against
                        // the running text-node counter. offset is always 0 here, so the window is
                        // used as recorded.
                        if (find_position >= startNodeList[0] - offset && find_position <= endNodeList[0] - offset)
                        {
                            node.InnerHtml = "#REMOVEDNODECONTENT#";
                            checkRemoveHTML = true;
                        }
                        else if ((find_position > endNodeList[0] - offset) && (endNodeList.Count > 0))
                        {
                            endNodeList.RemoveAt(0);
                            startNodeList.RemoveAt(0);
                        }
                        find_position++;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return doc.DocumentNode.OuterHtml;
        }
        //--------Delete contents [END]----------

        public void QuanotoAlgorithm_Delete()
        {
            // Runs signature and disclaimer deletion over the whole message. It decides
            // isPlainText from htmlOr, clears the disclaimer and signature logs, splits bodyOr
            // into blocks once, and processes each block, with trailing whitespace trimmed, under
            // a numbered title. The raw blocks, with line breaks written as escaped text, and the
            // three logs are then written to four .doc files named with the current time to the
            // ten-millionth of a second.
            isPlainText = checkPlainText(htmlOr);

            Thuansignature = "";
            Thuandisclaimer = "";
            List<string> blocks = splitBlockMail(bodyOr, false);
            string forWrite = "";
            for (int q = 0; q < blocks.Count; q++)
            {
                QuanotoDisSign_RemoveEachBlock(blocks[q].TrimEnd(), "##########################" + "\r\n" + "Block Mail thu " + (q + 1) + "\r\n");

                forWrite = forWrite + "\r\n" + "##########################" + "\r\n" + "Block Mail thu " + (q + 1) + "\r\n" + blocks[q].Replace("\r\n", "\\r\\n");
            }

            WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_BlockMailOriginal_1.doc", forWrite);
            WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_SIGNATURE_QUANOTO.doc", Thuansignature);
            WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_DISCLAIMER_QUANOTO.doc", Thuandisclaimer);
            WriteFileHTML(DateTime.Now.ToString("dd_MM_yyyy_H.mm.ss.fffffff") + "_DISCLAIMER_SIGNATURE_QUANOTO.doc", QuanotoDisclaimerSignature);
        }

        /// <summary>
        /// Handles one block, starting from the bottom. Trailing lines that pass the
        /// disclaimer-pool test are removed from the message by that test and logged, skipping
        /// blank lines, until the first other line; the block's first line is never examined. From
        /// there, lines are collected upwards while the collected text, in reading order, still
        /// occurs at least twice in the body, meaning it repeats elsewhere.
        /// </summary>
        private void QuanotoDisSign_RemoveEachBlock(string blockmail, string title)
        {
            string[] inputLines = blockmail.Split(new string[] { "\r\n" }, StringSplitOptions.None);


            int position = 0;
            bool isStop = true;
            string tmpS;
            ///REMOVE DISCLAIMER 
            for (int k = inputLines.Length - 1; k > 0; k--)
            {
                position = k;
                tmpS = inputLines[k];
                if (tmpS.Length > 0)
                {
                    if (isDisQuanoto_Delete(tmpS))
                        Thuandisclaimer = Thuandisclaimer + title + tmpS + "\r\n";
                    else
                        break;
                }
            }

            List<string> savingList = new List<string>();
            string subString = "";
            string firstLineOfSignature = "";

            for (int t = position; t > 0; t--)
            {
                tmpS = inputLines[t];
                savingList.Add(tmpS);

                if (tmpS.Length > 0)
                {
                    savingList.Reverse();
                    subString = "";
                    for (int m = 0; m < savingList.Count; m++)
                    {
                        if (savingList[m].Equals("")) subString += "\r\n";
                        else
                        {
                            subString = subString + savingList[m] + "\r\n";
                        }
                    }
                    savingList.Reverse();

                    // The line that breaks the repetition is taken out again and the walk ends.
                    if (!isDisclaimerSignatureQuanoto3(subString))
                    {
                        savingList.RemoveAt(savingList.Count - 1);
                        isStop = false;
                    }
                    // The line just added and kept is the signature's first line so far.
                    else firstLineOfSignature = tmpS;
                }
                if (!isStop)
                {
                    break;
                }
            }


            if (savingList.Count > 0)
            {
                savingList.Reverse();
                subString = "";
                for (int m = 0; m < savingList.Count; m++)
                {
                    if (savingList[m].Equals("")) subString += "\r\n";
                    else subString = subString + savingList[m] + "\r\n";
                }
                // In HTML, the collected text is removed except for its first occurrence, and
                // images that follow the signature's first line are hidden. In plain text, the
                // same flag 1 removal is applied.
                if (!isPlainText)
                {
                    htmlOr = RemoveContentHTML(subString, htmlOr, 1);
                    htmlOr = RemoveLogo(htmlOr, firstLineOfSignature);
                }
                else
                {
                    bodyOr = RemoveContentPlainText(subString, bodyOr, 1);
                }
                QuanotoDisclaimerSignature = QuanotoDisclaimerSignature + title + subString + "\r\n";
            }
        }

        /// <summary>
        /// Line-by-line variant. After '&gt;' markers and leading blanks are stripped from line
        /// starts, every non-blank line below the first that occurs at least twice in the body is
        /// removed (keeping its first occurrence) and logged. Blank lines are kept in the log for
        /// spacing.
        /// </summary>
        private void QuanotoDisSign_RemoveEachLine(string blockmail, string title)
        {
            string content = blockmail;
            string tmpStr = TrimArrowAfterReturnNewLine(content);
            tmpStr = TrimBlankAfterReturnNewLine(tmpStr);

            string[] spSti = tmpStr.Split(new string[] { "\r\n" }, StringSplitOptions.None);

            bool isStop = true;

            List<string> savingList = new List<string>();
            for (int k = spSti.Length - 1; k > 0; k--)
            {
                string tmpS = spSti[k];
                if (tmpS.Length > 0)
                {
                    if (isDisclaimerSignatureQuanoto2(tmpS))
                    {
                        savingList.Add(tmpS);

                        if (!isPlainText)
                        {
                            htmlOr = RemoveContentHTML(tmpS, htmlOr, 1);
                        }
                        else
                        {
                            bodyOr = RemoveContentPlainText(tmpS, bodyOr, 1);
                        }
                    }
                }
                else savingList.Add(tmpS);

                if (!isStop)
                {
                    break;
                }
            }
            savingList.Reverse();
            string removeStrFinal = "";
            for (int j = 0; j < savingList.Count; j++)
            {
                if (savingList[j].Equals("")) removeStrFinal += "\r\n";
                else removeStrFinal = removeStrFinal + savingList[j] + "\r\n";
            }

            QuanotoDisclaimerSignature = QuanotoDisclaimerSignature + title + removeStrFinal + "\r\n";
        }

        /// <summary>
        /// Block-level variant that walks up from the last line. A line occurring twice in this
        /// block is removed at once. Otherwise, a line also found in the body outside this block is
        /// kept for removal, and the walk ends at a line found in neither place, unless the same
        /// line was already kept. The kept lines are joined and, if any line was tested outside the
        /// block, removed as one text.
        /// </summary>
        private void QuanotoDisSign_RemoveLineSameBlockMail_RemoveBlockAllMail(string blockmail, string title)
        {
            string content = blockmail;
            string tmpStr = TrimArrowAfterReturnNewLine(content);
            tmpStr = TrimBlankAfterReturnNewLine(tmpStr);

            string[] spSti = tmpStr.Split(new string[] { "\r\n" }, StringSplitOptions.None);

            bool isStop = true;
            bool check = false;
            List<string> savingList = new List<string>();

            for (int k = spSti.Length - 1; k > 0; k--)
            {
                string tmpS = spSti[k];
                if (tmpS.Length > 0)
                {
                    if (isDisclaimerSameBlockMailQuanoto(tmpS, content))
                    {
                        savingList.Add(tmpS);

                        if (!isPlainText)
                        {
                            htmlOr = RemoveContentHTML(tmpS, htmlOr, 1);
                        }
                        else
                        {
                            bodyOr = RemoveContentPlainText(tmpS, bodyOr, 1);
                        }
                    }
                    else
                    {
                        check = true;
                        if (isDisclaimerSignatureQuanoto(tmpS, content)) savingList.Add(tmpS);
                        else
                        {
                            isStop = false;
                            for (int j = 0; j < savingList.Count; j++)
                            {
                                if (savingList[j].Equals(tmpS))
                                {
                                    isStop = true;
                                    break;
                                }
                            }
                        }
                    }
                }


                if (!isStop)
                {
                    break;
                }
            }
            savingList.Reverse();
            string removeStrFinal = "";
            for (int j = 0; j < savingList.Count; j++)
            {
                if (savingList[j].Equals("")) removeStrFinal += "\r\n";
                else removeStrFinal = removeStrFinal + savingList[j] + "\r\n";
            }
            if (check)
            {
                if (!isPlainText)
                {
                    htmlOr = RemoveContentHTML(removeStrFinal, htmlOr, 1);
                }
                else
                {
                    bodyOr = RemoveContentPlainText(removeStrFinal, bodyOr, 1);
                }
            }
            QuanotoDisclaimerSignature = QuanotoDisclaimerSignature + title + removeStrFinal + "\r\n";
        }

        /// <summary>
        /// Variant that decides signature lines by trying to remove them. After the trailing
        /// disclaimer lines are removed and logged, each line above them under 100 characters goes
        /// through a removal attempt with flag 1. The walk stops at the first line whose attempt
        /// changes nothing. Longer lines and blank lines are passed over.
        /// </summary>
        private void QuanotoDisSign_RemoveEachLineWithRemoveHTMLFunction(string blockmail, string title)
        {
            string content = blockmail;
            string tmpStr = TrimArrowAfterReturnNewLine(content);
            tmpStr = TrimBlankAfterReturnNewLine(tmpStr);

            string[] spSti = tmpStr.Split(new string[] { "\r\n" }, StringSplitOptions.None);

            int position = 0;
            for (int k = spSti.Length - 1; k > 0; k--)
            {
                position = k;
                string tmpS = spSti[k];
                if (tmpS.Length > 0)
                {
                    if (isDisQuanoto_Delete(tmpS))
                        Thuandisclaimer = Thuandisclaimer + title + tmpS + "\r\n";
                    else
                        break;
                }
            }

            List<string> savingList2 = new List<string>();
            for (int k = position; k > 0; k--)
            {
                string tmpS = spSti[k];
                if (tmpS.Length < 100 && tmpS.Length > 0)
                {
                    if (isSignQuanoto_Delete2(tmpS))
                        savingList2.Add(tmpS);
                    else
                        break;
                }
            }
            savingList2.Reverse();
            string removeStrFinal = "";
            for (int j = 0; j < savingList2.Count; j++)
            {
                if (savingList2[j].Equals("")) removeStrFinal += "\r\n";
                else removeStrFinal = removeStrFinal + savingList2[j] + "\r\n";
            }
            Thuansignature = Thuansignature + title + removeStrFinal + "\r\n";
        }

        /// <summary>
        /// Keyword-driven variant. Walking up from the last line, the first line equal to a
        /// top-pool phrase is removed once with flag 3, and the lines below it are logged and
        /// removed as the signature. Trailing disclaimer lines are then removed. Without a top
        /// phrase, a signature is sought around a line that passes the middle test within the last
        /// 15 non-blank lines.
        /// </summary>
        private void QuanotoDisSign_RemoveWithKeyWords(string content, string title)
        {
            string tmpStr = TrimArrowAfterReturnNewLine(content);
            tmpStr = TrimBlankAfterReturnNewLine(tmpStr);
            string[] spSti = tmpStr.Split(new string[] { "\r\n" }, StringSplitOptions.None);

            int position = 0;
            bool isStop = true;

            for (int k = spSti.Length - 1; k > 0; k--)
            {
                position = k;
                string tmpS = spSti[k];
                if (tmpS != "" && isSignQuanoto_Top(tmpS))
                {
                    if (!isPlainText)
                    {
                        htmlOr = RemoveContentHTML(tmpS, htmlOr, 3);
                    }
                    else
                    {
                        // Plain text gets the phrase wrapped in line breaks, so only a whole line
                        // matches.
                        tmpS = "\r\n" + tmpS + "\r\n";
                        bodyOr = RemoveContentPlainText(tmpS, bodyOr, 3);
                    }
                    string signature = "";
                    for (int i1 = k + 1; i1 < spSti.Length; i1++) signature = signature + spSti[i1] + "\r\n";
                    Thuansignature = Thuansignature + title + signature + "\r\n";
                    if (!isPlainText) htmlOr = RemoveContentHTML(signature, htmlOr, 1);
                    else bodyOr = RemoveContentPlainText(signature, bodyOr, 1);
                    isStop = false;
                    break;
                }
            }


            ///REMOVE DISCLAIMER 

            for (int k = spSti.Length - 1; k > 0; k--)
            {
                position = k;
                string tmpS = spSti[k];
                if (tmpS.Length > 0)
                {
                    if (isDisQuanoto_Delete(tmpS))
                        Thuandisclaimer = Thuandisclaimer + title + tmpS + "\r\n";
                    else
                        break;
                }
            }

            if (isStop)
            {

                List<string> holdSignature = new List<string>();
                int totalMatch = 0;
                int bufferCounter = 0;
                bool isDetectLastLineSign = false;
                int tmpNoTwo = 0;
                // Walks up from where the disclaimer scan stopped, collecting lines, to the first
                // line that passes the middle test. totalMatch counts that line plus the blank
                // lines directly above it. The walk ends at the next non-blank line, which is
                // collected too, or after 15 non-blank lines.
                for (int k = position; k > 0; k--)
                {
                    tmpNoTwo = k;
                    string tmpS = spSti[k];
                    holdSignature.Add(tmpS);
                    if (tmpS.Length > 0)
                    {
                        if (isDetectLastLineSign == true)
                            break;
                        bufferCounter++;
                        if (isSignQuanoto_Middle(tmpS))
                        {
                            totalMatch++;
                            isDetectLastLineSign = true;
                        }
                    }
                    else
                    {
                        if (isDetectLastLineSign == true)
                        {
                            totalMatch++;
                        }
                    }
                    if (bufferCounter == 15) break;
                }

                tmpNoTwo--;
                if (totalMatch > 0)
                {
                    // Continues upwards. The first blank line counts 2 and each further one counts
                    // 1, and a non-blank line after a gap larger than totalMatch ends the
                    // signature. With no blank above the matched line (totalMatch 1), a single
                    // blank line ends it. With one blank above it (totalMatch 2), single blanks
                    // are crossed and two in a row end it.
                    int blankGap = 0;
                    for (int k = tmpNoTwo; k > 0; k--)
                    {
                        string tmpS = spSti[k];

                        if (tmpS.Length > 0)
                        {
                            if (blankGap > totalMatch) break;
                            blankGap = 0;
                        }
                        else
                        {
                            if (blankGap == 0) blankGap = blankGap + 2;
                            else blankGap++;
                        }
                        holdSignature.Add(tmpS);
                    }



                    holdSignature.Reverse();
                    string signature = "";
                    for (int i = 0; i < holdSignature.Count; i++)
                    {
                        if (holdSignature[i].Equals("")) signature += "\r\n";
                        else signature = signature + holdSignature[i] + "\r\n";
                    }



                    Thuansignature = Thuansignature + title + signature + "\r\n";
                    if (!isPlainText) htmlOr = RemoveContentHTML(signature, htmlOr, 1);
                    else bodyOr = RemoveContentPlainText(signature, bodyOr, 1);
                }
            }
        }

        /// <summary>
        /// Zone variant. The content is split at the blank-line run that countRN finds after its
        /// header. Trailing zones that pass the disclaimer test are removed and logged in reading
        /// order, and the zone just above them is tested as a signature by keyword.
        /// </summary>
        private void QuanotoDisSign_Delete(string content, string title)
        {
            ///FORMAT 
            string tmpStr = TrimArrowAfterReturnNewLine(content);
            tmpStr = TrimBlankAfterReturnNewLine(tmpStr);
            ///SPLIT RN
            string[] spSti = tmpStr.Split(new string[] { countRN(content) }, StringSplitOptions.None);

            ///REMOVE DISCLAIMER 
            int foundDisclaimerPosition = 0;
            int count;
            List<string> saveTest = new List<string>();
            ///CHECK DISCLAIMER EXIST
            for (count = 1; count <= spSti.Length; count++)
            {
                // When every zone was a disclaimer, count ends past the array, and the Length
                // check below keeps the signature test from indexing before the first zone.
                if (spSti.Length > foundDisclaimerPosition)
                {
                    if (isDisQuanoto_Delete(spSti[spSti.Length - count]))
                    {
                        saveTest.Add(spSti[spSti.Length - count]);
                        foundDisclaimerPosition++;
                    }
                    else
                    {
                        saveTest.Reverse();
                        Thuandisclaimer = Thuandisclaimer + title + "\r\n";
                        for (int i = 0; i < saveTest.Count; i++)
                        {
                            Thuandisclaimer = Thuandisclaimer + saveTest[i] + "\r\n";
                        }
                        saveTest.Clear();
                        break;
                    }
                }
            }

            //REMOVE SIGNATURE

            if (spSti.Length > foundDisclaimerPosition)
            {
                if (isSignQuanoto_Delete(spSti[spSti.Length - count]))
                {
                    Thuansignature = Thuansignature + title + spSti[spSti.Length - count] + "\r\n";
                }
            }

            string forWrite = "";
            for (int i = 0; i < spSti.Length; i++)
            {
                forWrite = forWrite + "\r\n" + "##########################" + "\r\n" + "Zone thu " + (i + 1) + "\r\n" + spSti[i];
            }
        }

        /// <summary>
        /// True when the trimmed line equals, after trimming, at least two lines of the block, not
        /// counting its first line.
        /// </summary>
        public bool isDisclaimerSameBlockMailQuanoto(string content, string blockmail)
        {
            bool check = false;
            int timesOfContentInBlock = 0;
            string[] splitBlock = blockmail.Split(new string[] { "\r\n" }, StringSplitOptions.None);

            for (int k = splitBlock.Length - 1; k > 0; k--)
            {
                string tmpS = splitBlock[k];
                if (tmpS.Length > 0)
                {
                    if (tmpS.Trim().Equals(content.Trim())) timesOfContentInBlock++;
                    if (timesOfContentInBlock >= 2)
                    {
                        check = true;
                        break;
                    }
                }
            }
            return check;
        }

        /// <summary>
        /// True when the content occurs at least twice in the body once tabs and line breaks are
        /// removed from both. The second search starts one character after the first hit, so
        /// overlapping occurrences count: "aa" in "aaa" is true.
        /// </summary>
        public bool isDisclaimerSignatureQuanoto3(string content)
        {
            bool check = false;
            string blockString = bodyOr.Replace("\t", "");
            content = content.Replace("\t", "");
            blockString = blockString.Replace("\r\n", "");
            content = content.Replace("\r\n", "");
            int first = blockString.IndexOf(content);
            if (first != -1)
            {
                int second = blockString.IndexOf(content, first + 1);
                if (second != -1) check = true;
            }
            return check;
        }

        /// <summary>
        /// Body-wide version of the two-times line count, again ignoring the first line.
        /// </summary>
        public bool isDisclaimerSignatureQuanoto2(string content)
        {
            bool check = false;
            int timesOfContentInBlock = 0;
            string[] splitBlock = bodyOr.Split(new string[] { "\r\n" }, StringSplitOptions.None);

            for (int k = splitBlock.Length - 1; k > 0; k--)
            {
                string tmpS = splitBlock[k];
                if (tmpS.Length > 0)
                {
                    if (tmpS.Trim().Equals(content.Trim())) timesOfContentInBlock++;
                    if (timesOfContentInBlock >= 2)
                    {
                        check = true;
                        break;
                    }
                }
            }
            return check;
        }

        /// <summary>
        /// True when the line appears at least once in the body after the first occurrence of the
        /// block is cut out. The block must occur verbatim in bodyOr, because the removal needs a
        /// found index.
        /// </summary>
        public bool isDisclaimerSignatureQuanoto(string content, string blockmail)
        {
            bool check = false;
            int timesOfContentInBlock = 0;
            int indexx = bodyOr.IndexOf(blockmail);
            string tmpStr = bodyOr.Remove(indexx, blockmail.Length);
            string[] splitBlock = tmpStr.Split(new string[] { "\r\n" }, StringSplitOptions.None);

            for (int k = splitBlock.Length - 1; k > 0; k--)
            {
                string tmpS = splitBlock[k];
                if (tmpS.Length > 0)
                {
                    if (tmpS.Trim().Equals(content.Trim())) timesOfContentInBlock++;
                    if (timesOfContentInBlock >= 1)
                    {
                        check = true;
                        break;
                    }
                }
            }
            return check;
        }

        /// <summary>
        /// Decides by trying: the content is removed from the current copy with flag 1, and the
        /// result is true when the copy changed. The removal stays in place, so this test edits the
        /// message.
        /// </summary>
        public bool isSignQuanoto_Delete2(string content)
        {
            bool check = false;
            string currentPlainText;
            if (!isPlainText)
            {
                currentPlainText = htmlOr;
                htmlOr = RemoveContentHTML(content, htmlOr, 1);
                if (!currentPlainText.Equals(htmlOr))
                    check = true;
            }
            else
            {
                currentPlainText = bodyOr;
                bodyOr = RemoveContentPlainText(content, bodyOr, 1);
                if (!currentPlainText.Equals(bodyOr))
                    check = true;
            }
            return check;
        }

        /// <summary>
        /// Signature keyword test. A bag word counts only right after a line break, so the
        /// content's first line cannot trigger it, and the match is case-sensitive; "Add" also
        /// catches lines starting with Address or Additional. On a hit, the content is removed from
        /// htmlOr, keeping its first occurrence.
        /// </summary>
        public bool isSignQuanoto_Delete(string content)
        {
            string[] signatureWordBag = {
                "Mail","E-mail","Email","Web","Website","Phone","Điện thoại","Telephone","Tel","Fax",
                "Mobile","Cellphone","Add","Address","Thank","Bye"
                          };
            bool check = false;
            string tmpStr;
            tmpStr = content.Replace("\r\n\r\n\r\n", "\r\n");
            tmpStr = content.Replace("\r\n\r\n", "\r\n");
            for (int j = 0; j < signatureWordBag.Length; j++)
            {
                if (tmpStr.IndexOf("\r\n" + signatureWordBag[j]) > -1)
                {
                    check = true;
                    break;
                }
            }
            if (check)
            {
                htmlOr = RemoveContentHTML(content, htmlOr, 1);
            }
            return check;
        }

        /// <summary>
        /// True when the trimmed line equals a top-pool entry, ignoring case. A partial match is
        /// not enough.
        /// </summary>
        public bool isSignQuanoto_Top(string content)
        {
            bool check = false;
            string tmpStr = content.ToLower().Trim();
            for (int j = 0; j < pool_signature_top.Length; j++)
            {
                string tmpStr1 = pool_signature_top[j].ToLower();
                if (tmpStr.Equals(tmpStr1))
                {
                    check = true;
                    break;
                }
            }
            return check;
        }

        public bool isSignQuanoto_Middle(string content)
        {
            bool check = false;

            string tmpStr = content.Trim();
            for (int j = 0; j < pool_signature_middle.Length; j++)
            {
                if (tmpStr.StartsWith(pool_signature_middle[j]))
                {
                    check = true;
                    break;
                }
            }
            if (!check)
            {
                string[] tmpArr = tmpStr.Split(' ');
                int totalWordCount;
                foreach (string key in tmpArr)
                {
                    totalWordCount = 0;
                    if (!key.Equals(""))
                    {
                        if (isNumberQuanoto(key) || isPhoneNumberQuanoto(key) || isEmailWebsiteQuanoto(key))
                        {
                            check = true;
                            break;
                        }
                        totalWordCount++;
                        if (totalWordCount == 2) break;
                    }
                }
            }

            return check;
        }

        /// <summary>
        /// Looks only at the first character after trimming.
        /// </summary>
        public bool isNumberQuanoto(string parameter)
        {
            bool confirmNumber = false;

            confirmNumber = Char.IsDigit(parameter.Trim(), 0);

            return confirmNumber;
        }

        public bool isPhoneNumberQuanoto(string parameter)
        {
            bool confirmNumber = false;

            confirmNumber = parameter.Trim().StartsWith("+") ||
                parameter.Trim().StartsWith("(");

            return confirmNumber;
        }

        public bool isEmailWebsiteQuanoto(string parameter)
        {
            bool confirmNumber = false;

            if(parameter.Trim().IndexOf('@') != -1 ||
                parameter.Trim().IndexOf("http")!= -1 ||
                parameter.Trim().IndexOf("www")!= -1)
                confirmNumber = true;

            return confirmNumber;
        }

        /// <summary>
        /// A line is disclaimer text when its lowercase form contains any disclaimer-pool entry. On
        /// a hit it is removed from the current copy, keeping its first occurrence, so this test
        /// edits the message.
        /// </summary>
        public bool isDisQuanoto_Delete(string content)
        {
            bool check = false;

            check = loopThrough_arr(pool_disclaimer, content.ToLower(), "middle");

            if (check)
            {
                if (!isPlainText)
                {
                    htmlOr = RemoveContentHTML(content, htmlOr, 1);
                }
                else
                {
                    bodyOr = RemoveContentPlainText(content, bodyOr, 1);
                }
            }
            return check;
        }
        /// <summary>
        /// Removes spaces and non-breaking spaces (code 160) at the start of a line. A character is
        /// dropped when the character two back is a carriage return or the one just before is a
        /// line feed. The index then steps back, so a whole run goes. A line break followed by
        /// three spaces and "b" ends up as the break plus "b". Null or blank input returns an empty
        /// string, and the first two characters are never examined.
        /// </summary>
        public string TrimBlankAfterReturnNewLine(string content)
        {
            string result = "";
            if (content != null && !content.Trim().Equals(string.Empty))
            {
                List<char> charlist = new List<char>();
                charlist = content.ToList<char>();
                int count1, count2, currentCount;
                for (int index = 2; index < charlist.Count; index++)
                {
                    currentCount = Convert.ToInt32(charlist.ElementAt(index));
                    if (currentCount == 160 || currentCount == 32)
                    {
                        count1 = Convert.ToInt32(charlist.ElementAt(index - 2));
                        count2 = Convert.ToInt32(charlist.ElementAt(index - 1));
                        if (count1 == 13 || count2 == 10)
                        {
                            charlist.RemoveAt(index);
                            index--;
                        }
                    }
                }
                result = String.Join("", charlist.ToArray());
            }
            return result;
        }

        public string TrimBlankBeforeReturnNewLine(string content)
        {
            string result = "";
            if (content != null && !content.Trim().Equals(string.Empty))
            {
                List<char> charlist = new List<char>();
                charlist = content.ToList<char>();
                int count2, currentCount;
                for (int index = 2; index < charlist.Count; index++)
                {
                    currentCount = Convert.ToInt32(charlist.ElementAt(index));
                    count2 = Convert.ToInt32(charlist.ElementAt(index - 1));
                    if (currentCount == 10 || count2 == 13)
                    {
                        if (currentCount == 160 || currentCount == 32)
                        {
                            charlist.RemoveAt(index - 2);
                            index--;
                        }
                    }
                }
                result = String.Join("", charlist.ToArray());
            }
            return result;
        }

        /// <summary>
        /// Removes spaces and non-breaking spaces both after a line break, as in
        /// TrimBlankAfterReturnNewLine, and directly before one, where the next character is a
        /// carriage return. "ab " plus a line break plus " c" becomes "ab", the break, and "c". The
        /// first two and last two characters are not examined.
        /// </summary>
        public string TrimBlankAfterAndBeforeReturnNewLine(string content)
        {
            string result = "";
            if (content != null && !content.Trim().Equals(string.Empty))
            {
                List<char> charlist = new List<char>();
                charlist = content.ToList<char>();
                int count1, count2, currentCount, count4, count5;

                for (int index = 2; index < charlist.Count - 2; index++)
                {
                    currentCount = Convert.ToInt32(charlist.ElementAt(index));

                    if (currentCount == 160 || currentCount == 32)
                    {
                        count1 = Convert.ToInt32(charlist.ElementAt(index - 2));
                        count2 = Convert.ToInt32(charlist.ElementAt(index - 1));
                        if (count1 == 13 || count2 == 10)
                        {
                            charlist.RemoveAt(index);
                            index--;
                        }
                        else
                        {
                            count4 = Convert.ToInt32(charlist.ElementAt(index + 1));
                            count5 = Convert.ToInt32(charlist.ElementAt(index + 2));
                            if (count4 == 13 || count5 == 10)
                            {
                                charlist.RemoveAt(index);
                                index--;
                            }
                        }
                    }
                }
                result = String.Join("", charlist.ToArray());
            }
            return result;
        }

        /// <summary>
        /// Strips '&gt;' quote markers at line starts, removing the whole run because the index
        /// steps back. A line "&gt;&gt; text" keeps " text". A marker within the first two
        /// characters of the content stays.
        /// </summary>
        public string TrimArrowAfterReturnNewLine(string content)
        {

            List<char> charlist = new List<char>();
            charlist = content.ToList<char>();
            int count1, count2, currentCount;
            for (int index = 2; index < charlist.Count; index++)
            {
                currentCount = Convert.ToInt32(charlist.ElementAt(index));
                if (currentCount == 62)
                {
                    count1 = Convert.ToInt32(charlist.ElementAt(index - 2));
                    count2 = Convert.ToInt32(charlist.ElementAt(index - 1));
                    if (count1 == 13 || count2 == 10)
                    {
                        charlist.RemoveAt(index);
                        index--;
                    }
                }
            }
            string newcontent = String.Join("", charlist.ToArray());
            return newcontent;
        }
        
        /// <summary>
        /// Adds a minute when the seconds are non-zero and leaves the seconds in place. The formats
        /// used drop the seconds, so 10:15:30 shows as 10:16. Milliseconds alone do not count:
        /// 10:15:00.5 stays at 10:15.
        /// </summary>
        public static DateTime RoundUp(DateTime dt)
        {
            DateTime lastDate = dt;
            if (dt.Second > 0)
            {
                lastDate = dt.AddMinutes(1);
            }

            return lastDate;
        }

        /// <summary>
        /// Type 1 selects a day-first 24-hour format. Every other value gives a month-first 12-hour
        /// format with AM/PM.
        /// </summary>
        public static string getDateFormatString(int type)
        {
            string format = "MM/dd/yyyy hh:mm tt";
            if (type == 1)
            {
                format = "dd/MM/yyyy HH:mm";
            }
            return format;
        }

        /// <summary>
        /// Maps the Windows version to a label by major and minor number. Majors 5 and 6 have named
        /// minors and a catch-all, and any other major gives Unknown.
        /// </summary>
        public static string getOSName()
        {
            int versionCode = Environment.OSVersion.Version.Major;

            switch (versionCode)
            {
                case 5:
                    switch (Environment.OSVersion.Version.Minor)
                    {
                        case 0:
                            return "Windows 2000";
                        case 1:
                            return "Windows XP";
                        case 2:
                            return "Window Server 2003";
                        default:
                            return "Windows 2000 & above";
                    }
                case 6:
                    switch (Environment.OSVersion.Version.Minor)
                    {
                        case 0:
                            return "Windows Vista";
                        case 1:
                            return "Windows 7/ Window Server 2008";
                        case 2:
                            return "Windows 8/ Window Server 2012";
                        default:
                            return "Windows Vista & above";
                    }
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Lists installed versions by probing an HKLM install-root key under the Software path
        /// shown, once for each version number in the table. Every key that opens adds its label,
        /// joined with commas, and none gives Unknown. Hashtable enumeration order is not defined,
        /// so the labels may come out in any order. The 8.0 and 9.0 entries share one label.
        /// </summary>
        public static string getOfficeVersion()
        {
            Hashtable versionList = new Hashtable();

            versionList.Add("7.0", "Office 97");
            versionList.Add("8.0", "Office 2000");
            versionList.Add("9.0", "Office 2000");
            versionList.Add("10.0", "Office XP");
            versionList.Add("11.0", "Office 2003");
            versionList.Add("12.0", "Office 2007");
            versionList.Add("14.0", "Office 2010");
            versionList.Add("15.0", "Office 2013");

            string result = string.Empty;
            RegistryKey key;
            foreach (DictionaryEntry item in versionList)
            {
                key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Office\" +
                    item.Key + @"\Outlook\InstallRoot");
                try
                {
                    if (key != null)
                    {
                        if (result.Equals(string.Empty))
                        {
                            result = (string)item.Value;
                        }
                        else
                        {
                            result += ", " + item.Value;
                        }
                    }
                }
                finally
                {
                    if (key != null) key.Dispose();
                }
            }
            if (result.Equals(string.Empty))
                result = "Unknown";
            return result;
        }
    }
}
