/*
 * Ribbon split-button model that adds checked and checkable flags to MenuButtonData. Each setter
 * raises PropertyChanged only when the value actually changes, so bound views refresh without
 * extra notifications. The constructors pass the key, the optional text key and the
 * application-menu flag straight to the base.
 */
using System.ComponentModel;

namespace RalmeNix.BusinessCommon.Ribbon
{
	public class SplitButtonData : MenuButtonData
	{
		private bool _isChecked;

		private bool _isCheckable;

		public bool IsChecked
		{
			get
			{
				return _isChecked;
			}
			set
			{
				if (_isChecked != value)
				{
					_isChecked = value;
					OnPropertyChanged(new PropertyChangedEventArgs("IsChecked"));
				}
			}
		}

		public bool IsCheckable
		{
			get
			{
				return _isCheckable;
			}
			set
			{
				if (_isCheckable != value)
				{
					_isCheckable = value;
					OnPropertyChanged(new PropertyChangedEventArgs("IsCheckable"));
				}
			}
		}

		public SplitButtonData(string key, bool isApplicationMenu)
			: base(key, isApplicationMenu)
		{
		}

		public SplitButtonData(string key, string textKey, bool isApplicationMenu)
			: base(key, textKey, isApplicationMenu)
		{
		}
	}
}
