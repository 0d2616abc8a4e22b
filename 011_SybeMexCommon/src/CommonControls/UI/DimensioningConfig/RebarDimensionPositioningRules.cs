namespace SybeMex.CommonControls.UI.DimensioningConfig
{
    /// <summary>
    /// Where the dimensions of bars in a view are placed: at the bottom and right, at the top and
    /// left, or without a rule.
    /// </summary>
    public enum RebarDimensionPositioningRules
    {
        NoRule,
        BottomRight,
        TopLeftRule
    }
}
