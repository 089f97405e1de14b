using System;
using System.Windows.Input;

namespace RalmeNix.LaunchMVVM.Command
{
    /// <summary>
    /// Command that runs an action and asks an optional predicate whether it may run. With a
    /// predicate it follows WPF's CommandManager.RequerySuggested, so CanExecute is asked again
    /// whenever WPF requeries (CommandManager.InvalidateRequerySuggested).
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute = null)
        {
            if (execute == null) throw new ArgumentNullException("execute");
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { if (_canExecute != null) CommandRequery.Add(value); }
            remove { if (_canExecute != null) CommandRequery.Remove(value); }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter)) _execute();
        }
    }

    /// <summary>
    /// Command whose action takes the command parameter as T; a null parameter arrives as default(T).
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            if (execute == null) throw new ArgumentNullException("execute");
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { if (_canExecute != null) CommandRequery.Add(value); }
            remove { if (_canExecute != null) CommandRequery.Remove(value); }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(Cast(parameter));
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter)) _execute(Cast(parameter));
        }

        private static T Cast(object parameter)
        {
            return parameter == null ? default(T) : (T)parameter;
        }
    }
}
