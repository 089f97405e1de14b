/*
 * Holds one entry of a batch file list as a bindable row, with file metadata, a selection flag,
 * upload progress, a status and a result text. Each setter stores its value and raises
 * PropertyChanged under the property's own name so the bound list refreshes. The constructor
 * starts a row unselected, in the waiting status, with empty name, folder, rate and result
 * strings. A checkbox command forwards clicks to CheckedEvent so the owning list can react. For
 * entries that come from a web search, the row also carries the SearchApiResp and an IsNetSource
 * flag.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.WebSearch;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.ResourceOnline.ViewModel
{
    public class BatchResourceData : ViewModelBase
    {
        /// <summary>
        /// Lower-case name that is backed by _fileType, and it raises "format" exactly as spelled,
        /// so bindings must use that casing.
        /// </summary>
        public string format
        {
            get { return _fileType; }
            set
            {
                _fileType = value;
                RaisePropertyChanged("format");
            }
        }

        /// <summary>
        /// Starts as an empty string, so format is never null until it is assigned.
        /// </summary>
        private string _fileType = "";
        public long FileSize
        {
            get
            {
                return _fileSize;
            }
            set
            {
                _fileSize = value;
                RaisePropertyChanged("FileSize");
            }
        }

        public DateTime FileModifyDateTime
        {
            get
            {
                return _fileModifyDateTime;
            }
            set
            {
                _fileModifyDateTime = value;
                RaisePropertyChanged("FileModifyDateTime");
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        public string DirectoryName
        {
            get
            {
                return _directoryName;
            }
            set
            {
                _directoryName = value;
                RaisePropertyChanged("DirectoryName");
            }
        }

        public FileStatusEnum Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
                RaisePropertyChanged("Status");
            }
        }

        public string FullName
        {
            get
            {
                return _fullName;
            }
            set
            {
                _fullName = value;
                RaisePropertyChanged("FullName");
            }
        }

        public string Md5Hash
        {
            get
            {
                return _md5Hash;
            }
            set
            {
                _md5Hash = value;
                RaisePropertyChanged("Md5Hash");
            }
        }

        public string Rate
        {
            get
            {
                return _rate;
            }
            set
            {
                _rate = value;
                RaisePropertyChanged("Rate");
            }
        }

        /// <summary>
        /// Stored as a double exactly as set; no range is enforced, so callers decide its scale.
        /// </summary>
        public double UpProcess
        {
            get
            {
                return _upProcess;
            }
            set
            {
                _upProcess = value;
                RaisePropertyChanged("UpProcess");
            }
        }

        public string Result
        {
            get
            {
                return _result;
            }
            set
            {
                _result = value;
                RaisePropertyChanged("Result");
            }
        }

        #region member

        /// <summary>
        /// _fullName and _md5Hash are left null by the constructor, unlike the other strings, which
        /// start empty.
        /// </summary>
        private long _fileSize;
        private bool _isSelected;
        private string _name;
        private string _directoryName;
        private FileStatusEnum _status;
        private string _fullName;
        private string _md5Hash;
        private string _rate;
        private double _upProcess;
        private string _result;
        /// <summary>
        /// Set to the time the row is constructed until a real modification time is assigned.
        /// </summary>
        private DateTime _fileModifyDateTime = DateTime.Now;
        #endregion

        public BatchResourceData()
        {
            _isSelected = false;
            _name = string.Empty;
            _directoryName = string.Empty;
            _status = FileStatusEnum.waiting;
            _rate = string.Empty;
            _result = string.Empty;

        }

        /// <summary>
        /// Built on first read as a white-to-white vertical gradient, from (0,0) to (0,1), so an
        /// unstyled row draws a plain white background.
        /// </summary>
        public LinearGradientBrush BackColor
        {
            get { return _backColor ?? (_backColor = new LinearGradientBrush(Colors.White, Colors.White, new Point(0, 0), new Point(0, 1))); }
            set
            {
                // The setter returns without notifying when Equals reports the new brush matches
                // the current one, which avoids needless redraws. Assigning null therefore clears
                // the field, and the next read builds the white default again.
                if (_backColor != null)
                    if (_backColor.Equals(value))
                        return;

                _backColor = value;
                RaisePropertyChanged("BackColor");


            }
        }
        /// <summary>
        /// 复选框的选中事件
        /// </summary>
        public ICommand CheckFileCommand
        {
            // Created lazily, so every read returns the same RelayCommand until the setter
            // replaces it.
            get { return _checkFileCommand ?? (_checkFileCommand = new RelayCommand(CheckFileCommand_Execute)); }
            set
            {
                _checkFileCommand = value;
                RaisePropertyChanged("CheckFileCommand");
            }
        }


        /// <summary>
        /// Raised with no arguments, so the handler has to keep its own reference to the row or
        /// re-read IsSelected from the list.
        /// </summary>
        public event Action CheckedEvent;

        public void CheckFileCommand_Execute()
        {
            // The null check lets the command run safely on rows that no list has subscribed to.
            if (CheckedEvent != null)
            {
                CheckedEvent();
            }
        }

        #region member
        private LinearGradientBrush _backColor;

        private ICommand _checkFileCommand;


		#endregion
        #region  Search Type

        public SearchApiResp NetSourceItem
        {
            get { return _netSourceItem; }
            set
            {
                _netSourceItem = value;
                RaisePropertyChanged("NetSourceItem");
            }
        }

        /// <summary>
        /// Marks a row that came from a web search rather than from a local file, and NetSourceItem
        /// holds that search result.
        /// </summary>
        public bool IsNetSource
        {
            get
            {
                return _isNetSource;

            }
            set
            {
                _isNetSource = value;
                RaisePropertyChanged("IsNetSource");
            }
        }
       
        private SearchApiResp _netSourceItem;
        private bool _isNetSource;
        #endregion
    }
}
