/*
 * Holds the settings for whether and how measurements are drawn: which side to measure, where
 * horizontal and vertical dimensions sit, the dimension and tag display types, note text and two
 * reference filters. The constructor gives every non-boolean setting a default.
 */
using SybeMex.Common.Model;
using SybeMex.Revit.FramingDimensioning.BusinessLogic.Model.Enumerations;
using SybeMex.WorkshopDrawings.TextNote;

namespace SybeMex.Revit.FramingDimensioning.BusinessLogic.Model.Rule
{
    public class MeasurementDetailsBase
    {
        public bool Measure { get; set; }

        public MeasureSide MeasurementsSide { get; set; }

        /// <summary>
        /// The side for horizontal dimensions is a VerticalDirection value, and the constructor
        /// sets it to Bottom.
        /// </summary>
        public VerticalDirection HorizontalDimensionSide { get; set; }

        public HorizontalDirection VerticalDimensionSide { get; set; }

        public DisplayModel DimensionType { get; set; }

        public TextNoteText TextNoteText { get; set; }

        public DisplayModel TagType { get; set; }

        public bool OnlyMeasureTwoReferencesClosestToStartEnd { get; set; }

        public bool DontAddReferencesFromTotalMeasurements { get; set; }

        public MeasurementDetailsBase()
        {
            Initialize();
        }

        /// <summary>
        /// The constructor creates a new DisplayModel or TextNoteText instance for each of these
        /// settings, so no instance is shared between rules.
        /// </summary>
        private void Initialize()
        {
            DimensionType = new DisplayModel();
            TagType = new DisplayModel();

            MeasurementsSide = MeasureSide.Left;
            HorizontalDimensionSide = VerticalDirection.Bottom;
            VerticalDimensionSide = HorizontalDirection.Left;
            TextNoteText = new TextNoteText();
        }
    }
}
