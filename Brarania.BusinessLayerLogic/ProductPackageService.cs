using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Brarania.BusinessLayerEntities;
using log4net;
using Welvidor.GlobalEntities;
using Welvidor.PluginService;

namespace Brarania.BusinessLayerLogic
{
	/// <summary>
	/// This is service class that handles all low level work when importing objects or files to and from plugin
	/// </summary>
	public class ProductPackageService
	{
        /// <summary>
        /// Reference to error handler so that warnings and errors can be passed to user or plugin side via QPD
        /// </summary>
		public IErrorHandler m_ErrorHandler;
		
        /// <summary>
        /// QPD service that contacts implementation and through that server
        /// </summary>
		QpdService m_QpdServiceImpl;
		/// <summary>
		/// Package class that will contain all objects you have imported from ACAD
		/// </summary>
		public ProductPackage m_Package;
		
        /// <summary>
        /// Consutrctor of the service
        /// </summary>
		public ProductPackageService(IErrorHandler errHandler)
		{
			m_ErrorHandler = errHandler;
            m_QpdServiceImpl = new QpdService(m_ErrorHandler, AppConstants.Manufacturer, AppConstants.ApplicationName,
                AppDirectories.tempFolder);

		}
		
		/// <summary>
		/// Class that contains all logic to bring objects from ACAD to plugin
		/// </summary>
		public ProductPackage ImportObjectsFromCAD(System.Threading.Tasks.TaskScheduler backToMainThread)
		{
            
			// A new package replaces the previous one even when the import fails. In that case
			// m_Package stays empty while the method returns null.
			m_Package  = new ProductPackage();
			try
			{
				
			    // backToMainThread is passed through so the import can marshal work back to the
			    // scheduler the caller supplied.
			    m_Package.products = m_QpdServiceImpl.ImportQpdProductsFromAutocad<QPDProduct>(
			        new BraraniaSerializer<QPDProduct>(), backToMainThread);
			   
                Log.InfoFormat(@"ProductPackageService::ImportObjectsFromCAD(): {0} objects imported from ACAD", m_Package.products.Count);
			}
			catch (Exception E)
			{
				m_ErrorHandler.AddError(E);
			    
				// Callers must handle null, which signals that the error was already reported to
				// m_ErrorHandler.
				return null;
			}

			return m_Package;

		}

		/// <summary>
		/// Logic to save package over  * M C D file
		/// </summary>
		public void SaveToFile(ProductPackage package, string filePath)
		{
			try
			{
				List<string> objFileStrs = new List<string>();
				// Every product is serialized before the file is opened, so a serialization
				// failure leaves any existing file untouched.
				foreach (var Product in package.products)
				{
					var serializer = new BraraniaSerializer<QPDProduct>();
					
					objFileStrs.Add(serializer.Serialize(Product));
				}

				// FileMode.Create truncates an existing file.
				using (FileStream fs = File.Open(filePath, FileMode.Create))
				using (StreamWriter file = new StreamWriter(fs))
				{
					// File layout: line 1 is the application version, line 2 is the package
					// ProductCode, and every further line is one serialized product.
					// GetPackageFromFile reads in the same order.
					file.WriteLine(Utils.GetApplicationVersion().ToString());
					file.WriteLine(package.ProductCode);

					foreach (var objFileStr in objFileStrs)
					{
						file.WriteLine(objFileStr);
					}

					file.Flush();
					file.Close();
					fs.Close();
				    // The success message is routed through the error handler as an Exception.
				    m_ErrorHandler.AddError(new Exception(string.Format(@"ProductPackageService::SaveToFile(): {0} objects saved to the file {1}", objFileStrs.Count, filePath)));
				}
			}
			catch (Exception E)
			{
                // The original exception is logged, and the user is told that the file was not saved.
                m_ErrorHandler.AddError(E);
                m_ErrorHandler.AddError(new CustomException(string.Format(@"File cannot be saved to {0}", filePath)));
			   
			}
		}

		/// <summary>
		/// Logic to get saved * M C D file
		/// </summary>
		public ProductPackage GetPackageFromFile(string filePath)
		{
			ProductPackage package  = new ProductPackage();
			try
			{
				using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				{

					var serializer = new BraraniaSerializer<QPDProduct>();

					StreamReader sr = new StreamReader(fs);
					// A missing or malformed first line throws here, and the exception is caught
					// below.
					var version = new Version(sr.ReadLine());

					// Files from an older or equal version are accepted. Only a newer version is
					// refused.
					if (Utils.GetApplicationVersion() < version)
					{
						throw new CustomException(string.Format(
							"File is created by newer version of the application.\nFile {0} cannot be opened. \n Please download updated version of the plugin from: https://portal.example/download/ProductSearch?searchStr=Brarania&categoryId=3.", filePath));
						
					}

					package.ProductCode = sr.ReadLine();

					// Each remaining line must be exactly one serialized product, and an empty
					// line makes DeSerialize throw.
					while (!sr.EndOfStream)
					{
						package.products.Add(serializer.DeSerialize(sr.ReadLine()));

					}

					fs.Close();
                    m_ErrorHandler.AddError(new Exception(string.Format(@"ProductPackageService::GetPackageFromFile(): {0} objects loaded from the file {1}", package.products.Count, filePath)));
                }

			}
			catch (Exception E)
			{
                m_ErrorHandler.AddError(E);
				
			}
			// On failure, the products read so far are still returned, along with any ProductCode.
			return package;

		}
        
		private static readonly ILog Log = log4net.LogManager.GetLogger(typeof(ProductPackageService));

	}
}
