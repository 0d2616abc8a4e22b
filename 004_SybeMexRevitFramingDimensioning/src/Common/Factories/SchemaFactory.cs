using Autodesk.Revit.DB.ExtensibleStorage;
using System;

namespace SybeMex.Revit.FramingDimensioning.Common.Factories
{
   /// <summary>
   /// Фабрика создания схемы Revit
   /// </summary>
   public class SchemaFactory : IFactory<Schema, Guid>
   {
      /// <summary>
      /// Экземпляр поля "Имя схемы Revit"
      /// </summary>
      private string _name;

      /// <summary>
      /// Конструктор класса <see cref="SchemaFactory"/>
      /// </summary>
      /// <param name="name">Имя схемы Revit</param>
      public SchemaFactory(string name)
      {
         _name = name;
      }

      public Schema Create(Guid id)
      {
         // The interface overload stores string values under each Guid key.
         return Create<string>(id);
      }

      /// <summary>
      /// Создать схему Revit
      /// </summary>
      public Schema Create<T>(Guid id)
      {
         SchemaBuilder builder = new SchemaBuilder(id);
         // Public read and write let any add-in use this schema's entities.
         builder.SetReadAccessLevel(AccessLevel.Public);
         builder.SetWriteAccessLevel(AccessLevel.Public);
         builder.SetSchemaName(_name);
         // T must be a value type that Revit extensible storage accepts.
         builder.AddMapField("name", typeof(Guid), typeof(T));
         return builder.Finish();
      }
   }
}
