/*
 * Fetches three result types from the Regula reader, each only after IsReaderResultTypeAvailable
 * reports a positive count for it. The raw JSON for types 3 and 31 goes to the debug log only when
 * the configured log code equals "007". Type 3 is also parsed into a TextFieldsResult, and type 18
 * is requested with the same zero arguments.
 */
using READERDEMO;
using Serilog;
using System;
using System.Drawing.Imaging;
using JalroRia.ALS;
using Json=Newtonsoft.Json;
using JalroRia.Model;

namespace JalroRia.Controller
{
    public partial class RegulaAdapter
    {
       
        private void MRZProcessing()
        {
            // A count of zero or less means no result of this type, so the method returns before
            // requesting JSON.
            if (m_RegulaReader.IsReaderResultTypeAvailable(3) <= 0)
            {
                return;
            }
            dynamic mrzJson = m_RegulaReader.CheckReaderResultJSON(3, 0, 0);
            if(LoadConfig.GetLogOnCode().Equals("007"))
            {
                LoadConfig.Log.Debug("Прочитана информация с MRZ зоны: " + mrzJson);
            }
            // Parsing runs whatever the log code is, so the structured debug entry below is
            // written even when the raw JSON is not.
            var parsedResult = TextFieldsResult.FromJson(mrzJson);
            LoadConfig.Log.Debug("{@X}", parsedResult);
        }

        private void DeviceInfo()
        {
            if (m_RegulaReader.IsReaderResultTypeAvailable(31) <= 0)
            {
                return;
            }
            dynamic deviceInfoJson = m_RegulaReader.CheckReaderResultJSON(31, 0, 0);
            if(LoadConfig.GetLogOnCode().Equals("007"))
            {
                LoadConfig.Log.Debug("Информация об устройстве: " + deviceInfoJson);
            }            
        }


        private void BarCodesProcessing()
        {
            if (m_RegulaReader.IsReaderResultTypeAvailable(18) <= 0)
            {
                return;
            }
            m_RegulaReader.CheckReaderResultJSON(18, 0, 0);
        }
    }
}
