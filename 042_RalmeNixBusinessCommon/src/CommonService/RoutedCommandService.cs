/*
 * Registers a Delete command binding on the FrameworkElement class, so Delete is always executable
 * on any element. When executed, it broadcasts MSG_DELETESUBJECT through the messenger.
 */
#region

using System.Windows;
using System.Windows.Input;
using AddinService.Message;
using RalmeNix.Core;

#endregion

namespace RalmeNix.BusinessCommon.CommonService
{
    internal class RoutedCommandService
    {
        public static void InitCommand()
        {
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(
                                                                                                     ApplicationCommands.Delete,Executed,CanExecute));
        }

        private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
             e.CanExecute = true;
        }

        /// <summary>
        /// The sender and arguments are ignored; only the notification is sent.
        /// </summary>
        private static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(MindMapMsg.MSG_DELETESUBJECT);
        }
    }
}
