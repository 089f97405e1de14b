/*
 * Task identity and order: setting sequence notifies bindings, while a change to taskId raises no
 * notification.
 */
using RalmeNix.LaunchMVVM.Model;
using System;

namespace RalmeNix.JsonModel.PublicBaseClass
{
    [Serializable]
   public class TaskBase:ModelBase
    {
        private string _sequence;
        public string taskId { get; set; }
        public string sequence { get { return _sequence; } set { _sequence = value; RaisePropertyChanged("sequence"); } }
    }
}
