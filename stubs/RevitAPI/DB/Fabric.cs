// Stand-in for the host's fabric reinforcement: fabric areas of closed planar loops in a host, with placement and laps.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    public enum FabricLocation { TopOrInternal, BottomOrExternal }

    public class FabricArea : Element
    {
        private readonly List<CurveLoop> _loops;
        private readonly XYZ _majorDirection, _majorDirectionOrigin;
        private readonly ElementId _sheetTypeId;
        private Settings _settings = new Settings();

        /// <summary>What may be changed after creation; a change swaps in a changed copy, so that undo puts the old one back.</summary>
        private sealed class Settings
        {
            public FabricLocation Location = FabricLocation.TopOrInternal;
            public FabricLapSplicePosition LapSplicePosition = FabricLapSplicePosition.Aligned;
            public FabricSheetAlignment MajorAlignment = FabricSheetAlignment.Center, MinorAlignment = FabricSheetAlignment.Center;
            public double CoverOffset, MajorLap, MinorLap;
            public Settings Copy() => (Settings)MemberwiseClone();
        }

        private FabricArea(ElementId hostId, IEnumerable<CurveLoop> loops, XYZ majorDirection, XYZ origin, ElementId sheetTypeId)
        {
            HostId = hostId;
            _loops = loops.Select(l => CurveLoop.CreateViaTransform(l, Transform.Identity)).ToList();
            _majorDirection = majorDirection.Normalize();
            _majorDirectionOrigin = origin;
            _sheetTypeId = sheetTypeId;
            Category = DB.Category.Of(BuiltInCategory.OST_FabricAreas);
        }

        public ElementId HostId { get; }

        /// <summary>An area of closed loops in one plane of a valid host; the major direction lies in that plane.</summary>
        public static FabricArea Create(Document document, Element hostElement, IList<CurveLoop> curveLoops, XYZ majorDirection,
            XYZ majorDirectionOrigin, ElementId fabricAreaTypeId, ElementId fabricSheetTypeId)
        {
            if (document == null) throw new Exceptions.ArgumentNullException("document");
            if (hostElement == null) throw new Exceptions.ArgumentNullException("hostElement");
            if (majorDirection == null || majorDirectionOrigin == null) throw new Exceptions.ArgumentNullException("majorDirection");
            if (!(RebarHostData.GetRebarHostData(hostElement)?.IsValidHost() ?? false)) throw new Exceptions.ArgumentException("The element cannot host fabric.");
            if (!(document.GetElement(fabricAreaTypeId) is FabricAreaType areaType)) throw new Exceptions.ArgumentException("The fabric area type is not valid.");
            if (!(document.GetElement(fabricSheetTypeId) is FabricSheetType)) throw new Exceptions.ArgumentException("The fabric sheet type is not valid.");
            if (curveLoops == null || curveLoops.Count == 0 || curveLoops.Any(l => l == null || !l.IsClosed || !l.HasPlane()))
                throw new Exceptions.ArgumentException("The area needs closed planar loops.");
            Plane plane = curveLoops[0].GetPlane();
            if (curveLoops.SelectMany(l => l).SelectMany(c => new[] { c.GetEndPoint(0), c.Evaluate(0.5, true) })
                .Any(p => Math.Abs((p - plane.Origin).DotProduct(plane.Normal)) > Rebar.Tolerance))
                throw new Exceptions.ArgumentException("The loops do not lie in one plane.");
            if (majorDirection.IsZeroLength() || Math.Abs(majorDirection.Normalize().DotProduct(plane.Normal)) > 1e-6)
                throw new Exceptions.ArgumentException("The major direction does not lie in the plane of the loops.");

            var area = document.AddElement(new FabricArea(hostElement.Id, curveLoops, majorDirection, majorDirectionOrigin, fabricSheetTypeId));
            area.SetTypeId(areaType.Id);
            return area;
        }

        internal override bool DependsOn(ElementId id) => id == HostId || id == GetTypeId() || id == _sheetTypeId;

        private FabricSheetType SheetType => Document.GetElement(_sheetTypeId) as FabricSheetType;

        private void Change(Action<Settings> apply)
        {
            Settings old = _settings, changed = old.Copy();
            apply(changed);
            Document.Modify(() => _settings = old);
            _settings = changed;
        }

        public FabricLocation FabricLocation { get => _settings.Location; set => Change(s => s.Location = value); }
        public FabricLapSplicePosition LapSplicePosition { get => _settings.LapSplicePosition; set => Change(s => s.LapSplicePosition = value); }
        public FabricSheetAlignment MajorSheetAlignment { get => _settings.MajorAlignment; set => Change(s => s.MajorAlignment = value); }
        public FabricSheetAlignment MinorSheetAlignment { get => _settings.MinorAlignment; set => Change(s => s.MinorAlignment = value); }

        /// <summary>How far the sheets sit from the cover on the side of their location, into the host.</summary>
        public double CoverOffset
        {
            get => _settings.CoverOffset;
            set => Change(s => s.CoverOffset = IsCoverOffsetValid(value) ? value : throw new Exceptions.ArgumentOutOfRangeException("The cover offset is not valid."));
        }

        public double MajorLapSpliceLength
        {
            get => _settings.MajorLap;
            set => Change(s => s.MajorLap = IsValidMajorLapSplice(value) ? value : throw new Exceptions.ArgumentOutOfRangeException("The lap splice length is not valid."));
        }

        public double MinorLapSpliceLength
        {
            get => _settings.MinorLap;
            set => Change(s => s.MinorLap = IsValidMinorLapSplice(value) ? value : throw new Exceptions.ArgumentOutOfRangeException("The lap splice length is not valid."));
        }

        /// <summary>
        /// Valid when not negative and the sheet (both wires) still fits between the host's two
        /// covers: the host's thickness is a wall's width or a part's thickness (else unbounded),
        /// its covers those of its exterior and interior cover parameters.
        /// </summary>
        public bool IsCoverOffsetValid(double coverOffset)
        {
            Element host = Document.GetElement(HostId);
            double thickness = host is Wall wall ? wall.Width : host is Part part ? part.LookupParameter("Thickness").AsDouble() : double.PositiveInfinity;
            double covers = Cover(host, BuiltInParameter.CLEAR_COVER_EXTERIOR) + Cover(host, BuiltInParameter.CLEAR_COVER_INTERIOR);
            double wires = WireDiameter(SheetType?.MajorDirectionWireType) + WireDiameter(SheetType?.MinorDirectionWireType);
            return coverOffset >= 0 && covers + coverOffset + wires <= thickness + Rebar.Tolerance;
        }

        /// <summary>A lap along the major direction is shorter than the sheet's length (there being one).</summary>
        public bool IsValidMajorLapSplice(double length) => IsValidLap(length, SheetType?.OverallLength ?? 0);

        /// <summary>A lap along the minor direction is shorter than the sheet's width (there being one).</summary>
        public bool IsValidMinorLapSplice(double length) => IsValidLap(length, SheetType?.OverallWidth ?? 0);

        private static bool IsValidLap(double length, double sheet) => length >= 0 && (sheet <= 0 || length < sheet);

        private double Cover(Element host, BuiltInParameter parameter) =>
            (Document.GetElement(host?.get_Parameter(parameter)?.AsElementId()) as RebarCoverType)?.CoverDistance ?? 0;

        private double WireDiameter(ElementId wireTypeId) => (Document.GetElement(wireTypeId) as FabricWireType)?.WireDiameter ?? 0;
    }

    /// <summary>A sheet of a fabric area; the stand-in does not lay sheets out, so it makes none.</summary>
    public class FabricSheet : Element { }
}
