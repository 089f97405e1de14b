/*
 * Turns students' submitted answers into resource records and WPF visuals for the answer-result
 * screens. GetStudentAnswerList and ResourceInfoConvert map single picture answers to ResourceInfo
 * entries with server URIs. ObjectConverter rebuilds the group and student list into
 * RatioGroupInfo/TaskResultModel objects, using GetStudentStatus, GetStudentEverCompared,
 * GetPicList and GetStudentAnswerSnapshot per student. SetAnswer and GetStudentAnswerSnapshot
 * build the visuals: state tiles from GetAnswerStateLogo, elapsed times from GetTimeConvert, image
 * thumbnails, or file-type icons from GetIconByName. Brushes and geometries come from resource
 * lookups on elements that are not in a visual tree, so they resolve only from application-level
 * or theme resources.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Model.Resource;
using AddinService.Model.Ratio;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.PushResource.getContentTaskAnswer;
using GroupInfo = RalmeNix.JsonModel.PushResource.getContentTaskAnswer.GroupInfo;
using RalmeNix.Resource.Service;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;


namespace RalmeNix.Resource.ViewModel
{
    public static class ViewModelHelp
    {
        /// <summary>
        /// Answer states that GetAnswerStateLogo draws as tiles, each with its own caption, icon
        /// and border colour.
        /// </summary>
        public enum AnswerState
        {
            Answered,
            NoAnswer,
            NotJoin,
            NotReceived
        }

        #region 将本组学生和组内学生作答记录转换为List
        /// <summary>
        /// Collects picture answers for every group. Only students with exactly one answer count,
        /// and only when that answer's file extension maps to FormatType.Picture; students with
        /// zero or several answers are skipped. Each record takes the given title in place of the
        /// file name, and the student's name as author. The list is empty when no student
        /// qualifies.
        /// </summary>
        public static List<ResourceInfo> GetStudentAnswerList(ObservableCollection<GroupInfo> contentPutGroupList, string title)
        {
            var resoureInfos = new List<ResourceInfo>();
            foreach (var g in contentPutGroupList)
            {
                if (g.student4GroupList.Any())
                {
                    foreach (var p in g.student4GroupList)
                    {
                        //一次                
                        if (p.contentAnswerList.Count() == 1)
                        {
                            var stuResult = p.contentAnswerList[0];
                            // A missing extension skips the student, so the type-service lookup
                            // only ever sees a non-empty extension.
                            string ext = FileUtils.GetFileExtNonePoint(stuResult.userAnswer);
                            //根据扩展名返回ppt，doc，txt，img类型
                            if (!string.IsNullOrEmpty(ext) && BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext) == FormatType.Picture)
                            {
                                var resourceInfo = ResourceInfoConvert(stuResult);
                                resourceInfo.Title = title;//这里将资源标题改为了问题的标题。
                                resourceInfo.AuthorName = p.studentName;
                                resoureInfos.Add(resourceInfo);
                            }
                        }
                    }
                }
            }
            return resoureInfos;
        }
        #endregion

        #region 单个ContentAnswerInfo转换为ResourceInfo
        /// <summary>
        /// Builds a ResourceInfo from one answer. Returns null when the answer or its userAnswer is
        /// null. Picture extensions get HotType.TypeImage and all others TypeTimu. The original
        /// answer object is kept in AddInfo.Reserve so callers can get back to it. The title is the
        /// file name without its extension, and the resource is marked as a non-stream resource
        /// that has not been decrypted.
        /// </summary>
        public static ResourceInfo ResourceInfoConvert(ContentAnswerInfo messReport)
        {
            var item = messReport;
            if (item == null || item.userAnswer == null)
            {
                return null;
            }
            string ext = FileUtils.GetFileExtNonePoint(item.userAnswer);
            FormatType typeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext);
            var resourceInfo = new ResourceInfo()
            {
                TypeInfo = new ResourceTypeInfo()
                {
                    TypeHot = typeFile == FormatType.Picture ? HotType.TypeImage : HotType.TypeTimu,
                    FileExtension = ext,
                    TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext)
                },
                AddInfo = new ResourceAddInfo()
                {
                    Reserve = item
                },
                EncryptInfo = new ResourceEncryptInfo()
                {
                    EncryptState = ResourceEncryptStatus.GetNotDecryption()
                },
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = false
                },
                Title = FileUtils.GetFileNameNoneExt(item.userAnswer)
            };

            // An empty userAnswer gets past the null check above, so the URI is only resolved when
            // there is an actual path or file id.
            if (!string.IsNullOrEmpty(item.userAnswer))
            {
                resourceInfo.UriInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(item.userAnswer);
            }

            return resourceInfo;
        }
        #endregion


        #region set UI
        //为提交上来的答案设置UI样式
        public static void SetAnswer(Border border, ContentAnswerInfo stuResult, ref StackPanel sp, double imgHeight = 72, double imgWidth = 98)
        {
            // A detached element is used only for resource lookups. With no parent it falls back
            // to application and theme resources, so a key missing there gives null.
            FrameworkElement fe = new FrameworkElement();

            border.BorderBrush = fe.TryFindResource("AnsweredBrush") as SolidColorBrush;

            string answer = stuResult.userAnswer;
            // Type "2" carries an elapsed time in whole seconds. The Answered tile shows it
            // formatted by GetTimeConvert; a non-integer value leaves the border without a new
            // child. Negative times render as empty text, because GetTimeConvert returns an empty
            // string for them.
            if (stuResult.answerType == "2")
            {
                int time;
                if (int.TryParse(answer, out time))
                {
                    AiTextBlock att = new AiTextBlock()
                    {
                        VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                        Foreground = fe.TryFindResource("AnsweredBrush") as SolidColorBrush,
                        FontWeight = time < 0 ? FontWeights.Normal : FontWeights.Bold,
                        FontSize = 14,
                        Text = GetTimeConvert(time.ToString())
                    };
                    // The tile is always 98×72 with no margin. imgWidth and imgHeight only size
                    // the icons in the file branches below.
                    border.Child = GetAnswerStateLogo(AnswerState.Answered, 98, 72, new Thickness(0), att);
                }
            }

            else if (stuResult.answerType == "4") //空答案
            {
                // An empty answer still counts as answered: the tile shows the tick and caption
                // with no extra child.
                border.Child = GetAnswerStateLogo(AnswerState.Answered, 98, 72, new Thickness(0));
            }
            else//拍照答案，文件类型
            {
                // Images and other files go into the caller's panel, not into the border, so the
                // border keeps whatever child it already had. sp is only added to and never
                // reassigned.
                if (FileUtils.IsImage(answer))
                {
                    string relativePath = ServerUriService.GetServerUriByRelativePathOrFileId(answer);
                    // TeachCenter environments use height-preferred display and all others fit the
                    // thumbnail in its container; every icon in this file follows the same rule.
                    var icon = new AiIcon()
                    {
                        ThumbWidth = imgWidth,
                        ThumbHeight = imgHeight,
                        IconType = IconTypes.Img,
                        ShowMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter ? ShowModes.HeightPreferred : ShowModes.InContainer
                    };
                    icon.SetValue(AiIcon.ImageUriProperty, relativePath);
                    sp.Children.Add(icon);
                }
                else
                {
                    AiIcon icon = new AiIcon()
                    {
                        ShowMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter ? ShowModes.HeightPreferred : ShowModes.InContainer,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                        VerticalAlignment = System.Windows.VerticalAlignment.Center,
                        IconCornerRadius = new CornerRadius(0),
                        Margin = new Thickness(1),
                        IconWidth = imgWidth,
                        IconHeight = imgHeight
                    };
                    // Non-image files show a generic icon for their format type rather than a
                    // preview.
                    icon.IconType = GetIconByName(answer);
                    sp.Children.Add(icon);
                }
            }
        }
        #endregion


        #region code mode
        //根据学生提交的答案设置样式（Image形式）
        public static Image GetImageByName(string imgName)
        {
            Image image = new Image();
            BitmapImage bitImage = new BitmapImage(new Uri("/RalmeNix.Resource;component/Themes/Image/" + imgName, UriKind.RelativeOrAbsolute));
            image.Height = 72;
            image.Width = 98;
            image.Margin = new Thickness(1);
            image.Source = bitImage;

            return image;
        }

        //学生信息框（拍照、未提交、未参与、未接收）
        public static FrameworkElement GetAnswerStateLogo(AnswerState state, double width, double height, Thickness margin, FrameworkElement exChild = null)
        {
            // White is the fallback border colour; each case below replaces it.
            SolidColorBrush scb = new SolidColorBrush(Colors.White);


            StackPanel sp = new StackPanel()
            {
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
            };

            // The green brush serves for both the tick fill and the Answered border, so the two
            // always match.
            SolidColorBrush greenBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#74CC66"));
            Path greenTick = new Path()
            {
                Fill = greenBrush,
                Stretch = Stretch.Uniform,
                Width = 24,
                Height = 16,
                Data = sp.TryFindResource("geo_Check1") as Geometry

            };
            Path pathInfo = new Path()
            {
                Width = 28,
                Height = 28,
                Stretch = Stretch.Uniform,
                Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#C5D3DF")),
                Data = sp.TryFindResource("IconInfo") as Geometry
            };
            TextBlock txblTips = new TextBlock()
            {
                FontSize = 14,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                Margin = new Thickness(0, 2, 0, 0),
                Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7D9AB2"))
            };

            // Answered shows a green tick, its caption and the optional extra child below it. The
            // other three states show a grey info icon and caption, and differ only in text and
            // border colour. exChild is ignored for those three states.
            switch (state)
            {
                case AnswerState.Answered:
                    txblTips.Text = LanguageFactory.GetStringByKey("GlobalLanguage_Answered");
                    sp.Children.Add(greenTick);
                    sp.Children.Add(txblTips);
                    if (exChild != null)
                    {
                        // The extra child's margin is overwritten to keep a fixed 2-unit gap under
                        // the caption.
                        exChild.Margin = new Thickness(0, 2, 0, 0);
                        sp.Children.Add(exChild);
                    }
                    scb = greenBrush;

                    break;

                case AnswerState.NoAnswer:
                    txblTips.Text = LanguageFactory.GetStringByKey("GlobalLanguage_NoAnswer");
                    sp.Children.Add(pathInfo);
                    sp.Children.Add(txblTips);
                    scb = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#C1D3E2"));

                    break;

                case AnswerState.NotJoin:
                    txblTips.Text = LanguageFactory.GetStringByKey("GlobalLanguage_NotParticipating");
                    sp.Children.Add(pathInfo);
                    sp.Children.Add(txblTips);
                    scb = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F59687"));

                    break;

                case AnswerState.NotReceived:
                    txblTips.Text = LanguageFactory.GetStringByKey("GlobalLanguage_NotReceived");
                    sp.Children.Add(pathInfo);
                    sp.Children.Add(txblTips);
                    scb = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7AC1F9"));

                    break;
            }
            // The state content is wrapped in a white box with a 2-unit coloured border, sized and
            // placed by the caller.
            Border bd = new Border()
            {
                BorderThickness = new Thickness(2),
                BorderBrush = scb,
                Background = new SolidColorBrush(Colors.White),
                Width = width,
                Height = height,
                Margin = margin,
                Child = sp
            };

            return bd;
        }

        //根据value返回Icon文件路径
        public static IconTypes GetIconByName(this string value)
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return IconTypes.Other;
            }

            string ext = FileUtils.GetFileExtNonePoint(value.ToString());
            FormatType typeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext.ToLower());
            return BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(HotType.TypeFile, typeFile);
        }

        /// <summary>
        /// Formats a number of seconds held in a string. Null or empty input gives "00:00";
        /// non-integer or negative input gives an empty string. Under one hour the hours part is
        /// cut off. For example, "75" becomes TimeSpan 00:01:15, and the text after the first colon
        /// is "01:15". "3700" has Hours = 1, so it stays "01:01:40".
        /// </summary>
        public static string GetTimeConvert(this string value)
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return "00:00";
            }

            int answerTime;
            if (!int.TryParse(value.ToString(), out answerTime) || answerTime < 0)
            {
                return string.Empty;
            }
            // The value already parsed above, so this conversion cannot fail here.
            answerTime = Convert.ToInt32(value.ToString());
            TimeSpan ts = new TimeSpan(0, 0, answerTime);
            var result = ts.ToString();
            if (ts.Hours == 0)
            {
                // The first colon follows the hours field, so the substring after it is minutes
                // and seconds.
                var colonIndex = ts.ToString().IndexOf(':');
                result = ts.ToString().Substring(colonIndex + 1);
            }
            return result;
        }
        #endregion


        #region 对象转换（答案统计结果页面）
        /// <summary>
        /// Extension method that builds the statistics model. Every group yields one entry, even
        /// when none of its students are selected. Only students with IsChoice set are added, each
        /// with status, comparison flag, picture list and a visual.
        /// </summary>
        public static ObservableCollection<RatioGroupInfo> ObjectConverter(this ObservableCollection<GroupInfo> contentPutGroupList)
        {
            var ratioGroupInfoList = new ObservableCollection<RatioGroupInfo>();

            foreach (var g in contentPutGroupList)
            {
                var ratioGroupInfo = new RatioGroupInfo()
                {
                    groupId = g.groupId,
                    groupName = g.groupName,
                    studentList = new ObservableCollection<TaskResultModel>()
                };

                foreach (var stu in g.student4GroupList.Where(o => o.IsChoice))
                {
                    var studentInfo = new TaskResultModel()
                    {
                        groupName = g.groupName,
                        status = GetStudentStatus(stu.contentAnswerList),
                        everCompared = GetStudentEverCompared(stu.contentAnswerList),
                        studentId = stu.studentId,
                        studentName = stu.studentName,
                        resultPicList = GetPicList(stu),
                        contentAnswerList = stu.contentAnswerList,
                        TaskType = "6"
                    };
                    // Several answers get a prebuilt snapshot visual. One or none keep only the
                    // first answer's raw userAnswer as a URL, or an empty string when there are no
                    // answers.
                    if (stu.contentAnswerList.Count>1)
                    {
                        studentInfo.SnapshotUi = GetStudentAnswerSnapshot(stu);
                    }
                    else
                    {
                        studentInfo.SnapShotUrl = stu.contentAnswerList.IsNotEmpty() ? stu.contentAnswerList[0].userAnswer : "";
                    }
                        
                    
                    ratioGroupInfo.studentList.Add(studentInfo);
                }

                ratioGroupInfoList.Add(ratioGroupInfo);
            }
            return ratioGroupInfoList;
        }
        
        //获取单个学生的状态
        public static string GetStudentStatus(List<ContentAnswerInfo> stuAnswers)
        {
            string status = "";
            if (stuAnswers == null || stuAnswers.Count < 1)
            {
                status = "2";    //尚未提交  
            }
            else
            {
                status = stuAnswers.Any(p => p.submitStatus == "1") ? "3" : "2";    //1:已提交应答信息  2：尚未提交
            }
            return status;
        }

        //判断学生提交答案方式（单次或多次）
        public static String GetStudentEverCompared(List<ContentAnswerInfo> stuAnswers)
        {
            string everCompared = "0";
            if (stuAnswers == null || stuAnswers.Count < 1)
            {
                everCompared = "0";
            }
            else if (stuAnswers.FindAll(p => p.everCompared == "1").Count > 0)
            {
                everCompared = "1";
            }
            return everCompared;
        }

        // ResultPicList 添加发起人信息（使用分享功能时用到
        public static ObservableCollection<ResultPicList> GetPicList(StudentAnswerInfo stuAnswerInfo)
        {
            var list = new ObservableCollection<ResultPicList>();
            if (stuAnswerInfo.contentAnswerList == null || stuAnswerInfo.contentAnswerList.Count < 1)
            {
                return list;
            }
            foreach (var info in stuAnswerInfo.contentAnswerList)
            {
                if (info.answerType == "1" && FileUtils.IsImage(info.userAnswer))
                {
                    list.Add(new ResultPicList()
                    {
                        resultPicPath = ServerUriService.GetServerUriByRelativePathOrFileId(info.userAnswer),
                        resultPicName = FileHelper.GetFileName(info.userAnswer),
                        publishId = info.putId,
                        createUserId = stuAnswerInfo.studentId,
                        createUserName = stuAnswerInfo.studentName
                    });
                }
            }
            return list;
        }

        /// <summary>
        /// Builds one framed visual summarising a student's answers. A null student or empty list
        /// gives an empty frame with the not-answered border. One answer fills the frame with that
        /// answer's state or content. More than one answer becomes a wrapped set of up to four
        /// 98×72 tiles.
        /// </summary>
        public static FrameworkElement GetStudentAnswerSnapshot(StudentAnswerInfo stuResults)
        {
            FrameworkElement fe = new FrameworkElement();
            //单张有单张的style 
            Border bd = new Border()
            {
                BorderThickness = new Thickness(2),
                BorderBrush = fe.TryFindResource("NotAnswerBrush") as SolidColorBrush,
                Background = fe.TryFindResource("BackLightBlueBrush") as SolidColorBrush
            };
            if (stuResults == null || stuResults.contentAnswerList.Count == 0)
            {
                return bd;
            }
            // The single answer starts out as an info icon with a "no answer" caption. Each failed
            // check below only changes the caption and border brush and returns early. Only a real
            // answer removes both and puts content in their place.
            if (stuResults.contentAnswerList.Count == 1)
            {
                Grid gContainer = new Grid();
                bd.Child = gContainer;
                bd.BorderThickness = new Thickness(2);
                StackPanel sp = new StackPanel()
                {
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                    VerticalAlignment = System.Windows.VerticalAlignment.Center,
                };
                gContainer.Children.Add(sp);
                ContentAnswerInfo stuResult = stuResults.contentAnswerList[0];
                Path pathInfo = new Path()
                {
                    Data = fe.TryFindResource("IconInfo") as Geometry,
                    Width = 36,
                    Height = 36,
                    Stretch = Stretch.Uniform,
                    Fill = fe.TryFindResource("IconBdBrush") as SolidColorBrush
                };
                AiTextBlock txblTips = new AiTextBlock
                {
                    Foreground = fe.TryFindResource("TextTipBrush") as SolidColorBrush,
                    Text = LanguageFactory.LanguageKeys.GlobalLanguage_NoAnswer,
                    Margin = new Thickness(0, 6, 0, 0)
                };
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
                {
                    // If the font-size resource is missing or not a double, the caption falls back
                    // to size 0.
                    txblTips.FontSize = fe.TryFindResource("FontSizeTContentHeader") is double ? (double)fe.TryFindResource("FontSizeTContentHeader") : 0;
                    pathInfo.Width = 44;
                    pathInfo.Height = 44;
                }

                sp.Children.Add(pathInfo);
                sp.Children.Add(txblTips);
                // A null entry in the list keeps the default "no answer" look.
                if (stuResult == null)
                {
                    return bd;
                }
                // Order matters: non-participation wins over unsubmitted, and unsubmitted wins
                // over not received. The multi-answer branch checks receipt before submission, so
                // the same record can be labelled differently in the two layouts.
                if (!string.IsNullOrEmpty(stuResult.isParticipate) && stuResult.isParticipate.Equals("0"))
                {
                    //未参与
                    txblTips.Text = LanguageFactory.LanguageKeys.GlobalLanguage_NotParticipating;
                    bd.BorderBrush = fe.TryFindResource("NotJoinBrush") as SolidColorBrush;
                    return bd;
                }
                if (stuResult.submitStatus == null || (!string.IsNullOrEmpty(stuResult.submitStatus) && stuResult.submitStatus.Equals("0")))
                {
                    //未提交
                    txblTips.Text = LanguageFactory.LanguageKeys.GlobalLanguage_NoAnswer;
                    bd.BorderBrush = fe.TryFindResource("NotAnswerBrush") as SolidColorBrush;
                    return bd;
                }
                if (stuResult.status == null || (!string.IsNullOrEmpty(stuResult.status) && stuResult.status.Equals("0")))
                {
                    //未接收
                    txblTips.Text = LanguageFactory.LanguageKeys.GlobalLanguage_NotReceived;
                    bd.BorderBrush = fe.TryFindResource("NotReceiveBrush") as SolidColorBrush;
                    return bd;
                }
                // An answer marked submitted and received but with no content is shown as not
                // participating.
                if (string.IsNullOrEmpty(stuResult.userAnswer))
                {
                    //未参与
                    txblTips.Text = LanguageFactory.LanguageKeys.GlobalLanguage_NotParticipating;
                    bd.BorderBrush = fe.TryFindResource("NotJoinBrush") as SolidColorBrush;
                    return bd;
                }
                sp.Children.Remove(pathInfo);
                sp.Children.Remove(txblTips);
                bd.BorderBrush = fe.TryFindResource("AnsweredBrush") as SolidColorBrush;
                string answer = stuResult.userAnswer;
                // A timed answer shows an "Answered" label with the formatted time beneath it. The
                // TeachCenter environment uses the subtitle font size, or 18 when that resource is
                // not a double. A non-integer value leaves the frame empty apart from its answered
                // border.
                if (stuResult.answerType == "2")
                {
                    int time;
                    if (int.TryParse(answer, out time))
                    {
                        AiTextBlock att = new AiTextBlock()
                        {
                            VerticalAlignment = System.Windows.VerticalAlignment.Center,
                            HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                            Foreground = fe.TryFindResource("AnsweredBrush") as SolidColorBrush,
                            FontWeight = FontWeights.Bold,
                            FontSize = 16,
                            Text = LanguageFactory.GetStringByKey("GlobalLanguage_Answered")
                        };
                        sp.Children.Add(att);
                        if (stuResult.answerType != "4")
                        {
                            AiTextBlock att2 = new AiTextBlock()
                            {
                                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                                Foreground = fe.TryFindResource("AnsweredBrush") as SolidColorBrush,
                                FontWeight = FontWeights.Bold,
                                FontSize = 16,//授课端采用18号字体
                            };
                            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
                            {
                                 att2.FontSize= fe.TryFindResource("FontSizeSubTitle") is double ? (double)fe.TryFindResource("FontSizeSubTitle") : 18;
                            }
                            att2.Text = GetTimeConvert(time.ToString());
                            sp.Children.Add(att2);
                        }
                            
                    }
                }
                //空答案
                else if (stuResult.answerType == "4")
                {
                    AiTextBlock att = new AiTextBlock()
                    {
                        VerticalAlignment = System.Windows.VerticalAlignment.Center,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                        Foreground = fe.TryFindResource("AnsweredBrush") as SolidColorBrush,
                        FontWeight = FontWeights.Bold,
                        FontSize = 16,
                        Text = LanguageFactory.GetStringByKey("GlobalLanguage_Answered")
                    };
                    sp.Children.Add(att);
                }
                else if (FileUtils.IsImage(answer))
                {
                    string relativePath = ServerUriService.GetServerUriByRelativePathOrFileId(answer);
                    AiIcon icon = new AiIcon()
                    {
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                        VerticalAlignment = System.Windows.VerticalAlignment.Center,
                        ShowMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter ? ShowModes.HeightPreferred : ShowModes.InContainer,
                        IconType = IconTypes.Img
                    };
                    icon.SetValue(AiIcon.ImageUriProperty, relativePath);
                    // The thumbnail size is bound one-way to the frame's actual size, so the image
                    // follows the frame after layout instead of using fixed dimensions.
                    var binding = new Binding("ActualWidth")
                    {
                        Mode = BindingMode.OneWay,
                        Source = bd
                    };
                    icon.SetBinding(AiIcon.ThumbWidthProperty, binding);
                    var binding2 = new Binding("ActualHeight")
                    {
                        Mode = BindingMode.OneWay,
                        Source = bd
                    };
                    icon.SetBinding(AiIcon.ThumbHeightProperty, binding2);

                    sp.Children.Add(icon);
                }
                else
                {
                    AiIcon icon = new AiIcon()
                    {
                        ShowMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter ? ShowModes.HeightPreferred : ShowModes.InContainer,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                        VerticalAlignment = System.Windows.VerticalAlignment.Center,
                        IconCornerRadius = new CornerRadius(0)
                    };
                    icon.IconType = GetIconByName(answer);
                    sp.Children.Add(icon);
                }
            }
            else
            {
                // Multi-answer layout. Each tile is 98×72, and at most four slots are used. With
                // more than four answers, only the first four are taken and the fourth slot
                // becomes a "more" tile showing the total count. For example, with 6 answers,
                // tiles for answers 1 to 3 appear, then a more tile reading "6". With exactly 4,
                // all four are drawn.
                double imgHeight = 72;
                double imgWidth = 98;
                int totalNum = stuResults.contentAnswerList.Count;
                const int viewNum = 4;
                var onlyFrom = false; //是否只返回前4张
                List<ContentAnswerInfo> needTask;
                bd.BorderThickness = new Thickness(1);
                bd.BorderBrush = fe.TryFindResource("ResultBdBrush") as SolidColorBrush;
                WrapPanel sp = new WrapPanel
                {
                    Orientation = System.Windows.Controls.Orientation.Horizontal
                };
                bd.Child = sp;
                if (totalNum > viewNum) //超过转换为4个
                {
                    needTask = new List<ContentAnswerInfo>();
                    for (int i = 0; i < viewNum; i++)
                    {
                        needTask.Add(stuResults.contentAnswerList[i]);
                    }
                    onlyFrom = true;
                }
                else
                {
                    needTask = stuResults.contentAnswerList;
                }

                int index = 0;
                foreach (var stuResult in needTask)
                {
                    // Reaching slot index 3 with a truncated list ends the loop after adding the
                    // more tile, so the fourth answer itself is never drawn.
                    if ((index == (viewNum - 1)) && onlyFrom) //3时
                    {
                        Border moreBd = GetMoreBd(totalNum, fe, imgHeight, imgWidth);
                        sp.Children.Add(moreBd);
                        break;
                    }

                    //未参与
                    if (stuResult.isParticipate == "0")
                    {
                        FrameworkElement fm2 = GetAnswerStateLogo(AnswerState.NotJoin, imgWidth, imgHeight, GetThickness(index));
                        sp.Children.Add(fm2);
                        index++;
                        continue;
                    }
                    //未接收
                    if (stuResult.status == null || (!string.IsNullOrEmpty(stuResult.status) && stuResult.status.Equals("0")))
                    {
                        FrameworkElement fm1 = GetAnswerStateLogo(AnswerState.NotReceived, imgWidth, imgHeight, GetThickness(index));
                        sp.Children.Add(fm1);
                        index++;
                        continue;
                    }

                    //未提交
                    if (stuResult.submitStatus == null || (!string.IsNullOrEmpty(stuResult.submitStatus) && stuResult.submitStatus.Equals("0")))
                    {
                        FrameworkElement fm = GetAnswerStateLogo(AnswerState.NoAnswer, imgWidth, imgHeight, GetThickness(index));
                        sp.Children.Add(fm);
                        index++;
                        continue;
                    }

                    if (string.IsNullOrEmpty(stuResult.userAnswer))
                    {
                        //未参与
                        FrameworkElement fm2 = GetAnswerStateLogo(AnswerState.NotJoin, imgWidth, imgHeight, GetThickness(index));
                        sp.Children.Add(fm2);
                        index++;
                        continue;
                    }
                    string answer = stuResult.userAnswer;
                    // A type "2" answer that does not parse to an integer adds no tile, but index
                    // still advances at the bottom. Later tiles then take the margin of the slot
                    // after it.
                    if (stuResult.answerType == "2")
                    {
                        int time;
                        if (int.TryParse(answer, out time))
                        {
                            AiTextBlock att = new AiTextBlock()
                            {
                                Foreground = fe.TryFindResource("AnsweredBrush") as SolidColorBrush,
                                FontSize = 14,
                                Text = GetTimeConvert(time.ToString()),
                                VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                            };
                            FrameworkElement fm = GetAnswerStateLogo(AnswerState.Answered, imgWidth, imgHeight, GetThickness(index), att);
                            sp.Children.Add(fm);
                        }
                    }
                    else if (stuResult.answerType == "4") //空答案
                    {
                        FrameworkElement fm = GetAnswerStateLogo(AnswerState.Answered, imgWidth, imgHeight, GetThickness(index));
                        sp.Children.Add(fm);
                    }
                    else if (FileUtils.IsImage(answer))
                    {
                        string relativePath = ServerUriService.GetServerUriByRelativePathOrFileId(answer);
                        AiIcon icon = new AiIcon()
                        {
                            ThumbWidth = imgWidth,
                            ThumbHeight = imgHeight,
                            Margin = GetThickness(index),
                            IconType = IconTypes.Img,
                            ShowMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter ? ShowModes.HeightPreferred : ShowModes.InContainer
                        };
                        icon.SetValue(AiIcon.ImageUriProperty, relativePath);
                        sp.Children.Add(icon);
                    }
                    //文件类型
                    else
                    {
                        AiIcon icon = new AiIcon()
                        {
                            ShowMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter ? ShowModes.HeightPreferred : ShowModes.InContainer,
                            HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                            VerticalAlignment = System.Windows.VerticalAlignment.Center,
                            IconCornerRadius = new CornerRadius(0),
                            IconHeight = imgHeight,
                            IconWidth = imgWidth,
                            Margin = GetThickness(index)
                        };
                        icon.IconType = GetIconByName(answer);
                        sp.Children.Add(icon);
                    }
                    index++;
                }
            }
            return bd;
        }

        /// <summary>
        /// Margins for slot positions. The pattern puts a 1-unit gap on the inner edges of a
        /// two-by-two arrangement: top-left, top-right, bottom-left, bottom-right. Any other index
        /// gets 1 on every side.
        /// </summary>
        private static Thickness GetThickness(int index)
        {
            switch (index)
            {
                case 0:
                    return new Thickness(0, 0, 1, 1);
                case 1:
                    return new Thickness(1, 0, 0, 1);
                case 2:
                    return new Thickness(0, 1, 1, 0);
                case 3:
                    return new Thickness(1, 1, 0, 0);
                default:
                    return new Thickness(1);
            }
        }


        //大于4张时放一个"..."
        private static Border GetMoreBd(int totalNum, FrameworkElement fe, double imgHeight, double imgWidth)
        {
            Border moreBd = new Border
            {
                Background = fe.TryFindResource("BackLightGreenBrush") as SolidColorBrush,
                Height = imgHeight,
                Width = imgWidth,
                Margin = new Thickness(1, 1, 0, 0)
            };
            StackPanel moreSp = new StackPanel
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Orientation = System.Windows.Controls.Orientation.Horizontal
            };
            Path pt = new Path
            {
                Data = fe.TryFindResource("IconMore") as Geometry,
                Width = 32,
                Height = 28,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Stretch = Stretch.Uniform,
                Fill = new SolidColorBrush(Color.FromRgb(255, 255, 255))
            };
            moreSp.Children.Add(pt);
            AiTextBlock moreTextBlock = new AiTextBlock()
            {
                Foreground = pt.Fill,
                Text = totalNum.ToString(),
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                FontSize = 20,
                Margin = new Thickness(10, 0, 0, 0)
            };
            moreSp.Children.Add(moreTextBlock);
            moreBd.Child = moreSp;
            return moreBd;
        }
        #endregion
        
    }
}
