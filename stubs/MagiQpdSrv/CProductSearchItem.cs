// Stand-in for the CAD vendor's product catalogue server (MagiQpdSrv): one node of the catalogue.
using System.Xml.Linq;

namespace MagiQpdSrv
{
    public class CProductSearchItem
    {
        public string id;
        public string code;
        public string desc;
        private readonly string kind;
        private readonly int partClass;

        public CProductSearchItem()
        {
        }

        internal CProductSearchItem(XElement node)
        {
            id = (string)node.Attribute("id");
            code = (string)node.Attribute("code") ?? "";
            desc = (string)node.Attribute("desc") ?? "";
            kind = (string)node.Attribute("kind");
            partClass = (int?)node.Attribute("pc") ?? 0;
        }

        public bool isDiscipline() { return kind == "discipline"; }
        public bool isProductGroup() { return kind == "group"; }
        public bool isProductClass() { return kind == "class"; }
        public bool isDatabase() { return kind == "database"; }
        public bool isProductFamily() { return kind == "family"; }
        public bool isProductSubFamily() { return kind == "subfamily"; }
        public bool isProductSize() { return kind == "size"; }

        public Welvidor.GlobalEntities.partClassId pcId()
        {
            return (Welvidor.GlobalEntities.partClassId)partClass;
        }
    }
}
