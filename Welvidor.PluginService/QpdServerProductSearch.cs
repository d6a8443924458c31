/*
 * Builds a search configured for model data, English descriptions and the disciplines part class,
 * which the repository and exporter use as their starting point.
 */
using MagiQpdSrv;

namespace Welvidor.PluginService
{
    class QpdServerProductSearch
    {
        public static CProductSearch Create()
        {
            CProductSearch productSearch = new CProductSearch();
            productSearch.setDataSource(dataSourceIds.modelDataIds);
            productSearch.setDescriptionLng("English");
            productSearch.setPc(partClassId.pcDisciplines);
            return productSearch;
        }
    }
}
