/*
 * Names each module as a string constant, gathers all of them into ALL by reflection, and maps a
 * name to text from Localize.Text through a Res.Const key. Matching is exact and case-sensitive,
 * and the constants mix casings such as "CashControl" and "cashlogy", so callers must pass a value
 * exactly as declared. Names with no case in GetDescription, and any unmatched or null input, come
 * back unchanged.
 */
using System;
using System.Linq;
using CALVILIO.POS.Common.Localization;

namespace CALVILIO.POS.Common
{
    public static class ModuleNames
    {
        /// <summary>
        /// Changing a value here changes both what GetDescription matches and what ALL contains.
        /// </summary>
        public const string CASH_CONTROL = "CashControl";
        /// <summary>
        /// The cash device names are all lowercase, unlike most others, so "Cashlogy" would not
        /// match this constant.
        /// </summary>
        public const string CASHLOGY = "cashlogy";
        public const string CASHKEEPER = "cashkeeper";
        public const string CASHGUARD = "cashguard";
        public const string CASHDRO = "cashdro";
        public const string CASHINFINITY = "cashinfinity";
        public const string CCTV = "CCTV";
        public const string INTEGRATION_SERVICES = "IntegrationServices";
        public const string DEMO = "DEMO";
        public const string POS = "POS";
        public const string SMARTPHONE = "SmartphoneOrders";
        public const string SALE_FORMATS = "SaleFormats";
        public const string KITCHEN_DISPLAYS = "KitchenDisplays";
        public const string PURCHASES_AND_STOCK = "PurchasesAndStock";
        public const string MY_AGORA = "MyAgora";
        public const string HUB = "Hub";
        public const string HUB_CLIENT = "HubClient";
        public const string HUB_CLIENT_BUNDLE = "HubClientBundle";
        public const string PRICELIST_SCHEDULER = "PriceListScheduler";
        public const string EMAILING = "Emailing";
        public const string ONLINE_RESERVATIONS = "OnlineReservations";
        public const string CARD_PROCESSOR = "CardProcessor";
        public const string CARD_PROCESSOR_TABLE_PAYMENT = "CardProcessorTablePayment";
        public const string GSTOCK = "GStock";
        public const string POS_LITE = "POSLite";
        public const string ATTENDANCE = "Attendance";
        public const string SMART_MENU = "SmartMenu";
        public const string DELIVERY = "Delivery";
        public const string TRACEABILITY = "Traceability";
        /// <summary>
        /// TICKET_BAI, EVEVE and SEVEN_ROOMS have no case in GetDescription, so their own value,
        /// such as "TicketBAI", is returned.
        /// </summary>
        public const string TICKET_BAI = "TicketBAI";
        public const string WEBPOS = "WebPos";
        public const string SYSTEM_UPGRADE = "SystemUpgrade";
        public const string SYSTEM_UPGRADE_LITE = "SystemUpgradeLite";
        public const string DEVICES = "Devices";
        public const string SCALE_SYSTEM = "ScaleSystem";
        public const string SIZE_AND_COLOR = "SizingAndColors";
        public const string COVER_MANAGER = "CoverManager";
        public const string EVEVE = "Eveve";
        public const string SEVEN_ROOMS = "SevenRooms";
        /// <summary>
        /// UNKNOWN is a const too, so ALL includes it alongside the other 39. A new constant joins
        /// ALL automatically but needs its own case in GetDescription to get text from
        /// Localize.Text.
        /// </summary>
        public const string UNKNOWN = "Unknown";

        /// <summary>
        /// Reads the public static fields of this class and keeps those that are literal and not
        /// init-only, which selects the 40 const strings and skips ALL itself, a static readonly
        /// field. The array is built in the type initializer on first use of a non-const member;
        /// reading a const does not trigger it. Every const here must stay a string, or
        /// Cast&lt;string&gt; throws and the type fails to initialize. Order is whatever GetFields
        /// returns.
        /// </summary>
        public static readonly String[] ALL =

            typeof(ModuleNames).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                .Where(x => x.IsLiteral && !x.IsInitOnly)
                .Select(x => x.GetValue(null))
                .Cast<string>()
                .ToArray();

        /// <summary>
        /// Each case passes a Res.Const key to Localize.Text and returns its result; most keys are
        /// ENUM_MODULE_NAMES_ plus the constant's name, but SMARTPHONE, SALE_FORMATS,
        /// KITCHEN_DISPLAYS and UNKNOWN use the ENUM_MODULE_ prefix. A switch on string compares
        /// ordinally, so "CASHLOGY" or "pos" fall to default, and a null moduleName also reaches
        /// default and is returned as null.
        /// </summary>
        public static string GetDescription(string moduleName)
        {
            switch (moduleName)
            {
                case CASH_CONTROL:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_CASH_CONTROL);
                case SMART_MENU:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_SMART_MENU);
                case CCTV:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_CCTV);
                case INTEGRATION_SERVICES:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_INTEGRATION_SERVICES);
                case DEMO:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_DEMO);
                case POS:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_POS);
                case POS_LITE:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_POS_LITE);
                case SMARTPHONE:
                    return Localize.Text(Res.Const.ENUM_MODULE_SMARTPHONE);
                case SALE_FORMATS:
                    return Localize.Text(Res.Const.ENUM_MODULE_SALE_FORMATS);
                case KITCHEN_DISPLAYS:
                    return Localize.Text(Res.Const.ENUM_MODULE_KITCHEN_DISPLAYS);
                case PURCHASES_AND_STOCK:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_PURCHASES_AND_STOCK);
                case MY_AGORA:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_MY_AGORA);
                case HUB:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_HUB);
                case HUB_CLIENT:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_HUB_CLIENT);
                case HUB_CLIENT_BUNDLE:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_HUB_CLIENT_BUNDLE);
                case PRICELIST_SCHEDULER:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_PRICELIST_SCHEDULER);
                case EMAILING:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_EMAILING);
                case ONLINE_RESERVATIONS:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_ONLINE_RESERVATIONS);
                case CARD_PROCESSOR:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_CARD_PROCESSOR);
                case CARD_PROCESSOR_TABLE_PAYMENT:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_CARD_PROCESSOR_TABLE_PAYMENT);
                case GSTOCK:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_GSTOCK);
                case ATTENDANCE:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_ATTENDANCE);
                case CASHLOGY:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_CASHLOGY);
                case CASHKEEPER:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_CASHKEEPER);
                case CASHGUARD:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_CASHGUARD);
                case CASHDRO:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_CASHDRO);
                case CASHINFINITY:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_CASHINFINITY);
                case COVER_MANAGER:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_COVER_MANAGER);
                case TRACEABILITY:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_TRACEABILITY);
                
                case WEBPOS:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_WEBPOS);
                case SYSTEM_UPGRADE:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_SYSTEM_UPGRADE);
                case SYSTEM_UPGRADE_LITE:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_SYSTEM_UPGRADE_LITE);
                case DELIVERY:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_DELIVERY);
                case DEVICES:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_DEVICES);
                // UNKNOWN has its own Res.Const key, so it goes through Localize.Text rather than
                // being returned as given like unmatched input.
                case UNKNOWN:
                    return Localize.Text(Res.Const.ENUM_MODULE_UNKNOWN);
                case SCALE_SYSTEM:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_SCALE_SYSTEM);
                case SIZE_AND_COLOR:
                    return Localize.Text(Res.Const.ENUM_MODULE_NAMES_SIZE_AND_COLOR);
                // Unmatched input is returned as given, so a caller gets the raw name rather than
                // an exception or empty text.
                default:
                    return moduleName;
            }
        }
    }
}
