/*
 * Shows the "what's new" page for the current language in a browser control. Start checks that the
 * HTML file exists and starts a three-second timer. When the timer fires it stops itself and, on
 * the UI thread, opens a 640 by 480 window at the top-left of the screen. When the window loads,
 * it navigates to that file.
 */
using System;
using System.Windows;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using MelroRex.LaunchUtils;

namespace RalmeNix.PrepareCenter
{
    /// <summary>
    /// WhatSNew.xaml 的交互逻辑
    /// </summary>
    public partial class WhatSNew
    {
     
        public WhatSNew()
        {
            InitializeComponent();
            Loaded+=new RoutedEventHandler(WhatSNew_Loaded);
        }

        void WhatSNew_Loaded(object sender, RoutedEventArgs e)
        {
            Init();
        }

        /// <summary>
        /// The path is worked out once, when the type is first used. Only zh_CN picks the Chinese
        /// file, and every other language gets the English one.
        /// </summary>
        private static readonly  string path =SystemConstValue.CURRENT_PATH+ (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == AddinService.Enum.LanguageType.zh_CN ? "File\\WhatSNew_CH.HTM" : "File\\WhatSNew_EN.HTM");

        /// <summary>
        /// 启动新功能演示
        /// </summary>
        public static void Start()
        {
            if (System.IO.File.Exists(path))
            {
                // Every call to Start creates a new timer, so calling it twice opens two windows.
                var tim = new System.Timers.Timer(3*1000);
                tim.Elapsed += tim_Elapsed;
                tim.Start();
            }
        }

        static void tim_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            ((System.Timers.Timer)sender).Stop();
            // The timer fires on a thread-pool thread, so the window must be created through the
            // dispatcher.
            DispatcherUtils.BeginInvoke((() =>
            {
                var win = new WhatSNew() {Width = 640, Height = 480, Left = 0, Top = 0};
                win.Show();
            }));
        }


        private void Init()
        {
            // The file is checked again on load, because it may have been removed since Start ran.
            if (!System.IO.File.Exists(path))
            {
                return;
            }
            myReadMe.Navigate(new Uri(path, UriKind.Absolute));
        }
    }
}
