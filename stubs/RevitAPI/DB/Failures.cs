// Stand-in for the host's failure handling (Autodesk.Revit.DB): failures posted during a
// transaction are handed to the transaction's preprocessor at commit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class FailureDefinitionId : IEquatable<FailureDefinitionId>
    {
        public FailureDefinitionId(Guid guid) { Guid = guid; }
        public Guid Guid { get; }
        public bool Equals(FailureDefinitionId other) => other is object && other.Guid == Guid;
        public override bool Equals(object obj) => Equals(obj as FailureDefinitionId);
        public override int GetHashCode() => Guid.GetHashCode();
        public static bool operator ==(FailureDefinitionId a, FailureDefinitionId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(FailureDefinitionId a, FailureDefinitionId b) => !(a == b);
    }

    public static class BuiltInFailures
    {
        public static class FamilyFailures
        {
            public static FailureDefinitionId CannotMakeTypeCB { get; } = new FailureDefinitionId(new Guid("6f1c2a4e-57d0-4b2a-9d7e-2f3b6c1a0e01"));
        }

        public static class GeneralFailures
        {
            public static FailureDefinitionId DuplicateValue { get; } = new FailureDefinitionId(new Guid("6f1c2a4e-57d0-4b2a-9d7e-2f3b6c1a0e02"));
        }
    }

    public enum FailureSeverity { None, Warning, Error, DocumentCorruption }

    public enum FailureProcessingResult { Continue, ProceedWithCommit, WaitForUserInput, ProceedWithRollBack }

    public enum FailureResolutionType { Invalid, Default, CreateElements, DeleteElements, SkipElements, MoveElements, FixElements, DetachElements, QuitEditMode, UnlockConstraints, SetValue, SaveDocument, ShowElements, Others }

    public class FailureMessage
    {
        public FailureMessage(FailureDefinitionId id) { DefinitionId = id; }
        internal FailureDefinitionId DefinitionId { get; }
        internal FailureSeverity Severity { get; private set; } = FailureSeverity.Warning;
        internal string Text { get; private set; } = "";
        internal List<ElementId> FailingElements { get; } = new List<ElementId>();

        public FailureMessage SetSeverity(FailureSeverity severity) { Severity = severity; return this; }
        public FailureMessage SetDescriptionText(string text) { Text = text; return this; }
        public FailureMessage SetFailingElement(ElementId id) { FailingElements.Add(id); return this; }
        public FailureMessage SetFailingElements(ICollection<ElementId> ids) { FailingElements.AddRange(ids); return this; }
    }

    public class FailureMessageAccessor
    {
        internal FailureMessageAccessor(FailureMessage message) { Message = message; }
        internal FailureMessage Message { get; }
        public FailureDefinitionId GetFailureDefinitionId() => Message.DefinitionId;
        public FailureSeverity GetSeverity() => Message.Severity;
        public string GetDescriptionText() => Message.Text;
        public ICollection<ElementId> GetFailingElementIds() => Message.FailingElements.ToList();
    }

    public class FailuresAccessor
    {
        private readonly Document _document;
        private readonly List<FailureMessageAccessor> _messages;

        internal FailuresAccessor(Document document)
        {
            _document = document;
            _messages = document.PostedFailures.Select(m => new FailureMessageAccessor(m)).ToList();
        }

        public Document GetDocument() => _document;
        public IList<FailureMessageAccessor> GetFailureMessages() => _messages.ToList();
        public IList<FailureMessageAccessor> GetFailureMessages(FailureSeverity severity) => _messages.Where(m => m.GetSeverity() == severity).ToList();
        /// <summary>The stand-in resolves nothing on its own, so no resolution was ever attempted.</summary>
        public IList<FailureResolutionType> GetAttemptedResolutionTypes(FailureMessageAccessor message) => new List<FailureResolutionType>();
        public FailureSeverity GetSeverity() => _messages.Select(m => m.GetSeverity()).DefaultIfEmpty(FailureSeverity.None).Max();

        public void DeleteWarning(FailureMessageAccessor message)
        {
            if (message.GetSeverity() == FailureSeverity.Warning) Remove(message);
        }

        public void DeleteAllWarnings()
        {
            foreach (var m in _messages.Where(m => m.GetSeverity() == FailureSeverity.Warning).ToList()) Remove(m);
        }

        public void ResolveFailure(FailureMessageAccessor message) => Remove(message);

        private void Remove(FailureMessageAccessor message)
        {
            _messages.Remove(message);
            _document.PostedFailures.Remove(message.Message);
        }
    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public class FailureHandlingOptions
    {
        internal IFailuresPreprocessor Preprocessor { get; private set; }
        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) { Preprocessor = preprocessor; return this; }
        public FailureHandlingOptions SetClearAfterRollback(bool clear) => this;
        public FailureHandlingOptions SetForcedModalHandling(bool forced) => this;
        public FailureHandlingOptions SetDelayedMiniWarnings(bool delayed) => this;
    }

    internal static class FailureProcessing
    {
        /// <summary>False when the transaction must roll back.</summary>
        public static bool Process(Document document, FailureHandlingOptions options)
        {
            if (document.PostedFailures.Count == 0) return true;
            if (options.Preprocessor != null)
            {
                var result = options.Preprocessor.PreprocessFailures(new FailuresAccessor(document));
                if (result == FailureProcessingResult.ProceedWithRollBack) return false;
            }
            // What the preprocessor left: warnings are shown and kept, errors undo the transaction.
            foreach (var m in document.PostedFailures) Console.WriteLine($"[{m.Severity}] {m.Text}");
            return document.PostedFailures.All(m => m.Severity == FailureSeverity.Warning);
        }
    }
}
