/*
 * Drives the scanner service. Go checks the licence, creates the scanner adapter and starts
 * database polling, and Out stops polling and reports the stop. The poll handler asks
 * SybaseAdapter for the next command id, marks it as processing, loads its row and passes it to
 * the scanner by reference. The timer exists only when the configured interval is positive, and
 * the scanner is created only in Go, so scan and show/hide calls do nothing until Go succeeds. The
 * _polling flag, together with a lock on the timer, decides whether a finished poll schedules the
 * next one.
 */
using JalroRia.ALS;
using PMSDefinitions;
using System;
using System.Timers;

namespace JalroRia.Controller
{
    public class Worker
    {
        /// <summary>
        /// Null until Go passes the licence check, and every forwarding method uses ?. on it.
        /// </summary>
        private RegulaAdapter _scaner;
        protected Timer _controlDBTimer;
        /// <summary>
        /// Set by Go and cleared by Out under the lock on _controlDBTimer, which the poll handler
        /// also takes before restarting.
        /// </summary>
        private bool _polling;

        public Worker()
        {
            try
            {
                if (LoadConfig.GetDataBaseInterval() > 0)
                {
                    _controlDBTimer = new Timer();
                    _controlDBTimer.Interval = LoadConfig.GetDataBaseInterval();
                    // The timer fires once per start, and the handler restarts it in finally
                    // unless Out has stopped polling. Polls therefore never overlap, and the gap
                    // counts from the end of each run.
                    _controlDBTimer.AutoReset = false;
                    _controlDBTimer.Enabled = false;
                    _controlDBTimer.Elapsed += DataBaseWorkerWatcher;
                }
            }
            catch(Exception e)
            {
                LoadConfig.Log.Error(e, "Сбой при инициализации Worker!");
            }
        }

        protected void DataBaseWorkerWatcher(object source, ElapsedEventArgs e)
        {
            LoadConfig.Log.Debug("DataBaseWorkerWatcher: Проверка базы данных на новые команды");
            try
            {
                _controlDBTimer?.Stop();
                int messageId = SybaseAdapter.GetFirstMessageId();
                if (messageId > 0)
                {
                    // Status 0 with a PROCESSING text is written before the row is loaded. If this
                    // update throws, the command is not loaded in this round.
                    SybaseAdapter.SetStatusCmdById(messageId, 0, string.Format("PROCESSING cur. Id = {0}", messageId));
                    var curCMD = SybaseAdapter.GetInterfaceMessageData(messageId);
                    if (curCMD != null)
                    {
                        _scaner?.DbProcessingCmd(ref curCMD);
                    }
                }
            }
            catch(Exception ex)
            {
                LoadConfig.Log.Error(ex, "Сбой при инициализации таймера команд!");
            }
            finally
            {
                // The handler is attached only when the timer is created, so the lock target is
                // never null here.
                lock (_controlDBTimer)
                {
                    if (_polling) _controlDBTimer.Start();
                }
            }
        }

        public void Go()
        {
            try
            {
                // Only the Edelweiss HMA type checks module licence 138 and reports to RegService.
                // With a bad licence, the scanner is never created and polling never starts.
                if (LoadConfig.GetHMAType().Equals("Edelweiss"))
                {
                    if (Palladium.CheckModuleLicence(138) != true)
                    {
                        LoadConfig.Log.Error("Неверный лицензионный ключ! [{X}]", 138);
                        SybaseAdapter.RegSrv("LicBad");
                        return;
                    }
                }
                _scaner = new RegulaAdapter();
                if (LoadConfig.GetDataBaseInterval() > 0)
                {
                    _polling = true;
                    // Enabling the timer starts the first one-shot run; each later run comes from
                    // the handler's restart.
                    _controlDBTimer.Enabled = true;
                }
                
                LoadConfig.Log.Debug("Экземпляр сканера успешно создан!");
                if (LoadConfig.GetHMAType().Equals("Edelweiss"))
                {
                    SybaseAdapter.RegSrv("Go");
                }
            }
            catch(Exception e)
            {
                LoadConfig.Log.Error(e, "Сбой при запуске сканера!");
            }
        }

        public void DoScan()
        {
            _scaner?.DoScan();
        }
        
        public void ManualDrive(string docName, long docTypeId, string json)
        {
            _scaner?.ManualDrive(docName, docTypeId, json);
        }

        public void ShowRegulaApp()
        {
            _scaner?.ShowReaderDemo();
        }

        public void HideRegulaApp()
        {
            _scaner?.HideReaderDemo();
        }
        
        /// <summary>
        /// A poll that is mid-run when this is called does not start the timer again.
        /// </summary>
        public void Out()
        {
            try
            {
                LoadConfig.Log.Error("Работа завершена!");
                if (LoadConfig.GetDataBaseInterval() > 0)
                {
                    // This takes the same lock as the handler's finally block. A poll therefore
                    // either restarts before this block and is disabled here, or sees _polling as
                    // false and stays stopped.
                    lock (_controlDBTimer)
                    {
                        _polling = false;
                        _controlDBTimer.Enabled = false;
                    }
                }
                if (LoadConfig.GetHMAType().Equals("Edelweiss"))
                {
                    SybaseAdapter.RegSrv("Out");
                }
            }
            catch (Exception e)
            {
                LoadConfig.Log.Error(e, "Сбой при остановке сканера!");
            }
        }

        public void ScanerReConnect()
        {
            _scaner?.ReConnect();
        }
    }
}
