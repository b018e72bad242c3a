/*
 * Wraps a RegulaReader scanner. It subscribes to the reader's events and connects when
 * constructed. When the reader asks for RFID resources, the handler parses the request XML, adds
 * base64 certificate data loaded from fixed disk paths, and hands the XML back through
 * RFID_ResponseXML. When processing finishes, OnDataReady is raised, and the class's own
 * subscriber starts a thread that runs ReadData. ReadData reads device info, saves scans, detects
 * the document type, runs one processing branch chosen by a configuration string, then handles
 * barcodes and authenticity, and always clears the reader's results at the end.
 */
using JalroRia.ALS;
using READERDEMO;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;

namespace JalroRia.Controller
{
    public partial class RegulaAdapter
    {
        /// <summary>
        /// Created once in the constructor and used by every handler, by ReConnect and by
        /// ReadData's final ClearResults call.
        /// </summary>
        private RegulaReader m_RegulaReader;

        /// <summary>
        /// Raised with a null sender when the reader finishes processing. The constructor
        /// subscribes rr_OnDataReady to it, so each raise starts a read thread in addition to any
        /// external subscribers.
        /// </summary>
        public event EventHandler OnDataReady;

        /// <summary>
        /// Handlers are attached before Connect, so events raised once the reader is connected are
        /// routed here. Connect is not wrapped in a try, so a connection failure propagates out of
        /// the constructor.
        /// </summary>
        public RegulaAdapter()
        {
            m_RegulaReader = new RegulaReader();
            m_RegulaReader.OnResultReady += m_RegulaReader_OnResultReady;
            m_RegulaReader.OnRFIDRequest += m_RegulaReader_OnRFIDRequest;
            m_RegulaReader.OnNotificationRFID += rr_OnNotificationRFID;
            m_RegulaReader.OnNotificationOptical += rr_OnNotificationOptical;
            m_RegulaReader.OnProcessingFinished += rr_OnProcessingFinished;
            OnDataReady += rr_OnDataReady;
            m_RegulaReader.Connect();
            LoadConfig.Log.Debug("Сканер подключен!");
        }

        /// <summary>
        /// Failures are logged and swallowed, so callers never see an exception. If Disconnect
        /// succeeds but Connect throws, the reader stays disconnected until the next attempt.
        /// </summary>
        public void ReConnect()
        {
            try
            {
                LoadConfig.Log.Debug("Выполняется переподключение к сканеру!");
                m_RegulaReader.Disconnect();
                m_RegulaReader.Connect();
                LoadConfig.Log.Debug("Переподключение к сканеру выполнено успешно!");
            }
            catch (Exception ex)
            {
                LoadConfig.Log.Error(ex, "Сбой при попытке переподключится!");
            }
        }

        private void m_RegulaReader_OnResultReady(int AType)
        {
            var type = (eRPRM_ResultType)AType;

            if (type == eRPRM_ResultType.RPRM_ResultType_Graphics)
                return;
        }

        /// <summary>
        /// Answers reader RFID requests by editing the request XML itself and assigning its
        /// InnerXml to RFID_ResponseXML. If no SDK_Request element exists, or its Type matches no
        /// case, no response is assigned in this call.
        /// </summary>
        private void m_RegulaReader_OnRFIDRequest(object RequestXML)
        {
            var document = new XmlDocument();
            document.LoadXml(RequestXML.ToString());
            var elements = document.GetElementsByTagName("SDK_Request");
            byte[] file;
            XmlNode newDocElement;
            XmlNode newDataNode;
            XmlCDataSection newDataCData;

            if (elements.Count > 0)
            {
                // Only the first SDK_Request element is examined, and its Type attribute selects
                // the branch.
                var requestType = elements.Item(0).Attributes.GetNamedItem("Type").InnerText;

                switch (requestType)
                {
                    case "PA_Resources":
                        // PA_Resources requeest for Passive Authentication service
                        // X509 certificate of Certificate authority
                        var issuer = document.GetElementsByTagName("Issuer");
                        if (issuer.Count > 0)
                        {
                            // data can be also retrieved from the tag via: *IssuerNode.Value*
                        }
                        // SerialNumber
                        var serialNumber = document.GetElementsByTagName("SerialNumber");
                        if (serialNumber.Count > 0)
                        {
                            // data can be also retrieved from the tag via: *serialNumberNode .Value*
                        }
                        // SubjectKeyIdentifier
                        var subjectKeyIdentifier = document.GetElementsByTagName("SubjectKeyIdentifier");
                        if (subjectKeyIdentifier.Count > 0)
                        {
                            // data can be also retrieved from the tag via: *subjectKeyIdentifier .Value*
                        }
                        // load data from file
                        file = getfile(@"C:\RFID\PA\CSCAcert.der");
                        if (file != null)
                        {
                            newDocElement = document.CreateNode(XmlNodeType.Element, "PA_Certificate", "");
                            newDataNode = document.CreateNode(XmlNodeType.Element, "Data", "");
                            newDataCData = document.CreateCDataSection(Convert.ToBase64String(file));
                            newDataNode.AppendChild(newDataCData);
                            newDocElement.AppendChild(newDataNode);
                            // Each certificate becomes a PA_Certificate/Data child of the root,
                            // with the file bytes stored as base64 CDATA. With both files present,
                            // the root gains two PA_Certificate elements, the CSCA one first and
                            // the SOD one second.
                            document.DocumentElement.AppendChild(newDocElement);
                            file = null;
                        }
                        // SecurityOdjectData
                        file = getfile(@"C:\RFID\PA\SODcert.der");
                        if (file != null)
                        {
                            newDocElement = document.CreateNode(XmlNodeType.Element, "PA_Certificate", "");
                            newDataNode = document.CreateNode(XmlNodeType.Element, "Data", "");
                            newDataCData = document.CreateCDataSection(Convert.ToBase64String(file));
                            newDataNode.AppendChild(newDataCData);
                            newDocElement.AppendChild(newDataNode);
                            document.DocumentElement.AppendChild(newDocElement);
                        }

                        // The response is assigned even when neither file was loaded, in which
                        // case it is the request XML unchanged.
                        m_RegulaReader.RFID_ResponseXML = document.InnerXml;

                        break;

                    case "TA_Resources":
                        // TA_Resources requeest for Terminal Authentication service
                        // CAR. Attribute for more complicated TA systems
                        var CAR = document.GetElementsByTagName("CAR");
                        // RFID_ResponseXML is assigned only inside this block, so a TA_Resources
                        // request without a CAR element gets no response here.
                        if (CAR.Count > 0)
                        {
                            // data can be also retrieved from the tag via: *CARNode.Value*

                            // find digital certificate required by file name, then return file format
                            // TA_CertDV
                            file = getfile(@"C:\RFID\TA\DV01.cvcert");
                            if (file != null)
                            {
                                newDocElement = document.CreateNode(XmlNodeType.Element, "TA_Certificate", "");
                                newDataNode = document.CreateNode(XmlNodeType.Element, "Data", "");
                                newDataCData = document.CreateCDataSection(Convert.ToBase64String(file));
                                newDataNode.AppendChild(newDataCData);
                                newDocElement.AppendChild(newDataNode);
                                document.DocumentElement.AppendChild(newDocElement);
                            }
                            // TA_CertIS
                            file = getfile(@"C:\RFID\TA\IS01.cvcert");
                            if (file != null)
                            {
                                newDocElement = document.CreateNode(XmlNodeType.Element, "TA_Certificate", "");
                                newDataNode = document.CreateNode(XmlNodeType.Element, "Data", "");
                                newDataCData = document.CreateCDataSection(Convert.ToBase64String(file));
                                newDataNode.AppendChild(newDataCData);
                                newDocElement.AppendChild(newDataNode);
                                document.DocumentElement.AppendChild(newDocElement);
                            }
                            // RFID_ResponseXML must be a non-empty string with XML
                            m_RegulaReader.RFID_ResponseXML = document.InnerXml;
                        }

                        break;

                    case "TA_Signature":
                        // TA_Signature request for Terminal Authentication service for further verification of cryptographic data audit
                        // Challenge
                        var challenge = document.GetElementsByTagName("Challenge");
                        // HashValue
                        var hashValue = document.GetElementsByTagName("HashValue");

                        // A response is built when either Challenge or HashValue is present; both
                        // are not required.
                        if (challenge.Count > 0 || hashValue.Count > 0)
                        {
                            if (challenge.Count > 0)
                            {
                                // data can be also retrieved from the tag via: *challenge.Value*
                            }
                            if (hashValue.Count > 0)
                            {
                                // data can be also retrieved from the tag via: *hashValue.Value*
                            }

                            var ms = new MemoryStream();

                            // create new TA_Signature node
                            newDocElement = document.CreateNode(XmlNodeType.Element, "TA_Signature", "");
                            // create new Data node
                            newDataNode = document.CreateNode(XmlNodeType.Element, "Data", "");
                            // convert [signature] and save it as a CDATA in Data node
                            newDataCData = document.CreateCDataSection(Convert.ToBase64String(ms.ToArray()));
                            // save CDATA in Data node
                            newDataNode.AppendChild(newDataCData);
                            // save Data in TA_Signature node
                            newDocElement.AppendChild(newDataNode);
                            // save TA_Signature in the root node
                            document.DocumentElement.AppendChild(newDocElement);
                            // The response is the original request with a single TA_Signature/Data
                            // element appended to the root.
                            m_RegulaReader.RFID_ResponseXML = document.InnerXml;
                        }
                        break;
                }
            }
        }
        private void rr_OnNotificationRFID(int ACode, int AValue)
        {

        }


        private void rr_OnNotificationOptical(int ACode, int AValue)
        {

        }

        private void rr_OnProcessingFinished()
        {
            // Runs on whatever thread the reader raises its event on, and passes no sender and
            // empty arguments.
            OnDataReady?.Invoke(null, EventArgs.Empty);
        }

        private void rr_OnDataReady(object sender, EventArgs e)
        {
            // Each raise starts its own thread, so the reader's callback returns at once. Nothing
            // here serializes these threads: two finish events in a row mean two concurrent
            // ReadData runs. A Thread is foreground by default, so a running read keeps the
            // process alive until it ends.
            Thread outputThread = new Thread(new ThreadStart(ReadDataThread));
            outputThread.Start();
        }

        private void ReadDataThread()
        {
            ReadData();
        }

        private void ReadData()
        {
            try
            {
                // The result type is read once per scan and later selects the processing branch.
                string ReaderResultType = LoadConfig.GetReaderResultType();

                DeviceInfo();

                // Returns an empty string when image saving is disabled.
                string savedImagesDir = SaveScans();

                (string docType, long docTypeScore) = DocumentTypeDefinition();

                // Processing stops only when the score is -1 and the type name lacks "Stamp". For
                // example, a "Stamp" type with score -1 continues, while a "Passport" type with
                // score -1 returns here. The finally block still clears the results.
                if (docTypeScore == -1 && !(docType.Contains("Stamp")))
                {
                    LoadConfig.Log.Warning("Не удалось определить тип документа. Обработка отсканированных данных не будет выполнена!");
                    return;
                }

                // The match is exact and case-sensitive. An unrecognised value returns before the
                // barcode and authenticity steps.
                switch (ReaderResultType)
                {
                    case "Text":
                        TextProcessing(docType, docTypeScore, savedImagesDir);
                        break;

                    case "OCRLexicalAnalyze":
                        OCRLexicalAnalyze(docType, docTypeScore, savedImagesDir);
                        break;

                    case "BSI_XML":
                        BSIXmlProcessing();
                        break;

                    case "MRZ":
                        MRZProcessing();
                        break;

                    default:
                        LoadConfig.Log.Warning("В настройках прописан необрабатываемый тип структуры для анализа полученных полей: {X}", ReaderResultType);
                        return;
                }
                // Barcode and authenticity processing run after any of the four recognised
                // branches.
                BarCodesProcessing();
                AuthenticityProcessing();
            }
            catch (Exception ex)
            {
                // Any failure in the steps above is logged and swallowed, which ends the worker
                // thread quietly.
                LoadConfig.Log.Error(ex, "Сбой при чтении данных с сканера!");
            }
            finally
            {
                // Runs on every path, including both early returns and exceptions, so the reader's
                // results are cleared after each read attempt.
                m_RegulaReader.ClearResults();
            }
        }

        private string SaveScans()
        {
            // The name uses local time to the second in the pattern
            // ScanImg_yyyy-MM-dd_HH.mm.ss.jpeg, so two scans within the same second get the same
            // name.
            string imgName = $"ScanImg_{DateTime.Now.ToString("yyyy-MM-dd_HH.mm.ss")}.jpeg";
            string imgPath = "";
            string savedImgPath = "";
            string defaultSaveDirPath = LoadConfig.GetSaveDirPath();

            // The `?.Length > 0` test fails for both null and empty paths, so either one leads to
            // the else branch.
            if (LoadConfig.SaveImages() && defaultSaveDirPath?.Length > 0)
            {
                // Если не существует директории для сохранения файлов-образцов, то создаём её
                if (!Directory.Exists(defaultSaveDirPath))
                {
                    // The configured directory is created on demand, including any missing parent
                    // directories.
                    Directory.CreateDirectory(defaultSaveDirPath);
                }
                LoadConfig.Log.Debug("Включен режим сохранения изображений. Директория для сканов: {D}", defaultSaveDirPath);
                imgPath = Path.Combine(defaultSaveDirPath, imgName);
            }
            else
            {
                if (!LoadConfig.SaveImages())
                {
                    LoadConfig.Log.Debug("Режим сохранения сканов на диск - отключен");
                }
                if (String.IsNullOrEmpty(defaultSaveDirPath))
                {
                    LoadConfig.Log.Debug("Не задан путь к сохранению сканов на диск!");

                }
            }

            // SaveByImages is called whenever saving is enabled, even if the directory setting was
            // empty. In that case imgPath is still the empty string set above.
            if (LoadConfig.SaveImages())
            {
                savedImgPath = SaveByImages(imgPath);
            }

            return savedImgPath;
        }
    }
}
