using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace SybeMex.Revit.WPFStyles.Base
{
    /// <summary>
    /// A command that runs the given action, when the optional rule allows it. It does not listen
    /// to the window library's command manager, so a view model that holds one needs no window
    /// library; a window tells the commands to ask their rules again through
    /// RaiseRequerySuggested.
    /// </summary>
    public class RelayCommandWithRS : ICommand
    {
        /// <summary>
        /// Every command made and not yet collected, held weakly so that a closed window's view
        /// models can go.
        /// </summary>
        private static readonly List<WeakReference> Commands = new List<WeakReference>();

        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public RelayCommandWithRS(Action<object> execute) : this(execute, null)
        {
        }

        public RelayCommandWithRS(Action<object> execute, Func<object, bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
            lock (Commands)
            {
                Commands.RemoveAll(x => !x.IsAlive);
                Commands.Add(new WeakReference(this));
            }
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        /// <summary>
        /// Runs the action, then has every command ask its rule again, since the action may have
        /// changed what the rules see.
        /// </summary>
        public void Execute(object parameter)
        {
            _execute(parameter);
            RaiseRequerySuggested();
        }

        /// <summary>
        /// Tells the controls of every live command to ask CanExecute again, as after a change of
        /// selection.
        /// </summary>
        public static void RaiseRequerySuggested()
        {
            List<RelayCommandWithRS> commands;
            lock (Commands)
            {
                commands = new List<RelayCommandWithRS>();
                foreach (var reference in Commands)
                {
                    if (reference.Target is RelayCommandWithRS command)
                    {
                        commands.Add(command);
                    }
                }
            }

            foreach (var command in commands)
            {
                command.CanExecuteChanged?.Invoke(command, EventArgs.Empty);
            }
        }
    }
}
