/*
 * Holds a list of selection items for sorting elements by sort mark, under a
 * persistable-configuration attribute, and starts as an empty list rather than null.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.Mark.Numbering.ViewModels;
using SybeMex.Revit.MenuBuilder.Attributes;
using SybeMex.Revit.MenuBuilder.Persistable;
using System.Collections.Generic;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Mark.Numbering
{
    [PersistableConfiguration(Name: Constants.AcD21SortElementsBySortMarkConfiguration)]
    public class SortElementsBySortMarkConfiguration
    {
        public List<PersistableConfigurationSelectItemModel> Items { get; set; } = new List<PersistableConfigurationSelectItemModel>();

        public SortElementsBySortMarkConfiguration()
        {
        }

    }
}
