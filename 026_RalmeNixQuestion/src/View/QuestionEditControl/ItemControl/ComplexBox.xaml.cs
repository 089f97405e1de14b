/*
 * Hosts the sub-questions of a composite question: the DataContext is a List<ControlBase>, and
 * each control in it is wrapped in its own one-cell Grid inside grdQuestionContiner. Loading
 * rebuilds those wrappers from the list, adding a sub-question appends it to the list and then
 * wraps it, and deleting removes both the wrapper and the list entry before renumbering the rest.
 * Every change to the set of sub-questions, and any score change a child reports, is forwarded
 * through OnScoreChanged so a parent can recompute totals. A new sub-question also gets its
 * type-level label choices from the subject and section of the enclosing ListeningComprehension.
 */
using System.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using static RalmeNix.Question.Language.LanguageFactory;
using RalmeNix.Question.View.QuestionEditControl.Items;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.Question.QuestionManager.GetTypeLevelLabelInfo;
using RalmeNix.Question.Model;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.Question.View.QuestionEditControl.ItemControl
{
    /// <summary>
    /// ComplexBox.xaml 的交互逻辑
    /// </summary>
    public partial class ComplexBox : UserControl
    {
        /// <summary>
        /// Raised with the child's sender and args when a sub-question reports a score change, and
        /// with nulls after each placement and after each confirmed delete.
        /// </summary>
        public event RoutedEventHandler OnScoreChanged;

        public ComplexBox()
        {
            InitializeComponent();
        }

        private void ComplexBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Any DataContext other than a List<ControlBase> leaves the container untouched.
            var me = this.DataContext as List<ControlBase>;
            if (me != null)
            {
                // Loaded can fire again when the control re-enters the visual tree, so the
                // wrappers are rebuilt from scratch in list order.
                grdQuestionContiner.Children.Clear();
                if (me.Count > 0)
                {
                    int i = 0;
                    foreach (var newCt in me)
                    {
                        // A control still inside a Grid was wrapped by an earlier load; it must be
                        // detached before a new wrapper can take it, because an element can have
                        // only one parent, and isOld keeps LoadQuestion from running Init and
                        // subscribing the handlers a second time.
                        var isOld = false;
                        var p = newCt.Parent;
                        if (p is Grid)
                        {
                            ((Grid)p).Children.Remove(newCt);
                            isOld = true;
                        }
                        LoadQuestion(newCt, newCt.QuestionInfo.typelevel, i, isOld);
                        i++;
                    }
                }
            }
        }
        
        /// <summary>
        /// 添加新小题
        /// </summary>
        private void btnAddQuestion_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is added until a type level is picked in QuestionType; its Other payload
            // carries the dictionary entry that supplies the id and both names.
            var typeLevel = QuestionType.SelectedItem as JsonModel.Question.QuestionManager.ComboBoxItemcs;
            if (typeLevel != null && typeLevel.Value != null)
            {
                var dt = typeLevel.Other as DictInfo;
                TypeInfo type = new TypeInfo();
                type.TypeLevelId = dt.dictValue;
                type.TypeLevelName = dt.dictName;
                type.TypeLevelLabelName = dt.dictName;
                
                AddNewQuestion(type);
                
            }
            else
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageKeys.msg_SelectQuestionTypeLevel,LanguageKeys.msg_SelectQuestionTypeLevel, MessageImage.Warn, false);
            }
        }

        public void AddNewQuestion(TypeInfo typeInfo)
        {
            var tempList = this.DataContext as List<ControlBase>;
            ControlBase newCt = ControlFactory.CreateQuestion(typeInfo.TypeLevelId);
            if (tempList != null)
            {
                // Index is 1-based, matching the renumbering after a delete: with two
                // sub-questions already present the new one gets 3.
                newCt.Index = tempList.Count + 1;
                newCt.IsChild = true;//标识放入复合题中
                newCt.IsShowDescription = true;//复合题情况下都要显示描述

                //创建新的子题
                var qs = newCt.AddNewEntity(typeInfo.TypeLevelId, true, null);
                //创建完子题后，设置子题为ABCD展示方式，但不影响子题数据结构的显示方式
                qs.rowlableAbcd = true;
                qs.rowlableNumeral = false;//统一设置为false
                qs.rowlableRomanNumeral = false;
                qs.rowlable = "1";

                // The control is bound to the same entity it stores, and it goes into the list
                // before LoadQuestion wraps it, so list order and on-screen order match.
                newCt.DataContext = qs;
                newCt.QuestionInfo = qs;
                //复合题DataContext为控件集合，复合子题题为题型数据
                tempList.Add(newCt);
                LoadQuestion(newCt,typeInfo.TypeLevelId,tempList.Count >= 1?tempList.Count-1:0, false);

                // typelevel must be set before UpdateQuestionTypeLevel, which keeps only server
                // entries whose TypeLevelId equals it.
                qs.typelevel = typeInfo.TypeLevelId;
                qs.typelevelName = typeInfo.TypeLevelName;
                UpdateQuestionTypeLevel(qs);
            }
        }

        /// <summary>
        /// 更新题型信息
        /// </summary>
        /// <param name="qs"></param>
        private void UpdateQuestionTypeLevel(GetQuestionAddReq.Questionlist qs)
        {
            // Label lookup needs the subject and section of the enclosing ListeningComprehension;
            // under any other parent nothing is changed.
            var lc = this.Parent as ListeningComprehension;
            if (lc == null)
            {
                return;
            }

            // Without both ids no request can be formed, so the sub-question shows a prompt to
            // choose subject and section instead.
            if (lc.QuestionInfo == null || string.IsNullOrEmpty(lc.QuestionInfo.paragraphid) || string.IsNullOrEmpty(lc.QuestionInfo.subjectid))
            {
                qs.TypeLevelEmptyToolTipContent = LanguageKeys.Question_AddSubjectAndSection;
                return;
            }

            var getTypeLevelLabelInfoReq = BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTypeLevelLabelInfoReq, GetTypeLevelLabelInfoResp>();
            GetTypeLevelLabelInfoReq req = new GetTypeLevelLabelInfoReq()
            {
                SubjectSectionInfo = new SubjectSectionInfo() { paragraphId = lc.QuestionInfo.paragraphid, subjectId = lc.QuestionInfo.subjectid}
            };
            GetTypeLevelLabelInfoResp resp;
            // A failed request returns quietly and leaves the current choices as they are.
            if (!getTypeLevelLabelInfoReq.GetJsonData(req, out resp, true))
            {
                return;
            }

            //后台没有配置学段，题型信息，则不修改题型下拉数据
            if (resp != null && resp.TypeInfoList != null && resp.TypeInfoList.Count > 0)
            {
                foreach (var item in resp.TypeInfoList)
                {
                    if (item.TypeLevelId != qs.typelevel)
                    {
                        //获取跟当前复合题型相同的子题型，当前学段下的题型不匹的也不修改
                        continue;
                    }

                    // An entry without labels leaves the existing list and tooltip as they were.
                    if (item.TypeLevelLabelList != null && item.TypeLevelLabelList.Count > 0)
                    {
                        if (qs.QuestionTypeLevelList == null)
                        {
                            qs.QuestionTypeLevelList = new System.Collections.ObjectModel.ObservableCollection<JsonModel.Question.QuestionManager.ComboBoxItemcs>();
                        }
                        // An existing collection is cleared and refilled in place, so anything
                        // bound to it sees the new labels.
                        qs.QuestionTypeLevelList.Clear();

                        foreach (var info in item.TypeLevelLabelList)
                        {
                            qs.QuestionTypeLevelList.Add(new JsonModel.Question.QuestionManager.ComboBoxItemcs(info.TypeLevelLabelName, info.TypeLevelLabelId));
                        }

                        // A label id that is already set is kept; an empty one defaults to the
                        // first label's value.
                        if (string.IsNullOrEmpty(qs.typelevellabelid) && qs.QuestionTypeLevelList.Count > 0)
                        {
                            qs.typelevellabelid = qs.QuestionTypeLevelList[0].Value.ToString();
                        }

                        if (qs.QuestionTypeLevelList == null || qs.QuestionTypeLevelList.Count <= 0)
                        {
                            var resourceInfo = CommonUIControl.PropertyControl.ResourcePropertyControl.GetPropertyInfoModel(lc.QuestionInfo.subjectid, CommonUIControl.PropertyControl.PropertyFactorEnum.SubjectFactor, lc.QuestionInfo.paragraphid);
                            qs.TypeLevelEmptyToolTipContent = string.Format(LanguageKeys.Question_ManagerAddQuestionType, resourceInfo.DictName, qs.typelevelName);
                        }
                        else
                        {
                            // A filled label list clears any earlier prompt.
                            qs.TypeLevelEmptyToolTipContent = "";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 加载题并设置行距
        /// </summary>
        public void LoadQuestion(ControlBase newCt,string typeLevel,int indexid,bool isOld)
        {
            // Init and the score and delete handlers are attached once per control; reloads pass
            // isOld so they are not doubled.
            if (!isOld)
            {
                newCt.Init();
                newCt.OnScoreChanged += ScoreChanged;
                newCt.imgdel.MouseDown += new MouseButtonEventHandler(img_MouseDown);
            }

            #region 动态Grid布局

            // Each sub-question gets its own one-cell wrapper; the delete image's Tag points at
            // that wrapper so img_MouseDown can remove exactly this entry.
            Grid grdcontiner = new Grid();
            grdcontiner.MinHeight = 40;
            ColumnDefinition c1 = new ColumnDefinition();
            c1.Width = new GridLength(300, GridUnitType.Star);
            grdcontiner.ColumnDefinitions.Add(c1);
            RowDefinition row1 = new RowDefinition();
            row1.Height = new GridLength(80, GridUnitType.Star);
            grdcontiner.RowDefinitions.Add(row1);
            newCt.imgdel.Tag = grdcontiner;
            Grid.SetColumn(newCt, 0);
            grdcontiner.Children.Add(newCt);
            grdQuestionContiner.Children.Add(grdcontiner);

            // Raised after every placement, including each one during a reload.
            ScoreChanged(null,null);
            #endregion
            
            //子题继承复合题是否从资源库添加的判断条件
            var grid = this.grdQuestionContiner.Parent as Grid;
            if(grid == null)
            {
                return;
            }
            var ctrl = VisualTreeUtils.GetParentObject<ControlBase>(grid, "");
            if (ctrl == null)
            {
                return;
            }
            newCt.QuestionInfo.IsGameAddQusetion = ctrl.IsGameAddQusetion;
        }

        public void ScoreChanged(object sender, RoutedEventArgs e)
        {
            if (OnScoreChanged != null)
            {
                OnScoreChanged(sender, e);
            }
        }

        void img_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Deletion happens only after Yes in the modal prompt.
            var choice = BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_MakeSureDelete, MsgButton.YesNo, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal);
            if (choice == MsgResult.Yes)
            {
                var img = sender as System.Windows.Controls.Image;
                var grd = img.Tag as Grid;
                if (grd != null)
                {
                    ControlBase ctrlB = null;
                    // The wrapper holds only the sub-question control; the loop keeps the last
                    // ControlBase it meets.
                    foreach (var ctrl in grd.Children)
                    {
                        if (ctrl is ControlBase)
                        {
                            ctrlB = (ControlBase)ctrl;
                        }
                    }
                    if (ctrlB != null)
                    {
                        grdQuestionContiner.Children.Remove(grd);
                        var tempList = this.DataContext as List<ControlBase>;
                        tempList.Remove(ctrlB);
                        // Remaining sub-questions are renumbered 1..n so no gap is left: deleting
                        // the second of three turns indices 1 and 3 into 1 and 2.
                        for (int i = 0; i < tempList.Count; i++)
                        {
                            tempList[i].Index = i + 1;
                        }
                    }
                }
                // The score event fires on every confirmed Yes, even when no control was found in
                // the wrapper.
                ScoreChanged(null, null);
            }

        }
    }
}
