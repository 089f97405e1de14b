/*
 * A Grid that holds a collection of HotPointInfo items as a bindable dependency property. It
 * relays every change of that property to subscribers through an ordinary event, passing the same
 * change arguments so handlers can read OldValue and NewValue.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using static AddinService.Interface.CoreService;
using RalmeNix.Courseware.Service;
using RalmeNix.BusinessCommon;
using AddinService.Enum;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using AddinService.Model.BusinessModel.HotPointFile;

namespace RalmeNix.Courseware.Controls
{
    public class DataContainer : Grid
    {
        public IEnumerable<HotPointInfo> HotListInfos
        {
            get
            {
                return (IEnumerable<HotPointInfo>)GetValue(HotListInfosProperty);
            }
            set
            {
                SetValue(HotListInfosProperty, value);
            }
        }
        /// <summary>
        /// No default value is given, so the property reads null until it is set; the static
        /// callback is the only place a change is observed.
        /// </summary>
        public static readonly DependencyProperty HotListInfosProperty = DependencyProperty.Register("HotListInfos", typeof(IEnumerable<HotPointInfo>), typeof(DataContainer),
             new PropertyMetadata(new PropertyChangedCallback(PropertyChanged)));
        /// 当值发生改变的时候调用
        private static void PropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            DataContainer ctrl = obj as DataContainer;
            // When nothing is subscribed, the change is silently dropped.
            if (ctrl != null && ctrl.PropertyChangedEvent != null)
                ctrl.PropertyChangedEvent(ctrl, e);
        }
        public event DependencyPropertyChangedEventHandler PropertyChangedEvent;
    }
}
