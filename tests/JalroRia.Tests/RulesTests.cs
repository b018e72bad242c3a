/*
 * Tests of the static rules in DocumentAdapter, RegulaAdapter and DocFields that turn reader
 * results into scans. TextScan builds a reader-style text result as JSON. It runs
 * TextFieldsProcessing inside TestEnv.Sent and expects exactly one scan to be produced. Other
 * tests call the recasing, field-priority and code-mapping helpers directly.
 */
using System.Linq;
using JalroRia.Controller;
using JalroRia.Model;
using READERDEMO;
using Xunit;

namespace JalroRia.Tests
{
    /// <summary>
    /// The rules the scan jobs rest on: which field is taken for which document, and how values are
    /// reshaped before they are sent.
    /// </summary>
    public class RulesTests
    {
        private static ScanerData TextScan(string docName, long docTypeId, params (eVisualFieldType type, int lcid, string value)[] fields)
        {
            // Each tuple becomes one field entry, e.g. (ft_Surname, 0, SMITH) gives
            // {"fieldType":3,"lcid":0,"value":"SMITH"}. Values are inserted unescaped, so they
            // must not contain quotes.
            var list = string.Join(",", fields.Select(f => $"{{\"fieldType\":{(int)f.type},\"lcid\":{f.lcid},\"value\":\"{f.value}\"}}"));
            var json = $"{{\"Text\":{{\"fieldList\":[{list}]}},\"Info\":{{}}}}";
            return TestEnv.Sent(() => DocumentAdapter.TextFieldsProcessing(docName, docTypeId, json)).Single();
        }

        [Fact]
        public void TextFields_LatinNamesCountOnlyForVisasAndForeignPassports()
        {
            // Fields with lcid 0 carry Latin values and lcid 1049 is Russian.
            var fields = new[] { (eVisualFieldType.ft_Surname, 0, "SMITH"), (eVisualFieldType.ft_Passport_Number, 0, "X123"), (eVisualFieldType.ft_Fathers_Name, 1049, "ИВАНОВИЧ") };
            var visa = TextScan("Visa", 178, fields);
            var passport = TextScan("Passport", 222, fields);

            // Reader type 178 maps to code 139356, which keeps the Latin surname and passport
            // number.
            Assert.Equal((139356, "SMITH", "X123"), (visa.FmsDocTypeCode, visa.Data.Surname, visa.Data.Passport_Number));
            // Type 222 maps to 103008. It drops the Latin fields and keeps the Russian patronymic,
            // recased from capitals.
            Assert.Equal((103008, null, null, "Иванович"), (passport.FmsDocTypeCode, passport.Data.Surname, passport.Data.Passport_Number, passport.Data.FathersName));
        }

        [Fact]
        public void TextFields_SeriesIsCutFromTheNumberOnlyWhenMissing()
        {
            var cut = TextScan("Passport", 222, (eVisualFieldType.ft_Document_Number, 0, "4509123456"));
            var kept = TextScan("Passport", 222, (eVisualFieldType.ft_Document_Number, 0, "4509123456"), (eVisualFieldType.ft_Document_Series, 0, "1111"));
            var tooShort = TextScan("Passport", 222, (eVisualFieldType.ft_Document_Number, 0, "4509"));

            // With no series given, 4509123456 is split into the first four digits as series and
            // the remaining six as the number.
            Assert.Equal(("4509", "123456"), (cut.Data.Document_Series, cut.Data.Document_Number_Only));
            // When a series is present the number is not split, so Document_Number_Only stays
            // null.
            Assert.Equal(("1111", null), (kept.Data.Document_Series, kept.Data.Document_Number_Only));
            // A number of only four digits is not split at all.
            Assert.Null(tooShort.Data.Document_Series);
        }

        [Fact]
        public void TextFields_AuthorityCodeGetsItsHyphenOnlyOnARussianPassport()
        {
            // On a passport a six-digit authority code gets its hyphen.
            Assert.Equal("770-001", TextScan("Passport", 222, (eVisualFieldType.ft_Authority_Code, 0, "770001")).Data.Authority_Code);
            // On a visa the code is left as read.
            Assert.Equal("770001", TextScan("Visa", 178, (eVisualFieldType.ft_Authority_Code, 0, "770001")).Data.Authority_Code);
            // A five-digit code is left unchanged even on a passport.
            Assert.Equal("77000", TextScan("Passport", 222, (eVisualFieldType.ft_Authority_Code, 0, "77000")).Data.Authority_Code);
        }

        [Fact]
        public void TextFields_ARussianRegistrationStampOfUnknownTypeCountsAsAPassport()
        {
            // With type id 0, a document name marking a Russian registration stamp still yields
            // 103008.
            Assert.Equal(103008, TextScan("Russian Federation - Registration Stamp #1", 0).FmsDocTypeCode);
            // A stamp of another country with type id 0 gets 0.
            Assert.Equal(0, TextScan("Kazakhstan - Registration Stamp", 0).FmsDocTypeCode);
        }

        [Fact]
        public void TransformCapslock_CapitalisesOnlyTheFirstLetter()
        {
            // Only the first character stays upper case; every later letter is lowered, even after
            // a hyphen.
            Assert.Equal("Иванова-петрова", DocumentAdapter.TransformCapslock("ИВАНОВА-ПЕТРОВА"));
            Assert.Equal("", DocumentAdapter.TransformCapslock(""));
            // Empty and null inputs come back as they are.
            Assert.Null(DocumentAdapter.TransformCapslock(null));
        }

        [Fact]
        public void GetFieldValue_TakesRfidThenMrzThenBarcodeThenVisual()
        {
            // Sources are tried in the order RFID, MRZ, barcode, visual, and the first one with
            // text wins.
            Assert.Equal("R", RegulaAdapter.GetFieldValue(new PFieldMap { FieldRFID = "R", FieldMRZ = "M", FieldBarcode = "B", FieldVisual = "V" }));
            // An empty string counts as missing, so MRZ is taken here.
            Assert.Equal("M", RegulaAdapter.GetFieldValue(new PFieldMap { FieldRFID = "", FieldMRZ = "M", FieldBarcode = "B", FieldVisual = "V" }));
            Assert.Equal("B", RegulaAdapter.GetFieldValue(new PFieldMap { FieldBarcode = "B", FieldVisual = "V" }));
            Assert.Equal("V", RegulaAdapter.GetFieldValue(new PFieldMap { FieldVisual = "V" }));
            Assert.Equal("", RegulaAdapter.GetFieldValue(new PFieldMap()));
            // A map with no values, or a null map, gives an empty string rather than null.
            Assert.Equal("", RegulaAdapter.GetFieldValue(null));
        }

        [Fact]
        public void GetFmsCodeDocType_MapsTheReaderTypesToMigrationCodes()
        {
            // Reader types 11, 178, 222, 240 and 27 map to the codes listed. Any other type, such
            // as 5, gives 0.
            Assert.Equal(new[] { 103007, 139356, 103008, 103008, 103012, 0 },
                new long[] { 11, 178, 222, 240, 27, 5 }.Select(DocumentAdapter.GetFmsCodeDocType));
        }

        [Fact]
        public void DocFields_ForeignPassportKeepsLatinNamesAndTheWholeNumber_UnknownTypeIsDropped()
        {
            // The surname appears twice: an MRZ value with lcid 0 and a visual value with lcid
            // 1049.
            var fields = DocFields.FromJson("{\"ListVerifiedFields\":{\"pFieldMaps\":[" +
                "{\"wFieldType\":3,\"wLCID\":0,\"Field_MRZ\":\"NAZARBAYEV\"},{\"wFieldType\":3,\"wLCID\":1049,\"Field_Visual\":\"НАЗАРБАЕВ\"}," +
                "{\"wFieldType\":2,\"wLCID\":0,\"Field_MRZ\":\"N12345678\"},{\"wFieldType\":9,\"wLCID\":0,\"Field_Visual\":\"ALMATY\"}]},\"Info\":{}}");
            var alien = TestEnv.Sent(() => DocumentAdapter.DocFieldsProcessing(fields, 27, "Kazakhstan - Passport", "{}")).Single();

            // For type 27 the Latin MRZ surname is chosen over the Cyrillic one. The whole number
            // N12345678 is kept, and the visual birthplace goes into Place_of_Birth_Lat.
            Assert.Equal((103012, "NAZARBAYEV", "N12345678", "ALMATY"), (alien.FmsDocTypeCode, alien.Data.Surname, alien.Data.Document_Number, alien.Data.Place_of_Birth_Lat));
            TestEnv.ClearLog();
            // A type that maps to 0 produces no scan at all and logs that its code could not be
            // found.
            Assert.Empty(TestEnv.Sent(() => DocumentAdapter.DocFieldsProcessing(fields, 5, "Unknown", "{}")));
            Assert.True(TestEnv.Logged("Не удалось определить ФМС код типа документа для 5"));
        }
    }
}
