/*
 * Turns question markup into title text. Remaining img tags become a parenthesized picture label,
 * each table block becomes a parenthesized table label, and #BLANK# markers become underscores.
 * Line breaks become spaces unless the parameter is "tooltip" in any letter case, which keeps
 * them.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Data;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.PrepareCenter.Converter
{
	public class SyncQuestionTitleConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value != null)
			{
				string text = value.ToString();

				//去除所有样式标签
				text = Regex.Replace(text, @"<(?!/?(?i)(img)|(table)|(/table)()).*?>", "");

				string destat;

				var picText = @"(" + LanguageFactory.LanguageKeys.GlobalLanguage_Picture + ")";
				if (!string.IsNullOrEmpty(text))
				{
					text = QuestionConvertToEdit.GetImageHttpSrc(text);
					// Image tags are labelled before tables collapse, so labels inside a table
					// vanish along with the table.
					text = Regex.Replace(text, @"<img.+?>", picText, RegexOptions.IgnoreCase);
				}
				MatchEvaluator myEva = new MatchEvaluator(ReplaceTable);
				// The lazy pattern ends each match at the first closing table tag; ReplaceTable
				// ignores the match and returns the same label every time.
				destat = Regex.Replace(text, "<table[\\s\\S]*?>([\\s\\S]*?)</table>", myEva, RegexOptions.IgnoreCase);
				if (parameter == null)
				{
					destat = destat.Replace("\r", " ");
					destat = destat.Replace("\n", " ");
				}
				else if (!((string)parameter).ToLower().Equals("tooltip"))
				{
					destat = destat.Replace("\r", " ");
					destat = destat.Replace("\n", " ");
				}
				destat = destat.Replace("#BLANK#", "____");
				return destat;
			}
			return null;
		}

		public static string ReplaceTable(Match match)
		{
			return @"(" + LanguageFactory.LanguageKeys.GlobalLanguage_Table + ")";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
