namespace SybeMex.Common.ValueProviders.Interfaces
{
    /// <summary>
    /// Gives a value.
    /// </summary>
    public interface IProvider<T>
    {
        T Provide();
    }
}
