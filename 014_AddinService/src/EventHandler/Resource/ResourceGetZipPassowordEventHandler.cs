using System;
using AddinService.EventArgs.Resource;

namespace AddinService.EventHandler.Resource
{
    /// <summary>
    /// 资源获得压缩包的密码
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ResourceGetZipPassowordEventHandler(object sender, out UnZipGetPasswordEventArgs e);
}
