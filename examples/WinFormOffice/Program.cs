using System;
using System.Windows.Forms;
using WinFormOffice;

namespace WinFormOfficeExample
{
    /// <summary>
    /// Opens 054's EmbedOffice on a window, as its WPF wrappers (WordControl, ExcelControl,
    /// PowerPntControl) host it, and sends it one Word command. Prints whether the control's window
    /// was created, whether its helper process started, and the command's reply; then closes.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main()
        {
            var form = new Form { Text = "WinFormOffice", Width = 640, Height = 480 };
            var office = new EmbedOffice { Dock = DockStyle.Fill };
            form.Controls.Add(office);
            var ok = false;
            form.Shown += (sender, args) =>
            {
                string reply;
                office.SendPipeMsg("wd", 1126, out reply);
                Console.WriteLine("control window: " + (office.IsHandleCreated ? "created" : "none"));
                Console.WriteLine("helper process: " + (office.process == null ? "not started" : "started"));
                Console.WriteLine("reply to wd:1126: " + reply);
                ok = office.IsHandleCreated;
                form.Close();
            };
            Application.Run(form);
            return ok ? 0 : 1;
        }
    }
}
