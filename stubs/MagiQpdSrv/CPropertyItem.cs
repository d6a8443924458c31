// Stand-in for the CAD vendor's product catalogue server (MagiQpdSrv): one property of a node.
namespace MagiQpdSrv
{
    public class CPropertyItem
    {
        public string desc;
        public string txtValue;
    }
}
