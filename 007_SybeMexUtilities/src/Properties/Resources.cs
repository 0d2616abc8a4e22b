namespace SybeMex.Utilities.Properties
{
    /// <summary>
    /// Default folder names under the user's application data folder; values stored through
    /// ConfigAppDomain.InitAppDomain take their place.
    /// </summary>
    public static class Resources
    {
        public static string ApplicationData_ProductD21 => "SybeMex";

        public static string ApplicationData_SubProductD21 => "Tools";
    }
}
