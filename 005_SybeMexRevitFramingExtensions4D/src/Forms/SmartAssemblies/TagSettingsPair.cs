/*
 * Pairs a category configuration item with a tag template configuration item, so each list entry
 * carries both.
 */
using SybeMex.Revit.FramingExtensions4D.Classes.WorkShop;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies


{
     public class TagSettingsPair
     {
        private CategoryConfigItem _cat;
        private TagTemplateConfigItem _configItem;

        public CategoryConfigItem Cat { get => _cat; set => _cat = value; }

        public TagTemplateConfigItem ConfigItem { get => _configItem; set => _configItem = value; }

     }

    
   

}
