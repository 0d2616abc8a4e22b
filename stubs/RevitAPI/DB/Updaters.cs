// Stand-in for the host's model updaters: registered updaters run at each commit for the changes their triggers match.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>The identity of an add-in, as its manifest gives it.</summary>
    public class AddInId : IEquatable<AddInId>
    {
        private readonly Guid _guid;
        public AddInId(Guid guid) { _guid = guid; }
        public bool Equals(AddInId other) => other is object && other._guid == _guid;
        public override bool Equals(object obj) => Equals(obj as AddInId);
        public override int GetHashCode() => _guid.GetHashCode();
    }

    public class UpdaterId : IEquatable<UpdaterId>
    {
        public UpdaterId(AddInId addInId, Guid guid)
        {
            AddInId = addInId ?? throw new Exceptions.ArgumentNullException("addInId");
            Guid = guid;
        }

        private AddInId AddInId { get; }
        private Guid Guid { get; }
        public bool Equals(UpdaterId other) => other is object && other.AddInId.Equals(AddInId) && other.Guid == Guid;
        public override bool Equals(object obj) => Equals(obj as UpdaterId);
        public override int GetHashCode() => AddInId.GetHashCode() ^ Guid.GetHashCode();
    }

    /// <summary>The order in which updaters run at a commit: lower values first.</summary>
    public enum ChangePriority { GridsLevelsReferencePlanes = 0 }

    /// <summary>What a trigger reacts to: added elements, or a changed parameter.</summary>
    public class ChangeType
    {
        private enum Kind { Addition, Parameter }

        private readonly Kind _kind;
        private readonly ElementId _parameterId;

        private ChangeType(Kind kind, ElementId parameterId = null)
        {
            _kind = kind;
            _parameterId = parameterId;
        }

        internal static ChangeType Addition() => new ChangeType(Kind.Addition);
        internal static ChangeType OfParameter(ElementId id) => new ChangeType(Kind.Parameter, id ?? throw new Exceptions.ArgumentNullException("parameterId"));

        internal bool MatchesAddition => _kind == Kind.Addition;

        internal bool MatchesModification(Document document, ElementId id) =>
            _kind == Kind.Parameter
            && document.ChangedParameters.TryGetValue(id, out var changed) && changed.Contains(_parameterId);
    }

    public partial class Element
    {
        public static ChangeType GetChangeTypeElementAddition() => ChangeType.Addition();
        public static ChangeType GetChangeTypeParameter(ElementId parameterId) => ChangeType.OfParameter(parameterId);
    }

    public interface IUpdater
    {
        void Execute(UpdaterData data);
        string GetAdditionalInformation();
        ChangePriority GetChangePriority();
        UpdaterId GetUpdaterId();
        string GetUpdaterName();
    }

    /// <summary>The changes of one commit that an updater's triggers matched.</summary>
    public class UpdaterData
    {
        private readonly Document _document;
        private readonly List<ElementId> _added;

        internal UpdaterData(Document document, List<ElementId> added)
        {
            _document = document;
            _added = added;
        }

        public Document GetDocument() => _document;
        public ICollection<ElementId> GetAddedElementIds() => _added.ToList();
    }

    /// <summary>The updaters of the session, each with its triggers (a filter and a change type).</summary>
    public static class UpdaterRegistry
    {
        private sealed class Entry
        {
            public IUpdater Updater;
            public readonly List<(ElementFilter Filter, ChangeType Change)> Triggers = new List<(ElementFilter, ChangeType)>();
        }

        private static readonly List<Entry> Entries = new List<Entry>();

        private static Entry Find(UpdaterId id) => Entries.FirstOrDefault(e => e.Updater.GetUpdaterId().Equals(id));

        private static Entry Get(UpdaterId id) => Find(id) ?? throw new Exceptions.ArgumentException("The updater is not registered.");

        public static bool IsUpdaterRegistered(UpdaterId id) => Find(id) != null;

        /// <summary>An optional updater may be missing when a document opens; the stand-in keeps no such record.</summary>
        public static void RegisterUpdater(IUpdater updater, bool isOptional)
        {
            if (updater == null) throw new Exceptions.ArgumentNullException("updater");
            if (IsUpdaterRegistered(updater.GetUpdaterId())) throw new Exceptions.ArgumentException("The updater is already registered.");
            Entries.Add(new Entry { Updater = updater });
        }

        public static void UnregisterUpdater(UpdaterId id) => Entries.Remove(Get(id));

        public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change)
        {
            if (filter == null) throw new Exceptions.ArgumentNullException("filter");
            if (change == null) throw new Exceptions.ArgumentNullException("change");
            Get(id).Triggers.Add((filter, change));
        }

        /// <summary>
        /// Runs, at a commit, each updater (by priority, then in order of registration) whose
        /// triggers match a change made since the transaction started; changes made by an updater
        /// are part of the transaction and are seen by the updaters after it. An updater that
        /// throws posts an error, so the transaction rolls back.
        /// </summary>
        internal static void Run(Document document)
        {
            foreach (Entry entry in Entries.OrderBy(e => (int)e.Updater.GetChangePriority()).ToList())
            {
                var added = document.Added.Where(id => document.GetElement(id) is Element e
                    && entry.Triggers.Any(t => t.Change.MatchesAddition && t.Filter.PassesFilter(e))).OrderBy(id => id).ToList();
                bool modified = document.ChangedParameters.Keys.Any(id => document.GetElement(id) is Element e
                    && entry.Triggers.Any(t => t.Change.MatchesModification(document, id) && t.Filter.PassesFilter(e)));
                if (added.Count == 0 && !modified) continue;
                try
                {
                    entry.Updater.Execute(new UpdaterData(document, added));
                }
                catch (Exception ex)
                {
                    document.PostFailure(new FailureMessage(UpdaterFailed).SetSeverity(FailureSeverity.Error)
                        .SetDescriptionText($"The updater {entry.Updater.GetUpdaterName()} failed: {ex.Message}"));
                }
            }
        }

        private static readonly FailureDefinitionId UpdaterFailed = new FailureDefinitionId(new Guid("0b5e3f7a-2c41-4d8e-9a6f-3e1d7c9b2a10"));
    }
}
