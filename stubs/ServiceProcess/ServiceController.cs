// Stand-in for the Windows service control manager, which Mono lacks (its
// ServiceController.GetServices throws NotImplementedException): every file in the folder named by
// the environment variable STANDIN_SCM is one installed service, named like the file.
using System.IO;
using System.Linq;

namespace System.ServiceProcess
{
    public class ServiceController
    {
        public string ServiceName { get; private set; }

        public static ServiceController[] GetServices()
        {
            string folder = Environment.GetEnvironmentVariable("STANDIN_SCM");
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return new ServiceController[0];
            }

            return Directory.GetFiles(folder).Select(f => new ServiceController { ServiceName = Path.GetFileName(f) }).ToArray();
        }
    }
}
