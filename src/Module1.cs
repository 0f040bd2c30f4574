/*
 * Blocks the calling thread for the given milliseconds through Thread.Sleep.
 */
using System.Threading;

namespace FahrwerksControllerSetup
{
    public static class Module1
    {
        public static void Sleep(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }
    }
}
