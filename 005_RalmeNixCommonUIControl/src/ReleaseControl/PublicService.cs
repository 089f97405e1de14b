/*
 * Opens a release control for a publish action and wires it to the caller's handlers. The control
 * appears in a popup window in the prepare center, or is loaded into the teaching center's left
 * window for any other environment. Publish runs a fixed sequence: it picks the mode from the
 * context environment, checks HotType, creates the control, applies behaviors and the header text,
 * calls DataInit, hooks up the events and then shows the control. Derived classes can replace
 * control creation, behaviors, header text and the two show methods. The generic subclass always
 * builds the control with new T().
 */
using AddinService.Enum.Resource;
using AddinService.Interface.Context;
using RalmeNix.CommonUIControl.ReleaseControl.ControlBase;
using RalmeNix.CommonUIControl.ReleaseControl.Interfaces;
using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;
using RalmeNix.Core;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using ResourcePlayer = AddinService.Enum.ResourcePlayer;

namespace RalmeNix.CommonUIControl.ReleaseControl
{
    public class PublicService
    {
        /// <summary>
        /// Required: the constructor throws InvalidDataException when it is null, and Publish reads
        /// its Environment to choose the mode.
        /// </summary>
        private readonly IContext _context;

        /// <summary>
        /// HotType.None is rejected here in the constructor and again in Publish.
        /// </summary>
        private readonly HotType _hotType;
        private readonly string _title;

        /// <summary>
        /// Raised only on the prepare-center path, when the control fires Close and before the
        /// popup is closed.
        /// </summary>
        public EventHandler CloseAction;

        /// <summary>
        /// Attached to the control's SubmitHandler once, inside Publish, so it must be assigned
        /// before a push method is called to take effect.
        /// </summary>
        public EventHandler<SubmitArgs> SubmitHandle;
        /// <summary>
        /// Read at event time through a lambda in Publish, so an assignment made after the control
        /// is shown is still used.
        /// </summary>
        public EventHandler<SetCfgArgs> SetCfgHandle; 

        public PublicService(IContext context, HotType hotType, string title)
        {
            _context = context;
            _hotType = hotType;
            _title = title;

            if (_context == null)
                throw new InvalidDataException("PublicService content 为空！");
            if (_hotType == HotType.None)
                throw new InvalidDataException("PublicService HotType 没有设置！");
        }

        #region 公共发布接口

        /// <summary>
        /// 备课中心内的普通活动发布
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="classInfo"></param>
        public void PrepareCenterNormalPush(Window owner, ClassInfoBase classInfo = null)
        {
            // The mode comes from the context rather than from the owner, so outside
            // Guide_PrepareCenter the teaching path runs and the owner is not used.
            Publish(owner, classInfo);
        }

        /// <summary>
        /// 在授课界面的普通发布
        /// </summary>
        public void TeachCenterNomalPush(ClassInfoBase classInfo = null)
        {
            // With no class given, the class id and name are taken from the current VncInfo in
            // ContextService.
            if (classInfo == null)
            {
                classInfo = new ClassInfoBase {
                    classId = ContextService.AddInDataCtx.VncInfo.classId,
                    className = ContextService.AddInDataCtx.VncInfo.className
                };
            }
            Publish(null, classInfo);
        }

        #endregion

        #region 可派生设置

        //=============================发布实体根据上下文类型注行不同的行为实现，行为可在派生类中修改===============================
        /// <summary>
        /// 发布实体的行为
        /// </summary>
        /// <param name="behaviors"></param>
        protected virtual void BehaviorSetting(IReleaseControBehaviors behaviors)
        {
            // The default sets NormalGetClassInfo, and overrides can install other behaviors on
            // the control.
            behaviors.GetClassInfoBehavior = new NormalGetClassInfo();
        }

        protected virtual string GetHeadTipMsg()
        {
            return HeadMsg;
        }

        private const string HeadMsg = "试卷已设置分组规则，默认发布分层教学活动。如取消分层教学，请在系统设置->备课设置->试卷配置项中取消";

        #endregion

        /// <summary>
        /// The header text is set before DataInit so the control has it when it initializes.
        /// SubmitHandle is attached after DataInit.
        /// </summary>
        internal void Publish(Window owner, ClassInfoBase classInfo)
        {
            var mode = GetShowMode(_context);

            DataInvalidCheck(owner, mode, _hotType);

            var usercontrol = CreateControl(mode,_hotType);

            BehaviorSetting(usercontrol);

            usercontrol.HeadMsg = GetHeadTipMsg();
            //有派生并且派生类不为空时使用，否则使用默认逻辑
            //===========================保存历史数据(班级ID等数据）,并根据当前数据初始化控件状态==================================
            usercontrol.DataInit(_context, _hotType, classInfo);
            // The subscription is added only when a handler was supplied.
            if (SubmitHandle != null)
            {
                usercontrol.SubmitHandler += SubmitHandle;
            }
            // The wrapper looks up SetCfgHandle each time it fires instead of capturing the
            // current delegate.
            usercontrol.SetCfgHandle += (sender, args) => {
                if (SetCfgHandle != null) SetCfgHandle(sender, args);
            };

            if (mode==ShowModes.PrepareCenter)
                ShowPrepareReleaseWin(usercontrol, owner, _title);
            else
                ShowTeachingReleaseWin(usercontrol, _title);
        }

        //==========================备课中心位置，通过派生可修改不同类型的出现位置，则不必通过Element参数传递不同类型，减少耦合性================================
        internal virtual void ShowPrepareReleaseWin(ReleaseControlBase usercontrol,Window owner,string title)
        {
            // When the control closes, CloseAction runs first and then the popup is closed.
            usercontrol.Close += (sender, e) =>
            {
                if (CloseAction != null)
                {
                    CloseAction(sender, e);
                }
                AiPopupWin.Close();
            };
            AiPopupWin.Show(owner, usercontrol, title);
        }

        //==========================授课中心，通过控制类控制,或者从备课中心传参进来====================================
        internal virtual void ShowTeachingReleaseWin(ReleaseControlBase usercontrol, string title)
        {
            // The control is handed to the teaching center service and placed in the left window
            // as a normal resource.
            CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>().LoadMedia(usercontrol, null, ResourcePlayer.ResourceJoint.LeftWindow, title,
                ResourcePlayer.ResourceLevel.NormalResource);
        }

        //=====================================两种发布类型与行为的选择=============================
        protected virtual ReleaseControlBase CreateControl(ShowModes mode,HotType hotType)
        {
            // PushControl receives the HotType and ReleaseUserControl does not, because the
            // teaching path uses a parameterless control.
            if (mode == ShowModes.PrepareCenter)
                return new PushControl(hotType);
            else
                return new ReleaseUserControl();
        }

        //通过用户的选择页面类型,ContentType属性让给派生类来处理，以便其行为不必强依赖ContentType类型
        private ShowModes GetShowMode(IContext context)
        {
            // Only Guide_PrepareCenter maps to PrepareCenter, and every other environment value
            // falls to TeachingCenter.
            return context.Environment == ResourcePlayer.ResourceEnvironment.Guide_PrepareCenter?ShowModes.PrepareCenter : ShowModes.TeachingCenter;
        }

        //素材发布之前需要判断HotType是否设置
        private void DataInvalidCheck(Window owner,ShowModes mode,HotType hotType)
        {
            // Second guard, in addition to the constructor's check.
            if (hotType == HotType.None)
            {
                throw new InvalidDataException(" PublicService hotType没有设置！");
            }
        }
    }

    public class PublicService<T> : PublicService where T:ReleaseControlBase,new()
    {
        public PublicService(IContext context, HotType hotType, string title) : base(context, hotType, title)
        {
        }

        protected override ReleaseControlBase CreateControl(ShowModes mode, HotType hotType)
        {
            // The mode and HotType are ignored, so the same control type is used on both paths.
            return new T();
        }
    }
}
