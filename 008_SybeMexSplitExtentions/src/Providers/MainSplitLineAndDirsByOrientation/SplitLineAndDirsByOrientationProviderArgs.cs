using SybeMex.SplitExtentions.Enums;
using SybeMex.GeometryAnalyzer.ValueObjects;

namespace SybeMex.SplitExtentions.Providers.MainSplitLineAndDirsByOrientation
{
    /// <summary>
    /// Input for deriving split directions; the orientation means something only relative to this
    /// profile, so the two belong together.
    /// </summary>
    public class SplitLineAndDirsByOrientationProviderArgs
    {
        /// <summary>
        /// 3d Профиль splitCurve- линии
        /// </summary>
        public ProfileByVectors Profile { get; private set; }

        /// <summary>
        /// Расположение линии splitCurve относительно Профиля
        /// </summary>
        public SplitDirection SplitOrientation { get; private set; }
    }
}
