// Stand-in for AxDSOFramer.AxFramerControl, the WinForms wrapper of the DSOFramer ActiveX control
// that hosts Word, Excel or PowerPoint in a window. No Office program sits behind it: the frame
// shows nothing, has no active document object and keeps the path of the document it holds.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace AxDSOFramer
{
    public class AxFramerControl : Control, ISupportInitialize
    {
        private readonly Dictionary<int, bool> _fileCommands = new Dictionary<int, bool>();
        private string _document;

        public bool Menubar { get; set; } = true;

        public bool Titlebar { get; set; } = true;

        public bool Toolbars { get; set; } = true;

        public AxHost.State OcxState { get; set; }

        /// <summary>The Office document object of the open file; the frame has no Office program, so none.</summary>
        public object ActiveDocument
        {
            get { return null; }
        }

        /// <summary>Nothing edits the document inside this frame.</summary>
        public bool IsDirty
        {
            get { return false; }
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
            _document = path;
        }

        public void Close()
        {
            _document = null;
        }

        public void Save()
        {
            if (_document == null)
            {
                throw new InvalidOperationException("No document is open.");
            }
        }

        public void SaveAs(object fileName, object fileFormat)
        {
            if (_document == null)
            {
                throw new InvalidOperationException("No document is open.");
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
