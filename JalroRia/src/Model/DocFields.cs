/*
 * Maps a JSON result of verified document fields onto typed classes and back. DocFields.FromJson
 * reads a top-level object carrying indexes, a ListVerifiedFields with an array of PFieldMap
 * entries, and an Info block whose class is defined in DocType.cs. FromJson and the ToJson
 * extension share DocFieldsConverter.Settings, so reading and writing treat metadata and dates the
 * same way.
 */
namespace JalroRia.Model
{
    using Newtonsoft.Json;

    public class DocFields
    {
        [JsonProperty("result_type")]
        public long ResultType { get; set; }

        [JsonProperty("light")]
        public long Light { get; set; }

        [JsonProperty("buf_length")]
        public long BufLength { get; set; }

        [JsonProperty("list_idx")]
        public long ListIdx { get; set; }

        [JsonProperty("page_idx")]
        public long PageIdx { get; set; }

        [JsonProperty("ListVerifiedFields")]
        public ListVerifiedFields ListVerifiedFields { get; set; }

        [JsonProperty("Info")]
        public Info Info { get; set; }

        /// <summary>
        /// Returns null for the JSON literal null; keys are matched through the JsonProperty names,
        /// and keys absent from the JSON leave their properties at default values.
        /// </summary>
        public static DocFields FromJson(string json) => JsonConvert.DeserializeObject<DocFields>(json, Model.DocFieldsConverter.Settings);
    }

    public class ListVerifiedFields
    {
        /// <summary>
        /// Count is taken as given and is not checked against the length of PFieldMaps.
        /// </summary>
        [JsonProperty("Count")]
        public long Count { get; set; }

        [JsonProperty("pFieldMaps")]
        public PFieldMap[] PFieldMaps { get; set; }

        [JsonProperty("pDateFormat")]
        public string PDateFormat { get; set; }
    }

    public class PFieldMap
    {
        [JsonProperty("FieldType")]
        public long FieldType { get; set; }

        [JsonProperty("wFieldType")]
        public long WFieldType { get; set; }

        [JsonProperty("wLCID")]
        public long WLcid { get; set; }

        /// <summary>
        /// Each map carries the same field as read from separate sources; a source the JSON omits
        /// stays null.
        /// </summary>
        [JsonProperty("Field_MRZ")]
        public string FieldMRZ { get; set; }

        [JsonProperty("Field_RFID")]
        public string FieldRFID { get; set; }

        [JsonProperty("Field_Barcode")]
        public string FieldBarcode { get; set; }

        [JsonProperty("Field_Visual")]
        public string FieldVisual { get; set; }

        /// <summary>
        /// Bound as a long array of whatever length the JSON supplies.
        /// </summary>
        [JsonProperty("Matrix")]
        public long[] Matrix { get; set; }
    }

    public static class DocFieldsSerialize
    {
        public static string ToJson(this DocFields self) => JsonConvert.SerializeObject(self, Model.DocFieldsConverter.Settings);
    }

    internal static class DocFieldsConverter
    {
        /// <summary>
        /// MetadataPropertyHandling.Ignore reads $-prefixed properties as ordinary data;
        /// DateParseHandling.None keeps date-looking strings as strings until a DateTime or
        /// DateTimeOffset member binds them, where the IsoDateTimeConverter parses them and
        /// AssumeUniversal treats values without an offset as UTC.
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
}
