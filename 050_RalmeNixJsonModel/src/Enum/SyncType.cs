/*
 * Lists three sync kinds with implicit values 0 (Update), 1 (Submit) and 2 (Data).
 */
using System;

namespace RalmeNix.JsonModel.Enum
{

    public enum SyncType
    {
        Update,
        Submit,
        Data
    }
}
