/*
 * Decides whether a local file may be uploaded and returns an UpLoadStatus. CheckFileUpLoadStatus
 * rejects empty paths, missing files and hidden or system files, then CheckFile runs
 * CheckFileTypeAndLength and closes any Excel instance it started. That check tests the extension,
 * rejects zero-size files, requires xls and xlsx files to have a visible sheet with content, and
 * compares the size with the configured limit. An oversized image may be compressed instead of
 * rejected. The service also maps extensions to platform content type codes.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.IO;
using AddinService.Enum.ResourceUpload;
using AddinService.Interface.ResourceCenter;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.Utils;
using NetOffice.ExcelApi;
using NetOffice.ExcelApi.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourceCenter.Service
{
    public class UpLoadFileCheckService : IUpLoadFileCheckService
    {
        /// <summary>
        /// Compressed copies go into a time-named subfolder of this directory.
        /// </summary>
        private readonly string CompressFileDir = SystemConstValue.TEMP_DATA_PATH + @"\CompressImage";
        /// <summary>
        /// Lowercase extensions without a dot, used by CheckFileTypeAndLength and
        /// CheckFileRealType. GetSystemSupportFileTypes returns this same list instance, so changes
        /// made by callers affect later checks.
        /// </summary>
        private readonly List<string> _suppotFileTypes = new List<string>
            {
                "txt","doc", "docx",
                "ppt", "pptx",
                "xls", "xlsx",
                "swf", 
                "mp3",
                "mp4",
                "flv","mov",
                "zip",
                "aac",
                "jpg","png","pdf","gif","zhtml","avi","wav"
            };
        //支持的专业文件类型
        public readonly List<string> SuppotWorksFileTypes = new List<string>
            {
                "txt","doc", "docx","ppt", "pptx","xls", "xlsx","mp3","mp4","flv","mov",
                "aac","jpg","png","pdf","gif","avi","wav"
            };
        /// <summary>
        /// Excel application created on first use by ReadExcel and released by CloseExcel after
        /// each check.
        /// </summary>
        private Application app;

        /// <summary>
        /// Returns true as soon as one visible worksheet is non-empty. It returns false when none
        /// is, or when opening fails with an exception that does not wrap a
        /// TargetInvocationException.
        /// </summary>
        private bool ReadExcel(string excelFile)
        {
            if (app == null)
            {
                app = new Application();
            }

            Workbook wb = null;
            object missing = Type.Missing;

            try
            {
                wb = app.Workbooks.Open(excelFile, 0, true);
                for (int i = 1; i <= wb.Worksheets.Count; i++)
                {
                    Worksheet worksheet = wb.Worksheets[i] as Worksheet;
                    if (null != worksheet && worksheet.Visible == XlSheetVisibility.xlSheetVisible && !CheckSheetIsEmpty(worksheet))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // When the inner exception is a TargetInvocationException with its own cause, that
                // cause is rethrown so the caller can test a COMException error code. Other
                // failures are only logged.
                var ex1 = ex.InnerException as System.Reflection.TargetInvocationException;
                if (ex1 != null && ex1.InnerException != null)
                {
                    throw ex1.InnerException;
                }
                Log.Write(Log.LogType.Error, "验证EXCEL文件是否空时异常,异常信息:" + ex.Message, "验证EXCEL文件是否空时异常", "ReadExcel");
            }
            finally
            {
                if (wb != null)
                {
                    // The workbook is closed without saving even after an early return from inside
                    // the loop, because finally still runs.
                    wb.Close(false, missing, missing);
                }
            }
  
            
            return false;
        }

        /// <summary>
        /// Treats a sheet as non-empty when it has any shape, or when a wildcard search over cell
        /// formulas starting after A1 finds a cell. A null sheet counts as empty.
        /// </summary>
        private bool CheckSheetIsEmpty(Worksheet sheet)
        {
            if (sheet == null)
            {
                return true;
            }
         
            // Activation is needed because the search below starts from app.ActiveCell, which
            // belongs to the active sheet.
            sheet.Activate();

            if (null != sheet.Shapes && sheet.Shapes.Count > 0)
            {
                return false;
            }
            Range range = (Range)sheet.Cells.get_Range("A1", "A1");
            Console.Write(sheet.Name);
            Console.Write(range.Value);
            range.Activate();
            //查找所有单元格中是否存在有数据的单元格           
            if (null != sheet.Cells.Find("*", app.ActiveCell, XlFindLookIn.xlFormulas, XlLookAt.xlPart, XlSearchOrder.xlByRows, XlSearchDirection.xlNext, false, false, false))
            {
                return false;
            } 
            
            return true;
        }

        /// <summary>
        /// Closes all workbooks, quits and disposes the application, then clears the field so the
        /// next ReadExcel starts a fresh instance.
        /// </summary>
        private void CloseExcel()
        {
            if (app != null)
            {

                if (null != app.Workbooks)
                {
                    app.Workbooks.Close();
                }

                app.Quit();
                app.Dispose();
                app = null;
            }
        }

        /// <summary>
        /// Tests run in this order: supported extension, non-zero size, Excel content, size under
        /// the limit, then image compression. newPath is set only when a compressed copy passes.
        /// </summary>
        private UpLoadStatus CheckFileTypeAndLength(string filepath, out string newPath, bool isWorks = false)
        {
            newPath = String.Empty;
            var ext = FileUtils.GetFileExtNonePoint(filepath).ToLower();
            if (!_suppotFileTypes.Contains(ext))
            {
                return UpLoadStatus.TypeError;
            }
            // A size of zero or less in kilobytes reports IsNullExcelFile for every type, not only
            // spreadsheets.
            if (FileUtils.GetFileSizeByKb(filepath) <= 0)
            {
                return UpLoadStatus.IsNullExcelFile;
            }

            var fileExt = FileUtils.GetFileExtNonePoint(filepath);
            if(fileExt == "xls" || fileExt == "xlsx")
            {
                // isEmpty takes ReadExcel's result, which is true when a visible sheet has
                // content. A false result, including one after an exception, leads to
                // IsNullExcelFile.
                bool isEmpty = false;
                try
                {
                    isEmpty = ReadExcel(filepath);
                }
                catch(COMException ex)
                {
                    // This one COM error code, rethrown from ReadExcel, reports NotEnabled. Other
                    // COM errors are logged and treated as an empty file.
                    if(-2146827284 == ex.ErrorCode)
                    {
                        return UpLoadStatus.NotEnabled;
                    }
                    else
                    {
                        Log.Write(Log.LogType.Error, "验证EXCEL文件是否空时异常,异常信息:" + ex.Message, "验证EXCEL文件是否空时异常", "ReadExcel");
                    }
                }
                catch(Exception ex1)
                {
                    Log.Write(Log.LogType.Error, "验证EXCEL文件是否空时异常,异常信息:" + ex1.Message, "验证EXCEL文件是否空时异常", "ReadExcel");
                }
                
                if (!isEmpty)
                {
                    return UpLoadStatus.IsNullExcelFile;
                }
            }
             
            // The limit in megabytes comes from the upload size configuration for the lowercase
            // extension and the isWorks flag, and a file must be strictly below it. For example,
            // with a limit of 10, a 9.5 MB file returns FileOk, while a 10 MB file goes on to
            // compression.
            var limitSize = BusinessFactory.GetInstance().GetUploadFileSizeConfigService().GetLimitedSize(FileUtils.GetFileExtNonePoint(filepath).ToLower(), isWorks);
            if (FileUtils.GetFileSizeByMb(filepath) < limitSize)
            {
                return UpLoadStatus.FileOk;
            }

            //如果文件扩展名不再压缩之列则报错
            ImageCompressUtils.ImageType fileType = ImageCompressUtils.GetImageType(ext);
            // Only image types other than PNG are compressed, so PNG and non-image files over the
            // limit return SizeError.
            if (fileType == ImageCompressUtils.ImageType.FileType_Else ||
                fileType == ImageCompressUtils.ImageType.FileType_PNG)
            {
                return UpLoadStatus.SizeError;
            }

            var compressdir = CompressFileDir + DateTime.Now.ToString("\\yyyyMMddmmss");
            string compressfilepath = null;
            if (ImageCompressUtils.CompressImage(filepath, fileType, limitSize, compressdir, ref compressfilepath))
            {
                // The compressed output must also be strictly below the limit. The caller receives
                // the new file through newPath, and the original path is left as it was.
                if (FileUtils.GetFileSizeByMb(compressfilepath) < limitSize)
                {
                    newPath = compressfilepath;
                    return UpLoadStatus.FileOk;
                }
                return UpLoadStatus.SizeError;
            }
            return UpLoadStatus.SizeError;
        }

        private UpLoadStatus CheckFile(string filepath, out string newPath, bool isWorks)
        {
            newPath = String.Empty;
            var status = CheckFileTypeAndLength(filepath, out newPath, isWorks);
            // Excel is shut down after each check whatever status came back, so the next check
            // starts a new instance.
            CloseExcel();
            if (status == UpLoadStatus.FileOk)
            {
                // A file that passed every size and type test still returns FileCanNotRead if the
                // original path cannot be read. The readability test uses the original path, not
                // newPath.
                return FileUtils.IsCanRead(filepath) ? UpLoadStatus.FileOk : UpLoadStatus.FileCanNotRead;
            }
            return status;
        }
        #region IUpLoadFileCheckService 接口方法实现

        public List<string> GetSystemSupportFileTypes()
        {
            return _suppotFileTypes;
        }

        public List<string> GetWorksSupportFileTypes()
        {
            return SuppotWorksFileTypes;
        }
        /// <summary>
        /// Null or empty paths, paths that do not exist, and files with the hidden or system
        /// attribute all map to FileNameError before any type test runs.
        /// </summary>
        public UpLoadStatus CheckFileUpLoadStatus(string filePath, out string newPath, bool isWorks = false)
        {
            newPath = String.Empty;
            if (string.IsNullOrEmpty(filePath))
            {
                return UpLoadStatus.FileNameError;
            }
            var dir = new FileInfo(filePath);
            if (!dir.Exists)
            {
                return UpLoadStatus.FileNameError;
            }
            if ((FileAttributes.Hidden & dir.Attributes) == FileAttributes.Hidden
                || (FileAttributes.System & dir.Attributes) == FileAttributes.System)
            {
                return UpLoadStatus.FileNameError;
            }
            return CheckFile(filePath, out newPath, isWorks);
        }
        /// <summary>
        /// 按照给定的扩展名检查返回对应的Contenttype
        /// </summary>
        /// <param name="fileformat"></param>
        /// <param name="contentType"></param>
        /// <param name="mediaformat"></param>
        /// <param name="subContentType"></param>
        /// <param name="subMediaFormat"></param>
        public void CheckContentType(string fileformat, out string contentType, out string mediaformat,
                    out string subContentType, out string subMediaFormat)
        {
            // Maps an extension in any letter case to four platform codes. Unknown or empty
            // extensions get content type 4 with the other three empty. For example, "PPTX" is
            // lowercased to "pptx" and yields 2, 20001, 8 and APPLICATION.
            if (!string.IsNullOrEmpty(fileformat))
            {
                switch (fileformat.ToLower())
                {
                    case "txt":
                    case "doc":
                    case "docx":
                        contentType = "4";
                        subContentType = "40001";
                        subMediaFormat = "2";
                        mediaformat = "TEXT";
                        break;
                    case "jpg":
                    case "png":
                    case "gif":
                        contentType = "4";
                        subContentType = "40003";
                        subMediaFormat = "3";
                        mediaformat = "IMG";
                        break;
                    case "ppt":
                    case "pptx":
                        contentType = "2";
                        subContentType = "20001";
                        subMediaFormat = "8";
                        mediaformat = "APPLICATION";
                        break;
                    case "swf":
                    case "zhtml":
                        contentType = "4";
                        subContentType = "40008";
                        subMediaFormat = "4";
                        mediaformat = "ANIMATION";
                        break;
                    case "mp3":
                        contentType = "4";
                        subContentType = "40011";
                        subMediaFormat = "5";
                        mediaformat = "AUDIO";
                        break;
                    case "mp4":
                    case "mov":
                    case "flv":
                    case "avi":
                    case "wav":
                        contentType = "4";
                        subContentType = "40012";
                        subMediaFormat = "6";
                        mediaformat = "VIDEO";
                        break;
                    // Spreadsheets, archives and PDF share the same codes as presentations.
                    case "xls":
                    case "xlsx":
                    case "zip":
                    case "pdf":
                        contentType = "2";
                        subContentType = "20001";
                        subMediaFormat = "8";
                        mediaformat = "APPLICATION";
                        break;
                    default:
                        contentType = "4";
                        subContentType = string.Empty;
                        subMediaFormat = string.Empty;
                        mediaformat = string.Empty;
                        break;
                }
            }
            else
            {
                contentType = "4";
                subContentType = string.Empty;
                subMediaFormat = string.Empty;
                mediaformat = string.Empty;
            }
        }

        /// <summary>
        /// Case-insensitive membership test against the supported list. A null or empty extension
        /// counts as supported.
        /// </summary>
        public bool CheckFileRealType(string ext)
        {
            if (string.IsNullOrEmpty(ext)) return true;
            foreach (var s in _suppotFileTypes)
            {
                if (s.ToLower() == ext.ToLower()) return true;
            }
            return false;
        }
        #endregion
    }
}
