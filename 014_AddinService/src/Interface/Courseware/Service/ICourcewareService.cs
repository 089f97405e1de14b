/*
 * Declares courseware display and the stored-resource and book-hotspot lists.
 */
using System.Collections.Generic;
using AddinService.Model;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using RalmeNix.JsonModel.Teach.GetBookHotList;

namespace AddinService.Interface.Courseware.Service
{
    public interface ICourcewareService
    {
        void ShowCourseWare(string preparelogId,string courseHourId, Window parentWindow, bool bIsEdit);
        UserControl GetProcessInTeach();

        /// <summary>
        /// Pairs with RefreshStorageResourceList, which takes a response of the same type.
        /// </summary>
        GetStorageResourcesListResp GetStorageResourcesList();

        void RefreshStorageResourceList(GetStorageResourcesListResp resp);

        /// <summary>
        /// Pairs with RefreshBookHotList, which takes a list of the same type.
        /// </summary>
        List<BookHot> GetBookHotList();

        void RefreshBookHotList(List<BookHot> listBookHots);
    }
}
