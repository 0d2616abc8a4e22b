/*
 * A bindable row that chooses whether dimensions are created for one group of elements in a view
 * (front, back or sides) and whether dimensions are joined between positions. Only
 * CreateDimensions raises PropertyChanged. Position and JoinDimensionsBetweenPositions change
 * silently, and Name is a localized label derived from Position.
 */
using Ac.Mui;
using SybeMex.Revit.FramingExtensions4D.Annotations;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

// ReSharper disable once CheckNamespace
namespace Ac.Revit.Framing4D.ViewModels
{
    /// <summary>
    /// Select sides for inclusion in Dimensioning
    /// </summary>
    public class DimensionSideAndJoinBetweenItem : INotifyPropertyChanged
    {
        /// <summary>
        /// A public field, so a binding to it is not notified when it changes. XmlSerializer still
        /// persists it, and Name is recomputed from it on each read.
        /// </summary>
        public DimensionElementsInViewPosition Position;

        private bool _createDimensions = false;

        public bool CreateDimensions
        {
            get => _createDimensions;
            set
            {
                _createDimensions = value;
                OnPropertyChanged(nameof(CreateDimensions));
            }
        }

        /// <summary>
        /// Auto-property without notification. UI bound to it updates only from the UI side.
        /// </summary>
        public bool JoinDimensionsBetweenPositions { get; set; }

        /// <summary>
        /// Name of element e.g. [Front, Back, Sides]
        /// </summary>
        [XmlIgnore]
        public string Name
        {
            // Front, Back and Sides map to localization keys. Any other enum value falls back to
            // its enum name, so a new position shows its identifier until a case is added.
            get
            {
                switch (Position)
                {
                    case DimensionElementsInViewPosition.Front:
                        return Localization.GetString("labelFrontElementsInView");
                    case DimensionElementsInViewPosition.Back:
                        return Localization.GetString("labelBackElementsInView");
                    case DimensionElementsInViewPosition.Sides:
                        return Localization.GetString("labelSideElementsInView");
                    default:
                        return Position.ToString();
                }
            }
        }

        public DimensionSideAndJoinBetweenItem() { }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
