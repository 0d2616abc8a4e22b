// Stand-in for the host's extensible storage (Autodesk.Revit.DB.ExtensibleStorage): schemas
// registered by GUID for the session, and entities whose field values are kept on elements.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel { Public }

    public enum ContainerType { Simple, Map }

    public class Schema
    {
        private static readonly Dictionary<Guid, Schema> Registered = new Dictionary<Guid, Schema>();
        internal readonly List<Field> Fields = new List<Field>();

        internal Schema(Guid guid) { GUID = guid; }

        public Guid GUID { get; }
        public string SchemaName { get; internal set; } = "";
        public string VendorId { get; internal set; } = "";

        public static Schema Lookup(Guid guid)
        {
            lock (Registered) return Registered.TryGetValue(guid, out var s) ? s : null;
        }

        internal static void Register(Schema schema)
        {
            lock (Registered) Registered.Add(schema.GUID, schema);
        }

        public Field GetField(string name) => Fields.FirstOrDefault(f => f.FieldName == name);
    }

    public class Field
    {
        internal Field(string name, ContainerType container, Type keyType, Type valueType)
        {
            FieldName = name; ContainerType = container; KeyType = keyType; ValueType = valueType;
        }

        public string FieldName { get; }
        public ContainerType ContainerType { get; }
        public Type KeyType { get; }
        public Type ValueType { get; }
    }

    public class FieldBuilder
    {
        internal FieldBuilder() { }
        public FieldBuilder SetDocumentation(string documentation) => this;
    }

    public class SchemaBuilder
    {
        private static readonly Type[] Allowed =
        {
            typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(float), typeof(double), typeof(string),
            typeof(Guid), typeof(ElementId), typeof(XYZ), typeof(UV), typeof(Entity)
        };

        private Schema _schema;

        public SchemaBuilder(Guid guid)
        {
            if (Schema.Lookup(guid) != null) throw new Exceptions.ArgumentException("A schema with this GUID already exists.");
            _schema = new Schema(guid);
        }

        public bool Ready() => _schema != null && _schema.SchemaName.Length > 0;
        /// <summary>
        /// Any name is accepted; Revit rejects schema names that are not valid identifiers.
        /// </summary>
        public SchemaBuilder SetSchemaName(string name) { _schema.SchemaName = name; return this; }
        public SchemaBuilder SetVendorId(string vendorId) { _schema.VendorId = vendorId; return this; }
        public SchemaBuilder SetDocumentation(string documentation) => this;
        /// <summary>
        /// Access levels are accepted and ignored, and only Public exists; Revit enforces read and
        /// write access by vendor and application.
        /// </summary>
        public SchemaBuilder SetReadAccessLevel(AccessLevel level) => this;
        public SchemaBuilder SetWriteAccessLevel(AccessLevel level) => this;

        public FieldBuilder AddSimpleField(string name, Type type) => Add(name, ContainerType.Simple, null, type);
        public FieldBuilder AddMapField(string name, Type keyType, Type valueType) => Add(name, ContainerType.Map, keyType, valueType);

        private FieldBuilder Add(string name, ContainerType container, Type keyType, Type valueType)
        {
            // Every allowed type may be a map key here, while Revit limits keys to integral,
            // boolean, Guid, string and element-id types.
            if (!Allowed.Contains(valueType) || keyType != null && !Allowed.Contains(keyType))
                throw new Exceptions.ArgumentException($"The type {valueType} cannot be stored in a field.");
            if (_schema.GetField(name) != null) throw new Exceptions.ArgumentException($"The field {name} already exists.");
            _schema.Fields.Add(new Field(name, container, keyType, valueType));
            return new FieldBuilder();
        }

        public Schema Finish()
        {
            if (!Ready()) throw new System.InvalidOperationException("The schema has no name.");
            Schema.Register(_schema);
            var s = _schema;
            _schema = null;
            return s;
        }
    }

    public class Entity
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Entity() { }
        public Entity(Schema schema) { Schema = schema; }

        public Schema Schema { get; private set; }
        public Guid SchemaGUID => Schema?.GUID ?? Guid.Empty;
        public bool IsValid() => Schema != null;

        /// <summary>
        /// No unit is asked for, whereas Revit needs a unit argument to read or write double,
        /// float, XYZ and UV fields.
        /// </summary>
        public T Get<T>(string fieldName) => Get<T>(FieldOf(fieldName));

        public T Get<T>(Field field)
        {
            if (_values.TryGetValue(field.FieldName, out var v)) return (T)CopyValue(v);
            if (typeof(T) == typeof(string)) return (T)(object)"";
            if (field.ContainerType == ContainerType.Map)
                return (T)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(field.KeyType, field.ValueType));
            if (typeof(T) == typeof(ElementId)) return (T)(object)ElementId.InvalidElementId;
            return default;
        }

        public void Set<T>(string fieldName, T value) => Set(FieldOf(fieldName), value);

        public void Set<T>(Field field, T value)
        {
            if (value == null) throw new Exceptions.ArgumentNullException(field.FieldName);
            _values[field.FieldName] = CopyValue(value);
        }

        internal Entity Copy()
        {
            var e = new Entity(Schema);
            foreach (var kv in _values) e._values[kv.Key] = CopyValue(kv.Value);
            return e;
        }

        private Field FieldOf(string name)
        {
            if (Schema == null) throw new System.InvalidOperationException("The entity is not valid.");
            return Schema.GetField(name) ?? throw new Exceptions.ArgumentException($"The schema has no field {name}.");
        }

        private static object CopyValue(object value)
        {
            switch (value)
            {
                case Entity e: return e.Copy();
                case IDictionary d:
                    var dict = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(d.GetType().GetGenericArguments()));
                    foreach (DictionaryEntry kv in d) dict[kv.Key] = CopyValue(kv.Value);
                    return dict;
                default: return value;
            }
        }
    }
}
