using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using JalroRia.ALS;
using JalroRia.Controller;
using JalroRia.Model;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalroRia.Tests
{
    /// <summary>
    /// What every test shares: the program's log, kept in memory as well, and its settings, which a
    /// test may change for its own run.
    /// </summary>
    public static class TestEnv
    {
        private static readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();

        static TestEnv()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            var fileLog = LoadConfig.Log;
            LoadConfig.Log = new LoggerConfiguration().MinimumLevel.Verbose()
                .WriteTo.Logger(fileLog).WriteTo.Sink(new MemorySink()).CreateLogger();
            DocumentAdapter.GetHMASystem();
        }

        public static string EcviStore => ConfigurationManager.AppSettings["EcviStandInStore"];

        /// <summary>
        /// A started Worker whose reader has a glass of its own, so that no other test's reader
        /// takes what is put there.
        /// </summary>
        public static Worker StartWorker(out string glass)
        {
            glass = NewGlass();
            var worker = new Worker();
            worker.Go();
            return worker;
        }

        /// <summary>Points the readers made from now on at a new, empty glass.</summary>
        public static string NewGlass()
        {
            var glass = Path.Combine(Path.GetTempPath(), "glass-" + Guid.NewGuid().ToString("N"));
            Setting("ReaderDemoFolder", glass);
            return glass;
        }

        /// <summary>Puts a sample document from samples/ on the glass.</summary>
        public static void Place(string glass, string sample)
        {
            foreach (var file in Directory.GetFiles(Path.Combine("samples", sample)))
            {
                File.Copy(file, Path.Combine(glass, Path.GetFileName(file)), true);
            }
        }

        public static int EcviScanCount() => Directory.GetFiles(EcviStore, "scan-*.json").Length;

        /// <summary>Waits up to ten seconds for the Ecvi stand-in to receive a scan after the first count ones.</summary>
        public static ScanerData WaitEcviScan(int count)
        {
            for (var i = 0; i < 100 && EcviScanCount() <= count; i++) Thread.Sleep(100);
            var last = Directory.GetFiles(EcviStore, "scan-*.json").OrderBy(f => f).LastOrDefault();
            return EcviScanCount() > count ? ScanerData.FromJson(File.ReadAllText(last)) : null;
        }

        /// <summary>Runs the action with the hotel system replaced by a list that keeps what is sent.</summary>
        public static List<ScanerData> Sent(Action action)
        {
            var field = typeof(DocumentAdapter).GetField("_hma", BindingFlags.Static | BindingFlags.NonPublic);
            var hma = field.GetValue(null);
            var sent = new Capture();
            field.SetValue(null, sent);
            try { action(); }
            finally { field.SetValue(null, hma); }
            return sent.Scans;
        }

        private class Capture : IHMASystem
        {
            public readonly List<ScanerData> Scans = new List<ScanerData>();
            public void SendToHMA(ScanerData scanerData) => Scans.Add(scanerData);
        }

        /// <summary>Forgets the log so far.</summary>
        public static void ClearLog()
        {
            while (Lines.TryDequeue(out _)) { }
        }

        public static bool Logged(string text) => Lines.Any(l => l.Contains(text));

        /// <summary>Waits up to ten seconds for a log line that holds the text.</summary>
        public static bool WaitLogged(string text)
        {
            for (var i = 0; i < 100 && !Logged(text); i++) Thread.Sleep(100);
            return Logged(text);
        }

        /// <summary>Sets a setting (null removes it) until the result is disposed.</summary>
        public static IDisposable Setting(string key, string value)
        {
            var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var configuration = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(system);
            var settings = configuration.AppSettings.Settings;
            var old = settings[key]?.Value;
            Action<string> set = v => { settings.Remove(key); if (v != null) settings.Add(key, v); };
            set(value);
            return new Restore(() => set(old));
        }

        public static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

        private class Restore : IDisposable
        {
            private readonly Action _undo;
            public Restore(Action undo) => _undo = undo;
            public void Dispose() => _undo();
        }

        private class MemorySink : ILogEventSink
        {
            public void Emit(LogEvent logEvent) => Lines.Enqueue(logEvent.RenderMessage() + " " + logEvent.Exception);
        }
    }
}
