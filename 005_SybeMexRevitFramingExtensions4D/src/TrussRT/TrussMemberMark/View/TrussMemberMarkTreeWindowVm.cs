using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.Revit.FramingExtensions4D.TrussRT.TrussMemberMark.View
{
    /// <summary>
    /// The truss member mark window's tree: one node whose tab lists the members' marks.
    /// </summary>
    public class TrussMemberMarkTreeWindowVm : TreeWindowVM
    {
        public TrussMemberMarkTreeWindowVm(TrussMemberMarkConfiguration configuration)
        {
            string caption = Ac.Mui.Localization.GetString("globalCaptionTrussMemberMark", "Truss Member Mark");
            var tabs = new ObservableCollectionEx<ITreeViewTabProvider> { new TrussMemberMarkConfigurationTab(caption) { Data = configuration.Members } };
            TreeNodes.Add(new TreeViewNodeProvider(caption, tabs, "TrussMemberMark") { Data = configuration.Members });
        }
    }
}
