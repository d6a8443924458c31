/*
 * Collects the products chosen for one package and builds a product code string from them. Lookups
 * match the exact runtime type, so subclasses of Hood, DeviceInfo or Light are not found.
 * GenerateProductKey reads the hood's build info and each device's QpdParams and airflow, so those
 * must be filled in before it runs; it stores the result in ProductCode instead of returning it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Welvidor.IRTParams;

namespace Brarania.BusinessLayerEntities
{
    [Serializable]
    public class ProductPackage
    {
        /// <summary>
        /// Hoods with these codes leave the material letter and covered-side count out of the
        /// product code; the comparison ignores case.
        /// </summary>
        private const string HOOD_PRODUCT_CODE_AK = "AK";
        private const string HOOD_PRODUCT_CODE_AKT = "AKT";
        private string m_ProductCode;

        public List<QPDProduct> products { get; set; }
        public string ProductCode 
        {
            get { return m_ProductCode; } 
            set { m_ProductCode = value; }
        }

        public ProductPackage()
        {
            products = new List<QPDProduct>();
        }

        public List<Hood> GetAllHoods()
        {
            return GetAllOf<Hood>(item => item.GetType() == typeof(Hood));
        }

        public List<DeviceInfo> GetAllDevicesOfAirside(eAirSide airside)
        {
            return GetAllOf<DeviceInfo>(item => item.GetType() == typeof(DeviceInfo) && ((DeviceInfo)item).Airside == airside);
        }

        public List<Light> GetAllLights()
        {
            return GetAllOf<Light>(item => item.GetType() == typeof(Light));
        }

        /// <summary>
        /// Example: one hood coded K with material 1, four sides and size 1200x800x500, two supply
        /// devices with D=125 asking 50 and 60 l/s, and one extract device with D=160 asking 100
        /// l/s give K-R-4-1200x800x500-2x125-1x160+110 l/s-100 l/s.
        /// </summary>
        public void GenerateProductKey()
        {
            StringBuilder sb = new StringBuilder();
            // True only for exactly one hood; zero or several hoods fall through to the fixed
            // message in the else branch.
            if (CountNumberOfHoods() <= 1 && CountNumberOfHoods() != 0)
            {
                var hood = GetAllHoods().ElementAt(0);
                sb.Append(hood.ProductCode);

                if (!hood.ProductCode.Equals(HOOD_PRODUCT_CODE_AK, StringComparison.CurrentCultureIgnoreCase) 
                    && !hood.ProductCode.Equals(HOOD_PRODUCT_CODE_AKT, StringComparison.CurrentCultureIgnoreCase))
                {
                    sb.Append("-");
                    // Material ID 1 gives R and any other ID gives G, followed by the number of
                    // sides that have a panel.
                    sb.Append(hood.hoodBuildInfo.MaterialID == "1" ? "R" : "G");
                    sb.Append("-");
                    sb.Append(CountNumberOfCoveredSides(hood));
                }
                sb.Append("-");

                sb.Append(hood.hoodBuildInfo.Length.GetValue(LengthUnits.mm));
                sb.Append("x");
                sb.Append(hood.hoodBuildInfo.Width.GetValue(LengthUnits.mm));
                sb.Append("x");
                sb.Append(hood.hoodBuildInfo.Height.GetValue(LengthUnits.mm));
                

                // The device part appears only when at least one supply or extract device exists;
                // lights never count toward it.
                if (CountNumberOfAllDevices() > 0)
                {
                    sb.Append("-");

                    int nrOfSupplyDevs = CountNumberOfDevicesOfAirside(eAirSide.Supply);
                    if (nrOfSupplyDevs > 0)
                    {
                        sb.Append(CountNumberOfDevicesOfAirside(eAirSide.Supply));
                        sb.Append("x");
                        sb.Append(GetConnectionSize(eAirSide.Supply));
                        sb.Append("-");
                    }

                    if (CountNumberOfDevicesOfAirside(eAirSide.Extract) > 0)
                    {
                        sb.Append(CountNumberOfDevicesOfAirside(eAirSide.Extract));
                        sb.Append("x");
                        sb.Append(GetConnectionSize(eAirSide.Extract));
                        // The extract count and size join the supply group with + when supply
                        // devices exist; on their own, they are followed by - before the airflow.
                        if (nrOfSupplyDevs > 0)
                        {
                            sb.Append("+");
                        }
                        else
                        {
                            sb.Append("-");
                        }
                    }

                    // Airflow totals come last, supply before extract, each with an l/s suffix;
                    // with only extract devices this part reads like 1x160-100 l/s.
                    if (CountNumberOfDevicesOfAirside(eAirSide.Supply) > 0)
                    {
                        sb.Append(CalculateTotalAirflow(eAirSide.Supply));
                        sb.Append(" l/s");
                        // The separator stands only before an extract airflow.
                        if (CountNumberOfDevicesOfAirside(eAirSide.Extract) > 0)
                        {
                            sb.Append("-");
                        }
                    }

                    if (CountNumberOfDevicesOfAirside(eAirSide.Extract) > 0)
                    {
                        sb.Append(CalculateTotalAirflow(eAirSide.Extract));
                        sb.Append(" l/s");
                    }
                }

                ProductCode = sb.ToString();
            }
            else
            {
                ProductCode = "No hoods or multiple hoods -> no PCode";
            }
        }

        private int CountNumberOfCoveredSides(Hood hood)
        {
            int cnt = 0;
            if (hood.hoodBuildInfo.Top.hasSide)
            {
                cnt++;
            }
            if (hood.hoodBuildInfo.Bottom.hasSide)
            {
                cnt++;
            }
            if (hood.hoodBuildInfo.LeftSide.hasSide)
            {
                cnt++;
            }
            if (hood.hoodBuildInfo.RightSide.hasSide)
            {
                cnt++;
            }

            return cnt;
        }


        /// <summary>
        /// Only the first device of the air side is read, so devices with differing D entries still
        /// print one size; without D the result is 0.0. Callers check first that the air side has a
        /// device, since ElementAt(0) throws on an empty list.
        /// </summary>
        private string GetConnectionSize(eAirSide airside)
        {
            string connection = "0.0";
            DeviceInfo device = GetAllDevicesOfAirside(airside).ElementAt(0);
            var qpdDic = device.GenerateQpdParamsDic();
            if (qpdDic.TryGetValue("D", out connection))
            {
                return connection;
            }

            return "0.0";
        }

        /// <summary>
        /// Sums each device's UserGivenReqAirFlow in l/s, so 50 and 60 give 110; SpecificAirFlow is
        /// not used here.
        /// </summary>
        private decimal CalculateTotalAirflow(eAirSide airside)
        {
            var devs = GetAllDevicesOfAirside(airside);
            decimal TotalAirFlow = 0;
            devs.ForEach(dev => TotalAirFlow += dev.UserGivenReqAirFlow.GetValue(AirFlowUnits.l_s));
            return TotalAirFlow;
        }

        private int CountNumberOfAllDevices()
        {
            return CountNumberOfDevicesOfAirside(eAirSide.Supply) + CountNumberOfDevicesOfAirside(eAirSide.Extract);
        }

        private int CountNumberOfDevicesOfAirside(eAirSide airside)
        {
            Func<QPDProduct, bool> predicate = p => p.GetType() == typeof(DeviceInfo) && ((DeviceInfo)p).Airside == airside;
            return CountNumber(predicate);
        }

        private int countNumberOfLights()
        {
            Func<QPDProduct, bool> predicate = p => p.GetType() == typeof(Light);
            return CountNumber(predicate);
        }

        private int CountNumberOfHoods()
        {
            Func<QPDProduct, bool> predicate = p => p.GetType() == typeof(Hood);
            return CountNumber(predicate);
        }

        private int CountNumber(Func<QPDProduct, bool> findPredicate)
        {
            return products.Count(findPredicate);
        }

        /// <summary>
        /// FindAll filters on the predicate and Cast then converts the matches, which throws
        /// InvalidCastException if a predicate admits a product that is not a T.
        /// </summary>
        private List<T> GetAllOf<T>(Predicate<QPDProduct> findPred)
        {
            return products.FindAll(findPred).Cast<T>().ToList();
        }
    }
}
