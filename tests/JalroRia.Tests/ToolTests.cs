/*
 * Each test opens FormTool on a new glass by calling its Load handler. It then presses buttons by
 * invoking their private click handlers through reflection with a null sender, and it reads
 * private controls by field name. The status box also serves as input: Manual sends its text as a
 * document, and SaveImage reads Base64 image text from it. Settings such as SavePath are set in
 * using blocks before the form opens, so the form reads them on Load.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalmeVio;
using JalroRia.ALS;
using JalroRia.Controller;
using READERDEMO;
using Xunit;

namespace JalroRia.Tests
{
    /// <summary>
    /// The tool's window, opened under a display, and its buttons pressed through their handlers.
    /// </summary>
    public class ToolTests
    {
        [Fact]
        public void Open_ShowsTheSettingsAndLocksTheButtons_StartUnlocksThem()
        {
            using (var form = Open(out _))
            {
                Assert.Contains("HMA Type: Ecvi", Status(form).Text);
                Assert.Contains("ReaderResultType: Text", Status(form).Text);
                // The scan buttons stay disabled until Start is pressed.
                Assert.False(Control<Button>(form, "btn_DoScan").Enabled);

                Press(form, "btn_Start_Click");
                Assert.True(Control<Button>(form, "btn_DoScan").Enabled && Control<Button>(form, "btn_ManualDrive").Enabled);
                Assert.False(Control<Button>(form, "btn_Start").Enabled);
                // These handlers are only expected not to throw.
                Press(form, "btn_Show_ReaderDemo_Click");
                Press(form, "btn_Hide_ReaderDemo_Click");
                Press(form, "btn_Lab_Click");

                Press(form, "btn_Stop_Click");
                Assert.True(Control<Button>(form, "btn_Start").Enabled);
            }
        }

        [Fact]
        public void DoScan_OnADisconnectedReaderIsLogged_ReConnectThenScans()
        {
            using (var form = Open(out var glass))
            {
                Press(form, "btn_Start_Click");
                // The reader is reached through the form's agent, its _scaner adapter and that
                // adapter's m_RegulaReader.
                var reader = TestEnv.Field<RegulaReader>(TestEnv.Field<RegulaAdapter>(TestEnv.Field<Worker>(form, "agent"), "_scaner"), "m_RegulaReader");
                reader.Disconnect();
                TestEnv.ClearLog();
                // On a disconnected reader, DoScan is expected to log the failure and not throw.
                Press(form, "btn_DoScan_Click");
                Assert.True(TestEnv.Logged("Сканер не подключен!"));

                Press(form, "btn_ReConnect_Click");
                Assert.True(reader.Connected);
                TestEnv.Place(glass, "passport-rf-text");
                var before = TestEnv.EcviScanCount();
                Press(form, "btn_DoScan_Click");
                Assert.Equal("Иванов", TestEnv.WaitEcviScan(before).Data.Surname);
            }
        }

        [Fact]
        public void Manual_SendsTheStatusBoxAsARussianPassport_AnEmptyBoxIsLogged()
        {
            using (var form = Open(out _))
            {
                Press(form, "btn_Start_Click");
                // The text sample's JSON is pasted into the status box, and Manual sends it with
                // LedColor ledNone.
                Status(form).Text = File.ReadAllText(Path.Combine("samples", "passport-rf-text", "36.json"));
                var before = TestEnv.EcviScanCount();
                Press(form, "btn_ManualDrive_Click");
                var scan = TestEnv.WaitEcviScan(before);
                Assert.Equal(("Иванов", "4509", "123456", 103008, "ledNone"), (scan.Data.Surname, scan.Data.Document_Series, scan.Data.Document_Number_Only, scan.FmsDocTypeCode, scan.LedColor));

                Status(form).Text = "";
                TestEnv.ClearLog();
                Press(form, "btn_ManualDrive_Click");
                Assert.True(TestEnv.Logged("Сбой при обработке данных структуры Text!"));
                // An empty box is logged as a failure and sends nothing, so the count stays one
                // above the start.
                Assert.Equal(before + 1, TestEnv.EcviScanCount());
            }
        }

        [Fact]
        public void SaveImage_WritesTheBoxAsJpegUnderSavePath_StatusTextIsNoImage()
        {
            var saveDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "scans-" + Guid.NewGuid().ToString("N"))).FullName;
            using (TestEnv.Setting("SavePath", saveDir))
            using (var form = Open(out _))
            {
                // The box holds the settings text and not Base64, so nothing is saved.
                Press(form, "btn_SaveImage_Click");
                Assert.Empty(Directory.GetFiles(saveDir));

                Status(form).Text = Png();
                Press(form, "btn_SaveImage_Click");

                var saved = Directory.GetFiles(saveDir).Single();
                // After saving, the status box shows the path of the saved file.
                Assert.Equal(saved, Status(form).Text);
                // The PNG that was given is stored as JPEG.
                Assert.Equal(ImageFormat.Jpeg, Image.FromFile(saved).RawFormat);
            }
        }

        [Fact]
        public void Set_WritesParamsThatAScanWithSaveImagesReadsBackToSendThePage()
        {
            // With params.json removed, SendImage is expected to return an empty string and log
            // the missing file.
            File.Delete("params.json");
            TestEnv.ClearLog();
            Assert.Equal("", new RegulaAdapter().SendImage(Png()));
            Assert.True(TestEnv.Logged("отсутвует файл настроек params.json"));

            var saveDir = Path.Combine(Path.GetTempPath(), "scans-" + Guid.NewGuid().ToString("N"));
            using (TestEnv.Setting("SaveImages", "true"))
            using (TestEnv.Setting("SavePath", saveDir))
            using (var form = Open(out var glass))
            {
                Control<TextBox>(form, "textBox_A1").Text = "http://localhost:4215/image";
                Control<TextBox>(form, "textBox_A2").Text = LoadConfig.GetEcviLogin();
                Control<TextBox>(form, "textBox_A3").Text = LoadConfig.GetEcviToken();
                Press(form, "btn_Set_Click");
                // The token typed into textBox_A3 must not appear as written in the saved
                // params.json.
                Assert.DoesNotContain(LoadConfig.GetEcviToken(), File.ReadAllText("params.json"));

                Press(form, "btn_Start_Click");
                TestEnv.Place(glass, "passport-rf-text");
                // This adds an image entry to the glass, so the scan has a page image to save and
                // send.
                File.WriteAllText(Path.Combine(glass, "37.json"),
                    "{\"Images\":{\"fieldList\":[{\"fieldType\":207,\"valueList\":[{\"lightIndex\":6,\"value\":\"" + Png() + "\"}]}]},\"Info\":{}}");
                var before = TestEnv.EcviScanCount();
                Press(form, "btn_DoScan_Click");

                var scan = TestEnv.WaitEcviScan(before);
                // The scan's ImageGuid names the image file that the Ecvi store received, and
                // SaveImages is expected to have written one ScanImg_ JPEG under SavePath.
                Assert.True(File.Exists(Path.Combine(TestEnv.EcviStore, scan.ImageGuid + ".img")));
                Assert.Equal(ImageFormat.Jpeg, Image.FromFile(Directory.GetFiles(saveDir, "ScanImg_*.jpeg").Single()).RawFormat);
            }
        }

        /// <summary>
        /// The glass setting is changed before the form exists, so readers made afterwards watch
        /// the new folder.
        /// </summary>
        private static FormTool Open(out string glass)
        {
            glass = TestEnv.NewGlass();
            var form = new FormTool();
            Press(form, "FormTool_Load");
            return form;
        }

        /// <summary>
        /// The handlers are private, so they are called by name, and a wrong name makes GetMethod
        /// return null so that the Invoke throws.
        /// </summary>
        private static void Press(FormTool form, string handler) =>
            typeof(FormTool).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });

        private static T Control<T>(FormTool form, string name) => TestEnv.Field<T>(form, name);

        private static RichTextBox Status(FormTool form) => Control<RichTextBox>(form, "richTextBox_Status");

        /// <summary>
        /// An 8×8 blank bitmap is saved as PNG and returned as Base64.
        /// </summary>
        private static string Png()
        {
            var ms = new MemoryStream();
            new Bitmap(8, 8).Save(ms, ImageFormat.Png);
            return Convert.ToBase64String(ms.ToArray());
        }
    }
}
