/*
 * Reads application settings from the config file's appSettings and connectionStrings, falling
 * back to built-in defaults, and builds the shared Serilog logger. The static constructor runs
 * before the first use of any member. It reads the hotel name from the database when the HMA type
 * is Edelweiss, then configures a daily rolling file sink from the log getters.
 * ServiceDetailsEnricher attaches that hotel name and the process file version to every event for
 * the output template. Because Log is still null while the constructor runs, getters called from
 * it must not log through it directly.
 */
using System;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

using Dapper;

using Serilog;
using Serilog.Events;

namespace JalroRia.ALS
{
    /// <summary>
    /// Static configuration accessors and the application-wide logger; every getter rereads
    /// ConfigurationManager on each call instead of caching.
    /// </summary>
    public class LoadConfig
    {
        /// <summary>
        /// Created once by the static constructor and null until that finishes.
        /// </summary>
        public static ILogger Log;
        public static ILogger LogW;

        static LoadConfig()
        {
            // Hotel value used when the HMA type is not Edelweiss, when the query fails, or as
            // written here if nothing replaces it.
            string sHotel = "HMA Ecvi";
            string errMsg = "";

            // Edelweiss is also GetHMAType's default, so the database is queried unless HMAType
            // names another system.
            if (GetHMAType().Equals("Edelweiss"))
            {
                try
                {
                    using (var DBConn = new System.Data.Odbc.OdbcConnection(GetOdbcConnectionString()))
                    {
                        DBConn.Open();

                        // ExecuteScalar takes the first column of the first row; an empty INITINFO
                        // gives a null hotel name.
                        string sqlText = "select first HOTELWEB from INITINFO";
                        sHotel = DBConn.ExecuteScalar<string>(sqlText);

                        DBConn.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Kept rather than logged, because Log does not exist yet; it is written once
                    // the logger is built.
                    errMsg = $"Ошибка при получении HotelWeb информации: {ex.Message}";
                }
            }

            var enricher = new ServiceDetailsEnricher
            {
                ServiceHotel = sHotel,
                ServiceVersion = $"ver. {Process.GetCurrentProcess().MainModule.FileVersionInfo.FileVersion}"
            };

            if (Log == null)
            {
                // The minimum level is Verbose so that the sink's own level, from GetLogLevelFile,
                // is the only filter. {Date} in the file name becomes yyyyMMdd per day. The name
                // is appended straight to GetLogFileDir, so that directory must end with a
                // separator, as the default does. The file size limit and retained count come from
                // GetLogMaxSize and GetRetainedCount. {Hotel} and {Version} in the template are
                // filled by the enricher.
                Log = new LoggerConfiguration()
                    .MinimumLevel.Verbose()
                    .Enrich.With(enricher)
                    .Enrich.WithMachineName()
                    .Enrich.WithEnvironmentUserName()
                    .WriteTo.RollingFile(
                                            GetLogFileDir() + "JalroRia-{Date}.log",
                                            GetLogLevelFile(),
                                            "{Timestamp:dd.MM.yyyy HH:mm:ss.fff} ({Version}) <{Hotel}> [{Level}] {EnvironmentUserName} {MachineName} {Message}{NewLine}{Exception}",
                                            null,
                                            GetLogMaxSize(),
                                            GetRetainedCount(),
                                            null,
                                            false,
                                            false,
                                            null
                                         )
                    .CreateLogger();

                // Non-empty only when the database read above threw.
                if (errMsg.Length > 0)
                {
                    Log.Error(errMsg);
                }

                Log.Information("...");
                Log.Information("Create LoadConfig()!");
            }
        }

        //*************************************************************************************

        public static string GetConnectionString()
        {
            string strConn = "Data Source=Galtedor32;POOLING=FALSE";

            try
            {
                // A missing GaltedorConnStr entry makes the indexer return null and this line
                // throw, which the catch turns into a logged error while keeping the default.
                string strLine = ConfigurationManager.ConnectionStrings["GaltedorConnStr"].ConnectionString;

                if (strLine != null) strConn = strLine;

            }
            catch (Exception ex)
            {
                Log.Error(ex, " Файл конфигурации отсутствует, или не настроен! Будут использоваться настройки по умолчанию!");
            }

            return strConn;
        }

        //*************************************************************************************

        public static string GetOdbcConnectionString()
        {
            string conn = @"DSN=Galtedor32";

            // The ?. makes a missing entry yield null instead of throwing. Log?. is needed because
            // the static constructor calls this before Log exists, and the warning is silently
            // dropped in that case.
            string strLine = ConfigurationManager.ConnectionStrings["OdbcConnStr"]?.ConnectionString;

            if (strLine != null)
                conn = strLine;
            else
                Log?.Warning(" Файл конфигурации отсутствует, или не настроен! Будут использоваться настройки по умолчанию");

            return conn;
        }

        //*************************************************************************************

        public static string GetLuid()
        {
            string strLUId = "";

            // AppSettings returns null for an absent key, so the default stays; a key present with
            // an empty value returns the empty string.
            string strConfPar = ConfigurationManager.AppSettings["LUID"];

            if (strConfPar != null) strLUId = strConfPar;

            return strLUId;
        }

        //*************************************************************************************

        public static string GetHMAType()
        {
            string strHMA = "Edelweiss";

            // Its value decides whether the static constructor reads the hotel name from the
            // database.
            string strConfPar = ConfigurationManager.AppSettings["HMAType"];

            if (strConfPar != null) strHMA = strConfPar;

            return strHMA;
        }

        //*************************************************************************************

        public static string GetReaderResultType()
        {
            string strReaderResultType = "Text";

            string strConfPar = ConfigurationManager.AppSettings["ReaderResultType"];

            if (strConfPar != null) strReaderResultType = strConfPar;

            return strReaderResultType;
        }

        //***************************
        public static string GetEcviToken()
        {
            string strEcviTokenName = "";
            string strConfPar = ConfigurationManager.AppSettings["HotelTN"];
            if (strConfPar != null) strEcviTokenName = strConfPar;
            return strEcviTokenName;
        }

        public static bool SaveImages()
        {
            bool result = false;
            string strConfPar = ConfigurationManager.AppSettings["SaveImages"];
            // Convert.ToBoolean accepts only true or false, ignoring case, and throws
            // FormatException on anything else, unlike SavePhoto's TryParse.
            if (strConfPar != null) result = Convert.ToBoolean(strConfPar);
            return result;
        }

        public static string GetEcviLogin()
        {
            string strEcviLogin = "";
            string strConfPar = ConfigurationManager.AppSettings["HotelLN"];
            if (strConfPar != null) strEcviLogin = strConfPar;
            return strEcviLogin;
        }

        //*************************************************************************************

        public static string GetEcviHotelId()
        {
            string strHotelID = "";
            string strConfPar = ConfigurationManager.AppSettings["HotelID"];

            if (strConfPar != null) strHotelID = strConfPar;

            return strHotelID;
        }

        //*********************************
        public static bool SavePhoto()
        {
            bool result = false;
            string strSavePhoto = "";
            string strConfPar = ConfigurationManager.AppSettings["SavePhoto"];
            if (strConfPar != null) strSavePhoto = strConfPar;
            // TryParse leaves false for a missing or unparsable value.
            _ = bool.TryParse(strSavePhoto, out result);
            return result;
        }

        public static string GetSaveDirPath()
        {
            string strSaveDirPath = "C:\\GALTEDOR\\SCANIMAGES";
            string strConfPar = ConfigurationManager.AppSettings["SavePath"];
            if (strConfPar != null) strSaveDirPath = strConfPar;
            return strSaveDirPath;
        }

        public static string GetEcviHostUri()
        {
            string ecviHostUri = "http://localhost:4215/";
            string strConfPar = ConfigurationManager.AppSettings["EcviHostUri"];
            if (strConfPar != null) ecviHostUri = strConfPar;
            return ecviHostUri;
        }

        //*************************************************************************************
        public static int GetDataBaseInterval()
        {
            int DataBaseInterval = 0;

            string strConfPar = ConfigurationManager.AppSettings["DataBaseInterval"];

            // The setting is in seconds and the result in milliseconds, so 5 becomes 5000. A
            // failed parse sets the out value to 0, so the result is 0.
            if (strConfPar != null) int.TryParse(strConfPar, out DataBaseInterval);

            return (DataBaseInterval * 1000);
        }

        //*************************************************************************************
        public static string GetLogFileDir()
        {
            string logFileDir = "C:\\Galtedor\\Logs\\";

            string strConfPar = ConfigurationManager.AppSettings["FileLogDir"];

            if (strConfPar != null) logFileDir = strConfPar;

            return logFileDir;
        }
        //*************************************************************************************
        public static string GetViewerFileName()
        {
            string viewerFileName = "LogViewer.exe";

            string strConfPar = ConfigurationManager.AppSettings["ViewerFileName"];

            if (strConfPar != null)
                viewerFileName = strConfPar;

            return viewerFileName;
        }
        //*************************************************************************************
        public static string GetViewLogFileName()
        {
            // Builds today's file name in local time in the same JalroRia-yyyyMMdd form the
            // rolling sink writes, but with a ".Log" extension.
            return "JalroRia" + "-" + DateTime.Now.ToString("yyyyMMdd") + ".Log";
        }
        //*************************************************************************************
        public static int GetLogMaxSize()
        {
            int LogMaxSize = 10 * 1024 * 1024;

            string strConfPar = ConfigurationManager.AppSettings["LogMaxSize"];

            // A failed parse sets LogMaxSize to 0, replacing the default rather than keeping it.
            if (strConfPar != null) int.TryParse(strConfPar, out LogMaxSize);

            // The size is in bytes, for example the default 10485760 is 10 MB.
            return LogMaxSize;
        }

        //*************************************************************************************
        public static int GetScanAppModuleId()
        {
            int AppModule = 0;

            string strConfPar = ConfigurationManager.AppSettings["ScanAppModuleId"];

            // Missing or unparsable settings both give 0.
            if (strConfPar != null) int.TryParse(strConfPar, out AppModule);

            return AppModule;
        }

        //*************************************************************************************
        public static string GetLogOnCode()
        {
            string strlogOnCode = "000";

            string strConfPar = ConfigurationManager.AppSettings["LogOnCode"];

            if (strConfPar != null) strlogOnCode = strConfPar;

            return strlogOnCode;
        }

        //*************************************************************************************

        public static LogEventLevel GetLogLevelFile()
        {
            LogEventLevel logFileLevel = LogEventLevel.Debug;

            string strConfPar = ConfigurationManager.AppSettings["LogLevelFile"];

            if (strConfPar != null)
            {
                // The number is cast directly to the enum: 0 is Verbose up to 5 for Fatal. A
                // failed parse yields 0, so Verbose.
                int.TryParse(strConfPar, out int iLogLevel);
                logFileLevel = (LogEventLevel)iLogLevel;
            }

            return logFileLevel;
        }

        //*************************************************************************************
        public static LogEventLevel GetLogLevelLogentries()
        {
            LogEventLevel logEntriesLevel = LogEventLevel.Information;

            string strConfPar = ConfigurationManager.AppSettings["LogLevelLogent"];

            if (strConfPar != null)
            {
                // Same mapping as GetLogLevelFile; an unparsable value also gives Verbose, not the
                // Information default.
                int.TryParse(strConfPar, out int iLogLevel);
                logEntriesLevel = (LogEventLevel)iLogLevel;
            }

            return logEntriesLevel;
        }

        //*************************************************************************************
        public static int GetRetainedCount()
        {
            int retainedCount = 31;

            string strConfPar = ConfigurationManager.AppSettings["RetainedFileCountLimit"];

            // A failed parse gives 0, not 31.
            if (strConfPar != null)
                int.TryParse(strConfPar, out retainedCount);

            return retainedCount;
        }

        //*************************************************************************************
        public static string GetLocalIp()
        {
            // Takes the last IPv4 address the local host resolves to. If there is none, FindLast
            // returns null and ToString throws NullReferenceException.
            return Array.FindLast(Dns.GetHostEntry(string.Empty).AddressList,
                                  a => (a.AddressFamily == AddressFamily.InterNetwork)).ToString();
        }

        //*************************************************************************************
        public static TimeSpan GetExpireMinutes()
        {
            TimeSpan expireMinutes = TimeSpan.FromMinutes(30);

            string strConfPar = ConfigurationManager.AppSettings["ExpireMinutes"];

            // Unlike the other integer getters, a value that fails to parse keeps the 30-minute
            // default.
            if (strConfPar != null && int.TryParse(strConfPar, out int iExpireMinutes))
                expireMinutes = TimeSpan.FromMinutes(iExpireMinutes);

            return expireMinutes;
        }

        //*************************************************************************************
        public static string Enc(string input) // base64 + XOR
        {
            string password = "_galtedor_";

            byte[] dataBytes = Encoding.UTF8.GetBytes(input);
            // The key is 10 ASCII bytes.
            byte[] keyBytes = Encoding.UTF8.GetBytes(password);

            byte[] opBytes = new byte[dataBytes.Length];

            for (int i = 0; i < dataBytes.Length; ++i)
                opBytes[i] = (byte)(dataBytes[i] ^ keyBytes[i % keyBytes.Length]);

            return Convert.ToBase64String(opBytes);
        }

        public static string Dec(string input)
        {
            // Decodes the Base64 text, reads those bytes as UTF-8, and passes that text to Enc.
            // Enc XORs it with the same key and returns the result Base64-encoded.
            return Enc(Encoding.UTF8.GetString(Convert.FromBase64String(input)));
        }

    }

    /// <summary>
    /// Supplies the Hotel and Version properties that the file sink's output template prints.
    /// </summary>
    internal class ServiceDetailsEnricher : Serilog.Core.ILogEventEnricher
    {
        public string ServiceHotel { get; set; }
        public string ServiceVersion { get; set; }

        public void Enrich(LogEvent logEvent, Serilog.Core.ILogEventPropertyFactory propertyFactory)
        {
            // AddPropertyIfAbsent leaves an event's own Hotel or Version value in place if it
            // already has one.
            logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("Hotel", ServiceHotel));
            logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("Version", ServiceVersion));
        }
    }
}
