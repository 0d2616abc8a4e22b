using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.OpeningModel.Configurations.LayeredTypes;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.View;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM
{
    /// <summary>
    /// The layout of one sheathing layer: the division profile that its parts are split with.
    /// </summary>
    public class SheathingLayout : UiGroupCaption
    {
        public SerializedType DivisionProfile { get; set; }

        /// <summary>
        /// The division profiles of the document to choose from, the last one being none.
        /// </summary>
        [XmlIgnore]
        public List<SerializedType> AvailableDivisionProfiles { get; private set; } = new List<SerializedType>();

        /// <summary>
        /// Offers the document's division profiles and chooses among them the one saved, found by
        /// unique id, else by name (a profile loaded again has a new id); one the document lacks
        /// becomes none, the last entry.
        /// </summary>
        public void SetAvailableDivisionProfiles(List<SerializedType> types)
        {
            AvailableDivisionProfiles = types;
            DivisionProfile = types.FirstOrDefault(x => x.TypeUID == DivisionProfile?.TypeUID)
                              ?? types.FirstOrDefault(x => x.TypeName == DivisionProfile?.TypeName)
                              ?? types.LastOrDefault();
        }
    }

    /// <summary>
    /// Settings of one kind for the inner and for the outer sheathing.
    /// </summary>
    public class SheathingSides<T> where T : UiGroupCaption, new()
    {
        public T InnerSheathing { get; set; } = new T();

        public T OuterSheathing { get; set; } = new T();

        public void InitDisplayAttributes()
        {
            InnerSheathing.DisplayName = FramingLocalizationUtils.GetString("globalCaptionInnerSheating", "");
            OuterSheathing.DisplayName = FramingLocalizationUtils.GetString("globalCaptionOuterSheating", "");
        }
    }

    /// <summary>
    /// How a part is laid out beyond its division profile: the splitter's settings.
    /// </summary>
    public class PartSplitSettings
    {
        public SplitExtentions.SplitSettings SplitS { get; set; }
    }
}
