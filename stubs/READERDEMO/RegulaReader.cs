// STAND-IN for the READERDEMO scanner SDK (a passport reader device), which can't be had here.
// It reads "the document on the glass" from files in the folder named by the ReaderDemoFolder
// setting (default: ReaderDemo beside the program):
//   <type>.json / <type>.xml    the reader's result of that type (36 Text, 15 lexical analysis, 8 document type, ...)
//   <type>-<n>.<jpg|png|...>     an image of that result: 1-<index> page images, 6-<field> and 103-<field> portraits
//   led.txt                      the LED colour (ledGreen, ledRed, ...)
//   status.txt                   the check statuses, one "Name=number" a line (CheckStatusMRZ=1, BAC=1, ...)
//   rfid-request.xml             a request of the chip, raised through OnRFIDRequest; the answer is
//                                written to rfid-response.xml
// GetImages takes the document; while connected, a document placed or changed in the folder is taken
// on its own, as the device does. A result whose file is missing is not there.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace READERDEMO
{
    public delegate void ResultReadyHandler(int AType);
    public delegate void RFIDRequestHandler(object RequestXML);
    public delegate void NotificationHandler(int ACode, int AValue);
    public delegate void ProcessingFinishedHandler();

    public class RegulaReader
    {
        private const string ResponseFile = "rfid-response.xml";
        private readonly string _folder;
        private readonly object _lock = new object();
        private Dictionary<string, byte[]> _document = new Dictionary<string, byte[]>();
        private Timer _glassWatcher;
        private string _taken = "";
        private string _seen = "";

        public event ResultReadyHandler OnResultReady;
        public event RFIDRequestHandler OnRFIDRequest;
        public event NotificationHandler OnNotificationRFID;
        public event NotificationHandler OnNotificationOptical;
        public event ProcessingFinishedHandler OnProcessingFinished;

        public RegulaReader()
        {
            _folder = ConfigurationManager.AppSettings["ReaderDemoFolder"]
                      ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReaderDemo");
            Directory.CreateDirectory(_folder);
        }

        public bool Connected { get; private set; }
        public string RFID_ResponseXML
        {
            set => File.WriteAllText(Path.Combine(_folder, ResponseFile), value);
        }

        public bool CustomDocTypeMode { get; set; }
        public int CurrentDocumentType { get; set; }
        public bool CanDocumentType { get; set; } = true;
        public bool DoDetectDocument { get; set; }
        public bool IsDocumentRecognized => IsReaderResultTypeAvailable(8) > 0;
        public bool DetectAnyDocFormat { get; set; }
        public bool DoDocumentType { get; set; } = true;
        public bool MultiPageProcessing { get; set; }
        public bool JSONImageResults { get; set; } = true;
        public bool JSONResults { get; set; } = true;
        public string ResultsFolder => _folder;
        public string RecentResultsFolder => _folder;

        public int? CheckStatusMRZ => Status();
        public int? CheckStatusSecurity => Status();
        public int? CheckStatusTextComparison => Status();
        public int? CheckStatusRFID => Status();
        public int? BAC => Status();
        public int? CheckStatusRFIDAA => Status();
        public int? CheckStatusRFIDCA => Status();
        public int? CheckStatusRFIDTA => Status();
        public int? CheckStatusRFIDPA => Status();

        public void Connect()
        {
            _taken = _seen = Signature();
            Connected = true;
            _glassWatcher = new Timer(_ => WatchGlass(), null, 1000, 1000);
        }

        public void Disconnect()
        {
            _glassWatcher?.Dispose();
            _glassWatcher = null;
            Connected = false;
        }

        /// <summary>
        /// Takes the document on the glass and raises the reader's events for it.
        /// </summary>
        public void GetImages()
        {
            var files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
            lock (_lock)
            {
                _taken = _seen = Signature();
                foreach (var file in GlassFiles())
                {
                    files[Path.GetFileName(file)] = File.ReadAllBytes(file);
                }
                _document = files;
            }
            foreach (var type in files.Keys.Select(ResultType).Where(t => t > 0).Distinct())
            {
                OnResultReady?.Invoke(type);
            }
            var request = Text("rfid-request.xml");
            if (request != null)
            {
                OnRFIDRequest?.Invoke(request);
            }
            OnProcessingFinished?.Invoke();
        }

        public void ClearResults()
        {
            lock (_lock)
            {
                _document = new Dictionary<string, byte[]>();
            }
        }

        public int IsReaderResultTypeAvailable(int AType)
        {
            lock (_lock)
            {
                return _document.Keys.Count(f => ResultType(f) == AType);
            }
        }

        public int CheckReaderResult(int AType, int AIndex, int AOutput, string AParams) => IsReaderResultTypeAvailable(AType);

        public int CheckRFIDResult(int AType, int AOutput, string AParams) => IsReaderResultTypeAvailable(AType);

        public string CheckReaderResultJSON(int AType, int AIndex, int AOutput) => Text($"{AType}.json");

        public string CheckReaderResultXML(int AType, int AIndex, int AOutput) => Text($"{AType}.xml");

        public int GetLED(int AIndex)
        {
            var led = Text("led.txt")?.Trim();
            return led != null && Enum.TryParse(led, out eLED_Color color) ? (int)color : (int)eLED_Color.ledNone;
        }

        /// <summary>
        /// The portrait (or other field) from the page images; DBNull when there is none.
        /// </summary>
        public dynamic GetReaderGraphicsBitmapByFieldType(int AFieldType) => Image((int)eRPRM_ResultType.RPRM_ResultType_Graphics, AFieldType);

        public dynamic GetRFIDGraphicsBitmapByFieldType(int AFieldType) => Image((int)eRPRM.ePrRFID_Image, AFieldType);

        public byte[] GetReaderFileImage(int AIndex) => Image((int)eRPRM_ResultType.RPRM_ResultType_RawImage, AIndex) as byte[];

        public void Show()
        {
            Console.WriteLine("READERDEMO: окно приложения сканера показано");
        }

        public void Hide()
        {
            Console.WriteLine("READERDEMO: окно приложения сканера скрыто");
        }

        private void WatchGlass()
        {
            // A document counts as placed once the folder has changed and then stayed the same for
            // one tick, so a copy still in progress is not taken.
            try
            {
                var now = Signature();
                var settled = now == _seen;
                _seen = now;
                if (settled && now != _taken && now.Length > 0)
                {
                    GetImages();
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"READERDEMO: {e}");
            }
        }

        private string Signature()
        {
            return string.Join("|", GlassFiles().OrderBy(f => f)
                .Select(f => $"{Path.GetFileName(f)}:{new FileInfo(f).Length}:{File.GetLastWriteTimeUtc(f).Ticks}"));
        }

        /// <summary>The document's files: everything in the folder but the reader's own answer.</summary>
        private IEnumerable<string> GlassFiles() => Directory.GetFiles(_folder).Where(f => Path.GetFileName(f) != ResponseFile);

        private static int ResultType(string fileName)
        {
            var head = new string(fileName.TakeWhile(char.IsDigit).ToArray());
            return head.Length > 0 && int.TryParse(head, out var type) ? type : -1;
        }

        private string Text(string fileName)
        {
            lock (_lock)
            {
                return _document.TryGetValue(fileName, out var data) ? System.Text.Encoding.UTF8.GetString(data) : null;
            }
        }

        private object Image(int type, int index)
        {
            lock (_lock)
            {
                var name = _document.Keys.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == $"{type}-{index}");
                return name != null ? _document[name] : (object)DBNull.Value;
            }
        }

        private int? Status([CallerMemberName] string name = null)
        {
            var line = Text("status.txt")?.Split('\n').Select(l => l.Trim().Split('='))
                .FirstOrDefault(p => p.Length == 2 && p[0].Trim() == name);
            return line != null && int.TryParse(line[1].Trim(), out var value) ? value : (int?)null;
        }
    }
}
