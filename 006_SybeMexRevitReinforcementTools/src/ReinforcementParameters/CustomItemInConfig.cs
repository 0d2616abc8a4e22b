/*
 * Pairs a join item preview view model with a depth-based type definition, and re-raises the view
 * model's property change notifications through its own PropertyChanged event. Every constructor
 * first runs the parameterless one, which subscribes to the default view model. The
 * JoinItemDefinition setter subscribes again to each newly assigned view model. The copy
 * constructors build a new type definition from the source.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.OpeningModel.Configurations.LayeredTypes;
using SybeMex.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using System.ComponentModel;


namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters
{
    public class CustomItemInConfig : INotifyPropertyChanged
    {
        private ItemInConfigPreviewVM _joinItemDefinition = new ItemInConfigPreviewVM();
        private SerializedTypeByDepth _typeDefinition = new SerializedTypeByDepth();
        public CustomItemInConfig() {
           AttachJoinedItemInnerPropertiesChangedEvent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public CustomItemInConfig(CustomItemInConfig from) : this()
        {
            TypeDefinition = new SerializedTypeByDepth(from.TypeDefinition);
            JoinItemDefinition = new ItemInConfigPreviewVM(from.JoinItemDefinition);
        }
        public CustomItemInConfig(CustomJoinItemWithType from) : this()
        {
            TypeDefinition = new SerializedTypeByDepth(from.TypeDefinition);
            // If the source item is not an ItemInConfigPreviewVM, the cast gives null, and the
            // setter then attaches no handler.
            JoinItemDefinition = from.JoinItemDefinition as ItemInConfigPreviewVM;
        }

        public ItemInConfigPreviewVM JoinItemDefinition 
        {
            get => _joinItemDefinition; 
            set {
                _joinItemDefinition = value;
                AttachJoinedItemInnerPropertiesChangedEvent();
            }
        }
        public SerializedTypeByDepth TypeDefinition 
        {
            get => _typeDefinition;
            // Replacing the type definition raises no PropertyChanged notification.
            set => _typeDefinition = value;
        }
        public void OnPropertyChanged(string propertyName){
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public void JoinItemDefinitonInerPropertyChanged(object sender, PropertyChangedEventArgs e) {        
            // The inner view model is passed on as the sender, not this object, so listeners can
            // tell which object changed.
            this.PropertyChanged?.Invoke(sender, new PropertyChangedEventArgs(e?.PropertyName));
        }

        private void AttachJoinedItemInnerPropertiesChangedEvent()
        {
            if (JoinItemDefinition != null)
            {
                // Removing the handler before adding it keeps it registered once when the same
                // instance is assigned again.
                JoinItemDefinition.PropertyChanged -= JoinItemDefinitonInerPropertyChanged;
                JoinItemDefinition.PropertyChanged += JoinItemDefinitonInerPropertyChanged;
            }
        }
    }
}
