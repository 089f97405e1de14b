using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceCenter;
using AddinService.Enum.ResourcePlayer;
using MelroRex.LaunchUtils;
using Mono.Cecil;
using Record = RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity.RecordTypeEnum;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.ResourcePlayer.Component;
using Xunit;

namespace RalmeNix.Tests.ResourcePlayer
{
    // The keys openers build (hot type and format from the converters' rules, the caller's environment
    // and show type; a resource object opened as a dialog is looked up in the prepare centre's player,
    // PrepareCenter) against the contract table 025 writes for the built add-ins: every non-abstract
    // add-in class implementing a part interface, under each [ResourceContract] it carries or inherits
    // (055 ResourceDeriveClassStorage.Cache), looked up by the exact key, else with the format All
    // (GetDeriveClass). The add-ins are read as metadata: their WPF views do not load under Mono.
    public class OpenerKeysTests
    {
        private static readonly ComposePartType[] Parts =
        {
            ComposePartType.View, ComposePartType.ViewModel, ComposePartType.Editer, ComposePartType.LocalDownload,
            ComposePartType.Rename, ComposePartType.Preview, ComposePartType.Close, ComposePartType.TitleAction,
            ComposePartType.TitleView, ComposePartType.TitleViewModel, ComposePartType.PushResource,
            ComposePartType.PushVisible, ComposePartType.BookView, ComposePartType.Release, ComposePartType.ThirdPart
        };

        private static readonly Lazy<Dictionary<long, List<string>>> Table = new Lazy<Dictionary<long, List<string>>>(Build);

        // The registered classes 055's GetInstance can create: those with a public parameterless constructor.
        private static readonly HashSet<string> Creatable = new HashSet<string>();

        // 016 ResourceDetailsStorage's keys: the (hot type, show type) of each details class's contracts.
        private static readonly HashSet<string> Details = new HashSet<string>();

        private static string DetailsKey(CustomAttribute contract)
        {
            var hot = contract.ConstructorArguments.Count > 0 ? Convert.ToInt32(contract.ConstructorArguments[0].Value) : 0;
            var show = contract.ConstructorArguments.Count > 4 ? Convert.ToInt32(contract.ConstructorArguments[4].Value) : (int)ResourceShowType.Edit;
            foreach (var property in contract.Properties)
                if (property.Name == "TypeHot")
                    hot = Convert.ToInt32(property.Argument.Value);
                else if (property.Name == "ShowType")
                    show = Convert.ToInt32(property.Argument.Value);
            return hot + "/" + show;
        }

        private static Dictionary<long, List<string>> Build()
        {
            CoreFactory.GetInstance().GetAddinLoader().LoadAddIn(BuiltAddins.Folder, true);
            var paths = CoreFactory.GetInstance().ManifestMetaProvide().GetManifestMetaList().Values.OfType<IManifestMeta>()
                .Select(m => m.FullPath).Where(p => p != null && p.StartsWith(BuiltAddins.Folder) && File.Exists(p)).Distinct().ToList();
            var resolver = new DefaultAssemblyResolver();
            resolver.AddSearchDirectory(Path.GetDirectoryName(BuiltAddins.Folder));
            foreach (var dir in paths.Select(Path.GetDirectoryName).Distinct())
                resolver.AddSearchDirectory(dir);
            var table = new Dictionary<long, List<string>>();
            foreach (var path in paths)
            {
                var module = ModuleDefinition.ReadModule(path, new ReaderParameters { AssemblyResolver = resolver });
                foreach (var type in module.GetTypes().Where(t => t.IsClass && !t.IsAbstract))
                {
                    var chain = Chain(type).ToList();
                    var interfaces = new HashSet<string>(chain.SelectMany(t => t.Interfaces).SelectMany(i => Interfaces(i.InterfaceType)));
                    var contracts = chain.SelectMany(t => t.CustomAttributes).Where(a => a.AttributeType.Name == "ResourceContractAttribute").ToList();
                    if (type.Methods.Any(m => m.IsConstructor && !m.IsStatic && m.IsPublic && !m.HasParameters))
                        Creatable.Add(type.FullName);
                    if (interfaces.Contains("IResourceDetails"))
                        foreach (var contract in contracts)
                            Details.Add(DetailsKey(contract));
                    foreach (var part in Parts.Where(p => interfaces.Contains(EnumUtils.EnumToString(p))))
                        foreach (var contract in contracts)
                        {
                            var key = Key(contract, part);
                            if (!table.ContainsKey(key))
                                table[key] = new List<string>();
                            table[key].Add(type.FullName);
                        }
                }
            }
            return table;
        }

        private static IEnumerable<TypeDefinition> Chain(TypeDefinition type)
        {
            for (var t = type; t != null; t = Resolve(t.BaseType))
                yield return t;
        }

        private static IEnumerable<string> Interfaces(TypeReference reference)
        {
            yield return reference.Name;
            var definition = Resolve(reference);
            if (definition != null)
                foreach (var name in definition.Interfaces.SelectMany(i => Interfaces(i.InterfaceType)))
                    yield return name;
        }

        private static TypeDefinition Resolve(TypeReference reference)
        {
            try
            {
                return reference == null ? null : reference.Resolve();
            }
            catch (AssemblyResolutionException)
            {
                // WPF's and Windows Forms' base classes: none of them implements a part interface.
                return null;
            }
        }

        private static long Key(CustomAttribute contract, ComposePartType part)
        {
            Func<int, int, int> arg = (index, fallback) =>
                contract.ConstructorArguments.Count > index ? Convert.ToInt32(contract.ConstructorArguments[index].Value) : fallback;
            var values = new Dictionary<string, int>
            {
                { "TypeHot", arg(0, 0) }, { "TypeFile", arg(1, (int)FormatType.All) }, { "UsageEnvironment", arg(2, 0) },
                { "ShowType", arg(4, (int)ResourceShowType.Edit) }
            };
            foreach (var property in contract.Properties.Where(p => values.ContainsKey(p.Name)))
                values[property.Name] = Convert.ToInt32(property.Argument.Value);
            return EnumUnionKey.GetKey((HotType)values["TypeHot"], (FormatType)values["TypeFile"],
                (ResourceEnvironment)values["UsageEnvironment"], (ResourceShowType)values["ShowType"], part);
        }

        /// <summary>055's lookup: the exact key, else the same key with the format All; the classes registered under it.</summary>
        private static List<string> Find(HotType hot, FormatType format, ResourceEnvironment environment, ResourceShowType show, ComposePartType part)
        {
            List<string> found;
            if (Table.Value.TryGetValue(EnumUnionKey.GetKey(hot, format, environment, show, part), out found)
                || Table.Value.TryGetValue(EnumUnionKey.GetKey(hot, FormatType.All, environment, show, part), out found))
                return found;
            return new List<string>();
        }

        // The view each format family opens in (063), and its view model.
        private static readonly Dictionary<string, string[]> Families = new Dictionary<string, string[]>
        {
            { "mp4", new[] { "VideoViewOther", "VideoViewModel" } }, { "mp3", new[] { "AudioView", "AudioViewModel" } },
            { "png", new[] { "ImagerPalerOther", "ImagePlayerViewModel" } }, { "pdf", new[] { "PdfViewOther", "PDFViewModel" } },
            { "pptx", new[] { "PptView", "PptViewModel" } }, { "docx", new[] { "OfficeView", "OfficeViewModel" } },
            { "xlsx", new[] { "OfficeView", "OfficeViewModel" } }, { "txt", new[] { "TeachCenter.TextView", "TextViewModel" } },
            { "html", new[] { "WebpageView", "WebpageViewModel" } }, { "online", new[] { "WebpageView", "WebpageViewModel" } },
            { "swf", new[] { "FlashBrower", "FlashViewModel" } }, { "zhtml", new[] { "ZHtmlViewOther", "ZHtmlViewModel" } },
            { "zip", new[] { "TeachCenter.ZipPlayerView", "TeachCenter.ZipPlayerViewModel" } }
        };

        private static void Expect(List<string> failures, string opener, HotType hot, FormatType format, ResourceEnvironment environment,
            ResourceShowType show, string view, string viewModel)
        {
            var views = Find(hot, format, environment, show, ComposePartType.View);
            var viewModels = Find(hot, format, environment, show, ComposePartType.ViewModel);
            if (views.Distinct().Count() != 1 || !views[0].EndsWith("." + view) || viewModels.Distinct().Count() != 1
                || !viewModels[0].EndsWith("." + viewModel) || !Creatable.Contains(views[0]) || !Creatable.Contains(viewModels[0]))
                failures.Add(string.Format("{0}: {1}/{2}/{3}/{4} finds [{5}] [{6}], not {7} {8}", opener, hot, format, environment, show,
                    string.Join(",", views), string.Join(",", viewModels), view, viewModel));
        }

        [Fact]
        public void KeysTheOpenersBuildForTheKindsTheyReceiveFindTheViewEachMeans()
        {
            var types = BusinessFactory.GetInstance().GetResourceTypeService();
            var failures = new List<string>();
            Func<ResourceCenterJoint, IEnumerable<HotType>> hots = joint =>
                types.GetSubContentTypeListByHotType(joint).Select(types.GetHotTypeBySubContentType).Distinct();
            // What each opener receives: (hot type of the kind given the format, environment, show type).
            var openers = new List<Tuple<string, Func<FormatType, IEnumerable<HotType>>, ResourceEnvironment, ResourceShowType>>();
            Action<string, Func<FormatType, IEnumerable<HotType>>, ResourceEnvironment, ResourceShowType[]> add = (name, kind, env, shows) =>
            {
                foreach (var show in shows)
                    openers.Add(Tuple.Create(name, kind, env, show));
            };
            var centre = hots(ResourceCenterJoint.ResourceRepository).Concat(hots(ResourceCenterJoint.Courseware)).ToList();
            add("001 resource centre", f => centre, ResourceEnvironment.PrepareCenter, new[] { ResourceShowType.Default });
            add("001 resources for teaching", f => centre, ResourceEnvironment.Prepare, new[] { ResourceShowType.Video });
            // Library resources: the teaching window's side bar, pushed links and picture browser (011, 055,
            // 063), prepare-log resources (060), pushes (017), the works library (018), paper results (037).
            add("portal resource", f => hots(ResourceCenterJoint.ResourceRepository), ResourceEnvironment.Prepare, new[]
            {
                ResourceShowType.RST_NormalSurface, ResourceShowType.PlayControl, ResourceShowType.Preview, ResourceShowType.MIND_MAP_VERSION,
                ResourceShowType.JustPlayer, ResourceShowType.Average, ResourceShowType.Center, ResourceShowType.UserControl,
                ResourceShowType.Single, ResourceShowType.USERDEFINE, ResourceShowType.CourceBrowse
            });
            // An entry of a zip package (063 ZipInfoConverter), in the teaching window and as a dialog.
            add("063 zip entry", f => new[] { HotType.ZipPackage }, ResourceEnvironment.Prepare, new[] { ResourceShowType.FullScreen });
            add("063 zip entry dialog", f => new[] { HotType.ZipPackage }, ResourceEnvironment.PrepareCenter, new[] { ResourceShowType.FullScreen });
            // The same as dialogs: 051's prepare centre home, 001's special library, 060's prepare-log
            // resources, 017's answers, 018's works, 037's statistics and results, 055's side bar editor.
            add("portal resource dialog", f => hots(ResourceCenterJoint.ResourceRepository), ResourceEnvironment.PrepareCenter, new[]
            {
                ResourceShowType.DataDetail, ResourceShowType.Window, ResourceShowType.DOC, ResourceShowType.Dialog, ResourceShowType.UserControl,
                ResourceShowType.AppWindow, ResourceShowType.Single, ResourceShowType.USERDEFINE, ResourceShowType.RST_EditSurface
            });
            // The teaching window's textbook: a hotspot carries 019's hot type of its resource (060
            // Epub2/3ForTeachcenterViewModel), the book's own hot points BookService's REVISE with a plain file
            // of their action type (BookPageViewModel, MultiHotPointView); their pictures go to the picture
            // browser as one list (below). As dialogs: a student's, and the epub2 prepare log's (Default).
            add("060 textbook hotspot", f => f == FormatType.Picture ? new HotType[0] : new[] { HotType.Video, HotType.REVISE }, ResourceEnvironment.Prepare, new[] { ResourceShowType.DefaultOrMult });
            add("060 book hot point dialog", f => new[] { HotType.REVISE }, ResourceEnvironment.PrepareCenter, new[] { ResourceShowType.Window, ResourceShowType.Default });
            add("060 epub3 plug-in", f => new[] { HotType.OpenExUrl }, ResourceEnvironment.Courseware, new[] { ResourceShowType.None });
            // 037 ResultPicListConverter: a JPG result is an image result, anything else an attachment.
            Func<FormatType, IEnumerable<HotType>> work = f => new[] { f == FormatType.JPG ? HotType.ImageResult : HotType.FileAddthingsAttach };
            add("017 work", work, ResourceEnvironment.Prepare, new[] { ResourceShowType.FULL_VERSION, ResourceShowType.MIND_MAP_VERSION });
            add("018 work", work, ResourceEnvironment.Teacher, new[] { ResourceShowType.AppWindow, ResourceShowType.UserControl });
            add("018/037 work", work, ResourceEnvironment.TeachCenter, new[]
            {
                ResourceShowType.ChangeView, ResourceShowType.Alone, ResourceShowType.Normal, ResourceShowType.BigWindow
            });
            add("037 work", work, ResourceEnvironment.Prepare, new[]
            {
                ResourceShowType.BigWindow, ResourceShowType.AttachOtherCtrl, ResourceShowType.AttachInternalPage
            });
            add("018/037 work dialog", work, ResourceEnvironment.PrepareCenter, new[]
            {
                ResourceShowType.UserControl, ResourceShowType.Alone, ResourceShowType.Default, ResourceShowType.BigWindow,
                ResourceShowType.AttachOtherCtrl, ResourceShowType.AttachSamePanel, ResourceShowType.AttachInternalPage
            });
            // 017 MessageReportConverter: a text answer is student text, any other file a student file.
            Func<FormatType, IEnumerable<HotType>> submission = f => new[] { f == FormatType.Text ? HotType.StudentText : HotType.StudentFile };
            add("017 submission", submission, ResourceEnvironment.Prepare, new[] { ResourceShowType.CurrentPage, ResourceShowType.COMPONENT, ResourceShowType.JustPlayer });
            add("017 submission dialog", submission, ResourceEnvironment.PrepareCenter, new[] { ResourceShowType.Customized });
            add("037 task attachment", f => new[] { HotType.FileAddthingsAttach }, ResourceEnvironment.Prepare, new[] { ResourceShowType.Om, ResourceShowType.Wps });
            add("032 answer file", f => new[] { HotType.User }, ResourceEnvironment.PlayerAssist, new[] { ResourceShowType.Preview });
            add("032 answer file", f => new[] { HotType.User }, ResourceEnvironment.Prepare, new[] { ResourceShowType.Preview });
            add("032 answer file dialog", f => new[] { HotType.User }, ResourceEnvironment.PrepareCenter, new[] { ResourceShowType.Preview });
            // Added files (002/023/037 FileExt, 024 a mind map's local file, 026/005 a question's note file, 039 a
            // vote's file), as dialogs and in the teaching window; the show types each opener passes.
            Func<FormatType, IEnumerable<HotType>> attached = f => new[] { HotType.Packages, HotType.Common_File, HotType.音视频, HotType.ReadTextbook };
            add("attachment dialog", attached, ResourceEnvironment.PrepareCenter, new[]
            {
                ResourceShowType.Medium, ResourceShowType.INTRO, ResourceShowType.Normal, ResourceShowType.ResourcesLibrary, ResourceShowType.Default,
                ResourceShowType.Preview, ResourceShowType.Main, ResourceShowType.INTERNAL_FORM
            });
            add("attachment", attached, ResourceEnvironment.Prepare, new[]
            {
                ResourceShowType.Inherit, ResourceShowType.Medium, ResourceShowType.INTRO, ResourceShowType.Integrated, ResourceShowType.Main,
                ResourceShowType.EXTERNAL_FORM, ResourceShowType.INTRODUCTION, ResourceShowType.OnlineExplore
            });
            // A topic's files (037 TopicEdit, TeacherTopicEdit) and a question's title video (026 TitleFileInfo), as
            // dialogs; a question's title file (005 QuestionTitleFileInfo) in the web player and the teaching window.
            add("037 topic file dialog", f => new[] { HotType.AtTaskPreviewTopic }, ResourceEnvironment.PrepareCenter, new[] { ResourceShowType.Default });
            add("037 teacher topic file dialog", f => new[] { HotType.Topic }, ResourceEnvironment.PrepareCenter, new[] { ResourceShowType.Normal });
            add("026 title file dialog", f => new[] { HotType.EduResource }, ResourceEnvironment.PrepareCenter, new[] { ResourceShowType.None });
            add("005 question title file dialog", f => new[] { HotType.Questions }, ResourceEnvironment.PLAYER_WEBAPP, new[] { ResourceShowType.Window });
            add("005 question title file", f => new[] { HotType.Questions }, ResourceEnvironment.Prepare, new[] { ResourceShowType.INTRODUCTION });
            // A child task's file browsed (046 ChildTaskBrowseViewModel): a dialog, or the teaching window in a micro course.
            var childTask = new[] { ResourceShowType.CloseAllOtherAndDisPlayOne, ResourceShowType.NotCloseAndDisPlayOne };
            add("046 child task file dialog", f => hots(ResourceCenterJoint.ResourceRepository), ResourceEnvironment.PrepareCenter, childTask);
            add("046 child task file", f => hots(ResourceCenterJoint.ResourceRepository), ResourceEnvironment.Prepare, childTask);
            // Library resources as dialogs: the cloud disks (005), the epub3 prepare log (060), 058's group
            // templates and 031's knowledge points (which play a sound as video under the hot type Audio).
            add("library resource dialog", f => hots(ResourceCenterJoint.ResourceRepository), ResourceEnvironment.PrepareCenter, new[]
            {
                ResourceShowType.ResourceListOpen, ResourceShowType.Normal, ResourceShowType.Preview, ResourceShowType.Run, ResourceShowType.PreviewAndDownLoad
            });
            add("031 knowledge point resource", f => f == FormatType.Audio ? new HotType[0] : hots(ResourceCenterJoint.ResourceRepository),
                ResourceEnvironment.PrepareCenter, new[] { ResourceShowType.InternalWin });
            add("001 cloud file", f => new[] { HotType.MyResource }, ResourceEnvironment.PrepareCenter, new[] { ResourceShowType.ShowUrl });
            add("060 epub3 plug-in dialog", f => new[] { HotType.OpenExUrl }, ResourceEnvironment.PrepareCenter, new[] { ResourceShowType.None });
            add("058 answer file", f => new[] { HotType.Auxiliary_question }, ResourceEnvironment.Prepare, new[] { ResourceShowType.COMPONENT });
            // A work opened as a file (018 WorksLibraryViewModelBase.ConvertToResourceInfo: OpenVideoFile,
            // 063 PictureBrowserView's play button; WorksEvaluateViewModel's video and other works), in class and as a dialog.
            add("018 work file", f => new[] { HotType.Video }, ResourceEnvironment.Prepare, new[] { ResourceShowType.Normal, ResourceShowType.Browse, ResourceShowType.UserControl });
            add("018 work file dialog", f => new[] { HotType.Video }, ResourceEnvironment.PrepareCenter, new[] { ResourceShowType.UserControl });
            foreach (var opener in openers)
                foreach (var family in Families)
                {
                    var format = types.GetFormatTypeByExt(family.Key);
                    foreach (var hot in opener.Item2(format))
                        Expect(failures, opener.Item1, hot, format, opener.Item3, opener.Item4, family.Value[0], family.Value[1]);
                }
            // Kinds with a view of their own, from the resource centre: mind maps and geometry boards.
            foreach (var env in new[] { ResourceEnvironment.PrepareCenter, ResourceEnvironment.Prepare })
            {
                var show = env == ResourceEnvironment.Prepare ? ResourceShowType.Video : ResourceShowType.Default;
                Expect(failures, "001 mind map", types.GetHotTypeBySubContentType("70003"), types.GetFormatTypeByExt("zip_mm"), env, show,
                    "MindMapEditorView", "MindMapEditorViewModel");
                Expect(failures, "001 geometry", types.GetHotTypeBySubContentType("70002"), types.GetFormatTypeByExt("gsp"), env, show,
                    "GeoPanelView", "GeoPanelViewModel");
                // Game exercises (058), online resources (056) and formulas (040), whatever file they carry.
                foreach (var family in Families.Keys)
                {
                    var format = types.GetFormatTypeByExt(family);
                    Expect(failures, "001 game exercise", types.GetHotTypeBySubContentType("110001"), format, env, show,
                        "GameExerciseFlashControl", "GameFlashControlViewModel");
                    Expect(failures, "001 online resource", types.GetHotTypeBySubContentType("40019"), format, env, show,
                        "BrowseOnlineRes", "ResOnlineOtherVm");
                    Expect(failures, "001 formula", types.GetHotTypeBySubContentType("70001"), format, env, show,
                        "FormulaEditView", "FormulaEditViewModel");
                }
                // The flow asks the details of a kind that needs them (016) under the caller's show type; the
                // game, online resource and formula views read nothing else (their paper, link, formula).
                var own = new[] { "110001", "40019", "70001" }.Select(types.GetHotTypeBySubContentType).ToList();
                foreach (var hot in centre.Concat(own))
                    if (EnumUtils.IsNeedQueryDetails(hot) ? !Details.Contains((int)hot + "/" + (int)show) : own.Contains(hot))
                        failures.Add(string.Format("{0}/{1}: no details class, or details not queried", hot, show));
            }
            // Meta lookups (no format): the teaching window's toolbar and courseware (011 LoadMedia, env
            // Prepare), the lesson package's courseware, the answer statistics of each task result, and a
            // courseware's prepare log opened with its editor (060 ShowCourseWare).
            var meta = new List<Tuple<HotType, FormatType, ResourceEnvironment, ResourceShowType, string, string>>();
            Action<HotType, ResourceShowType, string, string> tool = (hot, show, view, viewModel) =>
                meta.Add(Tuple.Create(hot, FormatType.None, ResourceEnvironment.Prepare, show, view, viewModel));
            tool(HotType.HandwritingTextbook, ResourceShowType.Top, "HandwrittenRecognitionView", "HandwrittenRecognitionViewModel");
            tool(HotType.Vote, ResourceShowType.Middle, "VoteTopicSelectView", "VoteTopicSelectViewModel");
            tool(HotType.Judge, ResourceShowType.Initself, "TeachResultSamrtExamView", "TeachResultSamrtExamViewModel");
            tool(HotType.ProjectionConfig, ResourceShowType.Middle, "ProjectionView", "ProjectionViewModel");
            tool(HotType.ScanCapture, ResourceShowType.Middle, "ScanCaptureView", "ScanCaptureViewModel");
            tool(HotType.MindMap, ResourceShowType.Top, "MindMapEditorView", "MindMapEditorViewModel");
            tool(HotType.GeometryPainting, ResourceShowType.Middle, "GeoPanelView", "GeoPanelViewModel");
            tool(HotType.DistinctResource, ResourceShowType.Middle, "WorksLibraryView", "WorksLibraryViewModel");
            tool(HotType.ClassWorkAwardRank, ResourceShowType.ShowWindow, "WorksRankingView", "WorksRankingViewModel");
            tool(HotType.TextbookChange, ResourceShowType.Middle, "BookSwitchView", "BookSwitchViewModel");
            tool(HotType.NormalBook, ResourceShowType.Full, "Epub2ForTeachcenterView", "Epub2ForTeachcenterViewModel");
            tool(HotType.NewWizardBook, ResourceShowType.Full, "Epub3ForTeachcenterView", "Epub3ForTeachcenterViewModel");
            tool(HotType.GraffitiBook, ResourceShowType.Average, "DefaultBookView", "DefaultBookViewModel");
            tool(HotType.Ppt, ResourceShowType.Average, "PptView", "PptViewModel");
            tool(HotType.AL_VOTE_TASK, ResourceShowType.CANTANTE, "TeachTaskResultToVote", "TeachTaskResultToVoteViewModel");
            foreach (var show in new[] { ResourceShowType.Average, ResourceShowType.Middle, ResourceShowType.Control })
                meta.Add(Tuple.Create(HotType.LessonFormat, FormatType.ResourcePackageFormat, ResourceEnvironment.Prepare, show, "PptView", "PptViewModel"));
            foreach (var statistics in new[]
            {
                Tuple.Create(HotType.StudentRatio, ResourceShowType.COMPONENT), Tuple.Create(HotType.ResultResourceAnalysis, ResourceShowType.Full),
                Tuple.Create(HotType.MultiAnswerRatioResult, ResourceShowType.Window), Tuple.Create(HotType.WORKRATIO, ResourceShowType.Other),
                Tuple.Create(HotType.QuestionReview, ResourceShowType.Preview), Tuple.Create(HotType.StuResultRatioTask, ResourceShowType.TeacherWindowMode),
                Tuple.Create(HotType.ResAnswerRatio, ResourceShowType.BigWindow)
            })
                tool(statistics.Item1, statistics.Item2, "StudentAnswerComparison", "StudentAnswerComparisonViewModel");
            // A ResourceInfo handed to the teach player is looked up as Teacher (055 ResoucePanelForTeachViewModel),
            // or as its caller's environment.
            foreach (var env in new[] { ResourceEnvironment.Teacher, ResourceEnvironment.Prepare })
            {
                meta.Add(Tuple.Create(HotType.PaperComparison, FormatType.None, env, ResourceShowType.Integrate,
                    "StudentAnswerComparison", "StudentAnswerComparisonViewModel"));
                meta.Add(Tuple.Create(HotType.PROJECT_PHOTOPROJECTION, FormatType.File, env, ResourceShowType.PlayControl,
                    "PhotoProjectionView", "PhotoProjectionViewModel"));
            }
            // The textbook's picture hotspots as one list (060 PictureInfoListConverter: PNG, the hotspot's hot type).
            meta.Add(Tuple.Create(HotType.Video, FormatType.PNG, ResourceEnvironment.Prepare, ResourceShowType.DefaultOrMult, "PictureBrowserView", "PictureBrowserViewModel"));
            // One format only: 037 suggestions' pictures, 002's swf and 037's pdf attachments, 031's sounds.
            meta.Add(Tuple.Create(HotType.Packages, FormatType.Picture, ResourceEnvironment.Prepare, ResourceShowType.PicBoard, "ImagerPalerOther", "ImagePlayerViewModel"));
            meta.Add(Tuple.Create(HotType.Packages, FormatType.Swf, ResourceEnvironment.PrepareCenter, ResourceShowType.Studying, "FlashBrower", "FlashViewModel"));
            meta.Add(Tuple.Create(HotType.Packages, FormatType.Pdf, ResourceEnvironment.PrepareCenter, ResourceShowType.Original, "PdfViewOther", "PDFViewModel"));
            meta.Add(Tuple.Create(HotType.Audio, FormatType.Video, ResourceEnvironment.PrepareCenter, ResourceShowType.InternalWin, "VideoViewOther", "VideoViewModel"));
            // 063's first-commit pairs: the picture browser and the prepare centre's zip player meet their view models.
            meta.Add(Tuple.Create(HotType.TeacherMultimedia, FormatType.Album, ResourceEnvironment.AutomaticTeaching, ResourceShowType.Edit, "PictureBrowserView", "PictureBrowserViewModel"));
            meta.Add(Tuple.Create(HotType.Packet, FormatType.Zip, ResourceEnvironment.All, ResourceShowType.Edit, "ZipPlayerViewRelease", "PrepareCenter.ZipPlayerViewModel"));
            // A picture in a question (005, also as a dialog) or a class test result (036).
            foreach (var env in new[] { ResourceEnvironment.Teacher, ResourceEnvironment.Prepare })
                foreach (var show in new[] { ResourceShowType.Internal, ResourceShowType.SingleFile })
                    meta.Add(Tuple.Create(HotType.Image, FormatType.Picture, env, show, "ImagerPalerOther", "ImagePlayerViewModel"));
            meta.Add(Tuple.Create(HotType.Image, FormatType.Picture, ResourceEnvironment.PrepareCenter, ResourceShowType.Exterior, "ImagerPalerOther", "ImagePlayerViewModel"));
            // A student's answer to one question of 005's answer statistics (a StudentAnswerParam), as a dialog and in class.
            meta.Add(Tuple.Create(HotType.ObjectivityResult, FormatType.None, ResourceEnvironment.PrepareCenter, ResourceShowType.InnerOpen,
                "QuestionStudentAnswerDetail", "QuestionStudentAnswerDetailViewModel"));
            meta.Add(Tuple.Create(HotType.Class, FormatType.None, ResourceEnvironment.Prepare, ResourceShowType.Dialog,
                "TeacherQuestionStudentAnswerDetail", "QuestionStudentAnswerDetailViewModel"));
            // A new mind map from the works library (018).
            meta.Add(Tuple.Create(HotType.MindMap, FormatType.None, ResourceEnvironment.classPlayer, ResourceShowType.None, "MindMapEditorView", "MindMapEditorViewModel"));
            meta.Add(Tuple.Create(HotType.HotControl, FormatType.None, ResourceEnvironment.tool, ResourceShowType.CommonView, "MindMapEditorView", "MindMapEditorViewModel"));
            meta.Add(Tuple.Create(types.GetHotTypeBySubContentType("20003"), types.GetFormatTypeByExt("epub"), ResourceEnvironment.PrepareCenter, ResourceShowType.Default,
                "Epub2PrepareLogView", "Epub2PrepareLogViewModel"));
            meta.Add(Tuple.Create(types.GetHotTypeBySubContentType("20004"), types.GetFormatTypeByExt("epub"), ResourceEnvironment.PrepareCenter, ResourceShowType.Default,
                "Epub3PrepareLogView", "Epub3PrepareLogViewModel"));
            // 037's answer statistics: a question's statistics (a PaperStaticParam) and a student's answers (a
            // StudentResultParam), as a dialog in the prepare centre's player or through 011 in class.
            foreach (var env in new[] { ResourceEnvironment.PrepareCenter, ResourceEnvironment.Prepare })
            {
                meta.Add(Tuple.Create(HotType.Paper_StudentStatistics, FormatType.None, env, ResourceShowType.Window, "PaperAnswerStaticsCtrl", "PaperAnswerStaticsViewModel"));
                meta.Add(Tuple.Create(HotType.StudentAnswerView, FormatType.None, env, ResourceShowType.Single, "PaperAnswerStaticsCtrl", "PaperAnswerStaticsViewModel"));
                foreach (var hot in new[] { HotType.Paper_AnswerDetail, HotType.Exercise_AnswerStatistics, HotType.Seam_AnswerStatistics,
                    HotType.ExerciseGame_AnswerStatistics, HotType.PaperStudentResult })
                    meta.Add(Tuple.Create(hot, FormatType.None, env, ResourceShowType.Window, "TeachStudentPaperResult", "StudentPaperReslutViewModel"));
                meta.Add(Tuple.Create(HotType.ExaminationClassResult, FormatType.None, env, ResourceShowType.Dialog, "TeachStudentPaperResult", "StudentPaperReslutViewModel"));
            }
            foreach (var hot in new[] { HotType.Answer, HotType.GameStudentAnswerView, HotType.LiveCourseExeciseAnswer, HotType.Subjective })
                meta.Add(Tuple.Create(hot, FormatType.None, ResourceEnvironment.PrepareCenter, ResourceShowType.Single, "TeachStudentPaperResult", "StudentPaperReslutViewModel"));
            // 001's "create exercise" (a paper, or a game exercise by its reserve) and "smart papers" open 058's paper panel.
            foreach (var hot in new[] { HotType.CreateTestPaper, HotType.SmartPaper })
                meta.Add(Tuple.Create(hot, FormatType.None, ResourceEnvironment.Paper, ResourceShowType.Edit, "PaperPanelControl", "PaperPanelControlViewModel"));
            // 058's homework list, as dialogs: a paper or game exercise browsed, and a homework record's answer results.
            meta.Add(Tuple.Create(HotType.TestPaper, FormatType.Custom, ResourceEnvironment.PrepareCenter, ResourceShowType.Edit, "PreparePaperDetail", "PreparePaperDetailViewModel"));
            meta.Add(Tuple.Create(HotType.Game, FormatType.Custom, ResourceEnvironment.PrepareCenter, ResourceShowType.Edit, "GameExerciseFlashControl", "GameFlashControlViewModel"));
            meta.Add(Tuple.Create(HotType.TestPaper, FormatType.Custom, ResourceEnvironment.PrepareCenter, ResourceShowType.Browse, "PapperAnswerResult", "PapperAnswerResultViewModel"));
            // 046's "new English composition" opens the paper panel too.
            meta.Add(Tuple.Create(HotType.Essay, FormatType.None, ResourceEnvironment.Free, ResourceShowType.None, "PaperPanelControl", "PaperPanelControlViewModel"));
            // A question's "create topic" from its answer statistics (014, 005 with a CreateTopicParam): a dialog, or the teaching window's panel.
            meta.Add(Tuple.Create(HotType.QuestionConvertTopic, FormatType.None, ResourceEnvironment.PrepareCenter, ResourceShowType.Edit, "TopicEdit", "TopicEditViewModel"));
            meta.Add(Tuple.Create(HotType.PaperCreateTopic, FormatType.None, ResourceEnvironment.Prepare, ResourceShowType.PaperCreateTopic, "TeacherTopicEdit", "TopicEditViewModel"));
            // 011's classroom resource message (a PushResourceMessage) opens the push info.
            meta.Add(Tuple.Create(HotType.PROJECT_XMPPRESOURCE, FormatType.None, ResourceEnvironment.Prepare, ResourceShowType.Task, "PushFileInfoView", "PushInfoViewModel"));
            // Its subject tools' "new mind map" and "new geometry board" (001 CreateResource).
            meta.Add(Tuple.Create(HotType.MindMap, FormatType.None, ResourceEnvironment.MasterViceDesk, ResourceShowType.Default, "MindMapEditorView", "MindMapEditorViewModel"));
            meta.Add(Tuple.Create(HotType.GeoPanel, FormatType.None, ResourceEnvironment.MasterViceDesk, ResourceShowType.Default, "GeoPanelView", "GeoPanelViewModel"));
            // A work's mind map from the picture browser (063 PictureBrowserView's mind-map button, as 018's OpenMadMap).
            meta.Add(Tuple.Create(HotType.MindMap, types.GetFormatTypeByExt("zip_mm"), ResourceEnvironment.Prepare, ResourceShowType.Normal, "MindMapEditorView", "MindMapEditorViewModel"));
            // A word's animation from the handwriting panel (063 HandwrittenRecognitionViewModel.OpenWordsAnimation): its
            // details (AnimationDetials) are asked and give the zhtml, which the zhtml view shows.
            if (!EnumUtils.IsNeedQueryDetails(HotType.HandwrittenRecognition) || !Details.Contains((int)HotType.HandwrittenRecognition + "/" + (int)ResourceShowType.Animation))
                failures.Add("HandwrittenRecognition/Animation: no details class, or details not queried");
            meta.Add(Tuple.Create(HotType.HandwrittenRecognition, types.GetFormatTypeByExt("zhtml"), ResourceEnvironment.Prepare, ResourceShowType.Animation, "ZHtmlViewOther", "ZHtmlViewModel"));
            // 024: a mind map opened from a mind map's attachment (also under ExamQuestion, as the server sends it), as a
            // dialog or in the teaching window, and a student's result from the push result list.
            foreach (var hot in new[] { HotType.MindMap, HotType.ExamQuestion })
                meta.Add(Tuple.Create(hot, types.GetFormatTypeByExt("zip_mm"), ResourceEnvironment.PrepareCenter, ResourceShowType.Panel3, "MindMapReadOnlyView", "MindMapReadOnlyViewModel"));
            meta.Add(Tuple.Create(HotType.MindMap, types.GetFormatTypeByExt("zip_mm"), ResourceEnvironment.Prepare, ResourceShowType.Panel3, "MindMapReadOnlyView", "MindMapReadOnlyViewModel"));
            foreach (var env in new[] { ResourceEnvironment.StreamPlayPrepare, ResourceEnvironment.Prepare })
                meta.Add(Tuple.Create(HotType.MindMapResult, FormatType.MindMap, env, ResourceShowType.Tab, "MindMapReadOnlyView", "MindMapReadOnlyViewModel"));
            foreach (var m in meta)
                Expect(failures, "lookup", m.Item1, m.Item2, m.Item3, m.Item4, m.Item5, m.Item6);

            Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
            // No two classes share a key of one part: the player would take whichever it read first.
            Assert.Empty(Table.Value.Where(k => k.Value.Distinct().Count() > 1).Select(k => k.Key + ": " + string.Join(",", k.Value.Distinct())));
        }

        [Fact]
        public void CourseRecordsExamsAndAStudentsGameAnswerFindTheViewsThatReadThem()
        {
            // The server's record codes (017 asks 0-6 and 8) reach the names 017 TaskRecordViewModel and 037
            // OutdatedCourseRecordConverter switch on.
            Assert.Equal(Record.试卷, "2".StringToEnum<Record>());
            Assert.Equal(Record.Test, "2".StringToEnum<Record>());
            Assert.Equal(Record.Exercise, "3".StringToEnum<Record>());
            Assert.Equal(Record.ImageText, "0".StringToEnum<Record>());
            Assert.Equal(Record.Resource, "6".StringToEnum<Record>());
            var failures = new List<string>();
            var video = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt("mp4");
            // The converter's kinds, in the teaching window: a "0" record from 011 XmppService (Task) and 017's
            // record list (弹出窗口) open the push info, a "6" record too, a paper or homework its answer results.
            Expect(failures, "011 prepare lesson", HotType.CourseRecordPage, FormatType.None, ResourceEnvironment.Prepare, ResourceShowType.Task, "PushFileInfoView", "PushInfoViewModel");
            Expect(failures, "017 record", HotType.CourseRecordPage, FormatType.None, ResourceEnvironment.Prepare, ResourceShowType.弹出窗口, "PushFileInfoView", "PushInfoViewModel");
            Expect(failures, "017 record", HotType.FileAddthingsNolinkUrl, video, ResourceEnvironment.Prepare, ResourceShowType.弹出窗口, "PushFileInfoView", "PushInfoViewModel");
            foreach (var hot in new[] { HotType.CourseRecordQuestion, HotType.CourseRecordExercises })
                Expect(failures, "017 record", hot, FormatType.None, ResourceEnvironment.Prepare, ResourceShowType.弹出窗口, "TeachCenter.PapperAnswerResult", "PapperAnswerResultViewModel");
            // A "4" record opens the mind-map editor, an "8" record and a "6" picture push (PushFileInfoView's
            // JustPicturePlayer) the picture browser; 017's teaching activities preview each record (Preview).
            Expect(failures, "017 record", HotType.MindMap, FormatType.None, ResourceEnvironment.Prepare, ResourceShowType.弹出窗口, "MindMapEditorView", "MindMapEditorViewModel");
            Expect(failures, "017 record", HotType.PicBig, FormatType.Picture, ResourceEnvironment.Prepare, ResourceShowType.弹出窗口, "PictureBrowserView", "PictureBrowserViewModel");
            Expect(failures, "017 picture push", HotType.FileAddthingsNolinkUrl, FormatType.Picture, ResourceEnvironment.Prepare, ResourceShowType.JustPicturePlayer, "PictureBrowserView", "PictureBrowserViewModel");
            Expect(failures, "017 activity", HotType.CourseRecordPage, FormatType.None, ResourceEnvironment.Prepare, ResourceShowType.Preview, "PushFileInfoView", "PushInfoViewModel");
            Expect(failures, "017 activity", HotType.FileAddthingsNolinkUrl, video, ResourceEnvironment.Prepare, ResourceShowType.Preview, "PushFileInfoView", "PushInfoViewModel");
            Expect(failures, "017 activity", HotType.CourseRecordExercises, FormatType.None, ResourceEnvironment.Prepare, ResourceShowType.Preview, "TeachCenter.PapperAnswerResult", "PapperAnswerResultViewModel");
            Expect(failures, "017 activity", HotType.MindMap, FormatType.None, ResourceEnvironment.Prepare, ResourceShowType.Preview, "MindMapEditorView", "MindMapEditorViewModel");
            Expect(failures, "017 activity", HotType.PicBig, FormatType.Picture, ResourceEnvironment.Prepare, ResourceShowType.Preview, "PictureBrowserView", "PictureBrowserViewModel");
            // 058's homework record, as a dialog (HomeWorkMainViewModel.ShowRecordDetail).
            Expect(failures, "058 homework record", HotType.HtPaperCopyOrHomeWork, FormatType.Custom, ResourceEnvironment.PrepareCenter, ResourceShowType.Browse, "PrepareCenter.PapperAnswerResult", "PapperAnswerResultViewModel");
            // 002's exams (ExamInfoConverter: ExamPaper): the exam list's dialog and the smart exam report in class.
            Expect(failures, "002 exam list", HotType.ExamPaper, FormatType.None, ResourceEnvironment.PrepareCenter, ResourceShowType.ExamCenter, "PrepareCenter.PapperAnswerResult", "PapperAnswerResultViewModel");
            Expect(failures, "002 smart exam", HotType.ExamPaper, FormatType.None, ResourceEnvironment.Prepare, ResourceShowType.OtherType, "TeachCenter.PapperAnswerResult", "PapperAnswerResultViewModel");
            // 037 PapperAnswerResultViewModel's student game answer (GameExerciseAnswerResultConvert), as a dialog.
            Expect(failures, "037 game answer", HotType.AnswerGameResult, FormatType.None, ResourceEnvironment.PrepareCenter, ResourceShowType.RSTMagic, "TeachStudentPaperResult", "StudentPaperReslutViewModel");
            Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
            // The answer results read the paper results their details ask (GetPaperResultDetails).
            Assert.Empty(new[]
            {
                Tuple.Create(HotType.CourseRecordQuestion, ResourceShowType.弹出窗口), Tuple.Create(HotType.ExamPaper, ResourceShowType.ExamCenter),
                Tuple.Create(HotType.CourseRecordExercises, ResourceShowType.Preview), Tuple.Create(HotType.HtPaperCopyOrHomeWork, ResourceShowType.Browse),
                Tuple.Create(HotType.ExamPaper, ResourceShowType.OtherType)
            }.Where(k => !EnumUtils.IsNeedQueryDetails(k.Item1) || !Details.Contains((int)k.Item1 + "/" + (int)k.Item2)));
        }

        [Fact]
        public void AMindMapOpenedAsAStudentsResultOrUnderExamQuestionIsDownloadedForTheReadOnlyView()
        {
            // 016 ResourceFlowBiz downloads (and unzips) only a kind that needs it; 024 MindMapReadOnlyViewModel reads
            // the local folder the flow leaves in UriInfo.Uri.
            Assert.True(EnumUtils.IsNeedDownload(HotType.MindMapResult));
            Assert.True(EnumUtils.IsNeedDownload(HotType.ExamQuestion));
        }

        [Fact]
        public void AnSwfEntryOfAZipPackageInThePrepareCentreFindsTheFlashViewModel()
        {
            // 063 PrepareCenter/ZipPlayerViewModel.OpenNode opens an entry (ZipInfoConverter: ZipPackage) with PreLoad and None.
            Assert.Equal(new[] { "RalmeNix.GeneralFile.ViewModel.Public.FlashViewModel" },
                Find(HotType.ZipPackage, FormatType.Swf, ResourceEnvironment.PreLoad, ResourceShowType.None, ComposePartType.ViewModel).Distinct());
        }

        [Fact]
        public void AnMp3IsAnAudioFileThatTheAudioPanelAndViewTake()
        {
            var format = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt("mp3");

            Assert.Equal(FormatType.Audio, format);
            // 055 ResourcePlayerTeachService gives the audio panel to FormatType.MP3; 031 plays Sounds.
            Assert.Equal(FormatType.MP3, format);
            Assert.Equal(FormatType.Sounds, format);
            Assert.Equal(new[] { "RalmeNix.GeneralFile.View.Public.AudioView" }, Find(HotType.Video, format, ResourceEnvironment.Prepare, ResourceShowType.RST_NormalSurface, ComposePartType.View));
        }

        [Fact]
        public void AHotSpotDroppedOnAnEpubPageOpensFromThePrepareLogInItsFileView()
        {
            // 016 BookHotConverter: the hot type by the hot's sub-content code, the format by its extension; the epub2
            // prepare log opens it as Editor/Default, the epub3 one as Review/Run (060 Epub2/3PrepareLogView).
            var types = BusinessFactory.GetInstance().GetResourceTypeService();
            var failures = new List<string>();
            foreach (var family in Families)
            {
                var format = types.GetFormatTypeByExt(family.Key);
                foreach (var sub in new[] { "20001", "60005" })
                    Expect(failures, "060 epub2 prepare log hot", types.GetHotTypeBySubContentType(sub), format, ResourceEnvironment.Editor, ResourceShowType.Default, family.Value[0], family.Value[1]);
                Expect(failures, "060 epub3 prepare log hot", types.GetHotTypeBySubContentType("20001"), format, ResourceEnvironment.Review, ResourceShowType.Run, family.Value[0], family.Value[1]);
            }
            Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
        }

        [Fact]
        public void ACoursewareHotSpotInTheTeachingWindowFindsTheFileViewForItsFormat()
        {
            // 060 BookPageViewModel: a hotspot of a courseware (019's hot type of its code) through 011's LoadMedia
            // (env Prepare) as DefaultOrMult; its pictures go to the picture browser as one list (PictureInfoListConverter: PNG).
            var types = BusinessFactory.GetInstance().GetResourceTypeService();
            var courseware = types.GetHotTypeBySubContentType("60005");
            var failures = new List<string>();
            foreach (var family in Families.Where(f => f.Key != "png"))
                Expect(failures, "060 courseware hotspot", courseware, types.GetFormatTypeByExt(family.Key), ResourceEnvironment.Prepare, ResourceShowType.DefaultOrMult, family.Value[0], family.Value[1]);
            Expect(failures, "060 courseware pictures", courseware, FormatType.PNG, ResourceEnvironment.Prepare, ResourceShowType.DefaultOrMult, "PictureBrowserView", "PictureBrowserViewModel");
            Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
        }

        [Fact]
        public void APictureWorkOpensInThePictureBrowserWhileAPictureFileKeepsTheImagePlayer()
        {
            // 018 WorksLibraryViewModelBase.OpenResource: a picture work (Video, the snapshot's format) with the works'
            // pictures as a list, through 011's LoadJustFile (env Prepare); a picture opened alone keeps the image player.
            var format = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByPath("snapshot.jpg");
            var failures = new List<string>();
            Expect(failures, "018 picture work", HotType.Video, format, ResourceEnvironment.Prepare, ResourceShowType.DefaultOrMult, "PictureBrowserView", "PictureBrowserViewModel");
            Expect(failures, "a picture file", HotType.Video, format, ResourceEnvironment.Prepare, ResourceShowType.Center, "ImagerPalerOther", "ImagePlayerViewModel");
            Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
        }

        [Fact]
        public void AMindMapCourseRecordAsksItsDetailsAndOpensTheEditorWithThem()
        {
            // 037 OutdatedCourseRecordConverter's kind for a "4" record, by its own rule.
            var meta = BuiltAddins.Scan(typeof(global::AddinService.Interface.TaskRecord.ITaskRecordServiceFactory));
            var converter = System.Reflection.Assembly.LoadFile(meta.FullPath).GetType("RalmeNix.TaskRecord.ResourceInfoConverter.OutdatedCourseRecordConverter");
            var record = (HotType)converter.GetMethod("GetHotType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(Activator.CreateInstance(converter), new object[] { "4" });
            // 016 ResourceFlowBiz asks 024 MindMapDetials for it under the caller's show type (017 TaskRecordViewModel's
            // 弹出窗口, TeachActivityViewModel's Preview) and downloads it; MindMapDetailConverter gives the details the
            // kind Course, under which the teaching window finds the editor, which opens the details' map.
            Assert.True(EnumUtils.IsNeedQueryDetails(record) && EnumUtils.IsNeedDownload(record));
            var failures = new List<string>();
            foreach (var show in new[] { ResourceShowType.弹出窗口, ResourceShowType.Preview })
            {
                Expect(failures, "017 mind-map record", HotType.Course, FormatType.None, ResourceEnvironment.Prepare, show, "MindMapEditorView", "MindMapEditorViewModel");
                if (!Details.Contains((int)record + "/" + (int)show))
                    failures.Add(string.Format("{0}/{1}: no details class", record, show));
            }
            Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
            // The other mind-map openers hand MindMap under show types MindMapDetials does not answer (the resource
            // centre's Default, a student's result's Tab): it asks no details, so their flow goes on to the view.
            Assert.False(EnumUtils.IsNeedQueryDetails(HotType.MindMap));
        }

        [Fact]
        public void AStudentsAnswersFromThePrepareCentresPaperResultsAskTheirDetails()
        {
            // 037 PrepareCenter/PapperAnswerResult opens a submitted student's answers as PaperStudentResult/Window with a
            // StudentResultParam, as a dialog (learnPerform) or in the teaching window; 016 asks 058
            // PaperStudentResultDetials, which reads that parameter, and StudentPaperReslutViewModel.SetResourceInfo loads
            // the answers it finds in ResourceDetails.
            var failures = new List<string>();
            foreach (var env in new[] { ResourceEnvironment.learnPerform, ResourceEnvironment.Prepare })
                Expect(failures, "037 student answers", HotType.PaperStudentResult, FormatType.None, env, ResourceShowType.Window,
                    "TeachStudentPaperResult", "StudentPaperReslutViewModel");
            Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
            Assert.True(EnumUtils.IsNeedQueryDetails(HotType.PaperStudentResult));
            Assert.Contains((int)HotType.PaperStudentResult + "/" + (int)ResourceShowType.Window, Details);
        }
    }
}
