/*
 * Plain data carrier for an identifier and a name, both kept as strings.
 */
using Autodesk.Revit.DB;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters
{
    public class PersistModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
