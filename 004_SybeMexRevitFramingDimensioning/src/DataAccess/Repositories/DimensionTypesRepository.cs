using Autodesk.Revit.DB;

namespace SybeMex.Revit.FramingDimensioning.DataAccess.Repositories
{
    /// <summary>
    /// The dimension types of a document, found by id.
    /// </summary>
    public class DimensionTypesRepository
    {
        private readonly Document _doc;

        public DimensionTypesRepository(Document doc)
        {
            _doc = doc;
        }

        /// <summary>
        /// The id is the unique id; null when no dimension type has it.
        /// </summary>
        public DimensionType GetDimensionType(string id)
        {
            return _doc.GetElement(id) as DimensionType;
        }
    }
}
