namespace PMSDefinitions
{
    /// <summary>
    /// Connection settings an AsaAdapter is built with.
    /// </summary>
    public class EasyConfiguration
    {
        public string OdbcConnectionString { get; set; }
        public string Type { get; set; }
        public int SubModuleId { get; set; }
    }
}
