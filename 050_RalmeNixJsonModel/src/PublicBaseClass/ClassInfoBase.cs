/*
 * Class identity shared by derived models; IsEnable is client-only, skipped by JSON, starts true
 * and notifies bindings through RaisePropertyChanged when it changes.
 */
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
using System;

namespace RalmeNix.JsonModel.PublicBaseClass
{
    [Serializable]
    public class ClassInfoBase : ModelBase
    {
        public string classId { get; set; }
        public string className { get; set; }
        [JsonIgnore]
        public bool IsEnable
        {
            get { return _isEnable; }
            set { _isEnable = value; RaisePropertyChanged("IsEnable"); }
        }
        bool _isEnable = true;
    }
}
