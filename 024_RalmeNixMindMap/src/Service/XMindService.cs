/*
 * Imports an archive holding META-INF\manifest.xml and content.xml into a native mind-map context.
 * ImportFile clears a temp folder named after the file and starts extraction on a background
 * worker. The completion handler reads the manifest, recreates the ImportMindMap folder, then
 * takes the first sheet's root topic and walks its children, creating a native child topic per XML
 * topic with its title, plain notes and first image. Results go to the callback stored by
 * ImportFile, and a parse failure is also shown in a message box.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MelroRex.LaunchUtils;
using System.Text;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.GlobalLanguage;
using RalmeNix.MindMap.Model;
using RalmeNix.MindMap.Model.XMind;
using RalmeNix.MindMap.Utils;
using System.Collections.Generic;

namespace RalmeNix.MindMap.Service
{
    internal class XMindService
    {
        #region properties

        private float _inFontFullWidth = 16; //全角宽度
        private float _inFontHalfWidth = 8; //半角宽度
        private float _inFontFullHeight = 18.25f;//行高
        /// <summary>
        /// Native map context; set in AnalysisContent and passed to the callback on success.
        /// </summary>
        private System.IntPtr PCtxMindMap = System.IntPtr.Zero;//信息地址
        private const float MapBaseX = 10;
        private const float MapBaseY = 10;

        #endregion 
        private Action<bool, string, IntPtr, string> _importCallback;
        private BackgroundWorker _analysisBackWork;
        private string _extractDir;
        /// <summary>
        /// Appended to _extractDir, giving paths inside the extracted archive.
        /// </summary>
        private const string ManifestPath = @"\META-INF\manifest.xml";
        private const string ContentPath = @"\content.xml";
        private const string AttachmentsPath = @"\attachments";
        private string _importDir;
        /// <summary>
        /// Stores the callback before validation so a missing file is also reported through it;
        /// everything after extraction runs from the worker's completion handler.
        /// </summary>
        internal void ImportFile(string filePath, Action<bool, string, IntPtr, string> importCallback)
        {
            _importCallback = importCallback;
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                OnCallback(false, LanguageFactory.GetStringByKey("MindMap_ImportFileNotExist"));
                return;
            }
            // An existing folder with this name is deleted so files from an earlier extraction of
            // a same-named file are not mixed in.
            _extractDir = SystemConstValue.TEMP_DATA_PATH + "\\" +
                          FileUtils.GetFileNameNoneExt(filePath);
            if (Directory.Exists(_extractDir))
            {
                FileUtils.DeleteDir(_extractDir);
            }
            _analysisBackWork = new BackgroundWorker();
            _analysisBackWork.RunWorkerCompleted += _analysisBackWork_RunWorkerCompleted;
            BusinessFactory.GetInstance().GetExExtractService().ExtractFileAsync(filePath, _extractDir, _analysisBackWork);
        }

        private void _analysisBackWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                OnCallback(false);
                return;
            }
            object result = e.Result;
            Exception error = e.Error;
            // Only a completion with no result and no error continues to parsing; anything else is
            // an unzip failure, and cancellation is a failure with an empty message.
            if (result == null && error == null)
            {
                DoAnalysisFile();
            }
            else
            {
                OnCallback(false, LanguageFactory.GetStringByKey("MindMap_FileUnzipFail"));
            }
        }

        private void DoAnalysisFile()
        {
            AnalysisManifest();

            // Emptied and recreated for every import, so the folder holds only images from this
            // one.
            _importDir = SystemConstValue.DATA_PATH + "ImportMindMap";
            if (Directory.Exists(_importDir))
            {
                FileUtils.DeleteDir(_importDir);
            }
            Directory.CreateDirectory(_importDir);
            if (AnalysisContent())
            {
                OnCallback(true, "", PCtxMindMap, _importDir);
            }
            else
            {
                OnCallback(false, LanguageFactory.GetStringByKey("MindMap_ImportFileFormatError"));
                // Besides being reported through the callback, the format error is shown in a
                // message box.
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("MindMap_ImportFileFormatError"));
            }
        }

        /// <summary>
        /// Builds one entry per child element of manifest.xml from its full-path and media-type
        /// attributes, using an empty string for a missing attribute. A missing manifest gives an
        /// empty list; an exception while building an entry is logged and null is returned.
        /// </summary>
        private List<ManifestMetaInfo> AnalysisManifest()
        {
            List<ManifestMetaInfo> list = new List<ManifestMetaInfo>();
            string manifestPath = _extractDir + ManifestPath;
            if (File.Exists(manifestPath))
            {
                foreach (XElement element in XElement.Load(manifestPath).Elements())
                {
                    try
                    {
                        ManifestMetaInfo info = new ManifestMetaInfo();
                        var fs = element.Attribute("full-path");
                        info.FullPath = fs == null ? string.Empty : fs.Value;
                        var ms = element.Attribute("media-type");
                        info.MediaType = ms == null ? string.Empty : ms.Value;
                        list.Add(info);
                    }
                    catch (Exception exception)
                    {
                        Log.Write(Log.LogType.Debug, exception, "载入manifest配置失败,用户信息为" + element, "AnalysisManifest");
                        return null;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns false when the first sheet or its root topic is missing; a missing content.xml
        /// also returns false with no map created.
        /// </summary>
        private bool AnalysisContent()
        {
            string contentPath = _extractDir + ContentPath;
            if (File.Exists(contentPath))
            {
                XElement xmap;
                try
                {
                    // The first child node of the root element is taken as the sheet; any
                    // exception while loading the XML becomes a false result.
                    xmap = XElement.Load(contentPath).FirstNode as XElement;
                }
                catch (Exception)
                {
                    return false;
                }
                if (xmap == null)
                {
                    return false;
                }
                XElement xTopRoot = (XElement)xmap.FirstNode;
                if (xTopRoot == null)
                {
                    return false;
                }

                // Full width is twice the measured half width, e.g. 8.5 gives 17; line height is
                // measured separately.
                PCtxMindMap = CxImageExport.CreateContext();
                _inFontHalfWidth = IntPtrUtils.GetHalfWidth();
                _inFontFullWidth = _inFontHalfWidth * 2;
                _inFontFullHeight = IntPtrUtils.GetHeight();
                int iErrorlen;
                IntPtr pErrormessage;
                CxImageExport.NewMindMap(PCtxMindMap, MapBaseX, MapBaseY, _inFontHalfWidth, _inFontFullWidth,
                    _inFontFullHeight, Language.LanguageFactory.LanguageKeys.MindMap_DoubleChickChangeContent,
                    Encoding.Default.GetByteCount(Language.LanguageFactory.LanguageKeys.MindMap_DoubleChickChangeContent),
                    out pErrormessage, out iErrorlen);
                // Parent id 0 marks the root call, which writes into topic 9001 rather than adding
                // a child.
                GetSubjectInXmlElement(xTopRoot, 0);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 导入xmind脑图
        /// </summary>
        /// <param name="item"></param>
        /// <param name="parentId"></param>
        private void GetSubjectInXmlElement(XElement item, int parentId)
        {
            if(item == null)
                return;
            // The root call uses the fixed id 9001; every other call first adds a child under
            // parentId and uses the id returned. AddToHead is 1 only for id 9001.
            int curId = 9001;
            if (parentId != 0)
            {
                curId = AddChildSubject(parentId);
            }
            int AddToHead = curId == 9001 ? 1 : 0;
            IEnumerable<XNode> subs = item.Nodes();
            // Only the first qualifying img element of a topic is copied and set; later ones are
            // ignored.
            bool useThisImg = false;
            foreach (XElement element in subs)
            {
                IntPtr pErrormessage;
                int iErrorlen;
                if (element.Name.LocalName == "title")
                {
                    var title = element.Value.Trim();
                    // Text is passed with its Encoding.Default byte count and its character count;
                    // "Plan" gives 4 and 4.
                    CxImageExport.ModifySubjectContent(PCtxMindMap, curId, title, Encoding.Default.GetByteCount(title), AddToHead, out pErrormessage, out iErrorlen, title.Length);
                }
                else if (element.Name.LocalName == "notes")
                {
                    // Only a plain child of notes becomes the remark.
                    var plain = (XElement)element.Nodes().FirstOrDefault(n => ((XElement)n).Name.LocalName == "plain");//备注
                    if (plain != null)
                    {
                        var remark = plain.Value.Trim();//备注信息
                        CxImageExport.ModifySubjectRemark(PCtxMindMap, curId, remark, Encoding.Default.GetByteCount(remark), 1, out pErrormessage, out iErrorlen);
                    }
                }
                else if (element.Name.LocalName == "img")
                {
                    var map = element.Attributes().FirstOrDefault(a => a.Name.LocalName == "src");
                    if (map != null && !useThisImg)
                    {
                        var name = FileUtils.GetFileName(map.Value);
                        // Only jpg, png and jpeg names are copied; other names leave useThisImg
                        // false so a later img element can still be used.
                        if (IntPtrUtils.CanBeAttachment(name))
                        {
                            string attachPath = _importDir + "\\Attachments";
                            if (!Directory.Exists(attachPath))
                            {
                                Directory.CreateDirectory(attachPath);
                            }
                            string attachImgPath = attachPath + "\\Image";
                            if (!Directory.Exists(attachImgPath))
                            {
                                Directory.CreateDirectory(attachImgPath);
                            }

                            // The image is read from the extracted attachments folder and copied
                            // under the same file name.
                            var sFileName = _extractDir + "\\attachments\\" + name;

                            var tFileName = attachImgPath + "\\" + name;
                            FileUtils.Copy(sFileName, tFileName);

                            var figureName = @"Attachments\Image\" + FileUtils.GetFileName(map.Value);
                            // The path given to the native map is relative to _importDir, which
                            // the callback receives on success.
                            CxImageExport.ModifySubjectFigureAttachment(PCtxMindMap, curId, figureName, 1, out pErrormessage, out iErrorlen);
                            useThisImg = true;
                        }
                    }
                }
                else if (element.Name.LocalName == "children")
                {
                    // Topics are read from the first child node of children, and each of its
                    // elements is added under this topic's id.
                    foreach (XElement attached in ((XElement)element.FirstNode).Elements())
                    {
                        GetSubjectInXmlElement(attached, curId);
                    }
                }
            }
        }

        //添加子节点
        private int AddChildSubject(int parentId)
        {
            // Adds a child under parentId with operation code 1, then reads the map's JSON back
            // through the out buffer named pErrormessage and takes its selected subject id as the
            // new child's id. A result below 1 from GetAllSubjectsJsonInfo gives 0.
            int errorLen;
            IntPtr pErrormessage;
            CxImageExport.OperationSubject(PCtxMindMap, parentId, 1, out pErrormessage, out errorLen);//添加子节点

            //从内存中得到插入节点信息
            var getMMString = CxImageExport.GetAllSubjectsJsonInfo(PCtxMindMap, out pErrormessage, out errorLen);
            if (getMMString < 1)
            {
                return 0;
            }
            var newOpRst=JsonConvertUtils.JsonToObject<NewMindMapResp>(IntPtrUtils.IntPtrToString(pErrormessage, errorLen));//插入成功后得到主题节点
            return newOpRst.CurSelectedSubId;
        }

        /// <summary>
        /// 导入脑图回调
        /// </summary>
        /// <param name="bResult"></param>
        /// <param name="errormessage"></param>
        /// <param name="intPtrMindMap"></param>
        /// <param name="dataDir"></param>
        private void OnCallback(bool bResult, string errormessage = "", IntPtr intPtrMindMap = default(IntPtr), string dataDir = "")
        {
            // Without a stored callback the outcome is dropped; failure calls pass IntPtr.Zero and
            // an empty folder.
            if (_importCallback != null)
            {
                _importCallback(bResult, errormessage, intPtrMindMap, dataDir);
            }
        }
    }
}
