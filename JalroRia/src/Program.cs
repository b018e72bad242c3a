/*
 * Runs the program as a Windows service by passing a new JalroRia instance to ServiceBase.Run.
 */
using System.ServiceProcess;

namespace JalroRia
{
    static class Program
    {
        static void Main()
        {
            ServiceBase.Run(new JalroRia());
        }
    }
}
