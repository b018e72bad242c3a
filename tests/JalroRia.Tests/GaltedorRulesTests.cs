/*
 * Unit tests of GaltedorAdapter's mapping from a scan to the guest row, with no database involved.
 * Proxy builds a scan from a document type code and document data and returns the DbRequlaProxy
 * the adapter produces. GetGender and IsForeigner are checked on their own.
 */
using System.Linq;
using JalroRia.Controller;
using JalroRia.Model;
using Xunit;

namespace JalroRia.Tests
{
    /// <summary>
    /// How GaltedorAdapter turns a scan into the guest row that SybaseAdapter saves.
    /// </summary>
    public class GaltedorRulesTests
    {
        /// <summary>
        /// The description is always Passport, so only the code and the data steer the mapping.
        /// </summary>
        private static DbRequlaProxy Proxy(int code, DocumentData data) =>
            new GaltedorAdapter().GaltedorRegulaProxy(new ScanerData { FmsDocTypeCode = code, DocTypeFullDescription = "Passport", Data = data });

        [Fact]
        public void ForeignHolderOfARussianTravelPassport_IsSavedAs103012WithTheWholeNumberAndLatinBirthplace()
        {
            var proxy = Proxy(103007, new DocumentData { Nationality_Code = "KAZ", Document_Number = "N1234567", Document_Number_Only = "1234567", Place_of_Birth = "АЛМАТЫ", Place_of_Birth_Ino = "ALMATY" });
            var russian = Proxy(103007, new DocumentData { Nationality_Code = "RUS", Document_Number = "721234567", Document_Number_Only = "1234567", Place_of_Birth_Lat = "MOSCOW", Date_of_Expiry = "01.01.2030" });

            // On code 103007 a non-RUS holder becomes code 103012 with Foreigner 1. The whole
            // number N1234567 is kept rather than the number-only part, and the birthplace comes
            // from Place_of_Birth_Ino.
            Assert.Equal((103012, "N1234567", "ALMATY", 1), (proxy.FmsIdentityDocCode, proxy.IdentityDocNumber, proxy.BirthPlace, proxy.Foreigner));
            // A RUS holder keeps 103007, the number-only part and the Latin birthplace. The expiry
            // date goes to IdentityDocDateValidUntil.
            Assert.Equal((103007, "1234567", "MOSCOW", "01.01.2030"), (russian.FmsIdentityDocCode, russian.IdentityDocNumber, russian.BirthPlace, russian.IdentityDocDateValidUntil));
            // On 103008 the Cyrillic birthplace is taken over the Latin one.
            Assert.Equal("АЛМАТЫ", Proxy(103008, new DocumentData { Place_of_Birth = "АЛМАТЫ", Place_of_Birth_Lat = "ALMATY" }).BirthPlace);
        }

        [Fact]
        public void TravelPassportFirstName_IsSplitIntoNameAndPatronymic()
        {
            var two = Proxy(103007, new DocumentData { Nationality_Code = "RUS", FirstName = "IVAN PETROVICH", FathersName = "X" });
            var three = Proxy(103007, new DocumentData { Nationality_Code = "RUS", FirstName = "ANNA MARIA LUISA" });
            var passport = Proxy(103008, new DocumentData { FirstName = "ИВАН ПЕТР", FathersName = "ИВАНОВИЧ" });

            // On 103007 a two-word first name is split at the space. The second word becomes the
            // patronymic, replacing FathersName X.
            Assert.Equal(("IVAN", "PETROVICH"), (two.FirstName, two.Patronymic));
            // Three words keep only the first as the name and leave the patronymic null.
            Assert.Equal(("ANNA", null), (three.FirstName, three.Patronymic));
            // On 103008 names pass through unsplit.
            Assert.Equal(("ИВАН ПЕТР", "ИВАНОВИЧ"), (passport.FirstName, passport.Patronymic));
        }

        [Fact]
        public void AuthorityCodeGetsItsHyphen_DomesticAuthorityWins()
        {
            var proxy = Proxy(103008, new DocumentData { Authority_Code = "770001", Authority = "ОВД", Authority_Foreign = "MVD" });

            // A six-digit code gets a hyphen after its third digit, and the domestic Authority is
            // chosen over Authority_Foreign.
            Assert.Equal(("770-001", "ОВД"), (proxy.IdentityDocCodeSubDivisions, proxy.IdentityDocWhoGive));
            var foreign = Proxy(103008, new DocumentData { Authority_Code = "770-001", Authority_Foreign = "MVD" });
            // An already hyphenated code is kept, and Authority_Foreign is used when no domestic
            // Authority is set.
            Assert.Equal(("770-001", "MVD"), (foreign.IdentityDocCodeSubDivisions, foreign.IdentityDocWhoGive));
        }

        [Fact]
        public void VisaValidUntil_FallsBackToTheExpiryOnlyForAVisa()
        {
            // For code 139356 a missing Visa_Valid_Until falls back to Date_of_Expiry.
            Assert.Equal("01.01.2027", Proxy(139356, new DocumentData { Date_of_Expiry = "01.01.2027" }).VisaValidUntil);
            // An explicit Visa_Valid_Until wins over the expiry.
            Assert.Equal("05.05.2026", Proxy(139356, new DocumentData { Date_of_Expiry = "01.01.2027", Visa_Valid_Until = "05.05.2026" }).VisaValidUntil);
            // Other codes never fill VisaValidUntil.
            Assert.Null(Proxy(103008, new DocumentData { Date_of_Expiry = "01.01.2027" }).VisaValidUntil);
        }

        [Fact]
        public void GetGenderAndIsForeigner_MapTheReaderCodes()
        {
            var adapter = new GaltedorAdapter();
            // M maps to 0, F to 1, and any other value, null included, to 2.
            Assert.Equal(new[] { 0, 1, 2, 2 }, new[] { "M", "F", "X", null }.Select(adapter.GetGender));
            // Only a non-RUS code counts as foreign; RUS and null both give 0.
            Assert.Equal(new[] { 0, 1, 0 }, new[] { "RUS", "KAZ", null }.Select(adapter.IsForeigner));
        }
    }
}
