/*
 * Exposes a product sequence and a current manufacturer that callers can read and replace.
 */
using System.Collections.Generic;
using Welvidor.GlobalEntities;

namespace Welvidor.PluginService
{
    public interface IProductRepository
    {
        IEnumerable<ProductItem> Products { get; }
        ProductManufacturer CurrentManufacturer { get; set; }
    }
}
