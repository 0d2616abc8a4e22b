using SybeMex.Repository.Configuration;

namespace SybeMex.Repository.Repositories.Implementations
{
    /// <summary>
    /// The configurations of one kind, read from the folder that the kind saves itself to.
    /// </summary>
    public class FolderXmlConfigurationRepository<T> : GenericRepository<T> where T : FolderXmlConfiguration<T>, new()
    {
        public FolderXmlConfigurationRepository() : base(true)
        {
        }

        public override string GetPath()
        {
            return new T().Folder;
        }
    }
}
