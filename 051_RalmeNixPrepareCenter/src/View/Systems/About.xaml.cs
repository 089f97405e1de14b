/*
 * Shows the version: the constructor puts a localized label followed by
 * PrepareCenterBootstrapper.StrVersion into the Version text block.
 */
using System.Windows.Controls;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.PrepareCenter.View.Systems
{
    /// <summary>
    /// About.xaml 的交互逻辑
    /// </summary>
    public partial class About : UserControl
    {
        public About()
        {
            InitializeComponent();
            this.Version.Text = LanguageFactory.GetStringByKey("PrepareCenter_VersionNum") + PrepareCenterBootstrapper.StrVersion;
        }
        
    }
}
