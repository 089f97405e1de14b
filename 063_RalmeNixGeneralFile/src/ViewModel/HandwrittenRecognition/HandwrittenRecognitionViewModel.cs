/*
 * Drives a handwriting panel in which strokes drawn on an ink canvas are recognized with the
 * Microsoft.Ink recognizer for the chosen language. The top result can be shown, turned into
 * pinyin words when the Chinese id is selected, spoken aloud or searched. Commands switch the
 * canvas between inking and idle, and keep IsHandwriteCheck, panel visibility and the edit flag in
 * step. In edit mode the next stroke acts as a gesture read by InkAnalyzer: an insert gesture
 * opens a gap among existing strokes, and a delete gesture erases the strokes under it.
 * _strokeIndex and _strokeCount record where strokes written afterwards belong, so Recognize can
 * merge them back into reading order.
 */
using AddinService.Enum.ResourcePlayer;
using System;
using System.Collections.Generic;
using System.Linq;
using RalmeNix.LaunchMVVM.ViewModel;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using AddinService.Enum.Resource;
using RalmeNix.Utils;
using RalmeNix.PinYinHelper;
using RalmeNix.LaunchMVVM.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Ink;
using System.IO;
using Microsoft.Ink;
using Recognizer = Microsoft.Ink.Recognizer;
using Stroke = System.Windows.Ink.Stroke;
using RalmeNix.GeneralFile.Language;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.PinYinHelper.Entity;
using AddinService.Attributes.Resource;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.MsgBoxService;
using AddinService.Enum;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.GeneralFile.ViewModel.HandwrittenRecognition
{
    [ResourceContract(ShowType = ResourceShowType.Center, TypeHot = HotType.HandwrittenRecognition, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter)]
    [ResourceContract(ShowType = ResourceShowType.Animation, TypeHot = HotType.HandwrittenRecognition, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter)]
    public class HandwrittenRecognitionViewModel : ViewModelBase, AddinService.Interface.Resource.Panel.IResourceViewModel
    {
        #region 字段

        /// <summary>
        /// Set by HandwriteCommand whenever strokes already exist. It tells the next Recognize to
        /// run CombineStrokes once, then clears itself.
        /// </summary>
        private bool _bInsertStroke;
        /// <summary>
        /// These are the language ids handed to InkAnalyzer and to
        /// Recognizers.GetDefaultRecognizer; Language always holds one of them.
        /// </summary>
        private const int En = 1033;
        private const int Cn = 4100;
        private int _language;
        /// <summary>
        /// _strokeCount is the stroke count right after the last insert or delete gesture, so
        /// strokes past it were written since then. _strokeIndex is the position CombineStrokes
        /// moves those strokes to; both start at 0, which makes the merge leave the order
        /// unchanged.
        /// </summary>
        private int _strokeCount;
        private int _strokeIndex;
        /// <summary>
        /// Stays true for two seconds after a sound click, so repeated clicks in that window are
        /// ignored until the timer clears it.
        /// </summary>
        private bool canSoundClk;

        #endregion

        #region 属性

        public int Language
        {
            get { return _language; }
            set { _language = value; RaisePropertyChanged("Language"); }
        }


        /// <summary>
        /// One voice object with the default speak flags is kept for the view model's lifetime and
        /// reused for every pronunciation.
        /// </summary>
        private readonly SpeechLib.SpeechVoiceSpeakFlags _svsf = SpeechLib.SpeechVoiceSpeakFlags.SVSFDefault;
        private readonly SpeechLib.SpVoiceClass _svc = new SpeechLib.SpVoiceClass();

        /// <summary>
        /// When true, StrokeCollected treats the next collected stroke as an insert or delete
        /// gesture rather than as writing.
        /// </summary>
        bool _bEdit = false;

        private string _recognizeResult;
        /// <summary>
        /// 识别结果
        /// </summary>
        public string RecognizeResult
        {
            get { return _recognizeResult; }
            set { _recognizeResult = value; RaisePropertyChanged("RecognizeResult"); }
        }

        private List<WordModel> _chineseRecognizeResult;
        /// <summary>
        /// 中文识别结果
        /// </summary>
        public List<WordModel> ChineseRecognizeResult
        {
            // Reading never returns null. A null backing field, including the null
            // WindowsRecognize assigns, is replaced by a new empty list on the next read.
            get { return _chineseRecognizeResult ?? (_chineseRecognizeResult = new List<WordModel>()); }
            set { _chineseRecognizeResult = value; RaisePropertyChanged("ChineseRecognizeResult"); }
        }


        private bool _isLanguageCheck;
        /// <summary>
        /// 语言选择状态
        /// </summary>
        public bool IsLanguageCheck
        {
            get { return _isLanguageCheck; }
            set { _isLanguageCheck = value; RaisePropertyChanged("IsLanguageCheck"); }
        }


        private bool _isHandwriteCheck;
        /// <summary>
        /// 手写状态
        /// </summary>
        public bool IsHandwriteCheck
        {
            get { return _isHandwriteCheck; }
            set { _isHandwriteCheck = value; RaisePropertyChanged("IsHandwriteCheck"); }
        }

        private StrokeCollection _handStrokes;
        /// <summary>
        /// 手写笔画集合
        /// </summary>
        public StrokeCollection HandStocks
        {
            // The getter creates the collection on first use, so commands can count and index it
            // without null checks.
            get { return _handStrokes ?? (_handStrokes = new StrokeCollection()); }
            set { _handStrokes = value; RaisePropertyChanged("HandStocks"); }
        }

        private InkCanvasEditingMode _handEditMode;
        /// <summary>
        /// 手写编辑模式
        /// </summary>
        public InkCanvasEditingMode HandEditMode
        {
            get { return _handEditMode; }
            set
            {
                _handEditMode = value;
                // Only None and Ink update IsHandwriteCheck; any other editing mode leaves the
                // toggle as it was.
                if (_handEditMode == InkCanvasEditingMode.None)
                {
                    IsHandwriteCheck = false;
                }
                if (_handEditMode == InkCanvasEditingMode.Ink)
                {
                    IsHandwriteCheck = true;
                }
                RaisePropertyChanged("HandEditMode");
            }
        }

        private Visibility _functionPanelVisiable;
        /// <summary>
        /// 识别功能可视状态
        /// </summary>
        public Visibility FunctionPanelVisiable
        {
            get { return _functionPanelVisiable; }
            set { _functionPanelVisiable = value; RaisePropertyChanged("FunctionPanelVisiable"); }
        }


        private Visibility _searchPanelVisiable;
        /// <summary>
        /// 查询可视状态
        /// </summary>
        public Visibility SearchPanelVisiable
        {
            get { return _searchPanelVisiable; }
            set { _searchPanelVisiable = value; RaisePropertyChanged("SearchPanelVisiable"); }
        }

        private WordModel _selectWord;
        /// <summary>
        /// 选择的词汇
        /// </summary>
        public WordModel SelectedWord
        {
            get { return _selectWord; }
            set { _selectWord = value; }
        }
        private readonly PinYin pinYin = new PinYin();



        #endregion

        public HandwrittenRecognitionViewModel()
        {
            FunctionPanelVisiable = Visibility.Hidden;
            SearchPanelVisiable = Visibility.Collapsed;
            // Starts with the Cn id when the UI language is zh_CN, and with the En id otherwise.
            Language = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == AddinService.Enum.LanguageType.zh_CN
                ? Cn
                : En;
        }

        #region 命令

        private ICommand _changeLanguageCommand = null;
        /// <summary>
        /// 改变语言按钮
        /// </summary>
        public ICommand ChangeLanguageCommand
        {
            get
            {
                return _changeLanguageCommand ??
                       (_changeLanguageCommand = new RelayCommand(ChangeLanguageCommand_Execute));
            }
        }
        private ICommand _handwriteCommand = null;
        /// <summary>
        /// 手写按钮
        /// </summary>
        public ICommand HandwriteCommand
        {
            get
            {
                return _handwriteCommand ??
                       (_handwriteCommand = new RelayCommand(HandwriteCommand_Execute));
            }
        }
        private ICommand _backCommand = null;
        /// <summary>
        /// 回退按钮
        /// </summary>
        public ICommand BackCommand
        {
            get
            {
                return _backCommand ??
                       (_backCommand = new RelayCommand(BackCommand_Execute));
            }
        }
        private ICommand _recognizedCommand = null;
        /// <summary>
        /// 识别按钮
        /// </summary>
        public ICommand RecognizedCommand
        {
            get
            {
                return _recognizedCommand ??
                       (_recognizedCommand = new RelayCommand(RecognizedCommand_Execute));
            }
        }

        private ICommand _deleteCommand = null;
        /// <summary>
        /// 清楚按钮
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                return _deleteCommand ??
                       (_deleteCommand = new RelayCommand(DeleteCommand_Execute));
            }
        }

        private ICommand _soundCommand = null;
        /// <summary>
        /// 发声按钮
        /// </summary>
        public ICommand SoundCommand
        {
            get
            {
                return _soundCommand ??
                       (_soundCommand = new RelayCommand(SoundCommand_Execute));
            }
        }
        private ICommand _searchCommand = null;
        /// <summary>
        /// 查询按钮
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                return _searchCommand ??
                       (_searchCommand = new RelayCommand(SearchCommand_Execute));
            }
        }

        private ICommand _editCommand = null;
        /// <summary>
        /// 编辑按钮
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                return _editCommand ??
                       (_editCommand = new RelayCommand(EditCommand_Execute));
            }
        }

        #endregion

        #region 方法

        #region 命令 事件

        private void ChangeLanguageCommand_Execute()
        {
            // IsLanguageCheck selects the language opposite to the UI language. With a zh_CN UI,
            // checked gives En and unchecked gives Cn; with any other UI language the mapping is
            // reversed.
            Language =
                BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() ==
                AddinService.Enum.LanguageType.zh_CN
                    ? (IsLanguageCheck ? En : Cn)
                    : (IsLanguageCheck ? Cn : En);
        }

        private void HandwriteCommand_Execute()
        {
            // With strokes already present, the next Recognize merges strokes written since the
            // last edit gesture into their recorded position.
            _bInsertStroke = HandStocks.Count > 0;
            _bEdit = false;
            HideRecognizeFrame();
            // IsHandwriteCheck decides whether the canvas inks or goes idle, and the HandEditMode
            // setter then writes the same value back to it.
            HandEditMode = IsHandwriteCheck ? InkCanvasEditingMode.Ink : InkCanvasEditingMode.None;
            SearchPanelVisiable = Visibility.Collapsed;
        }

        private void RecognizedCommand_Execute()
        {
            Recognize();
        }

        private void BackCommand_Execute()
        {
            // Nothing happens on an empty canvas. Otherwise the newest stroke is dropped, the
            // canvas returns to inking, the result frame and search panel are hidden, and edit
            // mode ends.
            if (HandStocks.Count < 1)
                return;
            HandStocks.RemoveAt(HandStocks.Count - 1);
            HandEditMode = InkCanvasEditingMode.Ink;
            SearchPanelVisiable = Visibility.Collapsed;
            IsHandwriteCheck = true;
            HideRecognizeFrame();
            _bEdit = false;
        }

        private void DeleteCommand_Execute()
        {
            // Same reset as BackCommand, except that every stroke is cleared instead of just the
            // newest.
            if (HandStocks.Count < 1)
                return;
            HandStocks.Clear();
            HandEditMode = InkCanvasEditingMode.Ink;
            SearchPanelVisiable = Visibility.Collapsed;
            IsHandwriteCheck = true;
            HideRecognizeFrame();
            _bEdit = false;
        }

        private void SoundCommand_Execute()
        {
            // A click within two seconds of the previous one is ignored.
            if (canSoundClk)
                return;
            canSoundClk = true;
            //倒计时
            System.Timers.Timer time1 = new System.Timers.Timer(2000);
            // The Elapsed handler runs on a timer thread. It clears canSoundClk and stops the
            // timer, lifting the guard after 2000 ms.
            time1.Enabled = true;
            time1.Elapsed += (s, ea)=> 
            {
              if (time1 == s)
              {
                canSoundClk = false;
                time1.Stop();
              }
            };
            try
            {
                // With no wave-out device, the user is prompted and nothing is spoken; the guard
                // stays set until the timer fires.
                uint deviceNumbers = CoreAudioSimple.Win32.Win32MMDeviceAPI.waveOutGetNumDevs();
                if (deviceNumbers == 0)
                {
                    MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GeneralFile_InsertAudioDevice"), RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OnlyOneOkBtn);
                    return;
                }
                // Speaks RecognizeResult at rate -2 and records a listen-pronounce usage entry.
                // Any failure is logged and reported as a speech failure.
                _svc.SetRate(-2);
                _svc.Speak(this.RecognizeResult, _svsf);
                BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService().SubmitRecordCommon(RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon.RecordCommonType.Record_GeneralFileNewWordListenPronounce, null);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex);
                MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GeneralFile_SpeechPlayFail"),
                    RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.OnlyOneOkBtn);
            }
        }

        private void SearchCommand_Execute()
        {
            // Search requires a recognition result; without one a warning is shown and the search
            // panel stays hidden.
            if (string.IsNullOrEmpty(RecognizeResult))
            {
                MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GeneralFile_RecognizeFirst"),
                  RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Warning"), ShowModes.OnlyOneOkBtn);
                return;
            }

            BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService().SubmitRecordCommon(RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon.RecordCommonType.Record_GeneralFileNewWordSearch, null);
            SearchPanelVisiable = Visibility.Visible;
        }

        private void EditCommand_Execute()
        {
            // Edit mode means the next stroke drawn reaches StrokeCollected as a gesture. Inking
            // is re-enabled so that gesture can be drawn.
            _bEdit = true;
            SearchPanelVisiable = Visibility.Collapsed;
            HideRecognizeFrame();
            HandEditMode = InkCanvasEditingMode.Ink;
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 获取图片中存放文字
        /// </summary>
        /// <param name="strokes">图片笔迹集合</param>
        /// <param name="c">图片个数</param>
        private string GetStrokesRecognize(ICollection<Stroke> strokes, int c)
        {
            string result = null;
            // Takes the last c strokes; with c = 1 only the newest stroke, the gesture, is
            // analyzed. A c larger than the count takes every stroke, because a negative Skip
            // skips nothing.
            var list = strokes.Skip((strokes).Count - c).Take(c).ToList();

            var s = new StrokeCollection();

            foreach (var h in list)
            {
                s.Add(h);
            }

            var analyzer = new InkAnalyzer();
            var lang = Language;
            // The strokes are added under the current Language id and typed as writing, so the
            // analyzer returns text for them.
            analyzer.AddStrokes(s, lang);
            analyzer.SetStrokesType(s, StrokeType.Writing);

            // On success the first alternate's string is returned. An unsuccessful analysis leaves
            // the result null, which matches neither gesture list in StrokeCollected.
            if (analyzer.Analyze().Successful)
            {
                result = analyzer.GetAlternates()
                    .OfType<AnalysisAlternate>()
                    .Select(x => x.RecognizedString)
                    .ToArray()[0];
            }
            analyzer.Dispose();
            return result;
        }
        /// <summary>
        /// 隐藏识别框
        /// </summary>
        private void HideRecognizeFrame()
        {
            FunctionPanelVisiable = Visibility.Hidden;
        }
        /// <summary>
        /// 显示识别框
        /// </summary>
        private void DisplayRecognizeFrame()
        {
            FunctionPanelVisiable = Visibility.Visible;
        }

        /// <summary>
        /// 识别图片
        /// </summary>
        private void Recognize()
        {
            // With no strokes the user is warned and inking stops; the previous result is left
            // untouched.
            if (HandStocks.Count == 0)
            {
                MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GeneralFile_NullRecognizeContent"),
                  RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Warning"), ShowModes.OnlyOneOkBtn);
                HandEditMode = InkCanvasEditingMode.None;
                return;
            }
            // The old result is cleared and inking stopped before recognizing, so a failed
            // recognition leaves an empty result.
            RecognizeResult = string.Empty;
            IsHandwriteCheck = false;
            HandEditMode = InkCanvasEditingMode.None;
            // The merge runs once per handwrite toggle that found existing strokes, then the flag
            // is cleared.
            if (_bInsertStroke)
            {
                _bInsertStroke = false;
                CombineStrokes();
            }

            try
            {
                WindowsRecognize();
            }
            catch (Exception e)
            {

                MessageBox.Show(e.ToString());
            }

            // The result frame is shown even when recognition failed or found nothing.
            DisplayRecognizeFrame();
        }

        /// <summary>
        /// 调用windows自带识别程序接口进行识别
        /// </summary>
        private void WindowsRecognize()
        {
            // The usage record is submitted before the stroke check, so it is sent even when
            // nothing is recognized.
            BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService().SubmitRecordCommon(RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon.RecordCommonType.Record_GeneralFileNewWordRecognise, null);
            MemoryStream ms = new MemoryStream();
            // The WPF strokes are saved in ink serialized format and reloaded into a Microsoft.Ink
            // Ink object, whose strokes the Microsoft.Ink recognizer context accepts.
            HandStocks.Save(ms);
            if (HandStocks.Count == 0)
                return;

            var lang = Language;
            Recognizers recoList = new Recognizers();//命名空间是Microsoft.Ink
            try
            {
                // Any exception from getting the default recognizer for the Language id, or from
                // running it, is logged and answered with the install-recognizer message.
                var recoContext = recoList.GetDefaultRecognizer(lang).CreateRecognizerContext();
                Ink ink = new Ink();
                ink.Load(ms.ToArray());
                recoContext.Strokes = ink.Strokes;
                RecognitionStatus status;
                RecognitionResult recoResult = recoContext.Recognize(out status);
                // Only the top string is kept as the result.
                RecognizeResult = recoResult.TopString;
                ChineseRecognizeResult = null;
                // Pinyin is built only when the Chinese recognizer is in use; ChineseRecognizeResult was
                // cleared above, so it stays null otherwise.
                if (Language == Cn)
                {
                    List<WordModel> words = new List<WordModel>();
                    string errorMsg = "";
                    // If the pinyin conversion returns no words, errorMsg is shown and logged, and
                    // ChineseRecognizeResult stays null.
                    pinYin.GetPinYin(RecognizeResult, ref  words, ref errorMsg);
                    if (words != null && words.Count > 0)
                    {
                        ChineseRecognizeResult = words;
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(errorMsg, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Error);
                        Log.Write(Log.LogType.Error, "拼音识别出错", errorMsg);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, e);
                System.Windows.MessageBox.Show(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GeneralFile_InstallRecognize"));
            }
        }
        /// <summary>
        /// 合并笔迹
        /// </summary>
        private void CombineStrokes()
        {
            // allStrokes is the same collection as HandStocks, so the removals and inserts below
            // change the canvas strokes directly.
            var allStrokes = HandStocks;
            // Strokes past _strokeCount were written after the last insert gesture; e.g. 8 strokes
            // with _strokeCount 5 gives three new strokes.
            var addList = allStrokes.Skip(_strokeCount).Take(allStrokes.Count - _strokeCount).ToList();
            var addStrokes = new Stroke[addList.Count];
            addList.CopyTo(addStrokes);
            // Removes those new strokes from the tail, then inserts them again in order starting
            // at _strokeIndex.
            for (int i = allStrokes.Count - 1; i >= _strokeCount; i--)
            {
                // Each new stroke is matched by Equals and removed from both lists, which strips
                // every stroke past _strokeCount off the tail.
                for (int j = addList.Count - 1; j >= 0; j--)
                {
                    if (allStrokes[i].Equals(addList[j]))
                    {
                        allStrokes.RemoveAt(i);
                        addList.RemoveAt(j);
                        break;
                    }
                }
            }
            // Strokes are reinserted in order starting at _strokeIndex. For example, with 8
            // strokes, _strokeCount 5 and _strokeIndex 3, strokes 5, 6 and 7 land at 3, 4 and 5,
            // and the old strokes 3 and 4 move to 6 and 7.
            for (int i = 0; i < addStrokes.Length; i++)
            {
                allStrokes.Insert(_strokeIndex + i, addStrokes[i]);
            }
            // Assigning the same instance back raises the HandStocks change notification.
            HandStocks = allStrokes;
        }
        /// <summary>
        /// 插入图片
        /// </summary>
        private void InsertStroke()
        {
            if (!HandStocks.Any())
                return;
            // The newest stroke is the insert gesture itself. It is removed, and only its bounds
            // and leftmost X are kept.
            var stroke = HandStocks[HandStocks.Count - 1];
            HandStocks.RemoveAt(HandStocks.Count - 1);
            Rect rect = stroke.GetBounds();
            double tmpX = stroke.StylusPoints[0].X;
            int index = 0;
            for (int i = 1; i < stroke.StylusPoints.Count; i++)
            {
                if (stroke.StylusPoints[i].X < tmpX)
                {
                    tmpX = stroke.StylusPoints[i].X;
                }
            }
            // index ends as the highest stroke position above 0 that has any point left of the
            // gesture's leftmost X. For example, with five strokes where strokes 0 to 2 reach left
            // of the gesture, index is 2.
            for (int i = 0; i < HandStocks.Count; i++)
            {
                for (int j = 0; j < HandStocks[i].StylusPoints.Count; j++)
                {
                    if (HandStocks[i].StylusPoints[j].X < tmpX)
                    {
                        if (i > index)
                        {
                            index = i;
                            break;
                        }
                    }
                }
            }
            // A found index puts the gap after that stroke, here at 3. When only stroke 0, or no
            // stroke, reaches left of the gesture, index stays 0 and the gap opens at the start.
            if (index == 0)
            {
                _strokeIndex = index;
            }
            else
            {
                _strokeIndex = index + 1;
            }

            // _strokeCount marks where strokes written after this gesture will begin, for
            // CombineStrokes to find them.
            _strokeCount = HandStocks.Count;
            // Strokes from the gap onward are shifted right by the gesture's width plus 20,
            // leaving room for the new writing.
            for (int i = _strokeIndex; i < HandStocks.Count; i++)
            {
                var points = HandStocks[i].StylusPoints;
                StylusPointCollection newPoints = new StylusPointCollection();
                foreach (var point in points)
                {
                    newPoints.Add(new StylusPoint(point.X + rect.Width + 20, point.Y));
                }

                HandStocks[i].StylusPoints = newPoints;
            }
        }
        /// <summary>
        /// 移除图片
        /// </summary>
        private void RemoveStroke()
        {
            if (!HandStocks.Any())
                return;
            // The newest stroke is the delete gesture. Its bounding box selects every stroke with
            // at least 1 percent of its ink inside that box.
            var stroke = HandStocks[HandStocks.Count - 1];
            HandStocks.RemoveAt(HandStocks.Count - 1);
            Rect rect = stroke.GetBounds();
            var removeStrokes = HandStocks.HitTest(rect, 1);
            // When the gesture covers nothing, _strokeIndex becomes the last existing position, so
            // strokes written next are merged in just before the last existing stroke.
            if (removeStrokes.Count == 0)
            {
                _strokeIndex = HandStocks.Count - 1;
                _strokeCount = HandStocks.Count;
                return;
            }
            // Later strokes will fill the position of the first hit stroke. Every hit stroke is
            // then removed by matching from the end.
            _strokeIndex = HandStocks.IndexOf(removeStrokes[0]);
            for (int i = HandStocks.Count - 1; i >= 0; i--)
            {
                for (int j = removeStrokes.Count - 1; j >= 0; j--)
                {
                    if (HandStocks[i].Equals(removeStrokes[j]))
                    {
                        HandStocks.RemoveAt(i);
                        removeStrokes.RemoveAt(j);
                        break;
                    }
                }
            }
            _strokeCount = HandStocks.Count;
        }

        #endregion
        /// <summary>
        /// 打开词汇动画
        /// </summary>
        /// <param name="wordModel"></param>
        public void OpenWordsAnimation(WordModel wordModel)
        {
            // The Id joins word and pinyin with '_' so AnimationDetials.GetResourceInfo can split
            // them back. The animation loads with the not-decryption state and a small-to-center
            // joint.
            if (wordModel == null)
                return;
            ResourceInfo info = new ResourceInfo
            {
                Id = wordModel.Word + "_" + wordModel.PinYin,
                EncryptInfo = new ResourceEncryptInfo() { EncryptState = ResourceEncryptStatus.GetNotDecryption() },
                TypeInfo = new ResourceTypeInfo() { TypeHot = HotType.HandwrittenRecognition },
                ResourceDetails = wordModel,
                Title = LanguageFactory.LanguageKeys.GeneralFile_VocabularyAnimation
            };
            RalmeNix.Core.CoreFactory.GetInstance()
                .GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>()
                .LoadMedia(info, ResourceShowType.Animation, null, AddinService.Enum.ResourcePlayer.ResourceJoint.SmallToCenter);
        }
        #endregion
        #region Implementation of IResourceViewModel

        public void StrokeCollected()
        {
            // Acts only in edit mode with strokes present: the stroke just drawn is read as a
            // gesture, and afterwards edit mode ends and inking stops, whichever branch ran.
            if (_bEdit && HandStocks.Count > 0)
            {
                try
                {
                    string recognizeResult = GetStrokesRecognize(HandStocks, 1);
                    // The recognized text must equal one of these strings exactly. Any other
                    // result, including null, discards the gesture stroke and leaves the other
                    // strokes unchanged.
                    string[] insert = { "」", "V", "Ⅴ", "v", "ⅴ" ,"U"};
                    string[] delete = { @"\", @"丶", "、", "/", "1", "﹨", "－", "ㄧ", "丿", "一", "|" ,"-"};
                    if (insert.Contains(recognizeResult))
                    {
                        InsertStroke();
                    }
                    else if (delete.Contains(recognizeResult))
                    {
                        RemoveStroke();
                        _bEdit = false;
                    }
                    else
                    {
                        HandStocks.RemoveAt(HandStocks.Count - 1);
                    }
                    _bEdit = false;
                    HandEditMode = InkCanvasEditingMode.None;
                }
                catch (Exception exception)
                {
                    // On an exception, the lines that end edit mode are skipped, so edit mode
                    // stays on after the install-recognizer prompt.
                    Log.Write(Log.LogType.Error, exception);
                    MessageBox.Show(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GeneralFile_InstallRecognize"));
                }
            }
        }

        /// <summary>
        /// 资源设置
        /// </summary>
        /// <param name="resourceInfo"></param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            ResourceInfo = resourceInfo;
        }
        public ResourceInfo ResourceInfo { get; set; }

        /// <summary>
        /// The panel has nothing to download, so this always returns false.
        /// </summary>
        public bool IsNeedDownload()
        {
            return false;
        }
        #endregion
    }
}
