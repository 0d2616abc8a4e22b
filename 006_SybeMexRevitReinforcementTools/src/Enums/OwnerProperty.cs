// ReSharper disable once CommentTypo
// ReSharper disable once StringLiteralTypo
// ReSharper disable once CheckNamespace
namespace SybeMex.Revit.ReinforcementTools.Enums
{
    /// <summary>
    /// Each member has an explicit number from 0 to 39 with no gaps, so a new member appended as 40
    /// keeps every existing number. NotSet is 0 and is thus the value of any field of this type
    /// never assigned.
    /// </summary>
    public enum OwnerProperty
    {
        NotSet = 0,
        TopOpeningUStirrup = 1,
        BottomOpeningUStirrup = 2,
        LeftOpeningUStirrup = 3,
        RightOpeningUStirrup = 4,
        VerticalPerimeterUStirrup = 5,
        HorizontalPerimeterUStirrup = 6,
        ExternalLayerVerticalBar = 7,
        ExternalLayerHorizontalBar = 8,
        InternalLayerVerticalBar = 9,
        InternalLayerHorizontalBar = 10,
        OpeningTopEdgeBar = 11,
        OpeningBottomEdgeBar = 12,
        OpeningLeftEdgeBar = 13,
        OpeningRightEdgeBar = 14,
        OpeningDiagonalEdgeBar = 15,
        OpeningEdge = 16,
        OpeningDiagonal = 17,
        OpeningUStirrup = 18,
        DoorEdge = 19,
        DoorDiagonal = 20,
        DoorUStirrup = 21,
        WindowEdge = 22,
        WindowDiagonal = 23,
        WindowUStirrup = 24,
        PerimeterEdge = 25,
        PerimeterDiagonal = 26,
        AdditionalEdge = 27,
        BeamMainBar = 28,
        BeamStirrup = 29,
        BeamSupport = 30,
        ColumnMainBar = 31,
        ColumnStirrup = 32,
        ColumnCorbel = 33,
        /// <summary>
        /// These four names match WallConnectionType members, but the numbers differ (34 here, 0
        /// there), so converting between the two enums needs the name, not a cast.
        /// </summary>
        LOuter = 34,
        BOuter = 35,
        LInner = 36,
        BInner = 37,
        AdditionalBar = 38,
        StructuralFabricArea = 39
    }
}
