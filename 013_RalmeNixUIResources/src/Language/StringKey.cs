/*
 * Exposes localized UI strings and one image as properties that XAML can bind to. Each getter
 * looks up a resource by key through TryFindResource on every read. Created by LanguageFactory,
 * the element sits outside any element tree, so lookups resolve from application resources.
 * Swapping those dictionaries changes later reads, but bound targets refresh only when
 * OnPropertyChanged is raised with the property name, or with an empty name for all properties.
 */
using RalmeNix.UIResources;
using System.Windows;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace RalmeNix.UIResources.Language
{
    public class StringKey : FrameworkElement, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each string getter calls ToString on the lookup result, so its key must exist. A missing
        /// key returns null, and ToString then throws.
        /// </summary>
        public string UIResources_Yes { get { return this.TryFindResource("UIResources_Yes").ToString(); } }

        public string UIResources_No { get { return this.TryFindResource("UIResources_No").ToString(); } }

        public string UIResources_Cancel { get { return this.TryFindResource("UIResources_Cancel").ToString(); } }

        public string UIResources_OK { get { return this.TryFindResource("UIResources_OK").ToString(); } }

        public string UIResources_Close { get { return this.TryFindResource("UIResources_Close").ToString(); } }

        public string UIResources_Append { get { return this.TryFindResource("UIResources_Append").ToString(); } }

        public string UIResources_Cover { get { return this.TryFindResource("UIResources_Cover").ToString(); } }

        public string UIResources_TerminationAndExit { get { return this.TryFindResource("UIResources_TerminationAndExit").ToString(); } }

        public string UIResources_Edit { get { return this.TryFindResource("UIResources_Edit").ToString(); } }

        public string UIResources_Input { get { return this.TryFindResource("UIResources_Input").ToString(); } }

        public string UIResources_Del { get { return this.TryFindResource("UIResources_Del").ToString(); } }

        public BitmapImage UIResources_NoBookCover
        {
            get
            {
                // Unlike the string getters, this one uses as, so a missing key or a resource that
                // is not a BitmapImage gives null.
                return this.TryFindResource("NoBookCover") as BitmapImage;

            }
        }



        /// <summary>
        /// 添加属性通知功能
        /// </summary>
        /// <param name="e"></param>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

    }

}
