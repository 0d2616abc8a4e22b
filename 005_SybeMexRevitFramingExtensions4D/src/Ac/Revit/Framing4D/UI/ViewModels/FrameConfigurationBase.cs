/*
 * Describes a named, GUID-identified framing configuration: its configuration type, its structural
 * material and an optional display name. The public parameterless constructor and the public
 * members let XmlSerializer round-trip it. DisplayName is excluded from XML and falls back to
 * Name. GetNone builds the placeholder entry that stands for "no configuration".
 */
using System;
using System.Xml.Serialization;
using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Ac.Revit.Framing4D.UI.ViewModels
{
    public class FrameConfigurationBase
    {
        #region private
       private string _name;
        private string _displayName;
        private string _guid;
        private Config.ConfigurationType _ct;
        #endregion

        #region Properties
        public Config.ConfigurationType Ct
        {
            get => _ct;
            set => _ct = value;
        }
        public string Name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>
        /// Only Name is persisted. After deserialization _displayName is null, so DisplayName
        /// returns Name until it is set again.
        /// </summary>
        [XmlIgnore]
        public string DisplayName
        {
            // Null, empty and whitespace-only display names all fall back to Name. For example, a
            // display name of "  " with Name "Wall A" yields "Wall A".
            get => string.IsNullOrWhiteSpace(_displayName) ? Name : _displayName;
            set => _displayName = value;
        }

        public string Guid
        {
            get => _guid;
            set => _guid = value;
        }

        /// <summary>
        /// This is a public field, not a property, but XmlSerializer still writes it. It stays Wood
        /// unless the constructor or a caller changes it.
        /// </summary>
        public StructuralMaterialType StrMaterialType = StructuralMaterialType.Wood;
		
        #endregion

        #region Constructors
        public FrameConfigurationBase()
        { }

        public FrameConfigurationBase(string name, string guid, Config.ConfigurationType configurationType, int structuralMaterialType, string displayName = null)
        {
            this._name = name;
            this._guid = guid;
            this.Ct = configurationType;
            try
            {
                // A C# int-to-enum cast does not validate the value, so a number with no matching
                // StructuralMaterialType member is stored unchanged.
                this.StrMaterialType = (StructuralMaterialType)structuralMaterialType;
            }
            catch
            {
                // ignored
            }
            _displayName = displayName;
        }
     
        #endregion

        #region Statics

        /// <summary>
        /// The sentinel uses guid "-1", type NONE, material value 0 and the NONE description as its
        /// name, so callers can recognise it by guid or by type.
        /// </summary>
        public static FrameConfigurationBase GetNone()
        {
            return new FrameConfigurationBase(GetNoneString(), "-1", Config.ConfigurationType.NONE, 0);
        }

        public static string GetNoneString()
        {
            return EnumHellper.GetDescription(Config.ConfigurationType.NONE);
        }

        #endregion
    }
}
