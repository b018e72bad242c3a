/*
 * Windows Forms control panel that drives a Worker agent. The form creates the agent on load.
 * Start calls Go and unlocks the scan, reader show/hide and manual buttons, and Stop calls Out.
 * The status box serves both as a log and as input: manual drive and image saving read its whole
 * text. Set encrypts two text fields with a key derived from the first and writes all three as
 * JSON.
 */
using PMSDefinitions;
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using JalroRia.Controller;
using System.IO;
using JalroRia.ALS;
using System.Drawing.Imaging;
using Newtonsoft.Json;

namespace CalmeVio
{
    public partial class FormTool : Form
    {
        /// <summary>
        /// Stays null if the Worker constructor throws in FormTool_Load, and every handler calls it
        /// through ?., so clicks then do nothing.
        /// </summary>
        Worker agent = null;
        public FormTool()
        {
            InitializeComponent();            
        }

        private void FormTool_Load(object sender, EventArgs e)
        {
            try
            {
                // Подключаем агента
                agent = new Worker();

                // Блокируем кнопки до нажатия на кнопку Start
                btn_DoScan.Enabled = false;
                // These stay disabled until Start runs, so scanning and reader actions cannot
                // reach the agent before Go.
                btn_Hide_ReaderDemo.Enabled = false;
                btn_Show_ReaderDemo.Enabled = false;
                btn_ManualDrive.Enabled = false;

                // Отображаем тип ВИ, декларированный в конфигурации
                richTextBox_Status.AppendText($"HMA Type: {LoadConfig.GetHMAType()}");
                richTextBox_Status.AppendText(Environment.NewLine);
                richTextBox_Status.AppendText($"ReaderResultType: {LoadConfig.GetReaderResultType()} (используемая структура для анализа возвращаемых полей.)");
            }
            catch (Exception ex)
            {
                richTextBox_Status.AppendText(ex.Message);
            }
        }

        private void btn_Start_Click(object sender, EventArgs e)
        {            
            agent?.Go();
            
            // Disabled so Go is not called twice until Stop re-enables it; Stop leaves the other
            // four buttons enabled.
            btn_Start.Enabled = false;

            // Разблокируем кнопки
            btn_DoScan.Enabled = true;
            btn_Hide_ReaderDemo.Enabled = true;
            btn_Show_ReaderDemo.Enabled = true;
            btn_ManualDrive.Enabled = true;
        }

        private void btn_Stop_Click(object sender, EventArgs e)
        {
            agent?.Out();
            
            btn_Start.Enabled = true;
        }

        private void btn_Lab_Click(object sender, EventArgs e)
        {
            
            string inputString = "СМИРНОВ";
            
            string cappedString = char.ToUpper(inputString[0]) + inputString.Substring(1).ToLower();
        }

        /// <summary>
        /// Выполнить сканирование.
        /// </summary>
        private void btn_DoScan_Click(object sender, EventArgs e)
        {
            agent?.DoScan();
        }

        /// <summary>
        /// Переподключение к сканеру.
        /// </summary>
        private void btn_ReConnect_Click(object sender, EventArgs e)
        {
            agent?.ScanerReConnect();
        }

        private void btn_Show_ReaderDemo_Click(object sender, EventArgs e)
        {
            agent?.ShowRegulaApp();
        }

        private void btn_Hide_ReaderDemo_Click(object sender, EventArgs e)
        {
            agent?.HideRegulaApp();
        }

        private void btn_ManualDrive_Click(object sender, EventArgs e)
        {
            // Passes a fixed document name and number along with the entire status box text,
            // including any earlier log lines.
            agent?.ManualDrive("Russian Federation - Passport (2006)", 222L, richTextBox_Status.Text);
        }

        private void btn_SaveImage_Click(object sender, EventArgs e)
        {
            try
            {
                // The status box must hold only Base64 image data; other text makes decoding or
                // Bitmap throw, and the message is appended below it.
                using (Bitmap bmp = new Bitmap(new MemoryStream(Convert.FromBase64String(richTextBox_Status.Text))))
                {
                    // Timestamped to the second, so two saves within the same second overwrite one
                    // file; the path gets an extra "X_" prefix.
                    var fileName = "ScanImg_" + DateTime.Now.ToString("yyyy-MM-dd_HH.mm.ss") + ".jpeg";
                    var file = Path.Combine(LoadConfig.GetSaveDirPath(), "X_" + fileName);
                    bmp.Save(file, ImageFormat.Jpeg);

                    richTextBox_Status.Clear();
                    richTextBox_Status.AppendText(file);
                }
            }
            catch (Exception ex)
            {
                richTextBox_Status.AppendText(ex.Message);
            }
        }

        private void btn_Set_Click(object sender, EventArgs e)
        {
            string a1 = textBox_A1.Text;
            // Takes 16 characters from index 9 of the uppercased hash of A1 as ASCII bytes, used
            // as both key arguments to Enc; the hash string needs at least 25 characters or
            // Substring throws.
            byte[] key = Encoding.ASCII.GetBytes(PmsMD5Hash.GetMd5Hash(a1).ToUpper().Substring(9, 16));
            string a2 = Convert.ToBase64String(PMSTool.Enc(textBox_A2.Text, key, key));
            string a3 = Convert.ToBase64String(PMSTool.Enc(textBox_A3.Text, key, key));

            string strDataJson = JsonConvert.SerializeObject(new { a1, a2, a3 });
            // A1 is written as entered next to the Base64 A2 and A3; the relative path resolves
            // against the working directory and replaces any earlier file.
            File.WriteAllText("params.json", strDataJson);
        }
    }
}
