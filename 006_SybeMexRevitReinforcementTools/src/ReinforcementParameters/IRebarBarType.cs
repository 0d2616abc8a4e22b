/*
 * Contract for an object that carries an OwnerProperty tag, a DisplayModel bar type and a reset
 * flag, all readable and writable.
 */
using SybeMex.Common.Model;
using SybeMex.Revit.ReinforcementTools.Enums;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters
{
    /// <summary>
    /// Тип форогстержневого арматурного элемента.
    /// </summary>
    public interface IRebarBarType
    {
        OwnerProperty Owner { get; set; }
        DisplayModel RebarBarType { get; set; }
        bool IsRebarReset { get; set; }
    }
}
