/*
 * Base for package products, holding QPD server and class IDs, a product code, a
 * semicolon-separated key=value parameter string and a 3D position and orientation. Subclasses
 * override GenerateQPDParams to build that string, which the helpers here parse or rewrite.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Media3D;
using System.Runtime.Serialization;
using Welvidor.IRTParams;
using Welvidor.GlobalEntities;

namespace Brarania.BusinessLayerEntities
{
    [Serializable]
    [DataContract]
    public class QPDProduct : IQpdProduct, IProductGeometry
    {
        [DataMember]
        public string QpdServerID { get; set; }

        [DataMember]
        public string QpdClassId { get; set; }

        [DataMember]
        public string ProductCode { get; set; }

        [DataMember]
        public string QpdParams { get; set; }

        /// <summary>
        /// The base returns an empty string and leaves QpdParams alone; each subclass decides
        /// whether to store what it builds.
        /// </summary>
        public virtual string GenerateQPDParams()
        {
            return "";
        }

        [IgnoreDataMember]
        public string DxfFilePath { get; set; }

        [IgnoreDataMember]
        public MemoryStream Image { get; set; }

        public QPDProduct()
        {
            Image = new MemoryStream();
        }

        /// <summary>
        /// Splits on ; and then on =, keeping only pieces with exactly one =, so L=1;;X;A=2=3 gives
        /// only L; a repeated key keeps its last value, and null gives an empty dictionary.
        /// </summary>
        public Dictionary<string, string> GenerateQpdParamsDic()
        {
            if (QpdParams == null)
            {
                return new Dictionary<string, string>();
            }

            var qpdParamList = QpdParams.Split(';');
            var qpdParamDic = new Dictionary<string, string>();
            foreach (var qpdParam in qpdParamList)
            {
                var qpdParamArray = qpdParam.Split('=');
                if (qpdParamArray.Length == 2)
                {
                    qpdParamDic[qpdParamArray[0]] = qpdParamArray[1];
                }
            }

            return qpdParamDic;
        }

        /// <summary>
        /// Changes only a key that already exists and never adds one, then returns the rebuilt
        /// string with a trailing ; rather than storing it; malformed pieces dropped by parsing are
        /// missing from the result.
        /// </summary>
        public string OverwriteQPDParam(string paramKey, string NewValue)
        {
            string qpdParams = string.Empty;
            string valueOfParam = string.Empty;
            var qpdParamDic = GenerateQpdParamsDic();
            if (qpdParamDic.TryGetValue(paramKey, out valueOfParam))
            {
                qpdParamDic[paramKey] = NewValue;
            }

            foreach (var qpd in qpdParamDic)
            {
                qpdParams += qpd.Key + "=" + qpd.Value + ";";
            }

            return qpdParams;
        }

        #region IProductGeometry Members

        [DataMember]
        public Point3D Position { get; set; }

        [DataMember]
        public Vector3D Normal { get; set; }

        [DataMember]
        public Vector3D Direction { get; set; }

        #endregion
    }
}
