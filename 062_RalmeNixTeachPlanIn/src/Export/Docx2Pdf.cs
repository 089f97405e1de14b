/*
 * Converts a .docx file to PDF by automating Word through NetOffice, then deletes the source
 * document.
 */
using NetOffice;
using NetOffice.WordApi.Enums;
using System;
using System.IO;
using System.Reflection;

namespace RalmeNix.TeachPlanIn.Export
{
    public static class Docx2Pdf
    {
        /// <summary>
        /// 将docx导出为pdf，完成后删除docx文件
        /// </summary>
        /// <param name="docxPath">docx文件路径</param>
        /// <param name="pdfPath">导出文件的路径</param>
        public static void ConvertDocx2Pdf(string docxPath, string pdfPath)
        {
            object saveChanges = false;
            var missing = Missing.Value;

            var exportFormat = WdExportFormat.wdExportFormatPDF;
            NetOffice.WordApi.Application wordApp = null;
            NetOffice.WordApi.Document doc = null;
            try
            {
                wordApp =
                    new NetOffice.WordApi.Application();

                // Word opens the document and exports it as PDF to pdfPath.
                doc = wordApp.Documents.Open(docxPath);
                doc.ExportAsFixedFormat(pdfPath, exportFormat);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                doc?.ExportAsFixedFormat(pdfPath, exportFormat);
                // The document is closed without saving and the Word instance started above is
                // quit.
                doc?.Close(saveChanges, missing, missing);
                doc = null;
                wordApp?.Quit(saveChanges, missing, missing);
                wordApp = null;
                // Forcing a collection and waiting for finalizers lets pending finalizers of the
                // released wrappers run before the file is touched.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                // Deletion sits in finally, so the docx is removed whether or not the export
                // succeeded, even when the exception is rethrown.
                if (File.Exists(docxPath))
                    File.Delete(docxPath);
            }
        }
    }
}
