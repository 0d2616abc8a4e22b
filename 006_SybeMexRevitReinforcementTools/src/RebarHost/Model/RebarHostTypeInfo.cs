using Autodesk.Revit.DB;

namespace SybeMex.Revit.ReinforcementTools.RebarHost.Model
{
    /// <summary>
    /// A host type as a link window lists it: the unique id it is found by, and its names.
    /// </summary>
    public class RebarHostTypeInfo
    {
        public RebarHostTypeInfo(ElementType type)
        {
            Id = type.UniqueId;
            Name = type.Name;
            FamilyName = type.FamilyName;
        }

        public string Id { get; set; }

        public string Name { get; set; }

        public string FamilyName { get; set; }
    }
}
