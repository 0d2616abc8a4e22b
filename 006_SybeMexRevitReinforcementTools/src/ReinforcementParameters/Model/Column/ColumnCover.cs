/*
 * Column covers reuse the beam cover fields and defaults unchanged and add no members.
 */
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using Ac.Mui;
using static SybeMex.Utilities.AppDomainUtils.ApplicationData;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column
{
    public class ColumnCover : BeamCover
    {
            
    }
}
