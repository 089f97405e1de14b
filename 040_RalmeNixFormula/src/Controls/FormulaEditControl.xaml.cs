using System.Windows.Controls;
using AddinService.Interface.Formula;

namespace RalmeNix.Formula.Controls
{
    /// <summary>
    /// The formula editor that the editor window and the resource view host: the LaTeX editor for a
    /// LaTeX formula, the ScienceWord editor for any other, chosen by the type a formula is made,
    /// loaded or opened with. Every IFormulaEdit call goes to the editor shown.
    /// </summary>
    public partial class FormulaEditControl : UserControl, IFormulaEdit
    {
        private IFormulaEdit _editor;

        public FormulaEditControl()
        {
            InitializeComponent();
        }

        /// <summary>The editor for a type, made (and shown) when the shown one is of another kind.</summary>
        private IFormulaEdit Editor(FormulaType type)
        {
            var laTeX = type == FormulaType.LaText;
            if (_editor == null || (_editor is LaTextControl) != laTeX)
            {
                _editor?.Dispose();
                _editor = laTeX ? (IFormulaEdit)new LaTextControl() : new ScienceWordControl();
                EditorHost.Content = _editor;
            }
            return _editor;
        }

        /// <summary>The editor shown; ScienceWord's when none was chosen yet.</summary>
        private IFormulaEdit Current
        {
            get { return _editor ?? Editor(FormulaType.ScienceWord); }
        }

        public bool New(FormulaType type)
        {
            return Editor(type).New(type);
        }

        public bool LoadData(string data)
        {
            return Editor(FormulaData.GetFormulaType(data)).LoadData(data);
        }

        public bool LoadFile(string fileSrc, FormulaType type)
        {
            return Editor(type).LoadFile(fileSrc, type);
        }

        public string GetFormulaData()
        {
            return Current.GetFormulaData();
        }

        public string GetFormulaDataContentFix()
        {
            return Current.GetFormulaDataContentFix();
        }

        public string GetFormulaDataSrc()
        {
            return Current.GetFormulaDataSrc();
        }

        public string GetFormulaImage()
        {
            return Current.GetFormulaImage();
        }

        public bool IsModify
        {
            get { return _editor != null && _editor.IsModify; }
        }

        public void Dispose()
        {
            _editor?.Dispose();
        }

        public void CaptureImage(bool needCapture)
        {
            Current.CaptureImage(needCapture);
        }

        public void UnCaptureImage()
        {
            Current.UnCaptureImage();
        }
    }
}
