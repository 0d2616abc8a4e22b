/*
 * Treats two cut sorter config items as equal when their include and exclude flag sets match.
 */
using System.Collections.Generic;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies
{
  public class CutSorterConfigItemComparer : IEqualityComparer<CutSorterConfigItem>
  {
    public bool Equals(CutSorterConfigItem x, CutSorterConfigItem y)
    {
      // A null on either side gives false, so even two nulls are unequal.
      return x != null && y != null &&
             x.ExcludePositions == y.ExcludePositions && x.IncludePositions == y.IncludePositions;
    }

    public int GetHashCode(CutSorterConfigItem obj)
    {
      // Swapped include and exclude sets hash alike but still compare unequal.
      return (obj.IncludePositions | obj.ExcludePositions).ToString().GetHashCode();
    }
  }
}
