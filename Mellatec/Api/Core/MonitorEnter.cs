/*
 * Acquires and immediately releases one static lock, so a call waits only while another thread
 * holds it.
 */
using System.Threading;

namespace Mellatec.Api.Core
{
    public class MonitorEnter
    {
        private static readonly object _lockObject = new object();
        public static void Do(int i)
        {
            Monitor.Enter(_lockObject);
            Monitor.Exit(_lockObject);
        }
    }
}
