/*
 * Prepares exam question details for saving and then saves them. QuestionUploadFile is the upload
 * entry point: UpLoadImage sends the background image and the images inside rich-text fields
 * through the image service, and UpLoadQuestionFile sends attachments through UploadTitleFile and
 * UploadNoteFile, which rewrite each entry's localpath in place. SetImageMillimetreConvertPixel
 * walks the same question fields and passes each one through ImageMillimetreConvertPixel, which
 * swaps img tags for the output of ConvertImageMillimetreToPixel and makes server URLs relative.
 * BatchQuestionSave splits questions into a modify request and an add request, runs
 * ConvertBlankTitle on every title, and merges the returned ids back into input order. The class
 * holds no fields, so all state lives in the question objects passed in.
 */
using System;
using System.Collections.Generic;
using AddinService.Model.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.CommonUIControl.Converts;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion;
using RalmeNix.GlobalLanguage;
using MelroRex.LaunchUtils;
using RalmeNix.Paper.Language;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using ServerConfig = RalmeNix.BusinessCommon.ServerConfig;

namespace RalmeNix.Paper.Function
{
    /// <summary>
    /// Members start at 1, so default(PaperEnum), which is 0, matches no named member.
    /// </summary>
    public enum PaperEnum
    {
        Add = 1,
        Edit = 2,
        Import = 3
    }
    /// <summary>
    /// Static helpers only, with services fetched from BusinessFactory or
    /// BusinessLaunchCommonFactory on each call. QuestionUploadFile joins its two uploads with the
    /// non-short-circuit &amp;, so attachments are still uploaded when the image step returns
    /// false, and the result is true only when both succeed.
    /// </summary>
    public class PaperHelp
    {
        /// <summary>
        /// 试卷题目文件上传
        /// </summary>
        /// <param name="questionDetail"></param>
        /// <returns></returns>
        public static bool QuestionUploadFile(GetQuestionDetailResp.Question questionDetail)
        {
            // 先上传图片，再上传附件
            return UpLoadImage(questionDetail) & UpLoadQuestionFile(questionDetail);
        }

        /// <summary>
        /// 试题图片的批量上传
        /// </summary>
        /// <param name="qs"></param>
        /// <returns></returns>
        public static bool UpLoadImage(GetQuestionDetailResp.Question qs)
        {
            // Any exception in this block ends in the error popup below and a false return. This
            // includes a UriFormatException from a malformed background and a null entry in an
            // option or answer list, because those entries are not null-checked here.
            try
            {
                // One image service instance serves the background upload and every SaveImageList
                // call below.
                var imageSevice = BusinessFactory.GetInstance().GetImageService();
                #region 上传图片，转换url地址

                // An empty or null background skips both the upload and the prefix stripping.
                if (!string.IsNullOrEmpty(qs.background))
                {
                    var test = new Uri(qs.background, UriKind.RelativeOrAbsolute);
                    // Only an absolute URI that starts with neither form of ApacheUrl (as given,
                    // or as returned by Remove80Port) is uploaded. Relative paths and URLs already
                    // on that server skip the upload but still get stripped below.
                    if (test.IsAbsoluteUri && !qs.background.StartsWith(ServerConfig.ServerUriService.ApacheUrl) && !qs.background.StartsWith(ServerConfig.ServerUriService.Remove80Port(ServerConfig.ServerUriService.ApacheUrl)))
                    {
                        string str;
                        // A failed upload returns false at once, before title, note, options or
                        // answers have been touched.
                        if (!imageSevice.UploadFile(qs.background, out str))
                        {
                            return false;
                        }
                        // The returned address replaces the background, so the prefix stripping
                        // below applies to it as well.
                        qs.background = str;
                    }
                    qs.background = qs.background.Replace(ServerConfig.ServerUriService.ApacheUrl, "");
                    qs.background = qs.background.Replace(ServerConfig.ServerUriService.Remove80Port(ServerConfig.ServerUriService.ApacheUrl), "");
                }

                // SaveImageList is applied to every rich-text field: title, note, each option and
                // each answer. Child questions get the same treatment below.
                qs.title = imageSevice.SaveImageList(qs.title);
                qs.note = imageSevice.SaveImageList(qs.note);
                if (qs.itemlist != null)
                    if (qs.itemlist.Length != 0)
                        foreach (var item in qs.itemlist)
                        {
                            item.content = imageSevice.SaveImageList(item.content);
                        }
                if (qs.answerlist != null)
                    if (qs.answerlist.Length != 0)
                        foreach (var answerInfo in qs.answerlist)
                        {
                            answerInfo.content = imageSevice.SaveImageList(answerInfo.content);
                        }

                // Only direct children are walked, covering their title, note, options and
                // answers; a child's background is not handled here.
                if (qs.childquestionlist != null && qs.childquestionlist.Count > 0)
                {
                    foreach (var child in qs.childquestionlist)
                    {
                        child.title = imageSevice.SaveImageList(child.title);
                        child.note = imageSevice.SaveImageList(child.note);
                        if (child.itemlist != null)
                            if (child.itemlist.Length != 0)
                                foreach (var item in child.itemlist)
                                {
                                    item.content = imageSevice.SaveImageList(item.content);
                                }
                        if (child.answerlist != null)
                            if (child.answerlist.Length != 0)
                                foreach (var answerInfo in child.answerlist)
                                {
                                    answerInfo.content = imageSevice.SaveImageList(answerInfo.content);
                                }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The exception text becomes the popup body. UpLoadQuestionFile, by contrast,
                // returns false from its catch without any popup.
                MsgBoxService.ShowPopupMsg(ex.Message, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_PictureTryAgain,
                    UIResources.Enums.MessageImage.Error, false);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 试题附件的批量上传
        /// </summary>
        /// <param name="qs"></param>
        /// <returns></returns>
        public static bool UpLoadQuestionFile(GetQuestionDetailResp.Question qs)
        {
            // Returns false at the first list whose helper yields null. Lists handled before that
            // keep the server paths already written into their entries.
            try
            {
                #region 上传附件，转换Url地址
                if (qs.filelist != null && qs.filelist.Count > 0)
                {
                    // The helper returns the same list it was given, so only null versus non-null
                    // matters; each uploaded entry's localpath has already been rewritten.
                    if (UploadTitleFile(qs.filelist) == null)
                    {
                        return false;
                    }
                }
                if (qs.noteFileList != null && qs.noteFileList.Count > 0)
                {
                    if (UploadNoteFile(qs.noteFileList) == null)
                    {
                        return false;
                    }
                }
                // Children are visited after the parent's own lists, and for each child its title
                // files go before its note files.
                if (qs.childquestionlist != null && qs.childquestionlist.Count > 0)
                {
                    foreach (var child in qs.childquestionlist)
                    {
                        if (child.fileList != null && child.fileList.Count > 0)
                        {
                            if (UploadTitleFile(child.fileList) == null)
                            {
                                return false;
                            }
                        }
                        if (child.noteFileList != null && child.noteFileList.Count > 0)
                        {
                            if (UploadNoteFile(child.noteFileList) == null)
                            {
                                return false;
                            }
                        }
                    }
                }
                #endregion
            }
            catch
            {
                // No popup here, because the upload helpers show their own popups for the failures
                // they detect.
                return false;
            }
            return true;
        }
        /// <summary>
        /// 设置试题解析所有图片节点的尺寸
        /// </summary>
        /// <param name="qs"></param>
        public static void SetImageMillimetreConvertPixel(GetQuestionDetailResp.Question qs)
        {
            // Unlike UpLoadImage, this walk skips null options, answers and children. There is no
            // catch, so an exception rethrown by ImageMillimetreConvertPixel stops the walk and
            // leaves the fields before it already converted.
            qs.title = ImageMillimetreConvertPixel(qs.title);
            qs.note = ImageMillimetreConvertPixel(qs.note);
            if (qs.itemlist != null && qs.itemlist.Length != 0)
                foreach (var item in qs.itemlist)
                {
                    if (item != null)
                    {
                        item.content = ImageMillimetreConvertPixel(item.content);
                    }
                }
            if (qs.answerlist != null && qs.answerlist.Length != 0)
                foreach (var answerInfo in qs.answerlist)
                {
                    if (answerInfo != null)
                    {
                        answerInfo.content = ImageMillimetreConvertPixel(answerInfo.content);
                    }
                }

            if (qs.childquestionlist != null && qs.childquestionlist.Count > 0)
            {
                foreach (var child in qs.childquestionlist)
                {
                    if (child != null)
                    {
                        child.title = ImageMillimetreConvertPixel(child.title);
                        child.note = ImageMillimetreConvertPixel(child.note);
                        if (child.itemlist != null && child.itemlist.Length != 0)
                            foreach (var item in child.itemlist)
                            {
                                if (item != null)
                                {
                                    item.content = ImageMillimetreConvertPixel(item.content);
                                }
                            }
                        if (child.answerlist != null && child.answerlist.Length != 0)
                            foreach (var answerInfo in child.answerlist)
                            {
                                if (answerInfo != null)
                                {
                                    answerInfo.content = ImageMillimetreConvertPixel(answerInfo.content);
                                }
                            }
                    }
                }
            }
        }
        /// <summary>
        /// 设置试题图片尺寸 毫米转像素
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private static string ImageMillimetreConvertPixel(string content)
        {
            // Content with no "<img" substring is returned untouched, which also skips the
            // server-prefix stripping done at the end.
            if (string.IsNullOrEmpty(content) || !content.Contains(("<img")))
            {
                return content;
            }
            string oldContent = content;
            if (content.IndexOf("file:///", StringComparison.Ordinal) > 0)
            {
                content = content.Replace("file:///", "");
            }
            // oldContent keeps the input as it arrived, for the failure log.
            try
            {
                //设置图片尺寸（毫米转像素）
                var imgList = BusinessFactory.GetInstance().GetRechTextService().GetImages(content, false);
                // Images whose Src ends with "/orone.png" are dropped from the list, so their tags
                // are never resized.
                if (imgList != null && imgList.Count > 0)
                {
                    // Matches are collected first and removed afterwards, so imgList is not
                    // changed while its foreach is running.
                    var deleteitem = new List<ImageModel>();
                    foreach (var img in imgList)
                    {
                        if (img.Src.EndsWith("/orone.png"))
                        {
                            deleteitem.Add(img);
                        }
                    }
                    if (deleteitem.Count > 0)
                    {
                        foreach (var img in deleteitem)
                        {
                            imgList.Remove(img);
                        }
                    }
                }

                // A null imgList skips the tag swaps but still gets the server prefixes stripped.
                if (imgList != null)
                    foreach (var item in imgList)
                    {
                        // The same check as before the try, repeated before every tag swap.
                        if (content.IndexOf("file:///", StringComparison.Ordinal) > 0)
                        {
                            content = content.Replace("file:///", "");
                        }
                        // Each OldImageTag was found in the already-stripped content, so it
                        // matches the text here. Replace swaps every identical copy of that tag at
                        // once.
                        content = content.Replace(item.OldImageTag, item.ConvertImageMillimetreToPixel());
                    }
                //去除域名 改为相对路径
                content = content.Replace(ServerConfig.ServerUriService.ApacheUrl, "");
                // Both forms of ApacheUrl are removed so image sources become server-relative
                // paths.
                content = content.Replace(ServerConfig.ServerUriService.Remove80Port(ServerConfig.ServerUriService.ApacheUrl), "");
            }
            catch (Exception ex)
            {
                // The log records the original input, the content as far as processing got, and
                // the stack trace.
                var log = string.Format(GlobalLanguage.LanguageFactory.GetStringByKey("Paper_ImageUploadFail"),
                    oldContent, content, ex.StackTrace);
                Log.Write(Log.LogType.Error, log);
                // The thrown exception carries only the localized retry message, so the original
                // exception survives only in the log.
                throw new Exception(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_PictureTryAgain);
            }
            return content;
        }
        /// <summary>
        /// 试题备注文件上传
        /// </summary>
        /// <param name="noteFileList"></param>
        /// <returns></returns>
        private static List<GetQuestionDetailResp.NoteFileList> UploadNoteFile(List<GetQuestionDetailResp.NoteFileList> noteFileList)
        {
            // Entries are handled in list order. Entries uploaded before a failure keep their new
            // server paths, because the list is changed in place.
            try
            {
                foreach (var file in noteFileList)
                {
                    // The Uri is built only for a non-empty localpath. An entry without one is
                    // skipped by the check below.
                    Uri test = string.IsNullOrEmpty(file.localpath) ? null : new Uri(file.localpath, UriKind.RelativeOrAbsolute);
                    // Upload happens only when streamPath is empty and localpath is a non-empty
                    // absolute URI under neither ApacheUrl form; any other entry is left as is.
                    // test is null only when localpath is empty, and the IsNullOrEmpty check
                    // short-circuits before IsAbsoluteUri is read.
                    if (string.IsNullOrEmpty(file.streamPath)
                        && !string.IsNullOrEmpty(file.localpath) && test.IsAbsoluteUri
                        && !file.localpath.StartsWith(ServerConfig.ServerUriService.ApacheUrl)
                        && !file.localpath.StartsWith(ServerConfig.ServerUriService.Remove80Port(ServerConfig.ServerUriService.ApacheUrl)))
                    {
                        // The file at localpath is uploaded to HttpUploadPath, and result receives
                        // the response.
                        var upService = BusinessFactory.GetInstance().GetUpLoadService();
                        FileUpRsp result;
                        string errmessage = "";
                        if (!upService.UpFileSync(ServerConfig.ServerUriService.HttpUploadPath, file.localpath,
                            out result, false, true, false))
                        {
                            Log.Write(Log.LogType.Error,
                        GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" +
                        errmessage);
                            MsgBoxService.ShowPopupMsg(
                                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AudioUploadFailed,
                                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                            return null;
                        }
                        if (result == null)
                        {
                            Log.Write(Log.LogType.Error,
                                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" +
                                errmessage);
                            MsgBoxService.ShowPopupMsg(
                                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AudioUploadFailed,
                                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                            return null;
                        }
                        // The call continues only on resultCode 0 or 1. Even then, a non-empty
                        // failFiles fails the whole call.
                        if ((result.serverResult.resultCode == 0 || result.serverResult.resultCode == 1))
                        {
                            if (result.failFiles != null && result.failFiles.Count > 0)
                            {
                                Log.Write(Log.LogType.Error,
                                    GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" +
                                    result.failReason);
                                MsgBoxService.ShowPopupMsg(result.failReason,
                                    GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                                return null;
                            }
                            // The server path is looked up in succFiles by the file name taken
                            // from localpath. If that lookup throws, the catch below shows the
                            // media popup and null is returned.
                            file.localpath = result.succFiles[FileHelper.GetFileName(file.localpath)];
                        }
                        else
                        {
                            Log.Write(Log.LogType.Error,
                                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" +
                                result.failReason);
                            MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AudioUploadFailed,
                                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                            return null;
                        }
                    }
                }
                // The same list instance comes back, now holding server paths in place of the
                // uploaded local ones.
                return noteFileList;
            }
            catch (Exception)
            {
                // After this popup, control falls through to the null return below.
                MsgBoxService.ShowPopupMsg(
            GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_MediaFailed,
            GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_NotUploadFile, UIResources.Enums.MessageImage.Warn);
            }
            return null;
        }
        /// <summary>
        /// 试题题目文件上传
        /// </summary>
        /// <param name="fileList"></param>
        /// <returns></returns>
        private static List<GetQuestionDetailResp.Filelist> UploadTitleFile(List<GetQuestionDetailResp.Filelist> fileList)
        {
            try
            {
                // Applies the same rules as UploadNoteFile to Filelist entries. Only entries with
                // an empty streamPath and an absolute localpath outside the server are uploaded,
                // localpath is rewritten from succFiles by file name, and any failure returns null
                // after a popup.
                foreach (var file in fileList)
                {
                    Uri test = string.IsNullOrEmpty(file.localpath) ? null : new Uri(file.localpath, UriKind.RelativeOrAbsolute);
                    if (string.IsNullOrEmpty(file.streamPath)
                        && !string.IsNullOrEmpty(file.localpath) && test.IsAbsoluteUri
                        && !file.localpath.StartsWith(ServerConfig.ServerUriService.ApacheUrl)
                        && !file.localpath.StartsWith(ServerConfig.ServerUriService.Remove80Port(ServerConfig.ServerUriService.ApacheUrl)))
                    {
                        var upService = BusinessFactory.GetInstance().GetUpLoadService();
                        FileUpRsp result;
                        string errmessage = "";
                        if (!upService.UpFileSync(ServerConfig.ServerUriService.HttpUploadPath, file.localpath,
                            out result, false, true, false))
                        {
                            Log.Write(Log.LogType.Error,
                        GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" +
                        errmessage);
                            MsgBoxService.ShowPopupMsg(
                                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AudioUploadFailed,
                                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                            return null;
                        }
                        if (result == null)
                        {
                            Log.Write(Log.LogType.Error,
                                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" +
                                errmessage);
                            MsgBoxService.ShowPopupMsg(
                                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AudioUploadFailed,
                                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                            return null;
                        }
                        if ((result.serverResult.resultCode == 0 || result.serverResult.resultCode == 1))
                        {
                            if (result.failFiles != null && result.failFiles.Count > 0)
                            {
                                Log.Write(Log.LogType.Error,
                                    GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" +
                                    result.failReason);
                                MsgBoxService.ShowPopupMsg(result.failReason,
                                    GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                                return null;
                            }
                            file.localpath = result.succFiles[FileHelper.GetFileName(file.localpath)];
                        }
                        else
                        {
                            Log.Write(Log.LogType.Error,
                                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed + "：" +
                                result.failReason);
                            MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AudioUploadFailed,
                                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed);
                            return null;
                        }
                    }
                }
                // The caller's list is returned, so callers only test the result for null.
                return fileList;
            }
            catch (Exception)
            {
                MsgBoxService.ShowPopupMsg(
            GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_MediaFailed,
            GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_NotUploadFile, UIResources.Enums.MessageImage.Warn);
            }
            return null;
        }

        /// <summary>
        /// 获取试题详情
        /// </summary>
        /// <param name="questionId"></param>
        /// <returns></returns>
        public static GetQuestionDetailResp GetQuestionDetail(string questionId)
        {
            // A single-id request; the method returns the whole response on success and null when
            // GetJsonData reports failure.
            GetQuestionDetailReq ityptReq = new GetQuestionDetailReq()
            {
                questionid = questionId
            };
            var service = BusinessLaunchCommonFactory.GetInstance()
                                .GetJsonDataService<GetQuestionDetailReq,
                                    GetQuestionDetailResp>();
            GetQuestionDetailResp res;
            if (!service.GetJsonData(ityptReq, out res, true))
            {
                Log.Write(Log.LogType.Error,
                          "试题详情查询失败",
                          string.Format("平台返回信息：code={0} message={1}", res.serverResult.resultCode,
                                        res.serverResult.resultMessage));
                return null;
            }

            return res;
        }

        /// <summary>
        /// Returns the saved question ids in the same order as the input, or null when the add or
        /// modify request fails or anything throws.
        /// </summary>
        public static List<string> BatchQuestionSave(List<GetQuestionDetailResp.Question> tempQuestionList)
        {
            // newResult collects ids from the modify response and npwResult ids from the add
            // response, each in response order; result is built from both at the end.
            List<string> result = new List<string>();
            List<string> newResult = new List<string>();
            List<string> npwResult = new List<string>();
            List<GetQuestionDetailResp.Question> editQuestionList = new List<GetQuestionDetailResp.Question>();
            List<GetQuestionDetailResp.Question> addQuestionList = new List<GetQuestionDetailResp.Question>();
            // A question with an empty questionid goes to the add request; any other question goes
            // to the modify request.
            foreach (var question in tempQuestionList)
            {
                if (string.IsNullOrEmpty(question.questionid))
                {
                    addQuestionList.Add(question);
                }
                else
                {
                    editQuestionList.Add(question);
                }
            }

            try
            {
                // The modify request is sent before the add request. If adding then fails, the
                // method returns null even though the modify request has already been sent.
                if (editQuestionList.Count > 0)
                {
                    //批量保存试题
                    var addService = BusinessLaunchCommonFactory.GetInstance().
                                     GetJsonDataService<ModifyQuestionReq, ModifyQuestionResp>();
                    ModifyQuestionReq req = new ModifyQuestionReq();
                    req.questionList = new List<ModifyQuestionReq.Question>();
                    // Both requests set modifyType "2". The modify path marks each question with
                    // source "2" and the add path with source "3".
                    req.modifyType = "2";
                    ModifyQuestionResp resp;
                    foreach (var add in editQuestionList)
                    {
                        var question = CommonUIControl.Converts.QuestionConvert.QuestionConvertToView.ConvertQuestionDetailToQuestionModify(add);
                        question.questionid = question.questionid;
                        question.title = ConvertBlankTitle(question.title);
                        question.source = "2";
                        // On both paths, a missing typelevellabelid also blanks
                        // typelevellabelname, so a label name is never sent without its id.
                        if (string.IsNullOrEmpty(question.typelevellabelid))
                        {
                            question.typelevellabelname = "";
                        }
                        question.defaultscore = StringUtils.ToDouble(question.defaultscore.ToString().Replace(StringUtils.GetLocalSdecimal(), "."));
                        req.questionList.Add(question);
                    }
                    if (!addService.GetJsonData(req, out resp, true))
                    {
                        MsgBoxService.ShowPopupMsg(Language.LanguageFactory.LanguageKeys.Paper_FailedToModify,
                            Language.LanguageFactory.LanguageKeys.Paper_FailedToModify, UIResources.Enums.MessageImage.Warn, false);
                        return null;
                    }
                    //试题导入成功
                    if (resp.questionIdList != null)
                    {
                        // A null questionIdList leaves newResult empty, and the merge below then
                        // contributes no ids for edited questions.
                        foreach (var id in resp.questionIdList)
                        {
                            newResult.Add(id);
                        }
                    }
                }
                if (addQuestionList.Count > 0)
                {
                    List<GetQuestionAddReq.Questionlist> tempQuestBankList =
                        new List<GetQuestionAddReq.Questionlist>();
                    foreach (var add in addQuestionList)
                    {
                        GetQuestionAddReq.Questionlist tempQuestBank =
                            CommonUIControl.Converts.QuestionConvert.QuestionConvertToView.ConvertQuestionDetailToQuestionAdd(add);
                        // questioncode is cleared. defaultscore is a string on this path, so only
                        // the separator is replaced, with no parsing.
                        tempQuestBank.source = "3";
                        tempQuestBank.questioncode = null;
                        tempQuestBank.defaultscore = tempQuestBank.defaultscore.Replace(StringUtils.GetLocalSdecimal(), ".");
                        tempQuestBank.title = ConvertBlankTitle(tempQuestBank.title);
                        if (string.IsNullOrEmpty(tempQuestBank.typelevellabelid))
                        {
                            tempQuestBank.typelevellabelname = "";
                        }
                        tempQuestBankList.Add(tempQuestBank);
                    }
                    var service = BusinessLaunchCommonFactory.GetInstance().
                                  GetJsonDataService<GetQuestionAddReq, GetQuestionAddResp>();
                    GetQuestionAddReq questionAddReq = new GetQuestionAddReq();
                    questionAddReq.questionlist = new List<GetQuestionAddReq.Questionlist>();
                    questionAddReq.modifyType = "2";
                    questionAddReq.questionlist = tempQuestBankList;
                    GetQuestionAddResp questionAddResp;
                    if (!service.GetJsonData(questionAddReq, out questionAddResp, true))
                    {
                        MsgBoxService.ShowPopupMsg(Language.LanguageFactory.LanguageKeys.Paper_FailedImportQuestion,
                            Language.LanguageFactory.LanguageKeys.Paper_FailedImportQuestion, UIResources.Enums.MessageImage.Warn, false);
                        return null;
                    }
                    // A null or empty questionList leaves npwResult empty, and new questions then
                    // contribute no ids.
                    if (questionAddResp.questionList != null && questionAddResp.questionList.Count > 0)
                    {
                        foreach (var questionAdd in questionAddResp.questionList)
                        {
                            npwResult.Add(questionAdd.questionid);
                        }
                    }
                }

            }
            catch
            {
                // Any exception in either request, including one from the converters or from
                // ConvertBlankTitle, shows the import-failure popup and returns null.
                MsgBoxService.ShowPopupMsg(Language.LanguageFactory.LanguageKeys.Paper_FailedImportQuestion, Language.LanguageFactory.LanguageKeys.Paper_FailedImportQuestion, UIResources.Enums.MessageImage.Warn, false);
                return null;
            }
            // Restores input order by pairing positions: i counts edited questions and j counts
            // new ones. For example, input [A id "7", B new, C id "9"] with newResult ["7","9"]
            // and npwResult ["12"] gives ["7","12","9"]. If a response has fewer ids than
            // questions, the missing ones are skipped and result is shorter than the input.
            int i = 0;
            int j = 0;
            foreach (var question in tempQuestionList)
            {
                if (!string.IsNullOrEmpty(question.questionid))
                {
                    if ((newResult.Count - 1) >= i)
                    {
                        result.Add(newResult[i]);
                    }
                    i++;
                }
                else
                {
                    if ((npwResult.Count - 1) >= j)
                    {
                        result.Add(npwResult[j]);
                    }
                    j++;
                }
            }
            return result;
        }

        /// <summary>
        /// Inserts a space between adjacent "#BLANK#" markers; all other text passes through
        /// unchanged. A null title throws at Split.
        /// </summary>
        public static string ConvertBlankTitle(string title)
        {
            string resultTitle = string.Empty;
            string[] array = new string[] { "#BLANK#" };
            // Split always yields at least one segment; an empty title gives [""], which produces
            // "".
            var titles = title.Split(array, StringSplitOptions.None);
            if (titles.Length != 0)
            {
                for (int i = 0; i < titles.Length; i++)
                {
                    // Trace for "a#BLANK##BLANK#b": the segments are ["a","","b"]. "a" is followed
                    // by "#BLANK#", the empty middle adds " #BLANK#", and "b" is appended, giving
                    // "a#BLANK# #BLANK#b".
                    if (i != 0 && string.IsNullOrEmpty(titles[i]) && i < (titles.Length - 1))
                    {
                        resultTitle = resultTitle + titles[i] + " #BLANK#";
                    }
                    else
                    if (i == titles.Length - 1 && !string.IsNullOrEmpty(titles[i]))
                    {
                        // A trailing empty segment adds nothing, but the marker before it was
                        // already appended with the previous segment, so "x#BLANK#" stays
                        // "x#BLANK#".
                        resultTitle = resultTitle + titles[i];
                    }//如果最后一个为空格则不进行任何操作 直接丢弃
                    else
                    if (i < (titles.Length - 1))
                    {
                        // A leading empty segment also lands here, so "#BLANK#x" keeps its leading
                        // marker.
                        resultTitle = resultTitle + titles[i] + "#BLANK#";
                    }

                }
                return resultTitle;
            }
            return title;
        }
    }
}
