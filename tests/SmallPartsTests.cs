using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using SybeMex.Common.ValueProviders.Implementations.ElementValues;
using Xunit;

namespace SybeMex.Tests
{
    public class SmallPartsTests
    {
        [Fact]
        public void Value_provider_lists_the_elements_of_its_class()
        {
            Document doc = TestModel.Open("small.xml").ActiveUIDocument.Document;
            List<Element> walls = new ElementsProviderOfType(typeof(Wall)).Provide(doc);
            Assert.Equal(new[] { "Wall A", "Wall B" }, walls.Select(w => w.Name));
        }
    }
}
