// Stand-in for the host's document (Autodesk.Revit.DB.Document): an in-memory set of elements,
// changed only inside transactions that keep an undo log, so that a roll-back really undoes.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public class Document
    {
        private readonly SortedDictionary<int, Element> _elements = new SortedDictionary<int, Element>();
        private readonly Dictionary<string, Element> _byUniqueId = new Dictionary<string, Element>();
        private readonly List<Action> _undoLog = new List<Action>();
        private readonly List<UndoMark> _openSubTransactions = new List<UndoMark>();
        private bool _transactionOpen;
        private int _nextId = 100000;
        private bool _loading;

        internal readonly List<FailureMessage> PostedFailures = new List<FailureMessage>();
        internal readonly HashSet<ElementId> Added = new HashSet<ElementId>();
        /// <summary>The parameters changed on each modified element.</summary>
        internal readonly Dictionary<ElementId, HashSet<ElementId>> ChangedParameters = new Dictionary<ElementId, HashSet<ElementId>>();

        public Document(Application application = null)
        {
            Application = application;
            Create = new Creation.Document(this);
        }

        public Application Application { get; }

        /// <summary>The document's settings: its categories.</summary>
        public Settings Settings { get; } = new Settings();
        public Creation.Document Create { get; }
        public string Title { get; set; } = "";
        public bool IsModifiable => _transactionOpen;
        public View ActiveView { get; set; }

        public Element GetElement(ElementId id) =>
            id is object && _elements.TryGetValue(id.IntegerValue, out var e) ? e : null;

        public Element GetElement(string uniqueId) =>
            uniqueId != null && _byUniqueId.TryGetValue(uniqueId, out var e) ? e : null;

        public Element GetElement(Reference reference) => reference == null ? null : GetElement(reference.ElementId);

        internal IEnumerable<Element> AllElements => _elements.Values;

        /// <summary>Adds a new element to the model (inside a transaction, or while a model file loads).</summary>
        public T AddElement<T>(T element) where T : Element
        {
            int id = _nextId++;
            element.Document = this;
            element.Id = new ElementId(id);
            if (element.Location is LocationCurve lc) lc.Curve.Reference = new Reference(element.Id);
            Modify(() =>
            {
                _elements.Remove(id);
                _byUniqueId.Remove(element.UniqueId);
                Added.Remove(element.Id);
            });
            _elements[id] = element;
            _byUniqueId[element.UniqueId] = element;
            if (!_loading) Added.Add(element.Id);
            return element;
        }

        public ICollection<ElementId> Delete(ElementId id) => Delete(new List<ElementId> { id });

        public ICollection<ElementId> Delete(ICollection<ElementId> ids)
        {
            var deleted = new List<ElementId>();
            var queue = new Queue<ElementId>(ids);
            while (queue.Count > 0)
            {
                ElementId id = queue.Dequeue();
                // An id that names no element is skipped without error here, whereas the host's
                // Delete throws for an id that is not in the document.
                if (!(GetElement(id) is Element e)) continue;
                if (deleted.Contains(id)) continue;
                Modify(() =>
                {
                    _elements[id.IntegerValue] = e;
                    _byUniqueId[e.UniqueId] = e;
                });
                _elements.Remove(id.IntegerValue);
                _byUniqueId.Remove(e.UniqueId);
                deleted.Add(id);
                foreach (Element dependent in _elements.Values.Where(x => x.DependsOn(id)).ToList()) queue.Enqueue(dependent.Id);
            }
            return deleted;
        }

        /// <summary>
        /// This stub does nothing here, whereas the host recomputes the model's dependent data and
        /// geometry when asked to regenerate.
        /// </summary>
        public void Regenerate() { }

        /// <summary>Changes with every committed transaction.</summary>
        internal Guid VersionGuid { get; set; } = Guid.NewGuid();

        public static DocumentVersion GetDocumentVersion(Document document) => new DocumentVersion(document.VersionGuid);

        /// <summary>The first type of the category, else the invalid id.</summary>
        public ElementId GetDefaultFamilyTypeId(ElementId categoryId) =>
            _elements.Values.OfType<ElementType>().FirstOrDefault(e => e.Category?.Id == categoryId)?.Id ?? ElementId.InvalidElementId;

        /// <summary>Posts a failure that the open transaction handles at commit.</summary>
        public FailureMessageKey PostFailure(FailureMessage message)
        {
            PostedFailures.Add(message);
            return new FailureMessageKey();
        }

        #region Undo log

        /// <summary>Records how to undo a change; refuses changes outside a transaction.</summary>
        internal void Modify(Action undo)
        {
            if (_loading) return;
            if (!_transactionOpen) throw new Exceptions.ModificationOutsideTransactionException();
            _undoLog.Add(undo);
        }

        internal void NoteModified(ElementId id, ElementId parameterId)
        {
            if (_loading || Added.Contains(id)) return;
            if (!ChangedParameters.TryGetValue(id, out var set)) ChangedParameters[id] = set = new HashSet<ElementId>();
            set.Add(parameterId);
        }

        internal class UndoMark { public int Position; }

        internal void BeginTransaction()
        {
            if (_transactionOpen) throw new System.InvalidOperationException("A transaction is already open in this document.");
            _transactionOpen = true;
        }

        /// <summary>
        /// Ends the transaction. Its changes are kept or undone; a sub-transaction still open keeps
        /// its place and can undo only what comes after.
        /// </summary>
        internal void EndTransaction(bool commit)
        {
            if (!commit) UndoTo(0);
            _undoLog.Clear();
            _openSubTransactions.ForEach(m => m.Position = 0);
            _transactionOpen = false;
        }

        internal UndoMark BeginSubTransaction()
        {
            if (!_transactionOpen) throw new System.InvalidOperationException("A sub-transaction needs an open transaction.");
            var mark = new UndoMark { Position = _undoLog.Count };
            _openSubTransactions.Add(mark);
            return mark;
        }

        /// <summary>Ends a sub-transaction; a roll-back undoes what was changed since it started.</summary>
        internal void EndSubTransaction(UndoMark mark, bool commit)
        {
            if (!commit) UndoTo(Math.Min(mark.Position, _undoLog.Count));
            _openSubTransactions.Remove(mark);
        }

        private void UndoTo(int position)
        {
            for (int i = _undoLog.Count - 1; i >= position; i--) _undoLog[i]();
            _undoLog.RemoveRange(position, _undoLog.Count - position);
        }

        internal void ClearChanges()
        {
            PostedFailures.Clear();
            Added.Clear();
            ChangedParameters.Clear();
        }

        /// <summary>Runs a build step of the model file reader with no transaction and no undo.</summary>
        internal void Load(Action build)
        {
            _loading = true;
            try { build(); }
            finally { _loading = false; }
        }

        #endregion
    }

    public class FailureMessageKey { }

    public class Settings
    {
        internal Settings() { }

        public Categories Categories { get; } = new Categories();
    }

    public class Categories
    {
        internal Categories() { }

        public Category this[BuiltInCategory category] => Category.Of(category);
    }

    public class DocumentVersion
    {
        internal DocumentVersion(Guid guid) { VersionGUID = guid; }
        public Guid VersionGUID { get; }
    }

    public partial class Element
    {
        /// <summary>True when this element cannot live without the given one (a host, a type).</summary>
        internal virtual bool DependsOn(ElementId id) => false;
    }

    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed }

    public class Transaction : IDisposable
    {
        private readonly Document _document;
        private FailureHandlingOptions _options = new FailureHandlingOptions();
        private TransactionStatus _status = TransactionStatus.Uninitialized;

        public Transaction(Document document) { _document = document; }

        /// <summary>
        /// The name is ignored in this stub, whereas the host keeps it as the transaction's name.
        /// </summary>
        public Transaction(Document document, string name) : this(document) { }

        public bool HasStarted() => _status == TransactionStatus.Started;

        public FailureHandlingOptions GetFailureHandlingOptions() => _options;
        public void SetFailureHandlingOptions(FailureHandlingOptions options) => _options = options;

        /// <summary>
        /// The name is ignored here too, whereas the host uses it as the transaction's name.
        /// </summary>
        public TransactionStatus Start(string name) => Start();

        public TransactionStatus Start()
        {
            _document.BeginTransaction();
            _document.ClearChanges();
            return _status = TransactionStatus.Started;
        }

        public TransactionStatus Commit() => Commit(_options);

        public TransactionStatus Commit(FailureHandlingOptions options)
        {
            if (_status != TransactionStatus.Started) throw new System.InvalidOperationException("The transaction has not been started.");
            UpdaterRegistry.Run(_document);
            if (!FailureProcessing.Process(_document, options))
            {
                _document.EndTransaction(false);
                _document.ClearChanges();
                return _status = TransactionStatus.RolledBack;
            }
            _document.EndTransaction(true);
            _document.ClearChanges();
            _document.VersionGuid = Guid.NewGuid();
            return _status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            if (_status != TransactionStatus.Started) throw new System.InvalidOperationException("The transaction has not been started.");
            _document.EndTransaction(false);
            _document.ClearChanges();
            return _status = TransactionStatus.RolledBack;
        }

        public void Dispose()
        {
            if (_status == TransactionStatus.Started) RollBack();
        }
    }

    public class SubTransaction : IDisposable
    {
        private readonly Document _document;
        private TransactionStatus _status = TransactionStatus.Uninitialized;
        private Document.UndoMark _mark;

        public SubTransaction(Document document) { _document = document; }

        public bool HasStarted() => _status == TransactionStatus.Started;

        public TransactionStatus Start()
        {
            _mark = _document.BeginSubTransaction();
            return _status = TransactionStatus.Started;
        }

        /// <summary>
        /// A sub-transaction that was never started commits here without error and reports
        /// Committed, whereas the host refuses to commit one that has not been started.
        /// </summary>
        public TransactionStatus Commit()
        {
            _document.EndSubTransaction(_mark, true);
            return _status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            _document.EndSubTransaction(_mark, false);
            return _status = TransactionStatus.RolledBack;
        }

        public void Dispose()
        {
            if (_status == TransactionStatus.Started) RollBack();
        }
    }

    public class FilteredElementCollector : IEnumerable<Element>, IDisposable
    {
        private IEnumerable<Element> _elements;

        public FilteredElementCollector(Document document)
        {
            _elements = document.AllElements;
        }

        public FilteredElementCollector(Document document, ElementId viewId)
        {
            _elements = document.AllElements.Where(e => !(e is ElementType) && !(e is View)
                && (e.OwnerViewId == ElementId.InvalidElementId || e.OwnerViewId == viewId)
                && !(document.GetElement(viewId) is View v && v.IsHidden(e.Id)));
        }

        private FilteredElementCollector Where(Func<Element, bool> predicate)
        {
            _elements = _elements.Where(predicate);
            return this;
        }

        public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);
        public FilteredElementCollector OfCategory(BuiltInCategory category) => Where(e => e.Category?.BuiltInCategory == category);
        public FilteredElementCollector WherePasses(ElementFilter filter) => Where(filter.PassesFilter);

        /// <summary>
        /// This stub hands out elements even when no filter has been applied, whereas the host
        /// refuses to extract or iterate elements from a collector with no filter.
        /// </summary>
        public IList<Element> ToElements() => _elements.ToList();
        public ICollection<ElementId> ToElementIds() => _elements.Select(e => e.Id).ToList();
        public ElementId FirstElementId() => _elements.FirstOrDefault()?.Id ?? ElementId.InvalidElementId;

        public void Dispose() { }

        public IEnumerator<Element> GetEnumerator() => _elements.ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class ElementFilter
    {
        public abstract bool PassesFilter(Element element);
    }

    public class ElementClassFilter : ElementFilter
    {
        private readonly Type _type;
        public ElementClassFilter(Type type) { _type = type; }
        public override bool PassesFilter(Element element) => _type.IsInstanceOfType(element);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        private readonly BuiltInCategory _category;
        public ElementCategoryFilter(BuiltInCategory category) { _category = category; }
        public override bool PassesFilter(Element element) => element.Category?.BuiltInCategory == _category;
    }

    public class ExclusionFilter : ElementFilter
    {
        private readonly HashSet<ElementId> _ids;
        public ExclusionFilter(ICollection<ElementId> ids) { _ids = new HashSet<ElementId>(ids); }
        public override bool PassesFilter(Element element) => !_ids.Contains(element.Id);
    }
}
