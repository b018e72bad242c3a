/*
 * Pulls a JSON result from m_RegulaReader and walks its Images.fieldList, keeping only values
 * whose field has fieldType 207 and whose lightIndex is 6. Each match becomes a ScanerData record
 * carrying the hotel id, the device label number and the base64 image. When the HMA type is "Ecvi"
 * the image is sent, and when a path is given it is written to disk as a JPEG. The returned string
 * starts empty and is replaced in turn by a parsed transaction id and by SendImage's reply.
 */
using System;
using System.Data.SqlTypes;
using System.IO;
using System.Timers;
using Dapper;
using JalroRia.ALS;
using JalroRia.Model;
using Newtonsoft.Json;
using RestSharp;

using System.Drawing;
using System.Drawing.Imaging;

namespace JalroRia.Controller
{
    public partial class RegulaAdapter
    {
        /// <summary>
        /// Gives back "" when the reader has no data, when nothing matches, or when an exception
        /// hits before result is set.
        /// </summary>
        private string SaveByImages(string fullPath)
        {
            var result = "";
            try
            {
                dynamic jsonNode;
                // A null result returns at once, so no JSON parsing or disk work happens.
                dynamic jsonResult = m_RegulaReader.CheckReaderResultJSON(37, 0, 0);
                if (jsonResult == null)
                {
                    LoadConfig.Log.Warning("Данные для сохранения скана отсутствуют (RPRM_ResultType_Images)!");
                    return result;
                }
                LoadConfig.Log.Debug("Выполняется обработка RPRM_ResultType_Images.");
                // The parse is dynamic, so a property missing from the JSON reads as null, and the
                // null checks below depend on that.
                jsonNode = JsonConvert.DeserializeObject(jsonResult);
                dynamic images = jsonNode.Images;
                // Stays empty when Info or DeviceLabelNumber is absent.
                string deviceLabelNumber = "";
                if (jsonNode.Info != null &&(jsonNode.Info.DeviceLabelNumber != null))
                {
                    deviceLabelNumber = (string) jsonNode.Info.DeviceLabelNumber;
                }
                if (images != null && images.fieldList != null)
                {
                    foreach (var field in images.fieldList)
                    {
                        if (field.fieldType == 207 && field.valueList != null)
                        {

                            foreach (var image in field.valueList)
                            {
                                // Each entry that passes both filters gets its own record, send
                                // and save, so several matches repeat all three.
                                if (image.lightIndex == 6)
                                {

                                    var imageString = (string)image.value;

                                    ScanerData scaner = new ScanerData()
                                    {
                                        HotelId = LoadConfig.GetEcviHotelId(),
                                        FmsDocTypeCode = 0,
                                        DocTypeFullDescription = "Image",
                                        ScanData = "Так как в основном дублируеют image - не передаем.",
                                        Image = imageString,
                                        DeviceLabelNumber = deviceLabelNumber,
                                    };


                                    // result takes the transaction id only if it parses as a Guid.
                                    // Otherwise it keeps its earlier value, possibly one from a
                                    // previous image.
                                    if (jsonNode.Info != null && jsonNode.Info.TransactionID !=null)
                                    {
                                        LoadConfig.Log.Debug("TransactionID = {X}", jsonNode.Info.TransactionID);
                                        if (Guid.TryParse((string)jsonNode.Info.TransactionID, out var transactionId))
                                        {
                                            scaner.TransactionId = transactionId;
                                            result = transactionId.ToString();
                                        }
                                    }
                                    else
                                    {
                                        LoadConfig.Log.Debug("TransactionID отсутсвует!");
                                    }


                                    // For "Ecvi" this overwrites any transaction id just stored in
                                    // result.
                                    if (LoadConfig.GetHMAType().Equals("Ecvi"))
                                    {
                                        result = SendImage(scaner.Image);
                                    }

                                    // An empty fullPath skips the disk write. Every match saves to
                                    // the same path, so the last image written stays on disk.
                                    if (fullPath.Length > 0)
                                    {
                                        Bitmap bitmap = new Bitmap(new MemoryStream(Convert.FromBase64String(imageString)));
                                        bitmap.Save(fullPath, ImageFormat.Jpeg);
                                        bitmap.Dispose();
                                          LoadConfig.Log.Debug("Сохранение скана: {X}", fullPath);
                                    }
                                 

                                }


                            }

                        }

                    }
                }
                else
                    LoadConfig.Log.Warning("Отсутсвуют данные скана!");


            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown. The return then carries whatever result
                // held before the failure.
                LoadConfig.Log.Error(ex, "Сбой при попытке сохранить скан!");
            }

            return result;
        }
    }
}
