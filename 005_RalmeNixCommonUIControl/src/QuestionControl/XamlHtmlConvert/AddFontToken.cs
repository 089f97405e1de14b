/*
 * Rewrites a markup fragment so that its italic, underline and font-family tags become numbered
 * placeholders, which are then filled back from a list of replacement markup. AddToken first
 * normalises the text: non-breaking spaces become spaces, one spelling of a font-family attribute
 * is unified, then every space becomes a non-breaking space and braces are escaped. It then splits
 * off any plain prefix and calls ReplaceToken once per tag form, compound forms first. The two
 * methods share the text through two ref strings, the Tokens list and the static count field, so
 * each {n} written into the text is filled from Tokens[n] by a closing string.Format.
 */
using System;
using System.Collections.Generic;

namespace RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert
{
    /// <summary>
    /// Xaml转Html，添加Token替换
    /// </summary>
    public static class AddFontToken
    {
        /// <summary>
        /// Number for the next placeholder. Each increment is paired with one Tokens.Add, so during
        /// a call it always equals Tokens.Count and {n} is filled by Tokens[n]. Being static, it
        /// carries across every ReplaceToken pass of a call and is reset before the passes start.
        /// </summary>
        private static int count = 0;
        /// <summary>
        /// 添加Token
        /// </summary>
        /// <param name="oldHtml">要替换的原始字符串</param>
        /// <returns>替换后的字符串</returns>
        public static string AddToken(string oldHtml)
        {
            // Null or empty input gives an empty string, not null.
            if (string.IsNullOrEmpty(oldHtml))
            {
                return "";
            }
            //先\u00A0换成空格
            oldHtml = oldHtml.Replace('\u00A0', ' ');
            //将Century Gothic改为Century gothic 防止与文本 century gothic(Segoe UI)冲突
            oldHtml = oldHtml.Replace("family=\"Century gothic\"", "family=\"Century Gothic\"");
            //所有空格替换为&nbsp
            oldHtml = oldHtml.Replace(' ', '\u00A0');
            // Literal braces are hidden as <#> and </#> because the text later serves as a
            // composite format string. A stray { or } would be read as a format item or make
            // string.Format throw a FormatException. They are turned back into braces after
            // formatting.
            oldHtml = oldHtml.Replace("{", "<#>");
            oldHtml = oldHtml.Replace("}", "</#>");

            // Tokens[n] holds the markup that replaces placeholder {n}. ReplaceToken adds a start
            // entry and, when the matching end tag is found, an end entry.
            List<string> Tokens = new List<string>();
            string newHtml = "";
            string bui = "<i><u>";
            string enduib = "</u></i>";

            string i = "<i>";
            string endi = "</i>";
            string b = "<b>";
            string u = "<u>";
            string enduu = "</u>";
            string timesNewRoman = "<font family=\"Times New Roman\">";
            // Tag strings that contain spaces get non-breaking spaces so they match the input,
            // where every space was already converted. Tags without spaces, such as <i> or <u>,
            // need no change.
            timesNewRoman = timesNewRoman.Replace(' ', '\u00A0');
            string endtimesNewRoman = "</font>";
            string centurygothic = "<font family=\"Century Gothic\">";
            centurygothic = centurygothic.Replace(' ', '\u00A0');
            string endcenturygothic = "</font>";
            string simsun = "<font family=\"宋体\">";
            simsun = simsun.Replace(' ', '\u00A0');
            string endsimsun = "</font>";

            string timesNewRomanBIU = "<font family=\"Times New Roman\"><i><u>";
            timesNewRomanBIU = timesNewRomanBIU.Replace(' ', '\u00A0');
            string endtimesNewRomanBIU = "</u></i></font>";
            string timesNewRomanBI = "<font family=\"Times New Roman\"><i>";
            timesNewRomanBI = timesNewRomanBI.Replace(' ', '\u00A0');
            string endtimesNewRomanBI = "</i></font>";
            string timesNewRomanBU = "<font family=\"Times New Roman\"><u>";
            timesNewRomanBU = timesNewRomanBU.Replace(' ', '\u00A0');
            string endtimesNewRomanBU = "</u></font>";

            string centurygothicBIU = "<font family=\"Century Gothic\"><i><u>";
            centurygothicBIU = centurygothicBIU.Replace(' ', '\u00A0');
            string endcenturygothicBIU = "</u></i></font>";
            string centurygothicBI = "<font family=\"Century Gothic\"><i>";
            centurygothicBI = centurygothicBI.Replace(' ', '\u00A0');
            string endcenturygothicBI = "</i></font>";
            string centurygothicBU = "<font family=\"Century Gothic\"><u>";
            centurygothicBU = centurygothicBU.Replace(' ', '\u00A0');
            string endcenturygothicBU = "</u></font>";

            string simsunBIU = "<font family=\"宋体\"><i><u>";
            simsunBIU = simsunBIU.Replace(' ', '\u00A0');
            string endsimsunBIU = "</u></i></font>";
            string simsunBI = "<font family=\"宋体\"><i>";
            simsunBI = simsunBI.Replace(' ', '\u00A0');
            string endsimsunBI = "</i></font>";
            string simsunBU = "<font family=\"宋体\"><u>";
            simsunBU = simsunBU.Replace(' ', '\u00A0');
            string endsimsunBU = "</u></font>";

            // startsWithTag is set when the text already starts with a recognised tag. In that case no
            // plain prefix needs to be split off before tokenising.
            bool startsWithTag = false;
            if (oldHtml.IndexOf(i) == 0)
            {
                startsWithTag = true;
            }
            if (oldHtml.IndexOf(b, StringComparison.Ordinal) == 0)
            {
                startsWithTag = true;
            }
            if (oldHtml.IndexOf(u, StringComparison.Ordinal) == 0)
            {
                startsWithTag = true;
            }
            if (oldHtml.IndexOf(timesNewRoman, StringComparison.Ordinal) == 0)
            {
                startsWithTag = true;
            }
            if (oldHtml.IndexOf(centurygothic, StringComparison.Ordinal) == 0)
            {
                startsWithTag = true;
            }
            if (oldHtml.IndexOf(simsun, StringComparison.Ordinal) == 0)
            {
                startsWithTag = true;
            }
            // Plain text before the earliest recognised tag is moved into newHtml, so the passes
            // below start from a tag. Example: "ab<i>x</i>c" puts "ab" in newHtml and leaves
            // "<i>x</i>c" in oldHtml. Text that is empty after Trim skips this step.
            if (!startsWithTag && !string.IsNullOrEmpty(oldHtml.Trim()))
            {
                List<int> indexList = new List<int>();

                // Only the first occurrence of each tag counts. IndexOf gives -1 for an absent
                // tag, so the > 0 test skips it.
                if (oldHtml.IndexOf(centurygothic, StringComparison.Ordinal) > 0)
                {
                    indexList.Add(oldHtml.IndexOf(centurygothic, StringComparison.Ordinal));
                }
                if (oldHtml.IndexOf(timesNewRoman, StringComparison.Ordinal) > 0)
                {
                    indexList.Add(oldHtml.IndexOf(timesNewRoman, StringComparison.Ordinal));
                }
                if (oldHtml.IndexOf(simsun, StringComparison.Ordinal) > 0)
                {
                    indexList.Add(oldHtml.IndexOf(simsun, StringComparison.Ordinal));
                }
                if (oldHtml.IndexOf(i, StringComparison.Ordinal) > 0)
                {
                    indexList.Add(oldHtml.IndexOf(i, StringComparison.Ordinal));
                }
                if (oldHtml.IndexOf(b, StringComparison.Ordinal) > 0)
                {
                    indexList.Add(oldHtml.IndexOf(b, StringComparison.Ordinal));
                }
                if (oldHtml.IndexOf(u, StringComparison.Ordinal) > 0)
                {
                    indexList.Add(oldHtml.IndexOf(u, StringComparison.Ordinal));
                }
                // Pairwise swaps sort the positions ascending, so indexList[0] is the earliest
                // tag; [9, 2, 5] becomes [2, 5, 9].
                if (indexList.Count > 1)
                {
                    for (int j = 0; j < indexList.Count; j++)
                    {
                        for (int k = j + 1; k < indexList.Count; k++)
                        {
                            if (indexList[j] > indexList[k])
                            {
                                int index = indexList[j];
                                indexList[j] = indexList[k];
                                indexList[k] = index;
                            }
                        }
                    }
                }
                if (indexList.Count > 0)
                {
                    if (indexList[0] <= 0)
                    {
                        newHtml = oldHtml;
                    }
                    else
                    {
                        newHtml += oldHtml.Substring(0, indexList[0]);
                        oldHtml = oldHtml.Substring(indexList[0], oldHtml.Length - indexList[0]);
                    }
                }
            }

            // Reset so this call's placeholders start at {0} and match the indices of the fresh
            // Tokens list.
            count = 0;
            // Longer compound forms run before their parts. A bare font pass run first would match
            // the opening of a compound tag (a font tag followed by <i><u>) up to the first
            // </font>, leaving the <i><u> and </u></i> inside to be split up by other passes.
            ReplaceToken(ref oldHtml, ref newHtml, Tokens, centurygothicBIU, endcenturygothicBIU);
            ReplaceToken(ref oldHtml, ref newHtml, Tokens, timesNewRomanBIU, endtimesNewRomanBIU);
            ReplaceToken(ref oldHtml, ref newHtml, Tokens, simsunBIU, endsimsunBIU);
            ReplaceToken(ref oldHtml, ref newHtml, Tokens, centurygothicBI, endcenturygothicBI);
            ReplaceToken(ref oldHtml, ref newHtml, Tokens, timesNewRomanBI, endtimesNewRomanBI);
            ReplaceToken(ref oldHtml, ref newHtml, Tokens, simsunBI, endsimsunBI);
            ReplaceToken(ref oldHtml, ref newHtml, Tokens, centurygothicBU, endcenturygothicBU);
            ReplaceToken(ref oldHtml, ref newHtml, Tokens, timesNewRomanBU, endtimesNewRomanBU);
            ReplaceToken(ref oldHtml, ref newHtml, Tokens, simsunBU, endsimsunBU);
            ReplaceToken(ref oldHtml, ref newHtml, Tokens, bui, enduib);
            ReplaceToken(ref oldHtml, ref newHtml, Tokens, i, endi);
            ReplaceToken(ref oldHtml, ref newHtml, Tokens, u, enduu);
            ReplaceToken(ref oldHtml, ref newHtml, Tokens, timesNewRoman, endtimesNewRoman);
            ReplaceToken(ref oldHtml, ref newHtml, Tokens, centurygothic, endcenturygothic);
            ReplaceToken(ref oldHtml, ref newHtml, Tokens, simsun, endsimsun);

            // After any pass that replaced something, ReplaceToken moves the accumulated text into
            // oldHtml. The final result is any prefix still held in newHtml followed by oldHtml.
            newHtml = newHtml + oldHtml;
            if (Tokens.Count > 0)
            {
                // Trace: "ab<i>x</i>c" becomes "ab{0}x{1}c" with Tokens ["<font><i>",
                // "</i></font>"], and Format yields "ab<font><i>x</i></font>c".
                newHtml = string.Format(newHtml, Tokens.ToArray());
            }
            // Braces come back here. The non-breaking spaces are kept, so every space of the
            // input, including those inside font tags, leaves as U+00A0.
            newHtml = newHtml.Replace("<#>", "{");
            newHtml = newHtml.Replace("</#>", "}");
            return newHtml;
        }

        /// <summary>
        /// 替换标签
        /// </summary>
        /// <param name="oldHtml">原文本</param>
        /// <param name="newHtml">替换后的文本</param>
        /// <param name="Tokens">Token列表</param>
        /// <param name="starToken">开始Token</param>
        /// <param name="endToken">结束Token</param>
        private static void ReplaceToken(ref string oldHtml, ref string newHtml, List<string> Tokens, string starToken, string endToken)
        {

            // Moves text from oldHtml into newHtml piece by piece. Each starToken becomes {count},
            // the next endToken becomes the following number, and the matching markup is appended
            // to Tokens. After any replacement, the whole rebuilt text, including a prefix already
            // held in newHtml, ends up in oldHtml and newHtml is emptied, so the next pass scans
            // everything. If nothing matched, both strings stay untouched.
            bool hasToken = true;
            bool haveReplace = false;
            int starInde = 0;
            int endIndex = 0;
            // Text before the first start tag goes to newHtml, so inside the loop the tag always
            // sits at index 0.
            if (oldHtml.Contains(starToken))
            {
                if (oldHtml.IndexOf(starToken) > 0)
                {
                    starInde = oldHtml.IndexOf(starToken);
                    newHtml = newHtml + oldHtml.Substring(0, starInde);
                    oldHtml = oldHtml.Substring(starInde, oldHtml.Length - starInde);
                }
            }
            while (hasToken)
            {
                if (oldHtml.Contains(starToken))
                {
                    haveReplace = true;
             
                    starInde = oldHtml.IndexOf(starToken);
                    endIndex = starInde + starToken.Length;
                    oldHtml = oldHtml.Substring(endIndex, oldHtml.Length - endIndex);

                    // The placeholder number and its Tokens entry are added together, keeping {n}
                    // paired with Tokens[n].
                    newHtml = newHtml + "{" + (count++) + "}";
                    // Bare italic and underline tags are wrapped in an empty font element. <i> is
                    // stored as "<font><i>", and its end "</i>" as "</i></font>".
                    if (starToken == "<i><u>" || starToken == "<i>" || starToken == "<u>")
                    {
                        Tokens.Add("<font>" + starToken);
                    }
                    else
                    {
                        Tokens.Add(starToken);
                    }

                    // When no end tag follows, no end placeholder is written. The end markup is
                    // then not added to Tokens either.
                    if (oldHtml.Contains(endToken))
                    {
                       
                        // The search runs after the consumed start tag, so the first end tag that
                        // follows closes it. The text between, which may hold placeholders from
                        // earlier passes, is copied unchanged.
                        starInde = oldHtml.IndexOf(endToken);
                        endIndex = starInde + endToken.Length;
                        newHtml = newHtml + oldHtml.Substring(0, starInde) + "{" + (count++) + "}";
                        oldHtml = oldHtml.Substring(endIndex, oldHtml.Length - endIndex);

                        if (endToken == "</u></i>" || endToken == "</i>" || endToken == "</u>")
                        {
                            Tokens.Add(endToken + "</font>");
                        }
                        else
                        {
                            Tokens.Add(endToken);
                        }
                    }

                    // With another start tag left, only the text before it is moved and the loop
                    // repeats. Otherwise the rest is appended to newHtml; oldHtml keeps its value,
                    // but the loop stops because it holds no start tag, and oldHtml is overwritten
                    // below.
                    if (oldHtml.Contains(starToken))
                    {
                      
                        starInde = oldHtml.IndexOf(starToken);
                        newHtml = newHtml + oldHtml.Substring(0, starInde);
                        oldHtml = oldHtml.Substring(starInde, oldHtml.Length - starInde);
                    }
                    else
                    {
                        newHtml = newHtml + oldHtml;
                    }
                }
                else
                {
                    hasToken = false;
                }
            }
            // After a replacement, newHtml holds the full text, so it becomes oldHtml for the next
            // pass.
            if (haveReplace)
            {
                oldHtml = newHtml;
                newHtml = "";
            }
        }
    }
}
