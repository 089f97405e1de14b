/*
 * Imports a mind map packed as an archive into a native mind-map context. ImportFile checks the
 * file, clears a temp folder named after it and hands extraction to a background worker. When the
 * worker completes, the handler parses Document.xml, creates and sizes a native map, and walks the
 * topic tree, adding a native child topic per XML sub-topic with its text, remark and first image.
 * Images are copied into a freshly recreated ImportMindMap folder, and every outcome goes to the
 * one callback stored by ImportFile.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.GlobalLanguage;
using RalmeNix.MindMap.Model;
using RalmeNix.MindMap.Model.XMind;
using RalmeNix.MindMap.Utils;
using MelroRex.LaunchUtils;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

namespace RalmeNix.MindMap.Service
{
    internal class MindManagerService
    {
        /// <summary>
        /// Defaults only; AnalysisDocment replaces all three with measured font values before the
        /// map is created.
        /// </summary>
        private float _inFontFullWidth = 16; //全角宽度
        private float _inFontHalfWidth = 8; //半角宽度
        private float _inFontFullHeight = 18.25f;//行高
        /// <summary>
        /// Native map context from CxImageExport.CreateContext; every native call in the tree walk
        /// uses it, and it is handed to the callback on success.
        /// </summary>
        private System.IntPtr PCtxMindMap = System.IntPtr.Zero;//信息地址
        private const float MapBaseX = 10;
        private const float MapBaseY = 10;

        private Action<bool, string, IntPtr, string> _importCallback;
        private BackgroundWorker _analysisBackWork;
        private string _extractDir;

        private const string DocumentPath = @"\Document.xml";
        private const string AttachmentsPath = @"\bin";
        private string _importDir;
        /// <summary>
        /// Stores the callback first so that even the missing-file failure is reported through it.
        /// Extraction then runs on a BackgroundWorker and parsing continues in its completion
        /// handler.
        /// </summary>
        internal void ImportFile(string filePath, Action<bool, string, IntPtr, string> importCallback)
        {
            _importCallback = importCallback;
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                OnCallback(false, LanguageFactory.GetStringByKey("MindMap_ImportFileNotExist"));
                return;
            }

            // For a file named plan.zip this is TEMP_DATA_PATH\plan; an existing folder of that
            // name is deleted first so stale files from an earlier import are not parsed.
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
            // Extraction counts as successful only when the worker produced neither a result nor
            // an error; a non-null result is also treated as an unzip failure. Cancellation
            // reports failure with an empty message.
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
            // The ImportMindMap folder is recreated empty for each import, so images from a
            // previous import are removed before new ones are copied.
            _importDir = SystemConstValue.DATA_PATH + "ImportMindMap";
            if (Directory.Exists(_importDir))
            {
                FileUtils.DeleteDir(_importDir);
            }
            Directory.CreateDirectory(_importDir);
            bool analysed;
            try
            {
                analysed = AnalysisDocment();
            }
            catch (System.Xml.XmlException)
            {
                analysed = false;
            }
            if (analysed)
            {
                OnCallback(true, "", PCtxMindMap, _importDir);
            }
            else
            {
                OnCallback(false, LanguageFactory.GetStringByKey("MindMap_ImportFileFormatError"));
            }
        }

        /// <summary>
        /// Returns false when Document.xml or the root topic is missing.
        /// </summary>
        private bool AnalysisDocment()
        {
            // Only Document.xml in the extracted folder is read; if it is missing, false is
            // returned before any native context is created.
            string contentPath = _extractDir + DocumentPath;
            if (File.Exists(contentPath))
            {
                // Takes the first child element named OneTopic.
                XElement xmap = XElement.Load(contentPath).Elements().FirstOrDefault(n => n.Name.LocalName == "OneTopic");

                // The first child node of OneTopic is taken as the root topic; a missing OneTopic
                // element or one with no child nodes both give null here.
                XElement xTopRoot = (XElement)xmap?.FirstNode;
                if (xTopRoot == null)
                {
                    return false;
                }

                // Half width is measured and full width is taken as twice that, e.g. a measured
                // 8.5 gives 17; line height is measured separately.
                PCtxMindMap = CxImageExport.CreateContext();
                _inFontHalfWidth = IntPtrUtils.GetHalfWidth();
                _inFontFullWidth = _inFontHalfWidth * 2;
                _inFontFullHeight = IntPtrUtils.GetHeight();
                int iErrorlen;
                IntPtr pErrormessage;
                // The new map gets a default topic text from the language keys, passed together
                // with its byte length in Encoding.Default.
                CxImageExport.NewMindMap(PCtxMindMap, MapBaseX, MapBaseY, _inFontHalfWidth, _inFontFullWidth,
                    _inFontFullHeight, Language.LanguageFactory.LanguageKeys.MindMap_DoubleChickChangeContent,
                    Encoding.Default.GetByteCount(Language.LanguageFactory.LanguageKeys.MindMap_DoubleChickChangeContent),
                    out pErrormessage, out iErrorlen);
                GetSubjectInXmlElement(xTopRoot, 0);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// The root call (parentId 0) writes into the fixed id 9001 with AddToHead 1; every other
        /// call first adds a child under parentId and uses the id returned, with AddToHead 0. Child
        /// elements are handled by local name and unknown names are ignored.
        /// </summary>
        private void GetSubjectInXmlElement(XElement item, int parentId)
        {
            if(item == null)
                return;
            int curId = 9001;
            if (parentId != 0)
            {
                curId = AddChildSubject(parentId);
            }
            int AddToHead = curId == 9001 ? 1 : 0;
           
            IEnumerable<XNode> subs = item.Nodes();
            // Limits each topic to one image: once an attachment is copied and set, later entries
            // and later AttachmentGroup elements are skipped.
            bool useThisImg = false;
            foreach (XElement element in subs)
            {
                IntPtr pErrormessage;
                int iErrorlen;
                if (element.Name.LocalName == "Text")
                {
                    var plainText = element.Attribute("PlainText");//文本信息
                    if (plainText != null)
                    {
                        var title = plainText.Value.Trim();
                        // Both the Encoding.Default byte count and the character count are passed;
                        // for "Plan" both are 4, while non-ASCII characters can take more bytes
                        // than characters.
                        CxImageExport.ModifySubjectContent(PCtxMindMap, curId, title, Encoding.Default.GetByteCount(title), AddToHead, out pErrormessage, out iErrorlen, title.Length);
                    }
                }
                else if (element.Name.LocalName == "NotesGroup")
                {
                    // Only the first NotesXhtmlData child is used, and only its PreviewPlainText
                    // attribute becomes the remark.
                    var notesXhtmlData = (XElement)element.Nodes().FirstOrDefault(n => ((XElement)n).Name.LocalName == "NotesXhtmlData");//备注
                    if (notesXhtmlData != null)
                    {
                        var remarks = notesXhtmlData.Attribute("PreviewPlainText");//备注信息
                        if (remarks != null)
                        {
                            var remark = remarks.Value.Trim();
                            CxImageExport.ModifySubjectRemark(PCtxMindMap, curId, remark, Encoding.Default.GetByteCount(remark),1,out pErrormessage,out iErrorlen);
                        }
                    }
                }
                else if (element.Name.LocalName == "AttachmentGroup" && !useThisImg)
                {
                    foreach (XElement xAttchments in element.Elements())
                    {
                        if(useThisImg)
                            break;
                        var fileName = xAttchments.Attribute("FileName");
                        if (fileName != null)
                        {
                            var figureName = fileName.Value.Trim();
                            // Only jpg, png and jpeg names qualify; any other attachment is passed
                            // over and the loop tries the next entry.
                            if (IntPtrUtils.CanBeAttachment(figureName))
                            {
                                XElement path = (XElement)xAttchments.FirstNode;
                                if (path != null)
                                {
                                    // The extracted file is located by the file name in the first
                                    // child element's value, while the copy is named after the
                                    // FileName attribute.
                                    var name = FileUtils.GetFileName(path.Value);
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

                                    var imgName = Path.GetFileName(figureName);
                                    if (string.IsNullOrEmpty(imgName))
                                    {
                                        continue;
                                    }
                                    FileUtils.Copy(_extractDir + AttachmentsPath + "\\" + name, attachImgPath + "\\" + imgName);
                                    // The path given to the native map is relative to _importDir,
                                    // which the callback receives as its data folder.
                                    CxImageExport.ModifySubjectFigureAttachment(PCtxMindMap, curId, @"Attachments\Image\" + imgName, 1, out pErrormessage, out iErrorlen);
                                    useThisImg = true;
                                }

                            }
                        }
                    }
                }
                else if (element.Name.LocalName == "SubTopics")
                {
                    foreach (XElement subTopic in element.Elements())
                    {
                        // Each sub-topic is added under this topic's id, so depth in the XML
                        // becomes depth in the map.
                        GetSubjectInXmlElement(subTopic, curId);
                    }
                }
            }
        }
        //添加子节点
        private int AddChildSubject(int parentId)
        {
            // Adds a child under parentId with operation code 1, then reads the map's JSON back
            // and takes its selected subject id as the new child's id. That JSON arrives through
            // the out buffer named pErrormessage. A result below 1 from GetAllSubjectsJsonInfo
            // gives 0.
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
