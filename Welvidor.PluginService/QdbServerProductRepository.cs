/*
 * Reads a product catalogue out of the QPD database through MagiQpdSrv's CProductSearch and turns
 * its nodes into GlobalEntities product objects. Constructing the repository initialises the
 * shared QPD server through QpdServerInitializer. Products rebuilds the whole discipline tree in
 * memory on each read. It keeps only the manufacturer set in CurrentManufacturer, or all of them
 * when it is null, and drops categories with no families beneath them. Manufacturers lists
 * database nodes once per description. The remaining methods look up one product's geometry by id
 * to draw a PNG or DXF, serialise its QModel to a stream, or read parameter and property values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MagiQpdSrv;
using Welvidor.GlobalEntities;
using Qdraw;
using log4net;
using System.Threading.Tasks;


namespace Welvidor.PluginService
{
    /// <summary>
    /// Accesses the QPD formatted Qdatabase and passes
    /// information to other parts of application.
    /// </summary>
    public class QdbServerProductRepository : IProductRepository, IManufacturerRepository
    {

        private readonly QpdServerInitializer init = new QpdServerInitializer();
        /// <summary>
        /// Initialisation runs under a shared lock and is skipped once the QPD server reports
        /// itself initialised, so several repositories can be created.
        /// </summary>
        public QdbServerProductRepository(string DatabaseDirectoryPath)
        {
            QpdServerInitializer.Initialize(DatabaseDirectoryPath);
        }

        /// <summary>
        /// Read on every access to Products. When null, products of all manufacturers are loaded.
        /// Otherwise only database nodes whose description equals its Name are expanded.
        /// </summary>
        public ProductManufacturer CurrentManufacturer { get; set; }

        /// <summary>
        /// Return full data of products including Categories.
        /// </summary>
        public IEnumerable<ProductItem> Products
        {
            // There is no caching. Each read walks the QPD database again and reflects the current
            // CurrentManufacturer.
            get
            {
                return LoadProductTree().AsEnumerable();
            }
        }

        /// <summary>
        /// Returns all sizes of ProductFamily. QPD API is oudated
        /// therefore Sizes are stored as ProductFamily SubItems 
        /// without any connection to Family itself.
        /// </summary>
        /// <param name="family">families which sizes will be loaded</param>
        /// <returns>All sizes under current family.</returns>
        public IEnumerable<ProductSize> GetSizeNodes(ProductFamily family)
        {
            // getSizeNodesOf fills the items array by reference with the size nodes for the family
            // id. Each node's id, code and desc are copied into a ProductSize.
            CProductSearch productSearch = QpdServerProductSearch.Create();
            var item = new CProductSearchItem { id = family.ID };
            CProductSearchItem[] items = null;
            productSearch.getSizeNodesOf(ref item, ref items);
            var productSizes = new List<ProductSize>();
            foreach (var productSearchItem in items)
            {
                ProductSize size = new ProductSize
                {
                    ID = productSearchItem.id,
                    ProductCode = productSearchItem.code,
                    Description = productSearchItem.desc
                };
                productSizes.Add(size);
            }
            return productSizes.AsEnumerable();
        }

        /// <summary>
        /// Runs the same drawing work as GeneratePicOrCadDrawing as a task on the thread pool.
        /// Exceptions surface through the returned task.
        /// </summary>
        public Task<T> GeneratePicOrCadDrawingAsync<T>(string pid, string ApplicationTempFolder, string qpdParams, bool IsPicture, bool showDimLines)
        {
            return Task<T>.Factory.StartNew(() =>
            {
                return CreateDxfOrPng<T>(pid, ApplicationTempFolder, qpdParams, IsPicture, showDimLines);
            });
        }

        public T GeneratePicOrCadDrawing<T>(string pid, string ApplicationTempFolder, string qpdParams, bool IsPicture, bool showDimLines)
        {
            return CreateDxfOrPng<T>(pid, ApplicationTempFolder, qpdParams, IsPicture, showDimLines);
        }

        /// <summary>
        /// The output form is chosen by T. For a PNG, a MemoryStream T gives a fresh stream for the
        /// drawer to fill, and a string T gives the temporary file path. For a DXF, the file is
        /// always written to the generated path, and the drawer's return value is cast to T.
        /// </summary>
        private T CreateDxfOrPng<T>(string pid, string ApplicationTempFolder, string qpdParams, bool IsPicture, bool showDimLines)
        {
            //create a new path to temporary folder.
            String tempFolderPath = Path.GetTempPath() + ApplicationTempFolder;
            // CreateDirectory also creates any missing parent folders, so a nested
            // ApplicationTempFolder such as "App\\Pics" works.
            if (!Directory.Exists(tempFolderPath))
            {
                Directory.CreateDirectory(tempFolderPath);
            }
            // A new GUID per call keeps concurrent drawings from writing the same file. For
            // example, a PNG ends up at the temp folder plus "\\pic_" plus the GUID plus ".png".
            string guid = Guid.NewGuid().ToString();
            string fileName = tempFolderPath + "\\pic_" + guid;
            if (IsPicture)
            {
                fileName += ".png";
            }
            else
            {
                fileName += ".dxf";
            }


            //search MagiQccess product from database
            CProductSearch productSearch = QpdServerProductSearch.Create();
            // The geometry comes from the configured search, so the data source and part class set
            // in QpdServerProductSearch.Create apply here.
            CProductSearchItem resultNode = new CProductSearchItem
            {
                id = pid
            };

            C3dGeometry MQPlus3dGeom = new C3dGeometry();
            // Obtains the geometry
            productSearch.getProductGeometry(ref resultNode, ref MQPlus3dGeom);

            // For any T other than MemoryStream or string, this stays default(T), which is null
            // for reference types, and is passed to the drawer as is.
            T returnStreamOrFilePath = default(T);

            if (typeof(T) == typeof(MemoryStream))
            {
                returnStreamOrFilePath = (T)Activator.CreateInstance(typeof(T));
            }
            else if (typeof(T) == typeof(string))
            {
                returnStreamOrFilePath = (T)(object)fileName;
            }

            QModelDraw qmodelDraw = new QModelDraw();

            // The PNG is drawn at a fixed 800 by 600 size, whatever the caller requests.
            if (IsPicture)
            {
                //print png.
                return qmodelDraw.CreatePNGFile(new ViewDirection(), MQPlus3dGeom, returnStreamOrFilePath, qpdParams, 800, 600, showDimLines, 255, 255, 255);       //width, height.
            }
            else
            {
                //print dxf.
                return (T)(object)qmodelDraw.CreateDXFFile(MQPlus3dGeom, fileName, qpdParams);
            }
        }


        /// <summary>
        /// tmp starts as an empty string, and getQmodelParameterSetValues replaces it by reference
        /// with the product's parameter set values, which are returned as text.
        /// </summary>
        public string GetQModelParameters(string pid)
        {
            // Built directly rather than through QpdServerProductSearch.Create, so the data
            // source, language and part class set there are not applied.
            CProductSearch productSearch = new CProductSearch();
            CProductSearchItem resultNode = new CProductSearchItem
            {
                id = pid
            };

            C3dGeometry MQPlus3dGeom = new C3dGeometry();
            string tmp = "";
            // Obtains the geometry
            productSearch.getProductGeometry(ref resultNode, ref MQPlus3dGeom);
            MQPlus3dGeom.getQmodelParameterSetValues(ref tmp);
            return tmp;
        }

        /// <summary>
        /// Returns attribute value.
        /// </summary>
        /// <param name="pid">drawing id</param>
        /// <param name="pCode">attribute ID</param>
        /// <param name="whatToGet">To determine which value to return. Compared with substring.</param>
        /// <returns></returns>
        public string GetQAttribute(string pid, string pCode, string whatToGet)
        {
            // Uses an unconfigured search object, like GetQModelParameters. The product is
            // identified by both id and code.
            CProductSearch productSearch = new CProductSearch();

            CProductSearchItem product = new CProductSearchItem();
            product.id = pid;
            product.code = pCode;

            // The first property whose description contains whatToGet wins, and the match is
            // case-sensitive. For example, "Weight" matches "Weight kg". If none matches, or the
            // match's text value is empty, an exception is thrown instead of returning a value.
            CPropertyItem[] plist = new CPropertyItem[0];
            productSearch.getProductPropertiesInfo(ref product, ref plist);
            CPropertyItem property = plist.FirstOrDefault(i => i.desc.Contains(whatToGet));
            if (property == null) throw new Exception("Cannot find property with that desc.");
            if (property.txtValue != string.Empty)
            {
                return property.txtValue;
            }
            throw new Exception("Cannot determine property type.");
        }

        /// <summary>
        /// The caller receives the filled MemoryStream and is responsible for disposing it.
        /// </summary>
        public MemoryStream GetQmodelAsStream(string pid, string qmodelParam)
        {
            CProductSearch productSearch = new CProductSearch();
            CProductSearchItem resultNode = new CProductSearchItem
            {
                id = pid
            };

            C3dGeometry MQPlus3dGeom = new C3dGeometry();
            // Obtains the geometry
            productSearch.getProductGeometry(ref resultNode, ref MQPlus3dGeom);
            // The parameters are applied before getQModel, so the serialised model reflects
            // qmodelParam rather than the stored defaults.
            MQPlus3dGeom.setQmodelParameterSetValues(qmodelParam);

            MemoryStream stream = new MemoryStream();
            MQPlus3dGeom.getQModel(ref stream);
            return stream;

        }

        public IEnumerable<ProductManufacturer> Manufacturers
        {
            get
            {
                // The query starts from the discipline nodes and expands sub-nodes, but the child
                // selector gives null for database nodes, so their contents are not walked. It
                // keeps only database nodes, groups them by description, and takes the first of
                // each group. A manufacturer found under two disciplines therefore appears once,
                // with the id of the first one found.
                CProductSearch productSearch = QpdServerProductSearch.Create();
                IEnumerable<ProductManufacturer> catalogues = TopLevelNodes(productSearch)
                    .GetDescendants(node => node.isDatabase() ? null : GetSubNodes(node, productSearch))
                    .Where(node => node.isDatabase())
                    .GroupBy(node => node.desc, node => node)
                    .Select(group => {
                        return group.First();
                    })
                    .Select(node => new ProductManufacturer { ID = node.id, Name = node.desc });
                return catalogues;
            }
        }

        /// <summary>
        /// getSubNodesOf replaces the empty starting array by reference with the node's direct
        /// children.
        /// </summary>
        private IEnumerable<CProductSearchItem> GetSubNodes(CProductSearchItem Node, CProductSearch ProductSearch)
        {
            CProductSearchItem[] subNodes = { };
            ProductSearch.getSubNodesOf(ref Node, ref subNodes);
            return subNodes.AsEnumerable();
        }

        /// <summary>
        /// Discipline nodes form the root level of both the product tree and the manufacturer
        /// search.
        /// </summary>
        private IEnumerable<CProductSearchItem> TopLevelNodes(CProductSearch ProductSearch)
        {
            CProductSearchItem[] topNodes = { };
            ProductSearch.getDisciplineNodes(ref topNodes);
            return topNodes.AsEnumerable();
        }

        /// <summary>
        /// Each discipline becomes a top category unless LoadProductData returns null for it
        /// because it has no families under it.
        /// </summary>
        private List<ProductItem> LoadProductTree()
        {
            List<ProductItem> topCategories = new List<ProductItem>();
            CProductSearch productSearch = QpdServerProductSearch.Create();
            foreach (var node in TopLevelNodes(productSearch))
            {
                ProductItem category = LoadProductData(node, productSearch, CurrentManufacturer);
                if (category != null)
                {
                    topCategories.Add(category);
                }
            }
            return topCategories;
        }

        /// <summary>
        /// Recursively maps one node. Category-like nodes become ProductCategory. Family and
        /// sub-family nodes become ProductFamily. Size nodes become ProductSize, and any other kind
        /// is dropped as null. The parameter hides the property of the same name, and recursion
        /// passes it down unchanged.
        /// </summary>
        private ProductItem LoadProductData(CProductSearchItem Node, CProductSearch ProductSearch, ProductManufacturer CurrentManufacturer)
        {
            if (Node == null || ProductSearch == null)
            {
                return null;
            }

            // The category Type is tested in the order discipline, database, product group,
            // product class. A node that is more than one of these takes the first match.
            if (Node.isDiscipline() || Node.isProductGroup() || Node.isProductClass() || Node.isDatabase())
            {
                ProductCategory category = new ProductCategory
                {
                    ID = Node.id,
                    Description = Node.desc,
                    Type = Node.isDiscipline() ? ItemType.Discipline : Node.isDatabase() ? ItemType.Manufacturer : Node.isProductGroup() ? ItemType.ProductGroup : Node.isProductClass() ? ItemType.ProductClass : ItemType.Unknown,
                    PartClassID = Node.pcId()
                };

                List<ProductItem> subCategories = new List<ProductItem>();

                foreach (var subNode in GetSubNodes(Node, ProductSearch))
                {
                    if (subNode.isDatabase())
                    {
                        // A database node is not added as an item of its own. When it passes the
                        // manufacturer filter, which is an exact, case-sensitive comparison of
                        // desc with Name, its children are spliced directly into this category.
                        if (CurrentManufacturer == null || subNode.desc == CurrentManufacturer.Name)
                        {
                            // List manufacturer products
                            foreach (var productNode in GetSubNodes(subNode, ProductSearch))
                            {
                                ProductItem item = LoadProductData(productNode, ProductSearch, CurrentManufacturer);
                                if (item != null)
                                {
                                    subCategories.Add(item);
                                }
                            }
                        }
                    }
                    else
                    {
                        ProductItem item = LoadProductData(subNode, ProductSearch, CurrentManufacturer);
                        if (item != null)
                        {
                            subCategories.Add(item);
                        }
                    }
                }

                // Purpose of loading the tree into memory is to simplify querying.
                // Allowing empty Categories does nobody good.

                bool hasFamilies = subCategories.GetDescendants(item => item is ProductCategory ? item.SubProductItems : null)
                    .Any(item => item is ProductFamily);
                // The check searches nested categories but does not look inside families, and a
                // family with no sizes still counts. For example, a group whose only child is a
                // class with no families gets null here, and its parent then drops the group as
                // well.
                if (!hasFamilies)
                {
                    return null;
                }

                category.SubProductItems = subCategories.AsEnumerable();

                return category;
            }
            else if (Node.isProductFamily() || Node.isProductSubFamily())
            {
                // Sub-families are handled like families, so they nest as ProductFamily items.
                // Families are kept even when all their children come back null.
                ProductFamily family = new ProductFamily
                {
                    ID = Node.id,
                    Description = Node.desc,
                    ProductCode = Node.code,
                    PartClassID = Node.pcId()
                };

                List<ProductItem> subCategories = new List<ProductItem>();
                foreach (var subNode in GetSubNodes(Node, ProductSearch))
                {
                    ProductItem item = LoadProductData(subNode, ProductSearch, CurrentManufacturer);
                    if (item != null)
                    {
                        subCategories.Add(item);
                    }
                }

                family.SubProductItems = subCategories.AsEnumerable();

                return family;
            }
            else if (Node.isProductSize())
            {
                // Sizes are leaves, so no further sub-nodes are requested for them.
                ProductSize size = new ProductSize
                {
                    ID = Node.id,
                    ProductCode = Node.code,
                    Description = Node.desc
                };

                return size;
            }
            return null;
        }


    }

}
