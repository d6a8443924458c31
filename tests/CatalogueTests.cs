/*
 * Checks the catalogue repository against the sample catalogue that the shared fixture opened.
 * Each test builds its own repository, so the manufacturer set in one test does not carry into
 * another. The tests cover filtering by manufacturer, manufacturer listing, sizes, properties,
 * parameter sets and family export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using Welvidor.GlobalEntities;
using Welvidor.PluginService;

namespace Tests
{
    [Collection("Catalogue")]
    public class CatalogueTests
    {
        /// <summary>
        /// A size id extends its family id "BRARANIA;KH" with the size's own part, as the sizes
        /// asserted below show.
        /// </summary>
        private const string HoodSize = "BRARANIA;KH;KH-1200";
        private readonly CatalogueFixture catalogue;
        private readonly QdbServerProductRepository repository;

        public CatalogueTests(CatalogueFixture catalogue)
        {
            this.catalogue = catalogue;
            repository = new QdbServerProductRepository(catalogue.DatabaseDirectory);
        }

        /// <summary>
        /// Walks every item's sub-items with no category filter, so the families of every
        /// manufacturer show up until one is set.
        /// </summary>
        private string[] FamilyIds()
        {
            return repository.Products.GetDescendants(item => item.SubProductItems).OfType<ProductFamily>().Select(f => f.ID).ToArray();
        }

        [Fact]
        public void Products_HoldTheCurrentManufacturersFamiliesOnly()
        {
            var allFamilies = FamilyIds();
            Assert.Contains("BRARANIA;KH", allFamilies);
            Assert.Contains("OSTRAL;OH", allFamilies);

            repository.CurrentManufacturer = new ProductManufacturer { Name = "Brarania" };
            var families = FamilyIds();

            Assert.Contains("BRARANIA;KH", families);
            Assert.Contains("BRARANIA;HL", families);
            Assert.DoesNotContain("OSTRAL;OH", families);
        }

        [Fact]
        public void Manufacturers_ListEachDatabaseOnce()
        {
            // The names are sorted first, because the test does not rely on the repository's
            // order.
            Assert.Equal(new[] { "Brarania", "Ostral" }, repository.Manufacturers.Select(m => m.Name).OrderBy(n => n));
            // Two default-built items count as one in a HashSet, so equality and hashing go by
            // value and not by reference.
            Assert.Single(new HashSet<ProductItem> { new ProductFamily(), new ProductFamily() });
            Assert.Single(new HashSet<ProductManufacturer> { new ProductManufacturer(), new ProductManufacturer() });
        }

        [Fact]
        public void GetSizeNodes_GivesTheFamilysSizes()
        {
            var sizes = repository.GetSizeNodes(new ProductFamily { ID = "BRARANIA;KH" }).ToList();

            // Assert.Equal on sequences checks order too. The second size's code "AK" differs from
            // the family's "KH", so a size's product code is its own.
            Assert.Equal(new[] { HoodSize, "BRARANIA;KH;AK-1500" }, sizes.Select(s => s.ID));
            Assert.Equal("AK", sizes[1].ProductCode);
        }

        [Fact]
        public void GetQAttribute_FindsAPropertyByItsDescAndThrowsForNone()
        {
            Assert.Equal("1200x800x400", repository.GetQAttribute(HoodSize, "KH", "Dimensions"));
            // Assert.Throws matches the exact type, so a subclass of Exception would fail here.
            var error = Assert.Throws<Exception>(() => repository.GetQAttribute(HoodSize, "KH", "Colour"));
            Assert.Equal("Cannot find property with that desc.", error.Message);
        }

        [Fact]
        public void GetQModelParameters_GivesTheSizesParameterSet()
        {
            Assert.Equal("L=1200;W=800;H=400;MAT=1;W1=1;W2=1;W3=1;W4=1;CP1=0;CP2=0;CP3=0;CP4=0;HT=0", repository.GetQModelParameters(HoodSize));
        }

        [Fact]
        public void ExportProductFamily_WritesTheFamilyInsideItsAncestors()
        {
            var exporter = new QpdServerProductExporter(catalogue.DatabaseDirectory);
            // The trailing separator matters because the path checked below is built by plain
            // concatenation with "hoods.qpd".
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);

            Assert.True(exporter.ExportProductFamily(new ProductFamily { ID = "BRARANIA;KH" }, folder, "hoods"));
            byte[] data = exporter.GetExportData(folder, "hoods");
            var family = XDocument.Load(new MemoryStream(data)).Descendants("node").Single(n => (string)n.Attribute("kind") == "family");
            Assert.Equal("BRARANIA;KH", (string)family.Attribute("id"));
            // Ancestors runs from nearest to outermost, so the family's parent is the database and
            // the discipline is outermost.
            Assert.Equal(new[] { "database", "class", "group", "discipline" }, family.Ancestors("node").Select(n => (string)n.Attribute("kind")));
            // The family's two child nodes are the two sizes listed in the size test.
            Assert.Equal(2, family.Elements("node").Count());

            exporter.DeleteExport(folder, "hoods");
            Assert.False(File.Exists(folder + "hoods.qpd"));
        }
    }
}
