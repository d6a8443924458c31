using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Welvidor.GlobalEntities;

namespace Welvidor.GlobalEntities
{
    /// <summary>
    /// Unknown is -1 because 0 already means Discipline, which is also the default value of a new
    /// ItemType.
    /// </summary>
    public enum ItemType
    {
        Unknown = -1,
        Discipline = 0,
        ProductClass = 1,
        Manufacturer = 2,
        ProductGroup = 3,
        ProductFamily = 4,
        ProductSize = 5
    }

    /// <summary>
    /// The numeric values are explicit and grouped by prefix: pcd 101-211, pcp 301-328, pcs
    /// 351-368, pce 501-508, pct 601-609, pcba 650-654, pcr 701-706, pcv 801-803. Keep existing
    /// values unchanged when adding members.
    /// </summary>
    public enum partClassId : int
	{
        pcUnknown = 0,
        // part unknown

        pcRoot = 10,
        //// root object

        pcdDuct = 101,
        //// duct

        pcdElbow = 102,
        //// elbow

        pcdUnion = 103,
        //// union

        pcdReducer = 104,
        //// reducer

        pcdPlug = 105,
        //// plug device

        pcdTbranch = 106,
        //// T branch

        pcdXbranch = 107,
        //// X branch

        pcdTap = 108,
        //// tap

        pcdTransition = 109,
        //// transition

        pcdYbranch = 110,
        //// Y branch

        pcdSpart = 111,
        //// bodova redukce

        pcdElbow15 = 120,
        //// elbow 15

        pcdElbow30 = 121,
        //// elbow 30

        pcdElbow45 = 122,
        //// elbow 45

        pcdElbow60 = 123,
        //// elbow 60

        pcdElbow90 = 124,
        //// elbow 90

        pcdAirSupplyDevice = 201,
        //// air supply device

        pcdAirExctractDevice = 202,
        //// air extract device

        pcdAirFlowDamper = 203,
        //// air flow damper

        pcdAirFireDamper = 204,
        //// air fire damper

        pcdAirSoundDamper = 205,
        //// air sound damper

        pcdAirOtherComponent = 206,
        //// other air component

        pcdAirOutdoorSupplyDevice = 207,
        //// outside intake

        pcdAirOutdoorExhaustDevice = 208,
        //// outside exhaust

        pcdOtherPart = 209,
        //// other part

        pcdFan = 210,
        //// fan

        pcdCleaningCover = 211,
        //// cleaning cover

        pcpHeatRadiator = 301,
        //// heat radiator

        pcpWaterRadiator = 302,
        //// water radiator

        pcpRadiatorValve = 303,
        //// heating valve

        pcpZoneValve = 304,
        //// 3-way zone valve

        pcpStopValve = 305,
        //// stop valve

        pcpOtherValve = 306,
        //// other water valve

        pcpOtherComponent = 307,
        //// other piping component

        pcpOtherDevice = 308,
        //// other water device

        pcpWaterPoint = 309,
        //// water outlet

        pcpSprinkler = 310,
        //// sprinkler

        pcpTank = 311,
        //// tank (boiler, heat recovery unit, ...)

        pcpRevitDevice = 312,
        //// Revit device

        pcpRevitComponent = 313,
        //// Revit component

        pcpReturnPoint = 314,
        //// water outlet for recvat

        pcpWaterHeater = 315,
        //// water heater

        pcpFloorHeating = 316,
        //// floor heating

        pcpSubStation = 317,
        //// substation

        pcpPipe = 321,
        //// pipe

        pcpElbow = 322,
        //// elbow

        pcpUnion = 323,
        //// union

        pcpReducer = 324,
        //// reducer

        pcpPlug = 325,
        //// plug device

        pcpTbranch = 326,
        //// T branch

        pcpXbranch = 327,
        //// X branch

        pcpTap = 328,
        //// tap

        pcsSewerPoint = 351,
        //// sewer point

        pcsSewerComponent = 352,
        //// other sewer component

        pcsOtherDevice = 353,
        //// other sewer device

        pcsPipe = 361,
        //// pipe

        pcsElbow = 362,
        //// elbow

        pcsUnion = 363,
        //// union

        pcsReducer = 364,
        //// reducer

        pcsPlug = 365,
        //// plug device

        pcsTbranch = 366,
        //// T branch

        pcsXbranch = 367,
        //// X branch

        pcsTap = 368,
        //// tap

        pcxCoolingBeam = 401,
        //// cooling beam

        pcgasDevice = 421,
        //// gas device

        pcgasComponent = 422,
        //// gas component

        pceConnectionBox = 501,
        //// box

        pceSocket = 502,
        //// socket

        pceSwitch = 503,
        //// switch

        pceLuminaire = 504,
        //// luminaire

        pceHeater = 505,
        //// heater element

        pceEquipment = 506,
        //// equipment device

        pceOtherDevice = 507,
        //// other electric device

        pceSwitchboard = 508,
        //// switchboard

        pctMainUnits = 601,
        //// main device

        pctSubUnits = 602,
        //// subordinate device

        pctSockets = 603,
        //// TP socket

        pctDevices = 604,
        //// other device

        pctAudioVideo = 605,
        //// audio / video

        pctSignal = 606,
        //// signal tape

        pctFireAlarm = 607,
        //// fire reporter

        pctSecurity = 608,
        //// safety devices

        pctOthers = 609,
        //// others

        pcbaSubStation = 650,
        //// BA substation

        pcbaController = 651,
        //// controller

        pcbaProbe = 652,
        //// probe

        pcbaActuator = 653,
        //// actuator

        pcbaOther = 654,
        //// Other BA equipment

        pcrTraySegment = 701,
        //// tray segment

        pcrTrayBend = 702,
        //// bend

        pcrTrayReducer = 703,
        //// reducer
        
        pcrTrayTBranch = 704,
        //// T branch
        
        pcrTrayXBranch = 705,
        //// X branch
        
        pcrTrayUnion = 706,
        //// union

        pcgOthers = 750,
        //// others

        pcvInstCodes = 801,
        //// instruction codes

        pcvRITextGroups = 802,
        //// groups of texts

        pcvRITextFormats = 803,
        //// free text formats

        pcSprinklerDesignArea = 851,
        //// DesigningArea

        pcProvisionOfVoid = 852,
        //// ProvisionOfVoid
	}

    /// <summary>
    /// ProductItem serves for bilding the structur (tree structure) in database.
    /// </summary>
    public class ProductItem 
    {
        public string ID { get; set; }

        public string ProductCode { get;set; }

        public ItemType Type { get; set; }

        public partClassId PartClassID { get; set; }

        /// <summary>
        /// The constructor starts this as an empty list, but the setter accepts null.
        /// </summary>
        public IEnumerable<ProductItem> SubProductItems { get; set; }

        public ProductItem()
        {
            // Set explicitly because the default value of the enum would be Discipline.
            Type = ItemType.Unknown;
            SubProductItems = new List<ProductItem>();
        }

        public override bool Equals(object obj)
        {

            // A ProductManufacturer compares by Name and only with another one, so it is never
            // equal to an item of another kind, in either order.
            if (obj is ProductItem && !(obj is ProductManufacturer))
            {
                ProductItem item = obj as ProductItem;
                // Identity is the ID alone; code, type and children are ignored, so two items
                // whose IDs are both null compare equal.
                return (this.ID == item.ID);
            }
            return false;
        }

        public static bool operator==(ProductItem a, ProductItem b)
        {
            //if both are null - return true
            //use a.Equals otherwise
            if ((Object)a == null)
            {
                // The casts to Object make these null checks compare references; comparing as
                // ProductItem would call this operator again.
                if ((Object)b == null)
                    return true;

                return false;
            }

            // a is not null here, and Equals is virtual, so a ProductManufacturer on the left is
            // compared by Name.
            return a.Equals(b);
        }

        public static bool operator !=(ProductItem a, ProductItem b)
        {
            return !(a == b);
        }
        



        /// <summary>
        /// Kept consistent with Equals, which compares by ID, so equal items land in the same hash
        /// bucket; items without an ID all hash to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return ID == null ? 0 : ID.GetHashCode();
        }
    }

    /// <summary>
    /// Type stays Unknown because this class does not set it.
    /// </summary>
    public class ProductManufacturer : ProductItem
    {
        public string Name { get; set; }

        public override bool Equals(object obj)
        {
            if (obj is ProductManufacturer)
            {
                ProductManufacturer item = obj as ProductManufacturer;
                // Only Name is compared, and the other object must also be a ProductManufacturer;
                // the inherited ID is not used.
                return (this.Name == item.Name);
            }
            return false;
        }

        /// <summary>
        /// Hashes Name so that it matches this class's Equals; a manufacturer without a Name hashes
        /// to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return Name == null ? 0 : Name.GetHashCode();
        }
    }

    public class ProductCategory : ProductItem
    {
        public string Description { get; set; }

    }

    public class ProductFamily : ProductItem
    {
        public string Description { get; set; }

        /// <summary>
        /// Base runs first and sets Unknown; this assignment then replaces it.
        /// </summary>
        public ProductFamily() : base()
        {
            this.Type = ItemType.ProductFamily;
        }
    }

    public class ProductSize : ProductItem
    {
        public string Description { get; set; }

        /// <summary>
        /// Base runs first and sets Unknown; this assignment then replaces it.
        /// </summary>
        public ProductSize() : base()
        {
            this.Type = ItemType.ProductSize;
        }
    }
}
