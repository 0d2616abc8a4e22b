/*
 * Holds the view model state for tag settings as a list of category and tag template pairs. The
 * document constructor fills the list with two pairs that are set up the same way. Each category
 * item gets the category choices from GetAllTagtemplatesInDocument. Each template item gets the
 * document's tag templates.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using SybeMex.Revit.FramingExtensions4D;
using Autodesk.Revit.DB.Structure;
using SybeMex.Revit.FramingExtensions4D.Classes.WorkShop;
using System.Xml.Serialization;
using SybeMex.Repository;
using SybeMex.Revit.FramingExtensions4D.Classes.WorkShop.VM;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies
{
    public class TagSettingsVM : SettingsVMBase
    {
        /// <summary>
        /// Starts as an empty list, so an instance made with the parameterless constructor never
        /// exposes a null list.
        /// </summary>
        private List<TagSettingsPair> _tagCategoryItems = new List<TagSettingsPair>();
        public List<TagSettingsPair> TagCategoryItems
        {
            get => _tagCategoryItems;
            set => _tagCategoryItems = value;
        }

        public TagSettingsVM()
        {
        }


        public TagSettingsVM(Document doc)
        {
            TestInit(doc);
        }

        void TestInit(Document doc)
        {
            // The list is replaced before filling, so calling this again would not stack more
            // entries.
            TagCategoryItems = new List<TagSettingsPair>();

            var cat = new TagSettingsPair();
            var cat2 = new TagSettingsPair();

            cat.Cat = new CategoryConfigItem();
            cat.Cat.SetAllTemplates(GetAllTagtemplatesInDocument(doc), doc);
            cat.ConfigItem = new TagTemplateConfigItem();
            cat.ConfigItem.SetAllTemplates(TagTemplateConfigItem.GetAllTagTemplatesInDocument(doc), doc);

            cat2.Cat = new CategoryConfigItem();
            cat2.Cat.SetAllTemplates(GetAllTagtemplatesInDocument(doc), doc);
            cat2.ConfigItem = new TagTemplateConfigItem();
            cat2.ConfigItem.SetAllTemplates(TagTemplateConfigItem.GetAllTagTemplatesInDocument(doc), doc);


            TagCategoryItems.Add(cat);
            TagCategoryItems.Add(cat2);


        }


        /// <summary>
        /// Returns category entries rather than tag types. The list holds a "None" item plus the
        /// beam, fabric sheet and rebar tag categories, each with the category name from the
        /// document.
        /// </summary>
        public static List<ElementIdAndName> GetAllTagtemplatesInDocument(Document doc)
        {
            var cat = new List<BuiltInCategory>();

            cat.Add(BuiltInCategory.OST_FamilyTag_Beams);
            cat.Add(BuiltInCategory.OST_FamilyTag_FabricSheets);
            cat.Add(BuiltInCategory.OST_FamilyTag_Rebars);
                  

            List<ElementIdAndName> etypes = new List<ElementIdAndName>();
            try
            {

                // InvalidElementId marks the "None" choice. Its text is localized, with "-- None
                // --" as the default.
                etypes.Add(new ElementIdAndName(ElementId.InvalidElementId, Ac.Mui.Localization.GetString("globalListItemNone", "-- None --")));
                foreach (var item in cat)
                {
                    // The id is built from the BuiltInCategory value, and the name comes from the
                    // document's category settings.
                    etypes.Add(new ElementIdAndName(new ElementId(item), doc.Settings.Categories[item].Name));
                }
                // Sorting by name puts the "None" entry wherever its text falls alphabetically, so
                // it is not guaranteed to be first.
                etypes = etypes.OrderBy(x => x.Name).ToList();


       
            }
            catch
            { }

            // If a category lookup throws, the list is returned with only the entries added so
            // far, and it is not sorted.
            return etypes;

        }

       
    }
}
