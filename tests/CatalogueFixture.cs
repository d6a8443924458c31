using System;
using Xunit;
using Welvidor.PluginService;

namespace Tests
{
    /// <summary>
    /// The catalogue server is initialised once a process, so every test that uses it runs in this
    /// collection, after the fixture has opened the sample catalogue copied beside the tests.
    /// </summary>
    public class CatalogueFixture
    {
        public readonly string DatabaseDirectory = AppDomain.CurrentDomain.BaseDirectory;

        public CatalogueFixture()
        {
            new QdbServerProductRepository(DatabaseDirectory);
        }
    }

    [CollectionDefinition("Catalogue")]
    public class CatalogueCollection : ICollectionFixture<CatalogueFixture>
    {
    }
}
