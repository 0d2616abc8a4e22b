using Autodesk.Revit.DB;
using SybeMex.Revit.ReinforcementTools.RebarHost.Model;

namespace SybeMex.Revit.ReinforcementTools.RebarHost.ViewModel
{
    /// <summary>
    /// One beam or column type of a link window, with the link to its configuration.
    /// </summary>
    public class RebarHostAndConfigInfoVM
    {
        public RebarHostAndConfigInfoVM(FamilySymbol type, RebarHostAndConfigInfo link)
        {
            RebartHostTypeInfo = new RebarHostTypeInfo(type);
            Link = link;
        }

        public RebarHostTypeInfo RebartHostTypeInfo { get; }

        /// <summary>
        /// The record kept on the type.
        /// </summary>
        public RebarHostAndConfigInfo Link { get; }

        public RebarConfigInfo ConfigInfo => Link.ConfigInfo;
    }
}
