/*
 * Edits the hint items, the expected answer length range and the sample answer of a short-answer
 * question hosted by a ControlBase parent. On construction and whenever the parent's type level
 * changes, RefreshData splits the parent's ItemList into GistList, the length range and
 * AnswerModel. The move, delete and add commands then edit GistList and renumber it. Just before
 * the parent saves, ReCalculateIndex(true) rebuilds the parent's ItemList from these pieces.
 * Dispose unhooks the event handler and save callback that the constructor attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using RalmeNix.Question.View.QuestionEditControl.Items;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.Question.ViewModel
{
    public class ShortAnswerViewModel:ViewModelBase
    {
        private readonly ControlBase _parent;
        /// <summary>
        /// Upper limit on hints, checked only when a new hint is added; it is a public field, so it
        /// can be changed after construction.
        /// </summary>
        public int MaxItemCount = 20;

        public ControlBase Parent
        {
            get { return _parent; }
            // Assignments are ignored; the parent is fixed by the constructor.
            set { }
        }

        private ObservableCollection<ItemModel> _gistList;
        /// <summary>
        /// 提示项集合
        /// </summary>
        public ObservableCollection<ItemModel> GistList 
        { 
            // Created on first read, so the getter never returns null, even after null has been
            // assigned.
            get { return _gistList??(_gistList=new ObservableCollection<ItemModel>()); } 
            set { _gistList = value; RaisePropertyChanged("GistList"); } 
        }

        private ItemModel _answerModel;
        /// <summary>
        /// 提示项
        /// </summary>
        public ItemModel AnswerModel
        {
            get { return _answerModel; }
            set { _answerModel = value;RaisePropertyChanged("AnswerModel"); }
        }

        /// <summary>
        /// The default range 80~120 stays until RefreshData finds a TextLength item with at least
        /// two parts.
        /// </summary>
        private string _lengthStart="80";
        /// <summary>
        /// 长度起始
        /// </summary>
        public string LengthStart
        {
            get { return _lengthStart; }
            set { _lengthStart = value; RaisePropertyChanged("LengthStart"); }
        }

        private string _lengthEnd="120";
        /// <summary>
        /// 长度截止
        /// </summary>
        public string LengthEnd
        {
            get { return _lengthEnd; }
            set { _lengthEnd = value; RaisePropertyChanged("LengthEnd"); }
        }


        /// <summary>
        /// This value also decides whether the length range and hints are written back to the
        /// parent on save.
        /// </summary>
        private Visibility _gistVisibility;
        /// <summary>
        /// 提示显示
        /// </summary>
        public Visibility GistVisibility
        {
            get { return _gistVisibility; }
            set { _gistVisibility = value; RaisePropertyChanged("GistVisibility"); }
        }

      


        public ShortAnswerViewModel(ControlBase parent)
        {
            _parent = parent;

            // Without a parent, no events are hooked and no data is loaded.
            if (_parent == null) return;

            _parent.TypeLevelIdChanged += ParentOnTypeLevelIdChanged;
            // Assigned rather than added, so it replaces any save callback already set on the
            // parent.
            _parent.BeforeSave = BeforeSave;

            RefreshData();
        }


        private void BeforeSave()
        {
            ReCalculateIndex(true);
        }

        private void ParentOnTypeLevelIdChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a type-level change raised by this view model's own parent reloads the data.
            if (!Equals(sender, _parent)) return;

            RefreshData();
        }


        /// <summary>
        /// 初始化数据
        /// </summary>
        private void RefreshData()
        {
            // Hints and the length range are shown only when the parent holds more than one item.
            // For example, a single answer item hides them, while three items show them.
            GistVisibility = _parent.ItemList.IsNotEmpty() && _parent.ItemList.Count > 1 ? Visibility.Visible : Visibility.Collapsed;


            GistList = _parent.ItemList.Where(o => o.ItemType == ItemTypeEnum.Gist).ToObservableCollection();

            ReCalculateIndex(false);

            var info = _parent.ItemList.FirstOrDefault(o => o.ItemType == ItemTypeEnum.TextLength);
            if (info != null && !string.IsNullOrEmpty(info.content))
            {
                // Content such as "60~100" gives LengthStart "60" and LengthEnd "100"; content
                // without a tilde keeps the previous values.
                var arr = info.content.Split('~');
                if (arr.Length >= 2)
                {
                    LengthStart = arr[0];
                    LengthEnd = arr[1];
                }
            }


            // This is null when the parent has no Answer item, and then no answer is written back
            // on save.
            AnswerModel = _parent.ItemList.FirstOrDefault(o => o.ItemType == ItemTypeEnum.Answer);
        }




        //重排序号
        internal void ReCalculateIndex(bool reverseSetParent=false)
        {
            // An empty hint list returns early unless the parent's ItemList is being written
            // back, so the range and sample answer are still saved.
            if (GistList.IsEmpty() && !reverseSetParent) return;

            // Hints are numbered from 0, so three hints get 0, 1 and 2. The move commands rely on
            // sequenceno matching the list position.
            for (int i = 0; i < GistList.Count; i++)
            {
                GistList[i].Index = i.ToString();
                GistList[i].sequenceno = i.ToString();
            }

            if (reverseSetParent)
            {
                // A new collection replaces the parent's list, so only the items rebuilt below
                // survive the save.
                _parent.ItemList=new ObservableCollection<ItemModel>();

                var i = 0;
                if (GistVisibility == Visibility.Visible)
                {
                    // The length range goes first, at position 0, as "start~end", for example
                    // "80~120".
                    _parent.ItemList.Add(new ItemModel
                    {
                        Type = 1,
                        sequenceno = "0",
                        Index = "0",
                        content = LengthStart+"~"+LengthEnd,
                        ItemType = ItemTypeEnum.TextLength
                    });

                    
                    for (; i < GistList.Count; i++)
                    {
                        // Hints follow at positions 1 to n, one higher than their GistList
                        // numbering, so two hints become 1 and 2.
                        _parent.ItemList.Add(new ItemModel
                        {
                            Type = 1,
                            sequenceno = (i+1).ToString(),
                            Index = (i+1).ToString(),
                            content = GistList[i].content,
                            ItemType = ItemTypeEnum.Gist
                        });
                    }


                }


                if (AnswerModel != null)
                {
                    // The answer takes position i+1. If the hints are hidden, i stays 0 and the
                    // answer is 1; with two hints, i ends at 2 and the answer is 3.
                    _parent.ItemList.Add(new ItemModel()
                    {
                        Type = 1,
                        sequenceno = (i + 1).ToString(),
                        Index = (i + 1).ToString(),
                        content = AnswerModel.content,
                        ItemType = ItemTypeEnum.Answer
                    });
                }
            }
        }






        private ICommand _itemDownCommand;
        /// <summary>
        /// 向下移动
        /// </summary>
        public ICommand ItemDownCommand
        {
            get { return _itemDownCommand ?? (_itemDownCommand = new RelayCommand<ItemModel>(ItemDownComand_Execute)); }
        }

        private void ItemDownComand_Execute(ItemModel model)
        {
            if(GistList.IsEmpty()||GistList.Count < 2||model==null) return;

            // The position is read back from sequenceno, which ReCalculateIndex keeps equal to the
            // list index.
            var index = int.Parse(model.sequenceno);
            // The last hint cannot move down.
            if(index >= GistList.Count-1) return;

            var movedItem = GistList[index];
            movedItem.sequenceno = (index + 1).ToString();

            var neighborItem = GistList[index+1];
            neighborItem.sequenceno = index.ToString();

            // The two slots are rewritten in turn: the neighbour takes index, then the moved item
            // takes index+1. Moving position 1 of [A,B,C] gives [A,C,B].
            GistList.Remove(GistList[index]);
            GistList.Insert(index, neighborItem);

            GistList.Remove(GistList[index + 1]);
            GistList.Insert(index + 1, movedItem);


            // Renumbers every hint so sequenceno matches the new order again.
            ReCalculateIndex(false);
        }


        private ICommand _itemUpCommand;
        /// <summary>
        /// 向上移动
        /// </summary>
        public ICommand ItemUpCommand
        {
            get { return _itemUpCommand ?? (_itemUpCommand = new RelayCommand<ItemModel>(ItemUpCommand_Execute)); }
        }

        private void ItemUpCommand_Execute(ItemModel model)
        {
            if (GistList.IsEmpty() || GistList.Count < 2 || model == null) return;

            var index = int.Parse(model.sequenceno);
            // The first hint cannot move up.
            if (index <= 0) return;

            var movedItem = GistList[index];
            movedItem.sequenceno = (index -1).ToString();

            var neighborItem = GistList[index-1];
            neighborItem.sequenceno = index.ToString();

            // Moving position 1 of [A,B,C] up first puts A at 1, then B at 0, giving [B,A,C].
            GistList.Remove(GistList[index]);
            GistList.Insert(index, neighborItem);

            GistList.Remove(GistList[index-1]);
            GistList.Insert(index-1, movedItem);

            ReCalculateIndex(false);
        }


        private ICommand _itemDelCommand;
        /// <summary>
        /// 删除
        /// </summary>
        public ICommand ItemDelCommand
        {
            get { return _itemDelCommand ?? (_itemDelCommand= new RelayCommand<ItemModel>(ItemDelCommand_Execute)); }
        }

        private void ItemDelCommand_Execute(ItemModel model)
        {
            if(GistList.IsEmpty()) return;

            // Nothing is removed unless the user confirms. A model that is not in the list leaves
            // GistList unchanged.
            if (MsgBoxService.ShowMsg(LanguageKeys.GlobalLanguage_MakeSureDelete, MsgButton.AllButton, LanguageKeys.GlobalLanguage_Prompt)==MsgResult.OK)
            {
                GistList.Remove(model);

                ReCalculateIndex(false);   
            }
        }



        private ICommand _itemNewCommand;
        /// <summary>
        /// 新增新的提示项
        /// </summary>
        public ICommand ItemNewCommand
        {
            get { return _itemNewCommand ?? (_itemNewCommand = new RelayCommand(ItemNewCommand_Execute)); }
        }

        private void ItemNewCommand_Execute()
        {
            if (GistList.Count < MaxItemCount)
            {
                // A new hint joins the first hint's group, or starts a new group named by a fresh
                // GUID when the list is empty.
                var thisGroupName = GistList.Count == 0 ? Guid.NewGuid().ToString() : GistList[0].ThisGroupName;

                var model = new ItemModel
                {
                    content = "",
                    sequenceno = GistList.Count > 0 ? GistList.Count.ToString() : "0",
                    Type = 1,
                    Index = GistList.Count.ToString(),
                    ThisGroupName = thisGroupName
                };
                
                GistList.Add(model);

                ReCalculateIndex(false);
            }
            else
            {
                // At the limit, the user sees a warning that includes MaxItemCount, and no hint is
                // added.
                MsgBoxService.ShowPopupMsg(RalmeNix.Question.Language.LanguageFactory.LanguageKeys.Question_GistMoreThan + MaxItemCount + LanguageKeys.GlobalLanguage_Individual, LanguageKeys.GlobalLanguage_Warning, MessageImage.Error, false);
            }
        }

        public override void Dispose()
        {
            // Unhooking stops the parent from calling into this view model after disposal.
            // Clearing BeforeSave removes whatever callback is set at that time.
            if (_parent != null)
            {
                _parent.TypeLevelIdChanged -= ParentOnTypeLevelIdChanged;
                _parent.BeforeSave = null;
            }
        }
    }
}
