using BSMSuche.Properties;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace BSMSuche.Tests
{
    /// <summary>
    /// Starts the stand-in directory service at the BSMServiceUrl setting for the tests and stops
    /// it afterwards.
    /// </summary>
    public sealed class BSMServiceFixture : IDisposable
    {
        private readonly Process _Service;

        public BSMServiceFixture()
        {
            // The DLL path comes from the single assembly metadata entry keyed BSMService.
            string dll = typeof(BSMServiceFixture).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .Single(a => a.Key == "BSMService").Value;
            _Service = Process.Start("dotnet", "\"" + dll + "\"");
            Uri url = new Uri(Settings.Default.BSMServiceUrl);
            // Retries every 100 ms; from the 301st failed connect the filter stops catching, so
            // the fixture fails after about 30 seconds.
            for (int versuch = 0; ; versuch++)
            {
                try
                {
                    using (new TcpClient(url.Host, url.Port)) return;
                }
                catch (SocketException) when (versuch < 300)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            // Kill only starts the end; waiting makes sure the process is gone when Dispose
            // returns.
            _Service.Kill();
            _Service.WaitForExit();
        }
    }
}
