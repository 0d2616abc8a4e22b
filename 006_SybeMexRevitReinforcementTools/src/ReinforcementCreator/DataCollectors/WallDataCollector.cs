/*
 * Gathers the geometry and cover data needed to lay out rebar in a wall or in a part of a wall,
 * working on planes that run parallel to the chosen face. The constructor sets up a frame of
 * directions from the host wall. It picks the face side from LayerSideName, can delete flagged
 * inserts, and reads the wall's cover types. Perimeter and opening queries either read the face
 * profile or cut the element's largest solid with a half-space at a plane distance. They then set
 * each loop's winding against WallNormal and offset it for cover. Several methods delete doors or
 * windows inside a SubTransaction and roll it back. They compare curves before and after to find
 * the edges that those inserts create. An offset that fails shows the MessageGenerator warning
 * only while OffsetWaringCount is zero, and every failure adds to that count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SybeMex.CompoundStructureExtensions.Classes;
using SybeMex.CompoundStructureExtensions.Utilities;
using SybeMex.Geometry;
using SybeMex.Geometry.DataClasses;
using SybeMex.Utilities;
using SybeMex.ElementUtils;
using SybeMex.ElementUtils.PartUtilities;
using SybeMex.GeometryAnalyzer.Analyzers;
using SybeMex.GeometryAnalyzer.ValueObjects;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SybeMex.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SybeMex.Revit.ReinforcementTools.Services;
using SybeMex.ElementExtentions;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors
{
    /// <summary>
    /// This class is used to gather necessary wall or part information to create rebars.
    /// </summary>
    public class WallDataCollector
    {
        /// <summary>
        /// The wall or part passed to the constructor. Every geometry query reads it. For a part,
        /// the layers, the exterior and interior lines and the covers come from its parent host
        /// object instead.
        /// </summary>
        private readonly Element _selectedElement;
        /// <summary>
        /// Built from the host wall, or from the parent wall when the element is a Part. All layers
        /// and parts of one wall therefore share the same normal, left-to-right and bottom-to-top
        /// directions.
        /// </summary>
        private readonly FrameVectorBase _frameVectors;
        /// <summary>
        /// Its Number is matched against LayerIndexByLayer to choose a layer. On the external side
        /// of a wall, it is also the count of leading layer widths summed to shift face profiles
        /// into the wall.
        /// </summary>
        private readonly HostObjectLayerConfigVM _layerInfo;

        /// <summary>
        /// Side of a wall layer to use
        /// </summary>
        public LayerSideName LayerSideName { get; }

        /// <summary>
        /// Current project document
        /// </summary>
        public Document Doc { get; }

        #region Directions

        /// <summary>
        /// This property represents a normal a of overall wall host. It is not changed by layers 
        /// </summary>
        public XYZ WallNormal { get; }

        /// <summary>
        /// This property represents a normal of current face of selected element
        /// </summary>
        public XYZ FaceNormal { get; set; }

        /// <summary>
        /// This property represents a horizontal component of the current wall or part orientation defined by normal of wall
        /// </summary>
        public XYZ HorizontalDirection { get; }

        /// <summary>
        /// This property represents a vertical component of the current wall or part orientation defined by normal of wall
        /// </summary>
        public XYZ VerticalDirection { get; }

        /// <summary>
        /// This property represents a direction at 45 degrees of domain element or overall parent wall. It is not changed by layers 
        /// </summary>
        public XYZ NorthWestDirection { get; }

        /// <summary>
        /// This property represents a direction at 135 degrees of domain element or overall parent wall. It is not changed by layers 
        /// </summary>
        public XYZ SouthWestDirection { get; }
        #endregion

        #region CoverParameters

        /// <summary>
        /// Revit model exterior rebar cover value, converted to Revit units
        /// </summary>
        public double ModelExteriorCover { get; private set; }

        /// <summary>
        /// Revit model interior rebar cover value, converted to Revit units
        /// </summary>
        public double ModelInteriorCover { get; private set; }

        /// <summary>
        /// Revit model top or bottom rebar cover value, converted to Revit units
        /// </summary>
        public double ModelOtherCover { get; private set; }

        #endregion

        /// <summary>
        /// Создаёт экземпляр класса WallDataCollector
        /// </summary>
        /// <param name="element">Текущий обрабатываемый элемент</param>
        /// <param name="noInserts">Активируется в случае запуска ShSw</param>
        public WallDataCollector(Element element, HostObjectLayerConfigVM layerInfo,
            LayerSideName layerSideName = LayerSideName.External, bool noInserts = false)
        {
            // LayerSideName and _layerInfo must be set before GetLayerCenterCurve runs further
            // down, because that method reads _layerInfo.Number.
            LayerSideName = layerSideName;

            _layerInfo = layerInfo;

            _selectedElement = element;

            // A Part takes its frame from its parent host object. Any other element is cast with
            // as, so an element that is not a HostObject reaches FrameVectorBase as null.
            if (element is Part part)
            {
                var parentWall = part.GetParentHostObject();

                _frameVectors = new FrameVectorBase(parentWall);
            }
            else _frameVectors = new FrameVectorBase(element as HostObject);

            //Находим вектор, перпендикулярный целевой стене или части
            if (layerSideName == LayerSideName.Internal) FaceNormal = _frameVectors.Normal.Negate();
            else FaceNormal = _frameVectors.Normal;

            // Doc is the element's own document. The SubTransactions in this class are created on
            // that same document.
            Doc = _selectedElement.Document;

            // These directions come only from the wall frame and ignore the layer side. A
            // collector on the internal side therefore keeps the same left-to-right sense as one
            // on the external side, and only FaceNormal flips.
            HorizontalDirection = _frameVectors.LeftToRight;
            VerticalDirection = _frameVectors.BottomToTop;
            WallNormal = _frameVectors.Normal;

            // WallNormal is rotated by 45 degrees about an unbound line that runs along
            // VerticalDirection through the start of the layer center curve. Because of this,
            // _selectedElement and _layerInfo must already be assigned here.
            NorthWestDirection =
            CurveShapeGenerator.GetRotatedDirection(
                WallNormal,
                Line.CreateUnbound(GetLayerCenterCurve().GetEndPoint(0), VerticalDirection),
                45);

            // Same rotation as NorthWestDirection, but by 135 degrees. The layer center curve is
            // looked up a second time to supply the axis origin.
            SouthWestDirection =
            CurveShapeGenerator.GetRotatedDirection(
                WallNormal,
                Line.CreateUnbound(GetLayerCenterCurve().GetEndPoint(0), VerticalDirection),
                135);

            // With noInserts set, inserts flagged for removal are deleted before anything else is
            // read. There is no SubTransaction here, so the deletion stays in whatever transaction
            // the caller has open, and every later query sees the wall without those inserts.
            if (noInserts) GetElementWithoutInserts();

            // Covers are read last. If the parameter lookup fails, the covers that were not yet
            // set stay at their default of 0.
            GetWallModelCovers();


        }

        #region Методы получения геометрии стен или частей

        /// <summary>
        /// Получает линию стены или части по центру слоя стены
        /// </summary>
        /// <returns>Кривую стены или части по центру слоя</returns>
        public Curve GetLayerCenterCurve()
        {
            // A Wall reads its own compound layers. Any other element, in practice a Part, reads
            // the layers of its parent host object.
            List<CompoundStructureLayerInfo> listWallStructures = new List<CompoundStructureLayerInfo>();

            if (_selectedElement is Wall)
                listWallStructures =
                    HostObjectProfileUtilities.GetAllLayers(_selectedElement as Wall);
            else
                listWallStructures =
                    HostObjectProfileUtilities.GetAllLayers(_selectedElement.GetParentHostObject());

            // Returns the center curve of the layer whose LayerIndexByLayer equals
            // _layerInfo.Number. If no layer matches, the first layer in the list is used instead.
            // An empty list makes First throw.
            return listWallStructures.Find(x => x.LayerIndexByLayer == _layerInfo.Number)?.CenterCurve ??
                listWallStructures.First().CenterCurve;
        }

        /// <summary>
        /// Moves the layer center curve along WallNormal so that its 2D distance to the exterior
        /// line equals that of curveOnPlane's start point. For example, if the center midpoint is
        /// 0.3 from the exterior line and the start point is 0.1 from it, the curve moves 0.2 along
        /// WallNormal. The exterior face is the one facing WallNormal, so this brings the curve 0.1
        /// from it.
        /// </summary>
        public Curve GetLocationCurveOnPlane(Curve curveOnPlane)
        {
            Curve originCurve = GetWallExteriorLine();
            Curve curve = GetLayerCenterCurve();
            XYZ originMidPt = CurveUtils.GetMiddlePointOfCurve(curve);

            XYZ curOriginPt = curveOnPlane.GetEndPoint(0);

            // Both points are projected onto the same unbound exterior line, so each distance
            // measures depth across the wall and not position along it.
            XYZ originCenterOnExteriorProjectionPt = ProjectionUtils.GetPointProjected(originCurve, originMidPt);
            XYZ curCenterOnExteriorProjectionPt =    ProjectionUtils.GetPointProjected(originCurve, curOriginPt);

            double originPtsDist = originMidPt.Get2DDistance(originCenterOnExteriorProjectionPt);
            double curPtsDist = curOriginPt.Get2DDistance(curCenterOnExteriorProjectionPt);

            // Only the difference in depth is applied, and only the position of the curve changes.
            // The distances are unsigned, so the match holds when both points lie on the same side
            // of the exterior line.
            curve =
                    CurveShapeGenerator.OffsetCurveByDirection(curve, WallNormal, originPtsDist - curPtsDist);

            return curve;
        }

        /// <summary>
        /// Gets a wall or part internal line
        /// </summary>
        /// <returns>Curve of wall or part internal line</returns>
        public Curve GetWallInteriorLine()
        {
            // Evaluates the host wall's biggest face that faces away from WallNormal at UV (0,0),
            // then lays an unbound horizontal line through that point. The whole wall is used even
            // for parts, so part boundaries do not shift this line.
            return
                Line.CreateUnbound(
                    (_selectedElement is Wall ? _selectedElement : _selectedElement.GetParentHostObject())
                    .GetBiggestFaceByDirection(WallNormal.Negate(), true).Evaluate(new UV()),
                    HorizontalDirection);
        }

        /// <summary>
        /// Gets a wall or part exterior line
        /// </summary>
        /// <returns>Curve of wall or part exterior line</returns>
        public Curve GetWallExteriorLine()
        {
            // Same construction as the interior line, but on the face toward WallNormal.
            // GetLocationCurveOnPlane measures depth from this line.
            return
                Line.CreateUnbound(
                    (_selectedElement is Wall ? _selectedElement : _selectedElement.GetParentHostObject())
                    .GetBiggestFaceByDirection(WallNormal, true).Evaluate(new UV()),
                    HorizontalDirection);
        }

        /// <summary>
        /// Gets a parent wall layer width
        /// </summary>
        /// <returns></returns>
        public double GetLayerWidth()
        {
            var layerWidth = 0.0;

            // For a wall, the width of the layer whose index equals _layerInfo.Number is used. For
            // a part, the part's thickness is used. If no layer matches, Find returns null and
            // reading Layer throws. That exception and every other one are swallowed, and 0.0 is
            // returned.
            try
            {
                if (_selectedElement is Wall)
                {
                    layerWidth = HostObjectProfileUtilities.GetAllLayers(_selectedElement.GetParentHostObject())
                                    .Find(x => x.LayerIndexByLayer == _layerInfo.Number)
                                    .Layer.Width;
                }
                else
                    layerWidth = PartUtilities.GetPartThickness(_selectedElement as Part);
            }
            catch { }

            return layerWidth;
        }

        /// <summary>
        /// Gets a parent wall layer length
        /// </summary>
        /// <returns></returns>
        public double GetLayerLength()
        {
            var layerLength = 0.0;

            // Uses the same layer lookup as GetLayerWidth but reads the length of the layer's
            // center curve. A part uses the part length instead. Any failure gives 0.0.
            try
            {
                if (_selectedElement is Wall)
                {
                    layerLength = HostObjectProfileUtilities.GetAllLayers(_selectedElement.GetParentHostObject())
                                    .Find(x => x.LayerIndexByLayer == _layerInfo.Number)
                                    .CenterCurve.Length;
                }
                else
                    layerLength = PartUtilities.GetPartLength(_selectedElement as Part);
            }
            catch { }

            return layerLength;
        }

        /// <summary>
        /// Gets a wall or part width
        /// </summary>
        /// <returns></returns>
        public double GetAllWidth()
        {
            var wallWidth = 0.0;

            // Always the full thickness of the host Wall, never the thickness of a single layer or
            // part. For a part, the parent host object is cast to Wall to read it.
            if (_selectedElement is Wall)
                wallWidth = (_selectedElement as Wall).Width;
            else
                wallWidth = (_selectedElement.GetParentHostObject() as Wall).Width;

            return wallWidth;
        }



        /// <summary>
        /// Gets a wall or part lowest point Z value
        /// </summary>
        /// <returns></returns>
        public double GetWallLowestPointValue()
        {
            // Collects the Z of each edge's start point on the largest solid and returns the
            // smallest. A null solid throws when Edges is read, and a solid with no edges makes
            // Min throw.
            EdgeArray edgeArray = GetPartSolid().Edges;

            List<double> doubles = new List<double>();

            foreach (Edge edge in edgeArray)
            {
                doubles.Add(edge.AsCurve().GetEndPoint(0).Z);
            }

            return doubles.Min();
        }

        /// <summary>
        /// Gets a wall or part top points Z value
        /// </summary>
        /// <returns></returns>
        public double GetWallHighestPointValue()
        {
            // Mirror of GetWallLowestPointValue: it collects the same start-point Z values and
            // returns the largest.
            EdgeArray edgeArray = GetPartSolid().Edges;

            List<double> doubles = new List<double>();

            foreach (Edge edge in edgeArray)
            {
                doubles.Add(edge.AsCurve().GetEndPoint(0).Z);
            }

            return doubles.Max();
        }

        /// <summary>
        /// Gets a wall or part height
        /// </summary>
        /// <returns></returns>
        public double GetLayerMaxHeight()
        {
            // Height is the top Z minus the bottom Z, taken as an absolute value. For example, a
            // top at 3.2 and a bottom at 0.2 give 3.0. Each call reads the solid twice.
            return Math.Abs(GetWallHighestPointValue() - GetWallLowestPointValue());
        }

        /// <summary>
        /// Gets a wall or part solid
        /// </summary>
        /// <returns></returns>
        public Solid GetPartSolid()
        {
            // Solids are ordered by volume. Null entries have a null key and sort first, so
            // LastOrDefault returns the largest solid, or null when there are none.
            var solids =
                 _selectedElement
                .GetSolids()
                .OrderBy(x => x?.Volume);
            return
                solids.LastOrDefault();
        }

        /// <summary>
        /// Gets the whole wall solid united with its sweeps
        /// </summary>
        /// <returns></returns>
        public Solid GetWholeWallSolid()
        {
            // Starts from the largest solid of the host wall, even when the element is a part, so
            // the union covers the whole wall and not one layer.
            var solids =
                (_selectedElement is Wall ? _selectedElement : _selectedElement.GetParentHostObject())
               .GetSolids()
               .OrderBy(x => x?.Volume);

            var wallSolid =
                solids.LastOrDefault();

            // Only sweeps hosted by this wall are unioned, and each one is found by matching the
            // wall's id among the sweep's host ids.
            var wallSweeps = GetSweepsInWall();

            foreach (var wallSweep in wallSweeps)
            {
                var sweeps =
                  wallSweep
                 .GetSolids()
                 .OrderBy(x => x?.Volume);

                var sweepSolid =
                    sweeps.LastOrDefault();

                // A sweep with no solid is skipped. Each union replaces wallSolid, so the sweeps
                // accumulate one after another into a single solid.
                if (sweepSolid != null)
                    wallSolid =
                            BooleanOperationsUtils.ExecuteBooleanOperation(wallSolid, sweepSolid,
                                                                            BooleanOperationsType.Union);
            }

            return wallSolid;
        }

        /// <summary>
        /// Gets a wall or part (if its not layered) perimeter 
        /// </summary>
        /// <param name="clockWise"></param>
        /// <returns>Wall/part perimeter (inside faces of the wall/part) </returns>
        public CurveLoop GetPerimeterProfile(bool clockWise = false) //Внутренний профиль слоя
        {
            CurveArray arr = new CurveArray();

            // Only a Wall, with a layer number above zero, on the external side, takes the shifted
            // branch. There the outer face profile is pushed into the wall by the summed widths of
            // all earlier layers. For example, layer widths 0.05, 0.2 and 0.1 with Number 2 shift
            // it by 0.25. Parts and the internal side use their own face as is.
            if (_selectedElement is Wall && _layerInfo.Number > 0 && LayerSideName == LayerSideName.External)
            {
                //Catch non zero layer and external layer face

                var layers =
                    HostObjectProfileUtilities.GetAllLayers(_selectedElement.GetParentHostObject());

                List<double> layersWidth = new List<double>();

                layers.ForEach(x => layersWidth.Add(x.Layer.Width));

                double allLayerTopWidth = 0;

                // Adds the widths at indices 0 through Number-1. A Number larger than the layer
                // count indexes past the list and throws.
                for (int i = 0; i < _layerInfo.Number; i++)
                {
                    allLayerTopWidth += layersWidth[i];
                }

                var originCurvesPerimeter = BaseProfileManager.CalculateProfileFromFace(_selectedElement.GetBiggestFaceByDirection(FaceNormal, true));

                foreach (var item in originCurvesPerimeter)
                {
                    // Each outer curve moves opposite to FaceNormal, that is into the element, so
                    // the profile lies on the plane where the chosen layer begins.
                    var offsetCurv = CurveShapeGenerator.OffsetCurveByDirection(item as Curve, FaceNormal.Negate(), allLayerTopWidth);

                    arr.Append(offsetCurv);
                }
            }
            else
            {
                // On the internal side FaceNormal is already negated, so this picks the opposite
                // face of the element. No layer shift is applied.
                arr =
                    BaseProfileManager.CalculateProfileFromFace(_selectedElement.GetBiggestFaceByDirection(FaceNormal, true));
            }

            CurveLoop result = new CurveLoop();

            foreach (var item in arr)
            {
                result.Append(item as Curve);
            }

            // The winding is set after either branch, so callers get the requested orientation
            // relative to WallNormal whichever face the profile came from.
            result = clockWise ? GetClockwiseLoopByWallNormalToYou(result) : GetCounterClockwiseLoopByWallNormalToYou(result);

            return result;
        }

        /// <summary>
        ///  Gets a wall or part (if its not layered) perimeter in a specific distance
        /// </summary>
        /// <param name="distance">Distance to be considered</param>
        /// <param name="clockWise"></param>
        /// <returns>Wall/part perimeter in distance, relative to origin face (inside faces of the wall/part) </returns>
        public CurveLoop GetPerimeterProfileOnPlane(double distance, bool clockWise = false)
        {
            // Zero distance needs no cut, so the face profile is returned directly with the
            // requested winding.
            if (DoubleUtilities.IsZero(distance))
                return GetPerimeterProfile(clockWise);

            CurveLoop returnCurveLoop = new CurveLoop();

            Solid solid = GetPartSolid();

            // With no solid to cut, the face profile is translated by distance against FaceNormal
            // instead.
            if (solid == null)
                return GetPerimeterFromOriginFace(GetPerimeterProfile(clockWise), distance);


            // The identity transform makes GetFace compare the solid's faces in model coordinates
            // as they are.
            Transform transform = Transform.Identity;

            // The cut plane passes through the face's point at UV (0,0), moved distance into the
            // element. For example, a face at y = 0 facing +Y with distance 0.1 gives an origin at
            // y = -0.1.
            XYZ newOriginPoint =
                    solid.Faces
                    .Cast<Face>().ToList()
                    .GetFace(transform, FaceNormal, true)
                    .Evaluate(new UV())
                    .OffsetPoint(distance, FaceNormal.Negate());

            // The plane normal points into the element, and CutWithHalfSpace keeps the part of the
            // solid on the side the normal points to. The kept piece's face toward FaceNormal is
            // therefore the section at the requested depth.
            Plane plane = Plane.CreateByNormalAndOrigin(FaceNormal.Negate(), newOriginPoint);

            Solid newSolid = BooleanOperationsUtils.CutWithHalfSpace(solid, plane); //Отрезать

            // When the cut returns no solid, the method falls back to translating the face
            // profile, the same as when no solid exists.
            if (newSolid == null)
                return GetPerimeterFromOriginFace(GetPerimeterProfile(clockWise), distance);

            CurveArray arr = BaseProfileManager.CalculateProfileFromFace(
                newSolid.Faces
                .Cast<Face>().ToList()
                .GetFace(transform, FaceNormal, true));

            // Append throws when the section curves do not chain end to end. In that case the
            // warning is raised, at most once while the counter is zero, and the translated face
            // profile is returned.
            try
            {
                foreach (var item in arr)
                {
                    returnCurveLoop.Append(item as Curve);
                }
            }
            catch
            {
                // The dialog shows only on the first failure. Every failure, including the first,
                // increases OffsetWaringCount, so later failures are only counted.
                if (MessageGenerator.OffsetWaringCount == 0)
                    MessageGenerator.ShowCantSolveShaper();

                MessageGenerator.OffsetWaringCount++;

                return GetPerimeterFromOriginFace(GetPerimeterProfile(clockWise), distance);
            }

            returnCurveLoop = clockWise ? GetClockwiseLoopByWallNormalToYou(returnCurveLoop) : GetCounterClockwiseLoopByWallNormalToYou(returnCurveLoop);

            // Any arc in the section makes the method discard it in favour of the translated face
            // profile. Curved outlines therefore keep the shape of the face rather than that of
            // the section.
            foreach (Curve curve in returnCurveLoop)
            {
                if (curve is Arc)
                {
                    returnCurveLoop = GetPerimeterFromOriginFace(GetPerimeterProfile(clockWise), distance);

                    return returnCurveLoop;
                }
            }

            return returnCurveLoop;
        }

        /// <summary>
        /// Gets a wall or part (if its not layered) perimeter in a specific distance without doors and windows influence
        /// </summary>
        /// <param name="planeDistance">Distance to be considered</param>
        /// <param name="noDoors">Ignore door or no</param>
        /// <param name="noWindows">Ignore window or no</param>
        /// <returns>Wall/part perimeter in distance, relative to origin face without doors and windows influence (inside faces of the wall/part)</returns>
        public CurveLoop GetPerimeterProfileOnPlaneWithoutDoorsOrWindows(double planeDistance, bool noDoors = true, bool noWindows = true)
        {
            CurveLoop returnCurveLoop = new CurveLoop();
            // Doors and windows are deleted inside a SubTransaction, the profile is computed, and
            // the changes are rolled back, so the model ends up unchanged. SubTransaction needs a
            // Transaction already open on the document. Any exception leaves the returned loop
            // empty.
            using (SubTransaction t = new SubTransaction(_selectedElement.Document))
            {
                t.Start();

                try
                {
                    if (noDoors)
                        GetElementWithoutDoors();

                    if (noWindows)
                        GetElementWithoutWindows();

                    returnCurveLoop = GetPerimeterProfileOnPlane(planeDistance);
                }
                catch { }

                // The rollback runs after the catch, so it happens whether the profile succeeded
                // or not, and the deleted inserts always return.
                t.RollBack();
            }

            return returnCurveLoop;
        }

        /// <summary>
        /// Moves original perimeter on a specific offset distance on flat
        /// </summary>
        /// <param name="originalPerimeter">Perimeter to be transformed</param>
        /// <param name="distance">Offset distance along the flat</param>
        /// <returns>Original perimeter offset relative to origin. Used to move perimeter in direction</returns>
        private CurveLoop GetPerimeterFromOriginFace(CurveLoop originalPerimeter, double distance)
        {
            // A pure translation against FaceNormal. For example, FaceNormal (0,1,0) with distance
            // 0.1 moves every curve by (0,-0.1,0). The shape and winding stay the same.
            Transform transform = Transform.CreateTranslation(FaceNormal.Negate() * distance);

            var perimeterCurveLoop =
                    CurveLoop.CreateViaTransform(originalPerimeter, transform);
            return perimeterCurveLoop;
        }

        /// <summary>
        ///  Transforms original perimeters to counter clock wise direction
        /// </summary>
        /// <param name="originalCurves">Perimeters to be transformed</param>
        /// <returns>Counter clock wise perimeters</returns>
        private List<List<Curve>> GetCounterClockwiseCurvesByWallNormalToYou(List<List<Curve>> originalCurves)
        {
            // Each inner list is chained into a CurveLoop so it can be wound, then turned back
            // into a list. A list whose curves do not join makes Append throw, and the exception
            // reaches the caller.
            List<List<Curve>> returnCurves = new List<List<Curve>>();

            foreach (List<Curve> origin in originalCurves)
            {
                CurveLoop originLoop = new CurveLoop();

                // Append needs the curves in order, each one starting where the previous one
                // ended.
                origin.ForEach(x => originLoop.Append(x));
                originLoop =
                    GetCounterClockwiseLoopByWallNormalToYou(originLoop);

                List<Curve> returnList =
                    originLoop.ToList<Curve>();

                returnCurves.Add(returnList);
            }

            return returnCurves;
        }

        /// <summary>
        ///  Transform original perimeter to counter clock wise direction
        /// </summary>
        /// <param name="originLoop">Perimeter to be transformed</param>
        /// <returns>Counter clock wise perimeter</returns>
        private CurveLoop GetCounterClockwiseLoopByWallNormalToYou(CurveLoop originLoop)
        {
            try
            {
                // The winding test offsets the loop by a small negative distance about WallNormal
                // and compares lengths. If the offset loop is longer, the loop is flipped, so the
                // kept orientation is the one that a negative offset shrinks. For example, a 1 by
                // 1 square has perimeter 4, and an offset of d changes it by 8d. If the offset
                // throws, the loop is returned unchecked.
                if (CurveLoop.CreateViaOffset(originLoop, -0.0032808399, WallNormal).GetExactLength() > originLoop.GetExactLength())
                    originLoop.Flip();

                return originLoop;
            }
            catch (Exception ex)
            {
                return originLoop;
            }
        }

        /// <summary>
        ///  Transform original perimeter to clock wise direction
        /// </summary>
        /// <param name="originLoop">Perimeter to be transformed</param>
        /// <returns>Clock wise perimeter</returns>
        private CurveLoop GetClockwiseLoopByWallNormalToYou(CurveLoop originLoop)
        {
            try
            {
                // The reverse test: the loop is flipped when the small negative offset makes it
                // shorter. The kept orientation is therefore the one that a negative offset
                // enlarges.
                if (CurveLoop.CreateViaOffset(originLoop, -0.0032808399, WallNormal).GetExactLength() < originLoop.GetExactLength())
                    originLoop.Flip();

                return originLoop;
            }
            catch (Exception ex)
            {
                return originLoop;
            }
        }

        /// <summary>
        /// Gets a wall or part (if its not layered) doors and windows profiles
        /// </summary>
        /// <returns>Wall/part doors and windows profiles</returns>
        public List<ProfileCurveModel> GetOpeningsProfiles()
        {
            // Applies the same layer-shift rule as GetPerimeterProfile, but to the face's inner
            // loops, which are the openings. Each curve of each loop is shifted by the summed
            // widths of the earlier layers.
            List<List<Curve>> profiles = new List<List<Curve>>();

            if (_selectedElement is Wall && _layerInfo.Number > 0 && LayerSideName == LayerSideName.External)
            {
                //Catch non zero layer and external layer face

                var layers =
                    HostObjectProfileUtilities.GetAllLayers(_selectedElement.GetParentHostObject());

                List<double> layersWidth = new List<double>();

                layers.ForEach(x => layersWidth.Add(x.Layer.Width));

                double allLayerTopWidth = 0;

                for (int i = 0; i < _layerInfo.Number; i++)
                {
                    allLayerTopWidth += layersWidth[i];
                }

                profiles =
                    BaseProfileManager.CalculateInnerLoopsFromFace(_selectedElement.GetBiggestFaceByDirection(FaceNormal, true));

                // Curves are replaced in place inside each opening list, so the number and order
                // of loops and curves stay the same.
                for (int j = 0; j < profiles.Count; j++)
                {
                    for (int i = 0; i < profiles[j].Count; i++)
                    {
                        profiles[j][i] =
                            CurveShapeGenerator.OffsetCurveByDirection(
                                profiles[j][i],
                                FaceNormal.Negate(),
                                allLayerTopWidth);
                    }
                }
            }
            else
            {
                profiles =
                    BaseProfileManager.CalculateInnerLoopsFromFace(_selectedElement.GetBiggestFaceByDirection(FaceNormal, true));
            }

            // Every opening is wound the same way, so the side classification in ProfileCurveModel
            // sees the same orientation for each one.
            profiles = GetCounterClockwiseCurvesByWallNormalToYou(profiles);

            if (profiles == null) return null;

            // Each loop becomes a ProfileCurveModel built with the wall frame's left-to-right and
            // bottom-to-top directions. These directions do not depend on FaceNormal.
            return profiles.Select(cl => BaseProfileManager.GetProfileCurveModel(cl.GetCurveArray(), _frameVectors.LeftToRight, _frameVectors.BottomToTop)).ToList();
        }

        /// <summary>
        ///  Gets a wall or part (if its not layered) doors and windows profiles in a specified distance 
        /// </summary>
        /// <param name="planeDistance">Distance to be considered</param>
        /// <returns>Wall/part doors and windows profiles, relative to origin face</returns>
        public List<ProfileCurveModel> GetOpeningsProfilesOnPlane(double planeDistance)
        {
            // At zero distance the openings come from the face itself, with the layer shift where
            // it applies.
            if (DoubleUtilities.IsZero(planeDistance))
                return GetOpeningsProfiles();

            List<List<Curve>> profiles = new List<List<Curve>>();

            Solid solid = GetPartSolid();

            // With no solid, the face's opening loops are wound first and then translated
            // planeDistance into the element.
            if (solid == null)
            {
                var loops =
                    BaseProfileManager.CalculateInnerLoopsFromFace(_selectedElement.GetBiggestFaceByDirection(FaceNormal, true));

                loops = GetCounterClockwiseCurvesByWallNormalToYou(loops);

                loops = CurveShapeGenerator.GetCurvesOffsetByDirection(loops, planeDistance, FaceNormal.Negate());

                if (loops == null) return null;

                return loops.Select(cl => BaseProfileManager.GetProfileCurveModel(cl.GetCurveArray(), _frameVectors.LeftToRight, _frameVectors.BottomToTop)).ToList();
            }

            Transform transform = Transform.Identity;

            XYZ newOriginPoint =
                    solid.Faces
                    .Cast<Face>().ToList()
                    .GetFace(transform, FaceNormal, true)
                    .Evaluate(new UV())
                    .OffsetPoint(planeDistance, FaceNormal.Negate());

            Plane plane = Plane.CreateByNormalAndOrigin(FaceNormal.Negate(), newOriginPoint);

            // The half-space cut is the same as in GetPerimeterProfileOnPlane. The section face
            // that it exposes holds the opening loops at this depth.
            Solid newSolid = BooleanOperationsUtils.CutWithHalfSpace(solid, plane); //Отрезать

            // If the cut yields nothing, the method falls back to the translated face openings,
            // the same as when there is no solid.
            if (newSolid == null)
            {
                var loops =
                    BaseProfileManager.CalculateInnerLoopsFromFace(
                        _selectedElement.GetBiggestFaceByDirection(FaceNormal, true));

                loops = GetCounterClockwiseCurvesByWallNormalToYou(loops);

                loops = CurveShapeGenerator.GetCurvesOffsetByDirection(loops, planeDistance, FaceNormal.Negate());

                if (loops == null) return null;

                return loops.Select(cl => BaseProfileManager.GetProfileCurveModel(cl.GetCurveArray(), _frameVectors.LeftToRight, _frameVectors.BottomToTop)).ToList();
            }

            // The single section face is kept because it is also used below to project rectangle
            // corners.
            Face face = newSolid.Faces
                .Cast<Face>().ToList()
                .GetFace(transform, FaceNormal, true);

            profiles =BaseProfileManager.CalculateInnerLoopsFromFace(face);

            profiles = GetCounterClockwiseCurvesByWallNormalToYou(profiles);

            // A loop with more than four curves is replaced by a four-line box spanning its start
            // points. Loops of four curves or fewer are left as they are.
            for (int i = profiles.Count-1; i >= 0; i--)
            {
                if (profiles[i].Count > 4)
                {
                    try
                    {
                        List<XYZ> pts = new List<XYZ>();

                        profiles[i].ForEach(x => pts.Add(x.GetEndPoint(0)));

                        // The outline of the start points gives the two opposite 3D corners,
                        // minOut and maxOut, of the box.
                        Outline outline = BoundingBoxUtils.GetOutlineFromPoints(pts.ToArray());

                        XYZ minOut = outline.MinimumPoint;
                        XYZ maxOut = outline.MaximumPoint;

                        // Both corners are projected onto the section face to get UV values. The
                        // other two corners swap the V values. For example, min UV (1,2) and max
                        // UV (4,5) give tl (1,5) and br (4,2).
                        IntersectionResult originMinIr = face.Project(minOut);
                        IntersectionResult originMaxIr = face.Project(maxOut);

                        // If either projection misses the face, the loop stays as it was. Any
                        // exception while building the box also leaves it unchanged.
                        if (originMinIr != null && originMaxIr != null)
                        {
                            UV originMinUV = originMinIr.UVPoint;
                            UV originMaxUV = originMaxIr.UVPoint;

                            UV tlUV = new UV(originMinUV.U, originMaxUV.V);
                            UV brUV = new UV(originMaxUV.U, originMinUV.V);

                            XYZ tlPt = face.Evaluate(tlUV);
                            XYZ brPt = face.Evaluate(brUV);

                            // The box runs maxOut, then tlPt, then minOut, then brPt, and back to
                            // maxOut, so the four lines close. Two corners are raw outline points
                            // and two are evaluated on the face.
                            Curve c2 = Line.CreateBound(maxOut, tlPt);
                            Curve c3 = Line.CreateBound(tlPt, minOut);
                            Curve c4 = Line.CreateBound(minOut, brPt);
                            Curve c5 = Line.CreateBound(brPt, maxOut);

                            CurveLoop loop = new CurveLoop();

                            loop.Append(c2);
                            loop.Append(c3);
                            loop.Append(c4);
                            loop.Append(c5);

                            // The rebuilt box is wound again, because the corner order above is
                            // fixed and ignores the winding of the loop it replaces.
                            loop = GetCounterClockwiseLoopByWallNormalToYou(loop);

                            profiles[i] = loop.ToList();
                        }
                    }
                    catch 
                    { }
                }
            }

            if (profiles == null) return null;

            return profiles.Select(cl => BaseProfileManager.GetProfileCurveModel(cl.GetCurveArray(), _frameVectors.LeftToRight, _frameVectors.BottomToTop)).ToList();
        }

        /// <summary>
        /// Gets a wall or part (if its not layered) doors and windows curves in a specified distance on origin plane
        /// </summary>
        /// <param name="planeDistance"></param>
        /// <returns>Wall/part doors and windows curves, relative to origin face</returns>
        public List<List<Curve>> GetOpeningsCurvesOnPlane(double planeDistance)
        {
            // Unlike the profile variants, this method has no zero-distance shortcut and no face
            // fallback. No solid, or an empty cut, returns an empty list.
            List<List<Curve>> profiles = new List<List<Curve>>();

            Solid solid = GetPartSolid();

            if (solid == null)
                return profiles;

            Transform transform = Transform.Identity;

            // The cut plane is found the same way as in GetPerimeterProfileOnPlane, but loops with
            // more than four curves are not boxed here.
            XYZ newOriginPoint =
                    solid.Faces
                    .Cast<Face>().ToList()
                    .GetFace(transform, FaceNormal, true)
                    .Evaluate(new UV())
                    .OffsetPoint(planeDistance, FaceNormal.Negate());

            Plane plane = Plane.CreateByNormalAndOrigin(FaceNormal.Negate(), newOriginPoint);

            Solid newSolid = BooleanOperationsUtils.CutWithHalfSpace(solid, plane); //Отрезать

            if (newSolid == null)
                return profiles;

            profiles =
                BaseProfileManager.CalculateInnerLoopsFromFace(newSolid.Faces
                .Cast<Face>().ToList()
                .GetFace(transform, FaceNormal, true));

            // Loops come back wound as in GetCounterClockwiseLoopByWallNormalToYou. The offset
            // methods that read this list depend on that winding.
            profiles = GetCounterClockwiseCurvesByWallNormalToYou(profiles);

            return profiles;
        }

        /// <summary>
        /// Gets a wall or part (if its not layered) doors and windows curves in a specified distance
        /// </summary>
        /// <param name="planeDistance">Distance to be considered</param>
        /// <param name="noDoors">Get element without door or no</param>
        /// <param name="noWindows">Get element without window or no</param>
        /// <returns>Wall/part doors and windows curves in distance, relative to origin face</returns>
        public List<List<Curve>> GetOpeningsCurvesOnPlaneWithoutDoorsOrWindows(double planeDistance, 
            bool noDoors = true, bool noWindows = true)
        {
            // Finds the loops that doors or windows create and takes them out of the full opening
            // list at the same depth. What remains are openings that are not doors or windows.
            var doorsCurves = GetOpeningsDoorOrWindowCurves(planeDistance, noDoors, noWindows);

            var originProfiles = GetOpeningsCurvesOnPlane(planeDistance);

            foreach (var curves in doorsCurves)
            {
                foreach (var curve in curves)
                {
                    // A loop matches when any of its curves has a midpoint equal to the
                    // RebarCurve's OriginMidPoint. Every curve of a door loop tries a removal.
                    // After the first one succeeds, Find returns null and Remove(null) changes
                    // nothing.
                    var findedCurve =
                    originProfiles.Find(
                        x => x.Any(
                            y => y.GetMiddlePointOfCurve()
                            .IsTwoPointsEqual(curve.OriginMidPoint)));

                    originProfiles.Remove(findedCurve);
                }
            }
            return originProfiles;
        }

        /// <summary>
        /// Gets a wall or part (if its not layered) doors and windows curves by defined position name in a specific distance
        /// </summary>
        /// <param name="side">Side name where to get curves</param>
        /// <param name="planeDistance">Distance to be considered</param>
        /// <returns>Wall/part doors and windows curves on a defined position name in a specified distance, relative to origin face</returns>
        public List<List<Curve>> GetOpeningsCurvesOnPlaneByPositionName(PositionName side, double planeDistance)
        {
            // The profiles are taken at planeDistance and so include the more-than-four-curve
            // boxing done by GetOpeningsProfilesOnPlane.
            List<ProfileCurveModel> profiles = GetOpeningsProfilesOnPlane(planeDistance);

            List<ProfileCurveModel> topBottomProfiles = new List<ProfileCurveModel>();

            List<ProfileCurveModel> arcProfiles = new List<ProfileCurveModel>();

            for (int i = 0; i < profiles.Count; i++)
            {
                // Openings containing arcs are separated out. They are never returned by side, and
                // only the Arc case returns them.
                if (profiles[i].AllCurves.Any(x => x is Arc))
                    arcProfiles.Add(profiles[i]);
                else
                    topBottomProfiles.Add(profiles[i]);
            }

            List<List<Curve>> returnCurves = new List<List<Curve>>();
            // Returns one curve list per non-arc opening for the requested side. Arc openings are
            // returned only for Arc, and any value the switch does not list gives null.
            switch (side)
            {
                case PositionName.Bottom:
                    foreach (var profile in topBottomProfiles)
                    {
                        List<Curve> curves = profile.BottomCurves;

                        returnCurves.Add(curves);
                    }
                    break;
                case PositionName.Left:
                    foreach (var profile in topBottomProfiles)
                    {
                        List<Curve> curves = profile.LeftSideCurves;

                        returnCurves.Add(curves);
                    }
                    break;
                case PositionName.Top:
                    foreach (var profile in topBottomProfiles)
                    {
                        List<Curve> curves = profile.TopCurves;

                        returnCurves.Add(curves);
                    }
                    break;
                case PositionName.Right:
                    foreach (var profile in topBottomProfiles)
                    {
                        List<Curve> curves = profile.RightSideCurves;

                        returnCurves.Add(curves);
                    }
                    break;
                // The corner values reuse the edge lists: BottomLeft and BottomRight return bottom
                // curves, and TopLeft and TopRight return top curves.
                case PositionName.BottomLeft:
                    foreach (var profile in topBottomProfiles)
                    {
                        List<Curve> curves = profile.BottomCurves;

                        returnCurves.Add(curves);
                    }
                    break;
                case PositionName.TopLeft:
                    foreach (var profile in topBottomProfiles)
                    {
                        List<Curve> curves = profile.TopCurves;

                        returnCurves.Add(curves);
                    }
                    break;
                case PositionName.TopRight:
                    foreach (var profile in topBottomProfiles)
                    {
                        List<Curve> curves = profile.TopCurves;

                        returnCurves.Add(curves);
                    }
                    break;
                case PositionName.BottomRight:
                    foreach (var profile in topBottomProfiles)
                    {
                        List<Curve> curves = profile.BottomCurves;

                        returnCurves.Add(curves);
                    }
                    break;
                // Undefined returns each whole opening, starting from its left side.
                case PositionName.Undefined:
                    foreach (var profile in topBottomProfiles)
                    {
                        List<Curve> curves = profile.AllCurvesStartingFromLeftSide;

                        returnCurves.Add(curves);
                    }
                    break;
                case PositionName.Arc:
                    foreach (var profile in arcProfiles)
                        returnCurves.Add(profile.AllCurves.ToList());
                    break;
                default:
                    return null;
            }

            return returnCurves;
        }

        /// <summary>
        /// Gets the position name of an opening curve by its direction relative to the wall directions
        /// </summary>
        /// <param name="openingCurve"></param>
        /// <returns></returns>
        public PositionName GetOpeningCurvePositionName(Curve openingCurve)
        {
            // The start of the layer center curve only anchors the rotation axis. Rotated
            // directions do not depend on position.
            XYZ origin = GetLayerCenterCurve().GetEndPoint(0);
            
            // The frame normal is used rather than FaceNormal, so the result is the same on both
            // layer sides.
            XYZ normal =_frameVectors.Normal;

            // The two reference directions come from rotating the normal by +135 and -135 degrees
            // about a line along HorizontalDirection. Their negations supply the other two corner
            // cases.
            XYZ tlVector = CurveShapeGenerator.GetRotatedDirection(normal, Line.CreateUnbound(origin, HorizontalDirection), 135);
            XYZ brVector = CurveShapeGenerator.GetRotatedDirection(normal, Line.CreateUnbound(origin, HorizontalDirection),-135);

            // The checks below run in order and the first match wins. Diagonals are tested before
            // the axis directions, and a direction that matches none gives Undefined.
            XYZ curve = openingCurve.GetVectorOfCurve();

            if (curve.IsVectorsEqual(tlVector))
                return PositionName.BottomLeft;
            else if (curve.IsVectorsEqual(brVector.Negate()))
                return PositionName.TopLeft;
            else if (curve.IsVectorsEqual(tlVector.Negate()))
                return PositionName.TopRight;
            else if (curve.IsVectorsEqual(brVector))
                return PositionName.BottomRight;
            else if (curve.IsVectorsEqual(HorizontalDirection.Negate()))
                return PositionName.Bottom;
            else if (curve.IsVectorsEqual(VerticalDirection))
                return PositionName.Left;
            else if (curve.IsVectorsEqual(HorizontalDirection))
                return PositionName.Top;
            else if (curve.IsVectorsEqual(VerticalDirection.Negate()))
                return PositionName.Right;

            return PositionName.Undefined;
        }
        #endregion



        #region Методы предоставления кривых для расчёта арматурного стержня
        /// <summary>
        /// Gets offsetted perimeter from inside of part or wall
        /// </summary>
        /// <param name="offsetDistance">Distance to be considered</param>
        /// <param name="planeDistance">Normal distance to be gotten</param>
        /// <returns>Offsetted perimeter inside of part or wall in a specific distance</returns>
        public CurveLoop GetOffsetInsideWallPerimeterOnPlane(double offsetDistance, double planeDistance, bool clockWise = false)
        {
            // The perimeter is wound as requested, and the offset sign is chosen from the winding
            // so the curves always move inward.
            CurveLoop wallPerimetr = GetPerimeterProfileOnPlane(planeDistance, clockWise);

            // By the winding tests, a negative offset shrinks a counterclockwise loop and a
            // positive one shrinks a clockwise loop. For example, offsetDistance 0.05 becomes
            // -0.05 for the default counterclockwise loop.
            double offset = clockWise ? offsetDistance : -offsetDistance;

            CurveLoop returnCurveLoop = wallPerimetr.GetCurveLoopOffset(offset, WallNormal);

            // A nonzero offset that leaves the length unchanged is treated as an offset that did
            // nothing. The warning counter runs, but the unchanged loop is still returned.
            if (DoubleUtilities.IsDoublesEqual(wallPerimetr.GetExactLength(), returnCurveLoop.GetExactLength()) && !offset.IsZero())
            {
                if(MessageGenerator.OffsetWaringCount == 0)
                    MessageGenerator.ShowCantSolveShaper();

                MessageGenerator.OffsetWaringCount++;
            }

            return returnCurveLoop;
        }

        /// <summary>
        /// Gets offsetted perimeter from inside of part or wall without doors and windows influence
        /// </summary>
        /// <param name="offsetDistance">Distance to be considered</param>
        /// <param name="planeDistance">Normal distance to be gotten</param>
        /// <param name="noDoors">Ignore door or no</param>
        /// <param name="noWindows">Ignore window or no</param>
        /// <returns>Offsetted perimeter inside of part or wall in a specific distance without doors and windows influence</returns>
        public CurveLoop GetOffsetInsideWallPerimeterOnPlaneWithoutDoorsOrWindows(double offsetDistance, double planeDistance, bool noDoors = true, bool noWindows = true)
        {
            // Same SubTransaction pattern as GetPerimeterProfileOnPlaneWithoutDoorsOrWindows, here
            // with the default counterclockwise winding. An exception returns an empty loop.
            CurveLoop returnCurveLoop = new CurveLoop();
            using (SubTransaction t = new SubTransaction(_selectedElement.Document))
            {
                t.Start();

                try
                {
                    if (noDoors)
                        GetElementWithoutDoors();

                    if (noWindows)
                        GetElementWithoutWindows();

                    returnCurveLoop = GetOffsetInsideWallPerimeterOnPlane(offsetDistance, planeDistance);
                }
                catch { }

                // Rolling back restores the deleted doors and windows, so the collector's element
                // reads the same as it did before this call.
                t.RollBack();
            }

            return returnCurveLoop;
        }

        /// <summary>
        /// Chains the curves of an arc opening, winds them counterclockwise and offsets them by the
        /// positive offsetDistance. Under the rule used by the winding test, that enlarges the loop
        /// away from the hole and into the wall.
        /// </summary>
        public List<Curve> GetOffsetArcOpening(List<Curve> openingsArcCurves, double offsetDistance)
        {
            CurveLoop openArcLoop = new CurveLoop();
                openingsArcCurves.ForEach(x => openArcLoop.Append(x));
                // Winding is set here because arc openings from
                // GetOpeningsCurvesOnPlaneByPositionName arrive as the raw curve lists of their
                // profile models.
                openArcLoop = GetCounterClockwiseLoopByWallNormalToYou(openArcLoop);

            CurveLoop loop =
                        openArcLoop.GetCurveLoopOffset(offsetDistance, WallNormal);

            if(DoubleUtilities.IsDoublesEqual(openArcLoop.GetExactLength(), loop.GetExactLength()) && !offsetDistance.IsZero())
            {
                if (MessageGenerator.OffsetWaringCount == 0)
                    MessageGenerator.ShowCantSolveShaper();

                MessageGenerator.OffsetWaringCount++;
            }

            return loop.ToList();
        }

        /// <summary>
        /// Collects every arc opening at planeDistance and offsets each one. A loop that fails to
        /// chain throws and stops the whole call.
        /// </summary>
        public List<List<Curve>> GetOffsetArcOpenings(double offsetDistance, double planeDistance)
        {
            List<List<Curve>> openingsArcCurves =
                GetOpeningsCurvesOnPlaneByPositionName(PositionName.Arc, planeDistance);

            List<List<Curve>> arcCurves =new List<List<Curve>>();
 

            foreach (var curves in openingsArcCurves)
            {
                List<Curve> loop =
                    GetOffsetArcOpening(curves, offsetDistance);

                arcCurves.Add(loop);
            }

            return arcCurves;
        }

        /// <summary>
        /// Gets a wall or part (if its not layered) offsetted doors and windows curves in a specified distance on origin plane
        /// </summary>
        /// <param name="offsetDistance"></param>
        /// <param name="planeDistance"></param>
        /// <returns>Wall/part doors and windows offsetted curves, relative to origin face</returns>
        public List<List<Curve>> GetOffsetOpeningsCurvesOnPlane(double offsetDistance, double planeDistance)
        {
            // Offsets every opening loop at planeDistance by offsetDistance, keeping the winding
            // that GetOpeningsCurvesOnPlane already set.
            List<List<Curve>> returnCurves = new List<List<Curve>>();

            List<List<Curve>> originProfiles = GetOpeningsCurvesOnPlane(planeDistance);

            // At zero offset the raw loops are returned, including arc openings, with no offset
            // attempted.
            if (offsetDistance.IsZero())
                return originProfiles;
            
            foreach (List<Curve> originProfile in originProfiles)
            {
                // A loop that fails to chain or offset is dropped without notice, so the result
                // can hold fewer loops than the input.
                try
                {
                    CurveLoop openingLoop = new CurveLoop();

                    originProfile.ForEach(x => openingLoop.Append(x));

                    CurveLoop loop = openingLoop.GetCurveLoopOffset(offsetDistance, WallNormal);

                    if (DoubleUtilities.IsDoublesEqual(openingLoop.GetExactLength(), loop.GetExactLength()) && !offsetDistance.IsZero())
                    {
                        if (MessageGenerator.OffsetWaringCount == 0)
                            MessageGenerator.ShowCantSolveShaper();

                        MessageGenerator.OffsetWaringCount++;
                    }

                    returnCurves.Add(loop.ToList());
                }
                catch { }
            }

            return returnCurves;
        }

        /// <summary>
        /// Gets a wall or part (if its not layered) offsetted doors and windows curves in a specified distance on origin plane
        /// </summary>
        /// <param name="offsetDistance"></param>
        /// <param name="planeDistance"></param>
        /// <returns>Wall/part doors and windows offsetted curves, relative to origin face without presence of doors</returns>
        public List<List<Curve>> GetOffsetOpeningsCurvesOnPlaneWithoutDoors(double offsetDistance, double planeDistance)
        {
            // Same as GetOffsetOpeningsCurvesOnPlane, but the loops come from
            // GetOpeningsCurvesOnPlaneWithoutDoorsOrWindows. With its defaults, both door and
            // window loops are removed before the offset.
            List<List<Curve>> returnCurves = new List<List<Curve>>();

            List<List<Curve>> originProfiles = GetOpeningsCurvesOnPlaneWithoutDoorsOrWindows(planeDistance);

            if (offsetDistance.IsZero())
                return originProfiles;

            foreach (List<Curve> originProfile in originProfiles)
            {
                try
                {
                    CurveLoop openingLoop = new CurveLoop();

                    originProfile.ForEach(x => openingLoop.Append(x));

                    CurveLoop loop = openingLoop.GetCurveLoopOffset(offsetDistance, WallNormal);

                    if (DoubleUtilities.IsDoublesEqual(openingLoop.GetExactLength(), loop.GetExactLength()) && !offsetDistance.IsZero())
                    {
                        if (MessageGenerator.OffsetWaringCount == 0)
                            MessageGenerator.ShowCantSolveShaper();

                        MessageGenerator.OffsetWaringCount++;
                    }

                    returnCurves.Add(loop.ToList());
                }
                catch { }
            }

            return returnCurves;
        }

        /// <summary>
        /// Gets a wall or part (if its not layered) cutting curves for rebar outline: 
        /// part or wall offsetted doors and windows closed curves and 
        /// offsetted perimeter from inside of part or wall curves
        /// </summary>
        /// <param name="coverOnPlane"></param>
        /// <param name="offsetDistance"></param>
        /// <param name="planeDistance"></param>
        /// <param name="isOriginalCurveDiagonal"></param>
        /// <returns>Wall/part cutting curves for rebar outline relative to origin face</returns>
        public List<Curve> GetOffsetWallPerimeterAndOpeningsCuttingCurvesOnPlane(double coverOnPlane, double offsetDistance, double planeDistance, bool isOriginalCurveDiagonal = false)
        {
            // When cover equals offset exactly, the offset is scaled by 0.99. For example, with
            // both at 0.1 the offset becomes 0.099, and offsetDistance - coverOnPlane*0.99 below
            // becomes 0, so curve2 keeps its full length.
            if(coverOnPlane == offsetDistance)
            {
                offsetDistance *= 0.99;
            }

            // The default counterclockwise perimeter is offset inward. GetAnglesBetweenCurves
            // reads its edges in loop order.
            List<Curve> wallPerimeterOffset = 
                GetOffsetInsideWallPerimeterOnPlane(offsetDistance, planeDistance).ToList();

            var cuttingCurves = new List<Curve>();


            // Each edge is shortened at every end where the turn to its neighbour is above pi.
            // curve uses the full offset, and curve2 uses the offset minus 0.99 of the cover. For
            // example, offset 0.05 and cover 0.04 change curve2 by -0.0104 at such an end.
            for (int i = 0; i < wallPerimeterOffset.Count; i++)
            {
                (double prevAngl, double nextAngl) =
                   GetAnglesBetweenCurves(wallPerimeterOffset, i);

                Curve curve, curve2;
                if (prevAngl > Math.PI && nextAngl > Math.PI)
                {
                    curve = wallPerimeterOffset[i].LenthenCurve(-offsetDistance, -offsetDistance);
                    curve2 = wallPerimeterOffset[i].LenthenCurve(-(offsetDistance - coverOnPlane * 0.99), -(offsetDistance - coverOnPlane * 0.99));
                }
                else if (prevAngl > Math.PI)
                {
                    curve = wallPerimeterOffset[i].LenthenCurve(-offsetDistance, 0);
                    curve2 = wallPerimeterOffset[i].LenthenCurve(-(offsetDistance - coverOnPlane * 0.99), 0);
                }
                else if (nextAngl > Math.PI)
                {
                    curve = wallPerimeterOffset[i].LenthenCurve(0, -offsetDistance);
                    curve2 = wallPerimeterOffset[i].LenthenCurve(0, -(offsetDistance - coverOnPlane * 0.99));
                }
                else
                {
                    curve = wallPerimeterOffset[i];
                    curve2 = wallPerimeterOffset[i];
                }

                // Diagonal bars take the edges shortened by the full offset. All other bars take
                // the edges shortened less, by the cover-reduced amount.
                if (isOriginalCurveDiagonal)
                    cuttingCurves.Add(curve);
                else
                    cuttingCurves.Add(curve2);
            }

            // Opening loops are offset by the same offsetDistance and appended after the perimeter
            // edges without any shortening.
            GetOffsetOpeningsCurvesOnPlane(offsetDistance, planeDistance).ForEach(x => cuttingCurves.AddRange(x));

            return cuttingCurves;
        }

        /// <summary>
        /// The plain variant: the inward-offset perimeter followed by every offset opening loop,
        /// with no end shortening.
        /// </summary>
        public List<Curve> GetPerimeterAndOpeningsOffsetClosedCurvesOnPlane(double offsetDistance, double planeDistance)
        {
            List<Curve> cuttingCurves =
                GetOffsetInsideWallPerimeterOnPlane(offsetDistance, planeDistance).ToList();

            GetOffsetOpeningsCurvesOnPlane(offsetDistance, planeDistance).ForEach(x => cuttingCurves.AddRange(x));

            return cuttingCurves;
        }

        /// <summary>
        /// The perimeter is offset inward and the opening curves come from the width filter and
        /// openingNumber selection in GetOpeningsCuttingCurvesForOpeningsRebarCurveOnPlane.
        /// </summary>
        public List<Curve> GetCuttingCurvesForOpeningsRebarCurveOnPlane(double offsetDistance, double planeDist, int openingNumber, double minWidth, double maxWidth)
        {
            List<Curve> wallPerimeter =
                GetOffsetInsideWallPerimeterOnPlane(offsetDistance, planeDist).ToList();

            List<Curve> openingsList =
                GetOpeningsCuttingCurvesForOpeningsRebarCurveOnPlane(offsetDistance, planeDist, openingNumber, minWidth, maxWidth);

            wallPerimeter.AddRange(openingsList);

            return wallPerimeter;
        }

        /// <summary>
        /// The raw perimeter and the offset perimeter are indexed together by j. This relies on
        /// both loops listing the same edges in the same order.
        /// </summary>
        public List<Curve> GetPerimeterCuttingCurvesForDiagonalOrUBar(double offsetDistance, double planeDistance, XYZ originMidPt, bool diagonal = true)
        {
            List<Curve> perimeterList = 
                GetPerimeterProfileOnPlane(planeDistance).ToList();

            List<Curve> perimeterOffList =
                GetOffsetInsideWallPerimeterOnPlane(offsetDistance, planeDistance).ToList();

            List<Curve> returnList =new List<Curve>();

            for (int j = 0; j < perimeterOffList.Count(); j++)
            {
                // For diagonals, an edge is dropped when its raw start or end equals originMidPt.
                // For U-bars, it is dropped when its raw midpoint does. Kept edges are lengthened
                // by offsetDistance, or by 0.99 of it for U-bars.
                if (diagonal)
                {
                    if (!perimeterList[j].GetEndPoint(0).IsTwoPointsEqual(originMidPt) &&
                            !perimeterList[j].GetEndPoint(1).IsTwoPointsEqual(originMidPt))
                        returnList.Add(perimeterOffList[j].LenthenCurve(offsetDistance, offsetDistance));
                }
                else
                {
                    if (!perimeterList[j].GetMiddlePointOfCurve().IsTwoPointsEqual(originMidPt))
                        returnList.Add(perimeterOffList[j].LenthenCurve(offsetDistance * 0.99, offsetDistance * 0.99));
                }
            }

            return returnList;
        }

        /// <summary>
        /// Arc openings are taken out first and added back at the end through GetOffsetArcOpenings.
        /// The loop below therefore only sees openings made of straight lines.
        /// </summary>
        public List<Curve> GetOpeningsCuttingCurvesForDiagonalOrUBar(double offsetDistance, double planeDistance, XYZ originMidPt, bool diagonal = true)
        {
            var openings =
                GetOpeningsCurvesOnPlane(planeDistance);

            for (int i = openings.Count - 1; i >= 0; i--)
            {
                if (openings[i].Exists(x => x is Arc))
                    openings.RemoveAt(i);
            }

            List<Curve> wallOpeningsCuttingCurves = new List<Curve>();

            for (int i = 0; i < openings.Count; i++)
            {
                // The opening that touches originMidPt, at a curve start for diagonals or at a
                // curve midpoint for U-bars, goes in unoffset. Every other opening is offset by
                // offsetDistance.
                if (diagonal ? openings[i].Exists(x => x.GetEndPoint(0).IsTwoPointsEqual(originMidPt)) :
                    openings[i].Exists(x => x.GetMiddlePointOfCurve().IsTwoPointsEqual(originMidPt)))
                    wallOpeningsCuttingCurves.AddRange(openings[i]);
                else
                {
                    try
                    {
                        CurveLoop openingLoop = new CurveLoop();

                        openings[i].ForEach(x => openingLoop.Append(x));

                        CurveLoop loop = openingLoop.GetCurveLoopOffset(offsetDistance, WallNormal);

                        if (DoubleUtilities.IsDoublesEqual(openingLoop.GetExactLength(), loop.GetExactLength()) && !offsetDistance.IsZero())
                        {
                            if (MessageGenerator.OffsetWaringCount == 0)
                                MessageGenerator.ShowCantSolveShaper();

                            MessageGenerator.OffsetWaringCount++;
                        }

                        wallOpeningsCuttingCurves.AddRange(loop.ToList());
                    }
                    catch { }
                }
            }

            // Arc openings are always added offset, even when one of them touches originMidPt.
            var arcoffsets =
                GetOffsetArcOpenings(offsetDistance, planeDistance);

            if (arcoffsets.Count != 0)
                arcoffsets.ForEach(x => wallOpeningsCuttingCurves.AddRange(x));

            return wallOpeningsCuttingCurves;
        }

        /// <summary>
        /// Joins the perimeter cutting curves and the opening cutting curves, using the same
        /// originMidPt test for both.
        /// </summary>
        public List<Curve> GetAllCuttingCurvesForDiagonalOrUBar(double offsetDistance, double planeDistance, XYZ originMidPt, bool diagonal = true)
        {
            List<Curve> cuttingCurves =
                GetPerimeterCuttingCurvesForDiagonalOrUBar(offsetDistance, planeDistance, originMidPt, diagonal);

            cuttingCurves.AddRange(
                GetOpeningsCuttingCurvesForDiagonalOrUBar(offsetDistance, planeDistance, originMidPt, diagonal));

            return cuttingCurves;
        }

        public List<Curve> GetOpeningsCuttingCurvesForOpeningsRebarCurveOnPlane(double offsetDistance, double planeDistance, int openingNumber, double minWidth, double maxWidth)
        {
            var openings =
                GetOpeningsCurvesOnPlane(planeDistance);

            // Arc openings are dropped so that the width test and the openingNumber index count
            // only openings made of straight lines.
            for (int i = openings.Count - 1; i >= 0; i--)
            {
                if (openings[i].Exists(x => x is Arc))
                    openings.RemoveAt(i);
            }

            List<List<RebarCurve>> rebCurves = new List<List<RebarCurve>>();

            openings.ForEach(x => rebCurves.Add(GetRebarCurves(x)));

            // An opening's width is the larger of its summed Bottom lengths and its summed Top
            // lengths, rounded to 4 places. Openings outside minWidth to maxWidth are removed from
            // both lists at the same index. An opening with neither Bottom nor Top curves leaves
            // the list empty, and Max throws.
            for (int i = rebCurves.Count - 1; i >= 0; i--)
            {
                List<double> list = new List<double>();
                if (rebCurves[i].Exists(x => x.Side == PositionName.Bottom))
                {
                    double width = 0;
                    rebCurves[i].FindAll(x => x.Side == PositionName.Bottom).ForEach(x => width += x.Curve.Length);
                    list.Add(width);
                }
                if (rebCurves[i].Exists(x => x.Side == PositionName.Top))
                {
                    double width = 0;
                    rebCurves[i].FindAll(x => x.Side == PositionName.Top).ForEach(x => width += x.Curve.Length);
                    list.Add(width);
                }


                if (!DoubleUtilities.IsBetween(Math.Round(list.Max(), 4), minWidth, maxWidth))
                {
                    rebCurves.RemoveAt(i);
                    openings.RemoveAt(i);
                }
            }

            List<List<Curve>> doorOpenings = new List<List<Curve>>();

            // Door and window loops are moved out of the remaining openings into doorOpenings by
            // matching curve midpoints. Remove(null) does nothing for the curves that find no
            // loop.
            foreach (var doorsCurves in GetOpeningsDoorOrWindowCurves(planeDistance))
            {
                foreach (var doorsCurve in doorsCurves)
                {
                    var findedCurve =
                    openings.Find(
                        x => x.Any(
                            y => y.GetMiddlePointOfCurve()
                            .IsTwoPointsEqual(doorsCurve.OriginMidPoint)));

                    if (findedCurve != null)
                        doorOpenings.Add(findedCurve);

                    openings.Remove(findedCurve);
                }
            }

            List<Curve> wallOpeningsCuttingCurves = new List<Curve>();
            // openingNumber indexes the list after width filtering and door removal. That one
            // opening is added raw, and every other one is offset.
            for (int i = 0; i < openings.Count; i++)
            {
                if(i == openingNumber)
                    wallOpeningsCuttingCurves.AddRange(openings[i]);
                else
                {
                    try
                    {
                        CurveLoop openingLoop = new CurveLoop();

                        openings[i].ForEach(x => openingLoop.Append(x));

                        CurveLoop loop = openingLoop.GetCurveLoopOffset(offsetDistance, WallNormal);

                        if (DoubleUtilities.IsDoublesEqual(openingLoop.GetExactLength(), loop.GetExactLength()) && !offsetDistance.IsZero())
                        {
                            if (MessageGenerator.OffsetWaringCount == 0)
                                MessageGenerator.ShowCantSolveShaper();

                            MessageGenerator.OffsetWaringCount++;
                        }

                        wallOpeningsCuttingCurves.AddRange(loop.ToList());
                    }
                    catch { }
                }
            }

            // Arc openings are added offset no matter what their width is, because they were
            // removed before the width filter.
            var arcoffsets =
                GetOffsetArcOpenings(offsetDistance, planeDistance);

            if (arcoffsets.Count != 0)
                arcoffsets.ForEach(x => wallOpeningsCuttingCurves.AddRange(x));

            // Door and window loops are always offset. One try surrounds the whole loop, so a
            // single failure skips every remaining door loop.
            try
            {
                for (int i = 0; i < doorOpenings.Count; i++)
                {
                    CurveLoop openingLoop = new CurveLoop();

                    doorOpenings[i].ForEach(x => openingLoop.Append(x));

                    CurveLoop loop = openingLoop.GetCurveLoopOffset(offsetDistance, WallNormal);

                    if (DoubleUtilities.IsDoublesEqual(openingLoop.GetExactLength(), loop.GetExactLength()) && !offsetDistance.IsZero())
                    {
                        if (MessageGenerator.OffsetWaringCount == 0)
                            MessageGenerator.ShowCantSolveShaper();

                        MessageGenerator.OffsetWaringCount++;
                    }

                    wallOpeningsCuttingCurves.AddRange(loop.ToList());
                }
            }
            catch { }

            return wallOpeningsCuttingCurves;
        }

        /// <summary>
        /// Builds a horizontal line spanning the perimeter at the layer's mid-depth, for use as the
        /// location curve of a part. If either side finds no point, the original locationCurve is
        /// returned.
        /// </summary>
        public Curve GetLocationCurveOnPlaneByPart(Curve locationCurve, double planeDist, XYZ normal)
        {
            // The unoffset perimeter at planeDist is moved a further half layer width minus
            // planeDist along -normal. For example, width 0.2 and planeDist 0.03 move it 0.07
            // more, to a depth of 0.1.
            List<Curve> offsettedPerimeter =
                CurveShapeGenerator.GetCurvesOffsetByDirection(
                    GetOffsetInsideWallPerimeterOnPlane(0, planeDist).ToList(),
                    GetLayerWidth()/2 - planeDist, normal.Negate());

            List<double> zValues = new List<double>();
            List<XYZ> curvesZeroPoints = new List<XYZ>();
            List<XYZ> zeroCurvesZeroPoints = new List<XYZ>();

            foreach (var item in offsettedPerimeter)
            {
                zValues.Add(item.GetEndPoint(0).Z);
                curvesZeroPoints.Add(item.GetEndPoint(0));
            }

            // All start points are dropped to the lowest Z, so the new line lies at the bottom of
            // the perimeter.
            double zValue = zValues.Min();

            foreach (XYZ pt in curvesZeroPoints)
            {
                XYZ xYZ = new XYZ(pt.X, pt.Y, zValue);
                zeroCurvesZeroPoints.Add(xYZ);
            }


            XYZ origMiddlePoint = locationCurve.GetMiddlePointOfCurve();

            XYZ leftMostPoint = null;
            XYZ rightMostPoint = null;

            double leftDist = 0;
            double rightDist = 0;

            // Each point is sorted to one side of the original curve's midpoint by
            // IsVectorPointingToSide. The farthest point on each side is kept, and because the
            // test uses >=, a later point wins a tie.
            foreach (XYZ curvePt in zeroCurvesZeroPoints)
            {
                try
                {
                    // A point at the midpoint itself makes CreateBound throw, and the catch skips
                    // that point.
                    Curve cur = Line.CreateBound(origMiddlePoint, curvePt);

                    if (locationCurve.GetVectorOfCurve().IsVectorPointingToSide(cur.GetVectorOfCurve()))
                    {
                        if (cur.Length >= rightDist)
                        {
                            rightMostPoint = curvePt;
                            rightDist = cur.Length;
                        }
                    }
                    else
                    {
                        if (cur.Length >= leftDist)
                        {
                            leftMostPoint = curvePt;
                            leftDist = cur.Length;
                        }
                    }
                }
                catch (Exception ex)
                {

                }

            }

            Curve newLocationCurve = null;
            try
            {
                // If either side found no point, a null endpoint makes CreateBound throw, and the
                // original curve is kept.
                newLocationCurve = Line.CreateBound(leftMostPoint, rightMostPoint);
            }
            catch (Exception ex)
            { }

            if (newLocationCurve != null)
                locationCurve = newLocationCurve;

            return locationCurve;
        }



        /// <summary>
        /// Gets angles between 2 curves within a defined curve loop
        /// </summary>
        /// <param name="wallPerimeterOffset">Curve loop where get angles in</param>
        /// <param name="i">Index in a curve loop</param>
        /// <returns>Angle betweeen curves</returns>
        private (double prevAngl, double nextAngl) GetAnglesBetweenCurves(List<Curve> wallPerimeterOffset, int i)
        {
            // Each edge's direction is crossed with -WallNormal to get its in-plane perpendicular.
            // The neighbour indices wrap around, so edge 0 pairs with the last edge.
            XYZ currentPerpDir = wallPerimeterOffset[i].
                GetVectorOfCurve().CrossProduct(WallNormal.Negate());

            XYZ prevPerpDir =
                i == 0 ? wallPerimeterOffset.Last().GetVectorOfCurve().CrossProduct(WallNormal.Negate()) : wallPerimeterOffset[i - 1].GetVectorOfCurve().CrossProduct(WallNormal.Negate());
            XYZ nextPerpDir =
                i < wallPerimeterOffset.Count - 1 ? wallPerimeterOffset[i + 1].GetVectorOfCurve().CrossProduct(WallNormal.Negate()) : wallPerimeterOffset.First().GetVectorOfCurve().CrossProduct(WallNormal.Negate());

            // Angles are measured about WallNormal in the range 0 to 2pi. A previous angle below
            // pi is folded to pi minus itself, which never changes whether it exceeds pi, the only
            // test the caller makes. The next angle is left unfolded.
            double prevAngl =
                prevPerpDir.AngleOnPlaneTo(currentPerpDir, WallNormal);
            if (prevAngl < Math.PI)
                prevAngl = Math.PI - prevAngl;

            double nextAngl =
                currentPerpDir.AngleOnPlaneTo(nextPerpDir, WallNormal);

            return (prevAngl, nextAngl);
        }

        /// <summary>
        /// Gets elements without inserts
        /// </summary>
        private void GetElementWithoutInserts()
        {
            // Deletes every insert of the host whose type has a "Remove Family" integer equal to
            // 1. The document regenerates once, and only if something was deleted. There is no
            // SubTransaction here, so the deletions stay in the caller's transaction.
            var hostObject = _selectedElement.GetParentHostObject();

            var inserts = BaseProfileManager.GetHostObjectInserts(hostObject);

            // An exception stops the loop without notice, and any insert already deleted stays
            // deleted.
            try
            {
                bool haveRemove = false;

                foreach (var insert in inserts)
                {
                    var element = hostObject.Document.GetElement(insert);

                    if (element is FamilyInstance familyInstance)
                    {
                        var removeParameter = familyInstance.Symbol.LookupParameter("Remove Family");

                        if (removeParameter != null && removeParameter.AsInteger() == 1)
                        {
                            DocumentUtils.DeleteElement(element);
                            haveRemove = true;
                        }
                    }
                }
                if (haveRemove)
                    hostObject.Document.Regenerate();
            }
            catch { }

            // Part
            if (_selectedElement is Part part)
            {
                // For a part, elements hosted by the part itself are checked with the same "Remove
                // Family" rule, in a separate pass with its own regeneration.
                var tempCollectedHostedElements =part.GetHostedElements();

                List<Element> templist = tempCollectedHostedElements.ToList();

                try
                {
                    bool haveRemove = false;

                    foreach (var item in templist)
                    {
                        if (item is FamilyInstance familyInstance)
                        {
                            var removeParameter = familyInstance.Symbol.LookupParameter("Remove Family");

                            if (removeParameter != null && removeParameter.AsInteger() == 1)
                            {
                                DocumentUtils.DeleteElement(item);
                                haveRemove = true;
                            }
                        }
                    }
                    if (haveRemove)
                        _selectedElement.Document.Regenerate();
                }
                catch { }
            }
        }

        /// <summary>
        /// Gets elements without doors
        /// </summary>
        private void GetElementWithoutDoors()
        {
            // Deletes every door inserted in the host. Callers run this inside a SubTransaction
            // that they roll back, so the deletion lasts only for the geometry reads in between.
            var hostObject = _selectedElement.GetParentHostObject();

            var inserts = BaseProfileManager.GetHostObjectInserts(hostObject);

            try
            {
                bool haveRemove = false;

                foreach (var insert in inserts)
                {
                    var element = hostObject.Document.GetElement(insert);

                    if (element != null && element.IsElementOfCategory(BuiltInCategory.OST_Doors))
                    {
                        DocumentUtils.DeleteElement(element);
                        haveRemove = true;
                    }
                }
                // Regeneration is needed so that the solids and faces read next show the wall
                // without the doors.
                if (haveRemove)
                    hostObject.Document.Regenerate();
            }
            catch { }
        }

        /// <summary>
        /// Gets elements without windows
        /// </summary>
        private void GetElementWithoutWindows()
        {
            // Same as GetElementWithoutDoors, but it deletes inserts in the Windows category.
            var hostObject = _selectedElement.GetParentHostObject();

            var inserts = BaseProfileManager.GetHostObjectInserts(hostObject);

            try
            {
                bool haveRemove = false;

                foreach (var insert in inserts)
                {
                    var element = hostObject.Document.GetElement(insert);

                    if (element != null && element.IsElementOfCategory(BuiltInCategory.OST_Windows))
                    {
                        DocumentUtils.DeleteElement(element);
                        haveRemove = true;
                    }
                }
                if (haveRemove)
                    hostObject.Document.Regenerate();
            }
            catch { }
        }

        /// <summary>
        /// Gets all doors in a wall or part (if its not layered)
        /// </summary>
        /// <returns>All doors of wall or part (if its not layered)</returns>
        private List<Element> GetDoors()
        {
            // Lists the door inserts of the host without changing the model. A failure part way
            // returns the doors found so far.
            var hostObject = _selectedElement.GetParentHostObject();

            var inserts = BaseProfileManager.GetHostObjectInserts(hostObject);

            List<Element> returnList = new List<Element>();
            try
            {
                foreach (var insert in inserts)
                {
                    var element = hostObject.Document.GetElement(insert);

                    if (element != null && element.IsElementOfCategory(BuiltInCategory.OST_Doors))
                    {
                        returnList.Add(element);
                    }
                }
            }
            catch { }

            return returnList;
        }

        /// <summary>
        /// Gets a wall or part (if its not layered) perimeter curves without doors and windows influence
        /// </summary>
        /// <param name="planeDistance">Distance to be considered</param>
        /// <param name="offsetDist">Normal offset distance to consider</param>
        /// <param name="door">Door influence or no</param>
        /// <param name="window">Window influence or no</param>
        /// <returns>Wall/part perimeter curves</returns>
        public List<List<RebarCurve>> GetPerimeterDoorOrWindowCurves(double planeDistance, double offsetDist = 0, bool door = true, bool window = true)
        {
            // Finds the edges of the clockwise perimeter that exist only because doors or windows
            // are present, grouped into connected chains, usually one per insert.
            List<List<RebarCurve>> returnCurves = new List<List<RebarCurve>>();

            List<Curve> originRebarCurvesOnPlane;
            // Both versions of the perimeter use the same distance, offset and clockwise winding,
            // so their edges can be matched point for point.
            if (offsetDist.IsZero())
                originRebarCurvesOnPlane = GetPerimeterProfileOnPlane(planeDistance, true).ToList();
            else
                originRebarCurvesOnPlane  = GetOffsetInsideWallPerimeterOnPlane(offsetDist, planeDistance, true).ToList();
            List<RebarCurve> originList = GetRebarCurves(originRebarCurvesOnPlane, true);


            List<Curve> noDoorsRebarCurvesOnPlane = new List<Curve>();
            List <RebarCurve> noDoorsList = new List<RebarCurve>();
            // The same perimeter is rebuilt with doors and/or windows deleted, then rolled back.
            // An exception leaves noDoorsList empty, so every non-arc original edge then counts as
            // created by an insert.
            using (SubTransaction t = new SubTransaction(_selectedElement.Document))
            {
                t.Start();

                try
                {
                    if(door)
                    GetElementWithoutDoors();

                    if(window)
                    GetElementWithoutWindows();

                    if (offsetDist.IsZero())
                        noDoorsRebarCurvesOnPlane = GetPerimeterProfileOnPlane(planeDistance, true).ToList();
                    else
                        noDoorsRebarCurvesOnPlane = GetOffsetInsideWallPerimeterOnPlane(offsetDist, planeDistance, true).ToList();
                    noDoorsList = GetRebarCurves(noDoorsRebarCurvesOnPlane, true);
                }
                catch { }

                t.RollBack();
            }

            List<RebarCurve> lst = new List<RebarCurve>();

            // An original edge is kept when its midpoint lies on no edge of the perimeter built
            // without doors or windows. Arcs are never kept.
            for (int i = 0; i < originList.Count; i++)
            {
                XYZ curMidPt = originList[i].Curve.GetMiddlePointOfCurve();

                if (!noDoorsList.Exists(x => x.Curve.IsPointOnCurve(curMidPt)) && 
                    !(originList[i].Curve is Arc))
                    lst.Add(originList[i]);
            }

            if (lst.Count != 0)
            {
                // Every ordered pair of kept edges is checked, including each edge with itself,
                // and each non-null connection point is recorded.
                List<XYZ> connectionPts = new List<XYZ>();
                foreach (var item in lst)
                {
                    foreach (var item2 in lst)
                    {
                        XYZ pt = item.Curve.GetConnectionPoint(item2.Curve);
                        if (pt != null)
                            connectionPts.Add(pt);
                    }
                }

                // A chain starts at each edge whose start point is not a recorded connection
                // point.
                List<RebarCurve> ncurveslist =
                    lst.FindAll(
                        x => !connectionPts.Exists(
                            y => y.IsTwoPointsEqual(x.Curve.GetEndPoint(0))));

                // For each start, the list is rotated so that the start comes first, and then the
                // run of consecutive connected edges is taken. For example, [a,b,c,d] with start c
                // becomes [c,d,a,b]. If d and a do not connect, the chain is [c,d]. IndexOf
                // searches again for each start, so earlier rotations do not matter.
                foreach(var ncurve in ncurveslist)
                {
                    var idx = lst.IndexOf(ncurve);
                    var range = lst.GetRange(idx, lst.Count - idx);
                    lst.RemoveRange(idx, lst.Count - idx);
                    lst.InsertRange(0, range);

                    List<RebarCurve> temp = new List<RebarCurve>();
                    for (int i =0; i < lst.Count; i++)
                    {
                       
                        if (i == 0)
                            temp.Add(lst[i]);
                        else
                        {
                            if (lst[i - 1].Curve.AreConnected(lst[i].Curve))
                                temp.Add(lst[i]);
                            else
                                break;
                        }
                    }

                    returnCurves.Add(temp);
                }
            }

            return returnCurves;
        }

        /// <summary>
        /// Gets a wall or part (if its not layered) doors and windows curves with offsetted distance on origin plane
        /// </summary>
        /// <param name="planeDistance">Normal Distance to be considered</param>
        /// <param name="door">Door influence or no</param>
        /// <param name="window">Window influence or no</param>
        /// <returns>Wall/part doors and windows offsetted curves, relative to origin face</returns>
        public List<List<RebarCurve>> GetOpeningsDoorOrWindowCurves(double planeDistance, bool door = true, bool window = true)
        {
            // Compares the opening loops with all inserts present against those with doors and/or
            // windows deleted, at the same depth. Loops that change are taken as belonging to
            // doors or windows.
            var originRebarCurves = GetOpeningsCurvesOnPlane(planeDistance);

            List<List<Curve>> noDoorsRebarCurves = new List<List<Curve>>();
            using (SubTransaction t = new SubTransaction(_selectedElement.Document))
            {
                t.Start();

                try
                {
                    if (door)
                        GetElementWithoutDoors();

                    if (window)
                        GetElementWithoutWindows();

                    // The door-free loops are read inside the SubTransaction, before the rollback,
                    // so they describe the wall without those inserts.
                    noDoorsRebarCurves = GetOpeningsCurvesOnPlane(planeDistance);

                }
                catch { }

                t.RollBack();
            }

            List<List<RebarCurve>> returnCurves = new List<List<RebarCurve>>();
            foreach (var origin in originRebarCurves)
            {
                List<bool> existingList = new List<bool>();
                foreach (Curve originCurve in origin)
                {
                    XYZ curStartPt = originCurve.GetEndPoint(0);
                    XYZ curEndPt = originCurve.GetEndPoint(1);

                    // A curve counts as still present when some door-free curve shares its start
                    // point, or shares its end point.
                    bool existing = noDoorsRebarCurves.Exists(x => x.Exists(
                        y => curStartPt.IsTwoPointsEqual(y.GetEndPoint(0)) || curEndPt.IsTwoPointsEqual(y.GetEndPoint(1))));

                    existingList.Add(existing);
                }
                // A loop with at least one curve no longer present is returned as a door or window
                // loop. Loops containing arcs are skipped.
                if (existingList.Contains(false))
                {
                    if(!origin.Any(x => x is Arc))
                    {
                        List<RebarCurve> lst = GetRebarCurves(origin);
                        returnCurves.Add(lst);
                    }
                }
            }
            return returnCurves;
        }

        /// <summary>
        /// Gets curves of doors and windows in a wall and part
        /// </summary>
        /// <param name="planeDistance">Distance to be considered</param>
        /// <returns>Doors and windows curve in a wall and part, ignoring arcs</returns>
        public List<List<Curve>> GetOpeningsCurvesNoDoorsNoWindows(double planeDistance)
        {
            // Returns the opening loops that remain once all doors and windows are deleted, with
            // arc loops removed. The model is rolled back, and a failure returns an empty list.
            List<List<Curve>> originRebarCurves = new List<List<Curve>>();
            using (SubTransaction t = new SubTransaction(_selectedElement.Document))
            {
                t.Start();

                try
                {
                    GetElementWithoutDoors();
                    GetElementWithoutWindows();

                    originRebarCurves = GetOpeningsCurvesOnPlane(planeDistance);

                    for (int i = originRebarCurves.Count - 1; i >= 0; i--)
                    {
                        if (originRebarCurves[i].Exists(x => x is Arc))
                            originRebarCurves.RemoveAt(i);
                    }

                }
                catch { }

                t.RollBack();
            }
            return originRebarCurves;
        }

        /// <summary>
        /// Gets RebarCurves of a curveloop
        /// </summary>
        /// <param name="perimeter">Original curve loop</param>
        /// <param name="clockWise">Transforms curveloop to Clock wise or no</param>
        /// <returns>RebarCurves of a curveloop</returns>
        public List<RebarCurve> GetRebarCurves(List<Curve> perimeter, bool clockWise = false)
        {
            // Wraps each curve of a closed sequence in a RebarCurve. It stores the curve's own,
            // previous and next directions, their cross products with WallNormal, the turn angles
            // and a side name.
            List<RebarCurve> rebarCurveList = new List<RebarCurve>();

            for (int i = 0; i < perimeter.Count; i++)
            {
                RebarCurve rebarCurve = new RebarCurve();
                rebarCurve.Curve = perimeter[i];

                rebarCurve.CurVector = perimeter[i].GetVectorOfCurve();

                // The neighbours wrap around. In a four-curve list, curve 0's previous curve is
                // curve 3, and curve 3's next curve is curve 0.
                rebarCurve.PrevVector = i == 0 ? perimeter.Last().GetVectorOfCurve() : perimeter[i - 1].GetVectorOfCurve();

                rebarCurve.NextVector = i < perimeter.Count - 1 ? perimeter[i + 1].GetVectorOfCurve() : perimeter.First().GetVectorOfCurve();

                // Crossing with WallNormal gives each direction's in-plane perpendicular, and its
                // sense follows the loop's winding.
                rebarCurve.CrossVector = perimeter[i].GetVectorOfCurve().CrossProduct(WallNormal);

                rebarCurve.PrevCrossVector = i == 0 ? perimeter.Last().GetVectorOfCurve().CrossProduct(WallNormal) : perimeter[i - 1].GetVectorOfCurve().CrossProduct(WallNormal);

                rebarCurve.NextCrossVector = i < perimeter.Count - 1 ? perimeter[i + 1].GetVectorOfCurve().CrossProduct(WallNormal) : perimeter.First().GetVectorOfCurve().CrossProduct(WallNormal);

                rebarCurve.OriginMidPoint = perimeter[i].GetMiddlePointOfCurve();

                // Both turn angles are measured about WallNormal in the range 0 to 2pi, and each
                // one below pi is folded to pi minus itself. For example, a raw pi/4 becomes
                // 3pi/4, while 3pi/2 is left as it is.
                double prevAngl = rebarCurve.PrevVector.AngleOnPlaneTo(rebarCurve.CurVector, WallNormal);
                if (prevAngl < Math.PI)
                    prevAngl = Math.PI - prevAngl;

                double nextAngl = rebarCurve.CurVector.AngleOnPlaneTo(rebarCurve.NextVector, WallNormal);
                if (nextAngl < Math.PI)
                    nextAngl = Math.PI - nextAngl;

                rebarCurve.PrevAngle = prevAngl;
                rebarCurve.NextAngle = nextAngl;

                rebarCurveList.Add(rebarCurve);

                // tlAngl and trAngl are the angles from the curve direction to HorizontalDirection
                // and to VerticalDirection. Only sloped curves use them in the side tests below.
                double tlAngl = rebarCurve.CurVector.AngleOnPlaneTo(HorizontalDirection, WallNormal);
                double trAngl = rebarCurve.CurVector.AngleOnPlaneTo(VerticalDirection, WallNormal);

                // Axis-aligned curves are classified by direction alone. In a counterclockwise
                // loop a curve along HorizontalDirection is Bottom, a curve against it is Top, and
                // vertical curves are Right or Left. This follows the winding that the caller
                // passes in.
                if (rebarCurve.CurVector.IsHorizontal())
                    rebarCurve.Side = rebarCurve.CurVector.IsVectorsEqual(HorizontalDirection) ? PositionName.Bottom : PositionName.Top;

                else if (rebarCurve.CurVector.IsVertical())
                    rebarCurve.Side = rebarCurve.CurVector.IsVectorsEqual(VerticalDirection) ? PositionName.Right : PositionName.Left;

                else if (rebarCurve.CurVector.IsVectorPointingToSide(HorizontalDirection))
                {
                    // Sloped curves fall into the nearest side within 45° wedges: below π/4 or
                    // above 7π/4 counts as aligned with the reference direction. For example, a
                    // curve at 30° to HorizontalDirection is Bottom.
                    if (tlAngl < Math.PI / 4 || tlAngl > 7 * Math.PI / 4)
                        rebarCurve.Side = PositionName.Bottom;
                    else if (trAngl < Math.PI / 4 || trAngl > 7 * Math.PI / 4)
                        rebarCurve.Side = PositionName.Right;
                    else
                        rebarCurve.Side = PositionName.Left;
                }
                else
                {
                    // For curves pointing away from HorizontalDirection, a curve within 45° of its
                    // opposite (between 3π/4 and 5π/4) is Top.
                    if (tlAngl < 5 * Math.PI / 4 && tlAngl > 3 * Math.PI / 4)
                        rebarCurve.Side = PositionName.Top;
                    else if (trAngl < Math.PI / 4 || trAngl > 7 * Math.PI / 4)
                        rebarCurve.Side = PositionName.Right;
                    else
                        rebarCurve.Side = PositionName.Left;
                }
            }

            return rebarCurveList;
        }
        #endregion


        #region Вспомогательные методы

        /// <summary>
        /// Gets wall defaul covers
        /// </summary>
        private void GetWallModelCovers()
        {
            // Reads the exterior, interior and other cover parameters from the host wall. Each one
            // resolves to a RebarCoverType, and a missing type gives 0. An exception stops the
            // reads, so any cover not yet set stays 0.
            try
            {
                var wall = _selectedElement is Wall ? _selectedElement : _selectedElement.GetParentHostObject();

                var extCover = (Doc.GetElement(wall.get_Parameter(BuiltInParameter.CLEAR_COVER_EXTERIOR).AsElementId()) as RebarCoverType);
                ModelExteriorCover = extCover != null ? extCover.CoverDistance : 0;

                var intCover = (Doc.GetElement(wall.get_Parameter(BuiltInParameter.CLEAR_COVER_INTERIOR).AsElementId()) as RebarCoverType);
                ModelInteriorCover = intCover != null ? intCover.CoverDistance : 0;

                var otherCover = (Doc.GetElement(wall.get_Parameter(BuiltInParameter.CLEAR_COVER_OTHER).AsElementId()) as RebarCoverType);
                ModelOtherCover = otherCover != null ? otherCover.CoverDistance : 0;
            }
            catch { }
        }

        /// <summary>
        /// Gets all sweeps in wall or part (if its not layered)
        /// </summary>
        private List<Element> GetSweepsInWall()
        {
            // Collects every wall sweep in the document and keeps those whose host ids include the
            // host wall's id, compared as integer values.
            List <WallSweep> sweeps = ElementTypesCollector.GetWallSweeps(_selectedElement.Document);

            int hostId = _selectedElement is Wall ? _selectedElement.Id.IntegerValue : _selectedElement.GetParentHostObject().Id.IntegerValue;

            return sweeps.FindAll(x => x.GetHostIds().Select(y => y.IntegerValue).Contains(hostId)).ToList<Element>(); 
        }

        #endregion
    }
}
