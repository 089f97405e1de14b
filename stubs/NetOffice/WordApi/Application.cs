// Stand-in for NetOffice.WordApi's Application and Documents: the Word program as the parts drive it,
// holding its open documents in memory, the active one with its window's selection, and a clipboard
// of its own (text only).
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using NetOffice.OfficeApi;

namespace NetOffice.WordApi
{
    public delegate void Application_WindowSelectionChangeEventHandler(Selection sel);

    public class Application : COMObject
    {
        public Application()
        {
            Documents = new Documents(this);
            LanguageSettings = new LanguageSettings();
        }

        public Documents Documents { get; private set; }
        public LanguageSettings LanguageSettings { get; private set; }
        public bool Visible { get; set; }
        public bool ScreenUpdating { get; set; }
        public int DisplayAlerts { get; set; }
        public string Name { get { return "Microsoft Word"; } }

        internal string Clipboard { get; set; }

        public Document ActiveDocument
        {
            get
            {
                if (Documents.Active == null)
                    throw new COMException("This command is not available because no document is open.");
                return Documents.Active;
            }
        }

        public Selection Selection
        {
            get { return ActiveDocument.Selection; }
        }

        public event Application_WindowSelectionChangeEventHandler WindowSelectionChangeEvent;

        internal void RaiseWindowSelectionChange(Selection selection)
        {
            var handler = WindowSelectionChangeEvent;
            if (handler != null && Documents.Active != null && Documents.Active.Selection == selection)
                handler(selection);
        }

        public void Quit(object saveChanges = null, object originalFormat = null, object routeDocument = null)
        {
            foreach (var doc in Documents.ToList())
                doc.Close(saveChanges);
        }
    }

    public class Documents : WordCollection<Document>
    {
        private readonly Application _application;
        private int _untitled;

        internal Documents(Application application)
        {
            _application = application;
        }

        internal Document Active { get; private set; }

        /// <summary>A document by 1-based index or by name.</summary>
        public new Document this[object index]
        {
            get
            {
                var name = index as string;
                if (name == null)
                    return base[index];
                var doc = Items.FirstOrDefault(d => d.Name == name || d.FullName == name);
                if (doc == null)
                    throw new COMException("The requested member of the collection does not exist: " + name);
                return doc;
            }
        }

        /// <summary>Opens a .docx (or .dotx) file into a new document.</summary>
        public Document Open(object fileName, object confirmConversions = null, object readOnly = null, object addToRecentFiles = null,
            object passwordDocument = null, object passwordTemplate = null, object revert = null, object writePasswordDocument = null,
            object writePasswordTemplate = null, object format = null, object encoding = null, object visible = null,
            object openAndRepair = null, object documentDirection = null, object noEncodingDialog = null, object xmlTransform = null)
        {
            var file = (string)fileName;
            var doc = new Document(_application, file);
            DocxFile.Read(doc, file);
            doc.Saved = true;
            return Added(doc);
        }

        /// <summary>A new document; given a template or document file, it starts with that file's
        /// text and styles.</summary>
        public Document Add(object template = null, object newTemplate = null, object documentType = null, object visible = null)
        {
            var doc = new Document(_application, "Document" + ++_untitled);
            var file = template as string;
            if (!string.IsNullOrEmpty(file))
                DocxFile.Read(doc, file);
            return Added(doc);
        }

        private Document Added(Document doc)
        {
            Items.Add(doc);
            Active = doc;
            return doc;
        }

        internal void Activate(Document doc)
        {
            Active = doc;
        }

        internal void Remove(Document doc)
        {
            Items.Remove(doc);
            if (Active == doc)
                Active = Items.LastOrDefault();
        }

        public void Close(object saveChanges = null, object originalFormat = null, object routeDocument = null)
        {
            foreach (var doc in Items.ToList())
                doc.Close(saveChanges);
        }
    }
}
