using System;
using System.Windows.Input;

namespace SybeMex.Revit.WPFStyles.Base
{
    /// <summary>
    /// A command that runs the given action, when the optional rule allows it. It does not listen
    /// to the window's command manager, so a view model that holds one needs no window library.
    /// </summary>
    public class RelayCommandWithRS : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public RelayCommandWithRS(Action<object> execute) : this(execute, null)
        {
        }

        public RelayCommandWithRS(Action<object> execute, Func<object, bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        /// <summary>
        /// Runs the action, then tells the bound controls to ask CanExecute again, since the action
        /// may have changed what the rule sees.
        /// </summary>
        public void Execute(object parameter)
        {
            _execute(parameter);
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
