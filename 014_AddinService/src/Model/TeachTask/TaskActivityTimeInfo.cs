/*
 * Holds an activity's start and end times. A new instance starts flagged as having no time limit.
 */
using System;

namespace AddinService.Model.TeachTask
{
   public class TaskActivityTimeInfo
    {
       /// <summary>
       /// 活动是否没有时间限制
       /// </summary>
       public bool IsActiveTimeNoLimit;

       public TaskActivityTimeInfo()
       {
           this.IsActiveTimeNoLimit = true;
       }

       public DateTime ActiveStartTime { get; set; }
       public DateTime ActiveEndTime { get; set; }
    }
}
