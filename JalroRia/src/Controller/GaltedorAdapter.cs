/*
 * Converts a scan into a database proxy record and saves it when the configured HMA type is
 * Edelweiss. SendToHMA first calls GaltedorRegulaProxy, which copies name, document, visa, address
 * and photo fields from the scan. It remaps the document code and then picks the name, birthplace
 * and number sources from that code. GetGender and IsForeigner turn text fields into numeric
 * flags. Image scans are not saved, and for any other HMA type nothing is saved at all.
 */
using System;
using System.Linq;
using JalroRia.ALS;
using JalroRia.Model;
using Newtonsoft.Json;

namespace JalroRia.Controller
{
    public class GaltedorAdapter : IHMASystem
    {
        public void SendToHMA(ScanerData scanerData)
        {
            // The proxy is built before the HMA type check, so conversion runs and logs its own
            // errors even when nothing is saved.
            var dbRequlaProxy = GaltedorRegulaProxy(scanerData);

            if (LoadConfig.GetHMAType().Equals("Edelweiss"))
            {
                // Image scans only produce a warning and return, so SybaseAdapter is reached only
                // for document scans.
                if (scanerData.DocTypeFullDescription == "Image")
                {
                    LoadConfig.Log.Warning("В разработке, так как пока изображения сохраняем на диск");
                    return;
                }

                SybaseAdapter.SaveRegulaData(dbRequlaProxy);
            }

        }
        /// <summary>
        /// Вернет пол из GRT REF_GENDER
        /// </summary>
        /// <param name="gender"></param>
        /// <returns></returns>
        public int GetGender(string gender)
        {
            // Неопределен
            int genderNum = 2;
            if(gender == null)
            {
                return genderNum;
            }
            // Matching is exact and case-sensitive: "M" gives 0 and "F" gives 1, while "m", "X" or
            // an empty string give 2, the same as null.
            switch (gender)
            {
                case "M":
                    genderNum = 0; // Мужской
                    break;
                case "F":
                    genderNum = 1; // Женский
                    break;
                default:
                    genderNum = 2; // Неопределен
                    break;
            }
            //  0 Мужской
            //  1 Женский
            //  2 Неопределен
            return genderNum;
        }
        /// <summary>
        /// Признак иностранного гражданина или лица без гражданства
        /// </summary>
        /// <param name="nat"></param>
        /// <returns></returns>
        public int IsForeigner(string nat)
        {
            // Является иностранным гражданином или лицом без гражданства
            int isForeigner = 0;
            if (nat == null)
            {
                return isForeigner;
            }
            // The comparison is exact and case-sensitive: "RUS" gives 0, while "rus", "UKR" or an
            // empty string give 1. A null code returns 0 before this line is reached.
            isForeigner = nat.Equals("RUS") ? 0 : 1;
            return isForeigner;
        }

        public DbRequlaProxy GaltedorRegulaProxy(ScanerData pd)
        {
            var regulaData = new DbRequlaProxy();
            // Any exception here, such as a null pd.Data, is logged and the partly filled proxy is
            // still returned, so callers cannot tell a failed conversion from a complete one.
            try
            {

                // For an "Image" description no field is copied and the proxy is returned as
                // constructed.
                if (pd.DocTypeFullDescription != "Image")
                {
                    string firstName = "";
                    regulaData.Transaction_id = pd.TransactionId;
                    regulaData.SurName = pd.Data.Surname;
                    firstName = pd.Data.FirstName;
                    regulaData.AppModuleId = LoadConfig.GetScanAppModuleId();
                    regulaData.Alpha3Code = pd.Data.Nationality_Code;

                    // Every later code check except the one on validity dates reads this possibly
                    // remapped value.
                    regulaData.FmsIdentityDocCode = pd.FmsDocTypeCode;

                    //!!!АЛЕРТ!!!
                    //Если не российский гражданин РФ, но заграник то выгружаем по 103012
                    if (regulaData.FmsIdentityDocCode == 103007 && regulaData.Alpha3Code != "RUS")
                    {
                        regulaData.FmsIdentityDocCode = 103012;
                    }

                    // Checks the remapped code, so a first name like "IVAN PETROVICH" splits into
                    // first name and patronymic only for RUS holders. With three or more words only
                    // the first is kept and the patronymic stays unset.
                    if ((regulaData.FmsIdentityDocCode == 103007) && firstName != null && firstName.Contains(' '))
                    {
                        regulaData.FirstName = firstName.Split(' ')[0];
                        if (firstName.Split(' ').Length == 2)
                        {
                            regulaData.Patronymic = firstName.Split(' ')[1];
                        }
                    }
                    else
                    {
                        // When the name is not split, FathersName supplies the patronymic as
                        // scanned.
                        regulaData.FirstName = pd.Data.FirstName;
                        regulaData.Patronymic = pd.Data.FathersName;
                    }

                    regulaData.TrSurName = pd.Data.SurnameLt;
                    regulaData.TrFirstName = pd.Data.FirstNameLt;
                    regulaData.TrPatronymic = pd.Data.FathersNameLt;

                    regulaData.Foreigner = IsForeigner(pd.Data.Nationality_Code);
                    regulaData.Gender = GetGender(pd.Data.Sex);

                    regulaData.StatusExporte = Model.StatusExporte.New;
                    regulaData.Birthday = pd.Data.DateOfBirth;
                    regulaData.BirthPlace = pd.Data.Place_of_Birth;

                    // For these two codes the Latin birthplace replaces Place_of_Birth.
                    // Place_of_Birth_Ino is used only when the Latin one is empty, and if both are
                    // empty the result stays null or empty rather than going back to
                    // Place_of_Birth.
                    if (regulaData.FmsIdentityDocCode == 103012 || regulaData.FmsIdentityDocCode == 103007)
                    {
                        regulaData.BirthPlace = pd.Data.Place_of_Birth_Lat;
                        if (string.IsNullOrEmpty(regulaData.BirthPlace))
                        {
                            if (!string.IsNullOrEmpty(pd.Data.Place_of_Birth_Ino))
                            {
                                regulaData.BirthPlace = pd.Data.Place_of_Birth_Ino;
                            }
                        }
                    }

                    regulaData.IdentityDocName = pd.DocTypeFullDescription;

                    regulaData.IdentityDocSeries = pd.Data.Document_Series;
                    regulaData.IdentityDocNumber = pd.Data.Document_Number_Only;


                    //Так как теоретически в спеццифичных документах цифро-буквенный номер, нужно отправлять его целиком
                    if (regulaData.FmsIdentityDocCode == 103012)
                    {
                        regulaData.IdentityDocNumber = pd.Data.Document_Number;
                    }



                    regulaData.IdentityDocDateGive = pd.Data.Date_of_Issue;

                    regulaData.VisaValidUntil = pd.Data.Date_of_Expiry;
                    // This reads the scan's original code, so a non-RUS 103007 document already
                    // remapped to 103012 still gets its expiry date as the validity date.
                    if (pd.FmsDocTypeCode == 103007)
                    {
                        regulaData.IdentityDocDateValidUntil = pd.Data.Date_of_Expiry;
                    }


                    string authCode = pd.Data.Authority_Code;

                    // A six-character authority code gets a dash after its third character, for
                    // example "123456" becomes "123-456". Null and other lengths are kept
                    // unchanged.
                    if (authCode?.Length == 6)
                    {
                        authCode = authCode.Insert(3, "-");
                    }

                    regulaData.IdentityDocCodeSubDivisions = authCode;


                    regulaData.IdentityDocWhoGive = pd.Data.Authority_Foreign;
                    // Authority takes priority over Authority_Foreign whenever it is non-empty.
                    if (!string.IsNullOrEmpty(pd.Data.Authority))
                    {
                        regulaData.IdentityDocWhoGive = pd.Data.Authority;
                    }

                    regulaData.VisaValidFrom = pd.Data.Visa_Valid_From;

                    regulaData.VisaValidUntil = pd.Data.Visa_Valid_Until;
                    // Only for code 139356 does a missing visa end date fall back to the document
                    // expiry date. For other codes a null Visa_Valid_Until stays null.
                    if ((regulaData.FmsIdentityDocCode == 139356) && (regulaData.VisaValidUntil == null))
                    {
                        regulaData.VisaValidUntil = pd.Data.Date_of_Expiry;
                    }

                    regulaData.VisaNumber = pd.Data.Visa_Number;

                    regulaData.VisaType = pd.Data.Visa_Type;

                    regulaData.VisaNumberOfEntries = pd.Data.Number_of_Entries;

                    regulaData.LedColor = pd.LedColor;

                    regulaData.Photo = pd.Photo;

                    // Address fields turn null into empty strings, while the other copied fields
                    // keep nulls as they are.
                    regulaData.Address_Date_Registration = pd.Data.Date_Registration ?? "";
                    regulaData.Address_State = pd.Data.Address_State ?? "";
                    regulaData.Address_City = pd.Data.Address_City ?? "";
                    regulaData.Address_Area = pd.Data.Address_Area ?? "";
                    regulaData.Address_Street = pd.Data.Address_Street ?? "";
                    regulaData.Address_House = pd.Data.Address_House ?? "";
                    regulaData.Address_Building = pd.Data.Address_Building ?? "";
                    regulaData.Address_Flat = pd.Data.Address_Flat ?? "";

                    regulaData.Other = pd.Data.Other;
                }
            }
            catch (Exception ex)
            {
                LoadConfig.Log.Error(ex, "Сбой при конвертации данных в RegulaProxy");
            }

            return regulaData;
        }
    }
}
