/*
 * Gets a Revit document's elements for a type fixed at construction by passing the document and
 * that type to CollectorUtils.
 */
using SybeMex.Common.ValueProviders.Interfaces;

using Autodesk.Revit.DB;

using System;
using System.Collections.Generic;
using SybeMex.ElementUtils;

namespace SybeMex.Common.ValueProviders.Implementations.ElementValues;

public class ElementsProviderOfType : IValueProvider<Document, List<Element>>
{
    Type _type;

    public ElementsProviderOfType(Type type)
    {
        _type = type;
    }
    /// <summary>
    /// Each call queries the given document afresh, since nothing is cached here.
    /// </summary>
    public List<Element> Provide(Document doc)
    {
      return CollectorUtils.GetElementsOfCategoryClass(doc, _type);
    }
}
