/*
 * Lets the user pick study factors for a book inside a popup. On load it fills the query control
 * with one default section, grade, term and subject, taken from the given book or else from the
 * user's first teaching record, plus a share range. Save copies the control's options and chosen
 * factors into the view model, sets isSave to true and closes the enclosing AiPopWin. Cancel sets
 * isSave to false and closes the same popup. The view model also serves as the DataContext.
 */
using System;
using RalmeNix.Courseware.ViewModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using RalmeNix.BusinessCommon;
using RalmeNix.Courseware.Service;
using RalmeNix.CommonUIControl.QueryControl;
using AddinService.EventArgs.CommonUIControl;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.Courseware.View
{
    /// <summary>
    /// 用户完善书籍信息界面
    /// </summary>

    public partial class SetUserBookView : UserControl
    {
        
        /// <summary>
        /// Optional book whose factors and share range seed the control; null falls back to the
        /// user's teaching defaults.
        /// </summary>
        BookInfo bookInfo;
        private SetUserBookViewModel _viewModel;

        public SetUserBookView(BookInfo book=null)
        {
            InitializeComponent();
            bookInfo = book;
            _viewModel = new SetUserBookViewModel();
            this.DataContext = _viewModel;
            this.btnSave.Click += btnSave_Click;
            this.btnCancel.Click += btnCancel_Click;
        }

       
        void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Both buttons close the nearest AiPopWin ancestor, and isSave is what tells the two
            // outcomes apart.
            _viewModel.isSave = false;
            var win = VisualTreeUtils.GetParentObject<AiPopWin>(this, "");
            win.Close();
        }
        void btnSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            _viewModel.data = this.bookQueryCtrl.GetOptions();
            _viewModel.dicData = this.bookQueryCtrl.GetChosedFactors();
            _viewModel.isSave = true;
            var win = VisualTreeUtils.GetParentObject<AiPopWin>(this, "");
            win.Close();
        }

        /// <summary>
        /// The arguments are built before SetData, so the control starts with the defaults already
        /// selected.
        /// </summary>
        private void SetUserBook_Loaded(object sender, RoutedEventArgs e)
        {
            StudyFactorChangedArgs arg;
            GenerateStudyFactors(out arg);
            bookQueryCtrl.SetData(arg);
        }

        /// <summary>
        /// Sources are tried in order: first the book, then the first UserTeachingInfos entry. If
        /// neither exists, all four lists stay empty and the arguments carry no section, grade,
        /// term or subject.
        /// </summary>
        private void GenerateStudyFactors(out StudyFactorChangedArgs arg)
        {
            arg = new StudyFactorChangedArgs();
            List<string> sectionList = new List<string>();
            List<string> gradeList = new List<string>();
            List<string> termList = new List<string>();
            List<string> subjectList = new List<string>();

            if (bookInfo != null)//如果有书籍信息，设置因素为本书的
            {
                sectionList.Add(bookInfo.paragraphId);
                gradeList.Add(bookInfo.gradeId);
                termList.Add(bookInfo.termId);
                subjectList.Add(bookInfo.subjectId);
            }
            else//否则如果有用户默认授课信息，用默认授课信息
            if(ContextService.AddInDataCtx.UserTeachingInfos!=null&&
                ContextService.AddInDataCtx.UserTeachingInfos.Count>0)
            {
                UserInitInfo userInitInfo = ContextService.AddInDataCtx.UserTeachingInfos[0];
                if (sectionList.FirstOrDefault(o => o.Equals(userInitInfo.paragraphId)) == null)
                    sectionList.Add(userInitInfo.paragraphId);
                if (gradeList.FirstOrDefault(o => o.Equals(userInitInfo.grade)) == null)
                    gradeList.Add(userInitInfo.grade);
                if (termList.FirstOrDefault(o => o.Equals(userInitInfo.term)) == null)
                    termList.Add(userInitInfo.term);
                if (subjectList.FirstOrDefault(o => o.Equals(userInitInfo.subjectId)) == null)
                    subjectList.Add(userInitInfo.subjectId);
            }

            // Only the first entry of each list is passed on, so each factor gets at most one
            // preselected value.
            if (sectionList.Count >= 1)
            {
                arg.SectionsList.Add(sectionList[0]);
            }

            if (gradeList.Count >= 1)
            {
                arg.GradeList.Add(gradeList[0]);
            }

            if (subjectList.Count >= 1)
            {
                arg.SubjectList.Add(subjectList[0]);
            }

            if (termList.Count >= 1)
            {
                arg.TermList.Add(termList[0]);
            }

            // The share range is always set. A book supplies its own; otherwise the logged-in user
            // decides. A user whose parent organization is not a district and whose organization
            // type is not School gets Grade_Subject. Every other user gets CountrySide.
            if(bookInfo!=null)
                arg.ShareRangeList.Add(bookInfo.shareRange);
            else
            {
                //设置默认共享
                UserInfo user = BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetCurrentLoginUser();
                if (!user.isParentOrgTypeDistrict && !user.orgType.Equals(EnumUtils.EnumToString(OrganizationTypeEnum.School)))//本年级本学科
                    arg.ShareRangeList.Add(EnumUtils.EnumToString(JsonModel.Public.Enum.AddResourceShareingEnum.Grade_Subject));
                else//共享到学区
                    arg.ShareRangeList.Add(EnumUtils.EnumToString(JsonModel.Public.Enum.AddResourceShareingEnum.CountrySide));
            }
        }
    }
}
