/*
 * Question detail resource view that builds its XAML content and hands itself out as the UI
 * object, declaring through its attribute that it applies to all environments.
 */
using System;
using System.Windows.Controls; 
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.Resource.Other;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;

namespace RalmeNix.Question.View.QuetsionDetail
{
    [ResourceContract(
      UsageEnvironment = ResourceEnvironment.All,
      TypeHot = HotType.Parse,
      ShowType = ResourceShowType.Normal
      )]
    public partial class QuestionDetailControlxaml : UserControl, IResourceView, IWinFormHostable, IResourcePart, IDisposable
    {
        public QuestionDetailControlxaml()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 给UserControl设置数据源（ModelView）
        /// </summary>
        /// <param name="viewModel">需要绑定的ViewModel（MVVM模式）</param>
        public void SetViewModel(object viewModel)
        {}

        /// <summary>
        /// Returns this control itself rather than a wrapper, so callers place this instance
        /// directly.
        /// </summary>
        public UserControl GetUIObject()
        {
            return this;
        }

        /// <summary>
        /// Returning false reports that this control is not to be hosted inside WinForms.
        /// </summary>
        public bool IsWinFormHostable()
        {
            return false;
        }

        public void Dispose()
        {
        }
    }
}
