using JalroRia.ALS;
using JalroRia.Model;
using Newtonsoft.Json;
using PMSDefinitions.Extended;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using READERDEMO;

namespace JalroRia.Controller
{
    public partial class RegulaAdapter
    {
        /// <summary>
        /// Pulls the raw-image result from the reader as a JSON string, sends it with the decoded
        /// fields to the HMA system, and then, if a path is given, writes the image to disk as a
        /// JPEG.
        /// </summary>
        private void SaveByRawImage(String fullPath)
        {
            try
            {
                dynamic jsonObj = m_RegulaReader.CheckReaderResultJSON(
                                   (int)Enumerators.Action.PROCESS,
                                   (int)eRPRM_ResultType.RPRM_ResultType_RawImage,
                                   (int)Enumerators.Source.NONE);

                if (jsonObj == null)
                {
                    LoadConfig.Log.Warning("Данные для сохранения скана отсутствуют (RPRM_ResultType_RawImage)!");
                    return;
                }
                LoadConfig.Log.Debug("Выполняется обработка RPRM_ResultType_RawImage.");

                dynamic jsonNode = JsonConvert.DeserializeObject(jsonObj);
                // Stays empty when the JSON has no Info object or no DeviceLabelNumber.
                String deviceLabelNumber = "";
                if (jsonNode.Info?.DeviceLabelNumber != null)
                {
                    deviceLabelNumber = (String)jsonNode.Info.DeviceLabelNumber;
                }
                // Without a RawImageContainer nothing is sent or saved, and nothing is logged.
                if (jsonNode.RawImageContainer != null)
                {
                    String baseImage = (String)jsonNode.RawImageContainer.image;

                    // ScanData holds the whole unparsed JSON string, and Image holds only the
                    // base64 image text taken from it.
                    ScanerData sc = new ScanerData
                    {
                        HotelId = LoadConfig.GetEcviHotelId(),
                        FmsDocTypeCode = 0,
                        DocTypeFullDescription = "Image",
                        ScanData = jsonObj,
                        Image = baseImage,
                        DeviceLabelNumber = deviceLabelNumber
                    };
                    // If TransactionID is present but not a valid GUID, it is ignored and
                    // TransactionId keeps its default.
                    if (jsonNode.Info?.TransactionID != null)
                    {
                        if (Guid.TryParse((String)jsonNode.Info.TransactionID, out Guid TransactionId))
                        {
                            sc.TransactionId = TransactionId;
                        }
                    }
                    // Sending comes before the file save, so a bad base64 string or an unreadable
                    // image fails only the save and still leaves the record sent.
                    DocumentAdapter.GetHMASystem().SendToHMA(sc);

                    // An empty path skips the disk write. A null path throws here, and the catch
                    // below logs it.
                    if (fullPath.Length > 0)
                    {
                        byte[] bytes = Convert.FromBase64String(baseImage);
                        MemoryStream ms = new MemoryStream(bytes);
                        Bitmap img = new Bitmap(ms);
                        // The image is re-encoded as JPEG whatever format the reader supplied.
                        img.Save(fullPath, ImageFormat.Jpeg);
                        img.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure is logged and swallowed, so the caller gets no signal that it
                // happened.
                LoadConfig.Log.Error(ex, "Сбой при попытке сохранить скан!");
            }
        }
    }
}
