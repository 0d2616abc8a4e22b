/*
 * Applies the mark settings stored for a roof beam type to a beam instance, doing nothing if the
 * instance is null or no setting matches.
 */
using SybeMex.ElementUtils;

using Autodesk.Revit.DB;

using System.Collections.Generic;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Roof.HipValley.Mark
{
    public class HipValleyMarkParameters
    {
        public List<RoofBeamMarkParametersWithFramingLayer> MemberMarkParameters { get; set; }
            = new List<RoofBeamMarkParametersWithFramingLayer>();

        public void Apply(FamilyInstance beamInstance, RoofBeamType roofBeamType)
        {
            if (beamInstance != null)
            {
                // Only the first entry matching the type is used, and a null list also yields null
                // here.
                var markParameters = this.MemberMarkParameters?.Find(x => x.RoofBeam == roofBeamType);

                if (markParameters == null) { return; }

                markParameters.Apply(beamInstance, true);
            }
        }
    }
}
