// Stand-in for the CAD vendor's product catalogue server (MagiQpdSrv): the data source and the
// part class that a search is set to.
namespace MagiQpdSrv
{
    public enum dataSourceIds
    {
        modelDataIds
    }

    public enum partClassId
    {
        pcDisciplines
    }
}
