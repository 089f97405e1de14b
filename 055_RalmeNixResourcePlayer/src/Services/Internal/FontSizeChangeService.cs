using System.Windows;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.ResourcePlayer.Service;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl;

namespace RalmeNix.ResourcePlayer.Services.Internal
{
    /// <summary>
    /// 授课字号切换：每执行一次换到授课中心的下一个字号，并应用到授课中心所有的富文本（题目）显示。
    /// </summary>
    internal class FontSizeChangeService : IFontSizeChangeService
    {
        private readonly ResourceInfo _resourceInfo;

        public FontSizeChangeService(ResourceInfo resourceInfo)
        {
            _resourceInfo = resourceInfo;
        }

        public void Excute()
        {
            var fontSize = BusinessFactory.GetInstance().GetFontSizeService().GetNextTeacherCenterFontSize();
            // A size of zero or less means no next size is configured.
            if (fontSize > 0)
            {
                BindableRichTextBox.SetGlobalFontSize(fontSize, ResourceEnvironment.TeachCenter);
            }
        }

        public Visibility Visibility { get; set; }
    }
}
