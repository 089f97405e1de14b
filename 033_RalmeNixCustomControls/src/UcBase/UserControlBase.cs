/*
 * Extends UserControl with a settable parent-window reference, optional drawing hooks around the
 * normal render, and a PropertyChanged event, so subclasses can notify bindings about their own
 * CLR properties.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalmeNix.CustomControls.UcBase
{
    /// <summary>
    /// Control base
    /// </summary>
    public class UserControlBase : UserControl, INotifyPropertyChanged
    {
        public Window ParentWindow { get; set; }

        public Action<DrawingContext> OnRenderBegin { get; set; }
        public Action<DrawingContext> OnRenderEnd { get; set; }

        /// <summary>
        /// Begin runs before base.OnRender and End after it, so End's drawing lies over the base
        /// output; either hook may be null.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            OnRenderBegin?.Invoke(drawingContext);

            base.OnRender(drawingContext);

            OnRenderEnd?.Invoke(drawingContext);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Subclasses pass the exact property name; with no listeners attached, the call does
        /// nothing.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
