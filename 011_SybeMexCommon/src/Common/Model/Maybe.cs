namespace SybeMex.Common.Model
{
    /// <summary>
    /// A value, or nothing.
    /// </summary>
    public struct Maybe<T>
    {
        private readonly T _value;

        public Maybe(T value)
        {
            _value = value;
            HasValue = value != null;
        }

        public bool HasValue { get; }

        /// <summary>
        /// The value; the type's default when there is nothing.
        /// </summary>
        public T Value => _value;
    }
}
