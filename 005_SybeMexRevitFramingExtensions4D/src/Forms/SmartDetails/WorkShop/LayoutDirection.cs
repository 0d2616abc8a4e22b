namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop
{
    /// <summary>
    /// How items are laid out along a line.
    /// </summary>
    public enum LayoutDirection
    {
        Back,
        Up,
        Reverse,
        FromStartToEnd,
        FromEndToStart,
        StartEnd,
        EndStart,
        CenterFromStart,
        FromStart,
        MaximumSpacing,
        FromCenterToSides,
        ByLengthOffsetFromStart,
        FromStartByInterval,
        FromEndByInterval,
        N1,
        LeftStart,
        RightStart,
        Left,
        Right,
        Middle,
        Distance,
        Single,
        Symmetric,
        Clockwise,
        Counterclockwise,
        Align,
        Topology,
        MinimumToMaximum,
        MaximumToMinimum,
        FromStartEnd,
        FromEndStart
    }
}
