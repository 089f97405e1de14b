/*
 * Keeps one count, shared across instances, of windows of this type created and not yet closed;
 * NeedActiveDecrement lowers it early for a visible window.
 */
using System;
using System.Windows;
namespace RalmeNix.UIResources.Controls
{
    public class AiNeedActivePopWinBase : Window
    {
        /// <summary>
        /// Static, so every instance of this type and its subclasses updates the same count.
        /// </summary>
        private static int _needActive;
        public static int NeedActive
        {
            get { return _needActive; }
            private set { _needActive = value; }
        }
        public void NeedActiveDecrement()
        {
            if (Visibility == Visibility.Visible)
                NeedActive--;
        }
        public AiNeedActivePopWinBase()
        {
            NeedActive++;
            this.Closed += AiPopWin_Closed;
        }
        void AiPopWin_Closed(object sender, EventArgs e)
        {
            this.Closed -= AiPopWin_Closed;
            NeedActive--;
        }
    }
}
