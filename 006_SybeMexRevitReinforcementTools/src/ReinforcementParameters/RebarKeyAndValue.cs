/*
 * Serializable generic key-value pair with settable properties, written to XML under the type name
 * RebarInfoPairDict.
 */
namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters
{
    [System.Serializable]
    [System.Xml.Serialization.XmlType(TypeName = "RebarInfoPairDict")]
    public struct RebarKeyAndValue<K, V>
    {
        public K Key { get; set; }
        public V Value { get; set; }
    }

}
