/*
 * Turns a favorite flag into localized button text: 1 gives the undo-favorites text, while null, 0
 * or anything else gives the favorites text.
 */
using System;
using System.Windows.Data;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.Lesson.Convert
{
	/// <summary>
	///     收藏按钮
	/// </summary>
	public class FavoriteTextConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null)
				return LanguageFactory.GetStringByKey("GlobalLanguage_Favorites");
			int isSave;
			// TryParse leaves isSave at 0 when the text does not parse, so a value like "yes"
			// falls through to the favorites text.
			int.TryParse(value.ToString(),out isSave);
			switch (isSave)
			{
				case 1:
					return LanguageFactory.GetStringByKey("GlobalLanguage_UndoFavorites");
				case 0:
					return LanguageFactory.GetStringByKey("GlobalLanguage_Favorites");
			}
			return LanguageFactory.GetStringByKey("GlobalLanguage_Favorites");
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
