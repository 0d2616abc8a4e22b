// Stand-in for the host's views, references and annotation (Autodesk.Revit.DB and
// Autodesk.Revit.Creation): dimensions measure the distance between their references.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewType { Undefined, FloorPlan, CeilingPlan, Elevation, ThreeD, Section, DraftingView, Detail }

    public enum TemporaryViewMode { TemporaryHideIsolate }

    public class View : Element
    {
        private readonly HashSet<ElementId> _hidden = new HashSet<ElementId>();

        public ViewType ViewType { get; internal set; } = ViewType.FloorPlan;

        /// <summary>A view's name is its own in the document: a name that another view has is refused.</summary>
        public override string Name
        {
            get => base.Name;
            set
            {
                if (Document != null && Document.AllElements.OfType<View>().Any(v => v != this && v.Name == value))
                    throw new Exceptions.ArgumentException($"The name \"{value}\" is already in use.");
                base.Name = value;
            }
        }
        public XYZ ViewDirection { get; internal set; } = XYZ.BasisZ;
        public int Scale { get; set; } = 100;

        /// <summary>Temporary hiding and isolation: display state, not part of the model, so no transaction undoes it.</summary>
        private readonly HashSet<ElementId> _temporaryHidden = new HashSet<ElementId>();
        private HashSet<ElementId> _isolated;

        /// <summary>Hidden in the view, for good or for now (hidden, or left out of an isolation).</summary>
        public bool IsHidden(ElementId id) => _hidden.Contains(id) || _temporaryHidden.Contains(id) || _isolated != null && !_isolated.Contains(id);

        public void HideElementsTemporary(ICollection<ElementId> ids) => _temporaryHidden.UnionWith(ids);

        /// <summary>Shows only the given elements; within an isolation, only those of them already shown.</summary>
        public void IsolateElementsTemporary(ICollection<ElementId> ids)
        {
            if (_isolated == null) _isolated = new HashSet<ElementId>(ids);
            else _isolated.IntersectWith(ids);
        }

        public void DisableTemporaryViewMode(TemporaryViewMode mode)
        {
            _temporaryHidden.Clear();
            _isolated = null;
        }

        public void HideElements(ICollection<ElementId> ids)
        {
            var added = ids.Where(_hidden.Add).ToList();
            Document.Modify(() => added.ForEach(i => _hidden.Remove(i)));
        }

        public void UnhideElements(ICollection<ElementId> ids)
        {
            var removed = ids.Where(_hidden.Remove).ToList();
            Document.Modify(() => removed.ForEach(i => _hidden.Add(i)));
        }
    }

    public class ViewPlan : View { }
    public class View3D : View { }

    public class Reference
    {
        public Reference(Element element) : this(element.Id) { }
        internal Reference(ElementId id) { ElementId = id; }

        public ElementId ElementId { get; }
        /// <summary>The point that a dimension measures from: an end point or a point of the face.</summary>
        internal XYZ Point { get; set; }
        internal GeometryObject Geometry { get; set; }
        /// <summary>For a face, its place among the faces of its element's geometry; else -1.</summary>
        internal int FaceIndex { get; set; } = -1;

        /// <summary>The element's unique id, and for a face its index and "SURFACE".</summary>
        public string ConvertToStableRepresentation(Document document) =>
            document.GetElement(ElementId)?.UniqueId + (FaceIndex < 0 ? "" : $":{FaceIndex}:SURFACE");
    }

    public class ReferenceArray : List<Reference>
    {
        public void Append(Reference reference) => Add(reference);
    }

    public class DimensionType : ElementType { }

    public class Dimension : Element
    {
        public Curve Curve { get; internal set; }
        public ReferenceArray References { get; internal set; }

        /// <summary>The measured distance along the dimension line; null for a multi-segment dimension.</summary>
        public double? Value => References.Count == 2 ? SegmentValue(0) : (double?)null;

        internal double SegmentValue(int i)
        {
            XYZ d = (Curve as Line).Direction;
            return Math.Abs((References[i + 1].Point - References[i].Point).DotProduct(d));
        }
    }

    public class IndependentTag : Element { }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public class Document
    {
        private readonly DB.Document _document;
        internal Document(DB.Document document) { _document = document; }

        public Dimension NewDimension(View view, Line line, ReferenceArray references) => NewDimension(view, line, references, null);

        public Dimension NewDimension(View view, Line line, ReferenceArray references, DimensionType dimensionType)
        {
            if (references.Count < 2 || references.Any(r => r.Point == null))
                throw new Exceptions.ArgumentException("The references are not geometric references.");
            var dimension = new Dimension
            {
                Curve = line, References = references, OwnerViewId = view.Id,
                Category = Category.Of(BuiltInCategory.OST_Dimensions)
            };
            dimension = _document.AddElement(dimension);
            dimension.SetTypeId(dimensionType?.Id ?? new FilteredElementCollector(_document).OfClass(typeof(DimensionType)).FirstElementId());
            return dimension;
        }
    }
}
