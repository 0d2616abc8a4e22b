using Autodesk.Revit.DB;
using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig;

namespace SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.OpeningModel.Configurations.LayeredTypes
{
    /// <summary>
    /// An element type kept in a configuration by name and unique id.
    /// </summary>
    public class SerializedType
    {
        public SerializedType()
        {
        }

        public SerializedType(Element type)
        {
            TypeName = type.Name;
            TypeUID = type.UniqueId;
        }

        public string TypeName { get; set; }

        public string TypeUID { get; set; }
    }

    /// <summary>
    /// An element type chosen for a layer depth.
    /// </summary>
    public class SerializedTypeByDepth : SerializedType
    {
        public SerializedTypeByDepth()
        {
        }

        public SerializedTypeByDepth(SerializedTypeByDepth from)
        {
            TypeName = from?.TypeName;
            TypeUID = from?.TypeUID;
            Depth = from?.Depth ?? 0;
        }

        public double Depth { get; set; }

        public CommonTypeInfoBase ToCommonTypeInfoBase()
        {
            return new CommonTypeInfoBase { TypeName = TypeName, TypeUID = TypeUID, Depth = Depth };
        }
    }
}
