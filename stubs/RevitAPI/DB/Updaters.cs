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

    /// <summary>What a trigger reacts to: added elements, a changed parameter, or any change.</summary>
    public class ChangeType
    {
        private enum Kind { Addition, Parameter, Any }

        private readonly Kind _kind;
        private readonly ElementId _parameterId;

        private ChangeType(Kind kind, ElementId parameterId = null)
        {
            _kind = kind;
            _parameterId = parameterId;
        }

        internal static ChangeType Addition() => new ChangeType(Kind.Addition);
        internal static ChangeType OfParameter(ElementId id) => new ChangeType(Kind.Parameter, id ?? throw new Exceptions.ArgumentNullException("parameterId"));
        internal static ChangeType Any() => new ChangeType(Kind.Any);

        internal bool MatchesAddition => _kind != Kind.Parameter;
        internal bool MatchesDeletion => _kind == Kind.Any;

        internal bool MatchesModification(Document document, ElementId id) =>
            _kind == Kind.Any || _kind == Kind.Parameter
            && document.ChangedParameters.TryGetValue(id, out var changed) && changed.Contains(_parameterId);
    }

    public partial class Element
    {
        public static ChangeType GetChangeTypeElementAddition() => ChangeType.Addition();
        public static ChangeType GetChangeTypeParameter(ElementId parameterId) => ChangeType.OfParameter(parameterId);
        public static ChangeType GetChangeTypeAny() => ChangeType.Any();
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
        private readonly List<ElementId> _added, _modified, _deleted;

        internal UpdaterData(Document document, List<ElementId> added, List<ElementId> modified, List<ElementId> deleted)
        {
            _document = document;
            _added = added;
            _modified = modified;
            _deleted = deleted;
        }

        public Document GetDocument() => _document;
        public ICollection<ElementId> GetAddedElementIds() => _added.ToList();
        public ICollection<ElementId> GetModifiedElementIds() => _modified.ToList();
        public ICollection<ElementId> GetDeletedElementIds() => _deleted.ToList();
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

        public static void RemoveAllTriggers(UpdaterId id) => Get(id).Triggers.Clear();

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
                var modified = document.Modified.Where(id => document.GetElement(id) is Element e
                    && entry.Triggers.Any(t => t.Change.MatchesModification(document, id) && t.Filter.PassesFilter(e))).OrderBy(id => id).ToList();
                var deleted = document.DeletedElements.Where(d => document.GetElement(d.Key) == null && !document.Added.Contains(d.Key)
                    && entry.Triggers.Any(t => t.Change.MatchesDeletion && t.Filter.PassesFilter(d.Value))).Select(d => d.Key).OrderBy(id => id).ToList();
                if (added.Count + modified.Count + deleted.Count == 0) continue;
                try
                {
                    entry.Updater.Execute(new UpdaterData(document, added, modified, deleted));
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
