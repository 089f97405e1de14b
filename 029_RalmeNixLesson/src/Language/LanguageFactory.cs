/*
 * Holds one lazily created StringKey whose properties look up localized strings from WPF
 * resources. Creation runs through DispatcherUtils.Invoke because StringKey is a FrameworkElement,
 * which is tied to the thread that builds it.
 */
using System.ComponentModel;
using System.Windows;
using MelroRex.LaunchUtils;

namespace RalmeNix.Lesson.Language
{
	/// <summary>
	///     语言工厂
	/// </summary>
	static class LanguageFactory
	{
		private static StringKey _languageKeys;

		public static StringKey LanguageKeys
		{
			get
			{
				DispatcherUtils.Invoke(() =>
					{
						if (_languageKeys == null)
						{
							_languageKeys = new StringKey();
						}
					});

				return _languageKeys;
			}
		}
	}

	/// <summary>
	///     各个页面的语言key
	/// </summary>
	class StringKey : FrameworkElement, INotifyPropertyChanged
	{
		/// <summary>
		///     属性发生变化是产生
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		///     改变的参数
		/// </summary>
		/// <param name="e">事件</param>
		public void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, e);
			}
		}


		public string Lesson_DownloadError
		{
			get
			{
				// Each read repeats the resource lookup, so the text follows whatever resources
				// are current at that moment.
				return TryFindResource("Lesson_DownloadError").ToString();
			}
		}
	}
}
