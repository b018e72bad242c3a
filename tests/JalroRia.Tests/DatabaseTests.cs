/*
 * Integration tests that run the real adapters against a live ODBC database and read the tables
 * back to check what was written. Each test opens its own connection through Db. Tests share
 * tables, so rows are told apart by a fresh Guid transaction id or a random document number. Only
 * the polling test clears its table first. Guests go through GaltedorAdapter.SendToHMA, commands
 * through a started Worker, and events and photos through SybaseAdapter.
 */
using System;
using System.Data.Odbc;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using Dapper;
using JalroRia.ALS;
using JalroRia.Controller;
using JalroRia.Model;
using Xunit;

namespace JalroRia.Tests
{
    /// <summary>
    /// The Edelweiss side against the database stand-in that .ci/run starts: command polling and
    /// saving guests, which in the running program sit behind the licence check.
    /// </summary>
    public class DatabaseTests
    {
        /// <summary>
        /// Returns an already opened connection from the program's configured ODBC string; the
        /// caller owns it and must dispose it.
        /// </summary>
        internal static OdbcConnection Db()
        {
            var db = new OdbcConnection(LoadConfig.GetOdbcConnectionString());
            db.Open();
            return db;
        }

        /// <summary>
        /// Wraps the single SendToHMA call in a disposable TestEnv.Setting that sets HMAType to
        /// Edelweiss, so the guest takes that path.
        /// </summary>
        private static void Send(ScanerData scan)
        {
            using (TestEnv.Setting("HMAType", "Edelweiss"))
            {
                new GaltedorAdapter().SendToHMA(scan);
            }
        }

        /// <summary>
        /// Fixed Russian name data with code 103008; tests vary the document name, series, number
        /// and LED colour. Green is the default, which the page-2 rule depends on.
        /// </summary>
        private static ScanerData Scan(string docName, string series, string number, string led = "ledGreen") => new ScanerData
        {
            TransactionId = Guid.NewGuid(),
            FmsDocTypeCode = 103008,
            DocTypeFullDescription = docName,
            LedColor = led,
            Data = new DocumentData { Surname = "Иванов", FirstName = "Иван", FathersName = "Иванович", Sex = "M", Nationality_Code = "RUS", Document_Series = series, Document_Number_Only = number, DateOfBirth = "01.02.1980" }
        };

        /// <summary>
        /// Masking to the low 24 bits keeps the value in 0..16777215 and never negative, and D8
        /// pads it: 255 becomes 00000255. Repeats across runs are unlikely.
        /// </summary>
        private static string NewNumber() => (Guid.NewGuid().GetHashCode() & 0xFFFFFF).ToString("D8");

        [Fact]
        public void Polling_MarksAndDispatchesPendingCommands_LeavesExpiredAndTakenOnes_StopsAtOut()
        {
            using (var db = Db())
            {
                db.Execute("delete from INTERFACE_MESSAGE");
                // Seeds two rows that must not be dispatched: a pending row (-1) created two hours
                // ago and a row already at status 5.
                db.Execute("insert into INTERFACE_MESSAGE (INTERFACEID, CODEID, MESSAGESTATUS, APPMODULEID, CREATEDATETIME) values (102, 31, -1, 1, now() - interval '2 hours'), (102, 31, 5, 1, now())");
                // The only fresh pending row, with a command code the worker does not handle; its
                // id is kept for the final check.
                var pending = db.ExecuteScalar<int>("insert into INTERFACE_MESSAGE (INTERFACEID, CODEID, MESSAGESTATUS, APPMODULEID) values (102, 77, -1, 1) returning ID");
                TestEnv.ClearLog();
                // The first CheckConnection opens the adapter's session. Ending every other
                // galtedor backend then drops it, so the second call must report false. The worker
                // started next has to get past the dead connection.
                SybaseAdapter.CheckConnection();
                db.Query("select pg_terminate_backend(pid) from pg_stat_activity where usename = 'galtedor' and pid <> pg_backend_pid()");
                Assert.False(SybaseAdapter.CheckConnection());
                using (TestEnv.Setting("DataBaseInterval", "1"))
                {
                    var worker = TestEnv.StartWorker(out _);
                    // Blocks until the unhandled-code message for 77 is logged, which shows the
                    // pending row was picked up.
                    Assert.True(TestEnv.WaitLogged("Получен необрабатываемый код команды: 77"));
                    worker.Out();
                    // A poll still running when Out came does not start the timer again.
                    typeof(Worker).GetMethod("DataBaseWorkerWatcher", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(worker, new object[] { null, null });
                    Assert.False(TestEnv.Field<System.Timers.Timer>(worker, "_controlDBTimer").Enabled);
                }

                var rows = db.Query<(int id, int status, string text)>("select ID, MESSAGESTATUS, ErrorText from INTERFACE_MESSAGE order by ID").ToList();
                // The picked-up row ends at status 0 with an ErrorText naming its id and this
                // machine's name.
                Assert.Equal((pending, 0, $"PROCESSING cur. Id = {pending} <{Environment.MachineName}>"), rows.Single(r => r.id == pending));
                // The old row and the status-5 row keep their statuses.
                Assert.Equal(new[] { -1, 5 }, rows.Where(r => r.id != pending).Select(r => r.status));
            }
        }

        [Fact]
        public void NewPassport_InsertsAGuestRow()
        {
            var scan = Scan("Russian Federation - Passport (2006)", "4509", NewNumber());
            scan.Photo = new byte[] { 1, 2, 3 };
            // Photo bytes are passed through as they are and must come back byte for byte.
            Send(scan);

            using (var db = Db())
            {
                var row = db.QuerySingle("select * from RequlaProxy where Transaction_id = ?", new { scan.TransactionId });
                // The test expects M to be stored as gender 0 and RUS as foreigner 0.
                Assert.Equal(("Иванов", "Иван", "Иванович", 0, 0), ((string)row.surname, (string)row.firstname, (string)row.patronymic, (int)row.gender, (int)row.foreigner));
                // The first scan of a number creates the row with status New.
                Assert.Equal(("4509", scan.Data.Document_Number_Only, 103008, (int)StatusExporte.New), ((string)row.identitydocseries, (string)row.identitydocnumber, (int)row.fmsidentitydoccode, (int)row.statusexporte));
                Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])row.photo);
            }
        }

        [Fact]
        public void PassportPage2_UpdatesTheIssuerOnlyWithAGreenLed()
        {
            var number = NewNumber();
            Send(Scan("Russian Federation - Passport (2006)", "4509", number));
            var red = Scan("Russian Federation - Passport Page 2", "4509", number, "ledRed");
            red.Data.Authority = "КЕМ-ТО";
            // A red-LED page 2 of the same passport must leave the issuer empty.
            Send(red);
            using (var db = Db())
            {
                Assert.Null(db.ExecuteScalar<string>("select IdentityDocWhoGive from RequlaProxy where IdentityDocNumber = ?", new { number }));

                var green = Scan("Russian Federation - Passport Page 2", "4509", number);
                green.Data.Authority = "ОВД^РАЙОНА";
                green.Data.Authority_Code = "770001";
                Send(green);
                var row = db.QuerySingle("select IdentityDocWhoGive, IdentityDocCodeSubDivisions, StatusExporte from RequlaProxy where IdentityDocNumber = ?", new { number });
                // With a green LED the issuer is written with ^ replaced by a space. 770001
                // becomes 770-001, and the row is marked Updated.
                Assert.Equal(("ОВД РАЙОНА", "770-001", (int)StatusExporte.Updated), ((string)row.identitydocwhogive, (string)row.identitydoccodesubdivisions, (int)row.statusexporte));
            }
        }

        [Fact]
        public void RegistrationStamp_UpdatesTheAddressOfThatPassport_OrStagesItWithoutANumber()
        {
            var number = NewNumber();
            Send(Scan("Russian Federation - Passport (2006)", "4509", number));
            var stamp = Scan("Russian Federation - Registration Stamp #1", "4509", number);
            stamp.Data.Address_Street = "ЛЕНИНА";
            stamp.Data.Address_Building = "5";
            stamp.Data.Address_City = "МОСКВА";
            Send(stamp);
            using (var db = Db())
            {
                var row = db.QuerySingle("select Address, City from RequlaProxy where IdentityDocNumber = ?", new { number });
                // A stamp carrying the series and number of an existing passport rewrites that
                // row's address; only the prefix of the built address string is checked.
                Assert.StartsWith("ff^reg^dstr^st^ЛЕНИНА", (string)row.address);
                Assert.Equal("МОСКВА", (string)row.city);

                // A stamp with no series or number cannot be matched to a passport, so it is kept
                // in ExternalTransferParams for interface 102. QuerySingle there also requires
                // exactly one such row.
                var staged = Scan("Russian Federation - Registration Stamp #1", null, null);
                staged.Data.Address_Flat = "12";
                staged.Data.Other = "ПРОЖИВАЕТ";
                staged.Data.Date_Registration = "2020-03-01";
                Send(staged);
                var param = db.QuerySingle("select CharVal, ExtInfo, DateTimeVal from ExternalTransferParams where InterfaceId = 102");
                Assert.Contains("flt^12", (string)param.charval);
                // The flat goes into CharVal, the Other text into ExtInfo, and the registration
                // date string is stored as a date.
                Assert.Equal(("ПРОЖИВАЕТ", new DateTime(2020, 3, 1)), ((string)param.extinfo, (DateTime)param.datetimeval));
            }
        }

        [Fact]
        public void LogEventAndDebugPhoto_AreWritten()
        {
            var info = "event " + Guid.NewGuid();
            // The third argument lands in ForeignADDITIONAL. The test also expects USERNAME XXX
            // and RESERVID 1 on the row.
            SybaseAdapter.GaltedorLogEvent(7, info, "eng");
            using (var db = Db())
            {
                Assert.Equal((7, "eng", "XXX", 1), db.QuerySingle<(int, string, string, int)>("select EVENTID, ForeignADDITIONAL, USERNAME, RESERVID from EVENTTABLE where ADDITIONAL = ?", new { info }));
                // Re-reads the stored photo of guest 1 on each call, so each assertion sees the
                // latest write.
                Bitmap Photo() => new Bitmap(new MemoryStream(db.ExecuteScalar<byte[]>("select Photo from PERMANENTGUEST where ID = 1")));
                SybaseAdapter.SavePhoto_Dbg(new Bitmap(10, 10));
                // SavePhoto_Dbg stores the bitmap as JPEG at its own size.
                Assert.Equal((ImageFormat.Jpeg, 10, 10), (Photo().RawFormat, Photo().Width, Photo().Height));
                SybaseAdapter.SavePhoto_Dbg_ReSize(new Bitmap(10, 10));
                // The resizing variant stores 238 by 310 whatever the input size.
                Assert.Equal((238, 310), (Photo().Width, Photo().Height));
            }
        }
    }
}
