/*
 * The test checks the log limits (10 MiB, 31 files), then that a worker in the default mode
 * connects its reader. A worker in Edelweiss mode instead gets its licence refused, makes no
 * scanner and registers LicBad and then Out in the database.
 */
using Dapper;
using JalroRia.ALS;
using JalroRia.Controller;
using READERDEMO;
using Xunit;

namespace JalroRia.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void Go_InEcviConnectsTheReader_InEdelweissTheLicenceRefusesAndNoScannerIsMade()
        {
            Assert.Equal((10 * 1024 * 1024, 31), (LoadConfig.GetLogMaxSize(), LoadConfig.GetRetainedCount()));
            TestEnv.ClearLog();
            var ecvi = TestEnv.StartWorker(out _);
            var scaner = TestEnv.Field<RegulaAdapter>(ecvi, "_scaner");
            Assert.True(TestEnv.Field<RegulaReader>(scaner, "m_RegulaReader").Connected);
            ecvi.Out();

            using (TestEnv.Setting("HMAType", "Edelweiss"))
            using (var db = DatabaseTests.Db())
            {
                // This takes the highest existing ID, or 0 on an empty table, so the final query
                // sees only the rows that this test adds.
                var since = db.ExecuteScalar<int>("select coalesce(max(ID), 0) from ServiceRegistration");
                var edelweiss = new Worker();
                edelweiss.Go();
                Assert.Null(TestEnv.Field<RegulaAdapter>(edelweiss, "_scaner"));
                Assert.True(TestEnv.Logged("Неверный лицензионный ключ!"));
                edelweiss.Out();
                Assert.Equal(new[] { "LicBad", "Out" }, db.Query<string>("select Description from ServiceRegistration where ID > ? order by ID", new { since }));
            }
        }
    }
}
