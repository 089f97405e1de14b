using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NetOffice.OfficeApi;
using NetOffice.Tools;

namespace WordPaperImport
{
    /// <summary>
    /// Plays Word for the add-in 003 (TWPaperImport.Addin) on the NetOffice stand-in: connects the
    /// add-in as Word connects a COM add-in, loads the ribbon it names and calls the ribbon's onLoad,
    /// opens a question paper (the .docx given, else the add-in's QuestionTemplate.docx) and presses
    /// the ribbon's export button, whose onAction Word finds by name in the ribbon XML. The add-in saves
    /// the paper to Temp, writes aiclass_set.ini and sends it to the client; with no client open it
    /// says so.
    /// </summary>
    internal static class Program
    {
        private class Ribbon : IRibbonUI
        {
            public void Invalidate()
            {
            }

            public void InvalidateControl(string controlId)
            {
                Console.WriteLine("ribbon: refresh " + controlId);
            }
        }

        private class RibbonControl : IRibbonControl
        {
            public string Id { get; set; }
            public string Tag { get { return ""; } }
            public object Context { get; set; }
        }

        [STAThread]
        private static int Main(string[] args)
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            var paper = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(folder, "Resources", "QuestionTemplate.docx");

            var word = new NetOffice.WordApi.Application();
            var addin = new TWPaperImport.Addin();
            Array custom = new object[0];
            ((IDTExtensibility2)addin).OnConnection(word, ext_ConnectMode.ext_cm_Startup, addin, ref custom);
            ((IDTExtensibility2)addin).OnStartupComplete(ref custom);

            var ribbon = XDocument.Parse(((IRibbonExtensibility)addin).GetCustomUI("Microsoft.Word.Document"));
            Call(addin, (string)ribbon.Root.Attribute("onLoad"), new Ribbon());

            var doc = word.Documents.Open(paper);
            Console.WriteLine("opened {0}: {1} paragraphs", doc.FullName, doc.Paragraphs.Count);

            var export = ribbon.Descendants().First(e => (string)e.Attribute("id") == "outportSet");
            Call(addin, (string)export.Attribute("onAction"), new RibbonControl { Id = "outportSet", Context = word });

            Console.WriteLine("saved as {0}", word.ActiveDocument.FullName);
            Console.WriteLine("aiclass_set.ini first byte: {0}", File.ReadAllBytes(Path.Combine(folder, "aiclass_set.ini"))[0]);
            return 0;
        }

        /// <summary>A ribbon callback, called by its name as Word calls it.</summary>
        private static void Call(object addin, string callback, object argument)
        {
            Console.WriteLine("ribbon: " + callback);
            addin.GetType().GetMethod(callback).Invoke(addin, new[] { argument });
        }
    }
}
