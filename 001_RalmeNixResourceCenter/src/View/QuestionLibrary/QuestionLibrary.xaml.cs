/*
 * Hosts the question library tabs: papers, game exercises and a special page. Each page is created
 * on first selection and then reused. On every selection, the page's Tag is stored in the shared
 * context and passed to its view model, as in the material library.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.ResourceCenter.Service;
using RalmeNix.ResourceCenter.View.MaterialLibrary;

namespace RalmeNix.ResourceCenter.View.QuestionLibrary
{
	/// <summary>
	/// QuestionLibrary.xaml 的交互逻辑
	/// </summary>
    public partial class QuestionLibrary : UserControl
    {
        public QuestionLibrary()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The match is made by comparing the selected item with each tab item. A null selection
        /// returns at once, and an unmatched selection leaves element null, so nothing is recorded.
        /// </summary>
        public void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.QuestionLibraryTab.SelectedValue == null)
            {
                return;
            }

            FrameworkElement element = null;
            if (this.QuestionLibraryTab.SelectedValue.Equals(this.PaperTabItem))
            {
                if (this.PaperTabItem.Content == null)
                {
                    this.PaperTabItem.Content = new PaperResourceView();
                }
                element = this.PaperTabItem.Content as FrameworkElement;
            }
			
            if (this.QuestionLibraryTab.SelectedValue.Equals(this.GameExerciseTabItem))
            {
                if (this.GameExerciseTabItem.Content == null)
                {
                    this.GameExerciseTabItem.Content = new GameExerciseResourceView();
                }
                element = this.GameExerciseTabItem.Content as FrameworkElement;
            }
			
            if (this.QuestionLibraryTab.SelectedValue.Equals(this.SpecialTabItem))
            {
                if (this.SpecialTabItem.Content == null)
                {
                    // The special page is the same type used in the material library. Here
                    // IsQuestionLib is set to true when the page is created.
                    this.SpecialTabItem.Content = new SpecialPageView() { IsQuestionLib = true };
                }
                element = this.SpecialTabItem.Content as FrameworkElement;
            }

            if (element != null)
            {
                if (element.Tag != null)
                {
                    // This overwrites the same _selectTabItem value that the material library
                    // writes, so it holds whichever page was selected last.
                    ContextService.AddInDataCtx._selectTabItem = element.Tag.ToString();
                }
	            ResourceCenter.ViewModel.ITableItemViewModel obj =
	                element.DataContext as ResourceCenter.ViewModel.ITableItemViewModel;
                if (obj != null && element.Tag != null)
                {
                    obj.ItemSelected(element.Tag.ToString());
                }
            }

            // Marking the event handled stops this tab's SelectionChanged from bubbling to outer
            // selectors. A null e means the method was called directly.
            if (e != null)
            {
                e.Handled = true;
            }
        }
    }
}
