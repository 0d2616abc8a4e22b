/*
 * Decides whether a stored layer configuration matches a layer of a compound structure. Both must
 * agree on being exterior from the core and on being in the core boundary. A match on material id
 * is tried first and a match on material name second.
 */
using SybeMex.CompoundStructureExtensions.Classes;
using SybeMex.Revit.FramingExtensions4D.NewFolder;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using Autodesk.Revit.DB;
using System;

//Rebar Tools
namespace SybeMex.Revit.ReinforcementTools.Services
{
    public class LayerComparer
    {
        public static bool IsEqual(Document doc, HostObjectLayerConfigVM x, CompoundStructureLayerInfo csl)
        {
            try
            {
                if (x != null && csl != null && csl.Layer != null)
                {
                    //Equality Comparison by MaterialId 
                    if (csl.Layer.MaterialId == x.PersistedMaterial.MaterialElementId && csl.IsExteriorFromCore == x.IsExteriorFromCore && csl.IsInCoreBoundary == x.IsInCoreBoundary)
                    {
                        return true;
                    }
                    //Equality Comparison by Name 
                    if (csl.IsExteriorFromCore == x.IsExteriorFromCore && csl.IsInCoreBoundary == x.IsInCoreBoundary)
                    {
                        // Reached when the flags agree but the material ids differ; both names
                        // must be non-blank and match exactly, case included.
                        var csiLName = csl.GetMaterialName(doc);
                        if (!string.IsNullOrWhiteSpace(((PersistableElement)x.PersistedMaterial).Name) &&
                            !string.IsNullOrWhiteSpace(csiLName) && ((PersistableElement)x.PersistedMaterial).Name == csiLName)
                        {
                            return true;
                        }
                    }

                    
                }
            }
            catch 
            {
            }
            // Null inputs, no match, or any exception in the checks, such as a null
            // PersistedMaterial, all end with false.
            return false;
            
        }
    }
}
