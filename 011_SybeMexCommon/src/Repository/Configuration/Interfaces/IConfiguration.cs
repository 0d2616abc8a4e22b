namespace SybeMex.Repository.Configuration.Interfaces
{
    /// <summary>
    /// Marks a tool's configuration.
    /// </summary>
    public interface IConfiguration
    {
    }
}
