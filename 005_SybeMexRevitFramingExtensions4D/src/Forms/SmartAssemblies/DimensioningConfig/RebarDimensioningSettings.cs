using SybeMex.CommonControls.UI.DimensioningConfig;
using SybeMex.Revit.WPFStyles.Base;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies.DimensioningConfig
{
    /// <summary>
    /// How the bars in an assembly's views are dimensioned.
    /// </summary>
    public class RebarDimensioningSettings
    {
        public CommonRebarDimensioning CommonDimensioningInView { get; set; } = new CommonRebarDimensioning();

        public RebarSetDimensioning ParallelToViewPlane { get; set; } = new RebarSetDimensioning();

        public RebarSetDimensioning PerpendicularToViewPlane { get; set; } = new RebarSetDimensioning();

        public RebarSetDimensioning ParallelBarSetsInView { get; set; } = new RebarSetDimensioning();

        public SingleRebarDimensioning SingleBarInView { get; set; } = new SingleRebarDimensioning();
    }

    /// <summary>
    /// What every view's bar dimensions share: where they go, and whether they keep to a largest
    /// distance.
    /// </summary>
    public class CommonRebarDimensioning : BindableBase
    {
        private RebarDimensionPositioningRules _positioningRule;
        private bool _useMaxDistance;

        public RebarDimensionPositioningRules PositioningRule { get => _positioningRule; set => SetProperty(ref _positioningRule, value); }

        public bool UseMaxDistance { get => _useMaxDistance; set => SetProperty(ref _useMaxDistance, value); }
    }

    /// <summary>
    /// The dimensions of a set of bars: between the bars, and to the host's faces.
    /// </summary>
    public class RebarSetDimensioning : BindableBase
    {
        private bool _distancesBetweenRebars;
        private bool _includeHostElementFaces;

        public bool DistancesBetweenRebars { get => _distancesBetweenRebars; set => SetProperty(ref _distancesBetweenRebars, value); }

        public bool IncludeHostElementFaces { get => _includeHostElementFaces; set => SetProperty(ref _includeHostElementFaces, value); }
    }

    /// <summary>
    /// The dimensions of a single bar, also of a straight bar outside the host's faces.
    /// </summary>
    public class SingleRebarDimensioning : RebarSetDimensioning
    {
        private bool _putDimensionOnStraigthBarOutsideHostFaces;

        public bool PutDimensionOnStraigthBarOutsideHostFaces { get => _putDimensionOnStraigthBarOutsideHostFaces; set => SetProperty(ref _putDimensionOnStraigthBarOutsideHostFaces, value); }
    }
}
