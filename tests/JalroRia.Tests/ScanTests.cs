/*
 * Each test starts a Worker on a new glass folder, copies sample reader output onto it, starts a
 * scan and then waits for a new scan file in the Ecvi store or for a log line. The store's file
 * count is read before the scan and the in-memory log is cleared, so only what this scan produces
 * is checked. Settings changed for one test are set inside a using block, and disposing it puts
 * the old value back.
 */
using System.IO;
using JalroRia.Controller;
using JalroRia.Model;
using Xunit;

namespace JalroRia.Tests
{
    /// <summary>
    /// Documents put on the reader stand-in's glass, read by the service's own classes and delivered
    /// to the Ecvi stand-in.
    /// </summary>
    public class ScanTests
    {
        [Fact]
        public void DoScan_TextPassport_ReachesEcviWithItsFields()
        {
            var worker = TestEnv.StartWorker(out var glass);
            TestEnv.Place(glass, "passport-rf-text");
            // The pairs in this status file are expected back in the log in the form "BAC = 2" and
            // "CheckStatusMRZ = 1".
            File.WriteAllText(Path.Combine(glass, "status.txt"), "CheckStatusMRZ=1\nBAC=2\n");
            // This count is taken before DoScan, so WaitEcviScan waits until a scan file beyond it
            // exists.
            var before = TestEnv.EcviScanCount();
            TestEnv.ClearLog();
            worker.DoScan();

            var scan = TestEnv.WaitEcviScan(before);
            // WaitLogged polls up to ten seconds for the first line, and the second line is looked
            // for only once, after that.
            Assert.True(TestEnv.WaitLogged("BAC = 2") && TestEnv.Logged("CheckStatusMRZ = 1"));
            Assert.Equal(103008, scan.FmsDocTypeCode);
            Assert.Equal(("Иванов", "Иван", "Иванович"), (scan.Data.Surname, scan.Data.FirstName, scan.Data.FathersName));
            Assert.Equal(("4509", "123456"), (scan.Data.Document_Series, scan.Data.Document_Number_Only));
            // A scan taken by the reader carries ledGreen, while the manual path in ToolTests
            // carries ledNone.
            Assert.Equal("ledGreen", scan.LedColor);
        }

        [Fact]
        public void DoScan_LexicalPassport_ReachesEcviThroughPassportRF()
        {
            using (TestEnv.Setting("ReaderResultType", "OCRLexicalAnalyze"))
            {
                var worker = TestEnv.StartWorker(out var glass);
                TestEnv.Place(glass, "passport-rf-lexical");
                var before = TestEnv.EcviScanCount();
                worker.DoScan();

                var scan = TestEnv.WaitEcviScan(before);
                Assert.Equal(103008, scan.FmsDocTypeCode);
                Assert.Equal(("ПЕТРОВА", "АННА", "4012", "654321"), (scan.Data.Surname, scan.Data.FirstName, scan.Data.Document_Series, scan.Data.Document_Number_Only));
                Assert.Equal("12.07.1991", scan.Data.DateOfBirth);
            }
        }

        [Fact]
        public void DocumentPlacedWhileRunning_IsTakenWithoutAButton()
        {
            // There is no DoScan call here, because the running worker is expected to pick up
            // files placed on its glass by itself.
            TestEnv.StartWorker(out var glass);
            var before = TestEnv.EcviScanCount();
            TestEnv.Place(glass, "passport-rf-text");

            Assert.Equal("Иванов", TestEnv.WaitEcviScan(before).Data.Surname);
        }

        [Fact]
        public void DocumentOfUnknownType_IsDroppedWithAWarning()
        {
            var worker = TestEnv.StartWorker(out var glass);
            // Only the sample's 36.json is copied, without the rest of the sample, and the worker
            // is expected to log that the type could not be determined.
            File.Copy(Path.Combine("samples", "passport-rf-text", "36.json"), Path.Combine(glass, "36.json"));
            TestEnv.ClearLog();
            var before = TestEnv.EcviScanCount();
            worker.DoScan();

            Assert.True(TestEnv.WaitLogged("Не удалось определить тип документа"));
            // An unchanged count means that nothing was sent for this document.
            Assert.Equal(before, TestEnv.EcviScanCount());
        }

        [Fact]
        public void MrzResult_IsParsedAndLogged()
        {
            using (TestEnv.Setting("ReaderResultType", "MRZ"))
            {
                var worker = TestEnv.StartWorker(out var glass);
                TestEnv.Place(glass, "passport-rf-text");
                // The text result is also copied to 3.json, and in MRZ mode the test expects it to
                // be parsed and its fields logged.
                File.Copy(Path.Combine(glass, "36.json"), Path.Combine(glass, "3.json"));
                TestEnv.ClearLog();
                worker.DoScan();

                Assert.True(TestEnv.WaitLogged("TextFieldsResult"));
                Assert.True(TestEnv.Logged("ИВАНОВ"));
            }
        }

        [Fact]
        public void RfidRequest_IsAnsweredWithTheCertificateFilesTheHandlerNames()
        {
            // The handler names C:\RFID\PA\CSCAcert.der; on Linux that is one file name in the
            // current folder.
            File.WriteAllBytes(@"C:\RFID\PA\CSCAcert.der", new byte[] { 1, 2, 3 });
            var worker = TestEnv.StartWorker(out var glass);
            File.WriteAllText(Path.Combine(glass, "rfid-request.xml"), "<SDK_Request Type=\"PA_Resources\"><Issuer/></SDK_Request>");
            // The response file is read as soon as DoScan returns, so the request is expected to
            // be answered within the call.
            worker.DoScan();

            var response = File.ReadAllText(Path.Combine(glass, "rfid-response.xml"));
            // AQID is the Base64 of the three bytes written above, wrapped as CDATA.
            Assert.Contains("<PA_Certificate><Data><![CDATA[AQID]]></Data></PA_Certificate>", response);
            Assert.DoesNotContain("SODcert", response);

            // A second request type is answered in the same response file, which replaces the
            // first answer.
            File.WriteAllText(Path.Combine(glass, "rfid-request.xml"), "<SDK_Request Type=\"TA_Signature\"><Challenge/></SDK_Request>");
            worker.DoScan();
            Assert.Contains("<TA_Signature><Data>", File.ReadAllText(Path.Combine(glass, "rfid-response.xml")));
        }

        [Fact]
        public void EcviWithAWrongToken_IsLoggedAsAFailure()
        {
            using (TestEnv.Setting("HotelTN", "wrong"))
            {
                TestEnv.ClearLog();
                // This is called directly on a new adapter with empty document data, so no worker
                // or reader is involved, and the rejected token is expected to be logged with the
                // Unauthorized status.
                new EcviAdpter().SendToHMA(new ScanerData { Data = new DocumentData() });

                Assert.True(TestEnv.Logged("Не удалось выгрузить данные! Получен код ответа: Unauthorized"));
            }
        }
    }
}
