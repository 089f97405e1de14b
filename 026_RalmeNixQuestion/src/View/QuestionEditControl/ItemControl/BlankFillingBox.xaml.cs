/*
 * Code-behind for a user control whose only logic is building its XAML-defined content in the
 * constructor; it declares no handlers or state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using RalmeNix.BusinessCommon.HtmlService;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using static RalmeNix.Question.Language.LanguageFactory;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using Application = System.Windows.Application;
using Control = System.Windows.Controls.Control;
using UserControl = System.Windows.Controls.UserControl;
using RalmeNix.Question.ViewModel;
using System.Windows.Threading;
using RalmeNix.Question.View;
namespace RalmeNix.Question.View.QuestionEditControl.ItemControl
{
    /// <summary>
    /// BlankFillingBox.xaml 的交互逻辑
    /// </summary>
    public partial class BlankFillingBox : UserControl
    {
        public BlankFillingBox()
        {
            // InitializeComponent builds the element tree from the paired XAML, so named elements
            // are null until this call returns.
            InitializeComponent();
        }
    }
}
