namespace TalviRa
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    /// <summary>
    /// CoreProgress.
    /// </summary>
    public class CoreProgress
    {
        /// <summary>
        /// list
        /// </summary>
        private static string[] list = new string[] { "From:", "To:", "Sent:", "CC:", "Cc:", "Subject:", "Date:" };

        /// <summary>
        /// listCheckSignature
        /// </summary>
        private static string[] listCheckSignature = new string[]
                   {
                       "regards",
                       "dept",
                       "university",
                       "corp",
                       "corporations",
                       "college",
                       "laboratory",
                       "director",
                       "tel",
                       "blog",
                       "site",
                       "mobile",
                       "division",
                       "professor",
                       "laboratories",
                       "institutes",
                       "services",
                       "engineering",
                       "director",
                       "sciences",
                       "address",
                       "manager",
                       "street",
                       "st",
                       "avenue",
                       "best regard",
                       "phone",
                       "nick",
                       "add",
                       "website",
                       "mail",
                       "Địa chỉ",
                       "Điện thoại",
                       "Di động",
                       "Webmaster",
                       "Skype",
                       "Engineer",
                       "Developer",
                       "Y!",
                       "considérer",
                       "université",
                       "sociétés",
                       "collège",
                       "laboratoire",
                       "directeur",
                       "professeur",
                       "laboratoires",
                       "ingénierie",
                       "téléphone",
                       "mieux ce qui concerne",
                       "rue"
                   };

        /// <summary>
        /// IsSignature.
        /// </summary>
        /// <param name="strItem">contentItem.</param>
        /// <returns>bool.</returns>
        public bool IsSignature(string strItem)
        {
            // The block scores one point per clue and is treated as a signature once the score
            // passes two.
            int checkSignatureCount = 0;
            // Tokens are split on line breaks and commas, so an address, a link or a name stays
            // whole in its token. A null strItem throws here.
            List<string> strContentSplit = new List<string>(strItem.Split(new string[] { "\r\n", "," }, StringSplitOptions.RemoveEmptyEntries));
            // A short block of under 100 tokens already counts as one clue.
            if (strContentSplit.Count < 100)
            {
                checkSignatureCount++;
            }

            string strContent;
            foreach (var contentEach in strContentSplit)
            {
                strContent = contentEach.Trim();
                // Empty tokens are already removed by the split, so this check only skips tokens
                // made of whitespace.
                if (strContent.Trim().Equals(string.Empty) || strContent.Trim().Equals("\r\n"))
                {
                    continue;
                }

                // Each token scores at most once: the continue stops an e-mail match from also
                // scoring as a URL or abbreviation.
                if (this.IsEmail(strContent))
                {
                    checkSignatureCount++;
                    continue;
                }

                if (IsUrl(strContent))
                {
                    checkSignatureCount++;
                    continue;
                }

                if (IsAbbreviation(strContent))
                {
                    checkSignatureCount++;
                }
            }

            // Keywords are searched case-insensitively as whole words of the original text, so
            // short entries such as "st" or "tel" do not match inside longer words. Each entry
            // adds at most one point, but an entry listed twice, such as "director", can add two.
            foreach (var check in listCheckSignature)
            {
                if (Regex.IsMatch(strItem.ToLower(), @"(?<!\w)" + Regex.Escape(check.ToLower()) + @"(?!\w)"))
                {
                    checkSignatureCount++;
                    continue;
                }
            }

            // Three points are needed. For example, a 20-token block (1) with one e-mail token (1)
            // and the word "regards" (1) scores 3 and returns true.
            if (checkSignatureCount > 2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// checkContains.
        /// </summary>
        /// <param name="listCheck">List Check.</param>
        /// <param name="textChecked">Text Checked.</param>
        /// <returns>bool.</returns>
        private static bool checkContains(string[] listCheck, string textChecked)
        {
            foreach (string each in listCheck)
            {
                if (textChecked.ToLower().Contains(each.ToLower()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// IsEmail.
        /// </summary>
        /// <param name="strEmail">strEmail.</param>
        /// <returns>bool.</returns>
        private bool IsEmail(string strEmail)
        {
            // The pattern is anchored at both ends, so the whole token must be the address. It
            // must start with a letter, and the domain must end in a dot followed by at least two
            // letters.
            string regex = @"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$";
            Regex re = new Regex(regex);
            return re.IsMatch(strEmail);
        }

        /// <summary>
        /// IsUrl.
        /// </summary>
        /// <param name="url">url.</param>
        /// <returns>bool.</returns>
        private static bool IsUrl(string url)
        {
            // The pattern requires an http, https or ftp scheme and a final domain label of two or
            // three letters. The last character may not be a period, comma, parenthesis or
            // whitespace.
            string pattern = @"^(http|https|ftp)\://[a-zA-Z0-9\-\.]+\.[a-zA-Z]{2,3}(:[a-zA-Z0-9]*)?/?([a-zA-Z0-9\-\._\?\,\'/\\\+&amp;%\$#\=~])*[^\.\,\)\(\s]$";
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            return regex.IsMatch(url);
        }

        /// <summary>
        /// IsAbbreviation.
        /// </summary>
        /// <param name="strAbb">strAbb.</param>
        /// <returns>bool.</returns>
        private static bool IsAbbreviation(string strAbb)
        {
            // A capitalised word, an initial and a capitalised word, as in "John A. Smith".
            string pattern = @"[A-Z][a-z]+\s\s?[A-Z][\.]?\s*[A-Z][a-z]";
            Regex regex = new Regex(pattern);
            return regex.IsMatch(strAbb);
        }

        /// <summary>
        /// ReduceDuplicate: each entry once, at its first occurrence, in order.
        /// </summary>
        /// <param name="contentDuplicate">contentDuplicate.</param>
        /// <returns>List.</returns>
        public List<string> ReduceDuplicate(List<string> contentDuplicate)
        {
            List<string> contentReduced = new List<string>();
            foreach (var content in contentDuplicate)
            {
                if (!contentReduced.Contains(content))
                {
                    contentReduced.Add(content);
                }
            }
            return contentReduced;
        }
    }
}
