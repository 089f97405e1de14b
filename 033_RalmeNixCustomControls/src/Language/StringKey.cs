/*
 * Exposes localized UI strings as read-only properties, each looked up at every read by a resource
 * key that matches its name, so bindings show text from whichever resources are loaded at that
 * moment.
 */
using System.ComponentModel;
using System.Windows;
namespace RalmeNix.CustomControls.Language
{
    internal class StringKey : FrameworkElement, INotifyPropertyChanged
    {
        /// <summary>
        /// TryFindResource searches from this element up through application and system resources
        /// and returns null when the key is absent, so each key must be defined somewhere reachable
        /// for ToString to succeed.
        /// </summary>
        public string CustomControls_DeleteConnection
        {
            get { return TryFindResource("CustomControls_DeleteConnection").ToString(); }
        }

        public string CustomControls_Processing
        {
            get { return TryFindResource("CustomControls_Processing").ToString(); }
        }

        public string CustomControls_EmptyTitle
        {
            get { return TryFindResource("CustomControls_EmptyTitle").ToString(); }
        }

        public string CustomControls_TitleExceed
        {
            get { return TryFindResource("CustomControls_TitleExceed").ToString(); }
        }

        public string CustomControls_Characters
        {
            get { return TryFindResource("CustomControls_Characters").ToString(); }
        }

        public string CustomControls_TotalQuestion
        {
            get { return TryFindResource("CustomControls_TotalQuestion").ToString(); }
        }


        public string CustomControls_Countdown
        {
            get { return TryFindResource("CustomControls_Countdown").ToString(); }
        }
        public string CustomControls_ReleaseTime
        {
            get { return TryFindResource("CustomControls_ReleaseTime").ToString(); }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Bindings re-read a getter only when this event names its property, so raising it after
        /// the resource dictionaries change lets displayed text pick up the new strings.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
    }
}
