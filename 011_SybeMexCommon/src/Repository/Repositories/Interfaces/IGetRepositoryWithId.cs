using SybeMex.Common.Model;

namespace SybeMex.Repository.Repositories.Interfaces
{
    /// <summary>
    /// A repository that finds an item by its id.
    /// </summary>
    public interface IGetRepositoryWithId<T>
    {
        /// <summary>
        /// The item with the id, or nothing.
        /// </summary>
        Maybe<T> Get(string id);
    }
}
