/*
 * Two-value outcome enums, success or failure, for XML reading and validation.
 */
using System.Xml.Schema;

namespace SybeMex.Utilities.XMLUtils
{
    public enum ReadResult
    {
        Success,
        Failed,
    }
    public enum ValidationResult
    {
        Success,
        Failed
    };
}
