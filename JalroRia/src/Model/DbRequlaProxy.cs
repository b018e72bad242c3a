/*
 * Holds one person's name, birth, identity document, visa, photo and address data as plain
 * settable properties with no behaviour and no JSON attributes of its own. Names appear twice, as
 * SurName/FirstName/Patronymic and as Tr-prefixed counterparts. Every date is kept as a string, so
 * no parsing or format checking happens in this class.
 */
using System;

namespace JalroRia.Model
{
    using Newtonsoft.Json;

    public class DbRequlaProxy
    {

        /// <summary>
        /// Guid-typed, so any text that fills it must already have been converted to a valid Guid
        /// by whoever builds this object.
        /// </summary>
        public Guid Transaction_id { get; set; }

        public int AppModuleId { get; set; }

        public string SurName { get; set; }
        public string FirstName { get; set; }
        public string Patronymic { get; set; }

        public string TrSurName { get; set; }
        public string TrFirstName { get; set; }
        public string TrPatronymic { get; set; }

        /// <summary>
        /// Foreigner and Gender are ints, not bools or enums, so any integer is accepted and no
        /// range is checked here.
        /// </summary>
        public int Foreigner { get; set; }
        public int Gender { get; set; }
        public StatusExporte StatusExporte { get; set; }

        /// <summary>
        /// Birthday and the other date properties are plain strings with no imposed format, so
        /// producer and consumer must agree on the format themselves.
        /// </summary>
        public string Birthday { get; set; }

        public string BirthCountry { get; set; }
        public string Alpha3CodeBirthCountry { get; set; }
        public string BirthPlace { get; set; }
        public string BirthRegion { get; set; }
        public string BirthArea { get; set; }
        public string BirthCity { get; set; }
        public string BirthLocality { get; set; }

        public string Alpha3Code { get; set; }

        public string IdentityDocName { get; set; }
        public int FmsIdentityDocCode { get; set; }
        public string IdentityDocSeries { get; set; }
        public string IdentityDocNumber { get; set; }
        public string IdentityDocDateGive { get; set; }
        public string IdentityDocDateValidUntil { get; set; }
        public string IdentityDocCodeSubDivisions { get; set; }
        public string IdentityDocWhoGive { get; set; }

        public string FanId { get; set; }
        public string VisaValidFrom { get; set; }
        public string VisaValidUntil { get; set; }
        public string VisaNumber { get; set; }
        public string VisaType { get; set; }
        public string VisaNumberOfEntries { get; set; }
        public string LedColor { get; set; }

        /// <summary>
        /// An auto-property holding the array reference as given; the class neither copies nor
        /// validates the bytes.
        /// </summary>
        public byte[] Photo { get; set; }

        public string Address_Date_Registration { get; set; }
        public string Address_State { get; set; }
        public string Address_City { get; set; }
        public string Address_Area { get; set; }
        public string Address_Street { get; set; }
        public string Address_House { get; set; }
        public string Address_Building { get; set; }
        public string Address_Flat { get; set; }
        public string Other { get; set; }

    }
}
