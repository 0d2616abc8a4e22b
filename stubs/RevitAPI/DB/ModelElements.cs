// Stand-in for the host's model element classes (Autodesk.Revit.DB): levels, materials, wall
// types with compound layers, walls, families and their instances, spaces.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Level : Element
    {
        public double Elevation { get; internal set; }
        /// <summary>
        /// Always equal to Elevation in this stub; in Revit, ProjectElevation is measured from the
        /// project origin whatever the level's elevation base, so the two can differ.
        /// </summary>
        public double ProjectElevation => Elevation;
    }

    public class Material : Element { }

    public enum MaterialFunctionAssignment { None = 0, Structure = 1, Substrate = 2, Insulation = 3, Finish1 = 4, Finish2 = 5, Membrane = 100, StructuralDeck = 200 }

    public class CompoundStructureLayer
    {
        public CompoundStructureLayer(double width, MaterialFunctionAssignment function, ElementId materialId)
        {
            Width = width; Function = function; MaterialId = materialId;
        }

        public double Width { get; set; }
        public MaterialFunctionAssignment Function { get; set; }
        public ElementId MaterialId { get; set; } = ElementId.InvalidElementId;
        public int LayerId { get; internal set; }
    }

    public class CompoundStructure
    {
        private readonly List<CompoundStructureLayer> _layers;

        internal CompoundStructure(IList<CompoundStructureLayer> layers, int firstCore, int lastCore)
        {
            _layers = layers.ToList();
            for (int i = 0; i < _layers.Count; i++) _layers[i].LayerId = i;
            FirstCore = firstCore;
            LastCore = lastCore;
        }

        private int FirstCore { get; }
        private int LastCore { get; }

        /// <summary>Layers from the exterior side to the interior side.</summary>
        public IList<CompoundStructureLayer> GetLayers() => _layers.ToList();
        public double GetWidth() => _layers.Sum(l => l.Width);
        public double GetLayerWidth(int index) => _layers[index].Width;
        public int GetFirstCoreLayerIndex() => FirstCore;
        public int GetLastCoreLayerIndex() => LastCore;

        /// <summary>Distance from the exterior face to the exterior side of the layer.</summary>
        public double GetOffsetForLayer(int index) => _layers.Take(index).Sum(l => l.Width);
    }

    public class HostObjAttributes : ElementType
    {
        internal CompoundStructure Structure { get; set; }
        public CompoundStructure GetCompoundStructure() => Structure;
    }

    public enum WallKind { Unknown = -1, Basic = 0, Curtain = 1, Stacked = 2 }

    public class WallType : HostObjAttributes
    {
        public WallKind Kind { get; internal set; } = WallKind.Basic;
        public double Width => Structure?.GetWidth() ?? 0;
    }

    public class HostObject : Element
    {
        /// <summary>
        /// All four flags are ignored and the result is the ids of family instances whose Host is
        /// this element; in Revit the flags choose whether openings, shadows, embedded walls and
        /// shared embedded inserts are included.
        /// </summary>
        public IList<ElementId> FindInserts(bool addRectOpenings, bool includeShadows, bool includeEmbeddedWalls, bool includeSharedEmbeddedInserts) =>
            Document.AllElements.OfType<FamilyInstance>().Where(f => f.Host?.Id == Id).Select(f => f.Id).ToList();
    }

    public partial class Wall : HostObject
    {
        public WallType WallType => Document.GetElement(GetTypeId()) as WallType;
        public double Width => WallType?.Width ?? 0;
        public bool Flipped { get; internal set; }

        /// <summary>
        /// The exterior side of the wall: left of its location line, seen from above, unless
        /// flipped, as in the host (a wall drawn from left to right has its exterior at the top).
        /// </summary>
        public XYZ Orientation
        {
            get
            {
                XYZ d = ((Location as LocationCurve).Curve as Line).Direction;
                XYZ o = new XYZ(-d.Y, d.X, 0).Normalize();
                return Flipped ? o.Negate() : o;
            }
        }

        internal override bool DependsOn(ElementId id) => id == GetTypeId() || id == LevelId;
    }

    public class Family : Element { }

    public partial class FamilySymbol : ElementType
    {
        public Family Family { get; internal set; }
    }

    public partial class FamilyInstance : Element
    {
        public FamilySymbol Symbol => Document.GetElement(GetTypeId()) as FamilySymbol;
        public Element Host { get; internal set; }
        public XYZ FacingOrientation { get; internal set; } = XYZ.BasisY;
        public XYZ HandOrientation { get; internal set; } = XYZ.BasisX;
        public bool FacingFlipped { get; internal set; }
        public bool HandFlipped { get; internal set; }

        /// <summary>The space whose box holds the instance's location point.</summary>
        public Mechanical.Space Space => Location is LocationPoint lp
            ? Document.AllElements.OfType<Mechanical.Space>().FirstOrDefault(s => s.Contains(lp.Point))
            : null;

        internal override bool DependsOn(ElementId id) => id == GetTypeId() || Host?.Id == id;
    }

    public class SpatialElement : Element
    {
        internal Outline Box { get; set; }
        internal bool Contains(XYZ point) => Box != null && Box.Contains(point, XYZ.Tolerance);
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class Space : SpatialElement { }
}

namespace Autodesk.Revit.DB.Analysis
{
    /// <summary>
    /// An enum in this stub; in Revit, AnalysisDisplayStyle is an element class that holds display
    /// settings.
    /// </summary>
    public enum AnalysisDisplayStyle { Colored, Markers }
}
