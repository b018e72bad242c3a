/*
 * Uploads a base64-encoded scan to an HTTP service configured in params.json and returns a guid
 * cut from the service's reply. It also pulls text, lexical-analysis and BSI XML results from
 * m_RegulaReader and passes them to DocumentAdapter. Each reader method first checks that its
 * result type is available, then fetches it, and dumps it to the debug log when the log-on code
 * matches.
 */
using System;
using JalroRia.Model;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using PMSDefinitions;
using JalroRia.ALS;
using Newtonsoft.Json.Linq;
using System.IO;

namespace JalroRia.Controller
{
    public partial class RegulaAdapter
    {
        /// <summary>
        /// Result-type identifiers passed to IsReaderResultTypeAvailable and the CheckReaderResult
        /// calls.
        /// </summary>
        private const int TextResultType = 36;
        private const int LexicalAnalyzeResultType = 15;
        private const int BsiDataResultType = 92;

        /// <summary>
        /// Отправляет скан на http-сервис и возвращает image_guid полученный в ответ от сервиса
        /// </summary>
        public string SendImage(string image)
        {
            // Stays "" on every early return and on any failure, so callers get "" whenever no
            // guid was obtained.
            var image_guid = "";

            // The path is relative, so it is resolved against the process's current working
            // directory.
            if (!File.Exists("params.json"))
            {
                LoadConfig.Log.Warning("Так как отсутвует файл настроек params.json взаимодействие с сервисом документов игнорируется!");
                return "";
            }

            var fileText = File.ReadAllText("params.json");
            dynamic cfgs;
            string serviceUrl = "", serviceUsername = "", servicePassword = "";
            byte[] imageData;

            if (fileText.Length > 0)
            {
                cfgs = JsonConvert.DeserializeObject(fileText);

                // The key below is derived from serviceUrl, so decrypting a2 and a3 depends on the
                // value read from a1.
                if (cfgs.a1 != null)
                {
                    serviceUrl = ((string)cfgs.a1);
                }
                // Upper-cases the MD5 hash string of the URL and takes 16 characters starting at
                // index 9. Their ASCII bytes form a 16-byte array, which is passed as both of
                // Dec's last two arguments.
                var key = System.Text.Encoding.ASCII.GetBytes(PmsMD5Hash.GetMd5Hash(serviceUrl).ToUpper().Substring(9, 16));

                if (cfgs.a2 != null)
                {
                    // Runs before the try block, so a non-base64 a2 or a3 throws a FormatException
                    // to the caller instead of being logged.
                    serviceUsername = PMSTool.Dec(Convert.FromBase64String((string)cfgs.a2), key, key);
                }

                if (cfgs.a3 != null)
                {
                    servicePassword = PMSTool.Dec(Convert.FromBase64String((string)cfgs.a3), key, key);
                }
            }
            else
            {
                LoadConfig.Log.Warning("Файл настроек params.json пуст или отсутсвует!");
                return "";

            }

            LoadConfig.Log.Debug("Попытка отправить скан на: {X}", serviceUrl);
            // Also outside the try, so an invalid base64 image throws to the caller.
            imageData = Convert.FromBase64String(image);

            using (var client = new HttpClient())
            {
                try
                {
                    // Basic authentication: the string "username:password" is ASCII-encoded, then
                    // base64-encoded.
                    string authString = $"{serviceUsername}:{servicePassword}";
                    string encodedAuth = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(authString));
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
    "Basic", encodedAuth);

                    var content = new ByteArrayContent(imageData);

                    // Blocks on the task; a network failure surfaces as an exception and is logged
                    // by the catch below.
                    var response = client.PostAsync(serviceUrl, content).Result;

                    if (response.IsSuccessStatusCode)
                    {
                        Console.WriteLine("Запрос выполнен успешно.");
                        string substr = response.Content.ReadAsStringAsync().Result;
                        if (substr?.Length > 0)
                        {
                            // Takes a fixed slice: the 36 characters at indexes 9 through 44. A
                            // body of 50 characters yields that slice. A non-empty body shorter
                            // than 45 characters throws, which is caught and logged, and
                            // image_guid stays "".
                            image_guid = substr.Substring(9, 36);
                            LoadConfig.Log.Debug("Скан успешно выгружен и получен guid: {G}", image_guid);
                        }
                    }
                    else
                    {
                        LoadConfig.Log.Warning("Не удалось выгрузить и получить image_guid. StatusCode = {X}", response.StatusCode);
                    }
                }
                catch (Exception e)
                {
                    LoadConfig.Log.Error(e, "Сбой при попытке отправить скан и получить image_guid.");
                }
            }
            // Logged on success and failure alike, with an empty guid in the failure case.
            LoadConfig.Log.Debug("Cкан отправлен на: {X} с image_guid = {Y}", serviceUrl, image_guid);
            return image_guid;

        }

        public void DbProcessingCmd(ref InterfaceMessage im)
        {

            var cmd = im.CODEID;
            // Code 31 is accepted with no action; any other code only produces a warning.
            switch (cmd)
            {
                case 31: break;
                default:
                    LoadConfig.Log.Warning("Получен необрабатываемый код команды: {X}", cmd);
                    break;
            }
        }


        private void TextProcessing(string docName, long docTypeId, string image_guid = "")
        {
            // LED 0 is converted to its eLED_Color name and passed on as resultCode.
            var resultCode = ((READERDEMO.eLED_Color)m_RegulaReader.GetLED(0)).ToString();


            if (m_RegulaReader.IsReaderResultTypeAvailable(TextResultType) > 0)
            {
                dynamic json = m_RegulaReader.CheckReaderResultJSON(TextResultType, 0, 0);
                // The full JSON is dumped only when the log-on code equals "007".
                if(LoadConfig.GetLogOnCode().Equals("007"))
                {
                    LoadConfig.Log.Debug(" *** Данные структуры TTextResult:");
                    LoadConfig.Log.Debug(json);
                }
                DocumentAdapter.TextFieldsProcessing(docName, docTypeId, json, resultCode, image_guid);
            }
        }

        

        /// <summary>
        /// Обработка результатов LEXICAL ANALYZE
        /// </summary>
        private void OCRLexicalAnalyze(string docName, long docTypeId, string image_guid = "")
        {
            if (m_RegulaReader.IsReaderResultTypeAvailable(LexicalAnalyzeResultType) > 0)
            {
                dynamic result = m_RegulaReader.CheckReaderResultJSON(LexicalAnalyzeResultType, 0, 0);

                if (LoadConfig.GetLogOnCode().Equals("007"))
                    LoadConfig.Log.Debug(result);

                var docFields = (DocFields)DocFields.FromJson(result);
                //получить значение LED0
                var resultCode = ((READERDEMO.eLED_Color)m_RegulaReader.GetLED(0)).ToString();


                // When SavePhoto is false, the photo argument is null. Otherwise the result of
                // RFID_ImageDataProcessing is passed instead.
                if (!LoadConfig.SavePhoto())
                    DocumentAdapter.DocFieldsProcessing(docFields, docTypeId, docName, result, null, resultCode, image_guid);
                else
                {
                    var photo = RFID_ImageDataProcessing();
                    DocumentAdapter.DocFieldsProcessing(docFields, docTypeId, docName, result, photo, resultCode, image_guid);
                }
            }
        }


        /// <summary>
        /// Обработка структуры RFID_BSIDataXml
        /// </summary>
        private void BSIXmlProcessing()
        {
            if (m_RegulaReader.IsReaderResultTypeAvailable(BsiDataResultType) > 0)
            {
                // The XML is only logged, and only under the "007" log-on code. Nothing else is
                // done with it here.
                dynamic xml = m_RegulaReader.CheckReaderResultXML(BsiDataResultType, 0, 0);

                if (LoadConfig.GetLogOnCode().Equals("007"))
                    LoadConfig.Log.Debug(xml);
            }
        }


    }
}
