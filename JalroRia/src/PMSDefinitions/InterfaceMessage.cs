using System;

namespace PMSDefinitions
{
    /// <summary>
    /// One row of INTERFACE_MESSAGE: a command queued for an interface.
    /// </summary>
    public class InterfaceMessage
    {
        public int ID { get; set; }
        public int INTERFACEID { get; set; }
        public int CODEID { get; set; }
        public int MESSAGESTATUS { get; set; }
        public int APPMODULEID { get; set; }
        public DateTime CREATEDATETIME { get; set; }
        public string MESSAGEDATA { get; set; }
        public string ErrorText { get; set; }
    }
}
