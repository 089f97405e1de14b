/*
 * A FrameworkElement that can raise PropertyChanged.
 */
using System.ComponentModel;
using System.Windows;

namespace RalmeNix.ResourceOnline.Language
{
    /// <summary>
    /// 字符串
    /// </summary>
    class StringKey:FrameworkElement,INotifyPropertyChanged
    {
        #region 实现属性更改接口
        /// <summary>
        /// 属性改变的处理
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, e);
        }
        #endregion
    }
}
