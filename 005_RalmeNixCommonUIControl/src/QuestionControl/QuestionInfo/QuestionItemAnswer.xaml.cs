/*
 * Code-behind that only builds the control's XAML-defined tree in its constructor and adds no
 * behavior.
 */
using RalmeNix.CommonUIControl.QuestionControl.Core;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.CommonUIControl.QuestionControl.QuestionInfo
{
    public partial class QuestionItemAnswer
    {
        public QuestionItemAnswer()
        {
            InitializeComponent();
        }
    }
}
