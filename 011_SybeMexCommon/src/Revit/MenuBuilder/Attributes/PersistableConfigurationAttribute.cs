using System;

namespace SybeMex.Revit.MenuBuilder.Attributes
{
    /// <summary>
    /// Names the file that a configuration class is kept in between sessions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PersistableConfigurationAttribute : Attribute
    {
        public PersistableConfigurationAttribute(string Name)
        {
            this.Name = Name;
        }

        public string Name { get; }
    }
}
