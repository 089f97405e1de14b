/*
 * Pop-up window that hosts a teach task and routes Alt+F4 and Escape through the prepare panel's
 * close check. Alt is tracked across PreviewKeyDown and PreviewKeyUp, because on these events it
 * arrives as a system key. On Alt+F4 or Escape the handler takes the first
 * TitleBarForPrepareControlBase in the visual tree. If that title bar's DataContext is a
 * TeachTaskPanelForPrepareViewModel whose OnClose returns false, the key is marked handled. The
 * Closed handler detaches every handler the constructor attached, including the static
 * SystemEvents one.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using RalmeNix.TeachTaskPlayer.ViewModel.Panel;
using RalmeNix.UIResources.Controls;
using Microsoft.Win32;
using RalmeNix.CustomControls.ResourceTitleBarBase;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel;

namespace RalmeNix.TeachTaskPlayer.View
{
    /// <summary>
    /// 教学环节
    /// </summary>
    public partial class TeachTaskWindow : AiNeedActivePopWinBase
    {
        /// <summary>
        /// True between an Alt system-key down and its key up; only the two preview key handlers
        /// change it.
        /// </summary>
        bool AltDown;

        public TeachTaskWindow()
        {
            InitializeComponent();

            this.PreviewKeyDown += TeachTaskWindow_PreviewKeyDown;
            this.PreviewKeyUp += TeachTaskWindow_PreviewKeyUp;

            this.Closed += TeachTaskWindow_Closed;
            // SystemEvents is static and keeps a reference to this handler, and so to the window,
            // until Closed removes it.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, System.EventArgs e)
        {
        }

        private void TeachTaskWindow_Closed(object sender, System.EventArgs e)
        {
            this.Closed -= TeachTaskWindow_Closed;
            this.PreviewKeyDown -= TeachTaskWindow_PreviewKeyDown;
            this.PreviewKeyUp -= TeachTaskWindow_PreviewKeyUp;
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }

        void TeachTaskWindow_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
            {
                AltDown = false;
            }
        }

        void TeachTaskWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
            {
                AltDown = true;
                return;
            }

            // && binds tighter than ||, so this reads as (F4 with Alt held) or Escape; Escape runs
            // the close check whether or not Alt is down.
            if (e.SystemKey == Key.F4 && AltDown || e.Key == Key.Escape)
            {
                var titleBarForPreparations = VisualTreeUtils.GetChildObjects<TitleBarForPrepareControlBase>(this);
                if (!titleBarForPreparations.Any())
                {
                    return;
                }
                var titleBarForPreparation = titleBarForPreparations.FirstOrDefault();
                if (titleBarForPreparation == null)
                {
                    return;
                }
                var prepareViewModel = titleBarForPreparation.DataContext as TeachTaskPanelForPrepareViewModel;
                if (prepareViewModel != null)
                {
                    // OnClose receives this window; a false result refuses the close, so the key
                    // is marked handled and goes no further.
                    if (!prepareViewModel.OnClose(this))
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        private void TeachTaskWindow_OnLoaded(object sender, RoutedEventArgs e)
        {

        }

    }
}
