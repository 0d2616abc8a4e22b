namespace SybeMex.Repository.Configuration
{
    /// <summary>
    /// A configuration kept as an XML file in a repository folder.
    /// </summary>
    public interface IXmlConfiguration
    {
        string ConfigurationName { get; set; }

        string GUID { get; set; }
    }

    /// <summary>
    /// A configuration that saves itself to its repository folder.
    /// </summary>
    public interface IXmlConfigurationWithPersistance<T> : IXmlConfiguration
    {
        bool Persist(string name = "");
    }
}
