/*
 * Holds the settings for one part connection, which the configuration form edits and stores as
 * XML. These cover extension, gap, flags and two ways of fixing a split position in advance. A
 * nonzero stud number takes precedence. The offset from the end counts only when no stud number is
 * set and the offset is greater than zero. IsSplitWithOffsetFromEndEnabled turns the offset input
 * off while a stud number is set.
 */
namespace  SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM
{
    using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.View;
    using SybeMex.Utilities;
    using System.Xml.Serialization;

    public class PartConnectionSettings : UiGroupCaption
    {
        /// <summary>
        /// Left out of the XML, so the caption has to be assigned again after loading.
        /// </summary>
        [XmlIgnore]
        public string DisplayName { get; set; } = "";


        public PartConnectionSettings()
        {
        }


        public double PartExtension { get; set; }

        private int _splitAtStudPossition;
        public int SplitAtStudPossition
        {
            get
            {
                return this._splitAtStudPossition;
            }
            set
            {
                this._splitAtStudPossition = value;
                // Announces the derived enabled flag, because that flag is computed from this
                // field and has no setter of its own.
                OnPropertyChanged("IsSplitWithOffsetFromEndEnabled");
            }
        }

        public double Gap { get; set; }
        public bool BuildInPlace { get; set; }
        public bool ConnectToLinkedWall { get; set; }
        public bool Excluded { get; set; }

        public double SplitWithOffsetFromEnd { get; set; }

        public bool IsSplitWithOffsetFromEndEnabled => !HasPreDefinedSplitPositionByStudNumber();


        public bool HasPreDefinedSplitPositionByStudNumberOrOffset()
        {
            return HasPreDefinedSplitPositionByStudNumber() || HasPreDefinedSplitPositionWithOffsetFromEnd();
        }
        public bool HasPreDefinedSplitPositionByStudNumber()
        {
            return SplitAtStudPossition != 0;
        }
        public bool HasPreDefinedSplitPositionWithOffsetFromEnd()
        {
            // Example: stud number 0 with offset 150 gives true, while stud number 3 with the same
            // offset gives false.
            return !HasPreDefinedSplitPositionByStudNumber() && DoubleUtilities.IsMoreAndNotEqual(SplitWithOffsetFromEnd, 0);
        }

    }
}
