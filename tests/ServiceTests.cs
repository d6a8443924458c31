/*
 * Checks the catalogue queries of the hood, light and device services and of the product manager
 * against the shared test catalogue. Each test compares the returned IDs, in order, with an exact
 * expected list.
 */
using System.Linq;
using Xunit;
using Brarania.BusinessLayerEntities;
using Brarania.BusinessLayerLogic;
using Welvidor.GlobalEntities;
using Welvidor.PluginService;

namespace Tests
{
    [Collection("Catalogue")]
    public class ServiceTests
    {
        /// <summary>
        /// xUnit injects the shared fixture here; nothing from it is stored.
        /// </summary>
        public ServiceTests(CatalogueFixture catalogue)
        {
        }

        [Fact]
        public void GetAllHoodProductSizes_GivesBraraniasHoodFamilySizesOnly()
        {
            var sizes = new HoodService(null).GetAllHoodProductSizes();

            // Assert.Equal on sequences is order-sensitive, so the sizes must come back in this
            // order as well as with these IDs.
            Assert.Equal(new[] { "BRARANIA;KH;KH-1200", "BRARANIA;KH;AK-1500" }, sizes.Select(s => s.ID));
        }

        [Fact]
        public void GetAllLightProductSizes_GivesTheLampSizes()
        {
            var sizes = new LightService(null).GetAllLightProductSizes();

            Assert.Equal(new[] { "BRARANIA;HL;HL-600", "BRARANIA;HL;HL-1200" }, sizes.Select(s => s.ID));
        }

        [Fact]
        public void GetAllQpdProductSizes_GivesTheDeviceFamilySizes()
        {
            var sizes = new DeviceService(null).GetAllQpdProductSizes("BRARANIA;SD");

            Assert.Equal(new[] { "BRARANIA;SD;SD-125", "BRARANIA;SD;SD-160" }, sizes.Select(s => s.ID));
        }

        [Fact]
        public void GetAllMaterials_GivesNoneForAnEmptyCodeAndTwoForAHood()
        {
            var service = new HoodService(null);

            // An empty product code gives an empty list rather than an error.
            Assert.Empty(service.GetAllMaterials(""));
            Assert.Equal(new uint[] { 1, 2 }, service.GetAllMaterials("KH").Select(m => m.ID));
        }

        [Fact]
        public void GetProductFamilies_WithTheExtractDeviceFilterGivesTheExtractFamilies()
        {
            var families = new QpdProductManager(AppConstants.Manufacturer)
                .GetProductFamilies(cat => (cat as ProductCategory).PartClassID == partClassId.pcdAirExctractDevice);

            Assert.Equal(new[] { "BRARANIA;EV", "BRARANIA;Exhaust spigot *+*-*" }, families.Select(f => f.ID));
        }
    }
}
