/*
 * Holds an ordered, persistable list of sort-and-numbering item selections and can reorder it so
 * that a SortStrConnectionsByMark entry comes last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SybeMex.Revit.MenuBuilder.Attributes;
using SybeMex.Revit.MenuBuilder.Persistable;
using SybeMex.Revit.FramingExtensions4D.Classes.Mark.Numbering.ViewModels;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Mark.Numbering
{
    [PersistableConfiguration(Name: Constants.AcD21SortAndNumberingWindowConfiguration)]
    public class SortAndNumberingConfiguration
    {
        public List<MultiSelectSortNumberItemModel> Items { get; set; } = new List<MultiSelectSortNumberItemModel>();

        public SortAndNumberingConfiguration()
        {
        }

        /// <summary>
        /// Fixes the items sort: the SortStrConnectionsByMark item is moved to the end of the list, so that it is executed last.
        /// </summary>
        public void FixItemsSort()
        {
            // A null list is possible through the public setter, and then there is nothing to
            // reorder.
            if(Items != null)
            {
                // FindIndex returns only the first match, so a later duplicate stays where it is;
                // the null-conditional skips null entries instead of throwing.
                int sortStrConnectionsByMarkIndex = Items.FindIndex(x => x?.Item == SortAndNumberingType.SortStrConnectionsByMark);
                if(sortStrConnectionsByMarkIndex != -1)
                {
                    // An entry that is already last needs no change; otherwise [A, S, B] becomes
                    // [A, B, S] by removing index 1 and appending.
                    if(sortStrConnectionsByMarkIndex != Items.Count() - 1)
                    {
                        MultiSelectSortNumberItemModel sortStrConnectionsByMarkItem = Items[sortStrConnectionsByMarkIndex];
                        Items.RemoveAt(sortStrConnectionsByMarkIndex);
                        Items.Add(sortStrConnectionsByMarkItem);
                    }
                }
            }
        }

    }
}
