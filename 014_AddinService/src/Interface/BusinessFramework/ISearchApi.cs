/*
 * Declares search queries returning either one model or a list. Each callback gets a success flag,
 * the response and an Exception.
 */
using System;
using RalmeNix.JsonModel.WebSearch;

namespace AddinService.Interface.BusinessFramework
{
    public interface ISearchApi
    {
        void GetOneModel(SearchApiReq req, Action<bool, SearchApiResp, Exception> callback);

        void GetListModel(SearchApiReq req, Action<bool, SearchApiListResp, Exception> callback);
    }
}
