using System;

namespace AddinService.EventHandler.Resource
{
   /// <summary>
   /// 窗体关闭事件
   /// </summary>
   /// <param name="sender">发送者</param>
   /// <returns></returns>
   public delegate bool CloseEventHandler(object sender);
}
