#pragma warning disable 1591

namespace RalmeNix.Projection.View {
    using RalmeNix.UIResources.Controls;
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// ProjectionStudentsView
    /// </summary>
    public partial class ProjectionStudentsView : System.Windows.Controls.UserControl {
        
        /// <summary>
        /// ProjectionStudentsView
        /// </summary>
        public ProjectionStudentsView() {
            this.InitializeComponent();
        }

        // The view model's commands run as the view's events happen: the seat list loads with the view,
        // and a seat's check box, ticked by the teacher or by the view model (random pick, server list),
        // adds or cancels that student's projection.
        private RalmeNix.Projection.ViewModel.ProjectionStudentsViewModel ViewModel {
            get { return DataContext as RalmeNix.Projection.ViewModel.ProjectionStudentsViewModel; }
        }

        private void ProjecttionStudents_OnLoaded(object sender, RoutedEventArgs e) {
            if (ViewModel != null) ViewModel.LoadCommand.Execute(null);
        }

        private void Student_OnChecked(object sender, RoutedEventArgs e) {
            if (ViewModel != null) ViewModel.StuCheckedCommand.Execute(((FrameworkElement)sender).DataContext);
        }

        private void Student_OnUnchecked(object sender, RoutedEventArgs e) {
            if (ViewModel != null) ViewModel.StuUnCheckedCommand.Execute(((FrameworkElement)sender).DataContext);
        }
    }
}

#pragma warning restore 1591
