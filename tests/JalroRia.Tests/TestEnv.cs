using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using JalroRia.ALS;
using JalroRia.Controller;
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

        public static string Glass => Directory.CreateDirectory(ConfigurationManager.AppSettings["ReaderDemoFolder"]).FullName;
        public static string EcviStore => ConfigurationManager.AppSettings["EcviStandInStore"];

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
