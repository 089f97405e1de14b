/*
 * Bundles the values needed to start teaching: screen and device strings, the chosen prepare log,
 * lesson package and default PPT resource, a preview class id, the IContext and an answer-mode
 * flag. All are settable properties with no checks.
 */
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using System;
using AddinService.Interface.Context;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;


namespace AddinService.EventArgs.BusinessCommon.RunTimeProcessPart
{
    public class StartTeachingEventArgs : System.EventArgs
    {
        public  string TeachingScreen { get; set; }

        public PrepareLogInfo TeachingPrepareLogInfo { get; set; }

        public IContext Context{ get; set; }

        public  string DeviceID { get; set; }

        public LessonResourceInfo DefaultPpt { get; set; }

        public string PreviewClassId { get; set; }

        public LessonPackageInfo TeachingLessonPackage { get; set; }

        public bool IsAnswerModel { get; set; }
    }
}
