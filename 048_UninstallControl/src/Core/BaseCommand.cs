using System;
using System.Windows.Input;

namespace Core
{
    /// <summary>
    /// A command that always may run and runs its action.
    /// </summary>
    public class BaseCommand : ICommand
    {
        private readonly Action _execute;

        public BaseCommand(Action execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
