// Stand-in for the host's add-in entry points: commands, applications, and external events run when the host idles.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    /// <summary>What the host hands a command: the application.</summary>
    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application)
        {
            Application = application;
        }

        public UIApplication Application { get; }
    }

    /// <summary>Elements a command names back to the host, for example those a failure is about.</summary>
    public class ElementSet : IEnumerable<Element>
    {
        private readonly List<Element> _elements = new List<Element>();
        public IEnumerator<Element> GetEnumerator() => _elements.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public enum ExternalEventRequest { Accepted, Pending }

    public class ExternalEvent
    {
        private static readonly List<ExternalEvent> Raised = new List<ExternalEvent>();
        private readonly IExternalEventHandler _handler;

        private ExternalEvent(IExternalEventHandler handler) { _handler = handler; }

        public static ExternalEvent Create(IExternalEventHandler handler) =>
            new ExternalEvent(handler ?? throw new Exceptions.ArgumentNullException("handler"));

        /// <summary>Asks for the handler to run when the host next idles; Pending when it is already waiting.</summary>
        public ExternalEventRequest Raise()
        {
            if (Raised.Contains(this)) return ExternalEventRequest.Pending;
            Raised.Add(this);
            return ExternalEventRequest.Accepted;
        }

        /// <summary>Runs the events raised so far; events raised by a handler wait for the next idle.</summary>
        internal static int RunRaised(UIApplication application)
        {
            var due = Raised.ToList();
            Raised.Clear();
            foreach (ExternalEvent e in due) e._handler.Execute(application);
            return due.Count;
        }
    }
}
