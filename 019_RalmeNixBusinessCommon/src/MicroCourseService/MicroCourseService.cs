/*
 * Builds WPF placeholder visuals and chart data describing each student's state on a micro-course
 * task. The constructor resolves theme brushes, an icon geometry, a font size and localized labels
 * once. Both CreaterSnapShot overloads then assemble a bordered Grid holding an icon above a text
 * block, defaulting to the not-answered look. They restyle or replace that content according to
 * the student's status code "0" to "3". The answered case shows a formatted watch time for task
 * results and a thumbnail image for picture results. CreateChartData reuses the same labels and
 * the same status codes as item IDs for a four-slice chart.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using AddinService.Interface.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.MicroCurriculum;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Models;
using RalmeNix.UIResources.Enums;
using RalmeNix.JsonModel.WorksLibrary;
using MelroRex.LaunchUtils;
using System.Windows.Threading;

namespace RalmeNix.BusinessCommon.MicroCourseService
{
    /// <summary>
    /// Resources and labels are captured into fields at construction, so a theme or language
    /// switched afterwards is not reflected in visuals built by this instance.
    /// </summary>
    internal class MicroCourseService : IMicroCourseService
    {
        /// <summary>
        /// Each brush comes from a resource lookup with an as-cast, so it is null when the key is
        /// absent or holds another type; a null brush leaves the corresponding Fill, Foreground or
        /// border unpainted.
        /// </summary>
        private SolidColorBrush contentGaryBackgroundSolidColorBrush;
        private Geometry iconInfoGeometry;
        private double FontSizeTSubTitle;
        private SolidColorBrush notJoinSolidColorBrush;
        private SolidColorBrush notReceiveSolidColorBrush;
        private SolidColorBrush notAnswerSolidColorBrush;
        private SolidColorBrush AnsweredSolidColorBrush;
        private SolidColorBrush DeleteSolidColorBrush;

        private string globalLanguageNotParticipating;
        private string globalLanguageNotReceived;
        private string globalLanguageNoAnswer;
        private string globalLanguageAnswered;
        private string globalLanguageDelete;

        /// <summary>
        /// A detached FrameworkElement has no parent, so TryFindResource on it falls through to
        /// application-level and theme resources; keys defined only in some window or control scope
        /// are not found.
        /// </summary>
        public MicroCourseService()
        {
            //想定先不管作用域
            FrameworkElement fe = new FrameworkElement();

            contentGaryBackgroundSolidColorBrush = fe.TryFindResource("BackLightBlueBrush") as SolidColorBrush;
            iconInfoGeometry = fe.TryFindResource("IconInfo") as Geometry;

            // The font size is taken only when the resource is a boxed double; any other value or
            // a missing key falls back to 0.
            if (fe.TryFindResource("FontSizeTSubTitle") is double)
            {
                FontSizeTSubTitle = (double)fe.TryFindResource("FontSizeTSubTitle");
            }
            else
            {
                FontSizeTSubTitle = 0;
            }

            notJoinSolidColorBrush = fe.TryFindResource("NotJoinBrush") as SolidColorBrush;
            notReceiveSolidColorBrush = fe.TryFindResource("NotReceiveBrush") as SolidColorBrush;
            notAnswerSolidColorBrush = fe.TryFindResource("NotAnswerBrush") as SolidColorBrush;
            AnsweredSolidColorBrush = fe.TryFindResource("AnsweredBrush") as SolidColorBrush;
            DeleteSolidColorBrush = fe.TryFindResource("DeleteBrush") as SolidColorBrush;

            //多语言
            globalLanguageNotParticipating = LanguageFactory.GetStringByKey("GlobalLanguage_NotParticipating");
            globalLanguageNotReceived = LanguageFactory.GetStringByKey("GlobalLanguage_NotReceived");
            globalLanguageNoAnswer = LanguageFactory.GetStringByKey("GlobalLanguage_NoAnswer");
            globalLanguageAnswered = LanguageFactory.GetStringByKey("GlobalLanguage_Answered");
            globalLanguageDelete = LanguageFactory.GetStringByKey("GlobalLanguage_Deleted");
        }
        /// <summary>
        /// Produces the snapshot tile for a task result; with a null stuInfo or an unrecognized
        /// status the tile keeps its default not-answered icon, colour and label. bTeachMode
        /// enlarges the icon from 36 to 44 units square and applies the subtitle font size.
        /// </summary>
        public object CreaterSnapShot(TaskResultStuInfo stuInfo, bool bTeachMode = false)
        {
            Path iconPath = new Path()
            {
                Name = "ImgTbSnapShotIcon",
                Data = iconInfoGeometry,
                Width = 36,
                Height = 36,
                Stretch = Stretch.Uniform,
                Fill = notAnswerSolidColorBrush
            };
            AiTextBlock contentTb = new AiTextBlock()
            {
                Name = "TbSnapShotContent",
                Margin = new Thickness(0, 6, 0, 0),
                Foreground = notAnswerSolidColorBrush,
                Text = globalLanguageNoAnswer

            };

            if (bTeachMode)
            {
                iconPath.Width = 44;
                iconPath.Height = 44;
                contentTb.FontSize = FontSizeTSubTitle;
            }

            //图标+文本
            StackPanel panel = new StackPanel()
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
            panel.Children.Add(iconPath);
            panel.Children.Add(contentTb);

            Border titleBorder = new Border
            {
                Background = contentGaryBackgroundSolidColorBrush,
                BorderBrush = notAnswerSolidColorBrush,
                BorderThickness = new Thickness(2),
            };
            // The StackPanel is centred inside a Grid that fills the border, which keeps the icon
            // and label in the middle of whatever size the tile is given.
            titleBorder.Child = new Grid();
            (titleBorder.Child as Grid).Children.Add(panel);

            if (stuInfo != null)
            {
                switch (stuInfo.status)
                {
                    //未参加
                    case "0":
                        titleBorder.BorderBrush = notJoinSolidColorBrush;
                        // Chained assignment gives the icon, text and border the same brush, so
                        // each status is shown in a single colour.
                        iconPath.Fill = contentTb.Foreground = titleBorder.BorderBrush;
                        contentTb.Text = globalLanguageNotParticipating;
                        break;
                    //未接收到微课
                    case "1":
                        titleBorder.BorderBrush = notReceiveSolidColorBrush;
                        iconPath.Fill = contentTb.Foreground = titleBorder.BorderBrush;
                        contentTb.Text = globalLanguageNotReceived;
                        break;
                    //未作答
                    case "2":
                        titleBorder.BorderBrush = notAnswerSolidColorBrush;
                        iconPath.Fill = contentTb.Foreground = titleBorder.BorderBrush;
                        contentTb.Text = globalLanguageNoAnswer;
                        break;
                    //已作答
                    case "3":
                        titleBorder.BorderBrush = AnsweredSolidColorBrush;
                        iconPath.Fill = contentTb.Foreground = titleBorder.BorderBrush;
                        // Both default children are removed first so each branch below re-adds
                        // exactly what it shows: icon plus label when there is no result, or the
                        // label alone as a watch-time readout.
                        panel.Children.Remove(iconPath);
                        panel.Children.Remove(contentTb);


                        // A missing taskResult or empty resultContent means no recorded time, so
                        // the plain answered label is used.
                        if (stuInfo.taskResult == null || string.IsNullOrEmpty(stuInfo.taskResult.resultContent))
                        {
                            //用作答tb
                            contentTb.Text = globalLanguageAnswered;
                            panel.Children.Add(iconPath);
                            panel.Children.Add(contentTb);
                        }
                        else
                        {
                            // resultContent is handled as a count of seconds; double.Parse uses
                            // the current culture and throws FormatException on text that is not a
                            // number.
                            double rc = double.Parse(stuInfo.taskResult.resultContent);
                            // Splits into minutes and seconds: 125 gives s = 5 and m = (125 - 5) /
                            // 60 = 2. A fractional input keeps its fraction in s, so 125.5 gives s
                            // = 5.5.
                            double s = rc % 60;
                            double m = (rc - s) / 60;
                            String text;
                            // Each part under 10 gets a leading zero, so 125 becomes "02:05" and
                            // 725 becomes "12:05"; minutes are not capped at 59, so 3725 becomes
                            // "62:05".
                            if (m < 10)
                            {
                                if (s < 10)
                                {
                                    text = "0" + m + ":0" + s;
                                }
                                else
                                    text = "0" + m + ":" + s;
                            }
                            else
                            {
                                if (s < 10)
                                {
                                    text = m + ":0" + s;
                                }
                                else
                                    text = m + ":" + s;
                            }
                            
                            //显示观看时间
                            contentTb.Foreground = Brushes.Green;
                            // The readout overrides the status styling and any teach-mode font
                            // size: size 16 green text, no margin, centred across the label line
                            // and the time line built below.
                            contentTb.FontSize = 16;
                            contentTb.Margin = new Thickness(0);
                            contentTb.TextAlignment = TextAlignment.Center;
                            contentTb.Text = LanguageFactory.LanguageKeys.GlobalLanguage_Watchtime + "\n" + text;
                            panel.Children.Add(contentTb);
                        }

                        break;
                    default:
                        break;
                }
            }
            return titleBorder;
        }

        /// <summary>
        /// Produces the snapshot tile for a picture result, with the same default and teach-mode
        /// sizing as the task overload plus a half-unit top margin on the border. Unlike that
        /// overload it writes back to stuInfo, setting picName to a fixed placeholder text for
        /// statuses 0, 1 and 2 and for a deleted answered work.
        /// </summary>
        public object CreaterSnapShot(PictureInfo stuInfo, bool bTeachMode = false)
        {
            Path iconPath = new Path()
            {
                Name = "ImgTbSnapShotIcon",
                Data = iconInfoGeometry,
                Width = 36,
                Height = 36,
                Stretch = Stretch.Uniform,
                Fill = notAnswerSolidColorBrush
            };
            AiTextBlock contentTb = new AiTextBlock()
            {
                Name = "TbSnapShotContent",
                Margin = new Thickness(0, 6, 0, 0),
                Foreground = notAnswerSolidColorBrush,
                Text = globalLanguageNoAnswer

            };

            if (bTeachMode)
            {
                iconPath.Width = 44;
                iconPath.Height = 44;
                contentTb.FontSize = FontSizeTSubTitle;
            }

            //图标+文本
            StackPanel panel = new StackPanel()
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
            panel.Children.Add(iconPath);
            panel.Children.Add(contentTb);

            Border titleBorder = new Border
            {
                Background = contentGaryBackgroundSolidColorBrush,
                BorderBrush = notAnswerSolidColorBrush,
                BorderThickness = new Thickness(2),
                Margin = new Thickness(0, 0.5, 0, 0)
            };
            titleBorder.Child = new Grid();
            (titleBorder.Child as Grid).Children.Add(panel);

            if (stuInfo != null)
            {
                switch (stuInfo.status)
                {
                    //未参加
                    case "0":
                        // This assignment changes the caller's PictureInfo, so the caller observes
                        // the placeholder name after the call returns.
                        stuInfo.picName = "暂无作品";
                        titleBorder.BorderBrush = notJoinSolidColorBrush;
                        iconPath.Fill = contentTb.Foreground = titleBorder.BorderBrush;
                        contentTb.Text = globalLanguageNotParticipating;
                        break;
                    //未接收到微课
                    case "1":
                        stuInfo.picName = "暂无作品";
                        titleBorder.BorderBrush = notReceiveSolidColorBrush;
                        iconPath.Fill = contentTb.Foreground = titleBorder.BorderBrush;
                        contentTb.Text = globalLanguageNotReceived;
                        break;
                    //未作答
                    case "2":
                        stuInfo.picName = "暂无作品";
                        titleBorder.BorderBrush = notAnswerSolidColorBrush;
                        iconPath.Fill = contentTb.Foreground = titleBorder.BorderBrush;
                        contentTb.Text = globalLanguageNoAnswer;
                        break;
                    //已作答
                    case "3":
                        // Only isDel exactly "0" takes the deleted branch; a null or any other
                        // value is handled as a present work.
                        if (stuInfo.isDel == null || stuInfo.isDel != "0")
                        {
                            titleBorder.BorderBrush = AnsweredSolidColorBrush;
                            // Border thickness drops to 0 here, so the answered colour set just
                            // above is not drawn around the tile; it still colours the icon and
                            // label if they are re-added.
                            titleBorder.BorderThickness = new Thickness(0);
                            iconPath.Fill = contentTb.Foreground = titleBorder.BorderBrush;
                            panel.Children.Remove(iconPath);
                            panel.Children.Remove(contentTb);

                            // With a snapshot URL the tile shows a 200-wide thumbnail of at least
                            // 140 height instead of icon and label; without one it falls back to
                            // the answered icon and text.
                            if (!String.IsNullOrEmpty(stuInfo.snapshotUrl))
                            {
                                //显示作品缩略图
                                AiIcon picIcon = new AiIcon()
                                {
                                    HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                                    VerticalAlignment = System.Windows.VerticalAlignment.Center,
                                    Width = 200,
                                    MinHeight = 140,
                                    IconType = IconTypes.FinalWork
                                };

                                // The same resolved URI is given both to the icon's ImageUri and
                                // to its AiImage.SourceProperty value.
                                picIcon.ImageUri = ServerUriService.GetServerUriByRelativePathOrFileId(stuInfo.snapshotUrl);

                                String thumbUri = ServerUriService.GetServerUriByRelativePathOrFileId(stuInfo.snapshotUrl);
                                picIcon.SetValue(AiImage.SourceProperty, thumbUri);

                                panel.Children.Add(picIcon);

                                // ThumbHeight and ThumbWidth match the 140 by 200 layout size and
                                // are set after the icon is already in the panel.
                                picIcon.ThumbHeight = 140;
                                picIcon.ThumbWidth = 200;
                            }
                            else
                            {
                                //未截图
                                //用作答tb
                                contentTb.Text = globalLanguageAnswered;
                                panel.Children.Add(iconPath);
                                panel.Children.Add(contentTb);
                            }
                        }
                        else
                        {
                            // A deleted work keeps the default icon and label, recoloured with the
                            // delete brush and showing the deleted label.
                            stuInfo.picName = "暂无作品";
                            titleBorder.BorderBrush = DeleteSolidColorBrush;
                            iconPath.Fill = contentTb.Foreground = titleBorder.BorderBrush;
                            //删除
                            contentTb.Text = globalLanguageDelete;
                        }

                        break;
                    default:
                        break;
                }
            }
            return titleBorder;
        }



        /// <summary>
        /// Builds four chart items in the order answered, not answered, not received, not joined,
        /// with IDs "3" to "0" matching the status codes used by CreaterSnapShot. An item is
        /// checked when its ID equals chartSelectedItemId and enabled only when its count is
        /// positive, so a null or unknown ID checks none and a zero count leaves its item disabled.
        /// </summary>
        public ObservableCollection<AiChartItemData> CreateChartData(string chartSelectedItemId, ResultTask taskResult)
        {
            return new ObservableCollection<AiChartItemData>
            {
                new AiChartItemData
                {
                    ItemID="3",
                    ItemName = globalLanguageAnswered,
                    ItemValue = taskResult.answerCount,
                    ItemBrush = AiCharBrushes.Blue,
                    ChartItemIsChecked = chartSelectedItemId == "3",
                    ChartItemIsEnabled = taskResult.answerCount>0
                },
                 new AiChartItemData
                 {
                     ItemID="2",
                     ItemName = globalLanguageNoAnswer,
                     ItemValue = taskResult.notAnswerCount,
                     ItemBrush = AiCharBrushes.Purple,
                     ChartItemIsChecked = chartSelectedItemId == "2",
                     ChartItemIsEnabled = taskResult.notAnswerCount>0
                 },
                 new AiChartItemData
                 {
                     ItemID="1",
                     ItemName = globalLanguageNotReceived,
                     ItemValue = taskResult.notReceiveCount,
                     ItemBrush = AiCharBrushes.Red,
                     ChartItemIsChecked = chartSelectedItemId == "1",
                     ChartItemIsEnabled = taskResult.notReceiveCount>0
                 },
                 new AiChartItemData
                 {
                     ItemID="0",
                     ItemName = globalLanguageNotParticipating,
                     ItemValue = taskResult.notJoinCount,
                     ItemBrush = AiCharBrushes.Green,
                     ChartItemIsChecked = chartSelectedItemId == "0",
                     ChartItemIsEnabled = taskResult.notJoinCount>0
                 }
            };
        }
    }
}
