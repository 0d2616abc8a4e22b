/*
 * Holds four public cover distances for a beam section, all starting at the same default value.
 */
using Ac.Mui;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam
{
    public class BeamCover
    {
        public double Top = 0.0656167979;
        public double Bottom = 0.0656167979;
        public double Left = 0.0656167979;
        public double Right = 0.0656167979;
       
    }
}
