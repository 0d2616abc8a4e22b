/*
 * Adds a new join item to a configuration, allowing at most two items, and seeds the second item
 * from the first so both start with the same bar settings and type definition.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model;
using Ac.Mui;
using SybeMex.Common.Model;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SybeMex.Revit.WPFStyles.ObservableCollections;
using System.Linq;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters
{
    public class CustomConfigurationBaseBase : CustomConnectionBaseBase
    {
        protected override void AddNewItem()
        {
            // Caps the list at two items; once two exist, the call does nothing and raises no
            // notification.
            if (Items.Count < 2)
            {
                var NewItem = new CustomJoinItemWithType();
                // Count starts at zero, so the first item has no bars until edited; a second item
                // overwrites this with the first item's count.
                var c = new ItemInConfigPreviewVM() { Count = 0 };
                NewItem.JoinItemDefinition = c;
                // IsWallReinforcement is read from the fresh preview before any values are copied,
                // so it is not taken from the first item.
                NewItem.JoinItemDefinition.IsWallReinforcement = c.IsWallReinforcementInConfigPreview;
                if (Items.Count > 0)
                {
                    var item = Items.FirstOrDefault();
                    if (item != null)
                    {
                        // The first item's JoinItemDefinition must be an ItemInConfigPreviewVM;
                        // otherwise the cast yields null and these reads throw.
                        c.RebarBarType = (item.JoinItemDefinition as ItemInConfigPreviewVM).RebarBarType;
                        c.AnchorageLength = (item.JoinItemDefinition as ItemInConfigPreviewVM).AnchorageLength;
                        c.BarLength = (item.JoinItemDefinition as ItemInConfigPreviewVM).BarLength;
                        c.Count = (item.JoinItemDefinition as ItemInConfigPreviewVM).Count;
                        c.EdgeCover = (item.JoinItemDefinition as ItemInConfigPreviewVM).EdgeCover;
                        c.EndCover = (item.JoinItemDefinition as ItemInConfigPreviewVM).EndCover;
                        c.ExteriorCover = (item.JoinItemDefinition as ItemInConfigPreviewVM).ExteriorCover;
                        c.InteriorCover = (item.JoinItemDefinition as ItemInConfigPreviewVM).InteriorCover;
                        c.LShapeLegLength = (item.JoinItemDefinition as ItemInConfigPreviewVM).LShapeLegLength;
                        c.RotatedPosition = (item.JoinItemDefinition as ItemInConfigPreviewVM).RotatedPosition;
                        NewItem.TypeDefinition = new SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.OpeningModel.Configurations.LayeredTypes.SerializedTypeByDepth(item.TypeDefinition);
                    }
                }
                Items.Add(NewItem);
                // Raised in addition to the collection's own change events, for bindings to the
                // Items property itself.
                OnPropertyChanged("Items");
            }

        }
    }
}
