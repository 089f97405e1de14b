/*
 * Wraps a raw window handle so it can be passed where Windows Forms expects an IWin32Window.
 */
using System;
using System.Windows.Forms;

namespace RalmeNix.PrepareCenter.Converter
{
	public class IWin32WindowConverter:IWin32Window
	{
		IntPtr _hwnd;

		public IWin32WindowConverter(IntPtr handle)
		{
			_hwnd = handle;
		}

		public IntPtr Handle
		{
			get
			{
				return _hwnd;
			}
		}
	}
}
