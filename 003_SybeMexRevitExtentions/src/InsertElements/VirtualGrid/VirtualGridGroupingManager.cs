/*
 * Serves virtual-grid group lookups through the grouping manager interface by handing each request
 * straight to a static helper on RvtGroup.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Analysis;
using SybeMex.Revit.Extentions;
using SybeMex.Revit.Extentions.InsertElements;
using SybeMex.Utilities;
using SybeMex.Revit.Extentions.InsertElements.Grouping;
using SybeMex.Revit.Extentions.InsertElements.VirtualGrid.Grouping;

namespace SybeMex.Revit.Extentions.InsertElements.VirtualGrid
{
    public class VirtualGridGroupingManager : IGroupingManager
    {
        /// <summary>
        /// Returns whatever the helper yields for the given space and group identifier, with no
        /// filtering, caching or null handling done here.
        /// </summary>
        public List<FamilyInstance> GetGroupElementsVG(Space space, string groupID) => RvtGroup.GetGroupElementsVG(space, groupID);
    }
}
