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
    /// <summary>
    /// MagiCAD is reached through MagiCom's one instance, so these tests run one at a time.
    /// </summary>
    [Collection("MagiCom")]
    public class MagiComTests
    {
        /// <summary>
        /// The field is set up once for each test instance. The assertions index Calls from 0, so
        /// they rely on every Install starting with an empty record.
        /// </summary>
        private readonly RecordingMagiCom magiCom = RecordingMagiCom.Install();

        private class Product : IQpdProduct
        {
            public string QpdServerID { get; set; }
            public string QpdClassId { get; set; }
            public string ProductCode { get; set; }
            public string QpdParams { get; set; }
            /// <summary>
            /// Gives back the preset QpdParams, so a test controls the parameter set directly.
            /// </summary>
            public string GenerateQPDParams() { return QpdParams; }
        }

        [Fact]
        public void ExportQpdProductToMagicad_SendsOneAddMessageForAProductWithKeys()
        {
            var service = new QpdService(null, "Brarania", "MagiCAD plugin for Brarania", "MagiCAD plugin for BraraniaTemps");
            var product = new Product { QpdServerID = "BRARANIA;KH;KH-1200", QpdClassId = "dSupplyType" };

            // Sending the same product twice gives two Add messages whose user codes differ by
            // one, for example AcDev7 and then AcDev8.
            service.ExportQpdProductToMagicad(product, "Brarania.qpd");
            service.ExportQpdProductToMagicad(product, "Brarania.qpd");
            // An id without semicolons has no family or product key, so no message is sent. That
            // is why the count below is 2 and not 3.
            service.ExportQpdProductToMagicad(new Product { QpdServerID = "KH-1200" }, "Brarania.qpd");

            Assert.Equal(2, magiCom.Calls.Count);
            var first = XElement.Parse(magiCom.Calls[0]);
            Assert.Equal("Add", (string)first.Element("Function").Element("Name"));
            Assert.Equal("Brarania.qpd", (string)first.Element("QPD").Element("Filename"));
            Assert.Equal("dSupplyType", (string)first.Element("QPDClass").Element("Name"));
            // The family key and the product key are the second and third parts of
            // "BRARANIA;KH;KH-1200".
            Assert.Equal("KH", (string)first.Element("Productfamilykey"));
            Assert.Equal("KH-1200", (string)first.Element("Productkey"));
            int number = int.Parse(((string)first.Element("Usercode")).Replace("AcDev", ""));
            Assert.Equal("AcDev" + (number + 1), (string)XElement.Parse(magiCom.Calls[1]).Element("Usercode"));
        }

        [Fact]
        public void ProjectUtils_HandAStreamThroughBinaryVariableZeroAndSendASerie()
        {
            MagiComProjectUtils.AddDeviceToMagiCADProject(new MemoryStream(new byte[] { 1, 2, 0xAB }), "dExtractType", "AcDev1", "EV", "EV-125");

            // The three bytes are sized, then written at offset 0 as uppercase hex with no
            // separators.
            Assert.Equal(new[] { "SetBinVariableSize 0 3", "SetBinVariableData 0 0 0102AB" }, magiCom.Calls.Take(2));
            var message = XElement.Parse(magiCom.Calls[2]);
            Assert.Equal("0", (string)message.Element("QPD").Element("binvar"));
            // A stream-based device points the message at binary variable 0 instead of a file
            // name, and the variable is freed only after the message is sent.
            Assert.Null(message.Element("QPD").Element("Filename"));
            Assert.Equal("FreeBinVariable 0", magiCom.Calls[3]);

            MagiComProjectUtils.AddDuctPipeSerieToMagiCADProject("ducts.qpd", "dDuctType", "S1");

            // A pipe serie adds exactly one message, the fifth call.
            Assert.Equal(5, magiCom.Calls.Count);
            Assert.Equal("S1", (string)XElement.Parse(magiCom.Calls[4]).Element("Serie").Element("ID"));
        }

        [Fact]
        public void AttributeUtils_SendDataInChunksAndSplitAndJoinPartLists()
        {
            byte[] data = Enumerable.Range(0, 20000).Select(i => (byte)i).ToArray();

            MagiComAttributeUtils.BinVariableSetData(2, new MemoryStream(data));

            Assert.Equal("SetBinVariableSize 2 20000", magiCom.Calls[0]);
            var chunks = magiCom.Calls.Skip(1).Select(c => c.Split(' ')).ToList();
            // The data goes out in chunks of 8192 bytes. For 20000 bytes the offsets are 0, 8192
            // and 16384, and the last chunk holds 3616 bytes.
            Assert.Equal(new[] { "0", "8192", "16384" }, chunks.Select(c => c[2]));
            // The joined chunks equal the hex of the whole array, so the chunks neither overlap
            // nor leave gaps.
            Assert.Equal(BitConverter.ToString(data).Replace("-", ""), string.Concat(chunks.Select(c => c[3])));

            magiCom.Attributes["/Part/Package/PartList"] = "2C 1A 3B";
            // The space-separated list comes back sorted.
            Assert.Equal(new[] { "1A", "2C", "3B" }, MagiComAttributeUtils.GetPackageList("1A"));
            // The empty entry is dropped and the rest are joined with single spaces.
            Assert.Equal("A B", MagiComAttributeUtils.GetPartListString(new SortedSet<string> { "", "A", "B" }));

            magiCom.Attributes["/Part/Width"] = "1.5";
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Under de-DE the dot is a group separator, so a culture-bound parse would turn "1.5"
            // into 15. Getting 1.5 back shows that the read ignores the current culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5, MagiComAttributeUtils.GetPartAttribute<double>("1A", "/Part/Width"));
            }
            finally
            {
                // Restores the thread culture so that later tests on this thread are unaffected.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CommonUtils_ReadSystemsAndTheProjectState()
        {
            // The count attribute sets how many systems are read, and the system paths are indexed
            // from 0.
            magiCom.Attributes["Count(/Project/AirSystem/System)"] = "2";
            for (int i = 0; i < 2; i++)
            {
                string system = "/Project/AirSystem/System[" + i + "]/";
                magiCom.Attributes[system + "ID"] = "ID" + i;
                magiCom.Attributes[system + "Name"] = "Extract" + i;
                magiCom.Attributes[system + "Type/ID"] = "1";
                magiCom.Attributes[system + "UserCode"] = "EA" + i;
            }

            var systems = MagiComCommonUtils.GetSystems("AirSystem");

            Assert.Equal(new[] { "ID0", "ID1" }, systems.Select(s => s.ID));
            // The title is the system's Name and UserCode joined by a space.
            Assert.Equal("Extract1 EA1", systems[1].Title);
            Assert.Equal(MagiDefines.EWA_SystemType.EWA_SUBSYSTEMTYPE_EXTRACT, systems[0].SystemTypeID);

            // The project counts as loaded only while /dwg/epjfilename has a value, and a failed
            // read surfaces as CustomException.
            Assert.False(MagiComCommonUtils.IsMagiCADLoaded());
            magiCom.Attributes["/dwg/epjfilename"] = "kitchen.epj";
            Assert.True(MagiComCommonUtils.IsMagiCADLoaded());
            magiCom.FailReads = true;
            Assert.Throws<CustomException>(() => MagiComCommonUtils.IsMagiCADLoaded());

            Assert.Equal("EWAPART_EXTRACT", MagiComCommonUtils.GetTypeDefineByQPDClassName("dExtractType"));
            // A class name with no mapping throws ArgumentException.
            Assert.Throws<ArgumentException>(() => MagiComCommonUtils.GetTypeDefineByQPDClassName("dHoodType"));

            // A MagiCAD that reports version 0 is connected again at once, which fails where none runs.
            magiCom.Version = 0;
            Assert.ThrowsAny<Exception>(() => MagiCom.GetInstance());
        }
    }
}
