/*
 * Abstract base for content models, with change notification inherited from ModelBase. Only name
 * raises PropertyChanged, and only when the new value differs; every other field is a plain
 * auto-property. Derived classes such as Content redeclare several of these members, which hides
 * the base copies instead of sharing them.
 */
namespace RalmeNix.JsonModel.ResourceOperate
{
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.LaunchMVVM.Model;

    public abstract class ContentBase : ModelBase
    {
        private string _name;

        protected ContentBase()
        {
        }

        public string borwerNum { get; set; }

        public string contentId { get; set; }

        public string contentNo { get; set; }

        public string contentType { get; set; }

        public string contentTypeName { get; set; }

        public string downloadNum { get; set; }

        public string isAllowDownload { get; set; }

        public string isEncrypt { get; set; }

        public string mediaformaName { get; set; }

        public string mediaformat { get; set; }

        public string name
        {
            get => 
                this._name;
            set
            {
                // Comparing first means assigning the same string again raises no notification.
                if (this._name != value)
                {
                    this._name = value;
                    base.RaisePropertyChanged("name");
                }
            }
        }

        public string publishDate { get; set; }

        public string publishUser { get; set; }

        public string quoteNum { get; set; }
    }
}
