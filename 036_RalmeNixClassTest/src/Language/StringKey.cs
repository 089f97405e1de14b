/*
 * Exposes localized strings as read-only properties by looking up WPF resources with the same key
 * as the property name. It derives from FrameworkElement to gain TryFindResource. Because it is
 * not part of a visual tree, lookups reach its own resources and then application resources. Each
 * getter looks the key up on every read, so a swapped resource dictionary is picked up on the next
 * read. Constructing a FrameworkElement requires an STA thread.
 */
using System.ComponentModel;
using System.Windows;

namespace RalmeNix.ClassTest.Language
{
    /// <summary>
    /// 字符串键值
    /// </summary>
    internal class StringKey : FrameworkElement, INotifyPropertyChanged
    {

		#region 属性
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// None of the properties raise this themselves. Bindings only refresh when a caller
		/// invokes it explicitly, for example with a null or empty property name to refresh all of
		/// them.
		/// </summary>
		public void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			// Copying the delegate to a local means an unsubscribe between the null check and the
			// call cannot leave a null to invoke.
			var handler = PropertyChanged;
			if (handler != null) handler(this, e);
		}

		/// <summary>
		/// Every key must exist in the loaded dictionaries: TryFindResource returns null for a
		/// missing key, and calling ToString on it throws NullReferenceException.
		/// </summary>
		public string ClassTest_ClassTestTask
		{
			get { return this.TryFindResource("ClassTest_ClassTestTask").ToString(); }
		}
		public string ClassTest_AnsweringScreenshot
		{
			get { return this.TryFindResource("ClassTest_AnsweringScreenshot").ToString(); }
		}
		public string ClassTest_QuestionViewResults
		{
			get { return this.TryFindResource("ClassTest_QuestionViewResults").ToString(); }
		}
		public string ClassTest_HideQuestionResults
		{
			get { return this.TryFindResource("ClassTest_HideQuestionResults").ToString(); }
		}
		public string ClassTest_SpentTime
		{
			get { return this.TryFindResource("ClassTest_SpentTime").ToString(); }
		}
		public string ClassTest_TotalTime
		{
			get { return this.TryFindResource("ClassTest_TotalTime").ToString(); }
		}
		public string ClassTest_CreateQuestionFailed
		{
			get { return this.TryFindResource("ClassTest_CreateQuestionFailed").ToString(); }
		}
		public string ClassTest_ModifyPaperFailed
		{
			get { return this.TryFindResource("ClassTest_ModifyPaperFailed").ToString(); }
		}
		public string ClassTest_QueryPaperDetailFailed
		{
			get { return this.TryFindResource("ClassTest_QueryPaperDetailFailed").ToString(); }
		}
		public string ClassTest_ModifyTaskFailed
		{
			get { return this.TryFindResource("ClassTest_ModifyTaskFailed").ToString(); }
		}
		public string ClassTest_QueryTaskDetailFailed
		{
			get { return this.TryFindResource("ClassTest_QueryTaskDetailFailed").ToString(); }
		}
		public string ClassTest_ClassTestPublishFailed
		{
			get { return this.TryFindResource("ClassTest_ClassTestPublishFailed").ToString(); }
		}
		public string ClassTest_NoStudentInTheClass
		{
			get { return this.TryFindResource("ClassTest_NoStudentInTheClass").ToString(); }
		}
		public string ClassTest_GetClassInfoFail
		{
			get { return this.TryFindResource("ClassTest_GetClassInfoFail").ToString(); }
		}
		public string ClassTest_PaperSaveFailed
		{
			get { return this.TryFindResource("ClassTest_PaperSaveFailed").ToString(); }
		}
		public string ClassTest_CannotFindAnswerDataForQuestion
		{
			get { return this.TryFindResource("ClassTest_CannotFindAnswerDataForQuestion").ToString(); }
		}
		public string ClassTest_UpcomingEmptyAnswerData
		{
			get { return this.TryFindResource("ClassTest_UpcomingEmptyAnswerData").ToString(); }
		}
		public string ClassTest_NotFindBindedKeypad
		{
			get { return this.TryFindResource("ClassTest_NotFindBindedKeypad").ToString(); }
		}
		public string ClassTest_NotFindApplicableStudentInfo
		{
			get { return this.TryFindResource("ClassTest_NotFindApplicableStudentInfo").ToString(); }
		}
		public string ClassTest_GetApplicableInfoFailed
		{
			get { return this.TryFindResource("ClassTest_GetApplicableInfoFailed").ToString(); }
		}
		#endregion
    }
}
