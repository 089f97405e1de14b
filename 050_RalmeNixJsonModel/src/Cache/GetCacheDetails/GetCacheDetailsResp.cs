/*
 * Describes cache details: the response holds CacheStruct rows and a TotalSize string. Each row
 * pairs a name and a managed cache type with three age buckets, each a usage string plus a checked
 * flag. Rows derive from ModelBase and report changes to their bound properties through
 * RaisePropertyChanged; DeleteCacheReq takes the same row type, so rows from this response can be
 * passed to it.
 */
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Cache.GetCacheDetails
{
    public class GetCacheDetailsResp:IRespBase
    {
        public ServerResult serverResult { get; set; }

        public List<CacheStruct> CacheList { get; set; }

        /// <summary>
        /// The total size is kept as text exactly as supplied; nothing here parses or sums it.
        /// </summary>
        public string TotalSize { get; set; }
    }

    /// <summary>
    /// Each notifying setter stores its value first and then passes a literal copy of the property
    /// name, so renaming a property also means editing that string. IsHead and ManagedCacheType are
    /// plain auto-properties and report nothing when they are set.
    /// </summary>
    public class CacheStruct : ModelBase
    {
        private bool _threeMonthUserChecked;
        private string _threeMonthUse;



        private string _oneMonthUse;
        private bool _oneMonthUserChecked;
        private string _lastMonthUse;

        /// <summary>
        /// Backs LastMonthUserChecked; the field name differs from the property name, so look here
        /// when tracing that property.
        /// </summary>
        private bool _lastonthUserChecked;
        public bool IsHead { get; set; }
        public ManagedCacheType ManagedCacheType { get; set; }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }
        public string ThreeMonthUse
        {
            get
            {
                return this._threeMonthUse;
            }
            set
            {
                _threeMonthUse = value;
                this.RaisePropertyChanged("ThreeMonthUse");
            }
        }
        /// <summary>
        /// 3个月前使用
        /// </summary>
        public bool ThreeMonthUserChecked
        {
            get
            {
                return this._threeMonthUserChecked;
            }
            set
            {
                this._threeMonthUserChecked = value;
                this.RaisePropertyChanged("ThreeMonthUserChecked");
            }
        }

        public string OneMonthUse
        {
            get
            {
                return this._oneMonthUse;
            }
            set
            {
                _oneMonthUse = value;
                this.RaisePropertyChanged("OneMonthUse");
            }
        }
        /// <summary>
        /// 1个月前使用
        /// </summary>
        public bool OneMonthUserChecked
        {
            get
            {
                return this._oneMonthUserChecked;
            }
            set
            {
                this._oneMonthUserChecked = value;
                this.RaisePropertyChanged("OneMonthUserChecked");
            }
        }
        public string LastMonthUse
        {
            get
            {
                return this._lastMonthUse;
            }
            set
            {
                _lastMonthUse = value;
                this.RaisePropertyChanged("LastMonthUse");
            }
        }
        /// <summary>
        /// 最近1个月使用
        /// </summary>
        public bool LastMonthUserChecked
        {
            get
            {
                return this._lastonthUserChecked;
            }
            set
            {
                this._lastonthUserChecked = value;
                this.RaisePropertyChanged("LastMonthUserChecked");
            }
        }
    }
}
