/*
 * Declares the prepare center entry point, starting and finishing teaching through event args,
 * subject selection, catalog refresh and showing a teaching record.
 */
using System.Windows;
using AddinService.Interface.Context;
using RalmeNix.JsonModel.LessonPackage.GetTeachRecordList;

namespace AddinService.Interface.PrepareCenter.Service {
    //备课中心
    public interface IPrepareCenterService {
        /// <summary>
        /// Takes the context, a login window and a version; appid defaults to null.
        /// </summary>
        void RunPrepareCenter(IContext context, Window login, string version, string appid = null);

        void StartTeaching(EventArgs.BusinessCommon.RunTimeProcessPart.StartTeachingEventArgs args);

        void FinishClass(EventArgs.BusinessCommon.RunTimeProcessPart.FinishClassEventArgs args);

        /// <summary>
        /// Returns a bool and gives the subject id through the out parameter.
        /// </summary>
        bool SelectedSubjectId(string schoolSection, out string subjectId);
        void UpdataCurrentCatalog();
        void ShowTeachRecord(TeachingRecord teachRec);
    }
}
