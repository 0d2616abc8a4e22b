// Stand-in for the host's exception classes (Autodesk.Revit.Exceptions).
using System;

namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.Exception
    {
        public ApplicationException(string message) : base(message) { }
    }

    public class ArgumentException : ApplicationException
    {
        public ArgumentException(string message) : base(message) { }
    }

    public class ArgumentNullException : ArgumentException
    {
        public ArgumentNullException(string message) : base(message) { }
    }

    public class ArgumentOutOfRangeException : ArgumentException
    {
        public ArgumentOutOfRangeException(string message) : base(message) { }
    }

    public class ArgumentsInconsistentException : ArgumentException
    {
        public ArgumentsInconsistentException(string message) : base(message) { }
    }

    /// <summary>Thrown when the host's geometry kernel fails on its own account.</summary>
    public class InternalException : ApplicationException
    {
        public InternalException(string message) : base(message) { }
    }

    public class ModificationOutsideTransactionException : ApplicationException
    {
        public ModificationOutsideTransactionException() : base("Attempt to modify the model outside of transaction.") { }
    }

    /// <summary>Thrown when the user cancels a pick (Esc).</summary>
    public class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException() : base("The user aborted the pick operation.") { }
    }
}
