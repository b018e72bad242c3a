/*
 * Queries the reader for result type 20, requesting it as JSON only when available, and then reads
 * nine status properties from the reader in a fixed order, logging each at debug level. The status
 * reads happen whether or not the JSON request ran.
 */
using READERDEMO;
using System.Drawing.Imaging;
using System.Transactions;
using System.Windows;
using static JalroRia.ALS.LoadConfig;

namespace JalroRia.Controller
{
    public partial class RegulaAdapter
    {
        #region Authenticity Methods
        /// <summary>
        /// Performs authenticity check for the scanned image document
        /// </summary>
        private void AuthenticityProcessing()
        {
            // The JSON request runs only when this availability check returns a positive count.
            // With zero or a negative value it is skipped, but every logging check below still
            // runs.
            if (m_RegulaReader.IsReaderResultTypeAvailable(20) > 0)
            {
                m_RegulaReader.CheckReaderResultJSON(20, 0, 0);
            }

            // The null test must come before ToString, or a missing status would throw. A status
            // whose text is empty is skipped, so it leaves no log line at all.
            if (m_RegulaReader.CheckStatusMRZ != null && m_RegulaReader.CheckStatusMRZ.ToString() != "")
            {
                Log.Debug("CheckStatusMRZ = {X}", m_RegulaReader.CheckStatusMRZ);
            }

            if (m_RegulaReader.CheckStatusSecurity != null && m_RegulaReader.CheckStatusSecurity.ToString() != "")
            {
                Log.Debug("CheckStatusSecurity = {X}", m_RegulaReader.CheckStatusSecurity);
            }

            if (m_RegulaReader.CheckStatusTextComparison != null && m_RegulaReader.CheckStatusTextComparison.ToString() != "")
            {
                Log.Debug("CheckStatusTextComparison = {X}", m_RegulaReader.CheckStatusTextComparison);
            }

            if (m_RegulaReader.CheckStatusRFID != null && m_RegulaReader.CheckStatusRFID.ToString() != "")
            {
                Log.Debug("CheckStatusRFID = {X}", m_RegulaReader.CheckStatusRFID);
            }

            // BAC is read and logged with the same null-and-empty guard as the check statuses
            // around it.
            if (m_RegulaReader.BAC != null && m_RegulaReader.BAC.ToString() != "")
            {
                Log.Debug("BAC = {X}", m_RegulaReader.BAC);
            }

            if (m_RegulaReader.CheckStatusRFIDAA != null && m_RegulaReader.CheckStatusRFIDAA.ToString() != "")
            {
                Log.Debug("CheckStatusRFIDAA = {X}", m_RegulaReader.CheckStatusRFIDAA);
            }

            if (m_RegulaReader.CheckStatusRFIDCA != null && m_RegulaReader.CheckStatusRFIDCA.ToString() != "")
            {
                Log.Debug("CheckStatusRFIDCA = {X}", m_RegulaReader.CheckStatusRFIDCA);
            }

            if (m_RegulaReader.CheckStatusRFIDTA != null && m_RegulaReader.CheckStatusRFIDTA.ToString() != "")
            {
                Log.Debug("CheckStatusRFIDTA = {X}", m_RegulaReader.CheckStatusRFIDTA);
            }

            // This is the last check, and the method returns nothing, so these values end up only
            // in the debug log.
            if (m_RegulaReader.CheckStatusRFIDPA != null && m_RegulaReader.CheckStatusRFIDPA.ToString() != "")
            {
                Log.Debug("CheckStatusRFIDPA = {X}", m_RegulaReader.CheckStatusRFIDPA);
            }
        }
        #endregion Authenticity Methods
    }
}
