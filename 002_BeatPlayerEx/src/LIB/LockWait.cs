using System.Threading;


namespace LIB
{
    class LockWait
    {
        public object lockObject = new object();

        #region
        public LockWait()
        {

        }
        #endregion
        #region
        /// <summary>
        /// waitTime is ignored and the call blocks until acquired. Both methods always return
        /// false.
        /// </summary>
        public bool Lock(int waitTime)
        {
            bool bRet = false;

            Monitor.Enter(this.lockObject);
            return bRet;
        }

        /// <summary>
        /// Monitor requires this to run on the thread that called Lock.
        /// </summary>
        public bool UnLock()
        {
            bool bRet = false;

            Monitor.Exit(this.lockObject);
            return bRet;
        }    


        #endregion

    }
}
