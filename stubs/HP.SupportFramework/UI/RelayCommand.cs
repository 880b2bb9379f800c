// Stand-in for the maker's support framework, which can't be had: a command that calls an action.
using System;
using System.Windows.Input;

namespace HP.SupportFramework.UI.ViewModel
{
    public class RelayCommand : ICommand
    {
        private Action<object> _execute;

        public RelayCommand(Action<object> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
