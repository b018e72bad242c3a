/*
 * Turns a document scanner's recognised fields into a DocumentData record and hands it, wrapped in
 * ScanerData, to the management-system adapter chosen at start-up. There are two entry points.
 * TextFieldsProcessing parses the scanner's JSON text result and maps every field type in one
 * switch. DocFieldsProcessing takes already-parsed DocFields plus an optional photo and routes, by
 * the code from GetFmsCodeDocType, to PassportRF, PassportRFZagran, AliensPassport or Visa. Each
 * path picks a field's variant by its lcid (1049 for Cyrillic, 0 for Latin), fills a fresh
 * DocumentData, adds the hotel id from LoadConfig and calls SendToHMA on the shared static _hma.
 * Apart from that one field, the class keeps no state between calls, so every call builds and
 * sends its own record.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using JalroRia.ALS;
using JalroRia.Model;

using Microsoft.Win32;
using PMSDefinitions;
using static JalroRia.ALS.LoadConfig;
using READERDEMO;

namespace JalroRia.Controller
{
    /// <summary>
    /// Holds no per-call state. Every method builds its own DocumentData and ScanerData locally, so
    /// the only thing calls have in common is the adapter instance kept in _hma.
    /// </summary>
    public static class DocumentAdapter
    {
        /// <summary>
        /// Assigned once, in the static constructor, and read by every sending method below.
        /// GetHMASystem hands out this same instance, so outside callers and this class talk to one
        /// adapter.
        /// </summary>
        private static IHMASystem _hma;

        /// <summary>
        /// Chooses the management-system adapter once per process from configuration. A
        /// configuration change takes effect only after the service restarts.
        /// </summary>
        static DocumentAdapter()
        {
            // The configured value is matched by the switch below with ordinary case-sensitive
            // string comparison, so a value such as "ecvi" or "EDELWEISS" matches neither case.
            var type = LoadConfig.GetHMAType();
            // There is no default branch. An unmatched value raises no error here and shows up
            // only in the debug log line after the switch.
            switch (type)
            {
                case "Edelweiss":
                    // Each recognised setting creates one adapter instance, which then lives for
                    // the rest of the process and serves every send from this class.
                    _hma = new GaltedorAdapter();

                    break;
                case "Ecvi":
                    _hma = new EcviAdpter();

                    break;
            }

            // Logs the raw configured value even when it matched no case, which makes this line
            // the place to look when no adapter was chosen.
            Log.Debug("HMA Type: {H}", type);
        }

        /// <summary>
        /// Returns whatever the static constructor chose, which is null when the configured type
        /// matched neither case. Every call returns the same instance.
        /// </summary>
        public static IHMASystem GetHMASystem(){return _hma;}

        /// <summary>
        /// Builds a document record from the scanner's text-field JSON and sends it. Unlike
        /// DocFieldsProcessing, it maps every supported field type in a single pass whatever the
        /// document type, and it attaches no photo.
        /// </summary>
        public static void TextFieldsProcessing(string docName, long docTypeId, string scaner_data, string ledColor = "ledNone", string image_guid = "")
        {
            // Parsing, mapping and sending all sit inside this try. A malformed scaner_data
            // string, or a parsed result without Text or Info, raises inside it and ends in the
            // log instead of at the caller.
            try
            {
                Log.Debug("Формируем и отправляем результат обработки Text полей.");
                // docName is logged before parsing, so a failure in FromJson can still be matched
                // in the log to the document that caused it.
                Log.Debug("Разбор {X}", docName);
                // From here on the method reads only Text.fieldList and the Info block of the
                // parsed result. Everything else in the JSON reaches the receiver only as the raw
                // ScanData string.
                var dataResult = TextFieldsResult.FromJson(scaner_data);
                // The "007" log-on code turns on verbose logging of the parsed personal data, here
                // and at each field below.
                if (LoadConfig.GetLogOnCode().Equals("007"))
                {
                    Log.Debug(" ++++++++++++++++++++++++++++++++++++++++++++++  ");
                    // The @ in the template asks the logger to destructure the whole parsed
                    // object, so every recognised personal field is written to the debug log while
                    // this mode is on.
                    Log.Debug("{@F}", dataResult);
                    Log.Debug(" ++++++++++++++++++++++++++++++++++++++++++++++  ");
                }

                // The code is worked out before the field loop because several cases below
                // (surname, given names, nationality, passport number, authority code) depend on
                // it.
                var docCode = GetFmsCodeDocType(docTypeId);
                // Для мультилейн машинок, в Teho 2810 не распознается строка в устройстве, только ввод вручную. 
                if (docCode == 0 && docName.Contains("Russian Federation")
                    && docName.Contains("Registration Stamp"))
                    docCode = 103008;

                // By this point docCode is a mapped code, the 103008 override for a registration
                // stamp, or 0 for an unknown type id. Processing continues in every case.
                // Led_Color is the only property set up front; the rest stay at their defaults
                // unless a matching field arrives.
                var result = new DocumentData {Led_Color = ledColor};
                // If a field type arrives more than once with a matching lcid, the last occurrence
                // overwrites the earlier ones.
                foreach (var fieldList in dataResult.Text.fieldList)
                {
                    // fieldType is cast to eVisualFieldType, and any value without a case below is
                    // skipped without a log entry. Within a case, the lcid picks which script
                    // variant of the field is accepted.
                    switch ((eVisualFieldType) fieldList.fieldType)
                    {
                        case eVisualFieldType.ft_Surname: // 	Фамилия
                            // Only Cyrillic (1049) names pass through TransformCapslock; Latin
                            // values in the next branch are stored as read.
                            if (fieldList.lcid == 1049)
                            {
                                result.Surname = TransformCapslock(fieldList.value);
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Фамилия: {X}", result.Surname);
                            }
                            else if ((fieldList.lcid == 0) && ((docCode == 139356) || (docCode == 103012)))
                            {
                                result.Surname = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Фамилия [visa, ino]: {X}", result.Surname);
                            }
                            break;
                        // Given names follow the surname rule: the Cyrillic value goes through
                        // TransformCapslock, and the Latin value is accepted only for codes 139356
                        // and 103012 and stored as read.
                        case eVisualFieldType.ft_Given_Names:
                            if (fieldList.lcid == 1049)
                            {
                                result.FirstName = TransformCapslock(fieldList.value);
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Имя: {X}", result.FirstName);
                            }
                            else if ((fieldList.lcid == 0) && ((docCode == 139356) || (docCode == 103012)))
                            {
                                result.FirstName = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Имя [visa, ino]: {X}", result.FirstName);
                            }
                            break;
                        // Only the 1049 variant is read and case-normalised. There is no Latin
                        // branch, so FathersName stays unset whenever the scanner reports no
                        // Cyrillic variant, for example on visas.
                        case eVisualFieldType.ft_Fathers_Name:
                            if (fieldList.lcid == 1049)
                            {
                                result.FathersName = TransformCapslock(fieldList.value);
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Отчество: {X}", result.FathersName);
                            }
                            break;
                        // Sex, date of birth and nationality code come from the lcid 0 variant
                        // whatever the document code. A Cyrillic variant of these fields, if
                        // present, is ignored.
                        case eVisualFieldType.ft_Sex:
                            if (fieldList.lcid == 0)
                            {
                                result.Sex = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Пол: {X}", result.Sex);
                            }
                            break;
                        case eVisualFieldType.ft_Date_of_Birth: // 	Дата рождения
                            if (fieldList.lcid == 0)
                            {
                                result.DateOfBirth = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Дата рождения: {X}", result.DateOfBirth);
                            }
                            break;
                        // Unlike ft_Nationality further down, the nationality code is accepted for
                        // every document code, not just for visas and foreign passports.
                        case eVisualFieldType.ft_Nationality_Code:
                            if (fieldList.lcid == 0)
                            {
                                result.Nationality_Code = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Гражданство: {X}", result.Nationality_Code);
                            }
                            break;
                        // Place of birth and the address parts below are stored exactly as read.
                        // TransformCapslock is applied only to the three name fields, so these
                        // keep the scanner's casing.
                        case eVisualFieldType.ft_Place_of_Birth:
                            if (fieldList.lcid == 1049)
                            {
                                result.Place_of_Birth = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Место рождения: {X}", result.Place_of_Birth);
                            }
                            break;
                        // The registration date is read from the Cyrillic variant, while every
                        // other date in this switch (birth, issue, expiry, visa start) comes from
                        // lcid 0.
                        case eVisualFieldType.ft_Date_of_Registration:
                            if (fieldList.lcid == 1049)
                            {
                                result.Date_Registration = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Дата прописки: {X}", result.Date_Registration);
                            }
                            break;
                        // The address cases from here to Address_Flat each map one field type to
                        // one property, Cyrillic variant only, with no combining or reformatting
                        // of the parts.
                        case eVisualFieldType.ft_Address_State:
                            if (fieldList.lcid == 1049)
                            {
                                result.Address_State = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Адрес (область): {X}", result.Address_State);
                            }
                            break;
                        case eVisualFieldType.ft_Address_Area:
                            if (fieldList.lcid == 1049)
                            {
                                result.Address_Area = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Адрес (район): {X}", result.Address_Area);
                            }
                            break;
                        case eVisualFieldType.ft_Address_City:
                            if (fieldList.lcid == 1049)
                            {
                                result.Address_City = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Адрес (город): {X}", result.Address_City);
                            }
                            break;
                        case eVisualFieldType.ft_Address_Street:
                            if (fieldList.lcid == 1049)
                            {
                                result.Address_Street = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Адрес (улица): {X}", result.Address_Street);
                            }
                            break;
                        case eVisualFieldType.ft_Address_House:
                            if (fieldList.lcid == 1049)
                            {
                                result.Address_House = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Адрес (номер дома): {X}", result.Address_House);
                            }
                            break;
                        case eVisualFieldType.ft_Address_Building:
                            if (fieldList.lcid == 1049)
                            {
                                result.Address_Building = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Адрес (номер корпуса): {X}", result.Address_Building);
                            }
                            break;
                        case eVisualFieldType.ft_Address_Flat:
                            if (fieldList.lcid == 1049)
                            {
                                result.Address_Flat = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Адрес (номер квартиры): {X}", result.Address_Flat);
                            }
                            break;
                        // Both script variants can reach this case, and each branch overwrites
                        // Authority_Code. When both are present, whichever comes later in
                        // fieldList is the one kept.
                        case eVisualFieldType.ft_Authority_Code:
                            if (fieldList.lcid == 1049)
                            {
                                result.Authority_Code = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Код органа выдачи: {X}", result.Authority_Code);
                            }
                            else if (fieldList.lcid == 0)
                            {
                                var authorityCode = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Код органа выдачи: {X}", authorityCode);

                                // The raw value is stored first, so the result still holds it when
                                // the reformatting condition below does not apply.
                                result.Authority_Code = authorityCode;
                                // The length is checked before Substring, so shorter codes cannot
                                // make Substring throw. The document-code check limits the
                                // hyphenation to the Russian passport code.
                                if ((authorityCode.Length == 6) && (docCode == 103008))
                                {
                                    // A six-character authority code read from the Latin (lcid 0)
                                    // field of a Russian passport is rewritten with a hyphen after
                                    // the third character, so "770001" becomes "770-001". Codes of
                                    // any other length, or from other document codes, are passed
                                    // through as read.
                                    result.Authority_Code = authorityCode.Substring(0, 3) + "-" + authorityCode.Substring(3);
                                    if (LoadConfig.GetLogOnCode().Equals("007"))
                                        Log.Debug("Преобразовали Код органа выдачи в: {X}", result.Authority_Code);
                                }
                            }
                            break;
                        // Only the Cyrillic authority is read here, into Authority. The DocFields
                        // mappers for foreign passports store the authority in Authority_Foreign
                        // instead.
                        case eVisualFieldType.ft_Authority:
                            if (fieldList.lcid == 1049)
                            {
                                result.Authority = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Орган выдачи документа: {X}", result.Authority);
                            }
                            break;
                        // Free-text extra information is taken only in its Cyrillic variant and
                        // stored as read.
                        case eVisualFieldType.ft_Other:
                            if (fieldList.lcid == 1049)
                            {
                                result.Other = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Иная информация: {X}", result.Other);
                            }
                            break;
                        // The issue date is read from lcid 0, like the birth and expiry dates,
                        // unlike the registration date above.
                        case eVisualFieldType.ft_Date_of_Issue:
                            if (fieldList.lcid == 0)
                            {
                                result.Date_of_Issue = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Дата выдачи: {X}", result.Date_of_Issue);
                            }
                            break;
                        // This combined series-and-number value feeds the split after the loop
                        // whenever no separate series field has been read.
                        case eVisualFieldType.ft_Document_Number:
                            if (fieldList.lcid == 0)
                            {
                                result.Document_Number = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Серия и номер документа: {X}", result.Document_Number);
                            }
                            break;
                        // A series read here stops the split after the loop, because that split
                        // runs only while Document_Series is still empty.
                        case eVisualFieldType.ft_Document_Series:
                            if (fieldList.lcid == 0)
                            {
                                result.Document_Series = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Серия документа: {X}", result.Document_Series);
                            }
                            break;
                        // When the split after the loop runs, it overwrites Document_Number_Only.
                        // A booklet number read here survives only if a series field was also read
                        // or Document_Number has four characters or fewer.
                        case eVisualFieldType.ft_Booklet_Number: // 	Номер документа
                            if (fieldList.lcid == 0)
                            {
                                result.Document_Number_Only = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Номер документа: {X}", result.Document_Number_Only);
                            }
                            break;
                        // The issuing state code and name are both read from lcid 0 for every
                        // document code.
                        case eVisualFieldType.ft_Issuing_State_Code:
                            if (fieldList.lcid == 0)
                            {
                                result.Issuing_State_Code = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Код страны выдавшей документ: {X}", result.Issuing_State_Code);
                            }
                            break;
                        case eVisualFieldType.ft_Issuing_State_Name:
                            if (fieldList.lcid == 0)
                            {
                                result.Issuing_State_Name = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Наименование страны выдавшей документ: {X}", result.Issuing_State_Name);
                            }

                            break;
                        // The expiry date is read for any document code, although the log text
                        // labels it as a visa field.
                        case eVisualFieldType.ft_Date_of_Expiry:
                            if (fieldList.lcid == 0)
                            {
                                result.Date_of_Expiry = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug(" Дата окончания срока действия [visa, ]: {X}", result.Date_of_Expiry);
                            }
                            break;
                        case eVisualFieldType.ft_Nationality:
                            // Nationality and passport number are taken only for the visa and
                            // foreign-passport codes, in line with how the names are handled
                            // above.
                            if ((fieldList.lcid == 0) && ((docCode == 139356) || (docCode == 103012)))
                            {
                                result.Nationality = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Гражданство [visa, ino]: {X}", result.Nationality);
                            }
                            break;
                        case eVisualFieldType.ft_Passport_Number:
                            if ((fieldList.lcid == 0 ) && ((docCode == 139356) || (docCode == 103012)))
                            {
                                result.Passport_Number = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Серия и номер документа [visa, ino]: {X}", result.Passport_Number);
                            }
                            break;
                        // The visa-specific fields from here on are read for any document code,
                        // unlike nationality and passport number above. On other documents they
                        // stay unset unless the scanner reports them.
                        case eVisualFieldType.ft_Visa_Valid_From:
                            if (fieldList.lcid == 0)
                            {
                                result.Visa_Valid_From = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Виза действительная с [visa, ino]: {X}", result.Visa_Valid_From);
                            }
                            break;
                        case eVisualFieldType.ft_Visa_Number:
                            if (fieldList.lcid == 0)
                            {
                                result.Visa_Number = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Виза номер [visa, ino]: {X}", result.Visa_Number);
                            }
                            break;
                        case eVisualFieldType.ft_Visa_Type:
                            if (fieldList.lcid == 0)
                            {
                                result.Visa_Type = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Виза тип [visa, ino]: {X}", result.Visa_Type);
                            }
                            break;
                        case eVisualFieldType.ft_Number_of_Entries:
                            if (fieldList.lcid == 0)
                            {
                                result.Number_of_Entries = fieldList.value;
                                if (LoadConfig.GetLogOnCode().Equals("007"))
                                    Log.Debug("Виза кратность [visa, ino]: {X}", result.Number_of_Entries);
                            }
                            break;
                    }
                }

                if (String.IsNullOrEmpty(result.Document_Series) &&
                    !String.IsNullOrEmpty(result.Document_Number) &&
                    result.Document_Number.Length > 4)
                {
                    // Splits the combined series-and-number field when no separate series was
                    // recognised: the first four characters become the series and the rest the
                    // number. For "4509123456" this gives series "4509" and number "123456". The
                    // length guard (more than four characters) keeps Substring from throwing and
                    // keeps the number part from being empty.
                    result.Document_Series = result.Document_Number.Substring(0, 4);
                    result.Document_Number_Only = result.Document_Number.Substring(4);
                    if (LoadConfig.GetLogOnCode().Equals("007"))
                        Log.Debug("Серия: {S} и номер: {N} получены из поля №2: {P}", result.Document_Series,
                            result.Document_Number_Only, result.Document_Number);
                }

                // A missing or malformed transaction id is not treated as an error: TryParse
                // leaves the value as Guid.Empty and the record is still sent.
                Guid.TryParse(dataResult.Info.TransactionID, out var transaction);

                // FmsDocTypeCode can be 0 on this path, because unlike DocFieldsProcessing this
                // method does not stop on an unknown type id. ScanData carries the original JSON
                // unchanged beside the mapped Data, so the receiver gets both forms.
                var scanerData = new ScanerData
                {
                    HotelId = LoadConfig.GetEcviHotelId(),
                    FmsDocTypeCode = docCode,
                    TransactionId = transaction,
                    Data = result,
                    ScanData = scaner_data,
                    LedColor = ledColor,
                    DeviceLabelNumber = dataResult.Info.DeviceLabelNumber,
                    ImageGuid = image_guid,
                    DocTypeFullDescription = docName
                };
                // _hma is set only in the static constructor and stays null for any configured
                // type other than "Edelweiss" or "Ecvi". In that case this call throws, and the
                // catch below logs the failure instead of sending.
                _hma.SendToHMA(scanerData);
            }
            catch (Exception e)
            {
                // Every failure while parsing or sending is logged and swallowed, so the caller
                // never sees an exception from this method.
                Log.Error(e, "Сбой при обработке данных структуры Text!");
            }
        }

        /// <summary>
        /// Encodes the optional photo as JPEG, then dispatches on the migration code to a
        /// per-document mapper. Exceptions rethrown by those mappers are logged here and go no
        /// further.
        /// </summary>
        public static void DocFieldsProcessing(DocFields fields, long docTypeId, string docName, string scaner_data, Bitmap photoBmp = null, string ledColor = "ledNone", string image_guid = "")
        {
            // The photo encoding also sits inside this try, so a bitmap that fails to save as JPEG
            // ends the call before any mapping or sending.
            try
            {
                Log.Debug("Формируем и отправляем отсканированные данные ДУЛ.");
                // Stays null when no bitmap is passed. Each mapper then sends that null as Photo.
                byte[] surfacePhoto = null;
                if (photoBmp != null)
                {
                    // The stream holds the encoded image; ToArray copies its contents, so the
                    // bytes remain usable once the stream is gone.
                    var ms = new MemoryStream();
                    // Re-encodes the bitmap as JPEG whatever its source format, with the encoder's
                    // default settings, since no encoder parameters are given.
                    photoBmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);

                    surfacePhoto = ms.ToArray();
                }

                // The photo is encoded before this lookup, so an unknown type id still costs one
                // JPEG encode before the early return.
                var docCode = GetFmsCodeDocType(docTypeId);
                // An unknown document type id is logged and dropped. Nothing is sent to the
                // management system for it.
                if (docCode == 0)
                {
                    // This check gives DocFieldsProcessing a stricter rule than
                    // TextFieldsProcessing, which sends a record with code 0.
                    Log.Error($"Не удалось определить ФМС код типа документа для {docTypeId}");
                    return;
                }

                // Only the four codes that GetFmsCodeDocType can return are handled here, so every
                // non-zero code reaches a mapper.
                switch (docCode)
                {
                    case 103008: //паспорт РФ
                        // PassportRF and Visa rethrow their failures into the catch below.
                        // PassportRFZagran and AliensPassport log their own failures and return
                        // normally, so the catch here never sees them.
                        PassportRF(fields, docName, scaner_data, surfacePhoto, ledColor, image_guid);
                        break;
                    case 103007: //Загранпаспорт РФ
                        PassportRFZagran(fields, docName, scaner_data, surfacePhoto, ledColor, image_guid);
                        break;
                    case 103012:// Загранпаспорт иностранного гражданина
                        AliensPassport(fields, docName,  scaner_data, surfacePhoto, ledColor, image_guid);
                        break;
                    case 139356:// «Виза иностранного гражданина»
                        Visa(fields, docName, scaner_data, surfacePhoto, ledColor, image_guid);
                        break;
                }
            }
            catch (Exception e)
            {

                // Covers bitmap encoding errors and failures rethrown by PassportRF or Visa alike,
                // so the caller never receives an exception from this method.
                Log.Error(e, "Сбой при попытке отправить данные!");
            }

        }

        /// <summary>
        /// Получить фмс код типа документа
        /// </summary>
        /// <param name="docTypeId">ид типа документа</param>
        /// <returns></returns>
        public static int GetFmsCodeDocType(long docTypeId)
        {
            // 0 means no mapping. DocFieldsProcessing returns early on it. TextFieldsProcessing
            // sends it on unless its registration-stamp override replaces it with 103008.
            var docCode = 0;
            // Several scanner type ids can map to one code, as 222 and 240 both do for 103008. A
            // new id needs only a case here, unless its code is new, in which case
            // DocFieldsProcessing also needs a branch and a mapper.
            switch (docTypeId)
            {
                case 11: //Загранпаспорт РФ
                    docCode = 103007;
                    break;
                case 178:    // Виза
                    docCode = 139356;
                    break;
                case 222: // Паспорт гражданина РФ (ЭХО 2810)
                case 240: // Паспорт гражданина РФ (СДК 2810)
                    docCode = 103008;
                    break;
                case 27: // Паспорт иностранного гражданина (например, Паспорт Казахстана)
                    docCode = 103012;
                    break;
            }
            // Any id without a case, negative or very large values included, falls through the
            // switch and returns the initial 0.
            return docCode;
        }

        /// <summary>
        /// The migration code is fixed at 103008 whatever the caller passed. Only Cyrillic (1049)
        /// or Latin (0) variants are read, each according to its field.
        /// </summary>
        public static void PassportRF(DocFields fields, string fullDocName, string scaner_data, byte[] photo, string ledColor, string image_guid = "")
        {
            // The log line sits outside the try, so it is written even when the mapping below
            // fails.
            Log.Debug("Разбор PassportRF!!!");
            try
            {
                // A fresh record per call. Led_Color is set up front, and every other property is
                // left unset unless a field with the matching type and lcid arrives.
                var result = new DocumentData{Led_Color = ledColor};
                // A field whose lcid does not match its case is skipped, so the record leaves that
                // value unset instead of mixing scripts.
                foreach (var field in fields.ListVerifiedFields.PFieldMaps)
                {
                    // WFieldType is cast as in TextFieldsProcessing. Field types without a case,
                    // such as the visa fields, are skipped.
                    switch ((eVisualFieldType)field.WFieldType)
                    {
                        case eVisualFieldType.ft_Surname: // 	Фамилия
                            if (field.WLcid == 1049)
                                result.Surname = RegulaAdapter.GetFieldValue(field);
                            break;
                        case eVisualFieldType.ft_Given_Names: // 	Имя
                            if (field.WLcid == 1049)
                                result.FirstName = RegulaAdapter.GetFieldValue(field);
                            break;
                        case eVisualFieldType.ft_Fathers_Name: // 	Отчество
                            if (field.WLcid == 1049)
                                result.FathersName = RegulaAdapter.GetFieldValue(field);
                            break;
                        case eVisualFieldType.ft_Sex: // 	Пол
                            // Sex, birth date and nationality code are read from the Latin variant
                            // here too, matching TextFieldsProcessing.
                            if (field.WLcid == 0)
                                result.Sex = RegulaAdapter.GetFieldValue(field);
                            break;
                        case eVisualFieldType.ft_Date_of_Birth: // 	Дата рождения
                            if (field.WLcid == 0)
                                result.DateOfBirth = RegulaAdapter.GetFieldValue(field);
                            break;
                        case eVisualFieldType.ft_Nationality_Code: // 	Гражданство
                            if (field.WLcid == 0)
                                result.Nationality_Code = RegulaAdapter.GetFieldValue(field);
                            break;
                        case eVisualFieldType.ft_Place_of_Birth: // 	Место рождения
                            if (field.WLcid== 1049)
                                result.Place_of_Birth = RegulaAdapter.GetFieldValue(field);
                            break;

                        // A series read here stops the split after the loop, which fills
                        // Document_Series only while it is still empty.
                        case eVisualFieldType.ft_Document_Series: // 	Серия документа
                            if (field.WLcid == 0)
                                result.Document_Series = RegulaAdapter.GetFieldValue(field);
                            break;
                        case eVisualFieldType.ft_Booklet_Number: // 	Номер документа
                            if (field.WLcid == 0)
                                result.Document_Number_Only = RegulaAdapter.GetFieldValue(field);
                            break;
                        // Only the Latin variant is read. Unlike TextFieldsProcessing, a
                        // six-character code is stored without a hyphen, and a Cyrillic authority
                        // code is not read at all.
                        case eVisualFieldType.ft_Authority_Code:
                            if (field.WLcid == 0)
                                result.Authority_Code = RegulaAdapter.GetFieldValue(field);
                            break;

                        // The Cyrillic authority goes to Authority, as in TextFieldsProcessing,
                        // not to Authority_Foreign as in the foreign-document mappers.
                        case eVisualFieldType.ft_Authority: // 	Орган выдачи
                            if (field.WLcid== 1049)
                                result.Authority = RegulaAdapter.GetFieldValue(field);
                            break;
                        case eVisualFieldType.ft_Date_of_Issue: // 	Дата выдачи
                            if (field.WLcid == 0)
                                result.Date_of_Issue = RegulaAdapter.GetFieldValue(field);
                            break;
                        case eVisualFieldType.ft_Issuing_State_Code: // 	Код страны выдавшей документ
                            if (field.WLcid == 0)
                                result.Issuing_State_Code = RegulaAdapter.GetFieldValue(field);
                            break;
                        case eVisualFieldType.ft_Document_Number: // 	Серия и номер документа
                            if (field.WLcid == 0)
                                result.Document_Number = RegulaAdapter.GetFieldValue(field);
                            break;

                        // The registration date and the address parts below are read only in
                        // Cyrillic and stored as read, with the same property names as
                        // TextFieldsProcessing.
                        case eVisualFieldType.ft_Date_of_Registration: // 	Дата регистрации по месту жительства
                            if (field.WLcid == 1049)
                                result.Date_Registration = RegulaAdapter.GetFieldValue(field);
                            break;

                        case eVisualFieldType.ft_Address_State: // 	Область (адрес регистрации гражданина РФ)
                            if (field.WLcid == 1049)
                                result.Address_State = RegulaAdapter.GetFieldValue(field);
                            break;
                        case eVisualFieldType.ft_Address_City:
                            if (field.WLcid == 1049)
                                result.Address_City = RegulaAdapter.GetFieldValue(field);
                            break;
                        case eVisualFieldType.ft_Address_Area: // 	Район (адрес регистрации гражданина РФ)
                            if (field.WLcid == 1049)
                                result.Address_Area = RegulaAdapter.GetFieldValue(field);
                            break;
                        case eVisualFieldType.ft_Address_Street: // 	Улица (адрес регистрации гражданина РФ)
                            if (field.WLcid == 1049)
                                result.Address_Street = RegulaAdapter.GetFieldValue(field);
                            break;
                        case eVisualFieldType.ft_Address_House: // 	Дом (адрес регистрации гражданина РФ)
                            if (field.WLcid == 1049)
                                result.Address_House = RegulaAdapter.GetFieldValue(field);
                            break;
                        case eVisualFieldType.ft_Address_Building: // 	Корпус (адрес регистрации гражданина РФ)
                            if (field.WLcid == 1049)
                                result.Address_Building = RegulaAdapter.GetFieldValue(field);
                            break;
                        case eVisualFieldType.ft_Address_Flat: // 	Квартира (адрес регистрации гражданина РФ)
                            if (field.WLcid == 1049)
                                result.Address_Flat = RegulaAdapter.GetFieldValue(field);
                            break;
                        case eVisualFieldType.ft_Other: // 	Иная информация (например, фамилия, имя и отчество предыдущего владельца удостоверения личности)
                            if (field.WLcid == 1049)
                                result.Other = RegulaAdapter.GetFieldValue(field);
                            break;
                        // Only the Latin issuing-state name is taken. A Cyrillic variant, if
                        // present, is ignored.
                        case eVisualFieldType.ft_Issuing_State_Name: // 	Англейская буква R паспорта РФ
                            if (field.WLcid == 0)
                                result.Issuing_State_Name = RegulaAdapter.GetFieldValue(field);
                            break;
                    }
                }


                // Same split as in TextFieldsProcessing. It runs after the loop, so a series read
                // from its own field always wins over one cut from the combined number, whatever
                // order the fields arrived in.
                if (String.IsNullOrEmpty(result.Document_Series) &&
                    !String.IsNullOrEmpty(result.Document_Number) &&
                    result.Document_Number.Length > 4)
                {
                    result.Document_Series = result.Document_Number.Substring(0, 4);
                    result.Document_Number_Only = result.Document_Number.Substring(4);
                    if (LoadConfig.GetLogOnCode().Equals("007"))
                        Log.Debug("Серия: {S} и номер: {N} получены из поля №2: {P}", result.Document_Series,
                            result.Document_Number_Only, result.Document_Number);
                }

                // TransactionId and DeviceLabelNumber are taken directly from fields.Info. Nothing
                // is parsed from the JSON string on this path, which is only forwarded as
                // ScanData.
                var scanerData = new ScanerData
                {
                    HotelId = LoadConfig.GetEcviHotelId(),                    
                    FmsDocTypeCode = 103008,
                    TransactionId = fields.Info.TransactionId,
                    Data = result,
                    ScanData = scaner_data,
                    Photo = photo,
                    LedColor = ledColor,
                    DeviceLabelNumber = fields.Info.DeviceLabelNumber,
                    ImageGuid = image_guid,
                    DocTypeFullDescription = fullDocName
                };
                _hma.SendToHMA(scanerData);
            }
            catch (Exception e)
            {
                // Writes the exception to standard output before rethrowing. The structured log
                // entry comes only from DocFieldsProcessing's catch.
                Console.WriteLine(e);
                // Unlike PassportRFZagran, this mapper rethrows after writing to the console. The
                // error then reaches the log through DocFieldsProcessing's handler.
                throw;
            }

        }

        /// <summary>
        /// Keeps Cyrillic and Latin spellings apart: names go to Surname/FirstName when Cyrillic
        /// and to the Lt properties when Latin. Failures are logged and swallowed here.
        /// </summary>
        public static void PassportRFZagran(DocFields fields, string fullDocName, string scaner_data, byte[] photo, string ledColor, string image_guid = "")
        {
            try
            {
                Log.Debug("Разбор PassportRFZagran");
                var result = new DocumentData {Led_Color = ledColor};

                // Fields are handled in list order. Where the same type and lcid occur twice, the
                // later value overwrites the earlier one.
                foreach (var field in fields.ListVerifiedFields.PFieldMaps)
                {
                    switch ((eVisualFieldType)field.WFieldType)
                    {
                        //ft_Issuing_State_Code	Код страны выдавшей документ
                        case eVisualFieldType.ft_Issuing_State_Code:
                            // The issuing state and document-number fields are read only in their
                            // Latin variant, as for the Russian passport.
                            if (field.WLcid == 0)
                                result.Issuing_State_Code = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Document_Number	Серия и номер документа
                        case eVisualFieldType.ft_Document_Number:
                            if (field.WLcid == 0)
                                result.Document_Number = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Document_Series	Серия документа
                        case eVisualFieldType.ft_Document_Series:
                            if (field.WLcid == 0)
                                result.Document_Series = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Date_of_Expiry	Дата окончания срока действия
                        case eVisualFieldType.ft_Date_of_Expiry:
                            if (field.WLcid == 0)
                                result.Date_of_Expiry = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Date_of_Issue	Дата выдачи
                        case eVisualFieldType.ft_Date_of_Issue:
                            if (field.WLcid == 0)
                                result.Date_of_Issue = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Date_of_Birth	Дата рождения
                        case eVisualFieldType.ft_Date_of_Birth:
                            if (field.WLcid == 0)
                                result.DateOfBirth = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Place_of_Birth	Место рождения
                        case eVisualFieldType.ft_Place_of_Birth:
                            // Uses a three-way split: Cyrillic goes to Place_of_Birth, Latin to
                            // Place_of_Birth_Lat, and any other lcid to Place_of_Birth_Ino, so a
                            // variant in a third script is still kept.
                            if (field.WLcid == 1049)
                                result.Place_of_Birth = RegulaAdapter.GetFieldValue(field);
                            else if (field.WLcid == 0)
                                result.Place_of_Birth_Lat = RegulaAdapter.GetFieldValue(field);
                            else
                                result.Place_of_Birth_Ino = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Surname	Фамилия
                        case eVisualFieldType.ft_Surname:
                            // A name variant whose lcid is neither 1049 nor 0 is dropped, unlike
                            // place of birth, which keeps every variant.
                            if (field.WLcid == 1049)
                                result.Surname = RegulaAdapter.GetFieldValue(field);
                            else if (field.WLcid == 0)
                                result.SurnameLt = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Given_Names	Имя
                        case eVisualFieldType.ft_Given_Names:
                            if (field.WLcid == 1049)
                                result.FirstName = RegulaAdapter.GetFieldValue(field);
                            else if (field.WLcid == 0)
                                result.FirstNameLt = RegulaAdapter.GetFieldValue(field);
                            break;
                        // The combined name field is kept in both scripts beside the separate
                        // surname and given-name fields. Nothing here splits it or checks it
                        // against them.
                        case eVisualFieldType.ft_Surname_And_Given_Names:
                            if (field.WLcid == 0)
                                result.SurnameAndGivenNamesLt = RegulaAdapter.GetFieldValue(field);
                            else if (field.WLcid == 1049)
                                result.SurnameAndGivenNames = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Nationality	Гражданство
                        case eVisualFieldType.ft_Nationality:
                            // Nationality is accepted from lcid 0 without the document-code
                            // condition used in TextFieldsProcessing, because this mapper runs
                            // only for code 103007.
                            if (field.WLcid == 0)
                                result.Nationality = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Sex	Пол
                        case eVisualFieldType.ft_Sex:
                            if (field.WLcid == 0)
                                result.Sex = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Nationality_Code	Код гражданства
                        case eVisualFieldType.ft_Nationality_Code:
                            if (field.WLcid == 0)
                                result.Nationality_Code = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Authority_Code	Код органа выдачи
                        case eVisualFieldType.ft_Authority_Code:
                            if (field.WLcid == 0)
                                result.Authority_Code = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Authority	Орган выдачи
                        case eVisualFieldType.ft_Authority:
                            // The authority is stored whatever its lcid. If several variants are
                            // present, the last one read is kept.
                            result.Authority_Foreign = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Booklet_Number	Номер документа
                        case eVisualFieldType.ft_Booklet_Number: // 	Номер документа
                            // Without a series split on this path, a booklet number read here is
                            // never overwritten later.
                            if (field.WLcid == 0)
                                result.Document_Number_Only = RegulaAdapter.GetFieldValue(field);
                            break;

                        case eVisualFieldType.ft_Issuing_State_Name:
                            // ft_Issuing_State_Name	Наименование страны выдавшей документ
                            if (field.WLcid == 0)
                                result.Issuing_State_Name = RegulaAdapter.GetFieldValue(field); 
                            break;
                    }
                }


                // No series split is done for this document type, so Document_Series is set only
                // if the scanner reports it as a field of its own.
                var scanerData = new ScanerData
                {
                    HotelId = LoadConfig.GetEcviHotelId(),
                    FmsDocTypeCode = 103007,
                    DocTypeFullDescription = fullDocName,
                    TransactionId = fields.Info.TransactionId,
                    Data = result,
                    ScanData = scaner_data,
                    Photo = photo,
                    LedColor = ledColor,
                    DeviceLabelNumber = fields.Info.DeviceLabelNumber,
                    ImageGuid = image_guid
                };
                // Sent with the fixed code 103007, even though DocFieldsProcessing has already
                // worked the code out.
                _hma.SendToHMA(scanerData);
            }
            catch (Exception e)
            {
                // The failure is logged and swallowed here, so DocFieldsProcessing's own catch
                // never sees problems from this mapper.
                Log.Error(e, "Сбой при заполнении полей загранпаспорта гражданина РФ!");
            }
        }

        /// <summary>
        /// A foreign citizen's passport: names are read in their Latin (lcid 0) variant, as in
        /// TextFieldsProcessing for 103012, and the migration code is fixed at 103012.
        /// </summary>
        public static void AliensPassport(DocFields fields, string fullDocName, string scaner_data, byte[] photo, string ledColor, string image_guid = "")
        {
            try
            {
                Log.Debug("Разбор AliensPassport");
                var result = new DocumentData {Led_Color = ledColor};

                // Fields are processed in list order. Repeated type and lcid pairs overwrite each
                // other, and the last one wins.
                foreach (var field in fields.ListVerifiedFields.PFieldMaps)
                {
                    switch ((eVisualFieldType)field.WFieldType)
                    {
                        //ft_Issuing_State_Code	Код страны выдавшей документ
                        case eVisualFieldType.ft_Issuing_State_Code:
                            if (field.WLcid == 0)
                                result.Issuing_State_Code = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Document_Number	Серия и номер документа
                        case eVisualFieldType.ft_Document_Number:
                            if (field.WLcid == 0)
                                result.Document_Number = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Document_Series	Серия документа
                        case eVisualFieldType.ft_Document_Series:
                            if (field.WLcid == 0)
                                result.Document_Series = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Date_of_Expiry	Дата окончания срока действия
                        case eVisualFieldType.ft_Date_of_Expiry:
                            if (field.WLcid == 0)
                                result.Date_of_Expiry = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Date_of_Issue	Дата выдачи
                        case eVisualFieldType.ft_Date_of_Issue:
                            if (field.WLcid == 0)
                                result.Date_of_Issue = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Date_of_Birth	Дата рождения
                        case eVisualFieldType.ft_Date_of_Birth:
                            if (field.WLcid == 0)
                                result.DateOfBirth = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Place_of_Birth	Место рождения
                        case eVisualFieldType.ft_Place_of_Birth:
                            // Any non-Latin lcid, Cyrillic included, goes to Place_of_Birth_Ino.
                            // Place_of_Birth itself is never set by this mapper.
                            if (field.WLcid == 0)
                                result.Place_of_Birth_Lat = RegulaAdapter.GetFieldValue(field);
                            else
                                result.Place_of_Birth_Ino = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Surname	Фамилия
                        case eVisualFieldType.ft_Surname:
                            // Latin names land in Surname and FirstName, not in SurnameLt or
                            // FirstNameLt as in PassportRFZagran. Name variants with any other
                            // lcid are dropped.
                            if (field.WLcid == 0)
                                result.Surname = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Given_Names	Имя
                        case eVisualFieldType.ft_Given_Names:
                            if (field.WLcid == 0)
                                result.FirstName = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Nationality	Гражданство
                        case eVisualFieldType.ft_Nationality:
                            if (field.WLcid == 0)
                                result.Nationality = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Sex	Пол
                        case eVisualFieldType.ft_Sex:
                            if (field.WLcid == 0)
                                result.Sex = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Nationality_Code	Код гражданства
                        case eVisualFieldType.ft_Nationality_Code:
                            if (field.WLcid == 0)
                                result.Nationality_Code = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Authority_Code	Код органа выдачи
                        case eVisualFieldType.ft_Authority_Code:
                            if (field.WLcid == 0)
                                result.Authority_Code = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Authority	Орган выдачи
                        case eVisualFieldType.ft_Authority:
                            // Authority_Foreign takes every lcid variant, and the last one read is
                            // kept, as in PassportRFZagran.
                            result.Authority_Foreign = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Passport_Number	Серия и номер документа [visa, ino]
                        case eVisualFieldType.ft_Passport_Number:
                            // Passport_Number is set here in addition to Document_Number. Both
                            // come from their own field types, and neither is derived from the
                            // other.
                            if (field.WLcid == 0)
                                result.Passport_Number = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Booklet_Number	Номер документа
                        case eVisualFieldType.ft_Booklet_Number:
                            if (field.WLcid == 0)
                                result.Document_Number_Only = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Issuing_State_Name	Наименование страны выдавшей документ
                        case eVisualFieldType.ft_Issuing_State_Name:
                            if (field.WLcid == 0)
                                result.Issuing_State_Name = RegulaAdapter.GetFieldValue(field);
                            break;
                    }
                }

                // No series split is done here either, so Document_Series is set only from its own
                // field.
                var scanerData = new ScanerData
                {
                    HotelId = LoadConfig.GetEcviHotelId(),
                    FmsDocTypeCode = 103012,
                    DocTypeFullDescription = fullDocName,
                    TransactionId = fields.Info.TransactionId,
                    Data = result,
                    ScanData = scaner_data,
                    Photo = photo,
                    LedColor = ledColor,
                    DeviceLabelNumber = fields.Info.DeviceLabelNumber,
                    ImageGuid = image_guid
                };
                _hma.SendToHMA(scanerData);
            }
            catch (Exception e)
            {
                // The failure is logged and swallowed, so this mapper returns normally to
                // DocFieldsProcessing even when nothing was sent.
                Log.Error(e, "Сбой при заполнении полей паспорта иностранного гражданина!");
            }
        }

        /// <summary>
        /// For visas every field is read only in its Latin (lcid 0) variant, including names, and
        /// the migration code is fixed at 139356.
        /// </summary>
        public static void Visa(DocFields fields, string fullDocName, string scaner_data, byte[] photo, string ledColor, string image_guid = "")
        {
            try
            {
                Log.Debug("Разбор Visa");
                var result = new DocumentData {Led_Color = ledColor};

                // Field types without a case, such as the authority, place of birth and address
                // fields, are skipped for visas.
                foreach (var field in fields.ListVerifiedFields.PFieldMaps)
                {
                    switch ((eVisualFieldType) field.WFieldType)
                    {

                        //ft_Issuing_State_Code	Код страны выдавшей документ
                        case eVisualFieldType.ft_Issuing_State_Code:
                            if (field.WLcid == 0)
                                result.Issuing_State_Code = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Date_of_Expiry	Дата окончания срока действия [visa, ino]
                        case eVisualFieldType.ft_Date_of_Expiry:
                            if (field.WLcid == 0)
                                result.Date_of_Expiry = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Date_of_Issue	Дата выдачи
                        case eVisualFieldType.ft_Date_of_Issue:
                            if (field.WLcid == 0)
                                result.Date_of_Issue = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Date_of_Birth	Дата рождения
                        case eVisualFieldType.ft_Date_of_Birth:
                            if (field.WLcid == 0)
                                result.DateOfBirth = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Surname	Фамилия
                        case eVisualFieldType.ft_Surname:
                            // Latin surname and given names go to Surname and FirstName, matching
                            // AliensPassport and the visa branch of TextFieldsProcessing.
                            if (field.WLcid == 0)
                                result.Surname = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Given_Names	Имя
                        case eVisualFieldType.ft_Given_Names:
                            if (field.WLcid == 0)
                                result.FirstName = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Nationality	Гражданство [visa, ino]
                        case eVisualFieldType.ft_Nationality:
                            if (field.WLcid == 0)
                                result.Nationality = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Sex	Пол
                        case eVisualFieldType.ft_Sex:
                            if (field.WLcid == 0)
                                result.Sex = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Nationality_Code	Код гражданства
                        case eVisualFieldType.ft_Nationality_Code:
                            if (field.WLcid == 0)
                                result.Nationality_Code = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Passport_Number	Серия и номер документа [visa, ino]
                        case eVisualFieldType.ft_Passport_Number:
                            // Passport_Number is the only document-number field this mapper reads.
                            // Document_Number, Document_Series and Document_Number_Only stay
                            // unset.
                            if (field.WLcid == 0)
                                result.Passport_Number = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Visa_Valid_From	Виза действительная с [visa, ino]
                        case eVisualFieldType.ft_Visa_Valid_From:
                            // The four visa fields from here on are read only from lcid 0 and
                            // stored as read, with no date or number reformatting.
                            if (field.WLcid == 0)
                                result.Visa_Valid_From = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Visa_Number	Виза номер [visa, ino]
                        case eVisualFieldType.ft_Visa_Number:
                            if (field.WLcid == 0)
                                result.Visa_Number = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Visa_Type	Виза тип [visa, ino]
                        case eVisualFieldType.ft_Visa_Type:
                            if (field.WLcid == 0)
                                result.Visa_Type = RegulaAdapter.GetFieldValue(field);
                            break;
                        //ft_Number_of_Entries	Виза кратность [visa, ino]
                        case eVisualFieldType.ft_Number_of_Entries:
                            if (field.WLcid == 0)
                                result.Number_of_Entries = RegulaAdapter.GetFieldValue(field);
                            break;
                    }
                }

                // Sent with the fixed code 139356, together with the photo encoded in
                // DocFieldsProcessing.
                var scanerData = new ScanerData
                {
                    HotelId = LoadConfig.GetEcviHotelId(),  
                    FmsDocTypeCode = 139356,
                    DocTypeFullDescription = fullDocName,
                    TransactionId = fields.Info.TransactionId,
                    Data = result,
                    ScanData = scaner_data,
                    Photo = photo,
                    LedColor = ledColor,
                    DeviceLabelNumber = fields.Info.DeviceLabelNumber,
                    ImageGuid = image_guid
                };
                _hma.SendToHMA(scanerData);
            }
            catch (Exception e)
            {
                // Writes the exception to standard output before rethrowing, matching PassportRF.
                Console.WriteLine(e);
                // The exception is rethrown so DocFieldsProcessing can log it.
                throw;
            }
        }

        /// <summary>
        /// Called in TextFieldsProcessing for the Cyrillic surname, given names and father's name.
        /// The DocFields mappers do not call it.
        /// </summary>
        public static string TransformCapslock(string inputString)
        {
            // char.ToUpper and string.ToLower use the current culture, so the result follows the
            // culture settings of the running process.
            if (string.IsNullOrEmpty(inputString)) return inputString;
            // Capitalises only the first character and lowercases the rest, so a scanned
            // upper-case value like "ИВАНОВ" becomes "Иванов". A hyphenated or multi-word value
            // keeps its later parts in lower case, so "ИВАНОВА-ПЕТРОВА" becomes "Иванова-петрова".
            // Null or empty input is returned unchanged by the check above.
            return char.ToUpper(inputString[0]) + inputString.Substring(1).ToLower();
        }

    }
}
