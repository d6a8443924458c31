using System;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Xml;

namespace Welvidor.GlobalEntities
{
    /// <summary>
    /// Serializes and DeSerializes the data according
    /// OOP SOLID principle L --> Liskow's substitution
    /// https://en.wikipedia.org/wiki/Liskov_substitution_principle
    /// Interface ISerializer allows to use another serializer (not only Xml serializer) 
    /// which will be fully utterchageble.
    /// We may substitute Xml serializer with a Json for example.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ISerializer<T>
    {
        /// <summary>
        /// Serializes the object to a string
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        string Serialize(T obj);

        /// <summary>
        /// DeSerializes the object from a string
        /// </summary>
        /// <param name="Datastring"></param>
        /// <returns></returns>
        T DeSerialize(string Datastring);
    }


    /// <summary>
    /// Defines the interface for collecting errors and showing them to the user
    /// OOP SOLID principle Liskov's principle
    /// https://en.wikipedia.org/wiki/Liskov_substitution_principle
    /// </summary>
    public interface IErrorHandler
    {
        void ShowErrorToUser(Exception error);

        void AddError(Exception error);

        /// <summary>
        /// Only the name is shown; implementations decide what it returns.
        /// </summary>
        bool ShowErrorOnAdding();
    }

    public interface IProductGeometry
    {
        /// <summary>
        /// Point3D and Vector3D are structs, so a getter returns a copy. Changing X on that copy
        /// does not move the product; assign a whole new value instead.
        /// </summary>
        Point3D Position { get; set; }
        /// <summary>
        /// A copy is returned here too, so assign the whole vector.
        /// </summary>
        Vector3D Normal { get; set; }
        /// <summary>
        /// A copy is returned here too, so assign the whole vector.
        /// </summary>
        Vector3D Direction { get; set; }
    }

    public interface IQpdProduct
    {
        string QpdServerID { get; set; }
        string QpdClassId { get; set; }
        /// <summary>
        /// ProductItem also has a ProductCode property, but this contract does not tie the two
        /// together.
        /// </summary>
        string ProductCode { get; set; }
        string QpdParams { get; set; }

        string GenerateQPDParams();

    }
}
