// Stand-in for the host's reinforcement types and numbering (Autodesk.Revit.DB.Structure): the
// bar, hook, cover, end-treatment and fabric types of a model, and rebar numbering partitions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    public enum RebarStyle { Standard = 0, StirrupTie = 1 }

    /// <summary>The material a structural element is made of; stored as its number.</summary>
    public enum StructuralMaterialType { Undefined = 0, Steel = 1, Concrete = 2, Wood = 3, PrecastConcrete = 4 }

    public enum RebarHookOrientation { Right = -1, Left = 1 }

    public enum FabricLapSplicePosition { Aligned, MajorHalfwayStagger, MinorHalfwayStagger, MinorPassingStagger }

    public enum FabricSheetAlignment { Center, Centerline, TwoEqual, MajorDirectionStirrup, Undefined, FabricStartingPoint, FabricEndingPoint, Start, End, Both, None }

    public class RebarBarType : ElementType
    {
        /// <summary>The diameter the bar is drawn and cut with.</summary>
        public double BarModelDiameter { get; set; }
        public double StandardBendDiameter { get; set; }
        public double StirrupTieBendDiameter { get; set; }
    }

    public class RebarHookType : ElementType
    {
        public RebarStyle Style { get; set; }
    }

    public class RebarCoverType : ElementType
    {
        public double CoverDistance { get; set; }
    }

    public class EndTreatmentType : ElementType { }

    public class FabricWireType : ElementType
    {
        public double WireDiameter { get; set; }
    }

    public class FabricSheetType : ElementType
    {
        public ElementId MajorDirectionWireType { get; set; } = ElementId.InvalidElementId;
        public ElementId MinorDirectionWireType { get; set; } = ElementId.InvalidElementId;
        public double OverallWidth { get; set; }
        public double OverallLength { get; set; }
    }

    public class FabricAreaType : ElementType { }

    public class RebarShape : ElementType
    {
        public RebarStyle RebarStyle { get; set; }
        /// <summary>The number of curves of the bars the shape fits; null for any.</summary>
        internal int? Segments { get; set; }
    }

    public static class NumberingSchemaTypes
    {
        public static class StructuralNumberingSchemas
        {
            public const string Rebar = "Rebar";
        }
    }

    /// <summary>Numbering partitions of one kind of element, kept with the document.</summary>
    public class NumberingSchema
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Document, Dictionary<string, NumberingSchema>> Schemas =
            new System.Runtime.CompilerServices.ConditionalWeakTable<Document, Dictionary<string, NumberingSchema>>();

        private readonly Document _document;
        private readonly Dictionary<string, HashSet<ElementId>> _sequences = new Dictionary<string, HashSet<ElementId>>();

        private NumberingSchema(Document document) { _document = document; }

        public static NumberingSchema GetNumberingSchema(Document document, string schemaType)
        {
            var all = Schemas.GetOrCreateValue(document);
            if (!all.TryGetValue(schemaType, out var schema)) all[schemaType] = schema = new NumberingSchema(document);
            return schema;
        }

        /// <summary>A partition name is non-blank and free of the characters the host forbids.</summary>
        public static bool IsValidPartitionName(string name, out string message)
        {
            bool valid = !string.IsNullOrWhiteSpace(name) && name.IndexOfAny("{}[]|;<>?`~".ToCharArray()) < 0;
            message = valid ? "" : "The partition name is not valid.";
            return valid;
        }

        public IList<string> GetNumberingSequences() => _sequences.Where(s => s.Value.Count > 0).Select(s => s.Key).ToList();

        /// <summary>Moves the elements into the partition (out of any other); an element's "Partition" parameter follows.</summary>
        public void AssignElementsToSequence(ISet<ElementId> elementIds, string partitionName)
        {
            var before = _sequences.ToDictionary(s => s.Key, s => new HashSet<ElementId>(s.Value));
            _document.Modify(() =>
            {
                _sequences.Clear();
                foreach (var s in before) _sequences[s.Key] = s.Value;
            });
            foreach (var s in _sequences.Values) s.ExceptWith(elementIds);
            if (!_sequences.TryGetValue(partitionName, out var set)) _sequences[partitionName] = set = new HashSet<ElementId>();
            set.UnionWith(elementIds);
            foreach (ElementId id in elementIds) _document.GetElement(id)?.LookupParameter("Partition")?.SetInternal(partitionName);
        }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement { }
}
