namespace SybeMex.CommonControls.UI.TreeConfiguration.Classes
{
    /// <summary>
    /// The colour a list's header is drawn in.
    /// </summary>
    public enum CustomTabControlHeaderColor
    {
        YellowCustom
    }
}
