namespace SybeMex.Repository.Repositories.Interfaces
{
    /// <summary>
    /// A repository whose lookups answer an item or nothing, never null.
    /// </summary>
    public interface IGetRepositoryWithMaybe<T>
    {
    }
}
