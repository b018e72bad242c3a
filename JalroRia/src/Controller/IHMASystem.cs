/*
 * Contract for sending scanned ScanerData on to an HMA system.
 */
using JalroRia.Model;

namespace JalroRia.Controller
{
    public interface IHMASystem
    {
        void SendToHMA(ScanerData scanerData);
    }
}
