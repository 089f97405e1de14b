/*
 * Settings panel for a name draw: it collects how many names to draw, whether to draw from the
 * whole class or only the online students, and whether sound plays. Each choice is passed to an
 * ICommand that the host binds through a dependency property. The constructor subscribes to a
 * random-number-changed message and copies each value it receives into the number input. Init
 * fills every control from outside state while _bInit is true, so change handlers that fire during
 * that fill return without executing any command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.TeacherCenter;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeacherCenter.View.ToolImpls
{
    /// <summary>
    /// RandomNameSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class RandomNameSettingView : UserControl
    {
        #region 接口

        /// <summary>
        /// 随机数范围
        /// </summary>
        public int MaxNumber
        {
            // Backed by a dependency property whose default is 0; nothing in this class reads it.
            get { return (int) GetValue(MaxNumberProperty); }
            set { SetValue(MaxNumberProperty, value); }
        }

        public static readonly DependencyProperty MaxNumberProperty =
            DependencyProperty.Register("MaxNumber", typeof (int), typeof (RandomNameSettingView),
                                        new PropertyMetadata(0));


        /// <summary>
        /// Executed with the chosen count as an int, or with 1 when the input text does not parse.
        /// </summary>
        public ICommand OnRandomNumSet
        {
            get { return (ICommand) GetValue(OnRandomNumSetProperty); }
            set { SetValue(OnRandomNumSetProperty, value); }
        }

        public static readonly DependencyProperty OnRandomNumSetProperty =
            DependencyProperty.Register("OnRandomNumSet", typeof (ICommand), typeof (RandomNameSettingView),
                                        new PropertyMetadata(null));


        /// <summary>
        /// 范围选择
        /// </summary>
        public ICommand OnRangSet
        {
            get { return (ICommand) GetValue(OnRangSetProperty); }
            set { SetValue(OnRangSetProperty, value); }
        }

        /// <summary>
        /// Executed with true when the whole-class radio button is checked and false for the online
        /// one.
        /// </summary>
        public static readonly DependencyProperty OnRangSetProperty =
            DependencyProperty.Register("OnRangSet", typeof (ICommand), typeof (RandomNameSettingView),
                                        new PropertyMetadata(null));

        /// <summary>
        /// 播放音乐
        /// </summary>
        public ICommand OnVoiceSet
        {
            get { return (ICommand) GetValue(OnVoiceSetProperty); }
            set { SetValue(OnVoiceSetProperty, value); }
        }

        /// <summary>
        /// Executed with the voice checkbox state after its label has been switched.
        /// </summary>
        public static readonly DependencyProperty OnVoiceSetProperty =
            DependencyProperty.Register("OnVoiceSet", typeof (ICommand), typeof (RandomNameSettingView),
                                        new PropertyMetadata(null));

        #endregion

        /// <summary>
        /// 是否初始化
        /// </summary>
        private bool _bInit;

        public RandomNameSettingView()
        {
            InitializeComponent();
            //注册消息
            Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Removing any registration owned by this instance before registering keeps the
            // handler from being added twice for the same owner.
            messanger.UnRegister(AddinService.Message.RandomMsg.MSG_RANDOMNUMCHANGED,this);
            messanger.Register<int>(AddinService.Message.RandomMsg.MSG_RANDOMNUMCHANGED, (i) =>
                                                                                         {
                                                                                             // The handler writes to a control, so it is routed
                                                                                             // through DispatcherUtils.Invoke rather than run
                                                                                             // directly on the calling thread.
                                                                                             DispatcherUtils.Invoke(
                                                                                                 () =>
                                                                                                 RandomNumChanged(i));
                                                                                         },this);
            // Starts at a count of 0, whole class and sound off; the host normally calls Init
            // again with real values before a popup opens.
            Init(0, true,false);
        }

        private void RandomNumChanged(int i)
        {
            // A negative count is shown as 0, e.g. -2 becomes "0".
            if (i < 0)
            {
                i = 0;
            }
            int current;
            // The text is only rewritten when it does not parse or holds a different number; with
            // InputNum "3" and i = 3 it is left untouched.
            if (!int.TryParse(randomNumbCtrl.InputNum, out current) || current != i)
            {
                randomNumbCtrl.InputNum = i.ToString();
            }
        }
        /// <summary>
        /// 初始化设置面板
        /// </summary>
        /// <param name="randomNum"></param>
        /// <param name="wholeClass">是否是全班</param>
        public void Init(int randomNum, bool wholeClass,bool enableAudio)
        {
            // While this flag is true, every change handler in this class returns early, so
            // filling the controls sends nothing back to the host.
            _bInit = true;

            //未做答的学生人数
            randomNumbCtrl.InputNum = (randomNum < 0 ? 0 : randomNum).ToString();
            // In answer mode the wholeClass argument is ignored: whole class is forced and the
            // online choice is hidden.
            if (TeacherCenterBootstrapper.TeacherContext.SystemConfig.TeachConfig.IsAnswerMode)
            {
                rdoBtnWhole.IsChecked = true;
                rdoBtnOnline.Visibility = Visibility.Collapsed;
            }
            else
            {
                rdoBtnOnline.Visibility = Visibility.Visible;
                if (wholeClass)
                {
                    rdoBtnWhole.IsChecked = true;
                }
                else
                {
                    rdoBtnOnline.IsChecked = true;
                }
            }
            // The label names the action a click would take, so a checked box shows the disable
            // text and an unchecked box the enable text.
            if (enableAudio)
            {
                voiceChk.IsChecked = true;
                voiceChk.Content = LanguageFactory.GetStringByKey("TeacherCenter_DisableVoice");
            }
            else
            {
                voiceChk.IsChecked = false;
                voiceChk.Content = LanguageFactory.GetStringByKey("TeacherCenter_EnableVoice");
            }
            // Cleared only after every control is set; from this point user changes reach the
            // commands again.
            _bInit = false;
        }

        /// <summary>
        /// 选择人数改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NumInputControl_OnInputChange(object sender, RoutedEventArgs e)
        {
            DateTimePickerControl.NumInputControl numInputControl = sender as DateTimePickerControl.NumInputControl;
            if (numInputControl == null)
            {
                return;
            }
            int num;
            // The text is parsed before the guard, and a failed parse falls back to 1, so empty or
            // non-numeric input sends 1.
            bool parse = int.TryParse(numInputControl.InputNum, out num);
            if (OnRandomNumSet == null || _bInit)
            {
                return;
            }
            OnRandomNumSet.Execute(parse ? num : 1);
        }

        /// <summary>
        /// 整体或者在线换了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RangeRdoBtn_OnChecked(object sender, RoutedEventArgs e)
        {
            var radBtn = sender as UIResources.Controls.AiRadioButton;
            if (radBtn == null || OnRangSet == null || _bInit)
            {
                return;
            }
            // Comparing the sender with rdoBtnWhole turns either radio button's Checked event into
            // a single bool.
            OnRangSet.Execute(radBtn.Equals(rdoBtnWhole));
        }

        private void VoiceCheck_Click(object sender, RoutedEventArgs e)
        {
            // An indeterminate (null) IsChecked counts as off.
            bool check = voiceChk.IsChecked.HasValue && voiceChk.IsChecked.Value;
            // When there is no command, or during Init, the label is left unchanged as well; Init
            // sets the label itself.
            if (OnVoiceSet == null || _bInit)
            {
                return;
            }
            if (check)
            {
                voiceChk.Content = LanguageFactory.GetStringByKey("TeacherCenter_DisableVoice");
            }
            else
            {
                voiceChk.Content = LanguageFactory.GetStringByKey("TeacherCenter_EnableVoice");
            }
            OnVoiceSet.Execute(check);
        }
    }
}
