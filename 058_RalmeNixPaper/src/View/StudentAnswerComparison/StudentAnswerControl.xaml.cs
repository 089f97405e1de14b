/*
 * Shows one student's answer. Its rich text box opens embedded audio and images on click. The
 * mouse-down handler hit-tests the click point and takes a file name from the Image found there.
 * It strips any query string and prefixes relative paths with the server base address. It then
 * builds a ResourceInfo and asks the teach-center service to play the file as an embedded
 * component.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Enum.Resource;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl;
using RalmeNix.Core;
using MelroRex.LaunchUtils;

namespace RalmeNix.Paper.View.StudentAnswerComparison
{
    /// <summary>
    /// StudentAnswerControl.xaml 的交互逻辑
    /// </summary>
    public partial class StudentAnswerControl : UserControl
    {
        public StudentAnswerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 客观题右边的RichText，需要响应音频和图片的点击事件，直接交互播放
        /// 音频的文件名放在Tag里（Uid为Audio），图片取Source，统一跳转处理。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyBoxTitle_OnOnRichTextBoxMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var rtb = sender as BindableRichTextBox;
            Point p = Mouse.GetPosition(rtb);
            if (rtb != null)
            {
                p = rtb.TranslatePoint(p, rtb);

                // InputHitTest returns the topmost element under the point. Only an Image is
                // handled; clicks on text or other elements do nothing.
                IInputElement element = rtb.InputHitTest(p);
                if (element is Image)
                {
                    var image = element as Image;
                    string fileName = "";
                    // An audio icon stores its file name in Tag. For other images the file name
                    // comes from the Source text.
                    if (image.Uid != null && image.Uid == "Audio")
                    {
                        fileName = image.Tag.ToString();
                    }
                    else if (image.Source != null && !string.IsNullOrEmpty(image.Source.ToString()))
                    {
                        fileName = image.Source.ToString();
                    }

                    if (string.IsNullOrEmpty(fileName))
                    {
                        return;
                    }

                    // Presence is checked with LastIndexOf, but the cut is made at the first "?".
                    // For example, "media/a.mp3?v=2" becomes "media/a.mp3".
                    if (fileName.LastIndexOf("?", StringComparison.Ordinal) != -1)
                    {
                        fileName = fileName.Substring(0, fileName.IndexOf("?", StringComparison.Ordinal));
                    }

                    // The extension is taken before any base address is prepended, and it sets
                    // both TypeFile and FileExtension.
                    string ext = FileHelper.GetFileExtNonePoint(fileName);

                    // RelativeOrAbsolute accepts both forms. A relative name such as "img/a.png"
                    // becomes ServerUriService.ApacheUrl followed directly by "img/a.png", with no
                    // separator inserted.
                    Uri uri = new Uri(fileName, UriKind.RelativeOrAbsolute);
                    if (!uri.IsAbsoluteUri)
                    {
                        fileName = ServerUriService.ApacheUrl + fileName;
                    }

                    // The file is described as a non-stream resource whose encrypt state comes
                    // from GetNotDecryption(). It is tagged Auxiliary_question and shown as a
                    // COMPONENT.
                    AddinService.Model.Resource.ResourceInfo info =
                                      new AddinService.Model.Resource.ResourceInfo()
                                      {
                                          UriInfo = new AddinService.Model.Resource.ResourceUriInfo()
                                          {
                                              IsStream = false,
                                              Uri = fileName
                                          },
                                          EncryptInfo = new AddinService.Model.Resource.ResourceEncryptInfo()
                                          {
                                              EncryptState = AddinService.Model.Resource.ResourceEncryptStatus.GetNotDecryption()
                                          },
                                          ShowType = AddinService.Enum.Resource.ResourceShowType.COMPONENT,
                                          TypeInfo = new AddinService.Model.Resource.ResourceTypeInfo()
                                          {
                                              TypeHot = HotType.Auxiliary_question,
                                              TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext),
                                              FileExtension = ext
                                          }
                                      };

                    // The service is fetched with a null argument, and the media is loaded as a
                    // COMPONENT with ResourceJoint.None at REMOTE level.
                    CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>(null).LoadMedia(info,
                                       AddinService.Enum.Resource.ResourceShowType.COMPONENT,
                                       null,
                                       AddinService.Enum.ResourcePlayer.ResourceJoint.None,
                                       AddinService.Enum.ResourcePlayer.ResourceLevel.REMOTE);
                }
            }
        }
    }
}
