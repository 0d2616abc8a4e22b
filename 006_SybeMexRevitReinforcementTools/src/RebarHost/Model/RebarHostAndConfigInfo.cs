using SybeMex.Common.Model;

namespace SybeMex.Revit.ReinforcementTools.RebarHost.Model
{
    /// <summary>
    /// The link from a beam or column family type to its reinforcement configuration.
    /// </summary>
    public class RebarHostAndConfigInfo
    {
        public RebarConfigInfo ConfigInfo { get; set; } = new RebarConfigInfo();
    }

    public class RebarConfigInfo
    {
        /// <summary>
        /// The configuration's GUID and name; the id "-1" means none.
        /// </summary>
        public DisplayModel Configuration { get; set; } = new DisplayModel { Id = "-1", Name = "" };
    }
}
