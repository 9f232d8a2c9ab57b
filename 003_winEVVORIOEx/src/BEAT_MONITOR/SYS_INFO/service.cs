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

        public bool ServiceCheck(string serviceName, bool bStop = true)
        {
            bool ret = false;
            ServiceController serv = new ServiceController(serviceName);
            if (serv == null)
            {
                return ret;
            }

            if(serv.Status == ServiceControllerStatus.Running)
            {
                serv.Stop();
                ret = true;
            }
            Console.WriteLine(serv.Status.ToString());

            return ret;
        }

    }
}
