/*
 * Cancelable unzip step: RunAsync starts it and returns a bool, progress and completion arrive by
 * events, and a GetZipPassoword handler supplies the archive password.
 */
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourceFlow.Base;
using AddinService.Model.Resource;

namespace AddinService.Interface.ResourceFlow.Component
{
    public interface IUnzip : ICancelable
    {
        bool RunAsync();
        string GetLocalPath();

        event ResourceGetZipPassowordEventHandler GetZipPassoword;  //获取压缩包解压密码事件
        event ResourceCompletedEventHandler UnzipCompleted;        //异步调用完成触发事件
        event ResourceProgressEventHandler UnzipProgress;     //增加进度通知事件
    }

}
