/*
 * Wraps one static ODBC connection to the hotel database and runs every read and write of the
 * scanner interface through Dapper on that connection. The static constructor opens the connection
 * on first use of the class. CheckConnection, GetDbVersion and TryRecconnectToDb test and rebuild
 * it, and the other readers and writers expect it to be usable already. On the poll path, a
 * pending command id is read, marked and its row loaded. On the scan path, SaveRegulaData receives
 * recognised document data and either updates existing RequlaProxy rows, stages a registration
 * address, or inserts a new row through SaveAllRegulaData. Most methods log their own failures and
 * fall back to a default result; GetDbVersion rethrows and SetStatusCmdById has no handler.
 */
using Dapper;
using JalroRia.ALS;
using JalroRia.Model;
using PMSDefinitions;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using static System.Environment;

namespace JalroRia.Controller
{
    /// <summary>
    /// Static holder for one shared ODBC connection that every database call here goes through.
    /// Callers from the poll timer and from scan handlers use the same connection, so the members
    /// that touch it run one at a time.
    /// </summary>
    public static class SybaseAdapter
    {
        /// <summary>
        /// Replaced by TryRecconnectToDb whenever it builds a new connection, and left null when
        /// building or opening it fails.
        /// </summary>
        public static OdbcConnection Conn = null;
        /// <summary>
        /// The zzz specifier writes the local UTC offset with a colon after the seconds, for
        /// example +03:00.
        /// </summary>
        public static string FormatISO8601 = "yyyy-MM-ddTHH:mm:sszzz";

        /// <summary>
        /// Runs once, before any member of the class is first used. Exceptions are logged rather
        /// than rethrown, so the type still initialises. If GetPmsConnecton returned null, reading
        /// State throws, the exception is caught, and Conn stays null until CheckConnection or
        /// TryRecconnectToDb builds a connection.
        /// </summary>
        static SybaseAdapter()
        {
            LoadConfig.Log.Information("  +++++++++++++++++++++ GaltedorSybaseAdapter +++++++++++++++++++++ ");
            try
            {
                if (null == Conn)
                {
                    Conn = GetPmsConnecton();
                    if (Conn.State != System.Data.ConnectionState.Open)
                    {
                        Conn.Open();
                        LoadConfig.Log.Information("Соединение с БД установлено!");
                    }
                }
                else
                {
                    if (Conn.State != System.Data.ConnectionState.Open)
                    {
                        Conn.Open();
                        LoadConfig.Log.Information("Соединение с БД восстановлено!");
                    }
                }
            }
            catch (Exception e)
            {
                LoadConfig.Log.Error("AsaException!  " + e.Message);
            }
        }

        /// <summary>
        /// Only builds the connection object from the configured string and does not open it. If
        /// construction throws, the error is logged and null is returned, and the caller's next
        /// State read or Open call then throws inside that caller's own catch block.
        /// </summary>
        private static OdbcConnection GetPmsConnecton()
        {
            OdbcConnection conn = null;
            try
            {
                conn = new OdbcConnection(LoadConfig.GetOdbcConnectionString()); 
                return conn;
            }
            catch (Exception e)
            {
                LoadConfig.Log.Error(e, "Не удалось подключиться к базе данных!");
            }
            return conn;
        }

        /// <summary>
        /// Returns true only when the version query runs without throwing. When it throws, a
        /// reconnect is tried and false is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static Boolean CheckConnection()
        {
            Boolean res = false;
            try
            {
                if (null == Conn)
                {
                    TryRecconnectToDb();
                }
                if (Conn != null)
                {
                    // Only Closed and Broken lead to a reopen; a connection in any other non-Open
                    // state goes straight to the version query.
                    if (Conn.State == System.Data.ConnectionState.Closed || Conn.State == System.Data.ConnectionState.Broken)
                    {
                        TryRecconnectToDb();
                    }
                }
                // The version query is the real test. With a null Conn or a dead link it throws,
                // and the catch tries one more reconnect. False is returned even when that
                // reconnect succeeds.
                GetDbVersion();
                res = true;
            }
            catch (Exception e)
            {
                LoadConfig.Log.Error(e, "Сбой при проверке подключения к СУБД!");
                TryRecconnectToDb();
            }

            return res;
        }

        /// <summary>
        /// Unlike the other readers, this method rethrows after logging, because CheckConnection
        /// and SaveRegulaData use the exception as their sign of a bad connection. QuerySingle also
        /// throws unless exactly one row comes back.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static string GetDbVersion()
        {
            String res = ""; 
            try
            {
                res = Conn.QuerySingle<string>("SELECT @@version");
            }
            catch (Exception e)
            {
                LoadConfig.Log.Error(e, "Сбой при попытке получить версию СУБД!");
                throw;
            }
            return res;
        }

        /// <summary>
        /// A non-null connection that is not Open is reopened in place. Otherwise a new connection
        /// replaces Conn, which also covers an already Open one; the old one is released. Returns
        /// false and logs when opening throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static Boolean TryRecconnectToDb()
        {
            Boolean reconnect = false;
            try
            {
                // A null Conn skips this branch, and a new connection is built below.
                if (Conn != null && Conn.State != System.Data.ConnectionState.Open)
                {
                    Conn.Open();
                    LoadConfig.Log.Information("Соединение с БД восстановлено!");
                    reconnect = true;
                }
                else
                {
                    // The previous object is disposed before its reference is replaced, including
                    // when it is still Open.
                    Conn?.Dispose();
                    // If GetPmsConnecton returns null, the following Open throws
                    // NullReferenceException, which is caught, and Conn is left null.
                    Conn = GetPmsConnecton();
                    Conn.Open();
                    LoadConfig.Log.Information("Соединение с БД восстановлено!");
                    reconnect = true;
                }
            }
            catch (Exception e)
            {
                LoadConfig.Log.Error(e, "Сбой при попытке восстановить подключение к БД!");
            }
            return reconnect;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static String GetHotelLicInfo() 
        {
            String res = "";
            try
            {
                // Calls the Hotel_info stored procedure with no parameters and buffered results.
                // When it yields several strings the last one wins, and when it yields none the
                // empty string is kept.
                foreach (string rez in Conn.Query<string>("Hotel_info", null, null, true, null, System.Data.CommandType.StoredProcedure))
                {
                    res = rez;
                }
            }
            catch(Exception e)
            {
                LoadConfig.Log.Error(e, "Сбой при вызове процедуры Hotel_info()!");
            }
            return res;
        }

        /// <summary>
        /// Получим ключ и путь к шаблонам сканера
        /// </summary>
        /// <param name="galtedorInterId">_cIdSysGaltedorReg</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static String GetInterfaceCode(int galtedorInterId)
        {
            string res = "";
            try
            {
                // ExecuteScalar reads the first column of the first row. No matching row gives
                // null, while a failure leaves the empty string, so callers can receive either.
                res = Conn.ExecuteScalar<string>("select Inter_Data from interfaces where Id = ?", new { Id = galtedorInterId }, null, null, System.Data.CommandType.Text);
            }
            catch(Exception e)
            {
                LoadConfig.Log.Error(e, "Сбой при попытке получить ключ для InterId = ({X}) из Inter_Data  : {asaExp.Message}", galtedorInterId);
            }
            return res;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static int GetFirstMessageId()
        {
            int messageId = 0;
            try
            {
                // CheckConnection locks on the same type monitor; the monitor is re-entrant, so
                // this nested call does not block. Its false result is ignored, and the query
                // below is tried anyway.
                CheckConnection();
                LoadConfig.Log.Verbose("select GetFirstCmdByDateTime ({Id}, {Sts}, {AppId}, {Exp})", 102, -1, 1, LoadConfig.GetExpireMinutes().TotalMinutes);
                // The four arguments are bound in the order listed, with the expiry sent as the
                // TotalMinutes of the configured value. A result of 0 means there is no command,
                // and 0 is also what a failure returns.
                messageId = Conn.ExecuteScalar<int>("select GetFirstCmdByDateTime (?, ?, ?, ?)", new { Id = 102, Sts = -1, AppId = 1, Exp = LoadConfig.GetExpireMinutes().TotalMinutes }, null, null, System.Data.CommandType.Text);
                if (messageId > 0)
                {
                    LoadConfig.Log.Debug("Есть новая команда Id: {Id}", messageId);
                }
            }
            catch (Exception e)
            {
                LoadConfig.Log.Error(e, "Сбой при мониторинге команд!");
            }
            return messageId;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static InterfaceMessage GetInterfaceMessageData(int tableId)
        {
            InterfaceMessage im = new InterfaceMessage();
            try
            {
                // QueryFirst throws when no row has this id. The catch then leaves the freshly
                // built InterfaceMessage in im, so callers get an object with default fields
                // rather than null.
                im = Conn.QueryFirst<InterfaceMessage>("select * from INTERFACE_MESSAGE where ID = ?", new { Id = tableId }, null, null, System.Data.CommandType.Text);
            }
            catch (Exception e)
            {
                LoadConfig.Log.Error(e, "Сбой при получении данных команды!");
            }
            return im;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void SavePhoto_Dbg(Bitmap img)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                // The bitmap is encoded unchanged as JPEG and written over the photo of the
                // PERMANENTGUEST row with ID 1; if no such row exists, nothing is updated.
                img.Save(ms, ImageFormat.Jpeg);
                Byte[] phot = ms.ToArray();
                Conn.Execute("update PERMANENTGUEST set Photo = ? where ID = 1", new { Photo = phot }, null, null, System.Data.CommandType.Text);
            }
            catch (Exception e)
            {
                LoadConfig.Log.Error(e, "Не удалось сохранить фото!");
            }
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void SaveRegulaData(DbRequlaProxy data)
        {
            try
            {
                // A failed version query means a broken connection: it is reopened before saving.
                GetDbVersion();
            }
            catch (Exception e)
            {
                LoadConfig.Log.Error(e, "Сбой подключения в БД, выполняем попытку восстановить соединение.");
                // If reconnecting fails, the scan is dropped with only a log entry.
                if (!TryRecconnectToDb())
                {
                    LoadConfig.Log.Error("Не удалось восстановить подключение к БД! Данные не будут сохранены!");
                    return;
                }
            }
            // The document name chooses the path. The second passport page updates existing rows,
            // the registration stamp updates or stages an address, and any other document is
            // inserted as a new RequlaProxy row.
            if (data.IdentityDocName.Contains("Passport Page 2" ))
            {
                // Second-page data is written only with the green indicator. string.Equals is
                // ordinal and case-sensitive, so any other LedColor value, including one that
                // differs only in case, ends the call.
                if (!data.LedColor.Equals("ledGreen"))
                {
                    LoadConfig.Log.Warning("Данные распознаны недостаточно полно, обработка не будет выполнятся!");
                    return;
                }
                try
                {
                    LoadConfig.Log.Debug("Кем выдан: {X}", data.IdentityDocWhoGive);
                    LoadConfig.Log.Debug("Данные сканера: {@Q}", data);
                    // Carets from the recogniser become spaces, so ABC^DEF is stored as ABC DEF.
                    string whoGive = data.IdentityDocWhoGive.Replace('^', ' ');
                    // Every row with the same series and number gets the issuer fields and is
                    // flagged Updated. When no row matches, nothing is written.
                    List<int> rez = Conn.Query<int>("select ID from RequlaProxy where IdentityDocSeries = ? and IdentityDocNumber = ?", new { IdentityDocSeries = data.IdentityDocSeries, IdentityDocNumber = data.IdentityDocNumber }).ToList();
                    foreach (var id in rez)
                    {
                        Conn.Execute("update RequlaProxy set IdentityDocCodeSubDivisions = ?, IdentityDocWhoGive = ?, StatusExporte =? where ID = ?", new { IdentityDocCodeSubDivisions = data.IdentityDocCodeSubDivisions, whoGive, StatusExporte = StatusExporte.Updated, Id = id });
                    }
                }
                catch (Exception e)
                {
                    LoadConfig.Log.Error(e, "Сбой при попытке сохранить данные второй страницы паспорта РФ!");
                }
            }
            else if (data.IdentityDocName.Contains("Registration Stamp #1"))
            {
                LoadConfig.Log.Debug("Обнаружен штамп с пропиской!");
                try
                {
                    // The address is built from a caret-separated label template. Each known part
                    // is inserted right after its label, so the part's text sits between that
                    // label's caret and the next label.
                    System.Text.StringBuilder Data = new System.Text.StringBuilder("ff^reg^dstr^st^b^h^flt^end^");
                    int ind = 0;
                    // A readable copy is built alongside the template. Each part adds a trailing
                    // comma and space, and the flat number ends with a full stop.
                    System.Text.StringBuilder fullReg = new System.Text.StringBuilder("ЗАРЕГИСТРИРОВАН: " + Environment.NewLine);
                    if (!string.IsNullOrEmpty(data.Address_Area))
                    {
                        fullReg.Append(data.Address_Area + ", ");
                        // The label is searched for again in the current text each time, so
                        // earlier inserts do not throw off later offsets. Every label follows ff^,
                        // so a hit is never at 0, and ind > 0 only filters out -1. Example: an
                        // Area of Area1 finds reg^ at 3 and is inserted at 7, giving
                        // ff^reg^Area1dstr^st^b^h^flt^end^.
                        ind = Data.ToString().IndexOf("reg^");
                        if (ind > 0)
                        {
                            Data = Data.Insert(ind + 4, data.Address_Area);
                        }
                    }
                    if (!string.IsNullOrEmpty(data.Address_State))
                    {
                        fullReg.Append(data.Address_State + ", ");
                        ind = Data.ToString().IndexOf("dstr^");
                        if (ind > 0)
                        {
                            Data = Data.Insert(ind + 5, data.Address_State);
                        }
                    }
                    if (!string.IsNullOrEmpty(data.Address_Street))
                    {
                        fullReg.Append(data.Address_Street + ", ");
                        ind = Data.ToString().IndexOf("st^");
                        if (ind > 0)
                        {
                            Data = Data.Insert(ind + 3, data.Address_Street);
                        }
                    }
                    // The building value goes after the h^ label and the house value after the b^
                    // label, and both are added to the readable text in that order.
                    if (!string.IsNullOrEmpty(data.Address_Building))
                    {
                        fullReg.Append("дом " + data.Address_Building + ", ");
                        ind = Data.ToString().IndexOf("h^");
                        if (ind > 0)
                        {
                            Data = Data.Insert(ind + 2, data.Address_Building);
                        }
                    }
                    if (!string.IsNullOrEmpty(data.Address_House))
                    {
                        fullReg.Append("корп. " + data.Address_House + ", ");
                        ind = Data.ToString().IndexOf("b^");
                        if (ind > 0)
                        {
                            Data = Data.Insert(ind + 2, data.Address_House);
                        }
                    }
                    if (!string.IsNullOrEmpty(data.Address_Flat))
                    {
                        fullReg.Append("кв. " + data.Address_Flat + ".");
                        ind = Data.ToString().IndexOf("flt^");
                        if (ind > 0)
                        {
                            Data = Data.Insert(ind + 4, data.Address_Flat);
                        }
                    }
                    // When both series and number are present, the address goes to every matching
                    // RequlaProxy row. City is written in a separate update only when it is not
                    // empty, so an empty city leaves the stored value in place.
                    if (data.IdentityDocSeries != null && data.IdentityDocSeries.Length > 0 && data.IdentityDocNumber != null && data.IdentityDocNumber.Length > 0)
                    {
                        var rez = Conn.Query<int>("select ID from RequlaProxy where IdentityDocSeries = ? and IdentityDocNumber = ?", new { IdentityDocSeries = data.IdentityDocSeries, IdentityDocNumber = data.IdentityDocNumber }).ToList();
                        foreach (var id in rez)
                        {
                            Conn.Execute("update RequlaProxy set Address = ?, StatusExporte = ?  where ID = ?", new { Address = Data.ToString(), StatusExporte = StatusExporte.Updated, Id = id });
                            if (!string.IsNullOrEmpty(data.Address_City))
                            {
                                Conn.Execute("update RequlaProxy set City = ?, StatusExporte = ? where ID = ?", new { City = data.Address_City, StatusExporte = StatusExporte.Updated, Id = id });
                            }
                        }
                    }
                    else
                    {
                        // Without document ids, the stamp is staged in ExternalTransferParams, but
                        // only when Other carries data.
                        if (data.Other != null && data.Other.Length > 0)
                        {
                            // A date that does not parse leaves dt as default(DateTime), and that
                            // value is written as it is.
                            DateTime.TryParse(data.Address_Date_Registration, out DateTime dt);
                            // Deleting first means this path replaces the staged row for 102, the
                            // same value first passed to GetFirstCmdByDateTime, instead of adding
                            // to earlier rows.
                            int cnt = Conn.Execute("delete from ExternalTransferParams where InterfaceId = ?", new { InterfaceId = 102 });
                            cnt = Conn.Execute("insert into ExternalTransferParams (InterfaceId, IntVal, CharVal, ExtInfo, DateTimeVal, Comments, Title) values (?, ?, ?, ?, ?, ?, ?)", new { InterfaceId = 102, IntVal = LoadConfig.GetScanAppModuleId(), CharVal = Data.ToString(), ExtInfo = data.Other, DateTimeVal = dt, Comments = fullReg.ToString(), Title = data.Address_City ?? "" });
                            LoadConfig.Log.Debug("Добавлно в ExternalTransferParams {X} записей.", cnt);
                        }
                        else
                        {
                            LoadConfig.Log.Warning("Не удалось сформировать данные адреса проживания гостя!");
                        }
                    }
                }
                catch (Exception e)
                {
                    LoadConfig.Log.Error(e, "Сбой при обновлении информации о прописке");
                }
            }
            else
            {
                SaveAllRegulaData(data);
            }
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void SaveAllRegulaData(DbRequlaProxy data)
        {           
            try
            {
                LoadConfig.Log.Debug("Сохраняем данные для {S} {W}", data.SurName, data.FirstName);
                // The ?Name? markers are Dapper pseudo-positional parameters. Each marker becomes
                // a ? bound from the property of that name on data, in the order the markers
                // appear, which is what positional ODBC binding needs. A failure is logged, and
                // the record is not saved.
                int cnt = Conn.Execute("insert into RequlaProxy (Transaction_id,AppModuleId,SurName,FirstName,Patronymic,TrSurName,TrFirstName,TrPatronymic,Foreigner,Gender,StatusExporte,Birthday,BirthCountry,Alpha3CodeBirthCountry,BirthPlace,BirthRegion,BirthArea,BirthCity,BirthLocality,Alpha3Code,IdentityDocName,FmsIdentityDocCode,IdentityDocSeries,IdentityDocNumber,IdentityDocDateGive,IdentityDocDateValidUntil,IdentityDocCodeSubDivisions,IdentityDocWhoGive,FanId,VisaValidFrom,VisaValidUntil,VisaNumber,VisaType,VisaNumberOfEntries,LedColor,Photo) values (?Transaction_id?,?AppModuleId?,?SurName?,?FirstName?,?Patronymic?,?TrSurName?,?TrFirstName?,?TrPatronymic?,?Foreigner?,?Gender?,?StatusExporte?,?Birthday?,?BirthCountry?,?Alpha3CodeBirthCountry?,?BirthPlace?,?BirthRegion?,?BirthArea?,?BirthCity?,?BirthLocality?,?Alpha3Code?,?IdentityDocName?,?FmsIdentityDocCode?,?IdentityDocSeries?,?IdentityDocNumber?,?IdentityDocDateGive?,?IdentityDocDateValidUntil?,?IdentityDocCodeSubDivisions?,?IdentityDocWhoGive?,?FanId?,?VisaValidFrom?,?VisaValidUntil?,?VisaNumber?,?VisaType?,?VisaNumberOfEntries?,?LedColor?,?Photo?)", data);
                LoadConfig.Log.Debug("Сохранено {X} записей в RequlaProxy", cnt);
            }
            catch (Exception e)
            {
                LoadConfig.Log.Error(e, "Не удалось сохранить фото!");
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void SavePhoto_Dbg_ReSize(Bitmap img)
        {
            try
            {
                // The Bitmap(Image, Size) constructor scales to exactly 238 by 310 pixels,
                // stretching the image when the source aspect ratio differs.
                Bitmap img2 = new Bitmap(img, new System.Drawing.Size(238, 310));
                MemoryStream ms = new MemoryStream();
                img2.Save(ms, ImageFormat.Jpeg);
                // The scaled bitmap can be disposed before ToArray because the JPEG bytes are
                // already in the stream.
                img2.Dispose();
                Byte[] photo = ms.ToArray();
                Conn.Execute("update PERMANENTGUEST set Photo = ? where ID = 1", new { Photo = photo }, null, null, System.Data.CommandType.Text);
            }
            catch (Exception e)
            {
                LoadConfig.Log.Error(e, "Не удалось сохранить фото!");
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void GaltedorLogEvent(int eventId, string eventInfo, string eventInfoEng)
        {
            try
            {
                // USERLOGIN, GUESTNAME, GROUPMASTERID and BANQRESERVID are not set here, so they
                // are bound with whatever defaults GaltedorEventLog gives them.
                GaltedorEventLog el = new GaltedorEventLog {
                    EVENTID = eventId,
                    ADDITIONAL = eventInfo,
                    ForeignADDITIONAL = eventInfoEng,
                    RESERVID = 1,
                    USERNAME = "XXX"
                };
                // Uses the same ?Name? pseudo-positional binding as SaveAllRegulaData, so each
                // marker must match a property of el.
                Conn.Execute("insert into EVENTTABLE (EVENTID, ADDITIONAL, ForeignADDITIONAL, USERLOGIN, USERNAME, GUESTNAME, RESERVID, GROUPMASTERID, BANQRESERVID ) values (?EVENTID?, ?ADDITIONAL?, ?ForeignADDITIONAL?, ?USERLOGIN?, ?USERNAME?, ?GUESTNAME?, ?RESERVID?, ?GROUPMASTERID?, ?BANQRESERVID?)", el);
            }
            catch (Exception e)
            {
                LoadConfig.Log.Error(e, "Сбой записи события в БД!");
            }
        }

        /// <summary>
        /// Returns what RegService returns, or 0 when the registration fails. 138 is the same module
        /// number that Worker checks the licence with.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static int RegSrv(string status)
        {
            int rez = 0;
            try
            {
                // GetHostEntry with an empty string resolves the local machine, and a DNS failure
                // there is caught like a query failure and gives 0. The status value goes into the
                // Description argument; Worker passes Go, Out or LicBad.
                rez = Conn.ExecuteScalar<int>("select RegService(?, ?, ?, ?, ?, ?, ?)", new { NumOperation = 138, WorkStation = System.Net.Dns.GetHostEntry("").HostName, IPAddress = LoadConfig.GetLocalIp(), PortNumber = 0, Description = status, Title = "Интерфейс с IS-Passport", AppModuleId = LoadConfig.GetScanAppModuleId() }, null, null, System.Data.CommandType.Text);
            }
            catch (Exception e)
            {
                LoadConfig.Log.Error(e, "Сбой при регистрации службы!");
            }
            return rez;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void SetStatusCmdById(int Id, int stCode, string stMsg)
        {
            // The machine name is appended in angle brackets, so PROCESSING cur. Id = 5 becomes
            // PROCESSING cur. Id = 5 <HOST1>.
            string stMessage = stMsg + " <" + MachineName + ">";
            // There is no catch here, so a failed update propagates to the caller. In Worker's
            // poll handler, that exception skips loading the command for that round.
            Conn.Execute("update INTERFACE_MESSAGE set MESSAGESTATUS = ?, ErrorText = ? where ID = ?", new { MESSAGESTATUS = stCode, ErrorText = stMessage, Id = Id });
        }
    }
}
