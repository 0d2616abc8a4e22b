/*
 * Holds two sets of position flags, one to include and one to exclude. Allow uses them to decide
 * whether a given position passes the filter.
 */
using System.Linq;
using SybeMex.Utilities.EnumUtils;
using SybeMex.WorkshopDrawings.TextNote;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies
{
  public class CutSorterConfigItem
  {
    private PositionType _excludePositions;
    private PositionType _includePositions;

    public CutSorterConfigItem()
    {
    }

    public CutSorterConfigItem(PositionType includePositions, PositionType excludePositions)
    {
      _includePositions = includePositions;
      _excludePositions = excludePositions;
    }

    public PositionType ExcludePositions
    {
      get { return _excludePositions; }
      set { _excludePositions = value; }
    }

    public PositionType IncludePositions
    {
      get { return _includePositions; }
      set { _includePositions = value; }
    }

    public bool Allow(PositionType position)
    {
      try
      {
        // A position passes when it shares at least one flag with IncludePositions and none with
        // ExcludePositions. For example, with include A|B and exclude C, position A passes and A|C
        // fails.
        if (IncludePositions.GetIndividualFlags().Any(x => position.Has(x)) &&
            ExcludePositions.GetIndividualFlags().All(x => !position.Has(x)))
        {
          return true;
        }
      }
      catch
      {
        // ignored
      }

      // An exception from the flag helpers also ends up here, so a failure counts as not allowed.
      return false;
    }
  }
}
