using System;
using System.Collections.Generic;
using Microsoft.International.Converters.PinYinConverter;
using RalmeNix.PinYinHelper.Entity;

namespace RalmeNix.PinYinHelper
{
    /// <summary>
    /// Gives the pinyin of each Chinese character of a text (through the PinYinConverter's
    /// ChineseChar), for the handwriting recognition's result.
    /// </summary>
    public class PinYin
    {
        /// <summary>
        /// Fills words with one WordModel per Chinese character of text, its readings joined by
        /// commas; other characters are skipped. errorMsg tells why words stays empty.
        /// </summary>
        public void GetPinYin(string text, ref List<WordModel> words, ref string errorMsg)
        {
            if (words == null)
            {
                words = new List<WordModel>();
            }
            if (string.IsNullOrEmpty(text))
            {
                errorMsg = "The text is empty.";
                return;
            }
            foreach (var ch in text)
            {
                ChineseChar chineseChar;
                try
                {
                    chineseChar = new ChineseChar(ch);
                }
                catch (NotSupportedException)
                {
                    continue;
                }
                var readings = new List<string>();
                foreach (var reading in chineseChar.Pinyins)
                {
                    if (!string.IsNullOrEmpty(reading) && !readings.Contains(reading))
                    {
                        readings.Add(reading);
                    }
                }
                words.Add(new WordModel { Word = ch.ToString(), PinYin = string.Join(",", readings) });
            }
            if (words.Count == 0)
            {
                errorMsg = "No Chinese character in: " + text;
            }
        }
    }
}
