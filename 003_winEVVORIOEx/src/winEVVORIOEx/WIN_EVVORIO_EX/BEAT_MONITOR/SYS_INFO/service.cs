/*
 * Reports whether a named Windows service is running and, by default, asks it to stop.
 */
using System;
using System.ServiceProcess;
using winEVVORIOEx.LIB;
using winEVVORIOEx.LIB.LOG;


namespace winEVVORIOEx.WIN_EVVORIO_EX.BEAT_MONITOR.SYS_INFO
{
    class BeatSysInfo_Service
    {
        public BeatSysInfo_Service()
        {
        }

        public void Load()
        {

        }

        /// <summary>
        /// Returns true when the service was running and, with bStop set, Stop did not throw. A
        /// missing service throws InvalidOperationException on the status read, so the catch skips
        /// setting ret and false is returned; with bStop false this is a plain running check.
        /// </summary>
        public bool ServiceCheck(string serviceName, bool bStop = true)
        {
            bool ret = false;
            using (ServiceController serv = new ServiceController(serviceName))
            {
                if (serv == null)
                {
                    return ret;
                }

                try
                {
                    if(serv.Status == ServiceControllerStatus.Running)
                    {
                        if (bStop == true)
                        {
                            serv.Stop();
                        }
                        ret = true;
                    }
                    Console.WriteLine(serv.Status.ToString());
                }
                catch (InvalidOperationException ex)
                {
                    // 설치되지 않은 서비스
                    Console.WriteLine(ex.Message);
                }
            }

            return ret;
        }

    }
}
