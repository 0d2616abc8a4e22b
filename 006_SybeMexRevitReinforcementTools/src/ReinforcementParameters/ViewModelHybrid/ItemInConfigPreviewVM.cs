/*
 * Holds one bar item of an older configuration's preview as a bindable object. Each property keeps
 * its value in a private field and reports changes through the inherited SetProperty. The copy
 * constructor fills a new item through those setters and gives it its own PersistModel, so the
 * copy and its source never share a bar-type object.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid
{
    /// <summary>
    /// One edge or diagonal bar item as an older configuration kept it in its preview blocks.
    /// </summary>
    public class ItemInConfigPreviewVM : CustomJoinItem
    {
        /// <summary>
        /// A fresh item starts with a PersistModel instead of null, so RebarBarType.Id can be read
        /// on a new item without a null check.
        /// </summary>
        private PersistModel _rebarBarType = new PersistModel { Id = "-1", Name = "" };
        private int _count;
        private double _anchorageLength;
        private double _barLength;
        private double _edgeCover;
        private double _endCover;
        private double _exteriorCover;
        private double _interiorCover;
        private double _lShapeLegLength;
        private bool _rotatedPosition;

        public ItemInConfigPreviewVM()
        {
        }

        public ItemInConfigPreviewVM(ItemInConfigPreviewVM from)
        {
            // The null-conditional reads allow a source whose bar type is null. In that case the
            // copy gets a PersistModel whose Id and Name are both null, not the placeholder that a
            // fresh item has.
            RebarBarType = new PersistModel { Id = from.RebarBarType?.Id, Name = from.RebarBarType?.Name };
            Count = from.Count;
            AnchorageLength = from.AnchorageLength;
            BarLength = from.BarLength;
            EdgeCover = from.EdgeCover;
            EndCover = from.EndCover;
            ExteriorCover = from.ExteriorCover;
            InteriorCover = from.InteriorCover;
            LShapeLegLength = from.LShapeLegLength;
            RotatedPosition = from.RotatedPosition;
            IsWallReinforcement = from.IsWallReinforcement;
        }

        /// <summary>
        /// Items of this kind belong to a wall configuration unless told otherwise.
        /// </summary>
        public bool IsWallReinforcementInConfigPreview { get; set; } = true;

        /// <summary>
        /// Every property goes through SetProperty rather than writing the field directly, so
        /// values set by the copy constructor reach binding listeners as well.
        /// </summary>
        public PersistModel RebarBarType { get => _rebarBarType; set => SetProperty(ref _rebarBarType, value); }
        public int Count { get => _count; set => SetProperty(ref _count, value); }
        public double AnchorageLength { get => _anchorageLength; set => SetProperty(ref _anchorageLength, value); }
        public double BarLength { get => _barLength; set => SetProperty(ref _barLength, value); }
        public double EdgeCover { get => _edgeCover; set => SetProperty(ref _edgeCover, value); }
        public double EndCover { get => _endCover; set => SetProperty(ref _endCover, value); }
        public double ExteriorCover { get => _exteriorCover; set => SetProperty(ref _exteriorCover, value); }
        public double InteriorCover { get => _interiorCover; set => SetProperty(ref _interiorCover, value); }
        public double LShapeLegLength { get => _lShapeLegLength; set => SetProperty(ref _lShapeLegLength, value); }
        public bool RotatedPosition { get => _rotatedPosition; set => SetProperty(ref _rotatedPosition, value); }
    }
}
