/*
 * Checks entity helpers in isolation: deep cloning of exception lists, JSON round trips of a
 * Length, and the fallbacks that InstallationInfo uses under the test runner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Welvidor.GlobalEntities;
using Welvidor.IRTParams;
using Welvidor.PluginService;

namespace Tests
{
    public class EntityTests
    {
        [Fact]
        public void DeepClone_OfErrorsGivesASeparateListWithEqualMessages()
        {
            var errors = new List<Exception> { new CustomException("shown"), new Exception("logged") };

            // The clone holds new exception objects of the same runtime type and message.
            List<Exception> copy = errors.DeepClone();

            Assert.NotSame(errors, copy);
            Assert.NotSame(errors[0], copy[0]);
            Assert.IsType<CustomException>(copy[0]);
            Assert.Equal(errors.Select(e => e.Message), copy.Select(e => e.Message));
        }

        [Fact]
        public void Length_KeepsItsValueThroughJson()
        {
            string json = JsonHelper.JsonSerializer(new Length(125, LengthUnits.mm, new Text()));

            // The int 125 is widened to decimal, so the stored decimal value is compared.
            Assert.Equal(125, JsonHelper.JsonDeserialize<Length>(json).GetValue(LengthUnits.mm));
        }

        [Fact]
        public void InstallationInfo_FallsBackToTheUnitTestPathWithoutAnEntryAssembly()
        {
            var info = InstallationInfo.GetInstance();

            Assert.Equal(new Version("0.0.0.0"), Utils.GetApplicationVersion());
            Assert.Equal(info.GetInstallationDirectory(), info.GetDatabaseFilePath());
            Assert.Equal(0, info.GetPEArchitecture());
        }
    }
}
