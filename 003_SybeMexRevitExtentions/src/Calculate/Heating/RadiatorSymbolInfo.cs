/*
 * Holds a Revit family symbol with a power and a length, and renders all three as
 * semicolon-separated key=value text.
 */
using Autodesk.Revit.DB;

namespace SybeMex.Revit.Extentions.Calculate.Heating
{
    public class RadiatorSymbolInfo
    {
        public FamilySymbol symbol;
        public double Power;
        public double Length;
        public RadiatorSymbolInfo (FamilySymbol symbol, double Power, double Length )
        {
            this.symbol = symbol;
            this.Power = Power;
            this.Length = Length;           
        }
        public override string ToString()
        {
            // Reads symbol.Id, so a null symbol throws here; both numbers are formatted with the
            // current culture.
            return $"symbolId={symbol.Id.ToString()};Power={Power.ToString()};Length={Length.ToString()}";
        }
    }
}
