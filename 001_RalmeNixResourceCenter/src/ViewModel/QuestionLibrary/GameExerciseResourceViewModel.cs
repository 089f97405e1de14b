/*
 * Configures the shared resource search for game exercises. Every search is pinned to one
 * file-type code, and a share range of "1" becomes a myResource request. Creating a new resource
 * calls CreateResource with "GameExercise", and favoriting shows a game-paper message.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ResourceOperate.getResourcesNumber;
using RalmeNix.JsonModel.User;
using RalmeNix.ResourceCenter.Controls;
using RalmeNix.ResourceCenter.Model;
using RalmeNix.ResourceCenter.Service;
using NetOffice;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.JsonModel;
using RalmeNix.Core;
using AddinService;

namespace RalmeNix.ResourceCenter.ViewModel.QuestionLibrary
{
    public class GameExerciseResourceViewModel : NewResourceViewModel
    {
        protected override void ModifyResourceType(ResultModel resultModel)
        {
            if (resultModel == null)
            {
                return;
            }
            // The list is replaced rather than edited, so any file types the filter held are
            // dropped and only this code is searched.
            resultModel.FileTypeValueList = new List<string>();
            resultModel.FileTypeValueList.Add("CNBJTW0100000000008");
        }

        protected override void ModifyReq(ISearchResourcesBase req)
        {
            // Only share range "1" is rewritten; any other value is sent unchanged.
            if (req.shareRange == "1")
            {
                req.shareRange = "";
                req.myResource = "1";
            }
        }

        protected override void CreateNewResourceCommandExecute()
        {
            this.CreateResource("GameExercise");
        }

        protected override string GetFavoriteTipMsg()
        {
            return LanguageFactory.GetStringByKey("ResourceCenter_MyFavoritesToGamePapers");
        }
    }
}
