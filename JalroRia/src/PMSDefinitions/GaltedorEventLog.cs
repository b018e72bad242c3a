/*
 * Holds one event record as plain settable properties: the event id, a text and a foreign-language
 * text, who it concerns, and three record ids it may point to.
 */
namespace PMSDefinitions
{
    /// <summary>
    /// One row of EVENTTABLE.
    /// </summary>
    public class GaltedorEventLog
    {
        public int EVENTID { get; set; }
        public string ADDITIONAL { get; set; }
        public string ForeignADDITIONAL { get; set; }
        public string USERLOGIN { get; set; }
        public string USERNAME { get; set; }
        public string GUESTNAME { get; set; }
        public int RESERVID { get; set; }
        public int GROUPMASTERID { get; set; }
        public int BANQRESERVID { get; set; }
    }
}
