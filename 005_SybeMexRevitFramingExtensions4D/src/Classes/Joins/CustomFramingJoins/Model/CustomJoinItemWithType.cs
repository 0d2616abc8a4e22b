using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.OpeningModel.Configurations.LayeredTypes;
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model
{
    /// <summary>
    /// What one item of a custom join places.
    /// </summary>
    public class CustomJoinItem : BindableBase
    {
        private bool _isWallReinforcement;

        public bool IsWallReinforcement { get => _isWallReinforcement; set => SetProperty(ref _isWallReinforcement, value); }
    }

    /// <summary>
    /// An item of a custom join with the element type it applies to.
    /// </summary>
    public class CustomJoinItemWithType
    {
        public CustomJoinItem JoinItemDefinition { get; set; }

        public SerializedTypeByDepth TypeDefinition { get; set; } = new SerializedTypeByDepth();
    }

    /// <summary>
    /// The items of a custom join; a derived join decides how a new item is made.
    /// </summary>
    public abstract class CustomConnectionBaseBase : BindableBase
    {
        public ObservableCollectionEx<CustomJoinItemWithType> Items { get; set; } = new ObservableCollectionEx<CustomJoinItemWithType>();

        protected abstract void AddNewItem();
    }
}
