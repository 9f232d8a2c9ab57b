/*
 * Wraps a Monitor on a public lock object: Lock blocks until the lock is taken and returns false,
 * and UnLock must run on the thread that locked.
 */
using System.Threading;

namespace winEVVORIOEx.LIB
{
    public class LockWait
    {
        public object lockObject = new object();

        public bool Lock(int waitTime)
        {
            bool bRtn = false;

            System.Threading.Monitor.Enter(lockObject);

            return bRtn;
        }

        public bool UnLock()
        {
            bool bRtn = false;

            System.Threading.Monitor.Exit(lockObject);
            return bRtn;
        }
    }
}
