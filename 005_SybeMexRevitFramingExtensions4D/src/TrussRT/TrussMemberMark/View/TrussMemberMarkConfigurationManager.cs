/*
 * Ties the generic configuration manager to the truss member mark configuration and its tree
 * window view model.
 */
using SybeMex.CommonControls.UI.TreeConfiguration;
using SybeMex.CommonControls.UI.TreeConfiguration.Configuration;

namespace SybeMex.Revit.FramingExtensions4D.TrussRT.TrussMemberMark.View {
    public class TrussMemberMarkConfigurationManager : GenericConfigManager<TrussMemberMarkConfiguration, TrussMemberMarkTreeWindowVm> {
        /// <summary>
        /// The base gets the repository from GetRepository and a factory that wraps each value
        /// passed to it in a new TrussMemberMarkTreeWindowVm.
        /// </summary>
        public TrussMemberMarkConfigurationManager(TreeConfigMainWindow form, 
            Autodesk.Revit.DB.Document doc, string activateConfiguration = "")
            : base(TrussMemberMarkRepository.GetRepository(), (x) => { return new TrussMemberMarkTreeWindowVm(x); }, form, doc, activateConfiguration) {            
        }
    }
}
