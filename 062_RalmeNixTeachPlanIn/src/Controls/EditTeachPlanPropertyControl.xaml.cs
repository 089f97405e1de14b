/*
 * Lets the user edit a teaching plan's title and its study factors (share range, school section,
 * subject, grade and term) inside a dialog window. SetTeachPlanInfo must run before the control
 * loads, because the Loaded handler reads the stored plan to fill the title box and seed the
 * factor control, and it also finds the hosting window. Save writes the edited values back into
 * that same plan object, rejects an empty title, then broadcasts the plan through the messenger
 * and closes the window. Cancel only closes the window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AddinService.EventArgs.CommonUIControl;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan;
using RalmeNix.TeachPlanIn.Service;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeachPlanIn.Controls
{
    /// <summary>
    /// EditTeachPlanPropertyControl.xaml 的交互逻辑
    /// </summary>
    public partial class EditTeachPlanPropertyControl : UserControl
    {
        /// <summary>
        /// The plan being edited. Save changes this same instance in place, so the object passed to
        /// SetTeachPlanInfo sees every edit.
        /// </summary>
        private TeachingPlanInfo _curTeachingPlanInfo;
        /// <summary>
        /// The hosting window, found on load. The save and cancel buttons close it, so both rely on
        /// the control having loaded inside a window.
        /// </summary>
        private Window owner;
        public EditTeachPlanPropertyControl()
        {
            InitializeComponent();
            Loaded += EditTeachPlanPropertyControl_Loaded;
        }

        public void SetTeachPlanInfo(TeachingPlanInfo curTeachingPlan)
        {
            _curTeachingPlanInfo = curTeachingPlan;
        }
        void EditTeachPlanPropertyControl_Loaded(object sender, RoutedEventArgs e)
        {
            TbTeachPlanName.Text = _curTeachingPlanInfo.title;

            // Each factor is seeded as a one-element list holding the plan's current id. No names
            // are passed, so the factor control receives ids only.
            StudyFactorChangedArgs args = new StudyFactorChangedArgs();
            args.ShareRangeList = new List<string>();
            args.ShareRangeList.Add(_curTeachingPlanInfo.shareRange);
            args.SectionsList = new List<string>();
            args.SectionsList.Add(_curTeachingPlanInfo.schoolSection);
            args.SubjectList = new List<string>();
            args.SubjectList.Add(_curTeachingPlanInfo.subjectId);
            args.GradeList = new List<string>();
            args.GradeList.Add(_curTeachingPlanInfo.gradeId);
            args.TermList = new List<string>();
            args.TermList.Add(_curTeachingPlanInfo.termId);
            FactorControl.SetData(args);

            owner = VisualTreeUtils.GetAncestor<Window>(this);
        }

        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            TeachingPlanInfo curTeachingPlanInfo = GeTeachingPlanInfo();
            // The text box has already been copied into the plan's title by this point, even when
            // the check fails and the dialog stays open.
            if (string.IsNullOrEmpty(curTeachingPlanInfo.title))
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TeachPlanIn_TeachPlanNameEmpty"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OkShow);
                return;
            }
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(AddinService.Message.TeacherPlanMsg.MSG_TEACHPLANPROPERTYCHANGED, curTeachingPlanInfo);
            owner.Close();
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            owner.Close();
        }

        /// <summary>
        /// Copies the dialog's values into the stored plan and returns that same object. The title
        /// is always taken. If the factor control returns no options, nothing else changes. For
        /// each factor list only the first element is used, and a null or empty list keeps the
        /// plan's existing value.
        /// </summary>
        private TeachingPlanInfo GeTeachingPlanInfo()
        {
            //教案的名称
            _curTeachingPlanInfo.title = TbTeachPlanName.Text;

            StudyFactorChangedArgs choosedItem = FactorControl.GetOptions();
            if (choosedItem == null)
            {
                return _curTeachingPlanInfo;
            }
            if (choosedItem.ShareRangeList != null && choosedItem.ShareRangeList.Any())
            {
                _curTeachingPlanInfo.shareRange = choosedItem.ShareRangeList[0];
            }

            if (choosedItem.SectionsList != null && choosedItem.SectionsList.Any())
            {
                _curTeachingPlanInfo.schoolSection = choosedItem.SectionsList[0];
            }


            //判断是否有学科
            if (choosedItem.SubjectList != null && choosedItem.SubjectList.Any())
            {
                _curTeachingPlanInfo.subjectId = choosedItem.SubjectList[0];
            }
            if (choosedItem.SubjectNameList != null && choosedItem.SubjectNameList.Any())
            {
                _curTeachingPlanInfo.subjectName = choosedItem.SubjectNameList[0];
            }
            //判断是否有年级
            if (choosedItem.GradeList != null && choosedItem.GradeList.Any())
            {
                _curTeachingPlanInfo.gradeId = choosedItem.GradeList[0];
            }
            if (choosedItem.GradeNameList != null && choosedItem.GradeNameList.Any())
            {
                _curTeachingPlanInfo.gradeName = choosedItem.GradeNameList[0];
            }

            //判断是否有册次
            if (choosedItem.TermList != null && choosedItem.TermList.Any())
            {
                _curTeachingPlanInfo.termId = choosedItem.TermList[0];
            }
            // The term name comes from the global dictionary: among entries of type TERM, the one
            // whose dictId equals termId supplies termName. For example, termId "X" with a TERM
            // entry whose dictId is "X" copies that entry's dictName. With no match, termName is
            // left as it was.
            DictInfo term = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "TERM").ToList().FirstOrDefault(t => t.dictId == _curTeachingPlanInfo.termId);
            if (term != null)
            {
                _curTeachingPlanInfo.termName = term.dictName;
            }
            return _curTeachingPlanInfo;
        }
    }
}
