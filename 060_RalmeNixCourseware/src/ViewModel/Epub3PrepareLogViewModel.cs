/*
 * Overrides three loading hooks of EpubPrepareLogViewModelBase. DownLoadImg and GetInternalHot
 * only add LoadBookPage and LoadPageXml to the _eLoadData flags instead of loading anything
 * themselves, and GetPageBuf ignores its book id and index.
 */
using System.Runtime.CompilerServices;
using AddinService.Enum;
using AddinService.Interface.BusinessCommon;
using AddinService.Model.BusinessModel.HotPointFile;
using RalmeNix.BusinessCommon;
using RalmeNix.Courseware.Interface;
using RalmeNix.Courseware.Language;
using RalmeNix.Courseware.Service;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using MelroRex.LaunchUtils;
 
using System.Windows;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;

namespace RalmeNix.Courseware.ViewModel
{
    /// <summary>
    /// 用于备课的视图模型
    /// </summary>
    // The editor of an epub3 courseware, opened by ICourcewareService.ShowCourseWare.
    [ResourceContract(TypeHot = HotType.Epub3PreLog, ShowType = ResourceShowType.Default, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.Image, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    public class Epub3PrepareLogViewModel : EpubPrepareLogViewModelBase
    {
        protected override void DownLoadImg()
        {
            _eLoadData|= LoadDataEnum.LoadBookPage;
        }
        protected override void GetPageBuf(string bookId,int indx)
        {
            // IsDownloadingBuf is cleared at once, so no buffer download is shown as running, and
            // nothing is fetched for the requested page.
            IsDownloadingBuf = false;
        }

        protected override void GetInternalHot(bool bShowPage=false)
        {
           _eLoadData |= LoadDataEnum.LoadPageXml;
        }



    }
}
