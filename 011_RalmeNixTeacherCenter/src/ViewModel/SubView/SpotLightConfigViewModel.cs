/*
 * Holds the spotlight shape and announces each real change twice: a property change for bindings
 * and a messenger broadcast for other parts of the program.
 */
using AddinService.Enum.TeachCenter;
using AddinService.Message;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.TeacherCenter.ViewModel.SubView
{
    /// <summary>
    /// 聚光灯配置类
    /// </summary>
    public class SpotLightConfigViewModel:ViewModelBase 
    {
        private SpotlightShapeEnum _currentShape;
        /// <summary>
        /// 当前聚光灯形状
        /// </summary>
        public SpotlightShapeEnum CurrentShape
        {
            get
            {
                return _currentShape;
            }
            set
            {
                if (_currentShape != value)
                {
                    _currentShape = value;
                    RaisePropertyChanged("CurrentShape");

                    //消息推送改变聚光灯形状
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_CHANGESPOTLIGHTTYPE, this);
                }
            }
        }
    }
}
