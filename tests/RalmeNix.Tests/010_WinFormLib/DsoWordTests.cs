using System;
using System.Threading;
using System.Windows.Forms;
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
        public void DsoWordOpensTheDocumentInItsFrameAndClosesIt()
        {
            var file = _temp.Write("plan.docx", "lesson plan");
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
