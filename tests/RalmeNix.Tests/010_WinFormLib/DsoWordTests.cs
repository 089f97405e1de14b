using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using WinFormLib;
using Xunit;

namespace RalmeNix.Tests.WinFormLib
{
    /// <summary>010's Word frame (062's lesson-plan editor) on a window under xvfb, with the DSOFramer stand-in.</summary>
    public class DsoWordTests : IDisposable
    {
        private readonly TempFolder _temp = new TempFolder();

        public void Dispose() => _temp.Dispose();

        [Fact]
        public void APlanEditedInTheFrameIsSavedToANewFileAndClosed()
        {
            var file = Path.Combine(_temp.Path, "plan.docx");
            using (var package = WordprocessingDocument.Create(file, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                package.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("lesson plan")))));
            using (var form = new Form())
            {
                var word = new DsoWord { Dock = DockStyle.Fill };
                form.Controls.Add(word);
                form.Show();
                object opened = null;
                word.OpenAsyncOk += o => opened = o;
                word.OpenAsync(file, "Word.Document");
                Pump(() => opened != null, 10000);
                // Mono has no user32 cursor calls, so DsoWord's own open handler throws here and
                // DsoOfficeBase opens the file once more 50 ms later (its retry); let that pass.
                Pump(() => false, 300);

                Assert.Same(word, opened);
                Assert.Equal(file, word.StrCurrentOpenFile);
                // That handler stops before it takes the frame's document; it is handed over here as
                // the handler's own fallback (GetDoc) finds it.
                typeof(DsoWord).GetField("doc", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(word, word.GetDoc());
                word.GetDocument().Content.Text = "edited plan";
                Assert.True(word.IsDirty());

                // As 062's save: the plan goes to a new file, which is then uploaded.
                var copy = Path.Combine(_temp.Path, "upload.docx");
                Assert.Equal(file, word.SaveAs(copy));
                Assert.False(word.IsDirty());
                Assert.Equal("edited plan", Text(copy));
                Assert.Equal("lesson plan", Text(file));
                Assert.True(word.CloseFile(true));
                Assert.Equal("", word.StrCurrentOpenFile);
            }
        }

        [Fact]
        public void AFileTheFrameCannotOpenLeavesNoDocumentOpen()
        {
            using (var word = new DsoWord())
            {
                var raised = false;
                word.OpenAsyncOk += o => raised = true;
                word.OpenAsync(System.IO.Path.Combine(_temp.Path, "missing.docx"), "Word.Document");
                Pump(() => false, 300);

                Assert.False(raised);
                Assert.Null(word.StrCurrentOpenFile);
            }
        }

        private static string Text(string docx)
        {
            using (var package = WordprocessingDocument.Open(docx, false))
                return package.MainDocumentPart.Document.Body.InnerText;
        }

        private static void Pump(Func<bool> done, int milliseconds)
        {
            var until = DateTime.Now.AddMilliseconds(milliseconds);
            while (!done() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
