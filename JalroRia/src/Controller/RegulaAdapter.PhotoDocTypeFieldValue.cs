/*
 * Extracts the document holder's portrait, the recognised document type and a single field value
 * from the results held by m_RegulaReader. The portrait comes from RFID when present and otherwise
 * falls back to the visual page image, which is scaled down. The document type is read from a JSON
 * result and uses only the top candidate. GetFieldValue is static and needs no reader state; it
 * picks one string from a PFieldMap by a fixed source priority.
 */
using JalroRia.ALS;
using JalroRia.Model;
using READERDEMO;
using System;
using System.Drawing;
using System.IO;
using static JalroRia.ALS.LoadConfig;

namespace JalroRia.Controller
{
    public partial class RegulaAdapter
    {
        /// <summary>
        /// Достает из нескольких источников основное фото пользователя
        /// </summary>
        /// <returns>Фотография владельца документа</returns>
        private Bitmap RFID_ImageDataProcessing()
        {
            // ret stays null when neither source yields a portrait; success only gates the visual
            // fallback.
            Bitmap ret = null;
            bool success = false;
            /* Иногда фото владельца документа в других источниках.
               1) Изображение доступное только после записи RFID данных.
               2) Изображение документа (С данного типа источника вырезает кадр.)
            */

            if (m_RegulaReader.CheckRFIDResult((int)eRPRM.ePrRFID_Image, 0, "") > 0)
            {
                // A DBNull result means no portrait bytes, so success stays false and the visual
                // check below still runs.
                object imageData = m_RegulaReader.GetRFIDGraphicsBitmapByFieldType((int)eGraphicFieldType.gftPortrait);
                if (!(imageData is DBNull))
                {
                    // The RFID portrait is decoded from the raw bytes at its native size; unlike
                    // the visual branch, it is not rescaled.
                    ret = new Bitmap(new MemoryStream((byte[])imageData));
                    success = true;
                }
            }
            // The visual source is tried only if the result type is available and its check
            // reports a positive result.
            if (!success && m_RegulaReader.IsReaderResultTypeAvailable((int)eCheckType.ChT_Visual) > 0 &&
                m_RegulaReader.CheckReaderResult((int)eCheckType.ChT_Visual, 0, 0, "") > 0)
            {
                object imageData1 =
                    m_RegulaReader.GetReaderGraphicsBitmapByFieldType((int)eGraphicFieldType.gftPortrait);
                if (!(imageData1 is DBNull))
                {
                    using (Bitmap page = new Bitmap(new MemoryStream((byte[])imageData1)))
                    {
                        // The Bitmap(Image, Size) constructor draws into a new 238x310 bitmap, so
                        // the decoded page can be disposed when the using block ends.
                        ret = new Bitmap(page, new Size(238, 310));
                    }
                }
            }
            // Returns null when both sources fail.
            return ret;
        }

        /// <summary>
        /// Определяет тип документа.
        /// </summary>
        /// <returns> Название и индентификор типа документа </returns>
        private (string name, long idType) DocumentTypeDefinition()
        {
            (string name, long idType) documentType = ("", -1);
            // If no document-type result is available, the default ("", -1) is returned unchanged.
            if (m_RegulaReader.IsReaderResultTypeAvailable((int)eCheckType.ChT_DocumentType) > 0)
            {
                dynamic documentTypeJson = m_RegulaReader.CheckReaderResultJSON((int)eCheckType.ChT_DocumentType, 0, 0);
                DocType docType = DocType.FromJson((string)documentTypeJson);
                Log.Debug("Тип документа: " + Serialize.ToJsonLog(docType));

                // Only Candidates[0] is used, even when several types were recognised.
                if (docType.CandidatesList.Count > 0)
                {
                    Log.Debug($"Кол-во распознанных типов документов: {docType.CandidatesList.Count}");
                    if (docType.CandidatesList.Candidates[0].FdsidList != null)
                    {
                        documentType.idType = docType.CandidatesList.Candidates[0].FdsidList.DType;
                        // For example, a DocumentName of "Passport" with a DDescription of "ID"
                        // gives the name "Passport [ID]".
                        documentType.name =
                            $"{docType.CandidatesList.Candidates[0].DocumentName} [{docType.CandidatesList.Candidates[0].FdsidList.DDescription}]";
                    }
                    else
                    {
                        // Without FdsidList, only the name is set and idType stays -1.
                        documentType.name = docType.CandidatesList.Candidates[0].DocumentName;
                    }
                }
                else
                {
                    Log.Warning("Не удалось распознать тип документа!");
                }
            }

            return documentType;
        }

        /// <summary>
        /// Определяет, из какого источника использовать данные
        /// Делает это в следующей последовательности - RFID, MRZ, Barcode, Visual 
        /// </summary>
        /// <param name="fielData"> Значения из всех источников базового FieldType </param>
        public static string GetFieldValue(PFieldMap fielData)
        {
            // Returns "" when no source has a value or when reading fails.
            string fieldData = "";
            try
            {
                // Priority is RFID, MRZ, Barcode, then Visual. IsNullOrEmpty makes an empty string
                // count as missing, so it falls through to the next source.
                if (!string.IsNullOrEmpty(fielData.FieldRFID))
                {
                    Log.Debug("Используем значение из RFID.");
                    fieldData = fielData.FieldRFID;
                }
                else if (!string.IsNullOrEmpty(fielData.FieldMRZ))
                {
                    Log.Debug("Используем значение из MRZ.");
                    fieldData = fielData.FieldMRZ;
                }
                else if (!string.IsNullOrEmpty(fielData.FieldBarcode))
                {
                    Log.Debug("Используем значение из Barcode.");
                    fieldData = fielData.FieldBarcode;
                }
                else if (!string.IsNullOrEmpty(fielData.FieldVisual))
                {
                    Log.Debug("Используем значение из Visual.");
                    fieldData = fielData.FieldVisual;
                }
                else
                {
                    Log.Debug("Не удалось определить из какого значения Field использовать данные.");
                }
            }
            catch (Exception e)
            {
                // A null fielData throws NullReferenceException on the first property access; this
                // catch logs it and "" is returned.
                Log.Error(e, "Сбой при получении значения поля!");
            }

            return fieldData;
        }
    }
}
