/*
 * Holds one option of a vote: its id, whether it is a choice-type item, its number, its point and
 * its text. Every setter raises change notification under its own name for binding.
 */
using RalmeNix.LaunchMVVM.Model;

namespace AddinService.Model.TeachTask
{
    public class VoteItem : ModelBase
    {
        private string _itemId;

        public string ItemId
        {
            get { return _itemId; }
            set
            {
                _itemId = value;
                RaisePropertyChanged("ItemId");
            }
        }

        /// <summary>
        /// Starts false until set.
        /// </summary>
        private bool _isChoiceType;

        public bool IsChoiceType
        {
            get { return _isChoiceType; }
            set
            {
                _isChoiceType = value;
                RaisePropertyChanged("IsChoiceType");
            }
        }

        /// <summary>
        /// ItemNumber is an int that starts at 0. ItemPoint is a string, so no arithmetic is done
        /// on it here.
        /// </summary>
        private int _itemNumber;

        public int ItemNumber
        {
            get { return _itemNumber; }
            set
            {
                _itemNumber = value;
                RaisePropertyChanged("ItemNumber");
            }
        }

        private string _itemPoint;

        public string ItemPoint
        {
            get { return _itemPoint; }
            set
            {
                _itemPoint = value;
                RaisePropertyChanged("ItemPoint");
            }
        }

        /// <summary>
        /// The option's text is stored unchanged.
        /// </summary>
        private string _itemContent;
        public string ItemContent
        {
            get { return _itemContent; }
            set
            {
                _itemContent = value;
                RaisePropertyChanged("ItemContent");
            }
        }
    }
}
