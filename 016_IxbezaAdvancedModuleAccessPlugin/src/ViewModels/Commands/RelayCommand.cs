using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Ixbeza.AdvancedModuleAccessPlugin.ViewModels.Commands
{
    /// <summary>
    /// Command which relays its execution to an awaitable function of a view model.
    /// The UI asks the command again whether it can execute, when WPF suggests it and when an execution has finished.
    /// </summary>
    internal class RelayCommand : ICommand
    {
        private readonly Func<object, Task> _execute;
        private readonly Func<object, bool> _canExecute;

        /// <summary>
        /// Creates a command.
        /// </summary>
        /// <param name="execute">The function to be executed.</param>
        /// <param name="canExecute">The function which tells, whether the command can be executed (null: always).</param>
        public RelayCommand(Func<object, Task> execute, Func<object, bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        /// <summary>
        /// Event which is fired, when the result of CanExecute may have changed.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Returns, whether the command can be executed with the given parameter.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        /// <summary>
        /// Executes the command and lets the UI query the states of the commands again, when it has finished.
        /// </summary>
        public async void Execute(object parameter)
        {
            try
            {
                await _execute(parameter);
            }
            finally
            {
                CommandManager.InvalidateRequerySuggested();
            }
        }
    }
}
