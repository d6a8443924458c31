/*
 * Checks product rendering against the shared test catalogue. PNG previews come out 800 by 600,
 * whether as a stream or as a file path, and CAD drawings come out as DXF text that carries the
 * requested parameters. CreatePNGFile rejects an unsupported output. The Catalogue collection
 * keeps these tests from running in parallel with the other tests in that collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using Qdraw;
using Brarania.BusinessLayerEntities;
using Welvidor.PluginService;

namespace Tests
{
    [Collection("Catalogue")]
    public class RendererTests
    {
        private const string HoodSize = "BRARANIA;KH;KH-1200";
        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private readonly QdbServerProductRepository repository;

        public RendererTests(CatalogueFixture catalogue)
        {
            repository = new QdbServerProductRepository(catalogue.DatabaseDirectory);
        }

        /// <summary>
        /// Reads the size from the PNG header. After the eight-byte signature comes the IHDR chunk,
        /// whose width and height are big-endian 32-bit integers at bytes 16 and 20. For 800 the
        /// bytes are 0, 0, 3, 32, giving 3 &lt;&lt; 8 | 32 = 800.
        /// </summary>
        private static void AssertPng(byte[] png, int width, int height)
        {
            Assert.Equal(PngSignature, png.Take(8));
            Assert.Equal(width, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
            Assert.Equal(height, (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);
        }

        [Fact]
        public void GetPictureAsMemoryStream_GivesA800x600Png()
        {
            var manager = new QpdProductManager(AppConstants.Manufacturer);

            MemoryStream picture = manager.GetPictureAsMemoryStream(HoodSize, AppDirectories.tempFolder, manager.GetQpdParams(HoodSize), true);

            AssertPng(picture.ToArray(), 800, 600);
        }

        [Fact]
        public async Task GeneratePicOrCadDrawingAsync_AsStringGivesThePathOfAPngFile()
        {
            string path = await repository.GeneratePicOrCadDrawingAsync<string>(HoodSize, AppDirectories.tempFolder, "L=900", true, false);

            Assert.EndsWith(".png", path);
            AssertPng(File.ReadAllBytes(path), 800, 600);
        }

        [Fact]
        public void GeneratePicOrCadDrawing_DrawingIsADxfWithTheGivenParameters()
        {
            // Passing false where the PNG tests pass true gives a DXF path instead of a PNG.
            string path = repository.GeneratePicOrCadDrawing<string>(HoodSize, AppDirectories.tempFolder, "L=1500;HT=100", false, false);

            string dxf = File.ReadAllText(path);
            Assert.EndsWith(".dxf", path);
            Assert.Contains("ENTITIES", dxf);
            // Only L and HT are passed by the test; the other values in this string are not.
            Assert.Contains("L=1500;W=800;H=400;MAT=1;W1=1;W2=1;W3=1;W4=1;CP1=0;CP2=0;CP3=0;CP4=0;HT=100", dxf);
            Assert.EndsWith("EOF\n", dxf);
        }

        [Fact]
        public void CreatePNGFile_RefusesAResultOtherThanPathOrStream()
        {
            var error = Assert.Throws<Exception>(() => new QModelDraw().CreatePNGFile(new ViewDirection(), new C3dGeometry(), 0, "", 800, 600, false));
            Assert.Equal("Drawing allowed only to filepath or memorystream", error.Message);
        }
    }
}
