// Stand-in for the CAD vendor's product catalogue server (MagiQpdSrv): searches the nodes of the
// indexed .qpd files. Nodes with the same id in several files are one node. An id that the
// catalogue doesn't hold leaves the answer as it was.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Qdraw;

namespace MagiQpdSrv
{
    public class CProductSearch
    {
        /// <summary>
        /// The sample catalogue has one data source and English texts, and every search starts
        /// from the disciplines, so these settings are not kept.
        /// </summary>
        public void setDataSource(dataSourceIds dataSource)
        {
        }

        public void setDescriptionLng(string language)
        {
        }

        public void setPc(partClassId partClass)
        {
        }

        public void getDisciplineNodes(ref CProductSearchItem[] items)
        {
            items = Merge(QpdSrv.ContentIndex.Values.SelectMany(root => root.Elements("node")));
        }

        public void getSubNodesOf(ref CProductSearchItem item, ref CProductSearchItem[] items)
        {
            var nodes = NodesOf(item.id);
            if (nodes.Count > 0)
                items = Merge(nodes.SelectMany(node => node.Elements("node")));
        }

        /// <summary>
        /// All the sizes below the family, through its sub families.
        /// </summary>
        public void getSizeNodesOf(ref CProductSearchItem item, ref CProductSearchItem[] items)
        {
            var nodes = NodesOf(item.id);
            if (nodes.Count > 0)
                items = Merge(nodes.SelectMany(node => node.Descendants("node")).Where(node => (string)node.Attribute("kind") == "size"));
        }

        /// <summary>
        /// Hands the node's qmodel parameter set to the renderer's geometry.
        /// </summary>
        public void getProductGeometry(ref CProductSearchItem item, ref C3dGeometry geometry)
        {
            var nodes = NodesOf(item.id);
            if (nodes.Count > 0)
                geometry.setQmodelParameterSetValues((string)nodes[0].Attribute("params"));
        }

        public void getProductPropertiesInfo(ref CProductSearchItem item, ref CPropertyItem[] properties)
        {
            var nodes = NodesOf(item.id);
            if (nodes.Count > 0)
                properties = nodes[0].Elements("property")
                    .Select(p => new CPropertyItem { desc = (string)p.Attribute("desc"), txtValue = (string)p.Attribute("value") ?? "" })
                    .ToArray();
        }

        /// <summary>
        /// Writes the family with its sizes, inside copies of its ancestors, as a .qpd file.
        /// </summary>
        public bool createFamilyStreamFile(ref CProductSearchItem item, string path)
        {
            var family = NodesOf(item.id).FirstOrDefault(node => (string)node.Attribute("kind") == "family");
            if (family == null)
                return false;

            var exported = new XElement(family);
            foreach (var ancestor in family.Ancestors("node"))
                exported = new XElement(ancestor.Name, ancestor.Attributes(), exported);
            new XElement("qpd", exported).Save(path);
            return true;
        }

        private static List<XElement> NodesOf(string id)
        {
            return QpdSrv.ContentIndex.Values.SelectMany(root => root.Descendants("node"))
                .Where(node => (string)node.Attribute("id") == id).ToList();
        }

        private static CProductSearchItem[] Merge(IEnumerable<XElement> nodes)
        {
            return nodes.GroupBy(node => (string)node.Attribute("id")).Select(group => new CProductSearchItem(group.First())).ToArray();
        }
    }
}
