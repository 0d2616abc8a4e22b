using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace SybeMex.Revit.Extentions.InsertElements.VirtualGrid.Grouping
{
    /// <summary>
    /// Virtual-grid groups: the family instances that stand in a space and carry the group's id.
    /// </summary>
    public static class RvtGroup
    {
        public const string GroupIdParameterName = "GroupID";

        /// <summary>
        /// An empty list for a null space or a blank id.
        /// </summary>
        public static List<FamilyInstance> GetGroupElementsVG(Space space, string groupID)
        {
            if (space == null || string.IsNullOrWhiteSpace(groupID))
            {
                return new List<FamilyInstance>();
            }

            return new FilteredElementCollector(space.Document)
                .OfClass(typeof(FamilyInstance))
                .Cast<FamilyInstance>()
                .Where(x => x.Space?.Id == space.Id && x.LookupParameter(GroupIdParameterName)?.AsString() == groupID)
                .ToList();
        }
    }
}
