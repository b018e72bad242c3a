/*
 * Carries scanned document data as JSON. ScanerData is the outer message with hotel id, document
 * type code, transaction id, device and image fields, and it wraps a DocumentData holding person,
 * document, visa and address fields. FromJson and ToJson both use PassportDataConverter.Settings,
 * while ToJsonLog uses PassportDataConverterLog.Settings for an indented variant. Every date here
 * is a string, so the date converters in both settings never touch these fields.
 */
using Newtonsoft.Json;
using System;

namespace JalroRia.Model
{
    /// <summary>
    /// Most fields use NullValueHandling.Ignore, so a null value is left out of the written JSON
    /// entirely rather than written as null.
    /// </summary>
    public class DocumentData
    {
        [JsonProperty("surname", NullValueHandling = NullValueHandling.Ignore)]
        public string Surname { get; set; }
        [JsonProperty("firstname", NullValueHandling = NullValueHandling.Ignore)]
        public string FirstName { get; set; }
        [JsonProperty("fathersname", NullValueHandling = NullValueHandling.Ignore)]
        public string FathersName { get; set; }
        /// <summary>
        /// The property is named Sex but the wire key is gender; renaming the property leaves the
        /// JSON unchanged, while editing the attribute changes it.
        /// </summary>
        [JsonProperty("gender", NullValueHandling = NullValueHandling.Ignore)]
        public string Sex { get; set; }
        [JsonProperty("surname_lt", NullValueHandling = NullValueHandling.Ignore)]
        public string SurnameLt { get; set; }
        [JsonProperty("firstname_lt", NullValueHandling = NullValueHandling.Ignore)]
        public string FirstNameLt { get; set; }
        [JsonProperty("fathersname_lt", NullValueHandling = NullValueHandling.Ignore)]
        public string FathersNameLt { get; set; }
        /// <summary>
        /// Independent of Surname and FirstName; nothing here builds one from the other or keeps
        /// them in step.
        /// </summary>
        [JsonProperty("surname_and_givennames", NullValueHandling = NullValueHandling.Ignore)]
        public string SurnameAndGivenNames { get; set; }
        [JsonProperty("surname_and_givennames_lt", NullValueHandling = NullValueHandling.Ignore)]
        public string SurnameAndGivenNamesLt { get; set; }
        [JsonProperty("date_of_birth", NullValueHandling = NullValueHandling.Ignore)]
        public string DateOfBirth { get; set; }
        [JsonProperty("nationality_code", NullValueHandling = NullValueHandling.Ignore)]
        public string Nationality_Code { get; set; }
        [JsonProperty("nationality", NullValueHandling = NullValueHandling.Ignore)]
        public string Nationality { get; set; }
        [JsonProperty("place_of_birth", NullValueHandling = NullValueHandling.Ignore)]
        public string Place_of_Birth { get; set; }
        [JsonProperty("place_of_birth_lat", NullValueHandling = NullValueHandling.Ignore)]
        public string Place_of_Birth_Lat { get; set; }
        [JsonProperty("place_of_birth_ino", NullValueHandling = NullValueHandling.Ignore)]
        public string Place_of_Birth_Ino { get; set; }
        [JsonProperty("issuing_state_code", NullValueHandling = NullValueHandling.Ignore)]
        public string Issuing_State_Code { get; set; }
        [JsonProperty("document_number", NullValueHandling = NullValueHandling.Ignore)]
        public string Document_Number { get; set; }
        [JsonProperty("document_series", NullValueHandling = NullValueHandling.Ignore)]
        public string Document_Series { get; set; }
        [JsonProperty("number_of_entries", NullValueHandling = NullValueHandling.Ignore)]
        public string Number_of_Entries { get; set; }
        [JsonProperty("document_number_only", NullValueHandling = NullValueHandling.Ignore)]
        public string Document_Number_Only { get; set; }
        [JsonProperty("date_of_expiry", NullValueHandling = NullValueHandling.Ignore)]
        public string Date_of_Expiry { get; set; }
        [JsonProperty("authority_code", NullValueHandling = NullValueHandling.Ignore)]
        public string Authority_Code { get; set; }
        [JsonProperty("authority_foreign", NullValueHandling = NullValueHandling.Ignore)]
        public string Authority_Foreign { get; set; }
        [JsonProperty("authority", NullValueHandling = NullValueHandling.Ignore)]
        public string Authority { get; set; }
        [JsonProperty("date_of_issue", NullValueHandling = NullValueHandling.Ignore)]
        public string Date_of_Issue { get; set; }
        [JsonProperty("passport_number", NullValueHandling = NullValueHandling.Ignore)]
        public string Passport_Number { get; set; }
        [JsonProperty("issuing_state_name", NullValueHandling = NullValueHandling.Ignore)]
        public string Issuing_State_Name { get; set; }
        [JsonProperty("visa_valid_from", NullValueHandling = NullValueHandling.Ignore)]
        public string Visa_Valid_From { get; set; }
        [JsonProperty("visa_valid_until", NullValueHandling = NullValueHandling.Ignore)]
        public string Visa_Valid_Until { get; set; }
        [JsonProperty("visa_number", NullValueHandling = NullValueHandling.Ignore)]
        public string Visa_Number { get; set; }
        [JsonProperty("visa_type", NullValueHandling = NullValueHandling.Ignore)]
        public string Visa_Type { get; set; }
        /// <summary>
        /// The registration date and the seven address fields that follow lack
        /// NullValueHandling.Ignore, so when null they are still written as explicit JSON nulls,
        /// unlike the rest of this class.
        /// </summary>
        [JsonProperty("date_of_registration")]
        public string Date_Registration { get; set; }
        [JsonProperty("address_state")]
        public string Address_State { get; set; }
        [JsonProperty("address_city")]
        public string Address_City { get; set; }
        [JsonProperty("address_area")]
        public string Address_Area { get; set; }
        [JsonProperty("address_street")]
        public string Address_Street { get; set; }
        [JsonProperty("address_house")]
        public string Address_House { get; set; }
        [JsonProperty("address_building")]
        public string Address_Building { get; set; }
        [JsonProperty("address_flat")]
        public string Address_Flat { get; set; }
        [JsonProperty("other", NullValueHandling = NullValueHandling.Ignore)]
        public string Other { get; set; }
        /// <summary>
        /// Separate from ScanerData.LedColor on the outer object; this one is omitted when null,
        /// while the outer one is always written.
        /// </summary>
        [JsonProperty("led_color", NullValueHandling = NullValueHandling.Ignore)]
        public string Led_Color { get; set; }
    }

    public class ScanerData
    {
        [JsonProperty("hotel_id")]
        public string HotelId { get; set; }
        /// <summary>
        /// An int that is always written; left unset it serializes as 0.
        /// </summary>
        [JsonProperty("fms_doctype_code")]
        public int FmsDocTypeCode { get; set; }
        [JsonProperty("doctype_full_description")]
        public string DocTypeFullDescription { get; set; }
        [JsonProperty("data")]
        public DocumentData Data { get; set; }
        /// <summary>
        /// A string, so any scanner payload is carried as text and not parsed into objects here.
        /// </summary>
        [JsonProperty("scaner_data")]
        public string ScanData { get; set; }
        /// <summary>
        /// A transaction_id that is not a valid Guid makes FromJson throw.
        /// </summary>
        [JsonProperty("transaction_id")]
        public Guid TransactionId { get; set; }
        /// <summary>
        /// JsonIgnore keeps Photo out of all three JSON forms and FromJson never fills it, so the
        /// byte array exists only in memory; Image is the field that travels as a string.
        /// </summary>
        [JsonIgnore]
        public byte[] Photo { get; set; }
        [JsonProperty("led_color")]
        public string LedColor { get; set; }
        [JsonProperty("image")]
        public string Image { get; set; }
        [JsonProperty("device_label_number")]
        public string DeviceLabelNumber { get; set; }
        [JsonProperty("image_guid")]
        public string ImageGuid { get; set; }
        /// <summary>
        /// Returns null for the JSON literal null; keys absent from the JSON leave properties at
        /// their defaults.
        /// </summary>
        public static ScanerData FromJson(string json) => JsonConvert.DeserializeObject<ScanerData>(json, PassportDataConverter.Settings);
        /// <summary>
        /// Static rather than an extension method, so it is called as ScanerData.ToJson(data).
        /// </summary>
        public static string ToJson(ScanerData self) => JsonConvert.SerializeObject(self, PassportDataConverter.Settings);
        /// <summary>
        /// Because ScanerData and DocumentData have no DateTime members, the log settings differ
        /// here only by indentation.
        /// </summary>
        public static string ToJsonLog(ScanerData self) => JsonConvert.SerializeObject(self, Model.PassportDataConverterLog.Settings);

    }

    internal static class PassportDataConverter
    {
        /// <summary>
        /// Identical in content to Converter and DocFieldsConverter settings.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters = {
                new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeStyles = System.Globalization.DateTimeStyles.AssumeUniversal }
            },
        };
    }
    internal static class PassportDataConverterLog
    {
        /// <summary>
        /// DateTimeFormat replaces the converter's ISO format, so DateTime and DateTimeOffset
        /// values are written as day-month-year with no time or offset, and reading such text back
        /// with these settings restores only the date.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters = {
            new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "dd-MM-yyyy" }
        },
            Formatting = Formatting.Indented,
        };
    }
}
