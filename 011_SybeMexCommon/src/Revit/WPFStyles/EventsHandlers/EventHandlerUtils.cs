using System;
using System.Reflection;

namespace SybeMex.Revit.WPFStyles.EventsHandlers
{
    /// <summary>
    /// Event handlers that do not keep their listener alive.
    /// </summary>
    public static class EventHandlerUtils
    {
        /// <summary>
        /// A handler of the same delegate type that holds the listener weakly: while the listener
        /// lives it calls the given handler; once the listener is collected, the next event calls
        /// unregister with the weak handler instead. A handler without a listener (a static method)
        /// is answered as it is.
        /// </summary>
        public static TDelegate MakeWeakSpecial<TDelegate>(TDelegate handler, Action<TDelegate> unregister) where TDelegate : class
        {
            var strong = (Delegate)(object)handler;
            if (strong.Target == null)
            {
                return handler;
            }

            return new WeakHandler<TDelegate>(strong, unregister).Handler;
        }

        private sealed class WeakHandler<TDelegate> where TDelegate : class
        {
            private static readonly MethodInfo InvokeMethod = typeof(WeakHandler<TDelegate>).GetMethod(nameof(Invoke));

            private readonly WeakReference _listener;
            private readonly MethodInfo _method;
            private readonly Action<TDelegate> _unregister;

            public WeakHandler(Delegate strong, Action<TDelegate> unregister)
            {
                _listener = new WeakReference(strong.Target);
                _method = strong.Method;
                _unregister = unregister;
                Handler = (TDelegate)(object)Delegate.CreateDelegate(typeof(TDelegate), this, InvokeMethod);
            }

            public TDelegate Handler { get; }

            /// <summary>
            /// Bound to any handler type whose arguments are a sender and event arguments.
            /// </summary>
            public void Invoke(object sender, EventArgs e)
            {
                object listener = _listener.Target;
                if (listener != null)
                {
                    _method.Invoke(listener, new[] { sender, e });
                }
                else
                {
                    _unregister?.Invoke(Handler);
                }
            }
        }
    }
}
