/*
 * Supplies the choice lists for reinforcement settings: fixed enum lists held per instance, and
 * lists copied from static caches in DataCollectors that are filled from a Revit document.
 * IsRebarShapeFamilyLoaded fills those caches. It reloads all of them when the cache is empty,
 * when the document's version GUID differs from the one stored in DocGuid, or when a default rebar
 * shape exists but fewer than two bar types are cached. The computed properties rebuild their
 * lists on every read, so they show whatever the caches hold at that moment and are empty before
 * any load.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Ac.Mui;
using SybeMex.Common.Model;
using SybeMex.Revit.ReinforcementTools.Enums;
using System;
using System.Collections.Generic;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters
{
    public class OptionProvider
    {
        /// <summary>
        /// Shared by all instances; only IsRebarShapeFamilyLoaded writes it, just before it reloads
        /// the caches, so it marks the document version those caches came from.
        /// </summary>
        public static Guid DocGuid { get; set; }
        /// <summary>
        /// Each read calls the matching static getter and returns a new list, so editing the result
        /// never changes the cache.
        /// </summary>
        public List<DisplayModel> RebarBarTypes => GetRebarBarTypes();
        public List<DisplayModel> RebarStandardHookTypes => GetStandardHookTypes();
        public List<DisplayModel> RebarStirrupHookTypes => GetStirrupTieHookTypes();

        public List<DisplayModel> RebarCouplers => GetRebarCouplers();
        public List<string> RebarPartitions => GetRebarPartitions();
        /// <summary>
        /// Filled only by the constructor that takes a category; the parameterless constructor
        /// leaves it null.
        /// </summary>
        public List<DisplayModel> CorbelTypes { get; set; }

        /// <summary>
        /// The enum lists below are created per instance from their initializers, so replacing or
        /// editing one instance's list leaves other instances unchanged.
        /// </summary>
        public List<RebarStyle> RebarStyles { get; set; } = new List<RebarStyle>
        {
            RebarStyle.Standard,
            RebarStyle.StirrupTie
        };
        public List<RebarHookOrientation> RebarHookOrientations { get; set; } = new List<RebarHookOrientation>
        {
            RebarHookOrientation.Left,
            RebarHookOrientation.Right,
        };

        public List<BarLayoutRule> HorLayoutRules { get; set; } = new List<BarLayoutRule>
        {
            BarLayoutRule.EqualSpacing,
            BarLayoutRule.Manual,
        };

        public List<BarLayoutType> BarLayoutTypes { get; set; } = new List<BarLayoutType>
        {
            BarLayoutType.OneStep,
            BarLayoutType.ThreeSteps,
            BarLayoutType.OneBar
        };
        public List<BarShape> BarShapes { get; set; } = new List<BarShape>
        {
            BarShape.OShape,
            BarShape.UShape,
            BarShape.UShapeInverted,
            BarShape.IShape
        };
        public List<SectionShape> BeamSections { get; set; } = new List<SectionShape>
        {
             SectionShape.Undefined,
            SectionShape.Rect,
            SectionShape.LRight,
            SectionShape.TInvertSym

        };
        public List<LayerSideName> LayerSides { get; set; } = new List<LayerSideName>
        {
            LayerSideName.External,
            LayerSideName.Internal,
            LayerSideName.Center
        };
        /// <summary>
        /// Unlike LayerSides, this list begins with LayerSideName.Default as an extra choice.
        /// </summary>
        public List<LayerSideName> CoverSides { get; set; } = new List<LayerSideName>
        {
            LayerSideName.Default,
            LayerSideName.External,
            LayerSideName.Internal,
            LayerSideName.Center,
        };

        public List<ExtensionName> Extensions { get; set; } = new List<ExtensionName>
        {
            ExtensionName.Extension,
            ExtensionName.ToBottom,
            ExtensionName.ToTop,
            ExtensionName.TopToBottom,
            ExtensionName.ToLeft,
            ExtensionName.ToRight,
            ExtensionName.LeftToRight
        };
        /// <summary>
        /// Each pair holds a lap splice position and its label; labels are fetched through
        /// Localization.GetString once per instance, when the list is built.
        /// </summary>
        public List<KeyValuePair<FabricLapSplicePosition, string>> LapSplicePositions { get; set; } = new List<KeyValuePair<FabricLapSplicePosition, string>>
        {
            new KeyValuePair<FabricLapSplicePosition, string>(FabricLapSplicePosition.Aligned, Localization.GetString("labelAligned", "Aligned.")),
            new KeyValuePair<FabricLapSplicePosition, string>(FabricLapSplicePosition.MajorHalfwayStagger, Localization.GetString("labelMajorHalfwayStagger", "Major Halfway Stagger.")),
            new KeyValuePair<FabricLapSplicePosition, string>(FabricLapSplicePosition.MinorHalfwayStagger, Localization.GetString("labelMinorHalfwayStagger", "Minor Halfway Stagger.")),
            new KeyValuePair<FabricLapSplicePosition, string>(FabricLapSplicePosition.MinorPassingStagger, Localization.GetString("labelMinorPassingStagger", "Minor Passing Stagger.")),
        };
        public List<DisplayModel> RebarCovers => GetRebarCovers();
        public List<DisplayModel> RebarEndTreatments => GetRebarEndTreatments();

        public List<FabricSheetAlignment> FabricSheetAlignments { get; set; } = new List<FabricSheetAlignment>
        {
            FabricSheetAlignment.Centerline,
            FabricSheetAlignment.TwoEqual,
            FabricSheetAlignment.MajorDirectionStirrup,
            FabricSheetAlignment.Undefined
        };
        public List<DisplayModel> FabricSheetTypes => GetFabricSheetTypes();
        public List<DisplayModel> FabricAreaTypes => GetFabricAreaTypes();

        public OptionProvider()
        {

        }
        /// <summary>
        /// Corbel types depend on the category, so they are resolved once here and not on each
        /// read.
        /// </summary>
        public OptionProvider(DisplayModel category)
        {
            CorbelTypes = GetCorbelTypes(category);
        }

        /// <summary>
        /// Copies the cached bar types into a new list; a null cache gives an empty list, not null,
        /// and the other getters here follow the same pattern.
        /// </summary>
        public static List<DisplayModel> GetRebarBarTypes()
        {
            var elements = new List<DisplayModel>();
            if (DataCollectors.RebarBarCollector.ModelRebarBarTypes != null)
                elements.AddRange(DataCollectors.RebarBarCollector.ModelRebarBarTypes);
            return elements;
        }
        public static List<DisplayModel> GetStandardHookTypes()
        {
            var elements = new List<DisplayModel>();
            if (DataCollectors.RebarBarCollector.ModelRebarStandardHookTypes != null)
                elements.AddRange(DataCollectors.RebarBarCollector.ModelRebarStandardHookTypes);
            return elements;
        }

        public static List<DisplayModel> GetStirrupTieHookTypes()
        {
            var elements = new List<DisplayModel>();
            if (DataCollectors.RebarBarCollector.ModelRebarStirrupTieHookTypes != null)
                elements.AddRange(DataCollectors.RebarBarCollector.ModelRebarStirrupTieHookTypes);
            return elements;
        }


        public static List<DisplayModel> GetRebarCouplers()
        {
            var elements = new List<DisplayModel>();
            if (DataCollectors.RebarBarCollector.ModelRebarCouplers != null)
                elements.AddRange(DataCollectors.RebarBarCollector.ModelRebarCouplers);
            return elements;
        }
        /// <summary>
        /// Picks the cache by the category's Id string: structural connections, structural framing
        /// or generic model. Any other Id gives an empty list, and category must not be null, since
        /// its Id is read first.
        /// </summary>
        public static List<DisplayModel> GetCorbelTypes(DisplayModel category)
        {
            var elements = new List<DisplayModel>();
            switch (category.Id)
            {
                case "OST_StructConnections":
                    if (DataCollectors.ElementTypesCollector.ModelConnectCorbelTypes != null)
                        elements.AddRange(DataCollectors.ElementTypesCollector.ModelConnectCorbelTypes);
                    break;
                case "OST_StructuralFraming":
                    if (DataCollectors.ElementTypesCollector.ModelFramingCorbelTypes != null)
                        elements.AddRange(DataCollectors.ElementTypesCollector.ModelFramingCorbelTypes);
                    break;
                case "OST_GenericModel":
                    if (DataCollectors.ElementTypesCollector.ModelGenericCorbelTypes != null)
                        elements.AddRange(DataCollectors.ElementTypesCollector.ModelGenericCorbelTypes);
                    break;
                    
                default:
                    break;
            }
            return elements;
        }
        public static List<string> GetRebarPartitions()
        {
            var elements = new List<string>();

            if (DataCollectors.RebarBarCollector.RebarPartitions != null)
                elements.AddRange(DataCollectors.RebarBarCollector.RebarPartitions);
            return elements;
        }
        public static bool IsRebarShapeFamilyLoaded(Document doc)
        {
            // This instance is used only to read RebarBarTypes, which reflects the static cache
            // and nothing held by op.
            var op = new OptionProvider();
            var currentDocGuid = Document.GetDocumentVersion(doc).VersionGUID;
            bool isDocChanged;
            // Any exception in the comparison is treated as a document change, which forces a
            // reload.
            try
            {
                isDocChanged = currentDocGuid != DocGuid;
            }
            catch (Exception)
            {
                isDocChanged = true;
            }

            // A valid id here means the document has a default rebar shape type set.
            var id = doc.GetDefaultFamilyTypeId(new ElementId(BuiltInCategory.OST_RebarShape));
            // Reload when the bar type cache was never filled, when the document version differs,
            // or when a default shape exists but fewer than two bar types are cached; in that last
            // case every call reloads until at least two bar types are found.
            if (DataCollectors.RebarBarCollector.ModelRebarBarTypes == null ||
                    isDocChanged ||
                    (id.IntegerValue != ElementId.InvalidElementId.IntegerValue && op.RebarBarTypes?.Count < 2))
            {
                // The GUID is stored before loading, so the next call for the same document
                // version skips the reload unless another condition holds.
                DocGuid = currentDocGuid;
                // Refreshes every cache read by this class's getters except the corbel types,
                // which come from ElementTypesCollector.
                DataCollectors.RebarBarCollector.GetRebarBarTypes(doc);
                DataCollectors.RebarBarCollector.GetRebarStandardHookTypes(doc);
                DataCollectors.RebarBarCollector.GetRebarStirrupTieHookTypes(doc);
                DataCollectors.RebarBarCollector.GetRebarPartitions(doc);
                DataCollectors.RebarBarCollector.GetRebarCouplers(doc);
                DataCollectors.RebarBarCollector.GetFabricSheetTypes(doc);
                DataCollectors.RebarBarCollector.GetFabricAreaTypes(doc);
                DataCollectors.RebarBarCollector.GetRebarCovers(doc);
                DataCollectors.RebarBarCollector.GetRebarEndTreatments(doc);

            }
            // RebarBarTypes is read again after any reload. Example: with no default shape and
            // three cached bar types this returns true, while no default shape and one bar type
            // returns false. A default shape alone is enough for true.
            if (id.IntegerValue != ElementId.InvalidElementId.IntegerValue || (op.RebarBarTypes != null && op.RebarBarTypes?.Count > 1))
                return true;
            return false;
        }
        public static List<DisplayModel> GetFabricSheetTypes()
        {
            var elements = new List<DisplayModel>();
            if (DataCollectors.RebarBarCollector.ModelFabricSheetTypes != null)
                elements.AddRange(DataCollectors.RebarBarCollector.ModelFabricSheetTypes);
            return elements;
        }
        public static List<DisplayModel> GetFabricAreaTypes()
        {
            var elements = new List<DisplayModel>();
            if (DataCollectors.RebarBarCollector.ModelFabricAreaTypes != null)
                elements.AddRange(DataCollectors.RebarBarCollector.ModelFabricAreaTypes);
            return elements;
        }
        public static List<DisplayModel> GetRebarCovers()
        {
            var elements = new List<DisplayModel>();
            if (DataCollectors.RebarBarCollector.ModelRebarCovers != null)
                elements.AddRange(DataCollectors.RebarBarCollector.ModelRebarCovers);
            return elements;
        }
        public static List<DisplayModel> GetRebarEndTreatments()
        {
            var elements = new List<DisplayModel>();
            if (DataCollectors.RebarBarCollector.ModelRebarEndTreatments != null)
                elements.AddRange(DataCollectors.RebarBarCollector.ModelRebarEndTreatments);
            return elements;
        }
    }
}
