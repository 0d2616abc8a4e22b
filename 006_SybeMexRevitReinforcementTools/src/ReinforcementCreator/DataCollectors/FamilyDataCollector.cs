/*
 * Measures a structural family instance in Revit: its orientation vectors, its largest solid in
 * both family and instance coordinates, its cross-section loops after an inward-then-outward
 * offset, and its section width and height. Each constructor classifies the element as column,
 * beam or other, and derives FacingDirect, HandleDirect and Normal. It can delete flagged hosted
 * inserts, and only then reads the solids and sections, so orientation must be set before any
 * section is taken. Sections come from cutting InstanceSolid with a half-space plane placed at a
 * fraction along a length line, built from the solid's end faces and cached in _lengthCurve on
 * first use. GetSectionFaceAtParameter also records in _instSolidIsCut whether the cut succeeded,
 * and GetFaceCenterPointByWidthHeight reads that flag right after each call.
 */
using SybeMex.CollectionExtensions;
using SybeMex.Common;
using SybeMex.ElementExtentions;
using SybeMex.ElementUtils;
using SybeMex.Geometry;
using SybeMex.GeometryAnalyzer.Analyzers;
using SybeMex.GeometryAnalyzer.ClipperLib;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using System;
using System.Collections.Generic;
using System.Linq;
using Element = Autodesk.Revit.DB.Element;
using FamilyInstance = Autodesk.Revit.DB.FamilyInstance;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors
{
    /// <summary>
    /// Every direction choice below depends on three kinds of element: columns (structural column
    /// category), beams (structural framing whose family usage parameter is missing or not 5), and
    /// everything else, which falls to the last branch of each nested ternary.
    /// </summary>
    public class FamilyDataCollector
    {
        protected readonly Element _selectedElement;
        /// <summary>
        /// Set only by the first constructor, from the family-coordinate section; it stays null in
        /// the other two.
        /// </summary>
        protected readonly Autodesk.Revit.DB.CurveLoop _familySectionNoChamfer;
        /// <summary>
        /// Set only by the two constructors that take a parameter, from the instance section at
        /// that parameter.
        /// </summary>
        protected readonly Autodesk.Revit.DB.CurveLoop _instanceSectionNoChamfer;
        protected readonly bool _isColumn;
        protected readonly bool _isBeam;
        /// <summary>
        /// Section face found by the latest GetInstanceCrossSectionAtParameter call; each call
        /// overwrites it.
        /// </summary>
        protected Autodesk.Revit.DB.Face _instanceFace;

        /// <summary>
        /// True when the latest half-space cut in GetSectionFaceAtParameter returned a solid, false
        /// when the whole solid had to be searched instead.
        /// </summary>
        private bool _instSolidIsCut;
        /// <summary>
        /// Null until the first section or center-point query builds it through
        /// GetElementLengthCurve; later queries reuse it.
        /// </summary>
        protected Autodesk.Revit.DB.Curve _lengthCurve;

        /// <summary>
        /// In the first constructor this is the largest of five sampled values, in the others the
        /// value at the constructor's parameter; it is zero when every sample failed.
        /// </summary>
        public double Width { get; }
        public double Height { get; }
        public Autodesk.Revit.DB.Solid FamilySolid { get; }
        public Autodesk.Revit.DB.Solid InstanceSolid { get; }

        public Autodesk.Revit.DB.XYZ FacingDirect { get; }
        public Autodesk.Revit.DB.XYZ HandleDirect { get; }
        /// <summary>
        /// Hand cross facing, computed once per constructor and not recomputed when the third
        /// constructor re-aims the other two vectors.
        /// </summary>
        public Autodesk.Revit.DB.XYZ Normal { get; }


        /// <summary>
        /// Samples sections along the whole length and builds a family-coordinate section; no
        /// instance section is kept.
        /// </summary>
        public FamilyDataCollector(Element element, bool noInserts = false)
        {
            _selectedElement = element;
            _isColumn = _selectedElement.IsElementOfCategory(Autodesk.Revit.DB.BuiltInCategory.OST_StructuralColumns);
            // If the usage parameter is missing, the null-conditional yields null, the comparison
            // is false, and the element still counts as a beam; only a usage value of 5 excludes a
            // framing element.
            _isBeam = _selectedElement.IsElementOfCategory(Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFraming)
                      && !((_selectedElement as FamilyInstance).Symbol.Family.get_Parameter(Autodesk.Revit.DB.BuiltInParameter
                          .STRUCTURAL_FRAMING_USAGE) ?.AsInteger() == 5);

            // Order matters: GetNormal reads HandleDirect and FacingDirect, so both must be
            // assigned first.
            FacingDirect = GetFacingDirect();
            HandleDirect = GetHandleDirect();
            Normal = GetNormal();

            // Runs before the solids are read so that the deletions and the regeneration that
            // follows are reflected in FamilySolid and InstanceSolid.
            if (noInserts) GetElementWithoutInserts();

            FamilySolid = GetFamilySolid();
            InstanceSolid = GetInstanceSolid();
            // Needs FamilySolid from the line above.
            _familySectionNoChamfer = GetSectionWithNoChamfer(GetFamilyCrossSection());

            // Each of these cuts InstanceSolid at five positions, and the first call also builds
            // and caches _lengthCurve.
            Width = GetElementInstanceWidthMax();
            Height = GetElementInstanceHeightMax();
        }

        /// <summary>
        /// Samples the instance at one fractional position along its length and builds no family
        /// section.
        /// </summary>
        public FamilyDataCollector(Element element, double param, bool noInserts = false)
        {
            _selectedElement = element;
            _isColumn = _selectedElement.IsElementOfCategory(Autodesk.Revit.DB.BuiltInCategory.OST_StructuralColumns);
            _isBeam = _selectedElement.IsElementOfCategory(Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFraming)
                      && !((_selectedElement as FamilyInstance).Symbol.Family.get_Parameter(Autodesk.Revit.DB.BuiltInParameter
                          .STRUCTURAL_FRAMING_USAGE) ?.AsInteger() == 5);

            FacingDirect = GetFacingDirect();
            HandleDirect = GetHandleDirect();
            Normal = GetNormal();

            if (noInserts) GetElementWithoutInserts();

            FamilySolid = GetFamilySolid();
            InstanceSolid = GetInstanceSolid();

            // Keeps the parameter strictly inside the length: 0 or less becomes 0.001 and 1 or
            // more becomes 0.999, so the plane sits just inside the ends rather than on them.
            if (param <= 0) param = 0.001;
            else if (param >= 1) param = 0.999;

            _instanceSectionNoChamfer = GetSectionWithNoChamfer(GetInstanceCrossSectionAtParameter(param));

            Width = GetElementInstanceWidthAtParameter(param);
            Height = GetElementInstanceHeightAtParameter(param);
        }

        /// <summary>
        /// Works like the parameter constructor, but first aligns the facing vector with the given
        /// columnNormal.
        /// </summary>
        public FamilyDataCollector(Element element, double param, Autodesk.Revit.DB.XYZ columnNormal, bool noInserts = false)
        {
            _selectedElement = element;
            _isColumn = _selectedElement.IsElementOfCategory(Autodesk.Revit.DB.BuiltInCategory.OST_StructuralColumns);
            _isBeam = _selectedElement.IsElementOfCategory(Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFraming)
                      && !((_selectedElement as FamilyInstance).Symbol.Family.get_Parameter(Autodesk.Revit.DB.BuiltInParameter
                          .STRUCTURAL_FRAMING_USAGE) ?.AsInteger() == 5);

            FacingDirect = GetFacingDirect();
            HandleDirect = GetHandleDirect();
            Normal = GetNormal();

            // When FacingDirect lies along columnNormal but points the other way, facing and hand
            // both flip; flipping both leaves their cross product, Normal, unchanged.
            if (VectorUtils.IsVectorsEqualAnySide(FacingDirect, columnNormal)
                && !VectorUtils.IsVectorsEqual(FacingDirect, columnNormal))
            {
                FacingDirect = FacingDirect.Negate();
                HandleDirect = HandleDirect.Negate();
            }
            else if (!VectorUtils.IsVectorsEqualAnySide(FacingDirect, columnNormal))
            {
                FacingDirect = columnNormal;
                HandleDirect = FacingDirect.CrossProduct(Normal);
            }

            if (noInserts) GetElementWithoutInserts();

            FamilySolid = GetFamilySolid();
            InstanceSolid = GetInstanceSolid();

            if (param <= 0) param = 0.001;
            else if (param >= 1) param = 0.999;

            _instanceSectionNoChamfer = GetSectionWithNoChamfer(GetInstanceCrossSectionAtParameter(param));

            Width = GetElementInstanceWidthAtParameter(param);
            Height = GetElementInstanceHeightAtParameter(param);
        }

        public Autodesk.Revit.DB.XYZ GetLocationPoint()
        {
            return _selectedElement.GetLocationPointPoint();
        }

        /// <summary>
        /// Finds the two extreme points of the solid along its length axis: Normal for columns,
        /// HandleDirect for beams, and the negated hand vector for others. It collects the faces
        /// turned each way, projects the midpoints of their bounding boxes onto an unbounded line
        /// through the centroid, and on each side takes the projection farthest from the centroid.
        /// </summary>
        private (Autodesk.Revit.DB.XYZ, Autodesk.Revit.DB.XYZ) GetStartAndEndPts()
        {
            Autodesk.Revit.DB.XYZ direct = _isColumn ?
                Normal : _isBeam ? HandleDirect : HandleDirect.Negate();

            Autodesk.Revit.DB.XYZ centerPt = InstanceSolid.ComputeCentroid();
            Autodesk.Revit.DB.Curve line = Autodesk.Revit.DB.Line.CreateUnbound(centerPt, direct);

            Autodesk.Revit.DB.Transform tr = Autodesk.Revit.DB.Transform.Identity;
            List<Autodesk.Revit.DB.Face> faces = InstanceSolid.Faces.Cast<Autodesk.Revit.DB.Face>().ToList();

            List<Autodesk.Revit.DB.Face> startFaces = FaceUtils.FindFacesByDirection(direct.Negate(), tr, faces);
            List<Autodesk.Revit.DB.Face> endFaces = FaceUtils.FindFacesByDirection(direct, tr, faces);

            // Fallback when no face matches the direction closely: take every face whose normal
            // points anywhere toward that side.
            if (startFaces.Count == 0)
                startFaces = faces.Where(face => face.GetNormal()
                    .IsVectorPointingToSide(direct.Negate())).ToList();

            if (endFaces.Count == 0)
                endFaces = faces.Where(face => face.GetNormal()
                    .IsVectorPointingToSide(direct)).ToList();

            List<Autodesk.Revit.DB.XYZ> startCenterPts = new List<Autodesk.Revit.DB.XYZ>();
            List<Autodesk.Revit.DB.XYZ> endCenterPts = new List<Autodesk.Revit.DB.XYZ>();

            startFaces.ForEach(x => startCenterPts.Add(CurveShapeGenerator.GetMidPointOfFaceBoundBox(x)));
            endFaces.ForEach(x => endCenterPts.Add(CurveShapeGenerator.GetMidPointOfFaceBoundBox(x)));

            for (int i = 0; i < startCenterPts.Count; i++)
            {
                startCenterPts[i] = line.GetPointProjected(startCenterPts[i]);
            }

            for (int i = 0; i < endCenterPts.Count; i++)
            {
                endCenterPts[i] = line.GetPointProjected(endCenterPts[i]);
            }

            // Example: with the centroid at 0 on the axis and start projections at -2 and -3,
            // descending distance order puts -3 first. If a side has no faces at all, indexing [0]
            // below throws ArgumentOutOfRangeException.
            startCenterPts = startCenterPts.OrderByDescending(x => x.DistanceTo(centerPt)).ToList();
            endCenterPts = endCenterPts.OrderByDescending(x => x.DistanceTo(centerPt)).ToList();

            Autodesk.Revit.DB.XYZ startPt = startCenterPts[0];
            Autodesk.Revit.DB.XYZ endPt = endCenterPts[0];

            return (startPt, endPt);
        }

        /// <summary>
        /// Returns the element's location curve, except for a column whose COLUMN_LOCATION_MARK
        /// parameter reads 0, for which a curve is built from the location point instead.
        /// </summary>
        public Autodesk.Revit.DB.Curve GetLocationCurve()
        {
            Autodesk.Revit.DB.Curve curve;

            // Non-columns get -1, so they reach the else branch without reading the column
            // parameter.
            int location = _isColumn ? _selectedElement.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.COLUMN_LOCATION_MARK).AsInteger() : -1;

            if (_isColumn && location == 0)
            {
                Autodesk.Revit.DB.XYZ locationPoint = GetLocationPoint();

                double lvl_elev = _selectedElement.Level().ProjectElevation;
                double topOffset = _selectedElement.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM).AsDouble();

                // The start point keeps the location point's X and Y and takes a height of level
                // elevation plus top offset; CurveUtils then receives it with the
                // INSTANCE_LENGTH_PARAM value and the Z axis.
                Autodesk.Revit.DB.XYZ pt = new Autodesk.Revit.DB.XYZ(locationPoint.X, locationPoint.Y, (lvl_elev + topOffset));
                double unconnHeight = _selectedElement.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.INSTANCE_LENGTH_PARAM).AsDouble();

                curve = CurveUtils.GetCurveFromPointByDirection(pt, unconnHeight, (Autodesk.Revit.DB.XYZ.BasisZ));
            }
            else
            {
                curve = _selectedElement.GetLocationCurveCurve();
            }

            return curve;
        }

        /// <summary>
        /// Builds the start-to-end line, so its direction follows the axis chosen in
        /// GetStartAndEndPts, and stores it in _lengthCurve for reuse.
        /// </summary>
        private Autodesk.Revit.DB.Curve GetElementLengthCurve()
        {
            (Autodesk.Revit.DB.XYZ startPt, Autodesk.Revit.DB.XYZ endPt) = GetStartAndEndPts();
            _lengthCurve = LineUtils.NewLine(startPt, endPt);
            return _lengthCurve;
        }

        /// <summary>
        /// Facing vector with the instance's flip applied, so a flipped instance reports the
        /// opposite vector.
        /// </summary>
        private Autodesk.Revit.DB.XYZ GetFacingDirect()
        {
            Autodesk.Revit.DB.XYZ direct = ((FamilyInstance) _selectedElement).FacingOrientation;

            if (((FamilyInstance) _selectedElement).FacingFlipped)
            {
                direct = direct.Negate();
            }

            return direct;
        }

        private Autodesk.Revit.DB.XYZ GetHandleDirect()
        {
            Autodesk.Revit.DB.XYZ direct = ((FamilyInstance) _selectedElement).HandOrientation;

            if (((FamilyInstance) _selectedElement).HandFlipped)
            {
                direct = direct.Negate();
            }

            return direct;
        }

        /// <summary>
        /// Example: hand (1,0,0) and facing (0,1,0) give (0,0,1).
        /// </summary>
        private Autodesk.Revit.DB.XYZ GetNormal()
        {
            return HandleDirect.CrossProduct(FacingDirect);
        }

        /// <summary>
        /// Returns the largest positive-volume solid among the element's top-level geometry, in
        /// model coordinates. If none is found, it searches the instance geometry of nested
        /// GeometryInstances. It returns null if nothing qualifies.
        /// </summary>
        public Autodesk.Revit.DB.Solid GetInstanceSolid()
        {
            Autodesk.Revit.DB.GeometryElement geoInstanceElem = _selectedElement.get_Geometry(new Autodesk.Revit.DB.Options());
            Autodesk.Revit.DB.Solid familyInstanceSolid = null;

            try
            {
                // Exceptions while enumerating are swallowed so the GeometryInstance fallback
                // still runs.
                familyInstanceSolid = geoInstanceElem.Where(geoSolid => geoSolid is Autodesk.Revit.DB.Solid && (geoSolid as Autodesk.Revit.DB.Solid).Volume > 0).Select(geoSolid => geoSolid as Autodesk.Revit.DB.Solid)
                .OrderBy(x => x.Volume).LastOrDefault();
            }
            catch (Exception) { }

            if (familyInstanceSolid == null)
            {
                foreach (Autodesk.Revit.DB.GeometryObject geoObject in geoInstanceElem)
                {
                    Autodesk.Revit.DB.GeometryInstance geoInstance = geoObject as Autodesk.Revit.DB.GeometryInstance;

                    if (geoInstance != null)
                    {
                        // Non-solid objects sort with a null volume ahead of every solid, so the
                        // last item is the largest solid when any exists. When several
                        // GeometryInstances exist, the last one processed overwrites earlier
                        // results.
                        familyInstanceSolid = geoInstance.GetInstanceGeometry().OrderBy(x => (x as Autodesk.Revit.DB.Solid)?.Volume).LastOrDefault() as Autodesk.Revit.DB.Solid;
                    }
                }
            }

            return familyInstanceSolid;
        }

        /// <summary>
        /// Like GetInstanceSolid, but reads SymbolGeometry, which is in the family's own
        /// coordinates without the instance transform. It falls back to positive-volume solids of
        /// the symbol's geometry, and any outer exception returns whatever was found so far.
        /// </summary>
        public Autodesk.Revit.DB.Solid GetFamilySolid()
        {
            Autodesk.Revit.DB.GeometryElement geoElement = _selectedElement.get_Geometry(new Autodesk.Revit.DB.Options());
            Autodesk.Revit.DB.Solid familySolid = null;

            try
            {
                foreach (Autodesk.Revit.DB.GeometryObject geoObject in geoElement)
                {
                    Autodesk.Revit.DB.GeometryInstance geoInstance = geoObject as Autodesk.Revit.DB.GeometryInstance;

                    if (geoInstance != null)
                    {
                        try
                        {
                            familySolid = geoInstance.SymbolGeometry
                                .OrderBy(x => (x as Autodesk.Revit.DB.Solid)?.Volume).LastOrDefault() as Autodesk.Revit.DB.Solid;
                        }
                        catch (Exception){}

                        if (familySolid == null)
                            familySolid = geoInstance.Symbol.get_Geometry(new Autodesk.Revit.DB.Options())
                                .Where(famSolid => famSolid is Autodesk.Revit.DB.Solid && (famSolid as Autodesk.Revit.DB.Solid).Volume > 0)
                                .Select(famSolid => famSolid as Autodesk.Revit.DB.Solid)
                                .OrderBy(x => x.Volume).LastOrDefault();
                    }
                }
            }
            catch (Exception)
            {
                return familySolid;
            }

            return familySolid;
        }

        /// <summary>
        /// Cuts the solid through its centroid and returns the cut face. The plane normal is the
        /// negated axis, Z for columns and X otherwise. CutWithHalfSpace keeps the part on the side
        /// the plane normal points to, so the new face's outward normal is the axis itself, and
        /// GetFace picks it by that normal. Returns null when the cut yields no solid.
        /// </summary>
        protected Autodesk.Revit.DB.Face GetFamilySectionFace(Autodesk.Revit.DB.Solid solid)
        {
            Autodesk.Revit.DB.XYZ normal = _isColumn ? Autodesk.Revit.DB.XYZ.BasisZ : Autodesk.Revit.DB.XYZ.BasisX;
            Autodesk.Revit.DB.Plane plane = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(normal.Negate(), solid.ComputeCentroid());

            Autodesk.Revit.DB.Solid cutSolid = Autodesk.Revit.DB.BooleanOperationsUtils.CutWithHalfSpace(solid, plane);

            if (cutSolid == null) return null;

            List<Autodesk.Revit.DB.Face> faces = cutSolid.Faces.Cast<Autodesk.Revit.DB.Face>().ToList();

            Autodesk.Revit.DB.Transform tr = Autodesk.Revit.DB.Transform.Identity;

            return faces.GetFace(tr, normal);
        }

        /// <summary>
        /// Converts the family section face into a CurveLoop by appending the profile curves in
        /// order; CurveLoop.Append throws if consecutive curves do not join.
        /// </summary>
        protected Autodesk.Revit.DB.CurveLoop GetFamilyCrossSection()
        {
            Autodesk.Revit.DB.CurveArray curveArray = BaseProfileManager.CalculateProfileFromFace(GetFamilySectionFace(FamilySolid));

            Autodesk.Revit.DB.CurveLoop curveLoop = new Autodesk.Revit.DB.CurveLoop();
            foreach (Autodesk.Revit.DB.Curve curve in curveArray)
            {
                curveLoop.Append(curve);
            }

            return curveLoop;
        }

        /// <summary>
        /// Performs the same conversion for the instance section at a fractional position, and as a
        /// side effect stores the face in _instanceFace.
        /// </summary>
        protected Autodesk.Revit.DB.CurveLoop GetInstanceCrossSectionAtParameter(double param)
        {
            Autodesk.Revit.DB.XYZ normal = _isColumn ?
                Normal : _isBeam ? HandleDirect : HandleDirect.Negate();

            _instanceFace = GetSectionFaceAtParameter(InstanceSolid, param, normal);
            Autodesk.Revit.DB.CurveArray curveArray = BaseProfileManager.CalculateProfileFromFace(_instanceFace);

            Autodesk.Revit.DB.CurveLoop curveLoop = new Autodesk.Revit.DB.CurveLoop();
            foreach (Autodesk.Revit.DB.Curve curve in curveArray)
            {
                curveLoop.Append(curve);
            }

            return curveLoop;
        }

        /// <summary>
        /// Offsets the loop inward by a fixed distance and then outward by the same distance.
        /// GetSectionOffsetByLoopNormal makes the first step shrink and the second grow whichever
        /// way the loop winds. Any exception returns the input loop unchanged.
        /// </summary>
        protected Autodesk.Revit.DB.CurveLoop GetSectionWithNoChamfer(Autodesk.Revit.DB.CurveLoop crossSection)
        {
            try
            {
                double value = 0.11482939633;

                Autodesk.Revit.DB.CurveLoop curveLoop = GetSectionOffsetByLoopNormal(crossSection, -value);
                return GetSectionOffsetByLoopNormal(curveLoop, value);
            }
            catch (Exception)
            {
                return crossSection;
            }
        }

        /// <summary>
        /// CreateViaOffset picks its side from the loop's winding relative to the normal, so the
        /// result is checked against the sign. A negative offset must not lengthen the loop and a
        /// positive one must not shorten it; otherwise it is redone with the opposite sign.
        /// Example: a 1 by 1 square (length 4) offset by -0.1 that comes out 1.2 wide (length 4.8)
        /// is redone with +0.1, giving length 3.2.
        /// </summary>
        private Autodesk.Revit.DB.CurveLoop GetSectionOffsetByLoopNormal(Autodesk.Revit.DB.CurveLoop loop, double offset)
        {
            Autodesk.Revit.DB.XYZ loopNormal = loop.GetPlane().Normal;
            Autodesk.Revit.DB.CurveLoop newLoop = Autodesk.Revit.DB.CurveLoop.CreateViaOffset(loop, offset, loopNormal);

            double loopLength = loop.GetExactLength();
            double newLoopLength = newLoop.GetExactLength();

            if (offset < 0)
            {
                // Lengths are compared at five decimals, so an unchanged length keeps the first
                // result.
                if (Math.Round(newLoopLength, 5) > Math.Round(loopLength, 5))
                    newLoop = Autodesk.Revit.DB.CurveLoop.CreateViaOffset(loop, -offset, loopNormal);
            }
            else
            {
                if (Math.Round(newLoopLength, 5) < Math.Round(loopLength, 5))
                    newLoop = Autodesk.Revit.DB.CurveLoop.CreateViaOffset(loop, -offset, loopNormal);
            }

            return newLoop;
        }

        /// <summary>
        /// Returns the regions inside the section's axis-aligned bounding rectangle but outside the
        /// section, in scaled integer coordinates. Only each curve's start point is used, so arcs
        /// become straight chords between vertices. Columns use X and Y and others use Y and Z,
        /// matching the section planes chosen in GetFamilySectionFace.
        /// </summary>
        protected List<List<IntPoint>> GetFamilyClipperSolution(List<Autodesk.Revit.DB.Curve> crossSection, int scale)
        {
            List<IntPoint> familyCrossSectionIntPoints = new List<IntPoint>();
            List<double> xPoints = new List<double>();
            List<double> yPoints = new List<double>();

            foreach (Autodesk.Revit.DB.Curve curve in crossSection)
            {
                if (_isColumn)
                {
                    // Multiplying by scale carries fractional precision into Clipper's integer
                    // coordinates; with scale 1000, an X of 0.2504 becomes 250.4 before
                    // conversion.
                    IntPoint pt = new IntPoint(curve.GetEndPoint(0).X * scale, curve.GetEndPoint(0).Y * scale);

                    familyCrossSectionIntPoints.Add(pt);
                    xPoints.Add(curve.GetEndPoint(0).X);
                    yPoints.Add(curve.GetEndPoint(0).Y);
                }
                else
                {
                    IntPoint pt = new IntPoint(curve.GetEndPoint(0).Y * scale, curve.GetEndPoint(0).Z * scale);

                    familyCrossSectionIntPoints.Add(pt);
                    xPoints.Add(curve.GetEndPoint(0).Y);
                    yPoints.Add(curve.GetEndPoint(0).Z);
                }
            }

            double minX = xPoints.Min();
            double maxX = xPoints.Max();
            double minY = yPoints.Min();
            double maxY = yPoints.Max();

            // Corners run min, (maxX, minY), max, (minX, maxY), forming a closed rectangle around
            // every section vertex.
            IntPoint ptMin = new IntPoint(minX * scale, minY * scale);
            IntPoint ptX = new IntPoint(maxX * scale, minY * scale);
            IntPoint ptMax = new IntPoint(maxX * scale, maxY * scale);
            IntPoint ptY = new IntPoint(minX * scale, maxY * scale);

            List<IntPoint> boundingBox = new List<IntPoint> { ptMin, ptX, ptMax, ptY };

            Clipper clipper = new Clipper();

            clipper.AddPath(boundingBox, PolyType.ptSubject, true);
            clipper.AddPath(familyCrossSectionIntPoints, PolyType.ptClip, true);

            List<List<IntPoint>> sol = new List<List<IntPoint>> { boundingBox, familyCrossSectionIntPoints };

            // Difference with the rectangle as subject and the section as clip leaves only the
            // rectangle area outside the section, such as the corner pieces beside a cut corner.
            clipper.Execute(ClipType.ctDifference, sol, PolyFillType.pftEvenOdd);

            return sol;
        }

        /// <summary>
        /// Same bounding-rectangle difference as GetFamilyClipperSolution, but in the face's own UV
        /// parameters. The profile first passes through GetSectionWithNoChamfer, and every value is
        /// rounded to six decimals before scaling so that nearly equal coordinates land on the same
        /// integer.
        /// </summary>
        protected List<List<IntPoint>> GetInstanceClipperSolution(Autodesk.Revit.DB.Face face, int scale)
        {
            Autodesk.Revit.DB.BoundingBoxUV boundingUV = face.GetBoundingBox();

            Autodesk.Revit.DB.UV ptMin = boundingUV.Min;
            Autodesk.Revit.DB.UV ptMax = boundingUV.Max;

            Autodesk.Revit.DB.UV ptX = new Autodesk.Revit.DB.UV(ptMax.U, ptMin.V);
            Autodesk.Revit.DB.UV ptY = new Autodesk.Revit.DB.UV(ptMin.U, ptMax.V);

            Autodesk.Revit.DB.CurveArray curveArray = BaseProfileManager.CalculateProfileFromFace(face);

            Autodesk.Revit.DB.CurveLoop curveLoop = new Autodesk.Revit.DB.CurveLoop();
            foreach (Autodesk.Revit.DB.Curve curve in curveArray)
            {
                curveLoop.Append(curve);
            }

            var curveLoopOffset = GetSectionWithNoChamfer(curveLoop);

            List<IntPoint> instCrossSectionIntPoints = new List<IntPoint> { };

            foreach (Autodesk.Revit.DB.Curve curve in curveLoopOffset)
            {
                try
                {
                    // Face.Project returns null when it cannot project the point; the UVPoint
                    // access then throws and control moves to the plane fallback.
                    Autodesk.Revit.DB.IntersectionResult intersection = face.Project(curve.GetEndPoint(0));
                    IntPoint intPoint = new IntPoint(Math.Round(intersection.UVPoint.U, 6) * scale, Math.Round(intersection.UVPoint.V, 6) * scale);

                    instCrossSectionIntPoints.Add(intPoint);
                }
                catch (Exception)
                {
                    // The fallback builds a plane from the face's origin and axes, so it only
                    // works for a PlanarFace; any other face throws here, out of the method.
                    Autodesk.Revit.DB.XYZ origin = (face as Autodesk.Revit.DB.PlanarFace).Origin;
                    Autodesk.Revit.DB.XYZ xVector = (face as Autodesk.Revit.DB.PlanarFace).XVector;
                    Autodesk.Revit.DB.XYZ yVector = (face as Autodesk.Revit.DB.PlanarFace).YVector;

                    Autodesk.Revit.DB.Plane.CreateByOriginAndBasis(origin, xVector, yVector).Project(curve.GetEndPoint(0), out Autodesk.Revit.DB.UV result, out double distance);
                    IntPoint intPoint = new IntPoint(Math.Round(result.U, 6) * scale, Math.Round(result.V, 6) * scale);

                    instCrossSectionIntPoints.Add(intPoint);
                }
            }

            IntPoint ptInstMin = new IntPoint(Math.Round(ptMin.U, 6) * scale, Math.Round(ptMin.V, 6) * scale);
            IntPoint ptInstX = new IntPoint(Math.Round(ptX.U, 6) * scale, Math.Round(ptX.V, 6) * scale);
            IntPoint ptInstMax = new IntPoint(Math.Round(ptMax.U, 6) * scale, Math.Round(ptMax.V, 6) * scale);
            IntPoint ptInstY = new IntPoint(Math.Round(ptY.U, 6) * scale, Math.Round(ptY.V, 6) * scale);

            List<IntPoint> boundingBox = new List<IntPoint> { ptInstMin, ptInstX, ptInstMax, ptInstY };

            Clipper clipper = new Clipper();

            clipper.AddPath(boundingBox, PolyType.ptSubject, true);
            clipper.AddPath(instCrossSectionIntPoints, PolyType.ptClip, true);

            List<List<IntPoint>> sol = new List<List<IntPoint>> { boundingBox, instCrossSectionIntPoints };

            clipper.Execute(ClipType.ctDifference, sol, PolyFillType.pftEvenOdd);

            return sol;
        }

        /// <summary>
        /// Converts each Clipper path back into a closed CurveLoop of straight lines in the plane X
        /// = 0, with path X as model Y and path Y as model Z. Example: with scale 1000, IntPoint
        /// (250, 500) becomes (0, 0.25, 0.5).
        /// </summary>
        protected List<Autodesk.Revit.DB.CurveLoop> GetLoopsByClipperSolution(List<List<IntPoint>> solution, int scale)
        {
            List<Autodesk.Revit.DB.CurveLoop> instLoops = new List<Autodesk.Revit.DB.CurveLoop> { };

            foreach (List<IntPoint> list in solution)
            {
                List<Autodesk.Revit.DB.XYZ> pts = new List<Autodesk.Revit.DB.XYZ>();

                foreach (IntPoint intPoint in list)
                {
                    pts.Add(new Autodesk.Revit.DB.XYZ(0, (double)intPoint.X / scale, (double)intPoint.Y / scale));
                }

                List<Autodesk.Revit.DB.Curve> curves = new List<Autodesk.Revit.DB.Curve>();

                for (int i = 0; i < pts.Count; i++)
                {
                    // The final segment joins the last point back to the first to close the loop.
                    if (i < pts.Count - 1)
                        curves.Add(LineUtils.NewLine(pts[i], pts[i + 1]));
                    else
                        curves.Add(LineUtils.NewLine(pts[i], pts[0]));
                }

                instLoops.Add(Autodesk.Revit.DB.CurveLoop.Create(curves));
            }

            return instLoops;
        }

        /// <summary>
        /// Finds the section face of a solid at fraction param of its length, facing along
        /// direction. The plane sits at that fraction on the length curve, or at the centroid when
        /// no curve exists. Its normal is basisX cross basisY, and for each element kind the basis
        /// below makes that normal opposite to direction. The kept half therefore ends at the cut
        /// face whose outward normal matches direction: for a column the plane normal is hand cross
        /// negated facing, which is -Normal.
        /// </summary>
        protected Autodesk.Revit.DB.Face GetSectionFaceAtParameter(Autodesk.Revit.DB.Solid solid, double param, Autodesk.Revit.DB.XYZ direction)
        {
            if (param <= 0) param = 0.001;
            else if (param >= 1) param = 0.999;

            Autodesk.Revit.DB.Curve lengthCurve = _lengthCurve ?? GetElementLengthCurve();

            Autodesk.Revit.DB.Transform tr = Autodesk.Revit.DB.Transform.Identity;

            Autodesk.Revit.DB.XYZ planeNormal = _isColumn ? HandleDirect : _isBeam ? FacingDirect : Normal;
            Autodesk.Revit.DB.XYZ horizontal = _isColumn ? FacingDirect.Negate() : _isBeam ? Normal.Negate() : FacingDirect.Negate();

            // For an element of the third kind asked for a section along Normal, the basis becomes
            // hand and facing, which makes the plane normal Normal itself.
            if (!_isColumn && !_isBeam && Normal.IsVectorsEqual(direction))
            {
                planeNormal = HandleDirect;
                horizontal = FacingDirect;
            }

            Autodesk.Revit.DB.Plane plane;

            if (lengthCurve != null)
            {
                Autodesk.Revit.DB.XYZ pointProj;

                try
                {
                    // Both branches place the point at param of the way from the start, trimming
                    // the curve at the nearer end. Example: for length 10 and param 0.7, param
                    // becomes 0.3, 3 is trimmed from the end, and endpoint 1 sits 7 from the
                    // start; param 0.2 instead trims 2 from the start.
                    if (param <= 0.5)
                        pointProj = lengthCurve.LenthenCurve(-lengthCurve.Length * param, 0).GetEndPoint(0);
                    else
                    {
                        param = 1 - param;
                        pointProj = lengthCurve.LenthenCurve(0, -lengthCurve.Length * param).GetEndPoint(1);
                    }
                }
                catch (Exception)
                {
                    // If trimming throws, the nearer end point of the curve is used.
                    pointProj = param <= 0.5 ? lengthCurve.GetEndPoint(0) : lengthCurve.GetEndPoint(1);
                }

                plane = Autodesk.Revit.DB.Plane.CreateByOriginAndBasis(pointProj, planeNormal, horizontal);
            }
            else
            {
                plane = Autodesk.Revit.DB.Plane.CreateByOriginAndBasis(solid.ComputeCentroid(), planeNormal, horizontal);
            }

            Autodesk.Revit.DB.Solid cutSolid = Autodesk.Revit.DB.BooleanOperationsUtils.CutWithHalfSpace(solid, plane);

            // When the cut returns null the whole solid is searched instead, and _instSolidIsCut
            // records which case happened.
            if (cutSolid != null)
            {
                _instSolidIsCut = true;
            }
            else
            {
                cutSolid = solid;
                _instSolidIsCut = false;
            }

            List<Autodesk.Revit.DB.Face> faces = cutSolid.Faces.Cast<Autodesk.Revit.DB.Face>().ToList();
            List<Autodesk.Revit.DB.Face> targetFaces = FaceUtils.FindFacesByDirection(direction, tr, faces);

            lengthCurve = lengthCurve.LenthenCurve(lengthCurve.Length * 0.01, lengthCurve.Length * 0.01);

            Autodesk.Revit.DB.XYZ midPt = lengthCurve.GetMiddlePointOfCurve();

            List<Autodesk.Revit.DB.XYZ> facePts = new List<Autodesk.Revit.DB.XYZ>();

            targetFaces.ForEach(x => facePts.Add(CurveShapeGenerator.GetMidPointOfFaceBoundBox(x)));

            Dictionary<Autodesk.Revit.DB.XYZ, Autodesk.Revit.DB.Face> ptsAndFaces = new Dictionary<Autodesk.Revit.DB.XYZ, Autodesk.Revit.DB.Face>();

            // Each target face is keyed by its bounding-box midpoint projected onto the extended
            // length curve.
            for (int i = 0; i < facePts.Count; i++)
            {
                facePts[i] = lengthCurve.GetPointProjected(facePts[i]);
                
                ptsAndFaces.Add(facePts[i], targetFaces[i]);
            }

            // The face whose projection lies farthest from the curve's midpoint is returned; if no
            // face matched direction, First throws InvalidOperationException.
            var orderedPtsAndFaces = ptsAndFaces.OrderByDescending(x => x.Key.DistanceTo(midPt)).ToList();

            return orderedPtsAndFaces.First().Value;
        }

        /// <summary>
        /// Returns a point centered in the element's largest section and moved to mid-length.
        /// Sections at 0.1, 0.3, 0.5, 0.7 and 0.9 are compared by area, each counted only when its
        /// cut succeeded. The bounding-box midpoint of the largest is then slid along the axis to
        /// the middle.
        /// </summary>
        public Autodesk.Revit.DB.XYZ GetFaceCenterPointByWidthHeight()
        {
            Autodesk.Revit.DB.XYZ normal = _isColumn ? Normal : _isBeam ? HandleDirect : HandleDirect.Negate();

            List<double> facesArea = new List<double>();

            Autodesk.Revit.DB.Face face10 = GetSectionFaceAtParameter(InstanceSolid, 0.1, normal);
            // Each flag is read right after its own call, because the next call overwrites
            // _instSolidIsCut.
            double area10 = _instSolidIsCut ? face10.Area : 0;
            facesArea.Add(area10);

            Autodesk.Revit.DB.Face face30 = GetSectionFaceAtParameter(InstanceSolid, 0.3, normal);
            double area30 = _instSolidIsCut ? face30.Area : 0;
            facesArea.Add(area30);

            Autodesk.Revit.DB.Face face50 = GetSectionFaceAtParameter(InstanceSolid, 0.5, normal);
            double area50 = _instSolidIsCut ? face50.Area : 0;
            facesArea.Add(area50);

            Autodesk.Revit.DB.Face face70 = GetSectionFaceAtParameter(InstanceSolid, 0.7, normal);
            double area70 = _instSolidIsCut ? face70.Area : 0;
            facesArea.Add(area70);

            Autodesk.Revit.DB.Face face90 = GetSectionFaceAtParameter(InstanceSolid, 0.9, normal);
            double area90 = _instSolidIsCut ? face90.Area : 0;
            facesArea.Add(area90);

            // IndexOf returns the first index of the maximum, so ties go to the section nearest
            // the start, and when all areas are zero the index is 0.
            int id = facesArea.IndexOf(facesArea.Max());

            Autodesk.Revit.DB.XYZ facePt = CurveShapeGenerator.GetMidPointOfFaceBoundBox(new List<Autodesk.Revit.DB.Face> { face10, face30, face50, face70, face90 }[id]);

            if (facesArea.Any(x => x != 0))
            {
                Autodesk.Revit.DB.Curve locLine = _lengthCurve ?? GetElementLengthCurve();

                // Example: with a length of 10, the section at 0.1 sits 1 from the start and moves
                // 4 along the axis to 5, while the 0.5 section needs no move. When every area is
                // zero no offset is applied.
                if (id == 0) facePt = facePt.OffsetPoint(locLine.Length * 0.4, normal);
                if (id == 1) facePt = facePt.OffsetPoint(locLine.Length * 0.2, normal);
                if (id == 3) facePt = facePt.OffsetPoint(locLine.Length * 0.2, normal.Negate());
                if (id == 4) facePt = facePt.OffsetPoint(locLine.Length * 0.4, normal.Negate());
            }

            return facePt;
        }

        /// <summary>
        /// Bounding-box midpoint of the single section face at param, clamped the same way as the
        /// constructors.
        /// </summary>
        public Autodesk.Revit.DB.XYZ GetFaceCenterPointByWidthHeightAtParam(double param)
        {
            if (param <= 0) param = 0.001;
            else if (param >= 1) param = 0.999;

            Autodesk.Revit.DB.XYZ normal = _isColumn ? Normal : _isBeam ? HandleDirect : HandleDirect.Negate();

            Autodesk.Revit.DB.Face face = GetSectionFaceAtParameter(InstanceSolid, param, normal);

            return CurveShapeGenerator.GetMidPointOfFaceBoundBox(face);
        }

        /// <summary>
        /// Reads the section's UV bounding box and uses ComputeDerivatives at its center to get the
        /// face's U direction in model space. If U lies along the height axis (hand for columns,
        /// facing for beams, Normal for others), the V extent is returned, otherwise the U extent.
        /// Example: a box 0.3 in U by 0.5 in V with U along that axis gives 0.5. Any failure, such
        /// as no matching face, returns 0.
        /// </summary>
        public double GetElementInstanceHeightAtParameter(double parameter)
        {
            try
            {
                Autodesk.Revit.DB.XYZ normal = _isColumn ? Normal : _isBeam ? HandleDirect : HandleDirect.Negate();

                Autodesk.Revit.DB.Face face = GetSectionFaceAtParameter(InstanceSolid, parameter, normal);

                Autodesk.Revit.DB.BoundingBoxUV bb = face.GetBoundingBox();
                Autodesk.Revit.DB.UV min = bb.Min;
                Autodesk.Revit.DB.UV max = bb.Max;

                Autodesk.Revit.DB.UV ctr = (min + max) / 2.0;

                Autodesk.Revit.DB.XYZ direct = face.ComputeDerivatives(ctr).BasisX;

                Autodesk.Revit.DB.XYZ standHeight = _isColumn ? HandleDirect : _isBeam ? FacingDirect : Normal;
                
                return VectorUtils.IsVectorsEqualAnySide(direct, standHeight) ? max.V - min.V : max.U - min.U;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Complement of the height: the U extent when U lies along the height axis, otherwise the
        /// V extent, so the same 0.3 by 0.5 box gives a width of 0.3; failures return 0.
        /// </summary>
        public double GetElementInstanceWidthAtParameter(double parameter)
        {
            try
            {
                Autodesk.Revit.DB.XYZ normal = _isColumn ? Normal : _isBeam ? HandleDirect : HandleDirect.Negate();

                Autodesk.Revit.DB.Face face = GetSectionFaceAtParameter(InstanceSolid, parameter, normal);

                Autodesk.Revit.DB.BoundingBoxUV bb = face.GetBoundingBox();
                Autodesk.Revit.DB.UV min = bb.Min;
                Autodesk.Revit.DB.UV max = bb.Max;

                Autodesk.Revit.DB.UV ctr = (min + max) / 2.0;

                Autodesk.Revit.DB.XYZ direct = face.ComputeDerivatives(ctr).BasisX;

                Autodesk.Revit.DB.XYZ standHeight = _isColumn ? HandleDirect : _isBeam ? FacingDirect : Normal;

                return VectorUtils.IsVectorsEqualAnySide(direct, standHeight) ? max.U - min.U : max.V - min.V;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Failed samples count as 0, so the maximum is 0 only when all five sections failed or
        /// measured nothing.
        /// </summary>
        protected double GetElementInstanceHeightMax()
        {
            List<double> values = new List<double>();
            
            double height10 = GetElementInstanceHeightAtParameter(0.1);
            double height30 = GetElementInstanceHeightAtParameter(0.3);
            double height50 = GetElementInstanceHeightAtParameter(0.5);
            double height70 = GetElementInstanceHeightAtParameter(0.7);
            double height90 = GetElementInstanceHeightAtParameter(0.9);

            values.Add(height10);
            values.Add(height30);
            values.Add(height50);
            values.Add(height70);
            values.Add(height90);

            return values.Max();
        }

        /// <summary>
        /// Same five-sample maximum as the height, using the width measure.
        /// </summary>
        protected double GetElementInstanceWidthMax()
        {
            List<double> values = new List<double>();

            double width10 = GetElementInstanceWidthAtParameter(0.1);
            double width30 = GetElementInstanceWidthAtParameter(0.3);
            double width50 = GetElementInstanceWidthAtParameter(0.5);
            double width70 = GetElementInstanceWidthAtParameter(0.7);
            double width90 = GetElementInstanceWidthAtParameter(0.9);

            values.Add(width10);
            values.Add(width30);
            values.Add(width50);
            values.Add(width70);
            values.Add(width90);

            return values.Max();
        }

        /// <summary>
        /// Deletes hosted elements whose type has a "Remove Family" parameter set to 1. The
        /// document is regenerated once, only if something was removed, so geometry read afterwards
        /// no longer includes them. Any exception ends the loop silently and leaves earlier
        /// deletions in place.
        /// </summary>
        private void GetElementWithoutInserts()
        {
            var subFamilies = _selectedElement.GetHostedElements().ToList();
            try
            {
                bool needToReg = false;
                foreach (var subF in subFamilies)
                {
                    if (subF == null)
                        continue;

                    var removeParamFamily = (subF as FamilyInstance)?.Symbol.LookupParameter("Remove Family");
                    if (removeParamFamily != null)
                    {
                        if (removeParamFamily.AsInteger() == 1)
                        {
                            DocumentUtils.DeleteElement(subF);
                            needToReg = true;
                        }
                    }
                }

                if (needToReg)
                {
                    _selectedElement.Document.Regenerate();
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Public entry for the instance section loop at param; it also overwrites _instanceFace
        /// and may build _lengthCurve.
        /// </summary>
        public Autodesk.Revit.DB.CurveLoop GetElementCrossSectionAtParam(double param)
        {
            return GetInstanceCrossSectionAtParameter(param);
        }
    }
}
