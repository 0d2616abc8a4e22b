using System;
using System.Reflection;

namespace SybeMex.Revit.WPFStyles.EventsHandlers.WeakAction
{
    /// <summary>
    /// An action that does not keep its listener alive: once the listener is collected, Execute
    /// does nothing.
    /// </summary>
    public class WeakAction<T>
    {
        private readonly WeakReference _target;
        private readonly MethodInfo _method;
        private readonly Action<T> _static;

        public WeakAction(Action<T> action)
        {
            if (action.Target == null)
            {
                _static = action;
            }
            else
            {
                _target = new WeakReference(action.Target);
                _method = action.Method;
            }
        }

        /// <summary>
        /// Runs the action on its listener; false when the listener is gone.
        /// </summary>
        public bool Execute(T parameter)
        {
            if (_static != null)
            {
                _static(parameter);
                return true;
            }

            object target = _target.Target;
            if (target == null)
            {
                return false;
            }

            _method.Invoke(target, new object[] { parameter });
            return true;
        }
    }
}
