// Stand-in for the host's user selection: a preselection the host sets, and picks answering what the host queued.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Element }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public class Selection
    {
        private readonly Document _document;
        private List<ElementId> _ids = new List<ElementId>();

        internal Selection(Document document) { _document = document; }

        /// <summary>
        /// What the user will pick, in order, as the host queues it: a reference to an element.
        /// A null ends a multiple pick, as the Finish button does.
        /// A pick with nothing queued is the user pressing Esc.
        /// </summary>
        public Queue<Reference> QueuedPicks { get; } = new Queue<Reference>();

        /// <summary>The selected elements that are still in the document.</summary>
        public ICollection<ElementId> GetElementIds() => _ids.Where(id => _document.GetElement(id) != null).ToList();

        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            if (elementIds == null) throw new Exceptions.ArgumentNullException("elementIds");
            if (elementIds.Any(id => _document.GetElement(id) == null)) throw new Exceptions.ArgumentException("An element id is not of the document.");
            _ids = elementIds.Distinct().ToList();
        }

        /// <summary>The next queued pick that the filter allows; a refused one is passed over; Esc when none is left.</summary>
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            Prompt(statusPrompt);
            while (QueuedPicks.Count > 0)
            {
                Reference picked = Allowed(QueuedPicks.Dequeue(), objectType, selectionFilter);
                if (picked != null) return picked;
            }
            throw new Exceptions.OperationCanceledException();
        }

        /// <summary>The queued picks up to the next null (Finish) that the filter allows; Esc when nothing is queued.</summary>
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            Prompt(statusPrompt);
            if (QueuedPicks.Count == 0) throw new Exceptions.OperationCanceledException();
            var picks = new List<Reference>();
            while (QueuedPicks.Count > 0 && QueuedPicks.Peek() != null)
            {
                Reference picked = Allowed(QueuedPicks.Dequeue(), objectType, selectionFilter);
                if (picked != null && !picks.Any(p => p.ElementId == picked.ElementId)) picks.Add(picked);
            }
            if (QueuedPicks.Count > 0) QueuedPicks.Dequeue();
            return picks;
        }

        private static void Prompt(string statusPrompt)
        {
            if (!string.IsNullOrEmpty(statusPrompt)) Console.WriteLine($"[Pick] {statusPrompt}");
        }

        /// <summary>
        /// The pick as the caller gets it, or null when refused: an element pick answers the whole
        /// element and asks the filter about the element only.
        /// </summary>
        private Reference Allowed(Reference queued, ObjectType objectType, ISelectionFilter filter)
        {
            Element element = queued == null ? null : _document.GetElement(queued.ElementId);
            Reference picked = element == null ? null : new Reference(element);
            if (picked != null && filter != null && !filter.AllowElement(element))
                picked = null;
            if (picked == null) Console.WriteLine($"[Pick] refused: {(element == null ? "no element" : $"{element.Id} \"{element.Name}\"")}");
            return picked;
        }
    }
}
