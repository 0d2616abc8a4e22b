using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using SybeMex.Revit.WPFStyles.Base;

namespace SybeMex.Revit.FramingExtensions4D.Classes.WorkShop
{
    /// <summary>
    /// A choice of the model shown by name and kept by id.
    /// </summary>
    public class ElementIdAndName
    {
        public ElementIdAndName()
        {
        }

        public ElementIdAndName(ElementId id, string name)
        {
            Id = id.IntegerValue;
            Name = name;
        }

        public int Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// One choice among the templates of a document: the list offered, and the one chosen, kept
    /// by id.
    /// </summary>
    public abstract class TemplateConfigItemBase : BindableBase
    {
        private ElementIdAndName _selected;

        [XmlIgnore]
        public List<ElementIdAndName> AllTemplates { get; private set; } = new List<ElementIdAndName>();

        public ElementIdAndName Selected
        {
            get => _selected;
            set => SetProperty(ref _selected, value);
        }

        /// <summary>
        /// Offers the templates and chooses among them the one chosen before; one the document
        /// lacks becomes the first offered.
        /// </summary>
        public void SetAllTemplates(List<ElementIdAndName> templates, Document doc)
        {
            AllTemplates = templates;
            Selected = templates.FirstOrDefault(x => x.Id == Selected?.Id) ?? templates.FirstOrDefault();
        }
    }

    /// <summary>
    /// The category of elements that a tag setting applies to.
    /// </summary>
    public class CategoryConfigItem : TemplateConfigItemBase
    {
    }

    /// <summary>
    /// The tag type that a tag setting places.
    /// </summary>
    public class TagTemplateConfigItem : TemplateConfigItemBase
    {
        private static readonly BuiltInCategory[] TagCategories =
        {
            BuiltInCategory.OST_FamilyTag_Beams, BuiltInCategory.OST_FamilyTag_FabricSheets, BuiltInCategory.OST_FamilyTag_Rebars
        };

        /// <summary>
        /// "None" and the document's tag types of beams, fabric sheets and bars, by name.
        /// </summary>
        public static List<ElementIdAndName> GetAllTagTemplatesInDocument(Document doc)
        {
            return new[] { new ElementIdAndName(ElementId.InvalidElementId, Ac.Mui.Localization.GetString("globalListItemNone", "-- None --")) }
                .Concat(new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol))
                    .Where(x => x.Category != null && TagCategories.Contains(x.Category.BuiltInCategory))
                    .Select(x => new ElementIdAndName(x.Id, x.Name)).OrderBy(x => x.Name))
                .ToList();
        }
    }
}
