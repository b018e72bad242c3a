/*
 * Deserializes a text-fields recognition result. TextFieldsResult holds indexes, a TextInfo whose
 * fieldList contains FieldList entries, each with per-source ValueList items and their
 * OriginalSymbol data, plus an availableSourceList, and an InfoDevice block. Unlike the other
 * model files, no property carries a JsonProperty attribute, so keys bind by property name, which
 * Json.NET also matches case-insensitively when no exact match exists.
 */
using System;
using System.Collections.Generic;

namespace JalroRia.Model
{
    using Newtonsoft.Json;
    using System.Globalization;

    public class TextFieldsResult
    {
        public int result_type { get; set; }
        public int light { get; set; }
        public int buf_length { get; set; }
        public int list_idx { get; set; }
        public int page_idx { get; set; }
        public TextInfo Text { get; set; }
        public InfoDevice Info { get; set; }

        /// <summary>
        /// Returns null for the JSON literal null; ToJson below writes with the same settings, so a
        /// round trip keeps date handling.
        /// </summary>
        public static TextFieldsResult FromJson(string json) => JsonConvert.DeserializeObject<TextFieldsResult>(json, TextFieldsResultConverter.Settings);
    }

    public class AvailableSourceList
    {
        public string source { get; set; }
        public int containerType { get; set; }
        public int validityStatus { get; set; }
    }

    public class FieldList
    {
        public int fieldType { get; set; }
        public string fieldName { get; set; }
        public int lcid { get; set; }
        public string lcidName { get; set; }
        public int status { get; set; }
        public string value { get; set; }
        public List<ValueList> valueList { get; set; }
        public int validityStatus { get; set; }
        /// <summary>
        /// validityList and comparisonList are List&lt;object&gt;, so JSON objects in them arrive
        /// as Json.NET JObject instances rather than typed classes.
        /// </summary>
        public List<object> validityList { get; set; }
        public int comparisonStatus { get; set; }
        public List<object> comparisonList { get; set; }
    }

    public class InfoDevice
    {
        /// <summary>
        /// TransactionID is a string here, unlike the Guid in DocType's Info, so any text is
        /// accepted without validation.
        /// </summary>
        public string TransactionID { get; set; }
        /// <summary>
        /// A DateTime, not the DateTimeOffset used in DocType's Info; the IsoDateTimeConverter
        /// parses it at binding, and AssumeUniversal treats text without an offset as UTC.
        /// </summary>
        public DateTime DateTime { get; set; }
        public string ComputerName { get; set; }
        public string UserName { get; set; }
        public string SDKVersion { get; set; }
        public string FileVersion { get; set; }
        public string DeviceType { get; set; }
        public string DeviceNumber { get; set; }
        public string DeviceLabelNumber { get; set; }
    }

    public class OriginalSymbol
    {
        /// <summary>
        /// Typed object, so either a JSON number or a string binds without error.
        /// </summary>
        public object code { get; set; }
        public int probability { get; set; }
        public RectData rect { get; set; }
    }

    public class TextInfo
    {
        public int status { get; set; }
        public int validityStatus { get; set; }
        public int comparisonStatus { get; set; }
        public string dateFormat { get; set; }
        /// <summary>
        /// Null when the key is missing, so iterate only after a null check.
        /// </summary>
        public List<FieldList> fieldList { get; set; }
        public List<AvailableSourceList> availableSourceList { get; set; }
    }

    public class ValueList
    {
        public string value { get; set; }
        public string originalValue { get; set; }
        public int originalValidity { get; set; }
        public string source { get; set; }
        public int containerType { get; set; }
        public int pageIndex { get; set; }
        public int probability { get; set; }
        public List<OriginalSymbol> originalSymbols { get; set; }
    }

    public static class TextFieldsResultSerialize
    {
        public static string ToJson(this TextFieldsResult self) => JsonConvert.SerializeObject(self, TextFieldsResultConverter.Settings);
    }

    internal static class TextFieldsResultConverter
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters = {
            new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.AssumeUniversal }
        },
        };
    }
}
