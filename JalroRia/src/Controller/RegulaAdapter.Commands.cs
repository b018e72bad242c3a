/*
 * Part of RegulaAdapter that turns UI-level commands into calls on the shared m_RegulaReader:
 * scanning, showing or hiding its window, and routing manually entered JSON to DocumentAdapter for
 * text field processing.
 */
using READERDEMO;
using System.IO;
using System.Net.Http;
using Dapper;
using RestSharp.Serialization.Xml;
using JalroRia.Model;
using JalroRia.ALS;

namespace JalroRia.Controller
{
    public partial class RegulaAdapter 
    {
        /// <summary>
        /// Loads a whole file into a byte array sized from the stream length, or returns null when
        /// the path does not exist.
        /// </summary>
        static byte[] getfile(string FName)
        {
            if (File.Exists(FName))
            {
                using (FileStream s = new FileStream(FName, FileMode.Open, FileAccess.Read))
                {
                    byte[] data = new byte[s.Length];
                    s.Read(data, 0, (int)s.Length);
                    return data;
                }
            }

            return null;
        }

        public void DoScan()
                {
            // A scan is requested only while the reader reports a connection; otherwise nothing is
            // scanned and a warning is logged.
            if (m_RegulaReader.Connected)
            {
                m_RegulaReader.GetImages();
            }
            else
            {
                LoadConfig.Log.Warning("Сканер не подключен!");
            }
        }

        /// <summary>
        /// Заполнение данных ручками
        /// </summary>
        public void ManualDrive(string docName, long docTypeId, string json)
        {
            // Manual input goes through the same text field processing as scanned data, with
            // "ledNone" and an empty string as the fixed last two arguments.
            DocumentAdapter.TextFieldsProcessing(docName, docTypeId, json, "ledNone", "");
        }

        public void ShowReaderDemo()
        {
            m_RegulaReader.Show();
        }

        public void HideReaderDemo()
        {
            m_RegulaReader.Hide();
        }

        public static void Out() { }
    }
}
