/*
 * Defines the built-in texts as static LocalizableString fields in three nested groups: messages,
 * common labels and enum or module names. Each key comes from nameof, so renaming a field renames
 * its key, and a .lang line that uses the old name stops matching. Within each group the fields
 * are listed in ordinal order of key. Every field is readonly, so the default text is fixed once
 * its class initializes.
 */
namespace CALVILIO.POS.Common.Localization
{
    /// <summary>
    /// The texts the code names, in Spanish (the default language); a field's key is its own name.
    /// </summary>
    public static class Res
    {
        /// <summary>
        /// Messages group; six of them hold a {0} slot, and a translation must keep {0} wherever
        /// the one argument belongs for that value to appear.
        /// </summary>
        public static class Msg
        {
            /// <summary>
            /// A .lang file sets this with a line such as
            /// MSG_CANNOT_CONVERT_TEXT_TO_BOOLEAN_VALUE=text. LocalizationParser splits at the
            /// first '=' and trims only the key, so "KEY = Hola" stores " Hola" with its leading
            /// space.
            /// </summary>
            public static readonly LocalizableString MSG_CANNOT_CONVERT_TEXT_TO_BOOLEAN_VALUE = new LocalizableString(nameof(MSG_CANNOT_CONVERT_TEXT_TO_BOOLEAN_VALUE), "No se puede convertir el texto en un valor verdadero o falso");
            /// <summary>
            /// A key missing from the current language still shows its Spanish text here, because
            /// Localizer.Translate falls back to the built-in Language.DEFAULT when the current
            /// language returns null.
            /// </summary>
            public static readonly LocalizableString MSG_CANNOT_START_PROCESS = new LocalizableString(nameof(MSG_CANNOT_START_PROCESS), "No se puede iniciar el proceso {0}");
            /// <summary>
            /// Accented texts such as this one need their .lang translations saved in UTF-8 or with
            /// a byte-order mark, the encodings File.ReadAllLines reads correctly when
            /// LanguageProvider loads the file.
            /// </summary>
            public static readonly LocalizableString MSG_INVALID_COLUMN_VALUE = new LocalizableString(nameof(MSG_INVALID_COLUMN_VALUE), "El valor de la columna no es válido");
            public static readonly LocalizableString MSG_INVALID_FORMAT = new LocalizableString(nameof(MSG_INVALID_FORMAT), "El formato no es válido");
            /// <summary>
            /// {0} sits mid-sentence; a translation may move it within the sentence as long as it
            /// keeps it.
            /// </summary>
            public static readonly LocalizableString MSG_INVALID_LICENSE_BECAUSE_OWNER_IS_DIFFERENT = new LocalizableString(nameof(MSG_INVALID_LICENSE_BECAUSE_OWNER_IS_DIFFERENT), "La licencia {0} no es válida porque su propietario es distinto del de las demás licencias");
            /// <summary>
            /// An '=' inside a translated text survives, because LocalizationParser cuts each line
            /// only at its first '='.
            /// </summary>
            public static readonly LocalizableString MSG_INVALID_VALUE = new LocalizableString(nameof(MSG_INVALID_VALUE), "El valor no es válido");
            /// <summary>
            /// {0} follows a colon at the end, so the argument is appended after the sentence as
            /// written.
            /// </summary>
            public static readonly LocalizableString MSG_METHOD_NOT_ALLOW_TIP = new LocalizableString(nameof(MSG_METHOD_NOT_ALLOW_TIP), "Las siguientes formas de pago no admiten propina: {0}");
            public static readonly LocalizableString MSG_MUST_SELECT_THE_FILTER_COLUMN = new LocalizableString(nameof(MSG_MUST_SELECT_THE_FILTER_COLUMN), "Debe seleccionar la columna del filtro");
            public static readonly LocalizableString MSG_MUST_SELECT_THE_FILTER_CONDITION = new LocalizableString(nameof(MSG_MUST_SELECT_THE_FILTER_CONDITION), "Debe seleccionar la condición del filtro");
            public static readonly LocalizableString MSG_NOT_ENOUGH_PAID_AMOUNT = new LocalizableString(nameof(MSG_NOT_ENOUGH_PAID_AMOUNT), "El importe pagado no es suficiente");
            /// <summary>
            /// Each key needs its own .lang line even where one key begins with another, as this
            /// key and the next do.
            /// </summary>
            public static readonly LocalizableString MSG_OVER_PAID_AMOUNT_NOT_SUPPORTED = new LocalizableString(nameof(MSG_OVER_PAID_AMOUNT_NOT_SUPPORTED), "La forma de pago {0} no admite pagar más del importe pendiente");
            public static readonly LocalizableString MSG_OVER_PAID_AMOUNT_NOT_SUPPORTED_WITH_ANOTHER_PAYMENTS = new LocalizableString(nameof(MSG_OVER_PAID_AMOUNT_NOT_SUPPORTED_WITH_ANOTHER_PAYMENTS), "El vale {0} cubre el importe y no se puede combinar con otras formas de pago");
            /// <summary>
            /// {0} once more; nothing here formats the string, so whatever code fills the slot
            /// decides what it holds.
            /// </summary>
            public static readonly LocalizableString MSG_PROCESS_TIMEOUT = new LocalizableString(nameof(MSG_PROCESS_TIMEOUT), "El proceso {0} no ha terminado en el tiempo esperado");
        }

        /// <summary>
        /// Common labels; the last four keys carry no CMN_ prefix, so their .lang lines start with
        /// ERROR, NO_BTN, WARNING and YES_BTN exactly as written.
        /// </summary>
        public static class Common
        {
            public static readonly LocalizableString CMN_ADD_FILTER = new LocalizableString(nameof(CMN_ADD_FILTER), "Añadir filtro");
            public static readonly LocalizableString CMN_APPLY_FILTER = new LocalizableString(nameof(CMN_APPLY_FILTER), "Aplicar filtro");
            /// <summary>
            /// A comma-separated list with no spaces; a .lang value written as "KEY= no,..." keeps
            /// the space on its first word, since only the key is trimmed.
            /// </summary>
            public static readonly LocalizableString CMN_FALSE_REPRESENTATIONS = new LocalizableString(nameof(CMN_FALSE_REPRESENTATIONS), "no,falso,n,f,0");
            /// <summary>
            /// The seven filter-condition labels run from here to CMN_FILTER_IS_NULL_OR_EMPTY, and
            /// ICommonMessages declares a like-named UI_Filter member for each.
            /// </summary>
            public static readonly LocalizableString CMN_FILTER_CONTAINS = new LocalizableString(nameof(CMN_FILTER_CONTAINS), "Contiene");
            public static readonly LocalizableString CMN_FILTER_IS_EQUAL_TO = new LocalizableString(nameof(CMN_FILTER_IS_EQUAL_TO), "Es igual a");
            public static readonly LocalizableString CMN_FILTER_IS_GREATER_THAN = new LocalizableString(nameof(CMN_FILTER_IS_GREATER_THAN), "Es mayor que");
            public static readonly LocalizableString CMN_FILTER_IS_LESS_THAN = new LocalizableString(nameof(CMN_FILTER_IS_LESS_THAN), "Es menor que");
            public static readonly LocalizableString CMN_FILTER_IS_NOT_EQUAL_TO = new LocalizableString(nameof(CMN_FILTER_IS_NOT_EQUAL_TO), "Es distinto de");
            public static readonly LocalizableString CMN_FILTER_IS_NOT_NULL_OR_EMPTY = new LocalizableString(nameof(CMN_FILTER_IS_NOT_NULL_OR_EMPTY), "No está vacío");
            public static readonly LocalizableString CMN_FILTER_IS_NULL_OR_EMPTY = new LocalizableString(nameof(CMN_FILTER_IS_NULL_OR_EMPTY), "Está vacío");
            public static readonly LocalizableString CMN_FILTER_OPTIONS = new LocalizableString(nameof(CMN_FILTER_OPTIONS), "Opciones de filtro");
            public static readonly LocalizableString CMN_HIDE_FILTER = new LocalizableString(nameof(CMN_HIDE_FILTER), "Ocultar filtro");
            public static readonly LocalizableString CMN_REMOVE_ALL_FILTERS = new LocalizableString(nameof(CMN_REMOVE_ALL_FILTERS), "Quitar todos los filtros");
            public static readonly LocalizableString CMN_REMOVE_FILTER = new LocalizableString(nameof(CMN_REMOVE_FILTER), "Quitar filtro");
            public static readonly LocalizableString CMN_SHOW_FILTER = new LocalizableString(nameof(CMN_SHOW_FILTER), "Mostrar filtro");
            public static readonly LocalizableString CMN_TEXT_FILTER_DESCRIPTION = new LocalizableString(nameof(CMN_TEXT_FILTER_DESCRIPTION), "Escriba el texto a buscar");
            public static readonly LocalizableString CMN_TEXT_FILTER_EMPTY = new LocalizableString(nameof(CMN_TEXT_FILTER_EMPTY), "Sin filtro");
            /// <summary>
            /// Lists the accented "sí" and the plain "si" as separate entries; like the false list,
            /// a translation keeps the comma form without spaces.
            /// </summary>
            public static readonly LocalizableString CMN_TRUE_REPRESENTATIONS = new LocalizableString(nameof(CMN_TRUE_REPRESENTATIONS), "sí,si,verdadero,s,v,1");
            public static readonly LocalizableString ERROR = new LocalizableString(nameof(ERROR), "Error");
            public static readonly LocalizableString NO_BTN = new LocalizableString(nameof(NO_BTN), "No");
            public static readonly LocalizableString WARNING = new LocalizableString(nameof(WARNING), "Aviso");
            public static readonly LocalizableString YES_BTN = new LocalizableString(nameof(YES_BTN), "Sí");
        }

        /// <summary>
        /// Enum and module names; keys follow three patterns,
        /// ENUM_CUSTOM_PERMISSION_APPLICATION_TYPE_, ENUM_MODULE_NAMES_ and plain ENUM_MODULE_, and
        /// a .lang file must copy each key exactly.
        /// </summary>
        public static class Const
        {
            public static readonly LocalizableString ENUM_CUSTOM_PERMISSION_APPLICATION_TYPE_ADMIN = new LocalizableString(nameof(ENUM_CUSTOM_PERMISSION_APPLICATION_TYPE_ADMIN), "Administración");
            public static readonly LocalizableString ENUM_CUSTOM_PERMISSION_APPLICATION_TYPE_POS = new LocalizableString(nameof(ENUM_CUSTOM_PERMISSION_APPLICATION_TYPE_POS), "TPV");
            /// <summary>
            /// This key has no NAMES_ segment, unlike most of its neighbours; the same holds for
            /// ENUM_MODULE_SALE_FORMATS, ENUM_MODULE_SMARTPHONE and ENUM_MODULE_UNKNOWN.
            /// </summary>
            public static readonly LocalizableString ENUM_MODULE_KITCHEN_DISPLAYS = new LocalizableString(nameof(ENUM_MODULE_KITCHEN_DISPLAYS), "Monitores de cocina");
            public static readonly LocalizableString ENUM_MODULE_NAMES_ATTENDANCE = new LocalizableString(nameof(ENUM_MODULE_NAMES_ATTENDANCE), "Control de presencia");
            public static readonly LocalizableString ENUM_MODULE_NAMES_CARD_PROCESSOR = new LocalizableString(nameof(ENUM_MODULE_NAMES_CARD_PROCESSOR), "Pago con tarjeta");
            public static readonly LocalizableString ENUM_MODULE_NAMES_CARD_PROCESSOR_TABLE_PAYMENT = new LocalizableString(nameof(ENUM_MODULE_NAMES_CARD_PROCESSOR_TABLE_PAYMENT), "Pago con tarjeta en mesa");
            /// <summary>
            /// Where the text is a proper name, as here and in the next four entries, a .lang file
            /// may leave the key out, and the fallback shows this text unchanged.
            /// </summary>
            public static readonly LocalizableString ENUM_MODULE_NAMES_CASHDRO = new LocalizableString(nameof(ENUM_MODULE_NAMES_CASHDRO), "CashDro");
            public static readonly LocalizableString ENUM_MODULE_NAMES_CASHGUARD = new LocalizableString(nameof(ENUM_MODULE_NAMES_CASHGUARD), "CashGuard");
            public static readonly LocalizableString ENUM_MODULE_NAMES_CASHINFINITY = new LocalizableString(nameof(ENUM_MODULE_NAMES_CASHINFINITY), "CashInfinity");
            public static readonly LocalizableString ENUM_MODULE_NAMES_CASHKEEPER = new LocalizableString(nameof(ENUM_MODULE_NAMES_CASHKEEPER), "CashKeeper");
            public static readonly LocalizableString ENUM_MODULE_NAMES_CASHLOGY = new LocalizableString(nameof(ENUM_MODULE_NAMES_CASHLOGY), "Cashlogy");
            /// <summary>
            /// Ordinal order puts CASH_CONTROL after the CASH keys without an underscore, because
            /// '_' sorts after every capital letter.
            /// </summary>
            public static readonly LocalizableString ENUM_MODULE_NAMES_CASH_CONTROL = new LocalizableString(nameof(ENUM_MODULE_NAMES_CASH_CONTROL), "Control de efectivo");
            public static readonly LocalizableString ENUM_MODULE_NAMES_CCTV = new LocalizableString(nameof(ENUM_MODULE_NAMES_CCTV), "Videovigilancia");
            public static readonly LocalizableString ENUM_MODULE_NAMES_COVER_MANAGER = new LocalizableString(nameof(ENUM_MODULE_NAMES_COVER_MANAGER), "CoverManager");
            public static readonly LocalizableString ENUM_MODULE_NAMES_DELIVERY = new LocalizableString(nameof(ENUM_MODULE_NAMES_DELIVERY), "Reparto a domicilio");
            public static readonly LocalizableString ENUM_MODULE_NAMES_DEMO = new LocalizableString(nameof(ENUM_MODULE_NAMES_DEMO), "Demostración");
            public static readonly LocalizableString ENUM_MODULE_NAMES_DEVICES = new LocalizableString(nameof(ENUM_MODULE_NAMES_DEVICES), "Dispositivos");
            public static readonly LocalizableString ENUM_MODULE_NAMES_EMAILING = new LocalizableString(nameof(ENUM_MODULE_NAMES_EMAILING), "Envío de correos");
            public static readonly LocalizableString ENUM_MODULE_NAMES_GSTOCK = new LocalizableString(nameof(ENUM_MODULE_NAMES_GSTOCK), "GStock");
            public static readonly LocalizableString ENUM_MODULE_NAMES_HUB = new LocalizableString(nameof(ENUM_MODULE_NAMES_HUB), "Central");
            public static readonly LocalizableString ENUM_MODULE_NAMES_HUB_CLIENT = new LocalizableString(nameof(ENUM_MODULE_NAMES_HUB_CLIENT), "Cliente de central");
            public static readonly LocalizableString ENUM_MODULE_NAMES_HUB_CLIENT_BUNDLE = new LocalizableString(nameof(ENUM_MODULE_NAMES_HUB_CLIENT_BUNDLE), "Paquete cliente de central");
            public static readonly LocalizableString ENUM_MODULE_NAMES_INTEGRATION_SERVICES = new LocalizableString(nameof(ENUM_MODULE_NAMES_INTEGRATION_SERVICES), "Servicios de integración");
            public static readonly LocalizableString ENUM_MODULE_NAMES_MY_AGORA = new LocalizableString(nameof(ENUM_MODULE_NAMES_MY_AGORA), "Mi Ágora");
            public static readonly LocalizableString ENUM_MODULE_NAMES_ONLINE_RESERVATIONS = new LocalizableString(nameof(ENUM_MODULE_NAMES_ONLINE_RESERVATIONS), "Reservas en línea");
            public static readonly LocalizableString ENUM_MODULE_NAMES_POS = new LocalizableString(nameof(ENUM_MODULE_NAMES_POS), "Puesto de venta");
            public static readonly LocalizableString ENUM_MODULE_NAMES_POS_LITE = new LocalizableString(nameof(ENUM_MODULE_NAMES_POS_LITE), "Puesto de venta Lite");
            public static readonly LocalizableString ENUM_MODULE_NAMES_PRICELIST_SCHEDULER = new LocalizableString(nameof(ENUM_MODULE_NAMES_PRICELIST_SCHEDULER), "Programador de tarifas");
            public static readonly LocalizableString ENUM_MODULE_NAMES_PURCHASES_AND_STOCK = new LocalizableString(nameof(ENUM_MODULE_NAMES_PURCHASES_AND_STOCK), "Compras y almacén");
            public static readonly LocalizableString ENUM_MODULE_NAMES_SCALE_SYSTEM = new LocalizableString(nameof(ENUM_MODULE_NAMES_SCALE_SYSTEM), "Sistema de balanzas");
            public static readonly LocalizableString ENUM_MODULE_NAMES_SIZE_AND_COLOR = new LocalizableString(nameof(ENUM_MODULE_NAMES_SIZE_AND_COLOR), "Tallas y colores");
            public static readonly LocalizableString ENUM_MODULE_NAMES_SMART_MENU = new LocalizableString(nameof(ENUM_MODULE_NAMES_SMART_MENU), "Carta digital");
            public static readonly LocalizableString ENUM_MODULE_NAMES_SYSTEM_UPGRADE = new LocalizableString(nameof(ENUM_MODULE_NAMES_SYSTEM_UPGRADE), "Actualización del sistema");
            public static readonly LocalizableString ENUM_MODULE_NAMES_SYSTEM_UPGRADE_LITE = new LocalizableString(nameof(ENUM_MODULE_NAMES_SYSTEM_UPGRADE_LITE), "Actualización del sistema Lite");
            public static readonly LocalizableString ENUM_MODULE_NAMES_TRACEABILITY = new LocalizableString(nameof(ENUM_MODULE_NAMES_TRACEABILITY), "Trazabilidad");
            public static readonly LocalizableString ENUM_MODULE_NAMES_WEBPOS = new LocalizableString(nameof(ENUM_MODULE_NAMES_WEBPOS), "TPV web");
            public static readonly LocalizableString ENUM_MODULE_SALE_FORMATS = new LocalizableString(nameof(ENUM_MODULE_SALE_FORMATS), "Formatos de venta");
            public static readonly LocalizableString ENUM_MODULE_SMARTPHONE = new LocalizableString(nameof(ENUM_MODULE_SMARTPHONE), "Pedidos desde el móvil");
            public static readonly LocalizableString ENUM_MODULE_UNKNOWN = new LocalizableString(nameof(ENUM_MODULE_UNKNOWN), "Desconocido");
        }
    }
}
