/*
 * Keeps radio buttons and their Tag in step. When a panel loads, each AiRadioButton inside it
 * whose Text equals its Tag is checked, and checking a radio copies its Text into its Tag.
 */
using System.Windows.Controls;
using System.Windows;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.UIHelper;
using RalmeNix.JsonModel.Topic.ModifyClassTeam;
using RalmeNix.JsonModel.PublicBaseClass;
using System;

namespace RalmeNix.PrepareCenter.View.Systems {
	/// <summary>
	///     EvalutionCtr.xaml 的交互逻辑
	/// </summary>
	public partial class EvalutionCtr : UserControl {
		public EvalutionCtr() {
			InitializeComponent();
        }

        private void spValue_Loaded(object sender, RoutedEventArgs e)
        {
            var control = sender as FrameworkElement;
            if(control != null)
            {
              var listrdo= VisualHelper.GetChildObjects<AiRadioButton>(control);
                // Buttons with a null Tag are skipped, so only buttons whose Tag already holds
                // their own Text start checked.
                this.Dispatcher.Invoke(new Action(() => {
                    for (int i = 0; i < listrdo.Count; i++)
                    {
                        if (listrdo[i].Tag!=null&&listrdo[i].Text== listrdo[i].Tag.ToString())
                        {
                            listrdo[i].IsChecked = true;
                        }
                    }
                }));
               
            }
        }

        private void AiRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var control = sender as AiRadioButton;
            if (control!=null)
            {
                // Storing Text in Tag lets spValue_Loaded check this button again when the panel
                // loads.
                control.Tag = control.Text;
            }
        }
    }
}
