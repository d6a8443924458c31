/*
 * Exposes the known product manufacturers as a read-only enumerable sequence.
 */
using System.Collections.Generic;
using Welvidor.GlobalEntities;

namespace Welvidor.PluginService
{
    public interface IManufacturerRepository
    {
        IEnumerable<ProductManufacturer> Manufacturers { get; }
    }
}
