// Stand-in for the host's element geometry (Options, GeometryElement, GeometryInstance, Element.get_Geometry).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Options
    {
        public bool ComputeReferences { get; set; }
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> _objects;

        internal GeometryElement(IEnumerable<GeometryObject> objects) { _objects = objects.ToList(); }

        /// <summary>A copy with every object moved by the transform.</summary>
        public GeometryElement GetTransformed(Transform transform) =>
            new GeometryElement(_objects.Select(o => Transformed(o, transform)));

        internal static GeometryObject Transformed(GeometryObject o, Transform transform)
        {
            switch (o)
            {
                case Solid s: return s.Transformed(transform);
                case Curve c: return c.CreateTransformed(transform);
                case GeometryInstance g: return new GeometryInstance(g.Symbol, g.SymbolGeometry, transform.Multiply(g.Transform));
                case GeometryElement e: return e.GetTransformed(transform);
                default: return o;
            }
        }

        public IEnumerator<GeometryObject> GetEnumerator() => _objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A type's geometry (in the type's own coordinates) placed in the model by a transform.</summary>
    public class GeometryInstance : GeometryObject
    {
        internal GeometryInstance(ElementType symbol, GeometryElement symbolGeometry, Transform transform)
        {
            Symbol = symbol;
            SymbolGeometry = symbolGeometry;
            Transform = new Transform(transform);
        }

        public ElementType Symbol { get; }
        public GeometryElement SymbolGeometry { get; }
        public Transform Transform { get; }

        public GeometryElement GetSymbolGeometry() => SymbolGeometry.GetTransformed(Transform.Identity);
        public GeometryElement GetInstanceGeometry() => SymbolGeometry.GetTransformed(Transform);
        /// <summary>The instance geometry moved further by the given transform.</summary>
        public GeometryElement GetInstanceGeometry(Transform transform) => SymbolGeometry.GetTransformed(transform.Multiply(Transform));
    }

    public partial class Element
    {
        public virtual GeometryElement get_Geometry(Options options)
        {
            if (options == null) throw new Exceptions.ArgumentNullException("options");
            return new GeometryElement(BuildGeometry(options));
        }

        /// <summary>The face that a reference to a face of this element names; null for other references.</summary>
        public GeometryObject GetGeometryObjectFromReference(Reference reference) => reference?.ElementId == Id ? reference.Geometry : null;

        /// <summary>The element's geometry objects, in model coordinates; none unless the element's class gives some.</summary>
        internal virtual IEnumerable<GeometryObject> BuildGeometry(Options options) => Enumerable.Empty<GeometryObject>();
    }
}
