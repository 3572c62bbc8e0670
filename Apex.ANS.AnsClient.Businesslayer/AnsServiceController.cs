using System;
using System.ServiceProcess;

namespace Apex.ANS.AnsClient.Businesslayer
{
    public class AnsServiceController
    {
        /// <summary>
        /// Stops the AutoConnectService Windows service. A service that is not installed, or a
        /// machine without a service control manager, leaves nothing to stop.
        /// </summary>
        public static void StopService(bool waitForStop)
        {
            try
            {
                using (var controller = new ServiceController("AutoConnectService"))
                {
                    if (controller.Status == ServiceControllerStatus.Stopped) return;
                    controller.Stop();
                    if (waitForStop)
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                }
            }
            catch (InvalidOperationException)
            {
            }
            catch (NotImplementedException)
            {
            }
        }
    }
}
