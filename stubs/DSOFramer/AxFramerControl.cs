// Stand-in for AxDSOFramer.AxFramerControl, the WinForms wrapper of the DSOFramer ActiveX control
// that hosts Word, Excel or PowerPoint in a window. The frame shows nothing. A Word document (.doc,
// .docx, or the Word.Document ProgID) is opened in the Word stand-in (Microsoft.Office.Interop.Word's
// in-memory Word): that document is the frame's active document, edited through it and saved to its
// file. Other files have no Office program behind them here: no active document, and a save as
// copies the file.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;

namespace AxDSOFramer
{
    public class AxFramerControl : Control, ISupportInitialize
    {
        private readonly Dictionary<int, bool> _fileCommands = new Dictionary<int, bool>();
        private string _document;
        private Document _word;

        public bool Menubar { get; set; } = true;

        public bool Titlebar { get; set; } = true;

        public bool Toolbars { get; set; } = true;

        public AxHost.State OcxState { get; set; }

        /// <summary>The Word document of the open file; null for other files.</summary>
        public object ActiveDocument
        {
            get { return _word; }
        }

        /// <summary>Whether the open Word document has changes not yet saved.</summary>
        public bool IsDirty
        {
            get { return _word != null && !_word.Saved; }
        }

        /// <summary>Enables or disables one of the frame's file commands (a DSOFramer dsoFileCommandType value).</summary>
        public void set_EnableFileCommand(Enum item, bool value)
        {
            _fileCommands[Convert.ToInt32(item)] = value;
        }

        /// <summary>Opens a document file; the frame fails, as the control does, when the file is not there.</summary>
        public void Open(object document)
        {
            Open(document, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
        }

        public void Open(object document, object readOnly, object progId, object webUsername, object webPassword)
        {
            var path = document as string;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                throw new FileNotFoundException("The document could not be opened.", path);
            }
            Close();
            var ext = Path.GetExtension(path).ToLowerInvariant();
            if (ext == ".doc" || ext == ".docx" || "Word.Document".Equals(progId as string, StringComparison.OrdinalIgnoreCase))
            {
                object file = path, m = Type.Missing;
                _word = new ApplicationClass().Documents.Open(ref file, ref m, ref readOnly, ref m, ref m, ref m, ref m, ref m,
                    ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m);
            }
            _document = path;
        }

        /// <summary>Closes the document without saving it.</summary>
        public void Close()
        {
            if (_word != null)
            {
                object no = false, m = Type.Missing;
                _word.Close(ref no, ref m, ref m);
                _word = null;
            }
            _document = null;
        }

        public void Save()
        {
            if (_document == null)
            {
                throw new InvalidOperationException("No document is open.");
            }
            if (_word != null)
            {
                _word.Save();
            }
        }

        /// <summary>Writes the document to fileName, which becomes the file the frame holds.</summary>
        public void SaveAs(object fileName, object fileFormat)
        {
            if (_document == null)
            {
                throw new InvalidOperationException("No document is open.");
            }
            if (_word != null)
            {
                object m = Type.Missing;
                _word.SaveAs(ref fileName, ref fileFormat, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m,
                    ref m, ref m, ref m, ref m);
            }
            else
            {
                File.Copy(_document, (string)fileName, true);
            }
            _document = (string)fileName;
        }

        public void Activate()
        {
            Focus();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
