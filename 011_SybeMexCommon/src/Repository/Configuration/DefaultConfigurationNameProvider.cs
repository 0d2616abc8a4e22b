namespace SybeMex.Repository.Configuration
{
    /// <summary>
    /// The name of the configuration that a repository offers first.
    /// </summary>
    public class DefaultConfigurationNameProvider
    {
        public DefaultConfigurationNameProvider()
        {
        }

        public DefaultConfigurationNameProvider(string pathToConfigs)
        {
            PathToConfigs = pathToConfigs;
        }

        public string PathToConfigs { get; }

        public string ConfigurationName { get; set; } = "";
    }
}
