/*
 * Configures the shared resource search for test papers. Searches are pinned to one file-type
 * code, share range "1" becomes a myResource request, and favoriting shows a paper-specific
 * message. Both creation commands write a NewPaperMode value to the user data file before
 * broadcasting the create-paper message, so the mode is stored before the message goes out.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.JsonModel.ResourceOperate.getResourcesNumber;
using RalmeNix.JsonModel.User;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.ResourceCenter.Controls;
using RalmeNix.ResourceCenter.Language;
using RalmeNix.ResourceCenter.Model;
using RalmeNix.ResourceCenter.Public;
using RalmeNix.ResourceCenter.Service;
using NetOffice;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.Core;
using RalmeNix.JsonModel;
using RalmeNix.Utils;
using AddinService;
using AddinService.Message;
using AddinService.Model;
using AddinService.Model.Pagination;

namespace RalmeNix.ResourceCenter.ViewModel.QuestionLibrary
{
    class PaperResourceViewModel : NewResourceViewModel
    {
        protected override void ModifyResourceType(ResultModel resultModel)
        {
            if (resultModel == null) 
            {
                return;
            }
            resultModel.FileTypeValueList = new List<string>();
            resultModel.FileTypeValueList.Add("CNBJTW0100000000006");
        }

        protected override void ModifyReq(ISearchResourcesBase req)
        {
            // Share range "1" is cleared and the request carries myResource "1" instead; any other
            // share range is sent unchanged.
            if (req.shareRange == "1")
            {
                req.shareRange = "";
                req.myResource = "1";
            }
        }

        protected override void CreateNewResourceCommandExecute()
        {
            this.CreateResource("TestPaper");
            // Mode "0" here and "1" in smart organizing tell the two creation paths apart for
            // whoever reads NewPaperMode.
            UserDataFileHelper.WriteUserDataFile("NewPaperMode", "0"); 
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_CREATEPAPER); 
        }

        protected override void SmartOrganizePapersCommandExecute()
        {
            this.SmartOrganizePapers();
            // Same sequence as creating a paper, except the mode is "1".
            UserDataFileHelper.WriteUserDataFile("NewPaperMode", "1");
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_CREATEPAPER);
        }

        protected override string GetFavoriteTipMsg()
        {
            return LanguageFactory.GetStringByKey("ResourceCenter_FavoriteToSyncPaper");
        }
    }
}
