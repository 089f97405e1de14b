/*
 * Drives a mind map editor control and connects it to the resource, save, push, attachment and
 * answer-import services of the host. SetResourceInfo builds the editor either empty, from a local
 * package, or through OpenMindMap, which may download the map of a push activity. Saving is a
 * chain: SaveMindMap packages the map, PackComplete sends the package with the metadata from
 * GetSaveMindMapReq, and SaveComplete refreshes the details and runs any queued _afterSaved
 * action, while _isSaveing blocks a second save until one of these steps ends. Pushing saves first
 * when the map has changed, then pushes to chosen groups or to the whole class. Attachment upload
 * and student-answer import each run as a chain of callbacks and BackgroundWorker steps that share
 * import and upload fields, and merged import state is written to a temp file on Dispose and read
 * back when the map is reopened.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using NetOffice.ExcelApi.Enums;
using AddinService.Attributes.Resource;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.ResourceUpload;
using AddinService.EventHandler.Resource;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Interface.TeachCenter;
using AddinService.Message;
using AddinService.Model.BusinessFramework;
using AddinService.Model.Resource;
using AddinService.Model.Xmpp;
using NorteTra.AiPlayer.AvCore;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.CommonUIControl.ReleaseControl;
using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.MindMap.getMindMapDetail;
using RalmeNix.JsonModel.MindMap.getPushMindMapResultList;
using RalmeNix.JsonModel.MindMap.monitorPushMindMap;
using RalmeNix.JsonModel.MindMap.monitorPushMindMapSubject;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.JsonModel.WorksLibrary;
using FileStatusEnum = RalmeNix.JsonModel.Public.Enum.FileStatusEnum;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.MindMap.Enums;
using RalmeNix.MindMap.Model;
using RalmeNix.MindMap.ResourceConvert;
using RalmeNix.MindMap.Service;
using RalmeNix.MindMap.View;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using Excel = NetOffice.ExcelApi;
using MindMapLanguage = RalmeNix.MindMap.Language.LanguageFactory;

namespace RalmeNix.MindMap.ViewModel
{
    /// <summary>
    /// Each ResourceContract attribute declares one combination of resource type, usage environment
    /// and show type that this view model is registered for, so the same editor serves lesson
    /// plans, the teaching center, preparation, the class player and the tool view.
    /// </summary>
    [ResourceContract(TypeHot = HotType.ResourceMindMap, UsageEnvironment = ResourceEnvironment.LessonPlan, ShowType = ResourceShowType.Normal)]
    [ResourceContract(TypeHot = HotType.ResourceMindMap, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Normal)]
    [ResourceContract(TypeHot = HotType.ResourceMindMap, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.ResourceMindMap, UsageEnvironment = ResourceEnvironment.LessonPlan, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.MindMap, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.MindMap, UsageEnvironment = ResourceEnvironment.MasterViceDesk, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.MindMap, UsageEnvironment = ResourceEnvironment.classPlayer, ShowType = ResourceShowType.None)]
    [ResourceContract(TypeHot = HotType.HotControl, UsageEnvironment = ResourceEnvironment.tool, ShowType = ResourceShowType.CommonView)]
    [ResourceContract(TypeHot = HotType.MindMap, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.弹出窗口)]
    public class MindMapEditorViewModel : ViewModelBase, IResourceViewModel, IResourcePart, IDisposable, IEditer, IRename, IResourcePush, IResourceClose
    {
        /// <summary>
        /// Only returned through MaxLength; nothing in this class checks titles against it.
        /// </summary>
        private const int DefaultMaxLength = 50;
        /// <summary>
        /// Extensions are lowercase and carry no dot. The list is used twice: CmdAddAttachmentExec
        /// turns it into the file-dialog filter, and CheckFileTypeAndLength compares the lowercased
        /// extension of the chosen file against it, so "PHOTO.JPG" passes as "jpg".
        /// </summary>
        private readonly List<string> SuppotFileTypes = new List<string> { "txt", "doc", "docx", "ppt", "pptx", "xls", "xlsx", "swf", "mp3", "mp4", "flv", "mov", "zip", "jpg", "png", "pdf", "gif", "zhtml", "avi", "wav" };
        /// <summary>
        /// _creatorId is compared with the login account in GetSaveMindMapReq and CanSaveExecute;
        /// it and _versionNum come from the map details after opening or saving.
        /// </summary>
        private string _creatorId;
        private string _versionNum;
        /// <summary>
        /// These four metadata fields, together with _subjectId and _termId, are filled by
        /// SaveProperties from the property panel and are sent both with the map save request and
        /// with attachment content in AddContent.
        /// </summary>
        private string _shareRange;
        private string _schoolSection;
        private string _gradeId;
        /// <summary>
        /// Root folder for images that CheckFileTypeAndLength shrinks; each compression writes into
        /// a timestamped subfolder below it.
        /// </summary>
        private readonly string CompressFileDir = SystemConstValue.TEMP_DATA_PATH + "\\CompressImage";
        private ICommand _addSubjectCmd;
        private ICommand _cmdAddAttachment;
        private ICommand _cmdAddMem;
        private ICommand _cmdChangeTextBlodProperty;
        private ICommand _cmdEditSubject;
        private ICommand _cmdModifyBGImage;
        private ICommand _cmdModifyStyles;
        /// <summary>
        /// Written only by SaveProperties; sent as the subject of the saved map and of uploaded
        /// attachments.
        /// </summary>
        private string _subjectId;
        private string _termId;
        /// <summary>
        /// The server code of the map, copied from the details after each open or save and sent
        /// back with the next save request.
        /// </summary>
        private string _mindMapCode;
        private string _mindMapTitle = string.Empty;
        /// <summary>
        /// Details of the saved map; null means the map has not been loaded from or saved to the
        /// server, which makes CanSaveExecute allow saving and CanSaveAsExecute refuse it. Pushing
        /// and AddResourceToCourseware read it after it is refreshed.
        /// </summary>
        private GetMindMapDetailResp _detailResp;
        private ResourceInfo _resourceInfo;
        /// <summary>
        /// Shared service for details, downloads, pushes and result lists; the save call itself
        /// goes through a fresh instance in PackComplete.
        /// </summary>
        private readonly MindMapLocalService _service = new MindMapLocalService();
        /// <summary>
        /// Latest student result list for the current push, set by RefreshAnswerResult and
        /// BeforeImportGetData and read by ShowResultList, MergeAll, CancelMergeAll and the
        /// merge-all worker.
        /// </summary>
        private GetPushMindMapResultListResp _resultListResp;
        /// <summary>
        /// Property items shown in the property panel; SaveProperties reads the user's choices back
        /// from this collection.
        /// </summary>
        private ObservableCollection<PropertyInfoModel> _propertyInfo = new ObservableCollection<PropertyInfoModel>();
        /// <summary>
        /// Answer-result view rebuilt on every ShowResultList call; the previous one is dropped
        /// first.
        /// </summary>
        private MindMapPushResultView pushResultView;
        /// <summary>
        /// Subject id chosen in the answer-result dialog; MindMapImport and the import worker both
        /// read it, so it must be set before MindMapImport runs.
        /// </summary>
        private int _importSubjectId;
        /// <summary>
        /// Set only by RecoverMerged when at least one saved subject had students; the recovery
        /// completion handler uses it to choose whether to reload subjects.
        /// </summary>
        private bool _isRecovered;
        /// <summary>
        /// Path the user picked in the file dialog; AddContent takes the display name and format
        /// from it, while size and MD5 come from _uploadFinalPath.
        /// </summary>
        private string _uploadFilePath;
        private string _uploadFinalPath;
        /// <summary>
        /// Media converter service resolved once in the constructor; used for media inspection,
        /// transcoding and stopping a running conversion on Dispose.
        /// </summary>
        private readonly IMediaConverterService ms;
        /// <summary>
        /// Created lazily in UpLoadRes and subscribed to OnUpDataComplete only at creation, so the
        /// handler is attached once however many uploads follow.
        /// </summary>
        private IUpLoadService _fileUp;
        /// <summary>
        /// Excel instance used to test spreadsheets for content; ReadExcel creates it on demand and
        /// the attachment worker closes it right after the check through CloseExcel.
        /// </summary>
        private Excel.Application app;
        /// <summary>
        /// Created per attachment upload and torn down in its completion handler; a second upload
        /// started before completion replaces the field.
        /// </summary>
        private BackgroundWorker _addAttachmentWorker;
        /// <summary>
        /// Backing field of SaveAsTitle; Rename and SaveAs keep it equal to the title.
        /// </summary>
        private string _saveAsTitle;
        private Visibility _editorToolbarVisibility;
        /// <summary>
        /// Re-entry guard for the save chain; SaveMindMap sets it and PackComplete or SaveComplete
        /// clear it on every way out, so a failure that skips those callbacks would leave saving
        /// blocked.
        /// </summary>
        private bool _isSaveing;
        private bool _isTaskRecordView;
        private Visibility _propertyCtrlVisible = Visibility.Collapsed;
        private Visibility _renameVisiable = Visibility.Collapsed;
        private Visibility _saveAsState;
        private Visibility _saveState;
        /// <summary>
        /// Id of the map being pushed; taken from the pushed resource and replaced by the new map
        /// id when a changed map is saved as a copy before pushing.
        /// </summary>
        private string _pushMapId;
        /// <summary>
        /// One-shot 500 ms timer that clears _isPushing, so Push ignores repeated calls within that
        /// window whether or not the previous push has finished.
        /// </summary>
        private System.Timers.Timer _timer;
        private bool _isPushing;
        /// <summary>
        /// Action queued by SaveMindMap and run by SaveComplete only after a successful save;
        /// failed saves drop out before reaching it.
        /// </summary>
        private Action _afterSaved;
        /// <summary>
        /// Shared import state: _importStudents is the list to download, _importIndex the next
        /// position, _importCount the total, and _importFiles maps each downloaded map data file to
        /// the student id passed with its download.
        /// </summary>
        private int _importCount;
        private int _importIndex;
        private List<Student> _importStudents;
        private Dictionary<string, string> _importFiles = new Dictionary<string, string>();
        /// <summary>
        /// Whether duplicate attachments are removed when merging; MergeAll always sets it to true.
        /// </summary>
        private bool _isDelRepeat;
        private BackgroundWorker _bgImportWorker;
        private BackgroundWorker _bgImportAllWorker;
        /// <summary>
        /// Push id used only to name the merge-info temp file; set through SetPushId and separate
        /// from the PushId property.
        /// </summary>
        public string _pushId;
        /// <summary>
        /// Set by CloseImport to stop the download chain of DownLoadFile at its next step.
        /// </summary>
        private bool _isBreak;
        private BackgroundWorker _recoverImportWorker;
        /// <summary>
        /// Distinct subject ids that have at least one student answer, rebuilt by MergeAll and
        /// CancelMergeAll.
        /// </summary>
        private List<string> _answerdSubjectIds;

        /// <summary>
        /// The media service has to exist before any attachment check or Dispose, because
        /// CheckMediaInfo, MediaConverter and Dispose call it without a null check.
        /// </summary>
        public MindMapEditorViewModel()
        {
            ms = BusinessFactory.GetInstance().GetmMediaConverterService();
        }

        /// <summary>
        /// An empty value marks a map that has not been saved; GetSaveMindMapReq then asks for a
        /// new map, and SaveAs clears it on purpose to save a copy.
        /// </summary>
        public string MindMapId { get; set; }

        /// <summary>
        /// Push activity id used to query student results; set when a map opens from a task record.
        /// </summary>
        public string PushId { get; set; }

        /// <summary>
        /// When empty, the getter creates and keeps a default title: the global mind map label
        /// followed by the current date and time as "-yyyyMMdd-HHmm".
        /// </summary>
        public string MindMapTitle
        {
            get
            {
                if (string.IsNullOrEmpty(_mindMapTitle))
                {
                    _mindMapTitle = LanguageFactory.LanguageKeys.GlobalLanguage_MindMap + DateTime.Now.ToString("-yyyyMMdd-") + DateTime.Now.ToString("HHmm");
                }
                return _mindMapTitle;
            }
            // The new value must not be null because it is trimmed. IsChanged is only turned on
            // here: if the editor is unchanged and the trimmed value differs from the stored title
            // it becomes true, and a title set to " Map " over "Map" leaves it false.
            set
            {
                if (MapEditor != null && !MapEditor.IsChanged)
                {
                    MapEditor.IsChanged = !_mindMapTitle.Equals(value.Trim());
                }
                _mindMapTitle = value.Trim();
                RaisePropertyChanged("MindMapTitle");
            }
        }

        /// <summary>
        /// Falls back to the backing field _mindMapTitle, not the property, so the generated
        /// default title appears here only after MindMapTitle has been read once.
        /// </summary>
        public string SaveAsTitle
        {
            get
            {
                if (string.IsNullOrEmpty(_saveAsTitle))
                {
                    _saveAsTitle = _mindMapTitle;
                }
                return _saveAsTitle;
            }
            set { _saveAsTitle = value; }
        }

        /// <summary>
        /// Filled from the class entry of the map details when opening from a task record; true
        /// when that entry's canResubmit is "1".
        /// </summary>
        public bool AllowResubmit { get; set; }

        /// <summary>
        /// Set to true when the answer-result dialog opens.
        /// </summary>
        public bool KeepRefresh { get; set; }

        public Visibility EditorToolbarVisibility
        {
            get { return _editorToolbarVisibility; }
            set
            {
                _editorToolbarVisibility = value;
                RaisePropertyChanged("EditorToolbarVisibility");
            }
        }

        public bool IsTaskRecordView
        {
            get { return _isTaskRecordView; }
            set
            {
                _isTaskRecordView = value;
                RaisePropertyChanged("IsTaskRecordView");
            }
        }

        /// <summary>
        /// Cached class id; the ClassId getter fills it lazily and PushClassAll overwrites it.
        /// </summary>
        private string _classId;

        /// <summary>
        /// Only in the teaching center is the class id taken from the VNC info, and only while the
        /// cache is still null, so a value set earlier wins.
        /// </summary>
        public string ClassId
        {
            get
            {
                if (_classId == null && ContextService.AddInDataCtx != null && ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
                {
                    _classId = ContextService.AddInDataCtx.VncInfo.classId;
                }
                return _classId;
            }
            set { _classId = value; }
        }

        private Controls.MindMap _mapEditor;

        public Controls.MindMap MapEditor
        {
            get { return _mapEditor; }
            set
            {
                _mapEditor = value;
                RaisePropertyChanged("MapEditor");
            }
        }

        private Visibility _teachStyleVisible;

        public Visibility TeachStyleVisible
        {
            get { return _teachStyleVisible; }
            set
            {
                _teachStyleVisible = value;
                RaisePropertyChanged("TeachStyleVisible");
            }
        }

        /// <summary>
        /// Passed to the answer-result view model when the dialog opens.
        /// </summary>
        private bool _isRecode;

        public bool IsRecode
        {
            get { return _isRecode; }
            set
            {
                _isRecode = value;
                RaisePropertyChanged("IsRecode");
            }
        }

        public ObservableCollection<PropertyInfoModel> MindMapProperties
        {
            get { return _propertyInfo; }
            set
            {
                _propertyInfo = value;
                RaisePropertyChanged("MindMapProperties");
            }
        }

        public Visibility PropertyCtrlVisible
        {
            get { return _propertyCtrlVisible; }
            set
            {
                _propertyCtrlVisible = value;
                RaisePropertyChanged("PropertyCtrlVisible");
            }
        }

        /// <summary>
        /// Becomes true once student answers have been merged into the canvas; Dispose then keeps
        /// the editor alive and SaveMergedInfo writes the merge state.
        /// </summary>
        public bool IsImportedAndMergedMap { get; set; }

        /// <summary>
        /// Guards the import and merge chains so MindMapImport and MergeAll start at most once
        /// until the current run releases it.
        /// </summary>
        public bool isMergeBusy { get; set; }

        public MindMapPushResultViewModel PushResultViewModel { get; set; }

        /// <summary>
        /// Computed from the selected subject each time it is read; CmdModifyStylesExec raises its
        /// change notification so bindings pick up a new selection.
        /// </summary>
        public bool IsBold
        {
            get
            {
                var subject = GetCurrentSubject();
                if (subject != null)
                {
                    return subject.subjectCharacter.IsBold == FontWeights.Bold;
                }
                return false;
            }
        }

        public MindMapColors FontColor
        {
            get
            {
                var curSub = GetCurrentSubject();
                string color;
                if (curSub != null)
                {
                    // A brush colour is printed as "#AARRGGBB"; uppercasing it and dropping the
                    // first three characters leaves RGB, so "#FFFF0000" becomes "#FF0000" before
                    // it is matched to an enum value. A value with no matching enum member falls
                    // back to ColorA.
                    color = curSub.subjectCharacter.SubjectContentColor.ToString().ToUpper();
                    color = color.Length > 3 ? "#" + color.Substring(3) : "";
                    try
                    {
                        return EnumUtils.StringToEnum<MindMapColors>(color);
                    }
                    catch
                    {
                        return MindMapColors.ColorA;
                    }
                }
                return MindMapColors.ColorA;
            }
            set
            {
                var strValue = EnumUtils.EnumToString(value);
                MapEditor.SetSubjectColor(strValue, OperateSetSubjectColor.FontColor);
            }
        }

        /// <summary>
        /// Same colour conversion as FontColor but on the frame colour; unknown colours and no
        /// selection both map to ColorNone. The setter applies the colour to the selection through
        /// the editor.
        /// </summary>
        public MindMapColors LineColor
        {
            get
            {
                var curSub = GetCurrentSubject();
                string color;
                if (curSub != null)
                {
                    color = curSub.FrameColor.ToString().ToUpper();
                    color = color.Length > 3 ? "#" + color.Substring(3) : "";
                    try
                    {
                        return EnumUtils.StringToEnum<MindMapColors>(color);
                    }
                    catch
                    {
                        return MindMapColors.ColorNone;
                    }
                }
                return MindMapColors.ColorNone;
            }
            set
            {
                var strValue = EnumUtils.EnumToString(value);
                MapEditor.SetSubjectColor(strValue, OperateSetSubjectColor.LineColor);
            }
        }

        /// <summary>
        /// Same conversion on the subject background; the setter passes the enum's string form to
        /// the editor as the background colour.
        /// </summary>
        public MindMapColors SubjectColor
        {
            get
            {
                var curSub = GetCurrentSubject();
                string color;
                if (curSub != null)
                {
                    color = curSub.SubjectBackColor.ToString().ToUpper();
                    color = color.Length > 3 ? "#" + color.Substring(3) : "";
                    try
                    {
                        return EnumUtils.StringToEnum<MindMapColors>(color);
                    }
                    catch
                    {
                        return MindMapColors.ColorNone;
                    }
                }
                return MindMapColors.ColorNone;
            }
            set
            {
                var strValue = EnumUtils.EnumToString(value);
                MapEditor.SetSubjectColor(strValue, OperateSetSubjectColor.Background);
            }
        }

        /// <summary>
        /// Reads the canvas background rather than a subject, so it works with no selection; a null
        /// MapEditor gives ColorNone.
        /// </summary>
        public MindMapColors WallColor
        {
            get
            {
                if (MapEditor != null)
                {
                    var wallColor = MapEditor.Background.ToString().ToUpper();
                    wallColor = wallColor.Length > 3 ? "#" + wallColor.Substring(3) : "";
                    try
                    {
                        return EnumUtils.StringToEnum<MindMapColors>(wallColor);
                    }
                    catch
                    {
                        return MindMapColors.ColorNone;
                    }
                }
                return MindMapColors.ColorNone;
            }
            set
            {
                var strValue = EnumUtils.EnumToString(value);
                // An empty enum string becomes black; ColorConverter returns a boxed Color, which
                // is cast back to build the brush.
                object brush = ColorConverter.ConvertFromString(string.IsNullOrEmpty(strValue) ? "#000000" : strValue);
                if (brush != null)
                {
                    var br = new SolidColorBrush((Color)brush);
                    MapEditor.SetWallPaperBackground(br);
                }
            }
        }

        /// <summary>
        /// The subject stores its frame style as a number converted through GetEnumbyNumber; with
        /// no selection the getter shows RoundedRect and the setter does nothing.
        /// </summary>
        public FrameStyle SubjectFrameStyle
        {
            get
            {
                var subject = GetCurrentSubject();
                if (subject != null)
                {
                    return EnumUtils.GetEnumbyNumber<FrameStyle>(subject.frameStyle);
                }
                return FrameStyle.RoundedRect;
            }
            set
            {
                if (MapEditor != null && MapEditor.CurChecked != null)
                {
                    MapEditor.SetSubjectFrameStyle((int)value);
                }
            }
        }

        /// <summary>
        /// Same pattern for the line style of child connections, with FilletPolyline shown when
        /// nothing is selected.
        /// </summary>
        public LineStyle SubjectLineStyle
        {
            get
            {
                var subject = GetCurrentSubject();
                if (subject != null)
                {
                    return EnumUtils.GetEnumbyNumber<LineStyle>(subject.childLineStyle);
                }
                return LineStyle.FilletPolyline;
            }
            set
            {
                if (MapEditor != null && MapEditor.CurChecked != null)
                {
                    MapEditor.SetSubjectLineStyle((int)value);
                }
            }
        }

        /// <summary>
        /// Each command is built the first time its property is read and reused after that, so
        /// bindings always get the same instance.
        /// </summary>
        public ICommand AddSubjectCmd
        {
            get { return _addSubjectCmd ?? (_addSubjectCmd = new RelayCommand<object>(AddSubjectCmdExecute, AddSubjectCmdCanExecute)); }
        }

        public ICommand CmdEditSubject
        {
            get { return _cmdEditSubject ?? (_cmdEditSubject = new RelayCommand(CmdEditSubjectExec, CmdEditSubjectCanExec)); }
        }

        public ICommand CmdChangeTextBlodProperty
        {
            get { return _cmdChangeTextBlodProperty ?? (_cmdChangeTextBlodProperty = new RelayCommand(ChangeTextBoldPropertyExecute)); }
        }

        public ICommand CmdAddMem
        {
            get { return _cmdAddMem ?? (_cmdAddMem = new RelayCommand(CmdAddMemExec, CmdAddMemCanExec)); }
        }

        public ICommand CmdModifyStyles
        {
            get { return _cmdModifyStyles ?? (_cmdModifyStyles = new RelayCommand<object>(CmdModifyStylesExec, CmdModifyStylesCanExec)); }
        }

        public ICommand CmdModifyBGImage
        {
            get { return _cmdModifyBGImage ?? (_cmdModifyBGImage = new RelayCommand(CmdModifyBGImageExec, CmdModifyBGImageCanExec)); }
        }

        public ICommand CmdAddAttachment
        {
            get { return _cmdAddAttachment ?? (_cmdAddAttachment = new RelayCommand(CmdAddAttachmentExec, CmdAddAttachmentCanExec)); }
        }

        /// <summary>
        /// The command parameter is an operation state number, and a parameter that is not numeric
        /// throws in Convert.ToInt32.
        /// </summary>
        private bool AddSubjectCmdCanExecute(object param)
        {
            int state = Convert.ToInt32(param);
            Subject subject = null;
            if (MapEditor != null && MapEditor.CurChecked != null)
            {
                subject = MapEditor.CurChecked.DataContext as Subject;
            }
            if (subject == null)
            {
                return false;
            }
            // State 5 is allowed only on an imported subject, and this path ignores the
            // merge-environment and root checks.
            if (MapEditor != null && state == 5 && subject.IsImportedSub && !MapEditor.IsModifySubject && CanChange()) return true;
            // Other states need a non-root selection unless the state is 1, and are blocked in the
            // merge environment or while a subject is being edited. With the root selected, state
            // 1 can run but state 2 returns false.
            if (MapEditor != null && (state == 1 || !MapEditor.IsRootSelected) && (!MapEditor.IsMergeEnvironment && !MapEditor.IsModifySubject)) return CanChange();
            return false;
        }

        /// <summary>
        /// The number is turned into OperateStates by parsing its text, so a number that no member
        /// names still parses to that raw value.
        /// </summary>
        private void AddSubjectCmdExecute(object param)
        {
            var paramInt = Convert.ToInt32(param);
            var type = (OperateStates)Enum.Parse(typeof(OperateStates), paramInt.ToString());
            MapEditor.OperationSubject(type, null);
        }

        /// <summary>
        /// Editing the selected subject's text needs a selection, no edit already in progress, and
        /// editing rights from CanChange.
        /// </summary>
        private bool CmdEditSubjectCanExec()
        {
            return MapEditor != null && MapEditor.CurChecked != null && !MapEditor.IsModifySubject && CanChange();
        }

        private void CmdEditSubjectExec()
        {
            MapEditor.ShowSubjectContentEdit();
        }

        private void ChangeTextBoldPropertyExecute()
        {
            MapEditor.ChangeTextBoldProperty();
        }

        /// <summary>
        /// Remarks and style changes share the same rule: no subject edit in progress and CanChange
        /// true.
        /// </summary>
        private bool CmdAddMemCanExec()
        {
            return MapEditor != null && !MapEditor.IsModifySubject && CanChange();
        }

        private void CmdAddMemExec()
        {
            MapEditor.AddSubjectRemark();
        }

        private bool CmdModifyStylesCanExec(object obj)
        {
            return MapEditor != null && !MapEditor.IsModifySubject && CanChange();
        }

        /// <summary>
        /// Nothing is changed here; raising these notifications makes the bindings read the style
        /// getters again for the current selection.
        /// </summary>
        private void CmdModifyStylesExec(object obj)
        {
            RaisePropertyChanged("IsBold");
            RaisePropertyChanged("FontColor");
            RaisePropertyChanged("LineColor");
            RaisePropertyChanged("SubjectColor");
            RaisePropertyChanged("SubjectLineStyle");
            RaisePropertyChanged("SubjectFrameStyle");
        }

        /// <summary>
        /// Changing the background needs a fully editable map outside the merge environment; merge
        /// rights from CanChange do not count here.
        /// </summary>
        private bool CmdModifyBGImageCanExec()
        {
            return MapEditor != null && !MapEditor.IsMergeEnvironment && !MapEditor.IsModifySubject && MapEditor.Editable;
        }

        private void CmdModifyBGImageExec()
        {
            RaisePropertyChanged("WallColor");
        }

        /// <summary>
        /// At most ten attachments are allowed; once GetAttachmentsCount reaches 10 the command
        /// turns off.
        /// </summary>
        private bool CmdAddAttachmentCanExec()
        {
            return MapEditor != null && !MapEditor.IsModifySubject && CanChange() && MapEditor.GetAttachmentsCount() < 10;
        }

        /// <summary>
        /// Flow: check with the editor, pick one file, refresh the metadata, show the loading
        /// overlay, then validate, transcode and upload on a worker thread.
        /// </summary>
        private void CmdAddAttachmentExec()
        {
            if (!MapEditor.CheckAttachment())
            {
                return;
            }
            // The filter has the form "(*.txt;*.doc;...)|*.txt;*.doc;...", with the same pattern
            // list used as label and as filter.
            var supportFilesType = SuppotFileTypes.Select(ext => "*." + ext).ToArray();
            var strTypes = string.Join(";", supportFilesType);
            var lstFilters = CommonDlgUtils.SelectFile(string.Format("({0})|{1}", strTypes, strTypes), LanguageFactory.LanguageKeys.GlobalLanguage_SelectAccessories, 1);
            _uploadFilePath = string.Empty;
            if (lstFilters.Any())
            {
                _uploadFilePath = lstFilters[0];
            }
            if (string.IsNullOrEmpty(_uploadFilePath))
            {
                return;
            }
            // The metadata is read now because AddContent sends _subjectId, _termId and the other
            // fields with the uploaded content.
            SaveProperties();
            MapEditor.BdLoadingCtrl.Visibility = Visibility.Visible;
            MapEditor.LoadingTip = LanguageFactory.GetStringByKey("MindMap_UploadingAttachments");
            // A worker started for every upload; its completion handler unsubscribes and disposes
            // it.
            _addAttachmentWorker = new BackgroundWorker();
            _addAttachmentWorker.DoWork += _addAttachmentWorker_DoWork;
            _addAttachmentWorker.RunWorkerCompleted += _addAttachmentWorker_RunWorkerCompleted;
            _addAttachmentWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs when DoWork returns, including its early error returns. Hiding the overlay again is
        /// harmless when an error path already hid it; the normal path leaves hiding to the upload
        /// callbacks.
        /// </summary>
        private void _addAttachmentWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DispatcherUtils.Invoke(() =>
            {
                if (MapEditor != null)
                {
                    MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                }
            });
            _addAttachmentWorker.DoWork -= _addAttachmentWorker_DoWork;
            _addAttachmentWorker.RunWorkerCompleted -= _addAttachmentWorker_RunWorkerCompleted;
            _addAttachmentWorker.Dispose();
            _addAttachmentWorker = null;
        }

        /// <summary>
        /// Reset for each upload and set by CheckMediaInfo, MediaConverter or ProgressConvert when
        /// the file can be streamed as is or after conversion; AddContent uses it to set
        /// isStreamFile.
        /// </summary>
        private bool _isMediaConverterSucceed;

        /// <summary>
        /// Runs on the worker thread, so every UI change inside goes through
        /// DispatcherUtils.Invoke.
        /// </summary>
        private void _addAttachmentWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string msg;
            string filePath;
            // filePath may come back as the path of a compressed copy when an oversized image was
            // shrunk.
            var statue = CheckFile(_uploadFilePath, out filePath);
            // Closed straight after the check so Excel does not stay open during the upload.
            CloseExcel();
            if (statue == FileStatusEnum.Default)
            {
                _isMediaConverterSucceed = false;
                string realExt;
                // realExt is set only for an mp4 video whose container name from the media service
                // does not contain "mp4"; the file is then copied into the temp folder under its
                // own name with that extension added, and the copy is uploaded.
                var statueMedia = CheckMediaInfo(filePath, out realExt);
                if (!string.IsNullOrEmpty(realExt) && FileUtils.Exists(filePath))
                {
                    var newFileName = SystemConstValue.TEMP_DATA_PATH + "\\" + FileUtils.GetFileName(filePath) + "." + realExt;
                    FileUtils.Copy(filePath, newFileName);
                    filePath = newFileName;
                }
                // Default uploads the file as it is and MediaConvert transcodes it first; any
                // other result, including a missing duration, is reported as a type error.
                if (statueMedia == FileStatusEnum.Default)
                {
                    _uploadFinalPath = filePath;
                    UpLoadRes(_uploadFinalPath);
                }
                else if (statueMedia == FileStatusEnum.MediaConvert)
                {
                    string convertFilePath;
                    // The converted file in the conversion folder replaces the original for the
                    // upload and for the size and MD5 sent with the content.
                    var result = MediaConverter(filePath, out convertFilePath);
                    if (result)
                    {
                        _uploadFinalPath = convertFilePath;
                        UpLoadRes(_uploadFinalPath);
                    }
                    else
                    {
                        DispatcherUtils.Invoke(() =>
                        {
                            if (MapEditor != null)
                            {
                                msg = LanguageFactory.GetStringByKey("GlobalLanguage_MediaConverterFailed");
                                MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                                MsgBoxService.ShowMsg(msg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Default);
                            }
                        });
                        return;
                    }
                }
                else
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        if (MapEditor != null)
                        {
                            msg = LanguageFactory.GetStringByKey("GlobalLanguage_FileUp_TypeError");
                            MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                            MsgBoxService.ShowMsg(msg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Default);
                        }
                    });
                    return;
                }
            }
            else
            {
                // Each failed check maps to its own message; any other status, such as NotRight
                // for an unreadable file, falls to the generic not-supported message.
                DispatcherUtils.Invoke(() =>
                {
                    if (MapEditor != null)
                    {
                        switch (statue)
                        {
                            case FileStatusEnum.SizeError:
                                msg = LanguageFactory.GetStringByKey("GlobalLanguage_FileUp_SizeError");
                                break;
                            case FileStatusEnum.TypeError:
                                msg = LanguageFactory.GetStringByKey("GlobalLanguage_FileUp_TypeError");
                                break;
                            case FileStatusEnum.NullFile:
                                msg = LanguageFactory.GetStringByKey("GlobalLanguage_NullFile");
                                break;
                            case FileStatusEnum.FilePassWord:
                                msg = LanguageFactory.GetStringByKey("GlobalLanguage_FileProtection");
                                break;
                            default:
                                msg = LanguageFactory.GetStringByKey("MindMap_FileNotSupport");
                                break;
                        }
                        MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                        MsgBoxService.ShowMsg(msg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Default);
                    }
                });
            }
        }

        /// <summary>
        /// An editable map can always change; a read-only map can change only when the editor
        /// reports that merge changes are allowed.
        /// </summary>
        private bool CanChange()
        {
            return MapEditor.Editable || !MapEditor.Editable && MapEditor.CanMergeChange();
        }

        /// <summary>
        /// Metadata comes from the fields that SaveProperties fills; SaveMindMap may have replaced
        /// _shareRange with the share range chosen for a save-as.
        /// </summary>
        private SaveMindMapInfo GetSaveMindMapReq()
        {
            var req = new SaveMindMapInfo
            {
                MindMapID = MindMapId,
                MindMapCode = _mindMapCode,
                VersionNum = _versionNum,
                PushId = PushId,
                MindMapTitle = MindMapTitle,
                SchoolSection = _schoolSection,
                ShareRange = _shareRange,
                GradeId = _gradeId,
                SubjectId = _subjectId,
                TermId = _termId
            };
            // No id means a new map. With an id, a map whose creator is not the current login
            // account is saved as a push copy, and the creator's own map is modified in place.
            if (string.IsNullOrEmpty(MindMapId))
            {
                req.SaveType = MindMapSaveType.AddNewMindMap;
            }
            else
            {
                req.SaveType = _creatorId != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount ? MindMapSaveType.AddPushMindMap : MindMapSaveType.ModifyMindMap;
            }
            return req;
        }

        /// <summary>
        /// Marks a map opened for editing from the works library, which saves by uploading a
        /// package instead of going through the map service.
        /// </summary>
        private bool IsWorksLibraryMindMapEdit()
        {
            if (_resourceInfo.AddInfo != null && _resourceInfo.AddInfo.Reserve != null && _resourceInfo.AddInfo.Reserve.ToString() == "WorksLibraryMindMapEdit")
            {
                return true;
            }
            return false;
        }

        #region 保存和另存为

        public Visibility SaveAsState
        {
            get { return _saveAsState; }
            set
            {
                _saveAsState = value;
                RaisePropertyChanged("SaveAsState");
            }
        }

        public Visibility SaveState
        {
            get { return _saveState; }
            set
            {
                _saveState = value;
                RaisePropertyChanged("SaveState");
            }
        }

        /// <summary>
        /// Fixed length limit for binding.
        /// </summary>
        public int MaxLength
        {
            get { return DefaultMaxLength; }
        }

        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// Close proceeds with no prompt when nothing changed, in task-record view, or in the
        /// teaching center.
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {
            if (MapEditor == null || !MapEditor.IsChanged || IsTaskRecordView || ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter) return;
            MsgResult result;
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
            {
                result = MsgBoxService.ShowMsg(MindMapLanguage.LanguageKeys.MindMap_MakesuerSaveMindmap, MsgButton.YesNo, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Dialog);
            }
            else
            {
                result = MsgBoxService.ShowMsg(MindMapLanguage.LanguageKeys.MindMap_MakesuerSaveMindmap, MsgButton.YesNo, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Default);
            }
            // A No answer keeps the window open. An OK answer lets it close, and a works-library
            // map also sends the works-library message without data. Any other answer keeps the
            // window open and starts a save, which closes the resource once the save has cleared
            // IsChanged.
            switch (result)
            {
                case MsgResult.No:
                    e.Cancel = true;
                    return;
                case MsgResult.OK:
                    if (IsWorksLibraryMindMapEdit())
                    {
                        CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(MindMapMsg.MSG_MINDMAP_ADDTOWORKSLIBRARY, null);
                    }
                    return;
                default:
                    e.Cancel = true;
                    if (IsWorksLibraryMindMapEdit())
                    {
                        if (_mapEditor != null) _mapEditor.CreateMindMapPackage(UpLoadToWorksLibrary);
                    }
                    else
                    {
                        SaveMindMap(false, () =>
                        {
                            if (MapEditor.IsChanged == false && _resourceInfo != null)
                            {
                                DispatcherUtils.Invoke(() => { _resourceInfo.Close(); });
                            }
                        });
                    }
                    return;
            }
        }

        public void Rename(string newName)
        {
            MindMapTitle = newName;
            SaveAsTitle = newName;
        }

        public Visibility RenameVisiable
        {
            get { return _renameVisiable; }
            set
            {
                _renameVisiable = value;
                RaisePropertyChanged("RenameVisiable");
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            // Works-library maps are packaged and uploaded through UpLoadToWorksLibrary; other
            // maps go through the normal save chain.
            if (IsWorksLibraryMindMapEdit())
            {
                if (_mapEditor != null)
                {
                    _mapEditor.CreateMindMapPackage(UpLoadToWorksLibrary);
                }
            }
            else
            {
                SaveMindMap();
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this needs an editor and then either no server
        /// details (a new map) or the current user being the creator.
        /// </summary>
        public bool CanSaveExecute()
        {
            return MapEditor != null && (_detailResp != null && ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount.Equals(_creatorId) || _detailResp == null);
        }

        /// <summary>
        /// 另存为
        /// </summary>
        /// <param name="saveAsTitle">标题</param>
        /// <param name="shareRange">分享范围</param>
        public void SaveAs(string saveAsTitle, string shareRange, Action<bool, ResourceInfo, string> saveAsCompleted = null)
        {
            // Both titles take the new name and isSaveAs empties MindMapId, so GetSaveMindMapReq
            // asks for a new map and the original stays as it was.
            if (MapEditor != null)
            {
                MindMapTitle = saveAsTitle;
                SaveAsTitle = saveAsTitle;
                SaveMindMap(true, null, shareRange);
            }
        }

        /// <summary>
        /// Save-as needs a map that already exists on the server: details loaded and an id present.
        /// </summary>
        public bool CanSaveAsExecute()
        {
            return _detailResp != null && MapEditor != null && !string.IsNullOrEmpty(MindMapId);
        }

        /// <summary>
        /// Default copy name is the save-as title, a hyphen and the localized copy label.
        /// </summary>
        public string GetSaveAsDefaultName()
        {
            var name = string.Empty;
            if (MapEditor != null)
            {
                name = SaveAsTitle + "-" + LanguageFactory.LanguageKeys.GlobalLanguage_Counterpart;
            }
            return name;
        }

        public string GetSaveAsDiagTitle()
        {
            var title = string.Empty;
            if (MapEditor != null)
            {
                title = SaveAsTitle + "-" + LanguageFactory.LanguageKeys.GlobalLanguage_Counterpart;
            }
            return title;
        }

        /// <summary>
        /// Runs after packaging for works-library maps. On success it sends the uploaded file's
        /// uri, thumbnail path, MD5 and title to listeners and closes the resource.
        /// </summary>
        private void UpLoadToWorksLibrary(bool result, string zipPath, string md5Code, string errorMessage)
        {
            if (!result)
            {
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
                {
                    MsgBoxService.ShowMsg(errorMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Error, ShowModes.Dialog);
                }
                else
                {
                    MsgBoxService.ShowMsg(errorMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Error, ShowModes.Default);
                }
                return;
            }
            var upLoadService = BusinessFactory.GetInstance().GetUpLoadService();
            var httpUpPath = ServerUriService.HttpUploadPath;
            // Waits for the zip to become readable: the first readable check sets i to 10 and ends
            // the loop after one 100 ms sleep, while five unreadable checks take about 500 ms
            // before the upload is tried anyway.
            int i = 0;
            while (i < 5)
            {
                i++;
                if (FileUtils.IsCanRead(zipPath)) i = 10;
                Thread.Sleep(100);
            }
            FileUpRsp rsp;
            // A synchronous upload; a failed call, an empty response, a result code other than 0
            // or 1, or listed failed files all show the same upload-failed popup.
            if (upLoadService.UpFileSync(httpUpPath, zipPath, out rsp))
            {
                if (rsp != null)
                {
                    if (rsp.serverResult.resultCode == 0 || rsp.serverResult.resultCode == 1)
                    {
                        if (rsp.failFiles != null && rsp.failFiles.Count > 0)
                        {
                            Log.Write(Log.LogType.Error, LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" + rsp.failReason);
                            MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                            return;
                        }
                        // The server keys succeeded files by file name, so the package's own file
                        // name is used to look up its uri.
                        string name = FileHelper.GetFileName(zipPath);
                        if (rsp.succFiles != null && rsp.succFiles.ContainsKey(name))
                        {
                            string uri = rsp.succFiles[name];
                            // The thumbnail path is the uri without its last extension plus
                            // "/snapshot/snapshot.jpg", so "dir/map.zip" gives
                            // "dir/map/snapshot/snapshot.jpg".
                            string thumnailImagePath = uri.Substring(0, uri.LastIndexOf(".", StringComparison.Ordinal)) + "/snapshot/snapshot.jpg";
                            // Receivers read the list by position: uri, thumbnail path, MD5, then
                            // title.
                            List<string> paramList = new List<string>();
                            paramList.Add(uri);
                            paramList.Add(thumnailImagePath);
                            paramList.Add(md5Code);
                            paramList.Add(MindMapTitle);
                            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(MindMapMsg.MSG_MINDMAP_ADDTOWORKSLIBRARY, paramList);
                            // IsChanged is cleared before Close so the close handler does not ask
                            // about saving again.
                            MapEditor.IsChanged = false;
                            _resourceInfo.Close();
                        }
                        else
                        {
                            MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                        }
                    }
                    else
                    {
                        Log.Write(Log.LogType.Error, LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" + rsp.failReason);
                        MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                    }
                }
                else
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                }
            }
            else
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
            }
        }

        /// <summary>
        /// 保存脑图
        /// </summary>
        /// <returns>true表示没有错误，false表示遇到错误</returns>
        public bool SaveMindMap(bool isSaveAs = false, Action afterSaved = null, string saveAsShareRange = "")
        {
            // A true result only means packaging has started; the save result arrives later
            // through PackComplete and SaveComplete.
            if (MapEditor == null || _isSaveing) return false;
            // An unchanged map is not saved, and callers that wait for an after-save action get
            // nothing back.
            if (!MapEditor.IsChanged)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("MindMap_MindmapNotModify"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Default);
                return false;
            }
            // Clearing the id makes GetSaveMindMapReq produce AddNewMindMap, which is how save-as
            // creates a new server map.
            if (isSaveAs)
            {
                MindMapId = string.Empty;
            }
            // Offline and preview teaching block saving with a message.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
            {
                if (ContextService.AddInDataCtx.TeachModel == TeachModel.OfflineTeach)
                {
                    MsgBoxService.ShowMsg(MindMapLanguage.LanguageKeys.MindMap_OfflineTeachingSave, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Dialog);
                    return false;
                }
                if (ContextService.AddInDataCtx.TeachModel == TeachModel.Preview)
                {
                    MsgBoxService.ShowMsg(MindMapLanguage.LanguageKeys.MindMap_PreviewTeachingSave, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Dialog);
                    return false;
                }
            }
            // MindMapTitle creates a default when empty, so this check only catches a title that
            // is still empty after that.
            if (string.IsNullOrEmpty(MindMapTitle))
            {
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
                {
                    MsgBoxService.ShowMsg(MindMapLanguage.LanguageKeys.MindMap_MindMapNameCanNotBeEmpty, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Dialog);
                }
                else
                {
                    MsgBoxService.ShowMsg(MindMapLanguage.LanguageKeys.MindMap_MindMapNameCanNotBeEmpty, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Default);
                }
                return false;
            }
            // Properties are read before the optional share-range override so a save-as range wins
            // over the panel's value.
            SaveProperties();
            if (!string.IsNullOrEmpty(saveAsShareRange)) _shareRange = saveAsShareRange;
            // The flag is set just before the asynchronous packaging, after every check that can
            // still return false.
            _isSaveing = true;
            _afterSaved = afterSaved;
            // PackComplete continues the chain; _afterSaved stays queued until SaveComplete
            // succeeds.
            _mapEditor.CreateMindMapPackage(PackComplete);
            return true;
        }

        #endregion

        #region 资源信息与推送

        /// <summary>
        /// ResourceDetails decides the path: null builds a new or works-library map right here,
        /// otherwise OpenMindMap loads the saved map on the dispatcher. The delete-subject message
        /// is registered on both paths and removed in Dispose.
        /// </summary>
        public void SetResourceInfo(ResourceInfo resourceInfo1)
        {
            _resourceInfo = resourceInfo1;
            _detailResp = resourceInfo1.ResourceDetails as GetMindMapDetailResp;
            TeachStyleVisible = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter ? Visibility.Visible : Visibility.Collapsed;
            // Save, save-as and rename stay hidden in the teaching center; elsewhere they are
            // shown along with the property panel.
            if (resourceInfo1.ResourceDetails == null)
            {
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
                {
                    // Usage record for a new map created in the teaching center; the action and
                    // resource type codes are sent as given.
                    var biz = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                    var logReq = biz.GetReq(RecordCommonType.KTXTDTD_NEW_MINDMAP);
                    logReq.useRecordList[0].actionType = "3";
                    logReq.useRecordList[0].resourceType = "15";
                    biz.SubmitRecordCommon(RecordCommonType.KTXTDTD_NEW_MINDMAP, logReq);
                    SaveState = Visibility.Collapsed;
                    SaveAsState = Visibility.Collapsed;
                    RenameVisiable = Visibility.Collapsed;
                }
                else
                {
                    SaveState = Visibility.Visible;
                    SaveAsState = Visibility.Visible;
                    PropertyCtrlVisible = Visibility.Visible;
                    RenameVisiable = Visibility.Visible;
                }
                // A new map gets its property items from the current context, not from server
                // details.
                ResourcePropertyControl.GenerateTeacherActionsItemSource(ContextService.AddInDataCtx, ref _propertyInfo);
                // Works-library editing loads a package when one exists and hides the properties
                // and save-as, because saving goes through the works library.
                if (_resourceInfo.AddInfo.Reserve != null && _resourceInfo.AddInfo != null && _resourceInfo.AddInfo.Reserve.ToString() == "WorksLibraryMindMapEdit")
                {
                    _mapEditor = new Controls.MindMap();
                    if (resourceInfo1.UriInfo == null || string.IsNullOrEmpty(resourceInfo1.UriInfo.Uri))
                    {
                        _mapEditor.CreateMindMap("", "");
                        _resourceInfo.Title = MindMapTitle;
                    }
                    else
                    {
                        // The background package path is the resource uri plus ".zip_mm".
                        var mindmapFile = _service.GetMindMapDataFile(resourceInfo1.UriInfo.Uri);
                        var backgroundPath = resourceInfo1.UriInfo.Uri + ".zip_mm";
                        _mapEditor.CreateMindMap(mindmapFile, backgroundPath);
                        MindMapTitle = resourceInfo1.Title;
                    }
                    PropertyCtrlVisible = Visibility.Collapsed;
                    SaveAsState = Visibility.Collapsed;
                }
                else
                {
                    _mapEditor = new Controls.MindMap();
                    _mapEditor.CreateMindMap("", "");
                    _resourceInfo.Title = MindMapTitle;
                    // Maps shown from the works library, by marker string or by a WorksModel, open
                    // read-only.
                    if (_resourceInfo.AddInfo.Reserve != null && _resourceInfo.AddInfo != null)
                    {
                        if (_resourceInfo.AddInfo.Reserve.ToString() == "WorksLibraryMindMap" || _resourceInfo.AddInfo.Reserve is WorksModel)
                        {
                            _mapEditor.Editable = false;
                        }
                    }
                }
                // Removing before adding keeps each handler attached once even if this setup runs
                // more than once on the same editor.
                _mapEditor.NumTipClick -= ShowResultList;
                _mapEditor.NumTipClick += ShowResultList;
                _mapEditor.OnShowAttachment -= OnShowAttachment;
                _mapEditor.OnShowAttachment += OnShowAttachment;
            }
            else
            {
                // The result of OpenMindMap is not used; when details are missing it returns false
                // and leaves the editor unset.
                DispatcherUtils.Invoke(() => { OpenMindMap(resourceInfo1.UriInfo.Uri); });
            }
            // Lets the delete-subject message reach MsgOnDelSubject.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(MindMapMsg.MSG_DELETESUBJECT, new Action(MsgOnDelSubject), this);
        }

        /// <summary>
        /// The resource loader always downloads the package before this view model receives it.
        /// </summary>
        public bool IsNeedDownload()
        {
            return true;
        }

        /// <summary>
        /// Stops any running transcode, releases the editor unless answers were merged into it,
        /// stops imports, then saves the merge state.
        /// </summary>
        public override void Dispose()
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(MindMapMsg.MSG_DELETESUBJECT, this);
            if (MapEditor != null)
            {
                // The lock covers the whole following if statement, so stopping, freeing and
                // zeroing the native context cannot overlap ProgressConvert releasing the same
                // pointer.
                lock (_convertLock)
                if (iConveterPtr != IntPtr.Zero)
                {
                    if (!ms.StopIntPtrConvert(iConveterPtr))
                    {
                        Log.Write(Log.LogType.Error, "终止转码时进程结束异常");
                    }
                    // Short pause after the stop request before the context is freed.
                    Thread.Sleep(150);
                    ms.FreeConvertIntPtrContext(iConveterPtr);
                    iConveterPtr = IntPtr.Zero;
                }
                // A merged editor is kept and base.Dispose is skipped here, which leaves MapEditor
                // available for SaveMergedInfo below.
                if (!IsImportedAndMergedMap)
                {
                    MapEditor.ReleaseMindMap();
                    MapEditor.Dispose();
                    MapEditor = null;
                    base.Dispose();
                }
            }
            // CloseImport must come first so no download callback starts another import while the
            // merge state is being written.
            CloseImport();
            SaveMergedInfo();
        }

        /// <summary>
        /// Also stores a window service based on the resource's owner, which later popups use as
        /// their owner.
        /// </summary>
        private bool CheckPush(ResourceInfo resourceInfo)
        {
            if (OwnWindowService == null)
            {
                OwnWindowService = new GetOwnWindowService((DependencyObject)resourceInfo.Owner);
            }
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter && ContextService.AddInDataCtx.TeachModel == TeachModel.OfflineTeach)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OffLineCanotUse, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Dialog);
                return false;
            }
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter && ContextService.AddInDataCtx.TeachModel == TeachModel.Preview)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_CantPushPreview, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Dialog);
                return false;
            }
            // A visible loading overlay means an attachment upload is still running, and pushing
            // then would publish the map without it.
            if (MapEditor != null && MapEditor.BdLoadingCtrl.Visibility == Visibility.Visible)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("MindMap_UnloadingAttachmentPushLater"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Dialog);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Order: check, debounce, save if changed, make sure details exist, then push. In
        /// task-record view a changed map is pushed without saving first.
        /// </summary>
        public void Push(ResourceInfo resourceInfo, bool needGroup)
        {
            if (!CheckPush(resourceInfo))
            {
                return;
            }
            // Calls arriving within 500 ms of an accepted push are ignored.
            if (_isPushing)
            {
                return;
            }
            _isPushing = true;
            // AutoReset false makes the timer fire once; the handler then disposes it.
            _timer = new System.Timers.Timer();
            _timer.Interval = 500;
            _timer.AutoReset = false;
            _timer.Elapsed += _timer_Elapsed;
            _timer.Start();
            // Stored before any save, so a save-as done by the group or class path can replace it
            // with the new id.
            _pushMapId = resourceInfo.Id;
            if (!IsTaskRecordView)
            {
                // The push runs only if the save really cleared IsChanged, so a failed or rejected
                // save pushes nothing.
                if (MapEditor != null && MapEditor.IsChanged)
                {
                    SaveMindMap(false, () =>
                    {
                        if (!MapEditor.IsChanged)
                        {
                            DispatcherUtils.Invoke(() => { PushMindMap(needGroup); });
                        }
                    });
                    return;
                }
                // A map opened from a list may have no details yet; they are fetched by the pushed
                // resource id before pushing.
                if (_detailResp == null && !string.IsNullOrEmpty(_pushMapId))
                {
                    GetMindMapDetailResp detailResp;
                    if (_service.GetMindMapDetail(_pushMapId, out detailResp, false, true, ""))
                    {
                        _detailResp = detailResp;
                    }
                    else
                    {
                        MsgBoxService.ShowMsg(MindMapLanguage.LanguageKeys.MindMap_GetMindmapDetailsFailure, LanguageFactory.LanguageKeys.GlobalLanguage_Error, ShowModes.Dialog);
                        return;
                    }
                }
                PushMindMap(needGroup);
                return;
            }
            // Task-record view fetches missing details only for an unchanged map and then pushes
            // the map as it is.
            if (MapEditor != null && !MapEditor.IsChanged && _detailResp == null && !string.IsNullOrEmpty(_pushMapId))
            {
                GetMindMapDetailResp detailResp;
                if (_service.GetMindMapDetail(_pushMapId, out detailResp, false, true, ""))
                {
                    _detailResp = detailResp;
                }
                else
                {
                    MsgBoxService.ShowMsg(MindMapLanguage.LanguageKeys.MindMap_GetMindmapDetailsFailure, LanguageFactory.LanguageKeys.GlobalLanguage_Error, ShowModes.Dialog);
                    return;
                }
            }
            PushMindMap(needGroup);
        }

        /// <summary>
        /// Fires on a thread-pool thread; it clears the debounce flag and tears the timer down so
        /// the next Push builds a fresh one.
        /// </summary>
        private void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _isPushing = false;
            _timer.Elapsed -= _timer_Elapsed;
            _timer.Stop();
            _timer.Close();
            _timer.Dispose();
            _timer = null;
        }

        /// <summary>
        /// Without groups the whole class gets the map; with groups a dialog opens whose submit
        /// continues in PushGroup_SubmitEvent.
        /// </summary>
        private void PushMindMap(bool needGroup)
        {
            if (!needGroup)
            {
                ToPushAll();
                return;
            }
            // The current class from ClassId and the VNC class name seed the group selection.
            var classInfo = new ClassInfoBase { classId = ClassId, className = ContextService.AddInDataCtx.VncInfo.className };
            new PublicService(ContextService.AddInDataCtx, HotType.ResourceMindMap, MindMapLanguage.LanguageKeys.MindMap_PushMindMap) { SubmitHandle = PushGroup_SubmitEvent }.TeachCenterNomalPush(classInfo);
        }

        #endregion

        #region 压缩脑图完成的回调

        /// <summary>
        /// 脑图压缩完成后的回调（会在其他线程触发，因此方法里面不要调用UI控件组）
        /// </summary>
        /// <param name="result">压缩是否成功</param>
        /// <param name="zipPath">压缩包路径</param>
        /// <param name="md5Code">压缩包MD5编码</param>
        /// <param name="errorMessage">错误信息</param>
        private void PackComplete(bool result, string zipPath, string md5Code, string errorMessage)
        {
            // The save request is not sent when packaging failed; the flag is cleared so the user
            // can try again.
            if (!result)
            {
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
                {
                    MsgBoxService.ShowMsg(errorMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Error, ShowModes.Dialog);
                }
                else
                {
                    MsgBoxService.ShowMsg(errorMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Error, ShowModes.Default);
                }
                _isSaveing = false;
                return;
            }
            // A save with no share range is refused even though the package already exists; each
            // early return clears _isSaveing.
            var mindmapReq = GetSaveMindMapReq();
            if (mindmapReq != null && string.IsNullOrEmpty(mindmapReq.ShareRange))
            {
                var showMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter ? ShowModes.Dialog : ShowModes.Default;
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("MindMap_NoneShareRange"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), showMode);
                _isSaveing = false;
                return;
            }
            // SaveComplete receives the server result, the save type and the id of the saved map.
            new MindMapLocalService().SaveMindmap(mindmapReq, zipPath, md5Code, SaveComplete);
        }

        #endregion

        #region 保存完成的回调

        /// <summary>
        /// 保存完成的回调
        /// </summary>
        /// <param name="result">结果</param>
        /// <param name="errorMessage">错误</param>
        /// <param name="saveType">保存文件类型</param>
        /// <param name="mindmapId">已保存的脑图</param>
        private void SaveComplete(bool result, string errorMessage, MindMapSaveType saveType, string mindmapId)
        {
            // Runs from the save service's callback, so messages go through the dispatcher.
            if (!result)
            {
                var showMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter ? ShowModes.Dialog : ShowModes.Default;
                DispatcherUtils.Invoke(() => { MsgBoxService.ShowMsg(errorMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Error, showMode); });
                _isSaveing = false;
                return;
            }
            // Cleared first so after-save actions that check IsChanged, such as close and push,
            // see the map as saved.
            MapEditor.IsChanged = false;
            // A brand-new map leaves the merge environment, gets normal status and becomes
            // editable.
            if (saveType == MindMapSaveType.AddNewMindMap)
            {
                MapEditor.IsMergeEnvironment = false;
                MapEditor.MindMapStatus = MindMapStatus.Normal;
                MapEditor.Editable = true;
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.LessonPlan)
                {
                    DispatcherUtils.Invoke(() => { MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_SaveAndAddToResourceCenter); });
                }
                else
                {
                    DispatcherUtils.Invoke(() => { MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_SaveSuccess); });
                }
            }
            else if (saveType == MindMapSaveType.AddPushMindMap)
            {
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.LessonPlan)
                {
                    DispatcherUtils.Invoke(() => { MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_SaveAndAddToResourceCenter); });
                }
                else
                {
                    DispatcherUtils.Invoke(() => { MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_SaveSuccess); });
                }
            }
            else if (saveType == MindMapSaveType.ModifyMindMap)
            {
                DispatcherUtils.Invoke(() => { MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_SaveSuccess); });
            }
            else if (saveType == MindMapSaveType.ModifyPushMindMap)
            {
                DispatcherUtils.Invoke(() => { MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_SaveSuccess); });
            }
            // The returned id replaces the local one, so a save-as continues working on the new
            // copy.
            MindMapId = mindmapId;
            GetMindMapDetailResp detailResp;
            // Details are fetched again synchronously so the resource entry, server code, creator,
            // version and property panel match the server.
            if (_service.GetMindMapDetail(MindMapId, out detailResp, false, true, "") && detailResp != null)
            {
                UpdateMindMap(detailResp);
                _mindMapCode = detailResp.mindMapCode;
                _creatorId = detailResp.creatorId;
                _versionNum = detailResp.versionNum;
                _detailResp = detailResp;
                ObservableCollection<PropertyInfoModel> lstPropertys = new ObservableCollection<PropertyInfoModel>();
                ResourcePropertyControl.GenerateItemSourceByFactors(detailResp.shareRange, detailResp.schoolSection, detailResp.gradeId, detailResp.termId, detailResp.subjectId, ref lstPropertys);
                MindMapProperties = lstPropertys;
            }
            // In lesson plans a saved map is added to or updated in the open courseware and the
            // resource list is refreshed.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.LessonPlan)
            {
                if (ContextService.AddInDataCtx.CurrentCourseware != null)
                {
                    AddResourceToCourseware(MindMapId, MindMapTitle, saveType);
                }
                var iMsgr = CoreFactory.GetInstance().GetMessangerService();
                try
                {
                    DispatcherUtils.BeginInvoke(() => { iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRESOURCE); });
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex.StackTrace, "无法刷新资源列表");
                }
            }
            // Runs only after a successful save, before the flag is cleared, so the action may not
            // start another save through SaveMindMap.
            if (_afterSaved != null)
            {
                _afterSaved();
            }
            // Commands are asked to requery because CanSave and CanSaveAs depend on the refreshed
            // details.
            _isSaveing = false;
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Reads _detailResp just after SaveComplete refreshed it, so the map code and file path
        /// are the saved ones.
        /// </summary>
        private void AddResourceToCourseware(string mapId, string mapTitle, MindMapSaveType saveType)
        {
            // The content codes and format string are sent as given.
            var res = new resource
            {
                resourcesId = mapId,
                resourcesName = mapTitle,
                contentNo = _detailResp.mindMapCode,
                subContentType = "70003",
                fileUrl = _detailResp.sourceFilePath,
                isStreamFile = "0",
                format = "zip_mm"
            };
            var iMsgr = CoreFactory.GetInstance().GetMessangerService();
            try
            {
                DispatcherUtils.BeginInvoke(() =>
                {
                    // Only new and modified maps change the courseware; push copies send no
                    // message.
                    if (saveType == MindMapSaveType.AddNewMindMap)
                    {
                        iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_ADDRESOURCE, res);
                    }
                    else if (saveType == MindMapSaveType.ModifyMindMap)
                    {
                        iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_EDITRESOURCE, res);
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.StackTrace, "无法添加公式到课件资源列表中");
            }
        }

        #endregion

        #region 更新资源Info

        /// <summary>
        /// 上传服务器成功后更新，更新信息显示在资源条目
        /// </summary>
        /// <param name="mapDetailResp"></param>
        private void UpdateMindMap(GetMindMapDetailResp mapDetailResp)
        {
            // Updates the shared resource entry so the resource list shows the saved id, code,
            // title and server file.
            if (mapDetailResp == null)
            {
                return;
            }
            if (_resourceInfo == null)
            {
                return;
            }
            // The server may return a relative path or a file id; both are turned into a full uri.
            var fileUri = ServerUriService.GetServerUriByRelativePathOrFileId(mapDetailResp.sourceFilePath);
            _resourceInfo.Id = mapDetailResp.mindMapId;
            _resourceInfo.No = mapDetailResp.resourceCode;
            _resourceInfo.Title = mapDetailResp.mindMapName;
            if (_resourceInfo.EncryptInfo == null)
            {
                _resourceInfo.EncryptInfo = new ResourceEncryptInfo();
            }
            // The stored package is marked with the not-decrypted state.
            _resourceInfo.EncryptInfo.EncryptState = ResourceEncryptStatus.GetNotDecryption();
            if (_resourceInfo.UriInfo == null)
            {
                _resourceInfo.UriInfo = new ResourceUriInfo();
            }
            _resourceInfo.UriInfo.Uri = fileUri;
            _resourceInfo.UriInfo.Md5Code = mapDetailResp.mindMapMD5;
        }

        #endregion

        #region 打开脑图

        /// <summary>
        /// Returns false without details or when push activity data cannot be loaded. In
        /// task-record view the editor is filled later by a download callback, so true does not
        /// mean the map has already loaded.
        /// </summary>
        private bool OpenMindMap(string uri)
        {
            if (_detailResp == null)
            {
                return false;
            }
            GetProperties(_detailResp);
            _mapEditor = new Controls.MindMap();
            // Task-record view works on the pushed copy: the publisher loads the pushed map, a
            // student loads their own, and both then pull answer results.
            if (IsTaskRecordView)
            {
                string resid;
                //如果是在任务记录里打开的需要获取课程记录中的ResourceId
                if (_resourceInfo.AddInfo.Reserve is OutdatedCourseRecord)
                {
                    // The reserve object supplies the record or push id that identifies the push
                    // activity.
                    resid = (_resourceInfo.AddInfo.Reserve as OutdatedCourseRecord).courseRecordId;
                }
                else if (_resourceInfo.AddInfo.Reserve is MindMapMessage)
                {
                    resid = (_resourceInfo.AddInfo.Reserve as MindMapMessage).pushId;
                }
                else
                {
                    Log.Write(Log.LogType.Error, @"数据异常", "ResourceInfo.AddInfo.Reserve数据缺失！", "MindMapTaskRecordViewModel.SetresourceInfo");
                    return false;
                }
                GetMindMapPushActivityDetailVM detailVM;
                // Queried with the _classId field as it is at this point, not through the lazy
                // ClassId getter.
                if (_service.GetMindMapPushActivityDetail(_detailResp.mindMapId, resid, _classId, out detailVM) && detailVM != null && detailVM.pushMindMapList != null)
                {
                    // Only the first map of the first push entry is used.
                    var currentMindMap = detailVM.pushMindMapList[0].mindMapList[0];
                    MindMapId = currentMindMap.mindMapId;
                    MindMapTitle = currentMindMap.mindMapName;
                    PushId = resid;
                    _mapEditor.IsMergeEnvironment = IsTaskRecordView;
                    if (_detailResp.classList != null)
                    {
                        // The class entry matching the current class sets resubmission and the
                        // editor status; with no match the editor keeps its default status.
                        var mindmapInfoRsp = _detailResp.classList.FirstOrDefault(o => o.classId != null && o.classId.Equals(ClassId));
                        if (mindmapInfoRsp != null)
                        {
                            AllowResubmit = mindmapInfoRsp.canResubmit.Equals("1");
                            // Enum.Parse accepts a member name or a number as text.
                            var enumStatus = Enum.Parse(typeof(MindMapStatus), mindmapInfoRsp.status);
                            _mapEditor.MindMapStatus = enumStatus is MindMapStatus ? (MindMapStatus)enumStatus : MindMapStatus.Normal;
                        }
                        // Equal ids mean the pushed map is the original, which is the publisher's
                        // view; otherwise the student's own submission is shown.
                        if (currentMindMap.mindMapId == _detailResp.mindMapId)
                        {
                            #region 发布人打开脑图
                            var fileUri1 = ServerUriService.GetServerUriByRelativePathOrFileId(currentMindMap.sourceFilePath);
                            _service.DownloadUnzipFile(fileUri1, (s, info) =>
                            {
                                if (info.IsSuccess)
                                {
                                    var packagePath = info.ResourceInfo.UriInfo.Uri;
                                    _mindMapCode = _detailResp.mindMapCode;
                                    _creatorId = _detailResp.creatorId;
                                    _versionNum = _detailResp.versionNum;
                                    var mindmapFile = _service.GetMindMapDataFile(packagePath);
                                    var backgroundPath = packagePath + ".zip_mm";
                                    // The editor may have been released before the download
                                    // finished, and then the loaded data is dropped.
                                    if (_mapEditor == null)
                                    {
                                        return;
                                    }
                                    _mapEditor.CreateMindMap(mindmapFile, backgroundPath);
                                    _mapEditor.NumTipClick -= ShowResultList;
                                    _mapEditor.NumTipClick += ShowResultList;
                                    _mapEditor.OnShowAttachment -= OnShowAttachment;
                                    _mapEditor.OnShowAttachment += OnShowAttachment;
                                    // The true argument makes RefreshAnswerResult also restore
                                    // merged imports saved by an earlier session.
                                    RefreshAnswerResult(true);
                                }
                                else
                                {
                                    Log.Write(Log.LogType.Error, info.ErrorMessage, info.ExceptionInfo.ToString(), "DownloadUnzipMindMapFailed");
                                }
                            }, null);
                            #endregion
                        }
                        else
                        {
                            #region 学生打开脑图
                            // The student branch loads its package the same way but does not copy
                            // the server code, creator or version from the details.
                            var fileUri1 = ServerUriService.GetServerUriByRelativePathOrFileId(currentMindMap.sourceFilePath);
                            _service.DownloadUnzipFile(fileUri1, (s, info) =>
                            {
                                if (info.IsSuccess)
                                {
                                    var packagePath = info.ResourceInfo.UriInfo.Uri;
                                    var mindmapFile = _service.GetMindMapDataFile(packagePath);
                                    var backgroundPath = packagePath + ".zip_mm";
                                    _mapEditor.CreateMindMap(mindmapFile, backgroundPath);
                                    _mapEditor.NumTipClick -= ShowResultList;
                                    _mapEditor.NumTipClick += ShowResultList;
                                    _mapEditor.OnShowAttachment -= OnShowAttachment;
                                    _mapEditor.OnShowAttachment += OnShowAttachment;
                                    RefreshAnswerResult(true);
                                }
                                else
                                {
                                    Log.Write(Log.LogType.Error, info.ErrorMessage, info.ExceptionInfo.ToString(), "DownloadUnzipMindMapFailed");
                                }
                            }, null);
                            #endregion
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                #region 资源管理里打开脑图
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
                {
                    SaveState = Visibility.Collapsed;
                    SaveAsState = Visibility.Collapsed;
                }
                else
                {
                    SaveState = Visibility.Visible;
                    SaveAsState = Visibility.Visible;
                    PropertyCtrlVisible = Visibility.Visible;
                    RenameVisiable = Visibility.Visible;
                }
                // The reference flag is compared with the string form of BooleanEnum.True.
                _mapEditor.Isreferenced = _detailResp.referenceFlag == EnumUtils.EnumToString(BooleanEnum.True);
                MindMapId = _detailResp.mindMapId;
                MindMapTitle = _detailResp.mindMapName;
                _mindMapCode = _detailResp.mindMapCode;
                _creatorId = _detailResp.creatorId;
                _versionNum = _detailResp.versionNum;
                // Opening from the resource manager loads the already downloaded local package
                // synchronously.
                var mindmap = _service.GetMindMapDataFile(uri);
                var background = uri + ".zip_mm";
                _mapEditor.CreateMindMap(mindmap, background);
                _mapEditor.NumTipClick -= ShowResultList;
                _mapEditor.NumTipClick += ShowResultList;
                _mapEditor.OnShowAttachment -= OnShowAttachment;
                _mapEditor.OnShowAttachment += OnShowAttachment;
                #endregion
            }
            // Runs on both paths, so a works-library map also stays read-only after a task-record
            // load.
            if (_resourceInfo.AddInfo.Reserve != null && _resourceInfo.AddInfo != null)
            {
                //从作品库中打开的脑图
                if (_resourceInfo.AddInfo.Reserve.ToString() == "WorksLibraryMindMap" || _resourceInfo.AddInfo.Reserve is WorksModel)
                {
                    //作品库脑图默认为只读模式
                    _mapEditor.Editable = false;
                }
            }
            // true here only means setup finished; the downloads started above may still fail and
            // be logged.
            return true;
        }

        #endregion

        #region 脑图发布

        /// <summary>
        /// A changed map is first saved as a new copy, after imported subjects are reset, and the
        /// copy is pushed. In lesson plans the save still happens but nothing is pushed.
        /// </summary>
        private void PushGroup_SubmitEvent(object sender, SubmitArgs args)
        {
            if (MapEditor != null && MapEditor.IsChanged)
            {
                StopResultsRefresh(false);
                MapEditor.ResetImportedSubStatusAndBkColor(bResult =>
                {
                    if (bResult)
                    {
                        // The save-as title becomes the title so the copy keeps the name the user
                        // sees.
                        MindMapTitle = SaveAsTitle;
                        SaveMindMap(true, () =>
                        {
                            // Updating _pushMapId is for bookkeeping; BeSureToPushGroup reads
                            // _detailResp, which SaveComplete already replaced with the copy's
                            // details.
                            if (ContextService.AddInDataCtx.Environment != ResourceEnvironment.LessonPlan)
                            {
                                _pushMapId = MindMapId;
                                BeSureToPushGroup(args);
                            }
                        });
                    }
                });
            }
            else
            {
                // An unchanged map is pushed at once with its current details.
                BeSureToPushGroup(args);
            }
        }

        /// <summary>
        /// 发布脑图-选组成员发布
        /// </summary>
        private void BeSureToPushGroup(SubmitArgs args)
        {
            // Pushes to the classes and groups chosen in the dialog, using the current details.
            var result = _service.PushMindMap(args.CurrentClass, _detailResp);
            if (result)
            {
                DispatcherUtils.Invoke(() =>
                {
                    DispatcherUtils.Invoke(() => { MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ReleaseSucc"), true); });
                    if (_resourceInfo != null)
                    {
                        _resourceInfo.Close();
                    }
                });
            }
            else
            {
                DispatcherUtils.Invoke(() => { MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_PublishFail"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Dialog); });
            }
            // AfterPublished is called whether or not the push succeeded.
            if (AfterPublished != null) AfterPublished();
            // A map with merged answers is closed after any push attempt.
            if (IsImportedAndMergedMap && _resourceInfo != null) _resourceInfo.Close();
        }

        /// <summary>
        /// 发布脑图-全班发布
        /// </summary>
        private void ToPushAll()
        {
            // Same save-copy-then-push sequence as the group path, ending in PushClassAll.
            if (MapEditor != null && MapEditor.IsChanged)
            {
                StopResultsRefresh(false);
                MapEditor.ResetImportedSubStatusAndBkColor(bResult =>
                {
                    if (bResult)
                    {
                        MindMapTitle = SaveAsTitle;
                        SaveMindMap(true, () =>
                        {
                            if (ContextService.AddInDataCtx.Environment != ResourceEnvironment.LessonPlan)
                            {
                                _pushMapId = MindMapId;
                                PushClassAll();
                            }
                        });
                    }
                });
            }
            else
            {
                PushClassAll();
            }
        }

        /// <summary>
        /// 发布脑图-全班发布
        /// </summary>
        private void PushClassAll()
        {
            string error;
            // The class id is read again from the VNC info so the push goes to the current class
            // whatever was cached.
            _classId = ContextService.AddInDataCtx.VncInfo.classId;
            var result = _service.PushMindMapToAll(_classId, _detailResp, out error);
            if (result)
            {
                DispatcherUtils.Invoke(() =>
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_PushingSucc"), true);
                    if (_resourceInfo != null)
                    {
                        _resourceInfo.Close();
                    }
                });
                // Here, unlike the group path, AfterPublished runs only after success.
                if (AfterPublished != null) AfterPublished();
            }
            else
            {
                DispatcherUtils.Invoke(() => { MsgBoxService.ShowMsg(error, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Dialog); });
            }
            if (IsImportedAndMergedMap && _resourceInfo != null) _resourceInfo.Close();
        }

        /// <summary>
        /// Set by the host; called after publishing.
        /// </summary>
        public Action AfterPublished;

        #endregion

        #region 检查更新

        /// <summary>
        /// Runs when a count badge is clicked on a subject: it refreshes results, opens the answer
        /// dialog for that subject, and imports the chosen students when the dialog closes with
        /// true.
        /// </summary>
        private void ShowResultList(string subjectId)
        {
            // Fetches the newest results so the dialog sees current answers.
            BeforeImportGetData();
            bool isTeaching = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter;
            var biz = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            if (isTeaching)
            {
                var logReq = biz.GetReq(RecordCommonType.KTXTDTD_SEND_ANSWER_RESULT);
                logReq.useRecordList[0].isSuccess = "1";
                logReq.useRecordList[0].resourceId = MindMapId;
                logReq.useRecordList[0].resourceType = "15";
                biz.SubmitRecordCommon(RecordCommonType.KTXTDTD_SEND_ANSWER_RESULT, logReq);
            }
            pushResultView = null;
            MindMapMergedInfo subMergedInfo = MapEditor.GetMindMapMergedInfo(subjectId);
            // The delete-duplicates option starts from this subject's earlier merge, or off when
            // none exists.
            bool isDelRepeat = subMergedInfo != null ? subMergedInfo.IsDelRepeat : false;
            KeepRefresh = true;
            PushResultViewModel = new MindMapPushResultViewModel(_detailResp, PushId, subjectId, false, isDelRepeat, _resultListResp, IsRecode, MapEditor.GetImportedStudentIds(subjectId));
            pushResultView = new MindMapPushResultView { DataContext = PushResultViewModel };
            pushResultView.DataContext = PushResultViewModel;
            // subjectId must be integer text, because it is parsed here as the import subject.
            PushResultViewModel.OnClose += (students, result) =>
            {
                if (result)
                {
                    if (isTeaching)
                    {
                        var logReq = biz.GetReq(RecordCommonType.KTXTDTD_PREPARE_IMPORT_RESULT);
                        logReq.useRecordList[0].isSuccess = "1";
                        logReq.useRecordList[0].resourceId = MindMapId;
                        logReq.useRecordList[0].resourceType = "15";
                        biz.SubmitRecordCommon(RecordCommonType.KTXTDTD_PREPARE_IMPORT_RESULT, logReq);
                    }
                    var subjectIdInt = int.Parse(subjectId);
                    _importSubjectId = subjectIdInt;
                    MindMapImport(students, PushResultViewModel.DeleteRepeat);
                }
                if (!isTeaching) AiPopupWin.Close();
            };
            // Outside the teaching center the dialog is a popup window and the handler closes it;
            // in the teaching center it is loaded as media.
            if (!isTeaching)
            {
                AiPopupWin.Show(this.OwnWindowService.GetOwnWindow(), pushResultView, LanguageFactory.LanguageKeys.GlobalLanguage_ViewAnswerInfo, ModelStatus.TopMost, true, true, true, false, false, true, true);
            }
            else
            {
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>(null).LoadMedia(pushResultView, null, ResourceJoint.None, null, ResourceLevel.Normal);
            }
        }

        /// <summary>
        /// Returns students that appear exactly once in the input and are not already imported for
        /// this subject.
        /// </summary>
        private List<Student> GetImportMmStudents(string subjectId, IEnumerable<Student> students)
        {
            // Grouping by the student object drops every copy of a student listed twice instead of
            // keeping one: with [A, B, A] only B remains.
            var importStudents = students.GroupBy(x => x).Where(x => x.Count() == 1).Select(x => x.First()).ToList();
            var studentIds = new List<Student>();
            //已在画布内加载的该答题Id的校验
            var importedStudentIds = MapEditor.GetImportedStudentIds(subjectId);
            // Imported ids from the editor are matched against studentId.
            if (importedStudentIds != null)
            {
                studentIds.AddRange(importStudents.Where(student => !importedStudentIds.Any(o => o.Equals(student.studentId))));
            }
            else
            {
                studentIds.AddRange(importStudents);
            }
            return studentIds;
        }

        #endregion

        #region 分组导入

        /// <summary>
        /// 显示导入对话框回调,点击导入后并获取到附件导入文件存放地址以及清空画布
        /// </summary>
        /// <param name="students">选择的学生</param>
        /// <param name="delRepeat">是否删除重复附件</param>
        public void MindMapImport(ObservableCollection<Student> students, bool delRepeat)
        {
            // The busy flag stops a second import or merge-all starting while this one downloads
            // or merges.
            if (isMergeBusy)
            {
                return;
            }
            isMergeBusy = true;
            MapEditor.BdLoadingCtrl.Visibility = Visibility.Visible;
            MapEditor.svMap.Visibility = Visibility.Collapsed;
            // The subject's earlier import is removed and its display names reset before new
            // answers are merged in.
            MapEditor.DelImported(_importSubjectId);
            MapEditor.ImportDisplayNameInit(_importSubjectId.ToString());
            // The subject id goes to GetImportMmStudents as text.
            _importStudents = GetImportMmStudents(_importSubjectId.ToString(), students);
            _importFiles = new Dictionary<string, string>();
            _importCount = _importStudents.Count;
            _importIndex = 0;
            _isBreak = false;
            _isDelRepeat = delRepeat;
            // With nothing left to import, the canvas is shown again and the busy flag released
            // without starting downloads.
            if (_importStudents.Count <= 0)
            {
                MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                MapEditor.svMap.Visibility = Visibility.Visible;
                isMergeBusy = false;
                return;
            }
            MapEditor.LoadingTip = LanguageFactory.LanguageKeys.GlobalLanguage_LoadingData;
            DownLoadFile(_importIndex);
        }

        /// <summary>
        /// Downloads one student's package per call; its callback calls this again with the next
        /// index, so downloads run one after another until the index reaches the count and the
        /// merge worker starts.
        /// </summary>
        private void DownLoadFile(int importIndex, bool isMergeAll = false)
        {
            // CloseImport sets _isBreak, which ends the chain here and releases the busy flag
            // without merging.
            if (_isBreak)
            {
                isMergeBusy = false;
                return;
            }
            // Every student has been tried; the files collected so far are merged, including a
            // partial set when some downloads failed.
            if (importIndex >= _importCount)
            {
                MapEditor.LoadingTip = MindMapLanguage.LanguageKeys.MindMap_ImportLoaded;
                DoImport(isMergeAll);
                CommandManager.InvalidateRequerySuggested();
                return;
            }
            // Students without an answer result are skipped but still counted.
            var student = _importStudents[importIndex];
            if (student != null && student.AnswerResult != null)
            {
                var fileUri = ServerUriService.GetServerUriByRelativePathOrFileId(student.AnswerResult.resultFilePath);
                // The tip shows remaining students after this one: with 5 students at index 0 it
                // shows 4.
                MapEditor.LoadingTip = string.Format(MindMapLanguage.LanguageKeys.MindMap_ImportLoading, student.studentName, _importCount - _importIndex - 1);
                // The student id is passed as the download tag and comes back in the package's
                // Reserve, which is how each file is linked to its student.
                _service.DownloadUnzipFile(fileUri, (sender, info) =>
                {
                    _importIndex++;
                    if (info.IsSuccess)
                    {
                        var packagePath = info.ResourceInfo.UriInfo.Uri;
                        var mindmapFile = _service.GetMindMapDataFile(packagePath);
                        if (!string.IsNullOrEmpty(mindmapFile))
                        {
                            // Only downloads that produced a map data file are added; failed
                            // downloads just move on.
                            _importFiles.Add(mindmapFile, info.ResourceInfo.AddInfo.Reserve.ToString());
                        }
                    }
                    DownLoadFile(_importIndex, isMergeAll);
                }, student.studentId);
            }
            else
            {
                _importIndex++;
                DownLoadFile(_importIndex, isMergeAll);
            }
        }

        /// <summary>
        /// Single-subject imports and merge-all imports run in separate workers with separate
        /// completion handlers.
        /// </summary>
        private void DoImport(bool isMergeAll = false)
        {
            if (!isMergeAll)
            {
                _bgImportWorker = new BackgroundWorker();
                _bgImportWorker.WorkerSupportsCancellation = true;
                _bgImportWorker.DoWork += _bgWorker_DoWork;
                _bgImportWorker.RunWorkerCompleted += _bgWorker_RunWorkerCompleted;
                _bgImportWorker.RunWorkerAsync();
            }
            else
            {
                _bgImportAllWorker = new BackgroundWorker();
                _bgImportAllWorker.WorkerSupportsCancellation = true;
                _bgImportAllWorker.DoWork += _bgImportAll_DoWork;
                _bgImportAllWorker.RunWorkerCompleted += _bgImportAll_RunWorkerCompleted;
                _bgImportAllWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Shows the canvas again after the merge, rebuilds the subject list and releases the busy
        /// flag.
        /// </summary>
        private void _bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Short pause before the canvas is shown again.
            Thread.Sleep(500);
            if (MapEditor != null)
            {
                MapEditor.GetAllSubject();
                MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                MapEditor.svMap.Visibility = Visibility.Visible;
            }
            isMergeBusy = false;
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// The index passed equals the count at this point, since the download chain only reaches
        /// DoImport after it has gone through every student.
        /// </summary>
        private void _bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            isMergeBusy = true;
            MapEditor.DoImport(_importCount, _importIndex, _importSubjectId, _importFiles, _isDelRepeat);
            IsImportedAndMergedMap = true;
        }

        #endregion

        #region 关闭脑图的导入(退出脑图、退出课堂、重新导入脑图等)使用

        /// <summary>
        /// Stops a running import: the flag ends the download chain, and a busy import worker gets
        /// a cancel request and is disposed.
        /// </summary>
        private void CloseImport()
        {
            _isBreak = true;
            if (_bgImportWorker != null && _bgImportWorker.IsBusy)
            {
                if (_bgImportWorker.IsBusy)
                {
                    _bgImportWorker.CancelAsync();
                }
                _bgImportWorker.Dispose();
            }
        }

        #endregion

        #region 保存合并后的合并信息（课堂环境下课时合并信息保存）

        /// <summary>
        /// Sets the push id that names the merge-info file.
        /// </summary>
        public void SetPushId(string pushId)
        {
            _pushId = pushId;
        }

        /// <summary>
        /// Writes the merge state so reopening the same push in the same environment can restore
        /// it; nothing is written outside task-record view, without merges, or without a push id.
        /// </summary>
        private void SaveMergedInfo()
        {
            if (!IsTaskRecordView || !IsImportedAndMergedMap) return;
            if (string.IsNullOrEmpty(_pushId)) return;
            // The file name is the push id, then the usage environment, then ".txt", such as
            // "p1TeachCenter.txt" for push "p1"; ReadMergedInfo must build the same name.
            var fileName = _pushId + _resourceInfo.UsageEnvironment + ".txt";
            var filePath = SystemConstValue.TEMP_DATA_PATH + "\\" + fileName;
            // An old file is removed first, so the new state fully replaces it.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            var subjects = MapEditor.GetAllMergedInfo();
            JsonConvertUtils.ObjectToJsonFile(filePath, subjects, false);
        }

        #endregion

        #region 读取已保存的合并信息（课堂环境下打开脑图并课时保留有合并信息的读取方式）

        /// <summary>
        /// Reads the file written by SaveMergedInfo and starts a recovery worker only when it holds
        /// at least one entry.
        /// </summary>
        private void ReadMergedInfo()
        {
            if (!IsTaskRecordView) return;
            if (string.IsNullOrEmpty(_pushId)) return;
            var fileName = _pushId + _resourceInfo.UsageEnvironment + ".txt";
            var filePath = SystemConstValue.TEMP_DATA_PATH + "\\" + fileName;
            // The list is kept in a field because the recovery worker reads it.
            _recoverMapMergedInfos = JsonConvertUtils.JsonFileToObject<List<MindMapMergedInfo>>(filePath);
            if (_recoverMapMergedInfos != null && _recoverMapMergedInfos.Any())
            {
                MapEditor.LoadingTip = MindMapLanguage.LanguageKeys.MindMap_RecoverMegredState;
                MapEditor.BdLoadingCtrl.Visibility = Visibility.Visible;
                MapEditor.svMap.Visibility = Visibility.Collapsed;
                _recoverImportWorker = new BackgroundWorker();
                _recoverImportWorker.WorkerSupportsCancellation = true;
                _recoverImportWorker.DoWork += _recoverImportWorker_DoWork;
                _recoverImportWorker.RunWorkerCompleted += _recoverImportWorker_RunWorkerCompleted;
                _recoverImportWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// A recovered canvas has its subjects rebuilt; when nothing was recovered the loading
        /// overlay is simply removed.
        /// </summary>
        private void _recoverImportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_isRecovered)
            {
                Thread.Sleep(500);
                if (MapEditor != null)
                {
                    MapEditor.GetAllSubject();
                    MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                    MapEditor.svMap.Visibility = Visibility.Visible;
                }
                CommandManager.InvalidateRequerySuggested();
            }
            else
            {
                if (MapEditor != null)
                {
                    MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                    MapEditor.svMap.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// The recovery merge runs off the UI thread.
        /// </summary>
        private void _recoverImportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            RecoverMerged();
        }

        private List<MindMapMergedInfo> _recoverMapMergedInfos;

        /// <summary>
        /// Imports each saved subject from the files recorded earlier, with no download; subjects
        /// without students are skipped.
        /// </summary>
        private void RecoverMerged()
        {
            foreach (var rmInfo in _recoverMapMergedInfos)
            {
                MapEditor.ImportDisplayNameInit(rmInfo.SubjectId);
                int subjectId = int.Parse(rmInfo.SubjectId);
                var students = rmInfo.importedStudents;
                if (students != null && students.Any())
                {
                    // Saved file maps replace the shared import fields for this subject.
                    _importFiles = rmInfo.ImportFiles;
                    _importCount = students.Count;
                    // The index equals the count so DoImport receives the same finished state as
                    // after a full download chain.
                    _importIndex = _importCount;
                    MapEditor.DoImport(_importCount, _importIndex, subjectId, _importFiles, rmInfo.IsDelRepeat);
                    IsImportedAndMergedMap = true;
                    _isRecovered = true;
                }
            }
        }

        #endregion

        #region 学生作答结果新方式刷新

        /// <summary>
        /// Results are loaded only for a pushed or submitted map and not while a subject is being
        /// edited; otherwise null comes back and no data is touched.
        /// </summary>
        public GetPushMindMapResultListResp RefreshAnswerResult(bool isRecover = false)
        {
            if (MapEditor == null || (MapEditor.MindMapStatus != MindMapStatus.Pushed && MapEditor.MindMapStatus != MindMapStatus.Submitted))
            {
                return null;
            }
            if (MapEditor.IsModifySubject)
            {
                return null;
            }
            GetPushMindMapResultListResp resultListResp;
            if (_service.GetPushMinMapResultList(PushId, null, out resultListResp) && resultListResp != null)
            {
                // A missing push id in the response is filled from the current one, because
                // MergeAll later queries students with it.
                if (string.IsNullOrEmpty(resultListResp.PushId)) resultListResp.PushId = PushId;
                _resultListResp = resultListResp;
                if (MapEditor != null)
                {
                    MapEditor.SetStudentsResult(resultListResp.pushResultList);
                    // Merge recovery runs only after results were loaded, since imports rely on
                    // the student results shown on the canvas.
                    if (isRecover)
                    {
                        ReadMergedInfo();
                    }
                }
            }
            return resultListResp;
        }

        /// <summary>
        /// 刷新运行时作答结果（已包含最新作答结果数据显示）。
        /// </summary>
        private void BeforeImportGetData()
        {
            // Unlike RefreshAnswerResult this skips the status check and needs only an editor and
            // a push id.
            if (MapEditor == null || string.IsNullOrEmpty(PushId))
            {
                return;
            }
            GetPushMindMapResultListResp resultListResp;
            if (_service.GetPushMinMapResultList(PushId, null, out resultListResp) && resultListResp != null)
            {
                if (string.IsNullOrEmpty(resultListResp.PushId)) resultListResp.PushId = PushId;
                _resultListResp = resultListResp;
                MapEditor.SetStudentsResult(resultListResp.pushResultList);
            }
        }

        /// <summary>
        /// Clears the student results shown on the canvas; the parameter does not change the
        /// outcome.
        /// </summary>
        public void StopResultsRefresh(bool hideRefresh = true)
        {
            if (MapEditor != null && MapEditor.StudentResults != null)
            {
                MapEditor.StudentResults.Clear();
            }
        }

        #endregion

        #region 显示附件

        /// <summary>
        /// 显示附件
        /// </summary>
        /// <param name="figureAttachment"></param>
        /// <param name="dataDir"></param>
        void OnShowAttachment(FigureAttachmentInfo figureAttachment, string dataDir)
        {
            // Opens an attachment: type 0 is a local file inside the map's data folder, other
            // types are server resources.
            if (figureAttachment == null)
            {
                return;
            }
            // The attachment is turned into resource info; its type comes from subContentType, or
            // DefaultHot when that is empty.
            var resInfo = new FigureAttachmentConvert().Convert(figureAttachment);
            var isTeaching = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter;
            var type = !string.IsNullOrEmpty(figureAttachment.subContentType) ? BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(figureAttachment.subContentType.ToString(CultureInfo.InvariantCulture)) : HotType.DefaultHot;
            // Outside the teaching center attachments open as dialogs over the owning window; with
            // no window service the owner is null.
            if (!isTeaching)
            {
                //寻找资源管理窗体
                System.Windows.Window owner = null;
                var ownerService = OwnWindowService;
                if (ownerService != null)
                {
                    owner = ownerService.GetOwnWindow();
                }
                if (figureAttachment.figureAttachmentType == 0)
                {
                    #region 加载本地文件
                    // The stored relative path uses forward slashes, so "files/a.png" becomes the
                    // data folder plus "files\\a.png".
                    resInfo.UriInfo.Uri = dataDir + figureAttachment.localUrl.Replace("/", "\\");
                    PlayerFactory.GetResourceLoader(resInfo, ResourceEnvironment.LessonPlan, ResourceShowType.Window, null, ResourceFlowEnum.MindMap_EditorAttachment).ShowAsDialog(owner, ResourceJoint.Resource, ResourceLevel.Top, true);
                    #endregion
                }
                else
                {
                    #region 加载资源
                    // Mind maps and course packages open as resources, everything else in a plain
                    // window.
                    if (type == HotType.ResourceMindMap || type == HotType.CoursePackage)
                    {
                        PlayerFactory.GetResourceLoader(resInfo, ResourceEnvironment.LessonPlan, ResourceShowType.Resource, null, ResourceFlowEnum.MindMap_EditorAttachment).ShowAsDialog(owner, ResourceJoint.Message, ResourceLevel.Top, true);
                    }
                    else
                    {
                        PlayerFactory.GetResourceLoader(resInfo, ResourceEnvironment.LessonPlan, ResourceShowType.Window, null, ResourceFlowEnum.MindMap_EditorAttachment).ShowAsDialog(owner, ResourceJoint.Message, ResourceLevel.Top, true);
                    }
                    #endregion
                }
            }
            else
            {
                //备授课附件显示
                if (figureAttachment.figureAttachmentType == 0)
                {
                    // In the teaching center local images use the group-show joint and other local
                    // files the message joint.
                    resInfo.UriInfo.Uri = dataDir + figureAttachment.localUrl.Replace("/", "\\");
                    if (FileUtils.IsImage(resInfo.UriInfo.Uri))
                    {
                        CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>(null).LoadMedia(resInfo, ResourceShowType.Window, null, ResourceJoint.GroupShow, ResourceLevel.Top);
                    }
                    else
                    {
                        CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>(null).LoadMedia(resInfo, ResourceShowType.Window, null, ResourceJoint.Message, ResourceLevel.Top);
                    }
                }
                else
                {
                    // Server attachments open as resources only when they are mind maps.
                    CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>(null).LoadMedia(resInfo, type == HotType.ResourceMindMap ? ResourceShowType.Resource : ResourceShowType.Window, null, ResourceJoint.Message, ResourceLevel.Top);
                }
            }
        }

        #endregion

        #region 删除画布中的选中节点

        /// <summary>
        /// Handles the delete message; the root subject cannot be deleted, and the same editing
        /// rules as the other commands apply.
        /// </summary>
        void MsgOnDelSubject()
        {
            if (MapEditor != null && !MapEditor.IsRootSelected && (!MapEditor.IsModifySubject && CanChange()))
            {
                MapEditor.DeleteSubject();
            }
        }

        #endregion

        #region 属性显示与保存

        /// <summary>
        /// Writes the backing field directly, so no MindMapProperties change is raised; OpenMindMap
        /// calls it before the editor exists.
        /// </summary>
        private void GetProperties(GetMindMapDetailResp detailResp)
        {
            _propertyInfo = new ObservableCollection<PropertyInfoModel>();
            ResourcePropertyControl.GenerateItemSourceByFactors(detailResp.shareRange, detailResp.schoolSection, detailResp.gradeId, detailResp.termId, detailResp.subjectId, ref _propertyInfo);
        }

        /// <summary>
        /// The callback copies the panel's five values into the fields that the save request and
        /// AddContent send.
        /// </summary>
        private void SaveProperties()
        {
            ResourcePropertyControl.GetProperty(MindMapProperties, (shareRange, strSection, strGrade, strTerm, strSubject) =>
            {
                _shareRange = shareRange;
                _schoolSection = strSection;
                _gradeId = strGrade;
                _termId = strTerm;
                _subjectId = strSubject;
            });
        }

        /// <summary>
        /// Any property change marks the map as changed and stores the new values at once.
        /// </summary>
        public void ResourcePropertyChanged(object sender, RoutedPropertyChangedEventArgs<AddinService.EventArgs.Resource.ResourcePropertyChangedEventArgs> e)
        {
            if (MapEditor != null)
            {
                MapEditor.IsChanged = true;
                SaveProperties();
            }
        }

        #endregion

        #region 属性操作

        /// <summary>
        /// Returns null with no editor, no selection, or a selection whose data is not a Subject;
        /// every style getter relies on this.
        /// </summary>
        private Subject GetCurrentSubject()
        {
            if (MapEditor != null && MapEditor.CurChecked != null)
            {
                return MapEditor.CurChecked.DataContext as Subject;
            }
            return null;
        }

        #endregion

        #region 扩展win

        /// <summary>
        /// Hands a package path and MD5 to the caller, packaging again only when needed.
        /// </summary>
        public void GetPackageUrl(Action<bool, string, string, string> packComplete)
        {
            // A changed map removes the stale zip and packages again.
            if (_mapEditor.IsChanged)
            {
                if (!string.IsNullOrEmpty(_mapEditor.ZipPath) && File.Exists(_mapEditor.ZipPath))
                {
                    File.Delete(_mapEditor.ZipPath);
                }
                _mapEditor.CreateMindMapPackage(packComplete);
            }
            else
            {
                // An unchanged map with an existing zip reuses it, with its MD5 computed from the
                // file.
                if (!string.IsNullOrEmpty(_mapEditor.ZipPath) && File.Exists(_mapEditor.ZipPath))
                {
                    if (packComplete != null)
                    {
                        packComplete(true, _mapEditor.ZipPath, FileUtils.GetMd5HashFromFile(_mapEditor.ZipPath), "");
                    }
                }
                else
                {
                    // With no zip on disk the map is marked changed and packaged as in the changed
                    // branch.
                    _mapEditor.IsChanged = true;
                    _mapEditor.CreateMindMapPackage(packComplete);
                }
            }
        }

        /// <summary>
        /// Closes open workbooks, quits Excel and drops the instance so ReadExcel starts a new one
        /// next time.
        /// </summary>
        private void CloseExcel()
        {
            if (app != null)
            {
                if (app.Workbooks != null)
                {
                    app.Workbooks.Close();
                }
                app.Quit();
                app.Dispose();
                app = null;
            }
        }

        /// <summary>
        /// Decides whether an audio or video file can be uploaded as is, must be transcoded, or is
        /// refused; other files pass straight through as Default.
        /// </summary>
        private FileStatusEnum CheckMediaInfo(string filePath, out string realExt)
        {
            realExt = null;
            // Non-media files pass with no inspection.
            if (!FileUtils.IsAudio(filePath) && !FileUtils.IsVideo(filePath)) return FileStatusEnum.Default;
            MediaDetailInfo mediaDetail;
            // The media type number is kept in a field because MediaConverter chooses its method
            // from it.
            _mediaType = ms.GetMediaDetail(filePath, out mediaDetail);
            // A file with no readable streams is refused as a type error.
            if (mediaDetail == null || mediaDetail.streams == null || !mediaDetail.streams.Any())
            {
                Log.Write(Log.LogType.Error, "获取不到媒体格式信息", filePath);
                return FileStatusEnum.TypeError;
            }
            // Duration comes from the first stream, or from the container when the stream has
            // none; a missing duration gives the Duration status.
            _mediaDuration = string.IsNullOrEmpty(mediaDetail.streams[0].duration) ? mediaDetail.format.duration : mediaDetail.streams[0].duration;
            if (string.IsNullOrEmpty(_mediaDuration)) return FileStatusEnum.Duration;
            // Type numbers 0 and -1 always need conversion.
            if (_mediaType == -1 || _mediaType == 0)
            {
                return FileStatusEnum.MediaConvert;
            }
            // Audio must already be mp3 and video mp4, judged by file extension, otherwise it is
            // transcoded.
            if (FileUtils.IsAudio(filePath) && FileUtils.GetFileExtNonePoint(filePath).ToLower() != "mp3") return FileStatusEnum.MediaConvert;
            if (FileUtils.IsVideo(filePath) && FileUtils.GetFileExtNonePoint(filePath).ToLower() != "mp4") return FileStatusEnum.MediaConvert;
            try
            {
                // An mp4 video is checked against its real container; when the container name does
                // not mention the extension, realExt is set so the caller can rename a copy.
                if (FileUtils.IsVideo(filePath) && mediaDetail.format != null)
                {
                    var form = mediaDetail.format.format_name;
                    if (!string.IsNullOrEmpty(form) && !form.ToLower().Contains(FileUtils.GetFileExtNonePoint(filePath).ToLower()))
                    {
                        if (form.ToLower().Contains("mp4"))
                        {
                            realExt = "mp4";
                        }
                        else if (form.Contains(","))
                        {
                            // A list of container names keeps its first entry, so "matroska,webm"
                            // gives "matroska".
                            var strs = form.Split(new[] { "," }, StringSplitOptions.None);
                            realExt = strs[0];
                        }
                        else
                        {
                            realExt = form;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // The file needs no conversion, so it counts as stream-ready for AddContent.
            _isMediaConverterSucceed = true;
            return FileStatusEnum.Default;
        }

        /// <summary>
        /// Output folder for transcoded files; only MediaConverter's copy branch creates it.
        /// </summary>
        private readonly string MediaConverDir = SystemConstValue.TEMP_DATA_PATH + "\\MediaConver";
        /// <summary>
        /// Native conversion context, non-zero only while a progress conversion is running, which
        /// lets Dispose stop it.
        /// </summary>
        private IntPtr iConveterPtr = IntPtr.Zero;
        /// <summary>
        /// Guards freeing the context so Dispose and ProgressConvert do not both free it.
        /// </summary>
        private readonly object _convertLock = new object();
        /// <summary>
        /// Set by CheckMediaInfo; MediaConverter handles 0, 1, 2 and -1, and any other number gives
        /// false.
        /// </summary>
        private int _mediaType;
        private string _mediaDuration;
        /// <summary>
        /// Measured in UpLoadRes with the player core and sent as the duration field in AddContent.
        /// </summary>
        private double _audioOrVideoDuration;

        /// <summary>
        /// Writes the result under a new GUID name with .mp3 for audio or .mp4 for video in the
        /// conversion folder; the path is returned through detPath even when conversion fails.
        /// </summary>
        public bool MediaConverter(string filePath, out string detPath)
        {
            var result = false;
            var saveExt = string.Empty;
            if (FileUtils.IsAudio(filePath))
            {
                saveExt = ".mp3";
            }
            if (FileUtils.IsVideo(filePath))
            {
                saveExt = ".mp4";
            }
            var saveName = Guid.NewGuid() + saveExt;
            detPath = MediaConverDir + "\\" + saveName;
            // The branch depends on the type number from the last CheckMediaInfo call, so that
            // call must come first.
            switch (_mediaType)
            {
                // Type 0 tries a direct conversion first and falls back to progress conversion
                // when that call returns false.
                case 0:
                    if (ms.ConverMediaToStandard(filePath, detPath))
                    {
                        if (File.Exists(detPath))
                        {
                            result = true;
                            _isMediaConverterSucceed = true;
                        }
                        else
                        {
                            Log.Write(Log.LogType.Error, filePath + "转码失败");
                        }
                    }
                    else
                    {
                        // The fallback reuses the duration read by CheckMediaInfo so progress can
                        // be shown.
                        result = ProgressConvert(filePath, detPath, _mediaDuration);
                    }
                    break;
                // Types 1 and 2 need no transcoding; the file is copied under the new name.
                case 1:
                case 2:
                    if (!Directory.Exists(MediaConverDir))
                    {
                        Directory.CreateDirectory(MediaConverDir);
                    }
                    FileUtils.Copy(filePath, detPath);
                    result = true;
                    _isMediaConverterSucceed = true;
                    break;
                // Type -1 goes straight to progress conversion.
                case -1:
                    result = ProgressConvert(filePath, detPath, _mediaDuration);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Runs a conversion that reports progress and can be stopped from Dispose through the
        /// shared context pointer.
        /// </summary>
        private bool ProgressConvert(string filePath, string detPath, string duration)
        {
            // Stored in the field so Dispose can stop this conversion while it runs.
            iConveterPtr = ms.GetIntPtrConvertContext();
            // Blocks until the conversion ends, with progress reported through
            // ConverterMediaCallback.
            if (ms.ConverMediaToStandard(filePath, detPath, duration, iConveterPtr, ConverterMediaCallback))
            {
                // Freed only if Dispose has not already freed and zeroed it.
                lock (_convertLock)
                if (iConveterPtr != IntPtr.Zero)
                {
                    ms.FreeConvertIntPtrContext(iConveterPtr);
                    iConveterPtr = IntPtr.Zero;
                }
                if (File.Exists(detPath))
                {
                    _isMediaConverterSucceed = true;
                    return true;
                }
                else
                {
                    Log.Write(Log.LogType.Error, filePath + "转码失败");
                    return false;
                }
            }
            else
            {
                lock (_convertLock)
                if (iConveterPtr != IntPtr.Zero)
                {
                    ms.FreeConvertIntPtrContext(iConveterPtr);
                    iConveterPtr = IntPtr.Zero;
                }
                return false;
            }
        }

        /// <summary>
        /// Shows transcode progress as a percentage of the total duration on the loading overlay.
        /// </summary>
        private void ConverterMediaCallback(string pszfilefullpath, string pszcurduration, string pszcountduration, IntPtr ptag)
        {
            double dDuration = TimeToDouble(pszcurduration);
            double dDurationCount = TimeToDouble(pszcountduration);
            var strConvert = LanguageFactory.GetStringByKey("GlobalLanguage_MediaConvertering");
            var strFormat = strConvert + ": {0}%";
            // A zero total would divide by zero, and a zero current time would only show 0%, so
            // both are skipped.
            if (Math.Abs(dDurationCount) < 1.0E-08)
            {
                return;
            }
            if (Math.Abs(dDuration) < 1.0E-08)
            {
                return;
            }
            // With current "00:01:30" (90 s) and total "00:03:00" (180 s) this gives 50.
            var progress = (int)((dDuration / dDurationCount) * 100);
            DispatcherUtils.Invoke(() =>
            {
                if (MapEditor != null)
                {
                    MapEditor.LoadingTip = string.Format(strFormat, progress);
                }
            });
        }

        /// <summary>
        /// Turns "hh:mm:ss" or "hh:mm:ss.fff" into whole seconds, giving 0 for empty or malformed
        /// text.
        /// </summary>
        private static double TimeToDouble(string time)
        {
            try
            {
                if (string.IsNullOrEmpty(time)) return 0;
                // The fractional part after the first dot is dropped before splitting.
                var strTemp = time.Contains('.') ? time.Substring(0, time.IndexOf('.')) : time;
                var result = 0.0;
                var arrTemp = strTemp.Split(new[] { ':' });
                // Fewer than three colon parts give 0; any extra parts are ignored.
                if (arrTemp.Length < 3) return 0;
                // Each part scales the total by 60: "01:02:03" gives (1*60+2)*60+3 = 3723.
                for (var i = 0; i < 3; i++)
                {
                    result = result * 60 + Convert.ToInt32(arrTemp[i]);
                }
                return result;
            }
            catch
            {
                Log.Write(Log.LogType.Error, time, "转码时间格式不正确");
                return 0;
            }
        }

        #region 附件上传

        /// <summary>
        /// Runs the type and size checks, then a readability check; newPath comes back pointing at
        /// a compressed copy when an image was shrunk.
        /// </summary>
        private FileStatusEnum CheckFile(string filepath, out string newPath)
        {
            newPath = filepath;
            // An empty path passes as Default; the dialog handler returns before this can happen.
            if (!string.IsNullOrEmpty(filepath))
            {
                var statueFileTypeAndLength = CheckFileTypeAndLength(filepath, out newPath);
                if (statueFileTypeAndLength == FileStatusEnum.Default)
                {
                    // Readability is checked on the original path even when a compressed copy was
                    // returned.
                    return !FileUtils.IsCanRead(filepath) ? FileStatusEnum.NotRight : FileStatusEnum.Default;
                }
                return statueFileTypeAndLength;
            }
            return FileStatusEnum.Default;
        }

        /// <summary>
        /// Order: supported extension, non-empty file, content for spreadsheets, size limit per
        /// extension, then image compression for oversized images.
        /// </summary>
        private FileStatusEnum CheckFileTypeAndLength(string filepath, out string newPath)
        {
            newPath = filepath;
            var type = FileUtils.GetFileExtNonePoint(filepath).ToLower();
            // The extension is lowercased before it is compared with the supported list.
            var statueFileType = SuppotFileTypes.Contains(type) ? FileStatusEnum.Default : FileStatusEnum.TypeError;
            if (statueFileType != FileStatusEnum.Default)
            {
                return statueFileType;
            }
            // A zero-size file is refused as empty.
            if (FileUtils.GetFileSizeByKb(filepath) <= 0d)
            {
                return FileStatusEnum.NullFile;
            }
            var extention = FileUtils.GetFileExtNonePoint(filepath);
            // Spreadsheets must hold at least one visible non-empty sheet.
            if (extention == "xls" || extention == "xlsx")
            {
                var result = false;
                try
                {
                    result = ReadExcel(filepath);
                }
                catch (COMException ex)
                {
                    // This one COM error code is reported as a protected file; other failures are
                    // logged and leave result false, so they are reported as an empty file.
                    if (-2146827284 == ex.ErrorCode)
                    {
                        return FileStatusEnum.FilePassWord;
                    }
                    Log.Write(Log.LogType.Error, "验证EXCEL文件是否空时异常,异常信息:" + ex.Message, "验证EXCEL文件是否空时异常", "ReadExcel");
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, "验证EXCEL文件是否空时异常,异常信息:" + ex.Message, "验证EXCEL文件是否空时异常", "ReadExcel");
                }
                if (!result)
                {
                    return FileStatusEnum.NullFile;
                }
            }
            // The limit depends on the lowercased extension, and a file passes only when its size
            // in MB is below it: with a limit of 10, a 12 MB jpg goes on to compression.
            var limitSize = BusinessFactory.GetInstance().GetUploadFileSizeConfigService().GetLimitedSize(FileUtils.GetFileExtNonePoint(filepath).ToLower());
            if (FileUtils.GetFileSizeByMb(filepath) < limitSize)
            {
                return FileStatusEnum.Default;
            }
            // Icon and web image types are refused instead of compressed.
            var imageType = ImageCompressUtils.GetImageType(type);
            if (imageType == ImageCompressUtils.ImageType.ICON || imageType == ImageCompressUtils.ImageType.Web)
            {
                return FileStatusEnum.SizeError;
            }
            //图片类型需压缩
            var saveSubPath = string.Concat(CompressFileDir, DateTime.Now.ToString("\\yyyyMMddmmss"));
            // Path of the compressed image, filled by CompressImage.
            string compressedPath = null;
            // Compression aims at the limit, but the result is measured again; a copy still over
            // the limit is a size error.
            if (ImageCompressUtils.CompressImage(filepath, imageType, limitSize, saveSubPath, ref compressedPath))
            {
                if (FileUtils.GetFileSizeByMb(compressedPath) < limitSize)
                {
                    newPath = compressedPath;
                    return FileStatusEnum.Default;
                }
                return FileStatusEnum.SizeError;
            }
            //图片压缩失败
            return FileStatusEnum.SizeError;
        }

        #endregion

        #region Exce判空

        /// <summary>
        /// 判断EXCEL文件是否为空
        /// </summary>
        /// <param name="excelFile">文件名</param>
        /// <returns></returns>
        private bool ReadExcel(string excelFile)
        {
            // Returns true as soon as any visible sheet has content; exceptions are logged and
            // give false.
            if (app == null)
            {
                app = new Excel.Application();
            }
            // The workbook is opened read-only and always closed in finally without saving.
            Excel.Workbook workbook = null;
            object missing = Type.Missing;
            try
            {
                //打开文件
                workbook = app.Workbooks.Open(excelFile, 0, true);
                //遍历每个表单页
                for (var iSheet = 1; iSheet <= workbook.Worksheets.Count; ++iSheet)
                {
                    // Worksheets are 1-based in Excel automation.
                    Excel.Worksheet tmpsheet = (Excel.Worksheet)workbook.Worksheets[iSheet];
                    if (tmpsheet == null)
                    {
                        continue;
                    }
                    // Hidden and very hidden sheets are skipped, so a file with data only on
                    // hidden sheets counts as empty.
                    if (tmpsheet.Visible != XlSheetVisibility.xlSheetVisible)
                    {
                        continue;
                    }
                    var isEmpty = this.CheckSheetIsEmpty(tmpsheet);
                    if (!isEmpty)
                    {
                        return true;
                    }
                }
                // Every visible sheet was empty.
                return false;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "验证EXCEL文件是否空时异常,异常信息:" + ex.Message, "验证EXCEL文件是否空时异常", "ReadExcel");
            }
            finally
            {
                // Closing without saving leaves the file untouched; Excel itself stays open until
                // CloseExcel.
                if (workbook != null)
                {
                    workbook.Close(false, missing, missing);
                }
            }
            return false;
        }

        /// <summary>
        /// 验证sheet是否为空
        /// </summary>
        /// <param name="sheet">当前EXCEL的表单</param>
        /// <returns></returns>
        private bool CheckSheetIsEmpty(Excel.Worksheet sheet)
        {
            // A sheet counts as non-empty when it has any shape or any cell with a formula or
            // value.
            if (sheet == null)
            {
                return true;
            }
            //激活当前Sheet
            sheet.Activate();
            // Pictures and charts count as content even when every cell is empty.
            if (sheet.Shapes != null && sheet.Shapes.Count > 0)
            {
                return false;
            }
            // A1 is activated so the search below starts from a known cell.
            Excel.Range r = sheet.Cells.get_Range("A1", "A1");
            Console.Write(sheet.Name);
            Console.Write(r.Value);
            //选中A1单元格
            r.Activate();
            // Searching for "*" with partial match over formulas finds any non-empty cell.
            if (sheet.Cells.Find("*", app.ActiveCell, XlFindLookIn.xlFormulas, XlLookAt.xlPart, XlSearchOrder.xlByRows, XlSearchDirection.xlNext, false, false, false) != null)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region 附件上传

        /// <summary>
        /// 上传文件
        /// </summary>
        private void UpLoadRes(string filepath)
        {
            // Final checks before upload; on failure the overlay is hidden and an import-failed
            // message shown.
            string msg;
            // The file may be gone if a temp copy or conversion output was removed.
            if (!File.Exists(filepath))
            {
                DispatcherUtils.Invoke(() =>
                {
                    msg = LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed;
                    if (MapEditor != null)
                    {
                        MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                        MsgBoxService.ShowMsg(msg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Default);
                    }
                });
                return;
            }
            if (!FileUtils.IsCanRead(filepath))
            {
                DispatcherUtils.Invoke(() =>
                {
                    msg = LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed;
                    if (MapEditor != null)
                    {
                        MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                        MsgBoxService.ShowMsg(msg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Default);
                    }
                });
                return;
            }
            // Upload target comes from the server configuration.
            string httpUpPath = ServerUriService.HttpUploadPath;
            // Media length is measured before upload because AddContent sends it as the duration.
            if (FileUtils.IsAudio(filepath) || FileUtils.IsVideo(filepath))
            {
                var mediao = new AvImpl();
                mediao.Open(filepath, 0, 0);
                _audioOrVideoDuration = mediao.GetDuration();
                mediao.Close(1);
            }
            // The completion handler is attached only when the service is created, so it runs once
            // per upload.
            if (_fileUp == null)
            {
                _fileUp = BusinessFactory.GetInstance().GetUpLoadService();
                _fileUp.OnDataComplete += OnUpDataComplete;
            }
            // Asynchronous; OnUpDataComplete continues the chain.
            _fileUp.UpFile(httpUpPath, filepath);
        }

        /// <summary>
        /// Handles the upload result: failures hide the overlay and show a message, success
        /// registers the first uploaded file as content.
        /// </summary>
        private void OnUpDataComplete(bool bResult, FileUpRsp rsp, Exception exception)
        {
            string msg;
            // Failure messages are chosen by what the response holds; when both the response and
            // the exception are null, only the overlay is hidden.
            if (!bResult)
            {
                DispatcherUtils.Invoke(() =>
                {
                    if (MapEditor != null)
                    {
                        MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                    }
                });
                if (rsp != null && rsp.serverResult != null)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        msg = LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed;
                        MsgBoxService.ShowMsg(msg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Default);
                    });
                }
                else if (rsp != null && rsp.succFiles != null && rsp.succFiles.Count <= 0)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        msg = LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed;
                        MsgBoxService.ShowMsg(msg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Default);
                    });
                }
                else if (exception != null)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        msg = exception.Message;
                        MsgBoxService.ShowMsg(msg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Default);
                    });
                    Log.Write(Log.LogType.Error, "exception", exception.ToString(), "UpFile error");
                }
                return;
            }
            // A success with no succeeded files is also treated as a failure.
            if (rsp.succFiles == null)
            {
                DispatcherUtils.Invoke(() =>
                {
                    msg = LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed;
                    if (MapEditor != null)
                    {
                        MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                    }
                    MsgBoxService.ShowMsg(msg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Default);
                });
                return;
            }
            // The display name comes from the file the user picked, not from a converted or
            // compressed copy.
            var filename = FileUtils.GetFileName(_uploadFilePath);
            // Only the first uploaded file is registered; the loop stops after one entry.
            foreach (string ftpPath in rsp.succFiles.Values)
            {
                AddContent(ftpPath, filename);
                break;
            }
        }

        /// <summary>
        /// 添加我的资源
        /// </summary>
        /// <param name="ftpPath">ftp地址</param>
        /// <param name="fileviewName">虚拟文件名</param>
        private void AddContent(string ftpPath, string fileviewName)
        {
            // Registers the uploaded file as the user's content, with format and name from the
            // picked file and size, MD5 and stream flag from the uploaded file.
            try
            {
                var service = new ResourceRequestService();
                var addAndModifyContentReq = new AddAndModifyContentReq();
                var curLoginUser = ContextService.AddInDataCtx.CurrentLoginUser;
                // Format is the original extension, so a converted file keeps the format of the
                // file the user picked.
                var format = FileUtils.GetFileExtNonePoint(_uploadFilePath);
                string contentType;
                string mediaformat;
                string subContentType;
                string subMediaFormat;
                // The codes come from the extension table in CheckContentType.
                CheckContentType(format, out contentType, out mediaformat, out subContentType, out subMediaFormat);
                addAndModifyContentReq.content = new Content
                {
                    encryptStatus = "1",
                    status = "1",
                    format = format,
                    contentType = contentType,
                    subContentType = subContentType,
                    subMediaFormat = subMediaFormat,
                    mediaformat = mediaformat,
                    subjectId = _subjectId,
                    term = _termId,
                    schoolSection = _schoolSection,
                    grade = _gradeId,
                    shareing = _shareRange,
                    description = string.Empty,
                    name = fileviewName,
                    createUserId = curLoginUser.loginId,
                    createUserName = curLoginUser.UserInfo.userName,
                    author = curLoginUser.UserInfo.userName,
                    authorCompany = curLoginUser.UserInfo.schoolName,
                    localPath = ftpPath,
                    fileList = new List<ContentFile>()
                };
                //	作品库关联元数据，上传作品需要这三个元数据信息
                if (ContextService.AddInDataCtx.CurrentLessonPackage != null)
                {
                    addAndModifyContentReq.lessonPackageId = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId;
                    addAndModifyContentReq.bookId = ContextService.AddInDataCtx.CurrentLessonPackage.bookId;
                    addAndModifyContentReq.catalogId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId;
                }
                // GetFileSize returning -1 for the final file makes the size fall back to the
                // picked file's size.
                var tmppath = FileUtils.GetFileSize(_uploadFinalPath).ToString();
                var file = new ContentFile
                {
                    fileName = fileviewName,
                    localPath = ftpPath,
                    type = "1",
                    format = format,
                    fileMd5 = FileUtils.GetMd5HashFromFile(_uploadFinalPath),
                    size = tmppath == "-1" ? FileUtils.GetFileSize(_uploadFilePath).ToString() : tmppath
                };
                // isStreamFile is "1" only when media checking or conversion succeeded and the
                // uploaded file is audio or video.
                if (_isMediaConverterSucceed)
                {
                    if (FileUtils.IsAudio(_uploadFinalPath) || FileUtils.IsVideo(_uploadFinalPath))
                    {
                        file.isStreamFile = "1";
                    }
                    else
                    {
                        file.isStreamFile = "0";
                    }
                }
                else
                {
                    file.isStreamFile = "0";
                }
                // Only media files get a duration.
                if (FileUtils.IsAudio(_uploadFinalPath) || FileUtils.IsVideo(_uploadFinalPath))
                {
                    //mp3 和 mp4 需要带 duration字段
                    var duration = Convert.ToInt32(_audioOrVideoDuration);
                    // Convert.ToInt32 rounds to the nearest even number, so 12.5 seconds gives 12
                    // and 13.5 gives 14; negative values become 0.
                    duration = duration < 0 ? 0 : duration;
                    file.duration = duration.ToString();
                }
                addAndModifyContentReq.content.fileList.Add(file);
                service.AddMyContent(addAndModifyContentReq, AddContentCallBack);
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, "AddContentError", e.ToString(), "AddMyContent");
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Default);
            }
            finally
            {
                // The overlay is hidden when the request has been sent or has failed;
                // AddContentCallBack hides it again when the server answers.
                DispatcherUtils.Invoke(() =>
                {
                    if (MapEditor != null)
                    {
                        MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                    }
                });
            }
        }

        /// <summary>
        /// Maps a file extension, in any case, to the content type codes sent with uploaded
        /// content; the codes are passed through as given.
        /// </summary>
        public static void CheckContentType(string fileformat, out string contentType, out string mediaformat, out string subContentType, out string subMediaFormat)
        {
            // Empty or unknown extensions get contentType "4" and empty sub-codes.
            if (!string.IsNullOrEmpty(fileformat))
            {
                switch (fileformat.ToLower())
                {
                    case "txt":
                    case "doc":
                    case "docx":
                        contentType = "4";
                        subContentType = "40001";
                        subMediaFormat = "2";
                        mediaformat = "TEXT";
                        break;
                    case "jpg":
                    case "png":
                    case "gif":
                        contentType = "4";
                        subContentType = "40003";
                        subMediaFormat = "3";
                        mediaformat = "IMG";
                        break;
                    case "ppt":
                    case "pptx":
                        contentType = "2";
                        subContentType = "20001";
                        subMediaFormat = "8";
                        mediaformat = "APPLICATION";
                        break;
                    case "swf":
                    case "zhtml":
                        contentType = "4";
                        subContentType = "40008";
                        subMediaFormat = "4";
                        mediaformat = "ANIMATION";
                        break;
                    case "mp3":
                        contentType = "4";
                        subContentType = "40011";
                        subMediaFormat = "5";
                        mediaformat = "AUDIO";
                        break;
                    case "mp4":
                    case "mov":
                    case "flv":
                    case "avi":
                    case "wav":
                        contentType = "4";
                        subContentType = "40012";
                        subMediaFormat = "6";
                        mediaformat = "VIDEO";
                        break;
                    // Spreadsheets, zip and pdf share the codes used for presentations.
                    case "xls":
                    case "xlsx":
                    case "zip":
                    case "pdf":
                        contentType = "2";
                        subContentType = "20001";
                        subMediaFormat = "8";
                        mediaformat = "APPLICATION";
                        break;
                    default:
                        contentType = "4";
                        subContentType = string.Empty;
                        subMediaFormat = string.Empty;
                        mediaformat = string.Empty;
                        break;
                }
            }
            else
            {
                contentType = "4";
                subContentType = string.Empty;
                subMediaFormat = string.Empty;
                mediaformat = string.Empty;
            }
        }

        /// <summary>
        /// After the content is created, records the upload, fetches the full content record and
        /// adds it to the map as an attachment on the dispatcher.
        /// </summary>
        private void AddContentCallBack(bool bOk, AddAndModifyContentResp resp, Exception ex, string subContentType)
        {
            string msg;
            if (bOk)
            {
                // Every usage record in the request gets action type "3" before submitting.
                var recordService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                var recordReq = recordService.GetReq(RecordCommonType.KTXTDTD_UPLOAD_RESOURCE);
                foreach (var useRecord in recordReq.useRecordList)
                {
                    useRecord.actionType = "3";
                }
                recordService.SubmitRecordCommon(RecordCommonType.KTXTDTD_UPLOAD_RESOURCE, recordReq);
                // The attachment needs the full content record, so it is fetched by the new id.
                GetContentInfoReq contentInfoReq = new GetContentInfoReq();
                contentInfoReq.contentId = resp.contentId;
                GetContentInfoResp contentInfo;
                if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetContentInfoReq, GetContentInfoResp>().GetJsonData(contentInfoReq, out contentInfo, out msg))
                {
                    if (contentInfo != null && contentInfo.content != null)
                    {
                        // The resource list refreshes before the attachment is added, and a failed
                        // refresh is only logged.
                        DispatcherUtils.Invoke(() =>
                        {
                            var iMsgr = CoreFactory.GetInstance().GetMessangerService();
                            try
                            {
                                iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRESOURCE);
                            }
                            catch (Exception exception)
                            {
                                Log.Write(Log.LogType.Error, exception.StackTrace, "无法刷新资源列表");
                            }
                            if (MapEditor != null)
                            {
                                MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                            }
                            MapEditor.AddAttachment(contentInfo.content);
                        });
                    }
                    else
                    {
                        DispatcherUtils.Invoke(() =>
                        {
                            msg = LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed;
                            if (MapEditor != null)
                            {
                                MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                            }
                            MsgBoxService.ShowMsg(msg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Default);
                        });
                    }
                }
                else
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        msg = LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed;
                        if (MapEditor != null)
                        {
                            MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                        }
                        MsgBoxService.ShowMsg(msg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Default);
                    });
                }
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    msg = LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed;
                    if (MapEditor != null)
                    {
                        MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                    }
                    MsgBoxService.ShowMsg(msg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Default);
                });
            }
        }

        /// <summary>
        /// 展示附件
        /// </summary>
        /// <param name="re"></param>
        public void AddAttachment(resource re)
        {
            // Adds an existing resource as an attachment; null is ignored and the editor's
            // CheckAttachment must pass.
            if (re == null)
            {
                return;
            }
            if (MapEditor.CheckAttachment())
            {
                MapEditor.AddAttachment(re);
            }
        }

        /// <summary>
        /// Writes an image of the map to the given path; the result comes from the editor.
        /// </summary>
        public bool ExportAchievement(string filePath)
        {
            return MapEditor.GetAchievementPicture(filePath);
        }

        #endregion

        /// <summary>
        /// Fetches the student list for a push, filtered by push id and by the class id in the
        /// login user's info; failures are logged and give null.
        /// </summary>
        private MonitorPushMindMapSubjectResp GetStudentAnswer(string pushId)
        {
            // Two equality conditions are combined in one request.
            var req = new MonitorPushMindMapSubjectReq();
            var conditionLst = new List<SearchCondition>
            {
                new SearchCondition { key = "pushId", @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal), value = pushId },
                new SearchCondition { key = "classId", @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal), value = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.classId }
            };
            req.searchConditionList = conditionLst;
            MonitorPushMindMapSubjectResp resultListRsp;
            string error;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<MonitorPushMindMapSubjectReq, MonitorPushMindMapSubjectResp>().GetJsonData(req, out resultListRsp, out error))
            {
                return resultListRsp;
            }
            Log.Write(Log.LogType.Error, error, "获取学生作答信息失败");
            return null;
        }

        #endregion

        #region 合并所有子画布

        /// <summary>
        /// Callback given to MergeAll; called when merging finishes or there is nothing to merge.
        /// </summary>
        private Action _mergeAllComplete;

        /// <summary>
        /// Merges every answered subject from every student into the canvas: it clears earlier
        /// imports, downloads each student's package once, then imports per subject in the
        /// merge-all worker.
        /// </summary>
        public void MergeAll(Action mergeAllComplete)
        {
            // The shared busy flag keeps this from overlapping a single-subject import.
            if (isMergeBusy)
            {
                return;
            }
            isMergeBusy = true;
            // Fetches fresh results; with no push id the older cached list is used.
            BeforeImportGetData();
            _mergeAllComplete = mergeAllComplete;
            if (_resultListResp == null || _resultListResp.pushResultList == null)
            {
                isMergeBusy = false;
                OnMergeAllCompleted();
                return;
            }
            // Usage record in the teaching center, with codes sent as given.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
            {
                var biz = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                var logReq = biz.GetReq(RecordCommonType.KTXTDTD_PREPARE_IMPORT_RESULT);
                logReq.useRecordList[0].isSuccess = "1";
                logReq.useRecordList[0].resourceId = MindMapId;
                logReq.useRecordList[0].resourceType = "15";
                biz.SubmitRecordCommon(RecordCommonType.KTXTDTD_PREPARE_IMPORT_RESULT, logReq);
            }
            if (_answerdSubjectIds == null)
            {
                _answerdSubjectIds = new List<string>();
            }
            // The list is cleared and rebuilt on each call, so subjects from earlier runs do not
            // remain.
            _answerdSubjectIds.Clear();
            foreach (var pushResult in _resultListResp.pushResultList)
            {
                foreach (var subId in pushResult.subjectList)
                {
                    // Keeps the first occurrence of each id: subject lists ["1","2"] and ["2","3"]
                    // give ["1","2","3"].
                    if (_answerdSubjectIds.All(o => o != subId))
                    {
                        _answerdSubjectIds.Add(subId);
                    }
                }
            }
            // Every answered subject loses its earlier imports before the new merge; the ids must
            // be integer text.
            foreach (var id in _answerdSubjectIds)
            {
                MapEditor.DelImported(int.Parse(id));
                MapEditor.ImportDisplayNameInit(id);
            }
            // The students come from the server for the push id of the result list.
            var studentResp = GetStudentAnswer(_resultListResp.PushId);
            if (studentResp == null || studentResp.studentList == null || !studentResp.studentList.Any())
            {
                isMergeBusy = false;
                OnMergeAllCompleted();
                return;
            }
            MapEditor.BdLoadingCtrl.Visibility = Visibility.Visible;
            MapEditor.svMap.Visibility = Visibility.Collapsed;
            if (_importStudents == null)
            {
                _importStudents = new List<Student>();
            }
            _importStudents.Clear();
            foreach (var student in studentResp.studentList)
            {
                // Each student is paired with the first result they created; students without a
                // result are left out.
                student.AnswerResult = _resultListResp.pushResultList.FirstOrDefault(pushResult => pushResult.createUserId == student.studentId);
                if (student.AnswerResult != null)
                {
                    _importStudents.Add(student);
                }
            }
            // Cleared, not replaced, so the dictionary object stays the same across runs.
            _importFiles.Clear();
            _importCount = _importStudents.Count;
            _importIndex = 0;
            _isBreak = false;
            // Merge-all always removes duplicate attachments.
            _isDelRepeat = true;
            // With no student to import, the canvas is restored and the busy flag released.
            if (_importStudents.Count <= 0)
            {
                MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                MapEditor.svMap.Visibility = Visibility.Visible;
                isMergeBusy = false;
                return;
            }
            MapEditor.LoadingTip = LanguageFactory.LanguageKeys.GlobalLanguage_LoadingData;
            // Passing true sends the finished chain to the merge-all worker.
            DownLoadFile(_importIndex, true);
        }

        /// <summary>
        /// The canvas is shown again and the completion callback runs before the busy flag is
        /// released.
        /// </summary>
        private void _bgImportAll_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Thread.Sleep(500);
            if (MapEditor != null)
            {
                MapEditor.GetAllSubject();
                MapEditor.BdLoadingCtrl.Visibility = Visibility.Collapsed;
                MapEditor.svMap.Visibility = Visibility.Visible;
            }
            // The callback runs while isMergeBusy is still true, so a MergeAll started from it
            // returns at once.
            OnMergeAllCompleted();
            isMergeBusy = false;
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Imports each answered subject separately, using only the files of students whose result
        /// lists that subject.
        /// </summary>
        private void _bgImportAll_DoWork(object sender, DoWorkEventArgs e)
        {
            // No answered subjects means nothing to merge.
            if (CollectionUtils.IsEmpty(_answerdSubjectIds))
            {
                return;
            }
            isMergeBusy = true;
            foreach (var answerdSubjectId in _answerdSubjectIds)
            {
                // Students are picked by whether their result includes this subject.
                var stuIdList = new List<string>();
                foreach (var pushResult in _resultListResp.pushResultList)
                {
                    if (pushResult.subjectList.Any(id => id == answerdSubjectId))
                    {
                        stuIdList.Add(pushResult.createUserId);
                    }
                }
                var importingDic = new Dictionary<string, string>();
                foreach (var studentId in stuIdList)
                {
                    // Files are matched by their student id; a default entry with a null key means
                    // that student's download failed.
                    var old = _importFiles.FirstOrDefault(dicf => dicf.Value == studentId);
                    // A student's file is added at most once per subject.
                    if (old.Key != null && !importingDic.ContainsKey(old.Key))
                    {
                        importingDic.Add(old.Key, old.Value);
                    }
                }
                MapEditor.ImportDisplayNameInit(answerdSubjectId);
                // The total is the number of answering students and the index the number of files
                // found, so failed downloads make the index smaller.
                MapEditor.DoImport(stuIdList.Count, importingDic.Count, int.Parse(answerdSubjectId), importingDic, _isDelRepeat);
            }
            // Marks the canvas as merged so Dispose keeps it and SaveMergedInfo writes it.
            IsImportedAndMergedMap = true;
        }

        /// <summary>
        /// Runs the stored callback when one was given.
        /// </summary>
        private void OnMergeAllCompleted()
        {
            if (_mergeAllComplete != null) _mergeAllComplete();
        }

        /// <summary>
        /// Clears merged answers from every answered subject without starting a merge; with no
        /// result list nothing changes.
        /// </summary>
        public void CancelMergeAll()
        {
            // Uses the cached result list, so subjects answered after the last refresh are not
            // cleared.
            if (_resultListResp == null || _resultListResp.pushResultList == null) return;
            if (_answerdSubjectIds == null)
            {
                _answerdSubjectIds = new List<string>();
            }
            _answerdSubjectIds.Clear();
            foreach (var pushResult in _resultListResp.pushResultList)
            {
                foreach (var subId in pushResult.subjectList)
                {
                    if (_answerdSubjectIds.All(o => o != subId))
                    {
                        _answerdSubjectIds.Add(subId);
                    }
                }
            }
            // Removes each subject's imports and resets its display names, as MergeAll does before
            // a merge.
            foreach (var id in _answerdSubjectIds)
            {
                MapEditor.DelImported(int.Parse(id));
                MapEditor.ImportDisplayNameInit(id);
            }
        }

        #endregion
    }
}
