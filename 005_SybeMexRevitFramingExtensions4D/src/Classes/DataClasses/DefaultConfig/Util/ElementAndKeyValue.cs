/*
 * Holds a Revit Element together with a KeyValue so both travel as one object.
 */
using Autodesk.Revit.DB;
using SybeMex.ElementExtentions.StorageClasses;

namespace SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.Util;

public class ElementAndKeyValue
{
    public Element Element;
    public KeyValue KeyValue;

    /// <summary>
    /// Stores both arguments as given, including null, and the fields stay publicly writable
    /// afterwards.
    /// </summary>
    public ElementAndKeyValue(Element element, KeyValue keyValue)
    {
        Element = element;
        KeyValue = keyValue;
    }
}
