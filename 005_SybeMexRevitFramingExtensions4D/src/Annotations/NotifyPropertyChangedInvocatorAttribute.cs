using System;

namespace SybeMex.Revit.FramingExtensions4D.Annotations
{
    /// <summary>
    /// Marks a method that tells listeners of a changed property, for code analysis.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
