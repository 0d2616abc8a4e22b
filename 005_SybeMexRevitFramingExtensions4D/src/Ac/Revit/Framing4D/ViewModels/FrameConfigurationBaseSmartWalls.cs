/*
 * Extends FrameConfigurationBase with the API thickness of a wall type. The thickness is
 * runtime-only: XML round-trips leave it at its -1 default.
 */
using Ac.Revit.Framing4D.UI.ViewModels;
using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig;
using System.Xml.Serialization;
using Autodesk.Revit.DB;


namespace Ac.Revit.Framing4D.ViewModels
{
    public class FrameConfigurationBaseSmartWalls : FrameConfigurationBase
    {
        #region public
        /// <summary>
        /// -1 marks "thickness not set", because the field is excluded from XML and the
        /// parameterless constructor keeps the default.
        /// </summary>
        [XmlIgnore]
        public double ThicknessApi = -1d;
        #endregion

        #region Constructors
        public FrameConfigurationBaseSmartWalls()
        { }

        /// <summary>
        /// No display name is passed to the base, so DisplayName falls back to Name.
        /// </summary>
        public FrameConfigurationBaseSmartWalls(string name, string guid, Config.ConfigurationType configurationType, int structuralMaterialType, double thicknessApi)
            : base(name, guid, configurationType, structuralMaterialType)
        {
            
            this.ThicknessApi = thicknessApi;
        }
        #endregion
    }

}
