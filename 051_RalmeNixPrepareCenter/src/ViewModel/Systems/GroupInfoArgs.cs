/*
 * Event data that carries a class id and name, a history record id, and an isNewScheme flag.
 */
using System;

namespace RalmeNix.PrepareCenter.ViewModel.Systems
{
    public class GroupInfoArgs : EventArgs
    {
        public string historyRecordId { get; set; }

        public string classId { get; set; }

        public string className { get; set; }

        public bool isNewScheme { get; set; }
    }
}
