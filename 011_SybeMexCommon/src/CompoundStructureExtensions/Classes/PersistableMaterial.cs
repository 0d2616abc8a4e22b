using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;

namespace SybeMex.CompoundStructureExtensions.Classes
{
    /// <summary>
    /// An element kept in a configuration by id and name.
    /// </summary>
    public class PersistableElement
    {
        public int Id { get; set; } = -1;

        public string Name { get; set; } = "";
    }

    /// <summary>
    /// A material kept in a configuration; it is found again by id, else by name.
    /// </summary>
    public class PersistableMaterial : PersistableElement
    {
        public PersistableMaterial()
        {
        }

        public PersistableMaterial(Material material)
        {
            Id = material.Id.IntegerValue;
            Name = material.Name;
        }

        /// <summary>
        /// A material of the document that is not one of its Material elements.
        /// </summary>
        public PersistableMaterial(Document doc)
        {
        }

        [XmlIgnore]
        public ElementId MaterialElementId => new ElementId(Id);

        /// <summary>
        /// Points the id at the document's material of this name when the id no longer names one.
        /// </summary>
        public void FillMaterialInfo(Document doc, List<PersistableMaterial> allProjectMaterials = null)
        {
            if (doc.GetElement(MaterialElementId) is Material material)
            {
                Name = material.Name;
                return;
            }

            var byName = allProjectMaterials?.FirstOrDefault(x => x.Name == Name)
                         ?? new FilteredElementCollector(doc).OfClass(typeof(Material)).Where(x => x.Name == Name)
                             .Select(x => new PersistableMaterial((Material)x)).FirstOrDefault();
            if (byName != null)
            {
                Id = byName.Id;
            }
        }
    }
}
