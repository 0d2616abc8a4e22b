namespace SybeMex.Repository.Configuration
{
    /// <summary>
    /// The name a configuration is shown and saved under, and the GUID it is found by.
    /// </summary>
    public class ConfigurationNameAndGuid
    {
        public string ConfigurationName { get; set; }

        public string GUID { get; set; }
    }
}
