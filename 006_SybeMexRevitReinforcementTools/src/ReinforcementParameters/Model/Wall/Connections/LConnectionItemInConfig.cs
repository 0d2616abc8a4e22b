/*
 * Settings for one L-connection bar item. It extends ItemInConfig with covers, a layout direction,
 * interior and exterior lengths, two distances and a spacing.
 */
using SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;


namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections
{
    public class LConnectionItemInConfig : ItemInConfig
    {
	    public double InteriorCover = 0.082020997375;
	    public double ExteriorCover = 0.082020997375;
	    public LayoutDirection LayoutDirection;
	    public double LInterior = 0.656167979;
	    public double LExterior = 0.656167979;
	    /// <summary>
	    /// DistA and DistB have no initializer, so they start at 0.
	    /// </summary>
	    public double DistA;
	    public double DistB;
	    public double Spacing = 0.49212598425;
    }
}
