/*
 * Reads each result the scanner reader has produced and walks through it, in a fixed sequence of
 * sections, logging what it finds. The sections cover file images, document type JSON, per-field
 * lexical analysis XML, the visual and RFID portraits, authenticity XML and the check-status
 * properties. A single XmlDocument and the reused locals carry data from section to section. Every
 * decoded image becomes a Bitmap that is disposed at once. Any exception ends the remaining
 * sections, and the finally block clears the reader's results on both success and failure.
 */
using Dapper;
using JalroRia.ALS;
using JalroRia.Model;
using READERDEMO;
using Serilog;
using System;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Xml;
using static System.Net.Mime.MediaTypeNames;

namespace JalroRia.Controller
{
    public partial class RegulaAdapter
    {
        /// <summary>
        /// Runs against the shared m_RegulaReader field, so the reader should already hold the
        /// results of a read before this is called; ClearResults at the end empties them either
        /// way.
        /// </summary>
        private void ReadData_Dbg()
        {
            int iCount;
            // el and xe are reassigned in several sections rather than declared per section, so a
            // value left over from one section must not be relied on in the next.
            XmlElement el = null, xe;
            XmlNodeList lst;
            // Only this one document is used for both XML result types; each later LoadXml call
            // replaces the earlier content entirely.
            XmlDocument doc = new XmlDocument();
            try
            {
                // Each getter is evaluated and its value discarded before the reader object as a
                // whole is logged below.
                _ = m_RegulaReader.CustomDocTypeMode;
                _ = m_RegulaReader.CurrentDocumentType;
                _ = m_RegulaReader.CanDocumentType;
                _ = m_RegulaReader.DoDetectDocument;
                _ = m_RegulaReader.IsDocumentRecognized;
                _ = m_RegulaReader.DetectAnyDocFormat;
                _ = m_RegulaReader.DoDocumentType;
                m_RegulaReader.GetLED(0);
                _ = m_RegulaReader.MultiPageProcessing;
                _ = m_RegulaReader.JSONImageResults;
                _ = m_RegulaReader.JSONResults;
                _ = m_RegulaReader.ResultsFolder;
                _ = m_RegulaReader.RecentResultsFolder;

                // Serilog's @ operator destructures m_RegulaReader, logging its public properties
                // as a structured object rather than its ToString text.
                LoadConfig.Log.Debug("{@Q}", m_RegulaReader);

                //// Field_Image 
                iCount = m_RegulaReader.IsReaderResultTypeAvailable(1);
                // IsReaderResultTypeAvailable returns a count of results for the type, so a count
                // of 3 makes the loop fetch images at indices 0, 1 and 2.
                if (iCount > 0)
                {
                    // Building the Bitmap makes GDI+ parse the bytes; invalid image data throws
                    // and falls through to the catch, skipping every later section.
                    for (int i = 0; i < iCount; i++)
                        new Bitmap(new MemoryStream(m_RegulaReader.GetReaderFileImage(i))).Dispose();
                }

                //// Document_Type
                iCount = m_RegulaReader.IsReaderResultTypeAvailable((int)eCheckType.ChT_DocumentType);
                if (iCount > 0)
                {
                    // The first result of the document type is fetched as JSON, written to both
                    // the log and the console, then parsed into a DocType.
                    var json = m_RegulaReader.CheckReaderResultJSON((int)eCheckType.ChT_DocumentType, 0, 0);
                    LoadConfig.Log.Debug(json);
                    Console.WriteLine(json);
                    var docType = DocType.FromJson(json);

                    // A parsed result with an empty candidate list is logged as a warning rather
                    // than treated as an error, so processing continues.
                    if (docType.CandidatesList.Count > 0)
                    {
                        LoadConfig.Log.Debug($"Кол-во распознанных типов документов: { docType.CandidatesList.Count }");
                    }
                    else
                    {
                        LoadConfig.Log.Warning("Не удалось распознать тип документа!");
                    }
                }

                //// DocumentFieldAnalysisInfo
                iCount = m_RegulaReader.IsReaderResultTypeAvailable(LexicalAnalyzeResultType);
                if (iCount > 0)
                {
                    // The lexical analysis result arrives as XML, and each
                    // Document_Field_Analysis_Info element describes one field.
                    doc.LoadXml(m_RegulaReader.CheckReaderResultXML(LexicalAnalyzeResultType, 0, 0));
                    lst = doc.GetElementsByTagName("Document_Field_Analysis_Info");
                    for (int docindex = 0; docindex < lst.Count; docindex++)
                    {
                        el = (XmlElement)lst.Item(docindex);
                        // Item(0) returns null when the tag is missing, so a field without Type or
                        // LCID raises NullReferenceException here and aborts the rest of the
                        // method through the catch.
                        int iVisFieldType = Convert.ToInt32(el.GetElementsByTagName("Type").Item(0).InnerText);
                        int iLCID = Convert.ToInt32(el.GetElementsByTagName("LCID").Item(0).InnerText);
                        // Enum.GetName yields null for a number with no eVisualFieldType member;
                        // concatenation then treats it as empty, so the result is just the LCID
                        // part, e.g. "(1033)".
                        string item = Enum.GetName(typeof(eVisualFieldType), iVisFieldType);
                        // With iLCID 1033 and a defined type name N, item becomes "N(1033)"; an
                        // LCID of zero or less leaves the bare name.
                        if (iLCID > 0) item += string.Format("({0})", iLCID);
                        // Matrix1 to Matrix4 are matched only against the disabled, verified and
                        // not-verified outcomes.
                        for (int index = 1; index <= 4; index++)
                        {
                            // A number outside the enum still casts without error and simply
                            // matches no case; a missing MatrixN tag throws as with Type above.
                            eRPRM_FieldVerificationResult res = (eRPRM_FieldVerificationResult)Convert.ToInt32(el.GetElementsByTagName("Matrix" + index.ToString()).Item(0).InnerText);
                            switch (res)
                            {
                                case eRPRM_FieldVerificationResult.RCF_Disabled:
                                    break;
                                case eRPRM_FieldVerificationResult.RCF_Verified:
                                    break;
                                case eRPRM_FieldVerificationResult.RCF_Not_Verified:
                                    break;
                            }
                        }
                        // Matrix5 to Matrix10 can also carry the compare-true and compare-false
                        // outcomes, hence the two extra cases.
                        for (int index = 5; index <= 10; index++)
                        {
                            eRPRM_FieldVerificationResult res = (eRPRM_FieldVerificationResult)Convert.ToInt32(el.GetElementsByTagName("Matrix" + index.ToString()).Item(0).InnerText);
                            switch (res)
                            {
                                case eRPRM_FieldVerificationResult.RCF_Disabled:
                                    break;
                                case eRPRM_FieldVerificationResult.RCF_Verified:
                                    break;
                                case eRPRM_FieldVerificationResult.RCF_Not_Verified:
                                    break;
                                case eRPRM_FieldVerificationResult.RCF_Compare_True:
                                    break;
                                case eRPRM_FieldVerificationResult.RCF_Compare_False:
                                    break;
                            }
                        }
                    }
                    // After the XML walk, the same result type is fetched again as JSON for
                    // logging and console output.
                    var json = m_RegulaReader.CheckReaderResultJSON(LexicalAnalyzeResultType, 0, 0);
                    LoadConfig.Log.Debug(json);
                    Console.WriteLine(json);
                }


                //// Document_Graphics_Text_Field
                iCount = m_RegulaReader.IsReaderResultTypeAvailable((int)eCheckType.ChT_Visual);
                if (iCount > 0)
                {
                    // The availability count is overwritten by CheckReaderResult's count, and only
                    // a positive value there leads on to the portrait fetch.
                    iCount = m_RegulaReader.CheckReaderResult((int)eCheckType.ChT_Visual, 0, 0, "");
                    if (iCount > 0)
                    {
                        var image = m_RegulaReader.GetReaderGraphicsBitmapByFieldType((int)eGraphicFieldType.gftPortrait); //IDC_PORTRAIT
                        // A DBNull return is skipped; anything else is wrapped in a MemoryStream
                        // and decoded as a bitmap.
                        if (!(image is System.DBNull))
                        {
                            new Bitmap(new MemoryStream(image)).Dispose();
                        }
                    }
                }

                //// RFID image
                {
                    // No availability check comes first here; the count from CheckRFIDResult alone
                    // decides whether the RFID portrait is fetched.
                    iCount = m_RegulaReader.CheckRFIDResult((int)eRPRM.ePrRFID_Image, 0, "");
                    if (iCount > 0)
                    {
                        var image = m_RegulaReader.GetRFIDGraphicsBitmapByFieldType((int)eGraphicFieldType.gftPortrait); //IDC_PORTRAIT=201 
                        if (!(image is System.DBNull))
                        {
                            new Bitmap(new MemoryStream(image)).Dispose();
                        }
                    }
                }

                //// Document_Authenticity
                iCount = m_RegulaReader.IsReaderResultTypeAvailable(20);
                if (iCount > 0)
                {
                    // Loading result type 20 replaces the lexical analysis XML held by doc.
                    doc.LoadXml(m_RegulaReader.CheckReaderResultXML(20, 0, 0));
                    lst = doc.GetElementsByTagName("Document_Authenticity");
                    for (int docindex = 0; docindex < lst.Count; docindex++)
                    {
                        el = (XmlElement)lst.Item(docindex);
                        // Each sub-check element is optional, and a missing one gives a null xe
                        // that skips its block, but a present one must contain a Result tag.
                        xe = (XmlElement)el.GetElementsByTagName("UV_Luminescence").Item(0);
                        if (xe != null)
                        {
                            // The flag is true whenever the Result text is non-empty, whatever
                            // that text says.
                            bool bCheckUVLum = xe.GetElementsByTagName("Result").Item(0).InnerText != "";
                        }

                        xe = (XmlElement)el.GetElementsByTagName("IR_B900").Item(0);
                        if (xe != null)
                        {
                            bool bCheckIRB900 = xe.GetElementsByTagName("Result").Item(0).InnerText != "";
                        }

                        xe = (XmlElement)el.GetElementsByTagName("IR_Visibility").Item(0);
                        if (xe != null)
                        {
                            string sResult = xe.GetElementsByTagName("Result").Item(0).InnerText;
                            // Each OneElement entry can hold Image and EtalonImage nodes whose
                            // payload is a CDATA section of base64 text.
                            XmlNodeList ientry = xe.GetElementsByTagName("OneElement");
                            if (ientry.Count > 0)
                            {
                                int jndex = 1;
                                foreach (XmlElement one in ientry)
                                {
                                    foreach (XmlNode node in one.GetElementsByTagName("Image"))
                                    {
                                        // Nodes whose first child is not CDATA, including empty
                                        // nodes, are skipped; FromBase64String throws
                                        // FormatException on malformed text.
                                        if (node.FirstChild is XmlCDataSection)
                                        {
                                            string sVisibility = one.GetElementsByTagName("Visibility").Item(0).InnerText;
                                            Bitmap bmp = new Bitmap(new MemoryStream(System.Convert.FromBase64String((node.FirstChild as XmlCDataSection).Value)));
                                            bmp.Dispose();
                                        }
                                    }
                                    //// etalon
                                    foreach (XmlNode node in one.GetElementsByTagName("EtalonImage"))
                                    {
                                        if (node.FirstChild is XmlCDataSection)
                                        {
                                            Bitmap bmp = new Bitmap(new MemoryStream(System.Convert.FromBase64String((node.FirstChild as XmlCDataSection).Value)));
                                            bmp.Dispose();
                                        }
                                    }
                                    // jndex counts entries from 1 and is advanced once per
                                    // OneElement.
                                    jndex++;
                                }
                            }
                        }

                        // ImagePattern has the same layout as IR_Visibility, but each image's
                        // companion value comes from PercentValue instead of Visibility.
                        xe = (XmlElement)el.GetElementsByTagName("ImagePattern").Item(0);
                        if (xe != null)
                        {
                            string sResult = xe.GetElementsByTagName("Result").Item(0).InnerText;
                            XmlNodeList ientry = xe.GetElementsByTagName("OneElement");
                            if (ientry.Count > 0)
                            {
                                int jndex = 1;
                                foreach (XmlElement one in ientry)
                                {
                                    foreach (XmlNode node in one.GetElementsByTagName("Image"))
                                    {
                                        if (node.FirstChild is XmlCDataSection)
                                        {
                                            string sVisibility = one.GetElementsByTagName("PercentValue").Item(0).InnerText;
                                            Bitmap bmp = new Bitmap(new MemoryStream(System.Convert.FromBase64String((node.FirstChild as XmlCDataSection).Value)));
                                            bmp.Dispose();
                                        }
                                    }
                                    //// etalon
                                    foreach (XmlNode node in one.GetElementsByTagName("EtalonImage"))
                                    {
                                        if (node.FirstChild is XmlCDataSection)
                                        {
                                            Bitmap bmp = new Bitmap(new MemoryStream(System.Convert.FromBase64String((node.FirstChild as XmlCDataSection).Value)));
                                            bmp.Dispose();
                                        }
                                    }
                                    jndex++;
                                }
                            }
                        };
                    }
                }

                // A status is logged only when its string form is non-empty, and the same guard
                // repeats for each status and for BAC below.
                if (m_RegulaReader.CheckStatusMRZ.ToString() != "")
                {
                    LoadConfig.Log.Debug("CheckStatusMRZ = {X}", m_RegulaReader.CheckStatusMRZ);
                }

                if (m_RegulaReader.CheckStatusSecurity.ToString() != "")
                {
                    LoadConfig.Log.Debug("CheckStatusSecurity = {X}", m_RegulaReader.CheckStatusSecurity);
                }

                if (m_RegulaReader.CheckStatusTextComparison.ToString() != "")
                {
                    LoadConfig.Log.Debug("CheckStatusTextComparison = {X}", m_RegulaReader.CheckStatusTextComparison);
                }

                if (m_RegulaReader.CheckStatusRFID.ToString() != "")
                {
                    LoadConfig.Log.Debug("CheckStatusRFID = {X}", m_RegulaReader.CheckStatusRFID);
                }

                if (m_RegulaReader.BAC.ToString() != "")
                {
                    LoadConfig.Log.Debug("BAC = {X}", m_RegulaReader.BAC);
                }

                if (m_RegulaReader.CheckStatusRFIDAA.ToString() != "")
                {
                    LoadConfig.Log.Debug("CheckStatusRFIDAA = {X}", m_RegulaReader.CheckStatusRFIDAA);
                }

                if (m_RegulaReader.CheckStatusRFIDCA.ToString() != "")
                {
                    LoadConfig.Log.Debug("CheckStatusRFIDCA = {X}", m_RegulaReader.CheckStatusRFIDCA);
                }

                if (m_RegulaReader.CheckStatusRFIDTA.ToString() != "")
                {
                    LoadConfig.Log.Debug("CheckStatusRFIDTA = {X}", m_RegulaReader.CheckStatusRFIDTA);
                }

                if (m_RegulaReader.CheckStatusRFIDPA.ToString() != "")
                {
                    LoadConfig.Log.Debug("CheckStatusRFIDPA = {X}", m_RegulaReader.CheckStatusRFIDPA);
                }
            }
            catch (Exception ex)
            {
                // The exception and its stack trace are logged at error level, and it is not
                // rethrown, so callers see a normal return.
                LoadConfig.Log.Error(ex, "Сбой при чтении данных с сканера!");
            }
            finally
            {
                // This runs whether the sections finished or one of them threw, so the reader's
                // results are always cleared when the method exits.
                m_RegulaReader.ClearResults();
            }
        }

    }
}
