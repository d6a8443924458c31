/*
 * Numbers the three product kinds from zero: Hood, DeviceInfo, then Light.
 */
namespace Brarania.BusinessLayerEntities
{
    public enum ProductTypes
    {
        Hood = 0,
        DeviceInfo,
        Light
    }
}
