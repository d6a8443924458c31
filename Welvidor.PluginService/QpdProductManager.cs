/*
 * Answers catalogue questions for one manufacturer by delegating to a QdbServerProductRepository.
 * The constructor builds the repository on the database path from the InstallationInfo singleton
 * and narrows it to the manufacturer, so every later query sees only that manufacturer's items.
 * Family queries walk the item tree in memory. Size, parameter, attribute and drawing queries hand
 * a catalogue id to the repository.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Welvidor.GlobalEntities;

namespace Welvidor.PluginService
{
    /// <summary>
    /// The catalogue queries of one manufacturer, over the product repository of the installed
    /// database.
    /// </summary>
    public class QpdProductManager
    {
        private readonly QdbServerProductRepository m_Repository;

        public QpdProductManager(string pManufacturer)
        {
            // The manufacturer is matched by Name alone. CatalogueTests shows that setting
            // CurrentManufacturer limits Products to that manufacturer's families.
            m_Repository = new QdbServerProductRepository(InstallationInfo.GetInstance().GetDatabaseFilePath());
            m_Repository.CurrentManufacturer = new ProductManufacturer { Name = pManufacturer };
        }

        /// <summary>
        /// The families below the categories that categoryFilter accepts, through sub-categories
        /// but not inside other families, that familyFilter accepts where one is given; each once.
        /// </summary>
        public List<ProductItem> GetProductFamilies(Func<ProductItem, bool> categoryFilter, Func<ProductItem, bool> familyFilter = null)
        {
            // The selector gives children only for a ProductCategory and null for every other
            // item, so the walk expands categories and nothing else.
            Func<ProductItem, IEnumerable<ProductItem>> subCategories = item => item is ProductCategory ? item.SubProductItems : null;

            // An accepted category and an accepted sub-category below it both reach the
            // sub-category's families, so those families come up twice. Distinct then keeps one,
            // relying on ProductItem equality, which CatalogueTests shows is not by reference.
            return m_Repository.Products.GetDescendants(subCategories)
                .Where(item => item is ProductCategory && categoryFilter(item))
                .SelectMany(category => category.SubProductItems.GetDescendants(subCategories))
                .Where(item => item is ProductFamily && (familyFilter == null || familyFilter(item)))
                .Distinct()
                .ToList();
        }

        public List<ProductSize> GetProductSizes(ProductFamily family)
        {
            return m_Repository.GetSizeNodes(family).ToList();
        }

        public List<ProductSize> GetProductSizes(string familyId)
        {
            // The repository looks the family up by ID only, so a bare ProductFamily with just the
            // ID set is enough.
            return GetProductSizes(new ProductFamily { ID = familyId });
        }

        public string GetQpdParams(string id)
        {
            return m_Repository.GetQModelParameters(id);
        }

        public string GetQattribute(string id, string productCode, string desc)
        {
            return m_Repository.GetQAttribute(id, productCode, desc);
        }

        public MemoryStream GetPictureAsMemoryStream(string id, string tempFolder, string qpdParams, bool showDimLines)
        {
            // The type argument picks the result type, and true asks for a picture rather than a
            // CAD drawing.
            return m_Repository.GeneratePicOrCadDrawing<MemoryStream>(id, tempFolder, qpdParams, true, showDimLines);
        }

        public string GetDxfFile(string id, string tempFolder, string qpdParams)
        {
            // A drawing is always asked without dimension lines.
            return m_Repository.GeneratePicOrCadDrawing<string>(id, tempFolder, qpdParams, false, false);
        }
    }
}
