/*
 * Supplies localized strings for this plug-in as properties that WPF can bind to. LanguageFactory
 * creates one StringKey on first use and hands back that same instance afterwards. Each property
 * getter looks its own key up in the resources reachable from that element and returns the text,
 * reading it afresh on every access. StringKey also implements INotifyPropertyChanged, so bindings
 * can be told to re-read the values.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using RalmeNix.GlobalLanguage;

namespace RalmeNix.ResourcePush.Language
{
    /// <summary>
    /// 语言键值对的工厂类
    /// </summary>
    static class LanguageFactory
    {
        /// <summary>
        /// Null until LanguageKeys is first read; the shown code never resets it afterwards.
        /// </summary>
        static StringKey _languageKeys = null;
        /// <summary>
        /// 语言的键值对的值
        /// </summary>
        public static StringKey LanguageKeys
        {
            get
            {
                // The ?? creates and stores the instance only while the field is still null, so
                // every later call returns the same object.
                return _languageKeys ?? (_languageKeys = new StringKey());
            }
        }
    }

    /// <summary>
    /// 语言的键值对
    /// </summary>
    class StringKey : FrameworkElement, INotifyPropertyChanged
    {
        #region 变化事件处理程序
        /// <summary>
        /// 变化事件处理程序
        /// </summary>
        /// <param name="e">PropertyChangedEventArgs 提供者</param>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // The null check is needed because invoking an event with no subscribers throws. The
            // getters below never raise this event; a caller must call OnPropertyChanged to make
            // bindings pick up changed resource text.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        #endregion

        #region 处理属性
        /// <summary>
        /// 执行 INotifyPropertyChanged 接口的请求
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region 非法字符
        /// <summary>
        /// 非法字符
        /// </summary>
        public string ResourcePush_NoRandom
        {
            // ToString is called on the lookup result directly, so the key must exist in a
            // dictionary reachable from this parentless element, such as application or theme
            // resources; the same holds for every property below.
            get
            {
                return this.TryFindResource("ResourcePush_NoRandom").ToString();
            }
        }
        #endregion

        #region 是否删除作答记录
        /// <summary>
        /// 是否删除作答记录
        /// </summary>
        public string ResourcePush_IsDeleteTaskRecord
        {
            get
            {
                return this.TryFindResource("ResourcePush_IsDeleteTaskRecord").ToString();
            }
        }
        #endregion  

        #region 上传成功
        /// <summary>
        /// 上传成功
        /// </summary>
        public string ResourcePush_UploadSuccess
        {
            get
            {
                return this.TryFindResource("ResourcePush_UploadSuccess").ToString();
            }
        }
        #endregion  

        #region 操作失败
        /// <summary>
        /// 操作失败
        /// </summary>
        public string ResourcePush_OperationFaile
        {
            get
            {
                return this.TryFindResource("ResourcePush_OperationFaile").ToString();
            }
        }
        #endregion

        #region 提示
        /// <summary>
        /// 提示
        /// </summary>
        public string ResourcePush_Prompt
        {
            get
            {
                return this.TryFindResource("ResourcePush_Prompt").ToString();
            }
        }
        #endregion  

        #region 已提交人数
        /// <summary>
        /// 已提交人数
        /// </summary>
        public string ResourcePush_SubmitPerson
        {
            get
            {
                return this.TryFindResource("ResourcePush_SubmitPerson").ToString();
            }
        }
        #endregion

        #region 参与人数
        /// <summary>
        /// 参与人数
        /// </summary>
        public string ResourcePush_JionPerson
        {
            get
            {
                return this.TryFindResource("ResourcePush_JionPerson").ToString();
            }
        }
        #endregion

        #region 未提交
        /// <summary>
        /// 未提交
        /// </summary>
        public string ResourcePush_NotSubmitted
        {
            get
            {
                return this.TryFindResource("ResourcePush_NotSubmitted").ToString();
            }
        }
        #endregion
        #endregion
    }
}
