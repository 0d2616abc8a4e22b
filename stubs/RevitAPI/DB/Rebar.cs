// Stand-in for the host's rebar: bars from centreline curves in a host, laid out along their normal, with couplers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    public enum MultiplanarOption { IncludeOnlyPlanarCurves }

    public enum RebarLayoutRule { Single, FixedNumber, MaximumSpacing, NumberWithSpacing }

    public class Rebar : Element
    {
        /// <summary>How far apart, in feet, end points may be and still join, or points still lie in the bar's plane.</summary>
        internal const double Tolerance = 1e-4;

        private readonly List<Curve> _curves;
        private readonly XYZ _normal;
        private readonly ElementId _hostId, _shapeId;
        private readonly ElementId[] _hookIds, _endTreatmentIds;
        private readonly RebarHookOrientation[] _hookOrientations;
        private readonly double[] _hookRotations;
        private Layout _layout = Layout.Single;
        private HashSet<ElementId> _solidIn = new HashSet<ElementId>(), _unobscuredIn = new HashSet<ElementId>();

        /// <summary>
        /// Bar positions 0..Count-1 lie Spacing apart: position 0 on the given curves, the others
        /// along the normal (or against it when not NormalSide). First and Last say whether the end
        /// positions hold a bar; they are kept as set, the positions stay.
        /// </summary>
        internal sealed class Layout
        {
            public static readonly Layout Single = new Rebar.Layout(RebarLayoutRule.Single, 1, 0, 0, true, true, true);

            public Layout(RebarLayoutRule rule, int count, double spacing, double maxSpacing, bool normalSide, bool first, bool last)
            {
                if (count < 1) throw new Exceptions.ArgumentOutOfRangeException("The number of bar positions must be at least 1.");
                if (count == 1 ? !(first || last) : count == 2 && !first && !last)
                    throw new Exceptions.ArgumentException("The layout leaves no bar.");
                Rule = rule; Count = count; Spacing = spacing; MaxSpacing = maxSpacing; NormalSide = normalSide; First = first; Last = last;
            }

            public readonly RebarLayoutRule Rule;
            public readonly int Count;
            public readonly double Spacing, MaxSpacing;
            public readonly bool NormalSide, First, Last;
        }

        private Rebar(IList<Curve> curves, XYZ normal, ElementId hostId, ElementId shapeId, ElementId[] hookIds,
            RebarHookOrientation[] hookOrientations, double[] hookRotations, ElementId[] endTreatmentIds)
        {
            _curves = curves.Select(c => c.Clone()).ToList();
            _normal = normal.Normalize();
            _hostId = hostId;
            _shapeId = shapeId;
            _hookIds = hookIds;
            _hookOrientations = hookOrientations;
            _hookRotations = hookRotations;
            _endTreatmentIds = endTreatmentIds;
            Category = DB.Category.Of(BuiltInCategory.OST_Rebar);
        }

        public static Rebar CreateFromCurves(Document doc, RebarStyle style, RebarBarType barType, RebarHookType startHook, RebarHookType endHook,
            Element host, XYZ norm, IList<Curve> curves, RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient,
            bool useExistingShapeIfPossible, bool createNewShape) =>
            CreateFromCurves(doc, style, barType, startHook, endHook, host, norm, curves, startHookOrient, endHookOrient, 0, 0,
                ElementId.InvalidElementId, ElementId.InvalidElementId, useExistingShapeIfPossible, createNewShape);

        /// <summary>
        /// A bar of connected bound curves (each starting where the one before ends) lying in one
        /// plane square to the normal, in a valid host. Its shape is the first shape of the style
        /// that fits the number of curves, when an existing one may be used, else a new shape.
        /// Hook rotations are in radians.
        /// </summary>
        public static Rebar CreateFromCurves(Document doc, RebarStyle style, RebarBarType barType, RebarHookType startHook, RebarHookType endHook,
            Element host, XYZ norm, IList<Curve> curves, RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient,
            double startHookRotation, double endHookRotation, ElementId endTreatmentTypeIdAtStart, ElementId endTreatmentTypeIdAtEnd,
            bool useExistingShapeIfPossible, bool createNewShape)
        {
            if (doc == null) throw new Exceptions.ArgumentNullException("doc");
            if (barType == null) throw new Exceptions.ArgumentNullException("barType");
            if (host == null) throw new Exceptions.ArgumentNullException("host");
            if (norm == null) throw new Exceptions.ArgumentNullException("norm");
            if (curves == null || curves.Count == 0 || curves.Any(c => c == null)) throw new Exceptions.ArgumentException("The bar needs curves.");
            if (!(RebarHostData.GetRebarHostData(host)?.IsValidHost() ?? false)) throw new Exceptions.ArgumentException("The element cannot host rebar.");
            if (norm.IsZeroLength()) throw new Exceptions.ArgumentException("The normal is a zero vector.");
            if (curves.Any(c => !c.IsBound)) throw new Exceptions.ArgumentException("The curves must be bound.");
            for (int i = 1; i < curves.Count; i++)
                if (!curves[i].GetEndPoint(0).IsAlmostEqualTo(curves[i - 1].GetEndPoint(1), Tolerance))
                    throw new Exceptions.ArgumentException("The curves are not connected.");
            XYZ n = norm.Normalize(), origin = curves[0].GetEndPoint(0);
            if (curves.SelectMany(c => new[] { c.GetEndPoint(0), c.Evaluate(0.5, true), c.GetEndPoint(1) }).Any(p => Math.Abs((p - origin).DotProduct(n)) > Tolerance))
                throw new Exceptions.ArgumentException("The curves do not lie in a plane square to the normal.");
            foreach (ElementId id in new[] { endTreatmentTypeIdAtStart, endTreatmentTypeIdAtEnd })
                if (id != null && id != ElementId.InvalidElementId && !(doc.GetElement(id) is EndTreatmentType))
                    throw new Exceptions.ArgumentException("The end treatment type is not valid.");

            RebarShape shape = useExistingShapeIfPossible
                ? doc.AllElements.OfType<RebarShape>().FirstOrDefault(s => s.RebarStyle == style && (s.Segments == null || s.Segments == curves.Count))
                : null;
            if (shape == null)
            {
                if (!createNewShape) throw new Exceptions.ArgumentException("No rebar shape fits the curves.");
                shape = doc.AddElement(new RebarShape { RebarStyle = style, Segments = curves.Count, Name = $"{style} {curves.Count}", Category = DB.Category.Of(BuiltInCategory.OST_RebarShape) });
            }

            var rebar = doc.AddElement(new Rebar(curves, n, host.Id, shape.Id,
                new[] { startHook?.Id ?? ElementId.InvalidElementId, endHook?.Id ?? ElementId.InvalidElementId },
                new[] { startHookOrient, endHookOrient }, new[] { startHookRotation, endHookRotation },
                new[] { endTreatmentTypeIdAtStart ?? ElementId.InvalidElementId, endTreatmentTypeIdAtEnd ?? ElementId.InvalidElementId }));
            rebar.SetTypeId(barType.Id);
            rebar.AddParameter("Partition", StorageType.String, "", BuiltInParameter.REBAR_NUMBER_FROM, true);
            return rebar;
        }

        internal override bool DependsOn(ElementId id) => id == _hostId || id == GetTypeId() || id == _shapeId;

        public ElementId GetHostId() => _hostId;
        public ElementId GetShapeId() => _shapeId;
        public IList<ElementId> GetAllRebarShapeIds() => new List<ElementId> { _shapeId };

        /// <param name="end">0 for the start of the bar, 1 for its end.</param>
        public ElementId GetHookTypeId(int end) => _hookIds[End(end)];
        public RebarHookOrientation GetHookOrientation(int end) => _hookOrientations[End(end)];

        private static int End(int end) => end == 0 || end == 1 ? end : throw new Exceptions.ArgumentOutOfRangeException("The end must be 0 or 1.");

        public RebarLayoutRule LayoutRule => _layout.Rule;
        public int NumberOfBarPositions => _layout.Count;
        /// <summary>The spacing the layout was given (for a fixed number, the spacing it works out).</summary>
        public double MaxSpacing => _layout.MaxSpacing;
        /// <summary>The distance from the first to the last bar position.</summary>
        public double ArrayLength => _layout.Spacing * (_layout.Count - 1);
        internal bool BarsOnNormalSide => _layout.NormalSide;

        /// <summary>
        /// The centreline of the bar at the given position: the curves it was made from, moved
        /// along the layout. Hooks and bend radii are not drawn by the stand-in, so the curves
        /// are the same whether they are suppressed or not.
        /// </summary>
        public IList<Curve> GetCenterlineCurves(bool adjustForSelfIntersection, bool suppressHooks, bool suppressBendRadius,
            MultiplanarOption multiplanarOption, int barPositionIndex)
        {
            if (barPositionIndex < 0 || barPositionIndex >= _layout.Count)
                throw new Exceptions.ArgumentOutOfRangeException("The bar position index is out of range.");
            XYZ move = _normal * (_layout.Spacing * barPositionIndex * (_layout.NormalSide ? 1 : -1));
            Transform t = Transform.CreateTranslation(move);
            return _curves.Select(c => c.CreateTransformed(t)).ToList();
        }

        internal XYZ EndPoint(int end) => end == 0 ? _curves[0].GetEndPoint(0) : _curves[_curves.Count - 1].GetEndPoint(1);

        public RebarShapeDrivenAccessor GetShapeDrivenAccessor() => new RebarShapeDrivenAccessor(this);

        internal void SetLayout(Layout layout)
        {
            Layout old = _layout;
            Document.Modify(() => _layout = old);
            _layout = layout;
        }

        /// <summary>The bars are shape driven, so their handles' preferred constraints can be chosen.</summary>
        public bool ConstraintsCanBeEdited() => true;
        public RebarConstraintsManager GetRebarConstraintsManager() => new RebarConstraintsManager(this);

        /// <summary>The preferred constraint of each handle, by its type and edge number.</summary>
        private Dictionary<(RebarHandleType, int), RebarConstraint> _preferred = new Dictionary<(RebarHandleType, int), RebarConstraint>();

        internal RebarConstraint GetPreferred(RebarConstrainedHandle handle) => _preferred.TryGetValue(handle.Key, out var c) ? c : null;

        internal void SetPreferred(RebarConstrainedHandle handle, RebarConstraint constraint)
        {
            var old = _preferred;
            Document.Modify(() => _preferred = old);
            _preferred = new Dictionary<(RebarHandleType, int), RebarConstraint>(old) { [handle.Key] = constraint };
        }

        /// <summary>
        /// The plane handle, through the first bar position, and an edge handle on each line at an
        /// end of the bar, which moves square to its line within the plane: each with a point on it,
        /// the direction it moves along and the curves it carries (the bar's, or the edge's line).
        /// </summary>
        internal IEnumerable<(RebarConstrainedHandle Handle, XYZ Point, XYZ Direction, IList<Curve> Curves)> Handles()
        {
            yield return (new RebarConstrainedHandle(this, RebarHandleType.RebarPlane, -1), _curves[0].GetEndPoint(0), _normal, _curves);
            foreach (int edge in new[] { 0, _curves.Count - 1 }.Distinct())
                if (_curves[edge] is Line line)
                    yield return (new RebarConstrainedHandle(this, RebarHandleType.Edge, edge), line.GetEndPoint(0), _normal.CrossProduct(line.Direction).Normalize(), new[] { line });
        }

        public void SetSolidInView(View3D view, bool solid) => _solidIn = InViews(_solidIn, view, solid, old => _solidIn = old);
        public bool IsSolidInView(View3D view) => _solidIn.Contains(view?.Id ?? throw new Exceptions.ArgumentNullException("view"));
        public void SetUnobscuredInView(View view, bool unobscured) => _unobscuredIn = InViews(_unobscuredIn, view, unobscured, old => _unobscuredIn = old);

        /// <summary>The set of views with the view added or removed; the undo puts the old set back.</summary>
        private HashSet<ElementId> InViews(HashSet<ElementId> views, View view, bool on, Action<HashSet<ElementId>> restore)
        {
            if (view == null) throw new Exceptions.ArgumentNullException("view");
            Document.Modify(() => restore(views));
            var after = new HashSet<ElementId>(views);
            if (on) after.Add(view.Id); else after.Remove(view.Id);
            return after;
        }
    }

    public class RebarShapeDrivenAccessor
    {
        private readonly Rebar _rebar;
        internal RebarShapeDrivenAccessor(Rebar rebar) { _rebar = rebar; }

        /// <summary>Whether the positions after the first lie along the normal, or against it.</summary>
        public bool BarsOnNormalSide => _rebar.BarsOnNormalSide;

        /// <summary>The positions spread evenly over the array length.</summary>
        public void SetLayoutAsFixedNumber(int numberOfBarPositions, double arrayLength, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
        {
            CheckLength(arrayLength);
            double spacing = numberOfBarPositions > 1 ? arrayLength / (numberOfBarPositions - 1) : 0;
            _rebar.SetLayout(new Rebar.Layout(RebarLayoutRule.FixedNumber, numberOfBarPositions, spacing, spacing, barsOnNormalSide, includeFirstBar, includeLastBar));
        }

        /// <summary>The fewest positions over the array length whose even spacing is not above the given one.</summary>
        public void SetLayoutAsMaximumSpacing(double spacing, double arrayLength, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
        {
            CheckSpacing(spacing);
            CheckLength(arrayLength);
            int gaps = (int)Math.Ceiling(arrayLength / spacing - 1e-9);
            _rebar.SetLayout(new Rebar.Layout(RebarLayoutRule.MaximumSpacing, gaps + 1, gaps > 0 ? arrayLength / gaps : 0, spacing,
                barsOnNormalSide, includeFirstBar, includeLastBar));
        }

        public void SetLayoutAsNumberWithSpacing(int numberOfBarPositions, double spacing, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
        {
            CheckSpacing(spacing);
            _rebar.SetLayout(new Rebar.Layout(RebarLayoutRule.NumberWithSpacing, numberOfBarPositions, spacing, spacing, barsOnNormalSide, includeFirstBar, includeLastBar));
        }

        private static void CheckSpacing(double spacing)
        {
            if (!(spacing > 0) || double.IsInfinity(spacing)) throw new Exceptions.ArgumentOutOfRangeException("The spacing must be positive.");
        }

        private static void CheckLength(double length)
        {
            if (!(length >= 0) || double.IsInfinity(length)) throw new Exceptions.ArgumentOutOfRangeException("The array length must not be negative.");
        }
    }

    /// <summary>What a host holds: the rebars and fabric areas placed in it.</summary>
    public class RebarHostData
    {
        private readonly Element _host;
        private RebarHostData(Element host) { _host = host; }

        public static RebarHostData GetRebarHostData(Element host) => host?.Document == null ? null : new RebarHostData(host);

        /// <summary>Walls (not curtain walls), parts, and structural framing and column instances.</summary>
        public bool IsValidHost() => _host is Wall wall ? wall.WallType?.Kind != WallKind.Curtain
            : _host is Part || _host is FamilyInstance && (_host.Category?.BuiltInCategory == BuiltInCategory.OST_StructuralFraming
                                                         || _host.Category?.BuiltInCategory == BuiltInCategory.OST_StructuralColumns);

        /// <summary>The rebars in the host, in the order they were made; a List.</summary>
        public IList<Rebar> GetRebarsInHost() => _host.Document.AllElements.OfType<Rebar>().Where(r => r.GetHostId() == _host.Id).ToList();

        public IList<FabricArea> GetFabricAreasInHost() => _host.Document.AllElements.OfType<FabricArea>().Where(f => f.HostId == _host.Id).ToList();
    }

    #region Constraints: a bar's handles held at their distance from host faces

    public enum RebarHandleType { RebarPlane, Edge, Custom }

    public enum RebarConstraintType { ToHostFaceOrCover }

    public class RebarConstrainedHandle
    {
        internal RebarConstrainedHandle(Rebar bar, RebarHandleType type, int edge) { Bar = bar; Key = (type, edge); }
        internal Rebar Bar { get; }
        internal (RebarHandleType Type, int Edge) Key { get; }
        public RebarHandleType GetHandleType() => Key.Type;
        /// <summary>The index of the bar's curve that an edge handle drives; -1 for other handles.</summary>
        public int GetEdgeNumber() => Key.Edge;
    }

    public class RebarConstraint
    {
        private readonly double _distance;
        private readonly Reference _face;
        internal RebarConstraint(RebarConstrainedHandle handle, Reference face, double distance) { Handle = handle; _face = face; _distance = distance; }
        internal RebarConstrainedHandle Handle { get; }
        public RebarConstraintType GetConstraintType() => RebarConstraintType.ToHostFaceOrCover;
        /// <summary>From the handle to the face, positive when the handle lies inside the face (on the host's side).</summary>
        public double GetDistanceToTargetHostFace() => _distance;
        public Reference GetTargetHostFaceReference() => _face;
    }

    public class RebarConstraintsManager
    {
        private readonly Rebar _rebar;
        private List<PlanarFace> _hostFaces;
        internal RebarConstraintsManager(Rebar rebar) { _rebar = rebar; }

        public IList<RebarConstrainedHandle> GetAllHandles() => _rebar.Handles().Select(h => h.Handle).ToList();

        /// <summary>
        /// A constraint at the handle's present distance to each face of the host (its own solids'
        /// and its geometry instances') that is parallel to the handle (square to the direction it
        /// moves along), has the handle on its inner side and lies beside the handle's curves.
        /// </summary>
        public IList<RebarConstraint> GetConstraintCandidatesForHandle(RebarConstrainedHandle handle)
        {
            if (handle?.Bar != _rebar) throw NotThisBars();
            var (_, point, direction, curves) = _rebar.Handles().First(h => h.Handle.Key == handle.Key);
            _hostFaces = _hostFaces ?? _rebar.Document.GetElement(_rebar.GetHostId()).get_Geometry(new Options { ComputeReferences = true })
                .SelectMany(o => o is GeometryInstance g ? g.GetInstanceGeometry() : (IEnumerable<GeometryObject>)new[] { o })
                .OfType<Solid>().SelectMany(s => s.PlanarFaces).Where(f => f.Reference != null).ToList();
            return _hostFaces.Where(f => Math.Abs(f.FaceNormal.DotProduct(direction)) > 1 - 1e-9 && Beside(f, curves))
                .Select(f => new RebarConstraint(handle, f.Reference, (f.Origin - point).DotProduct(f.FaceNormal)))
                .Where(c => c.GetDistanceToTargetHostFace() > -Rebar.Tolerance).ToList();
        }

        /// <summary>
        /// Whether the curves, seen along the face's normal, fall on the face: a point of their
        /// tessellation projects onto it, or a piece between two such points crosses its edges.
        /// </summary>
        private static bool Beside(PlanarFace face, IEnumerable<Curve> curves)
        {
            var edges = face.Loops.SelectMany(l => l.Select((p, i) => (a: face.ToUV(p), b: face.ToUV(l[(i + 1) % l.Count])))).ToList();
            double Side(UV p, UV q, UV r) => (q.U - p.U) * (r.V - p.V) - (q.V - p.V) * (r.U - p.U);
            bool Crosses(UV a, UV b) => edges.Any(e => Side(a, b, e.a) * Side(a, b, e.b) < 0 && Side(e.a, e.b, a) * Side(e.a, e.b, b) < 0);
            return curves.Select(c => c.Tessellate()).Any(points => points.Any(p => face.Project(p) != null)
                || Enumerable.Range(1, points.Count - 1).Any(i => Crosses(face.ToUV(points[i - 1]), face.ToUV(points[i]))));
        }

        /// <summary>Null when none has been set.</summary>
        public RebarConstraint GetPreferredConstraintOnHandle(RebarConstrainedHandle handle) => handle?.Bar == _rebar ? _rebar.GetPreferred(handle) : throw NotThisBars();

        /// <summary>The constraint must be one of the handle's candidates.</summary>
        public void SetPreferredConstraintForHandle(RebarConstrainedHandle handle, RebarConstraint constraint)
        {
            if (handle?.Bar != _rebar || constraint?.Handle.Bar != _rebar || constraint.Handle.Key != handle.Key) throw NotThisBars();
            _rebar.SetPreferred(handle, constraint);
        }

        private static Exception NotThisBars() => new Exceptions.ArgumentException("The handle is not a handle of this bar.");
    }

    #endregion

    #region Couplers

    public enum RebarCouplerError { ValidationSuccessfuly, InvalidCouplerType, InvalidRebarEnd, EndsDoNotMeet }

    /// <summary>One end of one bar: 0 its start, 1 its end.</summary>
    public class RebarReinforcementData
    {
        private RebarReinforcementData(ElementId rebarId, int end) { RebarId = rebarId; End = end; }
        internal ElementId RebarId { get; }
        internal int End { get; }

        public static RebarReinforcementData Create(ElementId rebarId, int end)
        {
            if (rebarId == null) throw new Exceptions.ArgumentNullException("rebarId");
            if (end != 0 && end != 1) throw new Exceptions.ArgumentOutOfRangeException("The end must be 0 or 1.");
            return new RebarReinforcementData(rebarId, end);
        }
    }

    /// <summary>A coupler on one bar end, or joining two bar ends that meet; it goes with its bars.</summary>
    public class RebarCoupler : Element
    {
        private ElementId[] _rebarIds;

        /// <summary>Null, with the reason in error, when the type is not a coupler type or an end is not a bar's.</summary>
        public static RebarCoupler Create(Document doc, ElementId couplerTypeId, RebarReinforcementData first, RebarReinforcementData second, out RebarCouplerError error)
        {
            if (doc == null) throw new Exceptions.ArgumentNullException("doc");
            if (first == null) throw new Exceptions.ArgumentNullException("first");
            error = RebarCouplerError.ValidationSuccessfuly;
            if (!(doc.GetElement(couplerTypeId) is FamilySymbol type) || type.Category?.BuiltInCategory != BuiltInCategory.OST_Coupler)
                error = RebarCouplerError.InvalidCouplerType;
            else if (!(doc.GetElement(first.RebarId) is Rebar bar) || second != null && !(doc.GetElement(second.RebarId) is Rebar))
                error = RebarCouplerError.InvalidRebarEnd;
            else if (second != null && !((Rebar)doc.GetElement(second.RebarId)).EndPoint(second.End).IsAlmostEqualTo(bar.EndPoint(first.End), Rebar.Tolerance))
                error = RebarCouplerError.EndsDoNotMeet;
            if (error != RebarCouplerError.ValidationSuccessfuly) return null;

            var coupler = doc.AddElement(new RebarCoupler
            {
                Category = DB.Category.Of(BuiltInCategory.OST_Coupler),
                Location = new LocationPoint(((Rebar)doc.GetElement(first.RebarId)).EndPoint(first.End)),
                _rebarIds = second == null ? new[] { first.RebarId } : new[] { first.RebarId, second.RebarId }
            });
            coupler.SetTypeId(couplerTypeId);
            return coupler;
        }

        internal override bool DependsOn(ElementId id) => id == GetTypeId() || _rebarIds.Contains(id);
    }

    #endregion

    #region Rebar systems: classes the add-in tests for; the stand-in makes none of them

    public class RebarInSystem : Element
    {
        internal ElementId SystemId { get; set; } = ElementId.InvalidElementId;
        internal ElementId HostId { get; set; } = ElementId.InvalidElementId;
        public ElementId GetHostId() => HostId;
    }

    public class AreaReinforcement : Element
    {
        internal ElementId HostId { get; set; } = ElementId.InvalidElementId;
        public ElementId GetHostId() => HostId;
        public IList<ElementId> GetRebarInSystemIds() => Document.AllElements.OfType<RebarInSystem>().Where(r => r.SystemId == Id).Select(r => r.Id).ToList();
    }

    public class PathReinforcement : Element
    {
        internal ElementId HostId { get; set; } = ElementId.InvalidElementId;
        public ElementId GetHostId() => HostId;
        public IList<ElementId> GetRebarInSystemIds() => Document.AllElements.OfType<RebarInSystem>().Where(r => r.SystemId == Id).Select(r => r.Id).ToList();
    }

    public class RebarContainer : Element
    {
        internal ElementId HostId { get; set; } = ElementId.InvalidElementId;
        public ElementId GetHostId() => HostId;
    }

    #endregion
}
