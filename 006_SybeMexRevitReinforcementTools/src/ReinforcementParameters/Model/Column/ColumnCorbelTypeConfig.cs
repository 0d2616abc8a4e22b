/*
 * Pairs a corbel type with its list of corbel bar items; the type starts as Id "-1" with the
 * localized "Select from list" label.
 */
using System.Collections.Generic;
using Ac.Mui;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column
{
    public class ColumnCorbelTypeConfig
    {
        public PersistModel CorbelType = new PersistModel() {Id = "-1", Name = Localization.GetString("labelSelectFromList", "Select from list")};
        public List<ColumnCorbelItemInConfig> Items = new List<ColumnCorbelItemInConfig>();
    }
}
