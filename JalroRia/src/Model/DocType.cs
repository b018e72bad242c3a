/*
 * Models a document-type recognition result. DocType.FromJson reads a top-level object with
 * indexes, a CandidatesList of Candidate entries, each with its own FdsidList, and an Info block,
 * using Converter.Settings. The Info class here is also the type DocFields uses for its Info
 * block. The Serialize extensions write a DocType back either with the same Converter.Settings, so
 * a round trip keeps its date handling, or with PassportDataConverterLog.Settings from
 * ScanerData.cs, which indents the output and writes dates as day-month-year.
 */
using System;
using System.Collections.Generic;

namespace JalroRia.Model
{
    using Newtonsoft.Json;

    public class DocType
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

        [JsonProperty("CandidatesList")]
        public CandidatesList CandidatesList { get; set; }

        [JsonProperty("Info")]
        public Info Info { get; set; }

        public static DocType FromJson(string json) => JsonConvert.DeserializeObject<DocType>(json, Model.Converter.Settings);
    }

    public class CandidatesList
    {
        [JsonProperty("RecResult")]
        public long RecResult { get; set; }

        [JsonProperty("Count")]
        public long Count { get; set; }

        /// <summary>
        /// Null when the key is missing; Count is not checked against the array length.
        /// </summary>
        [JsonProperty("Candidates")]
        public Candidate[] Candidates { get; set; }
    }

    public class Candidate
    {
        [JsonProperty("DocumentName")]
        public string DocumentName { get; set; }

        [JsonProperty("ID")]
        public long Id { get; set; }

        /// <summary>
        /// A double; nothing in this file orders or selects candidates by it.
        /// </summary>
        [JsonProperty("P")]
        public double P { get; set; }

        [JsonProperty("Rotated180")]
        public long Rotated180 { get; set; }

        [JsonProperty("RotationAngle")]
        public long RotationAngle { get; set; }

        [JsonProperty("NecessaryLights")]
        public long NecessaryLights { get; set; }

        [JsonProperty("RFID_Presence")]
        public long RfidPresence { get; set; }

        [JsonProperty("CheckAuthenticity")]
        public long CheckAuthenticity { get; set; }

        [JsonProperty("UVExp")]
        public long UvExp { get; set; }

        [JsonProperty("OVIExp")]
        public long OviExp { get; set; }

        [JsonProperty("AuthenticityNecessaryLights")]
        public long AuthenticityNecessaryLights { get; set; }

        [JsonProperty("FDSIDList")]
        public FdsidList FdsidList { get; set; }
    }

    public class FdsidList
    {
        [JsonProperty("ICAOCode")]
        public string IcaoCode { get; set; }

        [JsonProperty("Count")]
        public long Count { get; set; }

        [JsonProperty("List")]
        public long[] List { get; set; }

        [JsonProperty("dType")]
        public long DType { get; set; }

        [JsonProperty("dFormat")]
        public long DFormat { get; set; }

        /// <summary>
        /// Unlike the other flags in this file, which are longs, dMRZ is typed bool.
        /// </summary>
        [JsonProperty("dMRZ")]
        public bool DMrz { get; set; }

        [JsonProperty("dDescription")]
        public string DDescription { get; set; }

        [JsonProperty("dYear")]
        public string DYear { get; set; }

        [JsonProperty("dCountryName")]
        public string DCountryName { get; set; }
    }

    public class Info
    {
        /// <summary>
        /// A DateTimeOffset parsed at binding time by the IsoDateTimeConverter; with
        /// AssumeUniversal, text lacking an offset comes out with a zero offset.
        /// </summary>
        [JsonProperty("DateTime")]
        public DateTimeOffset DateTime { get; set; }

        /// <summary>
        /// Guid-typed, so a TransactionID string that is not a valid Guid makes deserialization
        /// throw.
        /// </summary>
        [JsonProperty("TransactionID")]
        public Guid TransactionId { get; set; }

        [JsonProperty("ComputerName")]
        public string ComputerName { get; set; }

        [JsonProperty("UserName")]
        public string UserName { get; set; }

        [JsonProperty("SDKVersion")]
        public string SdkVersion { get; set; }

        [JsonProperty("FileVersion")]
        public string FileVersion { get; set; }

        [JsonProperty("DeviceType")]
        public string DeviceType { get; set; }

        [JsonProperty("DeviceNumber")]
        public string DeviceNumber { get; set; }

        [JsonProperty("DeviceLabelNumber")]
        public string DeviceLabelNumber { get; set; }
    }

    public static class Serialize
    {
        public static string ToJson(this DocType self) => JsonConvert.SerializeObject(self, Model.Converter.Settings);
        /// <summary>
        /// With the log settings, DateTimeOffset values such as Info.DateTime are written as
        /// dd-MM-yyyy, so their time of day and offset are dropped from this output.
        /// </summary>
        public static string ToJsonLog(this DocType self) => JsonConvert.SerializeObject(self, Model.PassportDataConverterLog.Settings);
    }

    internal static class Converter
    {
        /// <summary>
        /// Same content as DocFieldsConverter and PassportDataConverter settings, but a separate
        /// instance, so editing one leaves the others unchanged.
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
