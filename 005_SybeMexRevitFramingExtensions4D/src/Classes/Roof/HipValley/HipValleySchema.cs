/*
 * Defines a Revit extensible-storage schema holding a string-to-string map under one field,
 * creating it on demand. Readers call GetSchema and writers call GetOrCreateSchema; both find the
 * schema by the shared static GUID.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace SybeMex.Revit.FramingExtensions4D.Classes.Roof.HipValley;

public class HipValleySchema
{
    /// <summary>
    /// Not readonly, so setting SchemaGuid changes which schema every later lookup or creation
    /// uses.
    /// </summary>
    private static Guid _schemaGuid = new("59BC8DF2-7168-4697-9F00-F18AAEC47B03");
    private static readonly string _schemaName = "t4r_RoofHipValleyInfo";
    private static readonly string _documentation = "Schema for inserted hip/valley rafter info";
    private static readonly string _fieldName = "Info";

    public static string FieldName => _fieldName;
    public static Guid SchemaGuid
    {
        get => _schemaGuid;
        set => _schemaGuid = value;
    }

    private static Schema CreateSchema()
    {
        var schBuilder = new SchemaBuilder(_schemaGuid);
        schBuilder.SetReadAccessLevel(AccessLevel.Public);
        schBuilder.SetWriteAccessLevel(AccessLevel.Public);

        schBuilder.SetVendorId("AGAC");
        schBuilder.SetSchemaName(_schemaName);
        if (_documentation != null) schBuilder.SetDocumentation(_documentation);

        var dataField = schBuilder.AddMapField(_fieldName, typeof(string), typeof(string));
        dataField.SetDocumentation(_documentation);

        return schBuilder.Finish();
    }

    public static Schema GetSchema()
    {
        try
        {
            return Schema.Lookup(_schemaGuid);
        }
        catch
        {
        }

        return null;
    }

    public static Schema GetOrCreateSchema()
    {
        try
        {
            // Lookup comes first so an existing schema with this GUID is reused; any exception
            // from lookup or building returns null instead.
            return Schema.Lookup(_schemaGuid) ?? CreateSchema();
        }
        catch
        {
        }

        return null;
    }
}
