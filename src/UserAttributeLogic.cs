/*
 * Moves StruMIS status and attribute values between Tekla model objects, StruWalker review models
 * and a status DataRow. An instance keeps two tables keyed by Tekla property name, each entry
 * holding a display name and a data type tag. The user attribute table is seeded by the
 * constructor and can be extended from BIMReviewExportAttributes.xml, while the report property
 * table is filled only from BIMReviewExportReportProperties.xml, so the file loaders must run
 * before GetExportAttributeValues or ExtractUserAttributes for file entries to take part.
 * GetExportAttributeValues reads Tekla properties, finds or creates a review definition per entry
 * by display name, and converts each value to that definition's type; ExtractUserAttributes writes
 * review values back as Tekla user properties. The static SetStrumisRoleAttributes copies DataRow
 * columns onto part or assembly keys through two fixed maps, with dates carried as seconds since
 * UnixEpochTime and flags as 1 or 0.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

using Tekla.Structures.Model;
using Tekla.Structures.Plugins;

using StruCad = AC.Shared.StruCad;
using StruWalker = AC.Applications.StruWalker.Controls;


namespace BIMReview
{
    /// <summary>
    /// Key names, key sets, display-name tables, status maps and the conversion helpers are static
    /// and need no instance; the two definition tables are per instance, so separate instances can
    /// hold different file-loaded entries.
    /// </summary>
    public class UserAttributeLogic
    {
        
        /// <summary>
        /// Zero point for every date stored as a number: ExtractUserAttributes and
        /// SetStrumisRoleAttributes write seconds since it, and ConvertAttributeValue reads them
        /// back. Its Kind is unspecified and DateTime subtraction ignores Kind, so no time-zone
        /// shift is applied in either direction.
        /// </summary>
        public static readonly DateTime UnixEpochTime = new DateTime( 1970, 1, 1 );

        // Date Attributes
        public static readonly string StrumisDateReleased             = "SM_DATE_RELEASED";
        /// <summary>
        /// The constructor tags every date key in this group "Date", so on export the Tekla value
        /// is read as an integer count of seconds and turned into a DateTime through UnixEpochTime.
        /// </summary>
        public static readonly string StrumisDateFabricated           = "SM_DATE_FABRICATED";
        public static readonly string StrumisDatePainted              = "SM_DATE_PAINTED";
        public static readonly string StrumisDateShipped              = "SM_DATE_SHIPPED";
        public static readonly string StrumisDateDeliveredToSite      = "SM_DATE_DEL_TO_SITE";
        public static readonly string StrumisDateCompleted            = "SM_DATE_COMPLETED";
        public static readonly string StrumisDateErected              = "SM_DATE_ERECTED";
        // string attributes
        public static readonly string StrumisAssemblyFabricatedBy     = "SM_ASS_FAB_BY";
        /// <summary>
        /// Treated as a flag: the constructor tags it "Integer" and it is listed in
        /// BooleanUserAttributeKeys, so its review definition is Boolean and it is stored in Tekla
        /// as 1 or 0.
        /// </summary>
        public static readonly string StrumisOnSite                   = "SM_ON_SITE";
        // bool attributes
        public static readonly string StrumisAssemblyInvoiced         = "SM_ASS_INVOICED";
        // string attributes
        public static readonly string StrumisAssemblyCurrentProductionProcess = "SM_ASS_CURPRODPRO";
        // bool attributes
        public static readonly string StrumisAssemblyOnHold                   = "SM_ASS_ON_HOLD";
        // string attributes
        public static readonly string StrumisAssemblyVariationOrder           = "SM_ASS_VARIAION_ORDER";
        // Date attributes
        public static readonly string StrumisDateCut                  = "SM_DATE_CUT";
        // string attributes
        public static readonly string StrumisPartFabricatedBy         = "SM_PART_FAB_BY";
        // bool attributes
        public static readonly string StrumisPartInvoiced             = "SM_PART_INVOICED";
        // string attributes
        public static readonly string StrumisPartCurrentProductionProcess = "SM_PART_CURPRODPRO";
        // bool attributes
        public static readonly string StrumisPartOnHold                   = "SM_PART_ON_HOLD";
        // string attributes
        public static readonly string StrumisPartVariationOrder           = "SM_PART_VARIAION_ORDER";
        // string attributes
        public static readonly string StrumisQsCategory               = "SM_QS_CATEGORY";
        /// <summary>
        /// The constructor gives every key from here down to SM_CUTTING_PLAN an empty type tag, so
        /// AddExportAttributeValue reads each of them as text and maps it onto a String definition.
        /// </summary>
        public static readonly string StrumisQsUnit                   = "SM_QS_UNIT";
        public static readonly string StrumisCobieCategory            = "SM_COBIE_CAT";
        public static readonly string StrumisCEMarkingConsequence     = "SM_CE_MARK_CON_CL";
        public static readonly string StrumisCEMarkEx                 = "SM_CE_MARK_EX_CL";
        public static readonly string StrumisFabricatorCECertificate  = "SM_FAB_CEC_NUM";
        public static readonly string StrumisPurchaseOrderNumber      = "SM_PO_NUMBER";
        public static readonly string StrumisSupplierName             = "SM_SUPPLIER_NAME";
        public static readonly string StrumisCuttingPlan              = "SM_CUTTING_PLAN";
        // Date attributes
        public static readonly string StrumisDateReceived             = "SM_DATE_RECEIVED";
        //bool attributes
        public static readonly string StrumisCovered                  = "SM_COVERED";
        // string attributes
        public static readonly string StrumisInventoryStatus          = "SM_INV_STATUS";
        /// <summary>
        /// The assembly and part location keys share the display name "Current Location", and
        /// review definitions are looked up by display name, so both keys resolve to one
        /// definition.
        /// </summary>
        public static readonly string StrumisAssemblyCurrentLocation  = "SM_ASS_CURRENT_LOC";
        public static readonly string StrumisPartCurrentLocation      = "SM_PART_CURRENT_LOC";
        public static readonly string StrumisHeatReference            = "SM_HEAT_REF";
        public static readonly string StrumisCEMarked                 = "SM_CE_MARKED";
        // bool attribute
        public static readonly string StrumisReceivedIntoInventory    = "SM_RECEIVED_INV";
        // string attributes
        public static readonly string StrumisCountryOfOrigin          = "SM_COUNTRY_ORIGIN";
        /// <summary>
        /// Tagged with an empty string in the constructor, so it is exported as text.
        /// </summary>
        public static readonly string StrumisInventorySerialNumber    = "SM_INV_ST_NUMBER";
        // Document Management Attributes
        public static readonly string StrumisAssemblyDrawingStatus = "SM_ASS_BR_DWG_STAT";
        /// <summary>
        /// Both drawing status keys use the display name "BIMReview Drawing Status" and therefore
        /// share one review definition.
        /// </summary>
        public static readonly string StrumisPartDrawingStatus = "SM_PART_BR_DWG_STAT";

        /// <summary>
        /// The Integer definition helpers check this set: a key listed here gets a Boolean
        /// definition instead of Int32, so a stored 1 or 0 exports as true or false. Static
        /// initializers run in textual order, so this set and the tables below must stay after the
        /// key constants they list; placed earlier, they would read those fields as null.
        /// </summary>
        public static HashSet<string> BooleanUserAttributeKeys = new HashSet<string>
        {
            StrumisPartInvoiced,
            StrumisPartOnHold,
            StrumisCovered,
            StrumisOnSite,
            StrumisAssemblyInvoiced,
            StrumisAssemblyOnHold,
        };

        /// <summary>
        /// The Integer definition helpers check this set to give a DateTime definition. Every
        /// built-in date key is tagged "Date" and goes through the date helpers; the set decides
        /// the type when such a key arrives with an "Integer" tag, for example as a report property
        /// loaded from file.
        /// </summary>
        public static HashSet<string> DateUserAttributeKeys = new HashSet<string>
        {
            StrumisDateCut,
            StrumisDateReceived,
            StrumisDateReleased,
            StrumisDateDeliveredToSite,
            StrumisDatePainted,
            StrumisDateShipped,
            StrumisDateErected,
            StrumisDateCompleted,
            StrumisDateFabricated
        };

        /// <summary>
        /// Maps each assembly-level key to the same display name that AddStruMISRoleAttributes
        /// gives it.
        /// </summary>
        public static readonly Dictionary<string, string> AssemblyAttributeKeys = new Dictionary<string, string>
        {
            { StrumisAssemblyFabricatedBy, "Fabricated By" },
            { StrumisOnSite, "On Site" },
            { StrumisAssemblyInvoiced, "Invoiced" },
            { StrumisAssemblyCurrentProductionProcess, "Current Production Process" },
            { StrumisAssemblyOnHold, "On Hold" },
            { StrumisDateReleased, "Date Released" },
            { StrumisDateFabricated, "Date Fabricated" },
            { StrumisDatePainted, "Date Painted" },
            { StrumisDateShipped, "Date Shipped" },
            { StrumisDateDeliveredToSite, "Date Delivered to Site" },
            { StrumisDateCompleted, "Date Completed" },
            { StrumisDateErected, "Date Erected" },
            { StrumisCobieCategory, "COBie Category" },
            { StrumisCEMarkingConsequence, "CE Marking Consequence Class" },
            { StrumisCEMarkEx, "CE Marking EX Class" },
            { StrumisFabricatorCECertificate, "Fabricator CE Certificate Number" },
            { StrumisAssemblyCurrentLocation, "Current Location" },
            { StrumisAssemblyVariationOrder, "Variation Order" },
            { StrumisAssemblyDrawingStatus, "BIMReview Drawing Status" },
        };

        /// <summary>
        /// Maps each part-level key to the same display name that AddStruMISRoleAttributes gives
        /// it.
        /// </summary>
        public static readonly Dictionary<string, string> PartAttributeKeys = new Dictionary<string, string>
        {
            { StrumisPartFabricatedBy, "Fabricated By" },
            { StrumisPartInvoiced, "Invoiced" },
            { StrumisPartCurrentProductionProcess, "Current Production Process" },
            { StrumisPartOnHold, "On Hold" },
            { StrumisDateReceived, "Date Received" },
            { StrumisDateCut, "Date Cut" },
            { StrumisQsCategory,  "QS Category" },
            { StrumisQsUnit,  "QS Unit" },
            { StrumisPurchaseOrderNumber, "Purchase Order Number" },
            { StrumisSupplierName, "Supplier Name" },
            { StrumisCuttingPlan, "Cutting Plan" },
            { StrumisCovered, "Covered" },
            { StrumisInventoryStatus, "Inventory Status" },
            { StrumisPartCurrentLocation, "Current Location" },
            { StrumisHeatReference, "Heat Reference" },
            { StrumisCEMarked, "CE Marked Material" },
            { StrumisReceivedIntoInventory, "Received into Inventory" },
            { StrumisCountryOfOrigin, "Country of Origin" },
            { StrumisInventorySerialNumber, "Inventory Serial Tracking Number" },
            { StrumisPartVariationOrder, "Variation Order" },
            { StrumisPartDrawingStatus, "BIMReview Drawing Status" },
        };

        /// <summary>
        /// Mixes part and assembly keys, so several display names appear twice here, for example
        /// "Fabricated By" for SM_PART_FAB_BY and SM_ASS_FAB_BY; a display name alone does not
        /// identify a key in this table.
        /// </summary>
        public static readonly Dictionary<string, string> ProgressAttributeKeys = new Dictionary<string, string>
        {
            { StrumisPartFabricatedBy, "Fabricated By" },
            { StrumisPartInvoiced, "Invoiced" },
            { StrumisPartCurrentProductionProcess, "Current Production Process" },
            { StrumisPartOnHold, "On Hold" },
            { StrumisDateCut, "Date Cut" },
            { StrumisDateReleased, "Date Released" },
            { StrumisDateFabricated, "Date Fabricated" },
            { StrumisDateCompleted, "Date Completed" },
            { StrumisAssemblyFabricatedBy, "Fabricated By" },
            { StrumisOnSite, "On Site" },
            { StrumisAssemblyInvoiced, "Invoiced" },
            { StrumisAssemblyCurrentProductionProcess, "Current Production Process" },
            { StrumisAssemblyOnHold, "On Hold" },
        };

        /// <summary>
        /// Holds the two QS keys, which PartAttributeKeys lists, together with the COBie and CE
        /// keys that AssemblyAttributeKeys lists.
        /// </summary>
        public static readonly Dictionary<string, string> AssemblyCategoriesAttributeKeys = new Dictionary<string, string>
        {
            { StrumisQsCategory,  "QS Category" },
            { StrumisQsUnit,  "QS Unit" },
            { StrumisCobieCategory, "COBie Category" },
            { StrumisCEMarkingConsequence, "CE Marking Consequence Class" },
            { StrumisCEMarkEx, "CE Marking EX Class" },
            { StrumisFabricatorCECertificate, "Fabricator CE Certificate Number" },
        };

        /// <summary>
        /// Mixes part purchasing keys with the assembly location and variation order keys; "Current
        /// Location" and "Variation Order" each appear for both kinds.
        /// </summary>
        public static readonly Dictionary<string, string> PurchasingAttributeKeys = new Dictionary<string, string>
        {
            { StrumisDateReceived, "Date Received" },
            { StrumisPurchaseOrderNumber, "Purchase Order Number" },
            { StrumisSupplierName, "Supplier Name" },
            { StrumisCuttingPlan, "Cutting Plan" },
            { StrumisCovered, "Covered" },
            { StrumisInventoryStatus, "Inventory Status" },
            { StrumisPartCurrentLocation, "Current Location" },
            { StrumisHeatReference, "Heat Reference" },
            { StrumisCEMarked, "CE Marked Material" },
            { StrumisReceivedIntoInventory, "Received into Inventory" },
            { StrumisCountryOfOrigin, "Country of Origin" },
            { StrumisInventorySerialNumber, "Inventory Serial Tracking Number" },
            { StrumisPartVariationOrder, "Variation Order" },
            { StrumisAssemblyCurrentLocation, "Current Location" },
            { StrumisAssemblyVariationOrder, "Variation Order" },
        };

        /// <summary>
        /// Both keys share one display name, so on the review side they land on the same
        /// definition.
        /// </summary>
        public static readonly Dictionary<string, string> DocumentManagementAttributeKeys = new Dictionary<string, string>
        {
            { StrumisPartDrawingStatus, "BIMReview Drawing Status" },
            { StrumisAssemblyDrawingStatus, "BIMReview Drawing Status" },
        };

        // Mapping of StruMIS Status table columns to part data column names
        public static readonly string StrumisStatusContractMarkItemInstanceID = "ContractMarkItemInstanceID";
        /// <summary>
        /// Each name used by either map at the end of the class must exist as a column in the
        /// DataRow given to SetStrumisRoleAttributes, because DataRow's string indexer throws
        /// ArgumentException for an unknown column.
        /// </summary>
        public static readonly string StrumisStatusContractMarkItemID         = "ContractMarkItemID";
        public static readonly string StrumisStatusContractListingID          = "ContractListingID";
        public static readonly string StrumisStatusDateCut                    = "DateCut";
        public static readonly string StrumisStatusFabricatedBy               = "FabricatedBy";
        public static readonly string StrumisStatusPaintFinish                = "PaintFinish";
        public static readonly string StrumisStatusOnHold                     = "OnHold";
        public static readonly string StrumisStatusCurrentProcess             = "CurrentProcess";
        public static readonly string StrumisStatusCurrentLocation            = "CurrentLocation";
        public static readonly string StrumisStatusQSCategory                 = "QSCategory";
        public static readonly string StrumisStatusQSUnit                     = "QSUnit";
        public static readonly string StrumisStatusCovered                    = "Covered";
        public static readonly string StrumisStatusCuttingPlan                = "CuttingPlan";
        public static readonly string StrumisStatusPurchaseOrder              = "PurchaseOrder";
        public static readonly string StrumisStatusSupplier                   = "Supplier";
        public static readonly string StrumisStatusReceived                   = "Received";
        public static readonly string StrumisStatusDateReceived               = "DateReceived";
        public static readonly string StrumisStatusInventoryStatus            = "InventoryStatus";
        public static readonly string StrumisStatusHeatReference              = "HeatReference";
        public static readonly string StrumisStatusCountryOfOrigin            = "CountryOfOrigin";
        public static readonly string StrumisStatusSerialTrack                = "SerialTrack";
        public static readonly string StrumisStatusDocumentDrawingStatus      = "DocumentDrawingStatus";
        public static readonly string StrumisStatusPhase                      = "Phase";
        public static readonly string StrumisStatusLot                        = "Lot";

        /// <summary>
        /// Both the part map and the assembly map take columns from this group as well as from the
        /// one above.
        /// </summary>
        public static readonly string StrumisStatusCompanyName                    = "CompanyName";
        public static readonly string StrumisStatusContractDateReleased           = "DateReleased";
        public static readonly string StrumisStatusDateCompleted                  = "DateCompleted";
        public static readonly string StrumisStatusDateFabricated                 = "DateFabricated";
        public static readonly string StrumisStatusOnSite                         = "OnSite";
        public static readonly string StrumisStatusFabricatorCECertificateNumber  = "FabricatorCECertificateNumber";
        public static readonly string StrumisStatusDateDeliveredToSite            = "DateDeliveredToSite";
        public static readonly string StrumisStatusCEMark                         = "CEMark";
        public static readonly string StrumisStatusInvoiced                       = "Invoiced";
        public static readonly string StrumisStatusCertificateNumber              = "CertificateNumber";
        public static readonly string StrumisStatusDocumentNumber                 = "DocumentNumber";


        /// <summary>
        /// Starts empty; LoadExportPropertiesFromFile adds to it. Item1 is the display name and
        /// Item2 the type tag, where "Date", "Integer" and "Double" pick a typed reader and any
        /// other value, empty included, means text.
        /// </summary>
        private Dictionary<string, Tuple<string, string>> mReportPropertyDefinitions = new Dictionary<string, Tuple<string, string>>();
        /// <summary>
        /// Keyed by Tekla user property name, with the same (display name, type tag) tuple as the
        /// report property table; seeded by the constructor.
        /// </summary>
        private Dictionary<string, Tuple<string, string>> mUserAttributeDefinitions = new Dictionary<string, Tuple<string, string>>();

        /// <summary>
        /// Role attributes are added before the camber entry. Dictionary.Add throws
        /// ArgumentException on a repeated key, so the camber key must differ from every role key.
        /// </summary>
        public UserAttributeLogic()
        {
            AddStruMISRoleAttributes();

            // The empty type tag makes camber a text value on export.
            mUserAttributeDefinitions.Add( TeklaAttributes.CamberReportKey, Tuple.Create( "Camber", string.Empty ) );
        }

        /// <summary>
        /// Returns the live dictionary, so a caller's additions or removals change what
        /// GetExportAttributeValues and ExtractUserAttributes iterate over.
        /// </summary>
        public Dictionary<string, Tuple<string, string>> UserAttributes
        {
            get { return mUserAttributeDefinitions; }
        }

        /// <summary>
        /// Returns the live report property dictionary, not a copy.
        /// </summary>
        public Dictionary<string, Tuple<string, string>> ReportProperties
        {
            get { return mReportPropertyDefinitions; }
        }

        /// <summary>
        /// Type tags follow a fixed pattern: dates get "Date", flags and the inventory received
        /// value get "Integer", and all other keys get an empty tag meaning text. Seven display
        /// names are each used by one part key and one assembly key, for example "On Hold" for
        /// SM_ASS_ON_HOLD and SM_PART_ON_HOLD, so each pair resolves to one review definition.
        /// </summary>
        private void AddStruMISRoleAttributes()
        {
            mUserAttributeDefinitions.Add( StrumisDateReleased,             Tuple.Create( "Date Released", "Date" ) );
            mUserAttributeDefinitions.Add( StrumisDateCompleted,            Tuple.Create( "Date Completed", "Date" ) );
            mUserAttributeDefinitions.Add( StrumisDateFabricated,           Tuple.Create( "Date Fabricated", "Date" ) );
            mUserAttributeDefinitions.Add( StrumisDatePainted,              Tuple.Create( "Date Painted", "Date" ) );
            mUserAttributeDefinitions.Add( StrumisDateShipped,              Tuple.Create( "Date Shipped", "Date" ) );
            mUserAttributeDefinitions.Add( StrumisDateDeliveredToSite,      Tuple.Create( "Date Delivered to Site", "Date" ) );
            mUserAttributeDefinitions.Add( StrumisDateErected,              Tuple.Create( "Date Erected", "Date" ) );
            mUserAttributeDefinitions.Add( StrumisAssemblyFabricatedBy,     Tuple.Create( "Fabricated By", string.Empty) );
            // Tagged "Integer" and listed in BooleanUserAttributeKeys, so the definition created
            // for it is Boolean rather than Int32.
            mUserAttributeDefinitions.Add( StrumisOnSite,                   Tuple.Create( "On Site", "Integer" ) );
            mUserAttributeDefinitions.Add( StrumisAssemblyInvoiced,         Tuple.Create( "Invoiced", "Integer" ) );
            mUserAttributeDefinitions.Add( StrumisAssemblyCurrentProductionProcess,       
                                                                            Tuple.Create( "Current Production Process", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisAssemblyOnHold,           Tuple.Create( "On Hold", "Integer" ) );
            mUserAttributeDefinitions.Add( StrumisAssemblyVariationOrder,   Tuple.Create( "Variation Order", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisDateCut,                  Tuple.Create( "Date Cut", "Date" ) );
            mUserAttributeDefinitions.Add( StrumisPartFabricatedBy,         Tuple.Create( "Fabricated By", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisPartInvoiced,             Tuple.Create( "Invoiced", "Integer" ) );
            mUserAttributeDefinitions.Add( StrumisPartCurrentProductionProcess,
                                                                            Tuple.Create( "Current Production Process", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisPartOnHold,               Tuple.Create( "On Hold", "Integer" ) );
            mUserAttributeDefinitions.Add( StrumisPartVariationOrder,       Tuple.Create( "Variation Order", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisQsCategory,               Tuple.Create( "QS Category", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisQsUnit,                   Tuple.Create( "QS Unit", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisCobieCategory,            Tuple.Create( "COBie Category", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisCEMarkingConsequence,     Tuple.Create( "CE Marking Consequence Class", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisCEMarkEx,                 Tuple.Create( "CE Marking EX Class", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisFabricatorCECertificate,  Tuple.Create( "Fabricator CE Certificate Number", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisPurchaseOrderNumber,      Tuple.Create( "Purchase Order Number", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisSupplierName,             Tuple.Create( "Supplier Name", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisCuttingPlan,              Tuple.Create( "Cutting Plan", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisDateReceived,             Tuple.Create( "Date Received", "Date" ) );
            mUserAttributeDefinitions.Add( StrumisCovered,                  Tuple.Create( "Covered", "Integer" ) );
            mUserAttributeDefinitions.Add( StrumisInventoryStatus,          Tuple.Create( "Inventory Status", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisAssemblyCurrentLocation,  Tuple.Create( "Current Location", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisPartCurrentLocation,      Tuple.Create( "Current Location", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisHeatReference,            Tuple.Create( "Heat Reference", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisCEMarked,                 Tuple.Create( "CE Marked Material", string.Empty ) );
            // Tagged "Integer" but not listed in BooleanUserAttributeKeys, so the definition
            // created for it is Int32 and the value stays a number on export.
            mUserAttributeDefinitions.Add( StrumisReceivedIntoInventory,    Tuple.Create( "Received into Inventory", "Integer" ) );
            mUserAttributeDefinitions.Add( StrumisCountryOfOrigin,          Tuple.Create( "Country of Origin", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisInventorySerialNumber,    Tuple.Create( "Inventory Serial Tracking Number", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisAssemblyDrawingStatus,    Tuple.Create( "BIMReview Drawing Status", string.Empty ) );
            mUserAttributeDefinitions.Add( StrumisPartDrawingStatus,        Tuple.Create( "BIMReview Drawing Status", string.Empty ) );
        }

        /// <summary>
        /// Reads the attribute definitions file in the model folder into a new dictionary of key to
        /// (DisplayName, DataType). A missing file gives an empty dictionary. Every direct child
        /// "Attribute" element of the root is read, whatever the root element is called.
        /// </summary>
        public static Dictionary<string, Tuple<string, string>> LoadBIMReviewExportAttributesFile( string teklaModelFolder )
        {
            Dictionary<string, Tuple<string, string>> returnValue = new Dictionary<string, Tuple<string, string>>();

            string bimreviewExportAttributesDefinitionFilename = Path.Combine( teklaModelFolder, "BIMReviewExportAttributes.xml" );

            if ( File.Exists( bimreviewExportAttributesDefinitionFilename ) )
            {
                XElement xmlDoc;
                // With DtdProcessing.Prohibit, a file containing a DTD makes loading throw
                // XmlException, and a null XmlResolver stops external resources from being
                // fetched.
                using ( XmlReader xmlReader = XmlReader.Create( bimreviewExportAttributesDefinitionFilename, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null } ) )
                {
                    xmlDoc = XElement.Load( xmlReader );
                }

                // Elements only returns direct children, so Attribute elements nested deeper are
                // not read.
                foreach ( XElement attributeElement in xmlDoc.Elements( "Attribute" ) )
                {
                    // DataType is optional; without it the tag is empty and the entry is later
                    // treated as text.
                    string attributeDataType = ( attributeElement.Attribute( "DataType" ) != null ) ? attributeElement.Attribute( "DataType" ).Value : string.Empty;
                    // DisplayName is required: XElement.Attribute returns null when it is absent,
                    // and reading Value then throws NullReferenceException.
                    Tuple<string, string> attributeDefinition = Tuple.Create( attributeElement.Attribute( "DisplayName" ).Value, attributeDataType );
                    // Key is required in the same way, and a Key repeated in the file makes Add
                    // throw ArgumentException, so the whole load fails.
                    returnValue.Add( attributeElement.Attribute( "Key" ).Value, attributeDefinition );
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Same format, same DTD handling and same failure cases as
        /// LoadBIMReviewExportAttributesFile, read from BIMReviewExportReportProperties.xml
        /// instead.
        /// </summary>
        public static Dictionary<string, Tuple<string, string>> LoadBIMReviewExportPropertiesFile( string teklaModelFolder )
        {
            Dictionary<string, Tuple<string, string>> returnValue = new Dictionary<string, Tuple<string, string>>();

            string bimreviewExportPropertyDefinitionFilename = Path.Combine( teklaModelFolder, "BIMReviewExportReportProperties.xml" );

            if ( File.Exists( bimreviewExportPropertyDefinitionFilename ) )
            {
                XElement xmlDoc;
                using ( XmlReader xmlReader = XmlReader.Create( bimreviewExportPropertyDefinitionFilename, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null } ) )
                {
                    xmlDoc = XElement.Load( xmlReader );
                }

                foreach ( XElement attributeElement in xmlDoc.Elements( "Attribute" ) )
                {
                    string attributeDataType = ( attributeElement.Attribute( "DataType" ) != null ) ? attributeElement.Attribute( "DataType" ).Value : string.Empty;
                    Tuple<string, string> attributeDefinition = Tuple.Create( attributeElement.Attribute( "DisplayName" ).Value, attributeDataType );
                    returnValue.Add( attributeElement.Attribute( "Key" ).Value, attributeDefinition );
                }
            }

            return returnValue;
        }

        /// <summary>
        /// The file is parsed in full before anything is merged, so a load that throws leaves the
        /// table unchanged. Calling this again adds only keys that are still missing.
        /// </summary>
        public void LoadExportAttributesFromFile( string teklaModelFolder )
        {
            Dictionary<string, Tuple<string, string>> exportAttributes = LoadBIMReviewExportAttributesFile( teklaModelFolder );

            foreach ( KeyValuePair<string, Tuple<string, string>> exportAttributeEntry in exportAttributes )
            {
                // An existing key keeps its definition, so a file entry cannot override a built-in
                // such as SM_DATE_CUT; a file may only add new keys.
                if ( !mUserAttributeDefinitions.ContainsKey( exportAttributeEntry.Key ) )
                {
                    mUserAttributeDefinitions.Add( exportAttributeEntry.Key, exportAttributeEntry.Value );
                }
            }
        }

        /// <summary>
        /// Merges the report property file into mReportPropertyDefinitions; a key already present
        /// keeps its first definition.
        /// </summary>
        public void LoadExportPropertiesFromFile( string teklaModelFolder )
        {
            Dictionary<string, Tuple<string, string>> exportProperties = LoadBIMReviewExportPropertiesFile( teklaModelFolder );

            foreach ( KeyValuePair<string, Tuple<string, string>> exportPropertyEntry in exportProperties )
            {
                if ( !mReportPropertyDefinitions.ContainsKey( exportPropertyEntry.Key ) )
                {
                    mReportPropertyDefinitions.Add( exportPropertyEntry.Key, exportPropertyEntry.Value );
                }
            }
        }

        /// <summary>
        /// Finds a review definition by display name or creates a String user attribute definition
        /// under that name. Because lookup is by display name, every Tekla key sharing that name
        /// gets the same definition object.
        /// </summary>
        private StruWalker.AttributeDefinition GetStringUserAttributeDefinition( StruWalker.StruWalkerModel struwalkerModel,
                                                                                KeyValuePair<string, Tuple<string, string>> userAttribute )
        {
            // The null-coalescing operator creates a definition only on the first call for a name;
            // later calls reuse it.
            StruWalker.AttributeDefinition attribute = struwalkerModel.GetAttributeDefinitionByName( userAttribute.Value.Item1 ) ??
                                                       struwalkerModel.AddUserAttributeDefinition( userAttribute.Value.Item1, typeof( String ) );

            // A definition that has no key yet gets "EUA" plus the display name, for example
            // "EUACutting Plan"; ExtractUserAttributes looks definitions up under that same
            // string. A definition that already has a key keeps it.
            if ( attribute.Key == null )
                attribute.Key = "EUA" + userAttribute.Value.Item1;

            return attribute;
        }

        /// <summary>
        /// Same find-or-create pattern for the "Double" tag, but the new definition's type is
        /// float, so ConvertAttributeValue narrows the double read from Tekla to float.
        /// </summary>
        private StruWalker.AttributeDefinition GetDoubleUserAttributeDefinition( StruWalker.StruWalkerModel struwalkerModel,
                                                                                KeyValuePair<string, Tuple<string, string>> userAttribute )
        {
            StruWalker.AttributeDefinition attribute = struwalkerModel.GetAttributeDefinitionByName( userAttribute.Value.Item1 ) ??
                                                       struwalkerModel.AddUserAttributeDefinition( userAttribute.Value.Item1, typeof( float ) );

            if ( attribute.Key == null )
                attribute.Key = "EUA" + userAttribute.Value.Item1;

            return attribute;
        }

        /// <summary>
        /// Used for the "Integer" tag; the type of a new definition depends on the Tekla key. For
        /// example SM_ASS_ON_HOLD is in BooleanUserAttributeKeys and gets Boolean, while
        /// SM_RECEIVED_INV is in neither set and gets Int32.
        /// </summary>
        private StruWalker.AttributeDefinition GetIntegerUserAttributeDefinition( StruWalker.StruWalkerModel struwalkerModel,
                                                                                KeyValuePair<string, Tuple<string, string>> userAttribute )
        {
            StruWalker.AttributeDefinition attribute = struwalkerModel.GetAttributeDefinitionByName( userAttribute.Value.Item1 );

            if ( attribute == null )
            {
                // The type is chosen only when the definition is created; a definition found by
                // display name keeps whatever type it already has, and ConvertAttributeValue then
                // converts to that type.
                if ( BooleanUserAttributeKeys.Contains( userAttribute.Key ) )
                {
                    attribute = struwalkerModel.AddUserAttributeDefinition( userAttribute.Value.Item1, typeof( Boolean ) );
                }
                else if ( DateUserAttributeKeys.Contains( userAttribute.Key ) )
                {
                    attribute = struwalkerModel.AddUserAttributeDefinition( userAttribute.Value.Item1, typeof( DateTime ) );
                }
                else
                {
                    attribute = struwalkerModel.AddUserAttributeDefinition( userAttribute.Value.Item1, typeof( Int32 ) );
                }
            }

            if ( attribute.Key == null )
                attribute.Key = "EUA" + userAttribute.Value.Item1;

            return attribute;
        }

        /// <summary>
        /// Find-or-create for the "Date" tag; a new definition is a DateTime user attribute with
        /// the "EUA" key prefix.
        /// </summary>
        private StruWalker.AttributeDefinition GetDateUserAttributeDefinition( StruWalker.StruWalkerModel struwalkerModel,
                                                                                KeyValuePair<string, Tuple<string, string>> userAttribute )
        {
            StruWalker.AttributeDefinition attribute = struwalkerModel.GetAttributeDefinitionByName( userAttribute.Value.Item1 );

            if ( attribute == null )
            {
                attribute = struwalkerModel.AddUserAttributeDefinition( userAttribute.Value.Item1, typeof( DateTime ) );
            }

            if ( attribute.Key == null )
                attribute.Key = "EUA" + userAttribute.Value.Item1;

            return attribute;
        }

        /// <summary>
        /// Report property counterpart of GetStringUserAttributeDefinition: it creates through
        /// AddAttributeDefinition rather than AddUserAttributeDefinition.
        /// </summary>
        private StruWalker.AttributeDefinition GetStringAttributeDefinition( StruWalker.StruWalkerModel struwalkerModel,
                                                                            KeyValuePair<string, Tuple<string, string>> userAttribute )
        {
            StruWalker.AttributeDefinition attribute = struwalkerModel.GetAttributeDefinitionByName( userAttribute.Value.Item1 ) ??
                                                       struwalkerModel.AddAttributeDefinition( userAttribute.Value.Item1, typeof( String ) );

            // Report property definitions use the bare display name as key, without the "EUA"
            // prefix.
            if ( attribute.Key == null )
                attribute.Key = userAttribute.Value.Item1;

            return attribute;
        }

        /// <summary>
        /// Report property version of the Double helper; a new definition is float typed and keyed
        /// by the bare display name.
        /// </summary>
        private StruWalker.AttributeDefinition GetDoubleAttributeDefinition( StruWalker.StruWalkerModel struwalkerModel,
                                                                            KeyValuePair<string, Tuple<string, string>> userAttribute )
        {
            StruWalker.AttributeDefinition attribute = struwalkerModel.GetAttributeDefinitionByName( userAttribute.Value.Item1 ) ??
                                                       struwalkerModel.AddAttributeDefinition( userAttribute.Value.Item1, typeof( float ) );

            if ( attribute.Key == null )
                attribute.Key = userAttribute.Value.Item1;

            return attribute;
        }

        /// <summary>
        /// Report property version of the Integer helper, with the same Boolean, DateTime or Int32
        /// choice based on the Tekla key.
        /// </summary>
        private StruWalker.AttributeDefinition GetIntegerAttributeDefinition( StruWalker.StruWalkerModel struwalkerModel,
                                                                            KeyValuePair<string, Tuple<string, string>> userAttribute )
        {
            StruWalker.AttributeDefinition attribute = struwalkerModel.GetAttributeDefinitionByName( userAttribute.Value.Item1 );

            if ( attribute == null )
            {
                if ( BooleanUserAttributeKeys.Contains( userAttribute.Key ) )
                {
                    attribute = struwalkerModel.AddAttributeDefinition( userAttribute.Value.Item1, typeof( Boolean ) );
                }
                else if ( DateUserAttributeKeys.Contains( userAttribute.Key ) )
                {
                    attribute = struwalkerModel.AddAttributeDefinition( userAttribute.Value.Item1, typeof( DateTime ) );
                }
                else
                {
                    attribute = struwalkerModel.AddAttributeDefinition( userAttribute.Value.Item1, typeof( Int32 ) );
                }
            }

            if ( attribute.Key == null )
                attribute.Key = userAttribute.Value.Item1;

            return attribute;
        }

        /// <summary>
        /// Report property version of the Date helper; a new definition is DateTime typed and keyed
        /// by the bare display name.
        /// </summary>
        private StruWalker.AttributeDefinition GetDateAttributeDefinition( StruWalker.StruWalkerModel struwalkerModel,
                                                                            KeyValuePair<string, Tuple<string, string>> userAttribute )
        {
            StruWalker.AttributeDefinition attribute = struwalkerModel.GetAttributeDefinitionByName( userAttribute.Value.Item1 );

            if ( attribute == null )
            {
                attribute = struwalkerModel.AddAttributeDefinition( userAttribute.Value.Item1, typeof( DateTime ) );
            }

            if ( attribute.Key == null )
                attribute.Key = userAttribute.Value.Item1;

            return attribute;
        }

        /// <summary>
        /// Copies values from a review entity back onto the Tekla part, using the same Tekla key as
        /// the user attribute table. An entry is skipped when no definition exists under "EUA" plus
        /// its display name or when the entity holds no value for it; a definition of any type
        /// other than the six handled here is skipped too.
        /// </summary>
        public void ExtractUserAttributes( Part teklaPart, StruWalker.Entity struwalkerEntity, StruWalker.StruWalkerModel struwalkerModel )
        {
            string teklaAttributeName = string.Empty;
            StruWalker.AttributeDefinition struwalkerAttribute = null;

            foreach ( KeyValuePair<string, Tuple<string, string>> userAttribute in mUserAttributeDefinitions )
            {
                teklaAttributeName = "EUA" + userAttribute.Value.Item1;
                // Because lookup is by display name, part and assembly keys that share a name,
                // such as SM_PART_FAB_BY and SM_ASS_FAB_BY, both receive the one value stored
                // under "EUAFabricated By".
                struwalkerAttribute = struwalkerModel.GetAttributeDefinition( teklaAttributeName );

                if ( struwalkerAttribute != null )
                {
                    object value = null;
                    // This overload passes the definition object to GetAttribute, while the
                    // assembly overload passes its Key.
                    if ( struwalkerEntity.GetAttribute( struwalkerAttribute, out value ) )
                    {
                        if ( struwalkerAttribute.DataType == typeof( String ) )
                        {
                            teklaPart.SetUserProperty( userAttribute.Key, value.ToString() );
                        }
                        else if ( struwalkerAttribute.DataType == typeof( Double ) )
                        {
                            // Unboxing needs the exact boxed type, so this cast works only when
                            // the stored value is a boxed double.
                            teklaPart.SetUserProperty( userAttribute.Key, (double)value );
                        }
                        else if ( struwalkerAttribute.DataType == typeof( float ) )
                        {
                            // A boxed float can only be unboxed as float, so it is unboxed first
                            // and then widened to double for SetUserProperty.
                            teklaPart.SetUserProperty( userAttribute.Key, (double)(float)value );
                        }
                        else if ( struwalkerAttribute.DataType == typeof( Int32 ) )
                        {
                            teklaPart.SetUserProperty( userAttribute.Key, (int)value );
                        }
                        else if ( struwalkerAttribute.DataType == typeof( Boolean ) )
                        {
                            // Flags are written as the integers 1 and 0, the form that the
                            // "Integer" tag and ConvertAttributeValue's non-zero test expect when
                            // the value is read back.
                            teklaPart.SetUserProperty( userAttribute.Key, ( (Boolean)value ) ? 1 : 0 );
                        }
                        else if ( struwalkerAttribute.DataType == typeof( DateTime ) )
                        {
                            // Dates become whole seconds since UnixEpochTime. For example,
                            // 2000-01-01 00:00 is 946684800. The cast to int drops any fractional
                            // second.
                            TimeSpan timeSpan = ((DateTime)value).Subtract(UnixEpochTime);

                            teklaPart.SetUserProperty( userAttribute.Key, (int)timeSpan.TotalSeconds);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the part overload, writing to the Tekla assembly instead; the same
        /// shared-display-name behaviour means a part-side key receives the shared value too.
        /// </summary>
        public void ExtractUserAttributes( Assembly teklaAssembly, StruWalker.Assembly struwalkerAssembly, StruWalker.StruWalkerModel struwalkerModel )
        {
            string teklaAttributeName = string.Empty;
            StruWalker.AttributeDefinition struwalkerAttribute = null;

            foreach ( KeyValuePair<string, Tuple<string, string>> userAttribute in mUserAttributeDefinitions )
            {
                teklaAttributeName = "EUA" + userAttribute.Value.Item1;
                struwalkerAttribute = struwalkerModel.GetAttributeDefinition( teklaAttributeName );

                if ( struwalkerAttribute != null )
                {
                    object value = null;
                    // Reads the assembly's value by the definition's Key string rather than by the
                    // definition object.
                    if ( struwalkerAssembly.GetAttribute( struwalkerAttribute.Key, out value ) )
                    {
                        if ( struwalkerAttribute.DataType == typeof( String ) )
                        {
                            teklaAssembly.SetUserProperty( userAttribute.Key, value.ToString() );
                        }
                        else if ( struwalkerAttribute.DataType == typeof( Double ) )
                        {
                            teklaAssembly.SetUserProperty( userAttribute.Key, (double)value );
                        }
                        else if ( struwalkerAttribute.DataType == typeof( float ) )
                        {
                            teklaAssembly.SetUserProperty( userAttribute.Key, (double)(float)value );
                        }
                        else if ( struwalkerAttribute.DataType == typeof( Int32 ) )
                        {
                            teklaAssembly.SetUserProperty( userAttribute.Key, (int)value );
                        }
                        else if ( struwalkerAttribute.DataType == typeof( Boolean ) )
                        {
                            teklaAssembly.SetUserProperty( userAttribute.Key, ( (Boolean)value ) ? 1 : 0 );
                        }
                        else if ( struwalkerAttribute.DataType == typeof( DateTime ) )
                        {
                            // Whole seconds since UnixEpochTime, with the fractional part dropped
                            // by the int cast, the same as the part overload.
                            TimeSpan timeSpan = ((DateTime)value).Subtract(UnixEpochTime);

                            teklaAssembly.SetUserProperty( userAttribute.Key, (int)timeSpan.TotalSeconds);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Reads the object's user attributes (user properties) and report properties for export, keyed
        /// by the Key of the review definition each one lands on. The "Date", "Integer" and "Double" tags
        /// pick the definition helper; any other tag is read as text. Values the object does not have are
        /// left out, and a later entry for the same definition replaces an earlier one.
        /// </summary>
        public Dictionary<string, object> GetExportAttributeValues( ModelObject teklaObject, StruWalker.StruWalkerModel struwalkerModel )
        {
            // User attributes are processed first and report properties second, so a report
            // property that lands on an existing definition key overwrites the user attribute
            // value.
            Dictionary<string, object> values = new Dictionary<string, object>();

            foreach ( KeyValuePair<string, Tuple<string, string>> userAttribute in mUserAttributeDefinitions )
            {
                AddExportAttributeValue( values, teklaObject, struwalkerModel, userAttribute, false );
            }
            // Report properties use the non-user definition helpers, but lookup is still by
            // display name, so a report property named like a user attribute reuses that user
            // attribute's definition and key.
            foreach ( KeyValuePair<string, Tuple<string, string>> reportProperty in mReportPropertyDefinitions )
            {
                AddExportAttributeValue( values, teklaObject, struwalkerModel, reportProperty, true );
            }

            return values;
        }

        /// <summary>
        /// Resolves the review definition first, then reads the Tekla value with a reader chosen by
        /// the type tag, and stores the converted value in values under the definition's Key. The
        /// definition is found or created even when the Tekla object has no value for the entry.
        /// </summary>
        private void AddExportAttributeValue( Dictionary<string, object> values, ModelObject teklaObject, StruWalker.StruWalkerModel struwalkerModel,
                                              KeyValuePair<string, Tuple<string, string>> attribute, bool isReportProperty )
        {
            StruWalker.AttributeDefinition definition;
            object value = null;

            // Dates are stored in Tekla as integer seconds, so "Date" and "Integer" share the int
            // reader and differ only in which definition helper runs.
            if ( attribute.Value.Item2 == "Date" || attribute.Value.Item2 == "Integer" )
            {
                definition = ( attribute.Value.Item2 == "Date" ) ?
                             ( isReportProperty ? GetDateAttributeDefinition( struwalkerModel, attribute ) : GetDateUserAttributeDefinition( struwalkerModel, attribute ) ) :
                             ( isReportProperty ? GetIntegerAttributeDefinition( struwalkerModel, attribute ) : GetIntegerUserAttributeDefinition( struwalkerModel, attribute ) );
                int intValue = 0;
                // The getter returns false when the object lacks the property; value then stays
                // null and nothing is added for this entry.
                if ( isReportProperty ? teklaObject.GetReportProperty( attribute.Key, ref intValue ) : teklaObject.GetUserProperty( attribute.Key, ref intValue ) )
                    value = intValue;
            }
            else if ( attribute.Value.Item2 == "Double" )
            {
                // "Double" entries are read as double and later narrowed to the float definition
                // type when the definition was newly created.
                definition = isReportProperty ? GetDoubleAttributeDefinition( struwalkerModel, attribute ) : GetDoubleUserAttributeDefinition( struwalkerModel, attribute );
                double doubleValue = 0.0;
                if ( isReportProperty ? teklaObject.GetReportProperty( attribute.Key, ref doubleValue ) : teklaObject.GetUserProperty( attribute.Key, ref doubleValue ) )
                    value = doubleValue;
            }
            else
            {
                // Every other tag, including empty and unknown ones, falls through to the text
                // reader, for example the camber entry with its empty tag.
                definition = isReportProperty ? GetStringAttributeDefinition( struwalkerModel, attribute ) : GetStringUserAttributeDefinition( struwalkerModel, attribute );
                string stringValue = string.Empty;
                if ( isReportProperty ? teklaObject.GetReportProperty( attribute.Key, ref stringValue ) : teklaObject.GetUserProperty( attribute.Key, ref stringValue ) )
                    value = stringValue;
            }

            // Keyed by the definition's Key, so SM_PART_ON_HOLD and SM_ASS_ON_HOLD both write to
            // "EUAOn Hold", and the entry processed later wins. The value is converted to the
            // definition's type, which can differ from the tag when an existing definition was
            // found.
            if ( value != null )
                values[definition.Key] = ConvertAttributeValue( definition.DataType, value );
        }

        /// <summary>
        /// Converts a value read from the model to a review definition's data type. Dates are read as
        /// whole seconds since UnixEpochTime, and numbers as flags are true when not zero. Lengths, areas,
        /// volumes and masses are read in millimetres and kilograms.
        /// </summary>
        internal static object ConvertAttributeValue( Type dataType, object value )
        {
            // The invariant culture makes a text value such as "2.5" parse the same way on every
            // system locale.
            IFormatProvider invariant = System.Globalization.CultureInfo.InvariantCulture;

            if ( dataType == typeof( DateTime ) )
                return UnixEpochTime.AddSeconds( Convert.ToDouble( value, invariant ) );
            if ( dataType == typeof( Boolean ) )
                return Convert.ToDouble( value, invariant ) != 0.0;
            if ( dataType == typeof( AC.Shared.Utility.Length ) )
                return (AC.Shared.Utility.Length)Convert.ToDouble( value, invariant );
            if ( dataType == typeof( AC.Shared.Utility.Area ) )
                return (AC.Shared.Utility.Area)Convert.ToDouble( value, invariant );
            if ( dataType == typeof( AC.Shared.Utility.Volume ) )
                return (AC.Shared.Utility.Volume)Convert.ToDouble( value, invariant );
            if ( dataType == typeof( AC.Shared.Utility.Mass ) )
                return (AC.Shared.Utility.Mass)Convert.ToDouble( value, invariant );

            // Remaining types go through Convert.ChangeType; for example a double 12.5 read for a
            // float definition becomes 12.5f, and an int 5 for a String definition becomes "5".
            // Text that cannot be parsed throws FormatException, and a value that does not
            // implement IConvertible throws InvalidCastException.
            return Convert.ChangeType( value, dataType, invariant );
        }

        /// <summary>
        /// Copies each mapped status column of the row onto the part's user property named by the
        /// map. Dispatch is by the column's declared DataType rather than by the runtime type of
        /// the value.
        /// </summary>
        public static void SetStrumisRoleAttributes( Part teklaPart, System.Data.DataRow statusRow )
        {
            // The part map sends shared columns to part-side keys, for example FabricatedBy to
            // SM_PART_FAB_BY, while the assembly map sends the same column to SM_ASS_FAB_BY.
            foreach ( var statusAttribute in StrumisStatusStatusRolePartAttributeMap )
            {
                // A DBNull column is skipped, leaving the part's existing property value unchanged
                // rather than cleared.
                if ( statusRow[statusAttribute.Key] != System.DBNull.Value )
                {
                    // Every mapped column must exist in the row's table; an unknown name throws
                    // ArgumentException at the indexer before this check is reached.
                    if ( statusRow.Table.Columns[statusAttribute.Key].DataType == typeof( System.Boolean ) )
                    {
                        // Boolean columns become 1 or 0, matching the "Integer" tag these flag
                        // keys carry.
                        teklaPart.SetUserProperty( statusAttribute.Value, ( (Boolean)statusRow[statusAttribute.Key] ) ? 1 : 0 );
                    } 
                    else if ( statusRow.Table.Columns[statusAttribute.Key].DataType == typeof( System.Double ) )
                    {
                        teklaPart.SetUserProperty( statusAttribute.Value, (Double)statusRow[statusAttribute.Key] );
                    }
                    else if ( statusRow.Table.Columns[statusAttribute.Key].DataType == typeof( System.Int32 ) )
                    {
                        teklaPart.SetUserProperty( statusAttribute.Value, (int)statusRow[statusAttribute.Key] );
                    }
                    else if ( statusRow.Table.Columns[statusAttribute.Key].DataType == typeof( System.DateTime ) )
                    {
                        // A DateTime column is written as seconds since UnixEpochTime, as a double
                        // with fractions kept. For example, 1970-01-01 00:00:30.5 gives 30.5.
                        teklaPart.SetUserProperty( statusAttribute.Value, ((DateTime)statusRow[statusAttribute.Key]).Subtract(UnixEpochTime).TotalSeconds);
                    }
                    else
                    {
                        // All other column types are written as text; for a numeric type not
                        // handled above, such as Decimal, ToString formats with the current
                        // culture.
                        teklaPart.SetUserProperty( statusAttribute.Value, statusRow[statusAttribute.Key].ToString() );
                    }
                }
            }
        }

        /// <summary>
        /// Same column-by-column copy as the part overload, driven by the assembly map and writing
        /// to the Tekla assembly.
        /// </summary>
        public static void SetStrumisRoleAttributes( Assembly teklaAssembly, System.Data.DataRow statusRow )
        {
            // The assembly map covers the release, fabrication, completion, delivery and on-site
            // columns, and sends shared columns such as OnHold and CurrentLocation to the
            // assembly-side keys.
            foreach ( var statusAttribute in StrumisStatusStatusRoleAssemblyAttributeMap )
            {
                if ( statusRow[statusAttribute.Key] != System.DBNull.Value )
                {
                    if ( statusRow.Table.Columns[statusAttribute.Key].DataType == typeof( System.Boolean ) )
                    {
                        teklaAssembly.SetUserProperty( statusAttribute.Value, ( (Boolean)statusRow[statusAttribute.Key] ) ? 1 : 0 );
                    }
                    else if ( statusRow.Table.Columns[statusAttribute.Key].DataType == typeof( System.Double ) )
                    {
                        teklaAssembly.SetUserProperty( statusAttribute.Value, (Double)statusRow[statusAttribute.Key] );
                    }
                    else if ( statusRow.Table.Columns[statusAttribute.Key].DataType == typeof( System.Int32 ) )
                    {
                        teklaAssembly.SetUserProperty( statusAttribute.Value, (int)statusRow[statusAttribute.Key] );
                    }
                    else if ( statusRow.Table.Columns[statusAttribute.Key].DataType == typeof( System.DateTime ) )
                    {
                        // Seconds since UnixEpochTime as a double, the same conversion as the part
                        // overload.
                        teklaAssembly.SetUserProperty( statusAttribute.Value, ((DateTime)statusRow[statusAttribute.Key]).Subtract(UnixEpochTime).TotalSeconds);
                    }
                    else
                    {
                        // Non-listed column types fall back to text, the same as in the part
                        // overload.
                        teklaAssembly.SetUserProperty( statusAttribute.Value, statusRow[statusAttribute.Key].ToString() );
                    }
                }
            }
        }

        // Mapping of StruMIS Status Role to Tekla part attributes
        private static readonly Dictionary<string, string> StrumisStatusStatusRolePartAttributeMap = new Dictionary<string, string>
        {
            { StrumisStatusDateCut,                         StrumisDateCut },
            { StrumisStatusFabricatedBy,                    StrumisPartFabricatedBy },
            { StrumisStatusOnHold,                          StrumisPartOnHold },
            { StrumisStatusCurrentProcess,                  StrumisPartCurrentProductionProcess },
            { StrumisStatusCurrentLocation,                 StrumisPartCurrentLocation },
            { StrumisStatusQSCategory,                      StrumisQsCategory },
            { StrumisStatusQSUnit,                          StrumisQsUnit },
            { StrumisStatusCovered,                         StrumisCovered },
            { StrumisStatusPurchaseOrder,                   StrumisPurchaseOrderNumber },
            { StrumisStatusSupplier,                        StrumisSupplierName },
            { StrumisStatusCuttingPlan,                     StrumisCuttingPlan },
            { StrumisStatusReceived,                        StrumisReceivedIntoInventory },
            { StrumisStatusDateReceived,                    StrumisDateReceived },
            { StrumisStatusInventoryStatus,                 StrumisInventoryStatus },
            { StrumisStatusHeatReference,                   StrumisHeatReference },
            { StrumisStatusCountryOfOrigin,                 StrumisCountryOfOrigin },
            { StrumisStatusSerialTrack,                     StrumisInventorySerialNumber },
            { StrumisStatusDocumentDrawingStatus,           StrumisPartDrawingStatus },
            { StrumisStatusCEMark,                          StrumisCEMarked },
            { StrumisStatusInvoiced,                        StrumisPartInvoiced },
            { StrumisStatusCertificateNumber,               StrumisFabricatorCECertificate },
            { StrumisStatusDocumentNumber,                  StrumisPartVariationOrder },


        };

        // Mapping of StruMIS Status Role to Tekla assembly attributes
        private static readonly Dictionary<string, string> StrumisStatusStatusRoleAssemblyAttributeMap = new Dictionary<string, string>
        {
            { StrumisStatusContractDateReleased,            StrumisDateReleased },
            { StrumisStatusDateCompleted,                   StrumisDateCompleted },
            { StrumisStatusDateFabricated,                  StrumisDateFabricated },
            { StrumisStatusFabricatedBy,                    StrumisAssemblyFabricatedBy },
            { StrumisStatusOnSite,                          StrumisOnSite },
            { StrumisStatusCurrentProcess,                  StrumisAssemblyCurrentProductionProcess },
            { StrumisStatusCurrentLocation,                 StrumisAssemblyCurrentLocation },
            { StrumisStatusOnHold,                          StrumisAssemblyOnHold },
            { StrumisStatusDocumentDrawingStatus,           StrumisAssemblyDrawingStatus },
            { StrumisStatusDateDeliveredToSite,             StrumisDateDeliveredToSite  },
            { StrumisStatusFabricatorCECertificateNumber,   StrumisFabricatorCECertificate },


        };
    }
}
