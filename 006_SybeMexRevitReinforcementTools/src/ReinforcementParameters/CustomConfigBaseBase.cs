/*
 * Bindable settings holder that pairs a position with an observable list of items; setting
 * Position through SetProperty notifies bound views, while replacing Items raises no notification.
 */
using Autodesk.Revit.DB.Structure;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters
{
    public class CustomConfigBaseBase: Revit.WPFStyles.Base.BindableBase
    {

        private PositionName _position;
        public PositionName Position
        {
            get => _position;
            set => SetProperty(ref _position, value);
        }

        public ObservableCollectionEx<CustomItemInConfig> Items { get; set; } = new ObservableCollectionEx<CustomItemInConfig>();
    }
}
