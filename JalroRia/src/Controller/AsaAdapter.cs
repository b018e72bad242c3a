/*
 * Wraps one shared ODBC connection that PMS adapters use to run Dapper queries. The constructor
 * fills in a default DSN when the configured connection string is empty, then creates and opens
 * the connection. Every later call reuses that connection. CheckConnection drives recovery: it
 * reopens or rebuilds the connection through TryRecconnectToDb, then probes it with GetDbVersion.
 * Because that probe rethrows, a failure becomes a false result, while the other query methods
 * return empty strings or zero.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using Dapper;
using JalroRia.ALS;
using PMSDefinitions;
using Serilog;

namespace JalroRia.Controller
{
    /// <summary>
    /// This is the base for PMS adapters. It owns a single shared ODBC connection, and every query
    /// method logs its failures and returns a default value instead of throwing; GetDbVersion,
    /// which checks the connection, also rethrows.
    /// </summary>
    public abstract class AsaAdapter
    {
        /// <summary>
        /// Every query method shares this connection. It stays null if construction failed, and
        /// TryRecconnectToDb later reopens or replaces it.
        /// </summary>
        protected OdbcConnection Conn;
        protected ILogger Log;
        protected EasyConfiguration EasyCfg;
        protected AsaAdapter(EasyConfiguration aCfg, ILogger aLog)
        {
            try
            {
                Log = aLog;
                EasyCfg = aCfg;
                // A null configuration also passes this test and then throws on the assignment
                // below. The catch logs that and leaves Conn null.
                if (string.IsNullOrEmpty(EasyCfg?.OdbcConnectionString))
                {
                    EasyCfg.OdbcConnectionString = @"DSN=Galtedor32";
                }
                if (Conn == null)
                {
                    // GetPmsConnecton only builds the object and opening happens here. A bad
                    // connection string therefore fails either there or at Open, and both cases
                    // end in the catch below.
                    Conn = this.GetPmsConnecton();
                    if (Conn.State == ConnectionState.Open) return;
                    Conn.Open();
                    Log?.Information("Соединение с БД установлено!");
                }
                else
                {
                    if (Conn.State == ConnectionState.Open) return;
                    Conn.Open();
                    Log?.Information("Соединение с БД восстановлено!");
                }
            }
            catch (Exception e)
            {
                Log?.Error(e, "Сбой при инициализации соединения с ASA!");
            }
        }
        /// <summary>
        /// Returns null when the OdbcConnection constructor throws. Callers then fail at their next
        /// State or Open access inside their own try blocks.
        /// </summary>
        private OdbcConnection GetPmsConnecton()
        {
            OdbcConnection con = null;
            try
            {
                con = new OdbcConnection(EasyCfg.OdbcConnectionString);
            }
            catch (Exception odbcExp)
            {
                Log?.Error(odbcExp, "Не удалось подключиться к базе данных!");
            }
            return con;
        }
        /// <summary>
        /// Closes the connection but keeps the object, so TryRecconnectToDb can reopen it with Open
        /// instead of building a new one.
        /// </summary>
        public void AsaCloseConnection()
        {
            if (Conn.State == ConnectionState.Open)
            {
                Conn.Close();
            }
        }
        public bool CheckConnection()
        {
            var connected = false;
            try
            {
                if (Conn == null)
                {
                    TryRecconnectToDb();
                }
                // This check also runs after the null branch above, so a rebuilt connection that
                // is still closed gets a second open attempt before the probe.
                if (Conn != null && (Conn.State == ConnectionState.Closed || Conn.State == ConnectionState.Broken))
                {
                    TryRecconnectToDb();
                }
                // The probe decides the result, because connected is set only if the version query
                // returns. On failure the catch tries one more reconnect, but the method still
                // returns false.
                GetDbVersion();
                connected = true;
            }
            catch (Exception e)
            {
                Log?.Error(e, "Сбой при проверке соединения с БД.");
                TryRecconnectToDb();
            }
            return connected;
        }
        public void TryRecconnectToDb()
        {
            try
            {
                // This reopens the existing connection object. A new one is built only when Conn
                // is null or already open, and then the old one is released.
                if (Conn != null && Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                    Log?.Information("Соединение с БД восстановлено!");
                    return;
                }
                Conn?.Dispose();
                Conn = GetPmsConnecton();
                Conn.Open();
                Log?.Information("Соединение с БД восстановлено!");
            }
            catch (Exception asaExp)
            {
                Log?.Error(asaExp, "Сбой при попытке переподключиться к БД!");
            }
        }
        public string GetDbVersion()
        {
            var res = "";
            try
            {
                const string sql = "SELECT @@version";
                // QuerySingle throws unless exactly one row comes back. That case is logged here
                // and rethrown, so that CheckConnection sees the failure.
                res = Conn.QuerySingle<string>(sql);
            }
            catch (Exception e)
            {
                Log?.Error(e, "Сбой при попытке получить версию СУБД!");
                throw;
            }
            return res;
        }
        public int RegSrv(string status)
        {
            int res = 0;
            try
            {
                // The seven ? markers are positional, so the order of these properties matters.
                // The scalar result is converted to int, and any failure leaves 0.
                res = Conn.ExecuteScalar<int>("select RegService(?, ?, ?, ?, ?, ?, ?)",
                        new
                        {
                            serviceType = 138,
                            hostName = System.Net.Dns.GetHostEntry("").HostName,
                            ipAddress = LoadConfig.GetLocalIp(),
                            processId = 0,
                            status,
                            description = $"Интерфейс с {EasyCfg.Type}",
                            subModuleId = EasyCfg.SubModuleId
                        },
                        commandType: CommandType.Text);
            }
            catch (Exception odbcExp)
            {
                Log?.Error(odbcExp, "Сбой при регистрации службы!");
            }
            return res;
        }
        public void GaltedorLogEvent(int eventId, string eventInfo, string eventInfoEng)
        {
            try
            {
                // Properties not set here, such as USERLOGIN and GUESTNAME, are still bound from
                // the object with their default values.
                var logEvt = new GaltedorEventLog {EVENTID = eventId, ADDITIONAL = eventInfo, ForeignADDITIONAL = eventInfoEng, RESERVID = 1, USERNAME = "XXX"};
                // Each ?NAME? marker uses Dapper's pseudo-positional syntax. Dapper rewrites it to
                // a plain ? and adds the matching property values in the order they appear in the
                // SQL.
                Conn.Execute("insert into EVENTTABLE (EVENTID, ADDITIONAL, ForeignADDITIONAL, USERLOGIN, USERNAME, GUESTNAME, RESERVID, GROUPMASTERID, BANQRESERVID ) values (?EVENTID?, ?ADDITIONAL?, ?ForeignADDITIONAL?, ?USERLOGIN?, ?USERNAME?, ?GUESTNAME?, ?RESERVID?, ?GROUPMASTERID?, ?BANQRESERVID?)", logEvt, commandType: CommandType.Text);
            }
            catch (Exception asaExp)
            {
                Log?.Error(asaExp, "Сбой записи события в БД!");
            }
        }
        public string GetInterfaceCode(int galtedorInterId)
        {
            var key = "";
            try
            {
                // ExecuteScalar reads the first column of the first row. When no interface has
                // this Id, the result is null rather than the initial empty string.
                key = Conn.ExecuteScalar<string>("select Inter_Data from interfaces where Id = ?", new { galtedorInterId }, commandType:CommandType.Text);
            }
            catch (Exception asaExp)
            {
                Log?.Error(asaExp, "Сбой при попытке получить ключ для InterId = ({X}) из Inter_Data  : {asaExp.Message}", galtedorInterId);
            }
            
            return key;
        }
        public string GetHotelLicInfo()
        {
            var lics = "";
            try
            {
                // Each returned row overwrites lics, so the procedure's last row wins. An empty
                // result keeps the empty string.
                Conn.Query<string>("Hotel_info", null, null, true, null, CommandType.StoredProcedure).ToList().ForEach(s => lics = s);
            }
            catch (Exception odbcExp)
            {
                Log?.Error(odbcExp, "Сбой при вызове процедуры Hotel_info()!");
            }
            return lics;
        }
    }
}
