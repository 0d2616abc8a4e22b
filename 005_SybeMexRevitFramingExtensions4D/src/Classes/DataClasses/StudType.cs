namespace SybeMex.Revit.FramingExtensions4D.Classes.DataClasses
{
    /// <summary>
    /// The role of a framing member in its frame.
    /// </summary>
    public enum StudType
    {
        INVALID,
        HeaderStud,
        TopSupportHeaderStud,
        KingStud,
        SillStud,
        TrimmerStud,
        TopTrimmerStud,
        BottomCripleStud,
        BottomTrimmerStud,
        TopCrippleStud,
        TopStud,
        BottomStud,
        NoggingStud,
        VerticalStud,
        WallEndFEnd,
        HorizontalAdditionalNogging
    }
}
