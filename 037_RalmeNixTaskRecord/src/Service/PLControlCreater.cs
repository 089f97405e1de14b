/*
 * Builds the WPF preview tile for one student's task result: a bordered panel whose border, icon
 * and caption colors and text reflect the student's status. For submitted work, the tile shows the
 * snapshot image, the start of the text answer, or an answered label. The constructor looks up
 * theme brushes, icon geometry, font size and localized captions once. Every CreaterSnapShot call
 * reuses those values while creating a fresh control tree, so one instance can produce many tiles.
 */
using AddinService.Enum.ResourcePlayer;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using static MelroRex.LaunchUtils.StringUtils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RalmeNix.TaskRecord.Service
{
    /// <summary>
    /// 教学任务生成组件服务类
    /// </summary>
    public class PLControlCreater
    {

        //暂时使用原型的颜色（只修改此处即可修改所有相关文字和图标的颜色）
        readonly SolidColorBrush contentGrayBackgroundSolidColorBrush;
        /// <summary>
        /// These fields are filled once in the constructor. A resource key that is not found leaves
        /// its field null, and the font size falls back to 0.
        /// </summary>
        readonly Geometry iconInfoGeometry;
        readonly double FontSizeTSubTitle;
        readonly SolidColorBrush notJoinSolidColorBrush;
        readonly SolidColorBrush notReceiveSolidColorBrush;
        readonly SolidColorBrush notAnswerSolidColorBrush;
        readonly SolidColorBrush AnsweredSolidColorBrush;
        readonly string globalLanguageNotParticipating;
        readonly string globalLanguageNotReceived;
        readonly string globalLanguageNoAnswer;
        readonly string globalLanguageAnswered;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PLControlCreater()
        {
            // The detached FrameworkElement serves only as a lookup point for TryFindResource,
            // which then resolves keys from application-level and theme resources, since the
            // element has no parent.
            FrameworkElement noUse = new FrameworkElement();

            //暂时使用原型的颜色（只修改此处即可修改所有相关文字和图标的颜色）
            contentGrayBackgroundSolidColorBrush = noUse.TryFindResource("BackLightBlueBrush") as SolidColorBrush;
            iconInfoGeometry = noUse.TryFindResource("IconInfo") as Geometry;
            // The type check guards the unboxing cast below, which would throw if the resource
            // were missing or not a double.
            if (noUse.TryFindResource("FontSizeTSubTitle") is double)
            {
                FontSizeTSubTitle = (double)noUse.TryFindResource("FontSizeTSubTitle");
            }
            else
            {
                FontSizeTSubTitle = 0;
            }
            notJoinSolidColorBrush = noUse.TryFindResource("NotJoinBrush") as SolidColorBrush;
            notReceiveSolidColorBrush = noUse.TryFindResource("NotReceiveBrush") as SolidColorBrush;
            notAnswerSolidColorBrush = noUse.TryFindResource("NotAnswerBrush") as SolidColorBrush;
            AnsweredSolidColorBrush = noUse.TryFindResource("AnsweredBrush") as SolidColorBrush;

            // Captions are resolved once here, so a language switch after construction is not
            // reflected in tiles built by this instance.
            globalLanguageNotParticipating = LanguageFactory.GetStringByKey("GlobalLanguage_NotParticipating");
            globalLanguageNotReceived = LanguageFactory.GetStringByKey("GlobalLanguage_NotReceived");
            globalLanguageNoAnswer = LanguageFactory.GetStringByKey("GlobalLanguage_NoAnswer");
            globalLanguageAnswered = LanguageFactory.GetStringByKey("GlobalLanguage_Answered");
        }

        /// <summary>
        /// 生成快照预览内容区域
        /// </summary>
        /// <param name="stuInfo">预约课业-学生推送信息</param>
        /// <param name="emptySnapShotToNullValue">无快照返回NULL值</param>
        /// <returns>快照预览内容</returns>
        public object CreaterSnapShot(TaskResultStuInfo stuInfo, bool emptySnapShotToNullValue = false)
        {

#region 快照预览内容区域

            //图标
            Path imgTbSnapShotIcon = new Path()
            {
                Name = "ImgTbSnapShotIcon",
                Data = iconInfoGeometry,
                Width = 36,
                Height = 36,
                Stretch = Stretch.Uniform,
                Fill = notAnswerSolidColorBrush
            };

            //文字
            AiTextBlock tbSnapShotContent = new AiTextBlock()
            {
                Name = "TbSnapShotContent",
                Margin = new Thickness(0, 6, 0, 0),
                Foreground = notAnswerSolidColorBrush,
                Text = globalLanguageNoAnswer
            };
            // In the Communicate environment the icon grows from 36 to 44 and the caption uses the
            // theme subtitle size.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Communicate)
            {
                imgTbSnapShotIcon.Width = 44;
                imgTbSnapShotIcon.Height = 44;
                tbSnapShotContent.FontSize = FontSizeTSubTitle;
            }
            //水平排列
            StackPanel spSnapShotHorizontalView = new StackPanel()
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            spSnapShotHorizontalView.Children.Add(imgTbSnapShotIcon);
            spSnapShotHorizontalView.Children.Add(tbSnapShotContent);

            //无提交快照
            Border brdSnapShotView = new Border()
            {
                Background = contentGrayBackgroundSolidColorBrush,
                BorderBrush = notAnswerSolidColorBrush,
                BorderThickness = new Thickness(2)
            };
            brdSnapShotView.Child = new Grid();
            ((Grid)brdSnapShotView.Child).Children.Add(spSnapShotHorizontalView);

#endregion

            // A null stuInfo skips all status handling, and the default no-answer tile built above
            // is returned.
            if (stuInfo != null)
            {
                switch (stuInfo.status)
                {
                    // Statuses 0, 1 and 2 only recolor the default tile and swap its caption, then
                    // return at once. The snapshot handling after the switch therefore runs for
                    // status 3 alone.
                    case "0"://未参与
                        brdSnapShotView.BorderBrush = notJoinSolidColorBrush;
                        // The chained assignment gives the icon and the caption the same brush as
                        // the border.
                        imgTbSnapShotIcon.Fill = tbSnapShotContent.Foreground = brdSnapShotView.BorderBrush;
                        tbSnapShotContent.Text = globalLanguageNotParticipating;
                        return brdSnapShotView;
                    case "1"://未接收
                        brdSnapShotView.BorderBrush = notReceiveSolidColorBrush;
                        imgTbSnapShotIcon.Fill = tbSnapShotContent.Foreground = brdSnapShotView.BorderBrush;
                        tbSnapShotContent.Text = globalLanguageNotReceived;
                        return brdSnapShotView;
                    case "2"://未提交
                        brdSnapShotView.BorderBrush = notAnswerSolidColorBrush;
                        imgTbSnapShotIcon.Fill = tbSnapShotContent.Foreground = brdSnapShotView.BorderBrush;
                        tbSnapShotContent.Text = globalLanguageNoAnswer;
                        return brdSnapShotView;
                    case "3"://已提交
                        brdSnapShotView.BorderBrush = AnsweredSolidColorBrush;
                        brdSnapShotView.BorderThickness = new Thickness(2);
                        imgTbSnapShotIcon.Fill = tbSnapShotContent.Foreground = brdSnapShotView.BorderBrush;
                        // Icon and caption are detached so that the branch chosen after the switch
                        // can add back exactly the elements it needs.
                        spSnapShotHorizontalView.Children.Remove(imgTbSnapShotIcon);
                        spSnapShotHorizontalView.Children.Remove(tbSnapShotContent);
                        //快照路径是否为空
                        if (stuInfo.taskResult != null && String.IsNullOrEmpty(stuInfo.taskResult.snapShotUrl))
                        {
                            //空返回NULL
                            if (emptySnapShotToNullValue)
                            {
                                // Null is returned only when taskResult exists and its snapshot
                                // URL is empty, even if a text answer is present. With a null
                                // taskResult the call falls through to the answered label instead.
                                return null;
                            }
                        }
                        break;
                    default:
                        // Any other status string, including null, yields the default no-answer
                        // tile.
                        return brdSnapShotView;
                }
                //有图快照
                if (stuInfo.taskResult != null && !String.IsNullOrEmpty(stuInfo.taskResult.snapShotUrl))
                {
                    // The stored snapshot value is converted through ServerUriService into the URI
                    // string given to the icon.
                    string snapShot = ServerUriService.GetServerUriByRelativePathOrFileId(stuInfo.taskResult.snapShotUrl);
                    // 缩略图资源ID（学生作答图像URL）
                    AiIcon brdImgStuAns = new AiIcon
                    {
                        ShowMode = ShowModes.Integrate,
                        IconType = IconTypes.PreviewImage
                    };
                    brdImgStuAns.SetValue(AiIcon.ImageUriProperty, snapShot);
                    // Binding the thumbnail size one-way to the border's ActualWidth and
                    // ActualHeight keeps the image matching the tile as the tile is resized.
                    Binding bindingWidth = new Binding("ActualWidth")
                    {
                        Mode = BindingMode.OneWay,
                        Source = brdSnapShotView
                    };
                    brdImgStuAns.SetBinding(AiIcon.ThumbWidthProperty, bindingWidth);

                    Binding bindingHeight = new Binding("ActualHeight")
                    {
                        Mode = BindingMode.OneWay,
                        Source = brdSnapShotView
                    };
                    brdImgStuAns.SetBinding(AiIcon.ThumbHeightProperty, bindingHeight);
                    spSnapShotHorizontalView.Children.Add(brdImgStuAns);
                }
                //有文快照
                else if (stuInfo.taskResult != null && !String.IsNullOrEmpty(stuInfo.taskResult.resultContent))
                {
                    // The converted text is written back into the caller's taskResult, so it
                    // persists on stuInfo after this call.
                    stuInfo.taskResult.resultContent = stuInfo.taskResult.resultContent.CharsToSign();
                    //文字处理截取前200字符
                    tbSnapShotContent.Text = stuInfo.taskResult.resultContent.Length > 200
                        ? stuInfo.taskResult.resultContent.Substring(0, 200)
                        : stuInfo.taskResult.resultContent;
                    // Answers longer than 200 characters are cut; for example, a 350-character
                    // answer shows only its first 200. The text uses font size 8 with no margin so
                    // that more of it fits in the tile.
                    tbSnapShotContent.FontSize = 8;
                    tbSnapShotContent.Margin = new Thickness(0);
                    spSnapShotHorizontalView.Children.Add(tbSnapShotContent);
                }
                //已提交，快照为空的情况
                else
                {
                    // Reached when taskResult is null or has neither a snapshot URL nor text. The
                    // icon and caption are re-added, keeping the answered brush set earlier.
                    tbSnapShotContent.Text = globalLanguageAnswered;
                    spSnapShotHorizontalView.Children.Add(imgTbSnapShotIcon);
                    spSnapShotHorizontalView.Children.Add(tbSnapShotContent);
                }
            }
            // For status 3, the border is returned after one of the three branches above has
            // filled it.
            return brdSnapShotView;
        }
    }
}
