using JalroRia.Controller;
using System.ServiceProcess;

namespace JalroRia
{
    /// <summary>
    /// The Windows service: starts the Worker on start and stops it on stop.
    /// </summary>
    public class JalroRia : ServiceBase
    {
        private Worker _worker;

        public JalroRia()
        {
            ServiceName = "JalroRia";
        }

        protected override void OnStart(string[] args)
        {
            _worker = new Worker();
            _worker.Go();
        }

        protected override void OnStop()
        {
            _worker?.Out();
        }
    }
}
