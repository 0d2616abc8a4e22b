namespace SybeMex.Revit.FramingDimensioning.Common.Factories
{
    /// <summary>
    /// Makes a TOut from a TIn.
    /// </summary>
    public interface IFactory<TOut, TIn>
    {
        TOut Create(TIn input);
    }
}
