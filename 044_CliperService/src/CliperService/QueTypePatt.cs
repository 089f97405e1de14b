/*
 * Plain holder for the four text settings of one question type, read from a TypePatt element of
 * Rules.xml by PattCollection.InitMarkPatts. The parameterless constructor leaves every field
 * null. That is the state of PattCollection's ChoicePatt, JudgePatt and BlankPatt until the file
 * supplies values for them.
 */
namespace CliperService.CliperService
{
    public class QueTypePatt
    {

        string _queType;
        string _queTitle;
        string _right;
        string _wrong;

        public QueTypePatt() { }

        public QueTypePatt(string queType, string queTitle, string right, string wrong) 
        {
            this._queType = queType;
            this._queTitle = queTitle;
            this._right = right;
            this._wrong = wrong;
        }

        public string QueType
        {            
            get
            {
                return _queType;
            }
            set
            {
                _queType = value;
            }
        }

        public string QueTitle
        {
            get
            {
                return _queTitle;
            }
            set
            {
                _queTitle = value;
            }
        }

        public string Right
        {
            get
            {
                return _right;
            }
            set
            {
                _right = value;
            }
        }

        public string Wrong
        {
            get
            {
                return _wrong;
            }
            set
            {
                _wrong = value;
            }
        }
    }
}
