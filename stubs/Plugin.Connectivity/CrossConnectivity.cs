// Stand-in for Xam.Plugin.Connectivity (not served by NuGet here): only the members the app calls.
// IsConnected asks this machine's network interfaces, as the plugin asks the phone's.
using System.Linq;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new MachineConnectivity();

        class MachineConnectivity : IConnectivity
        {
            // The back office here is reached through the loopback interface, so it counts too.
            public bool IsConnected => NetworkInterface.GetAllNetworkInterfaces()
                .Any(n => n.OperationalStatus == OperationalStatus.Up || n.OperationalStatus == OperationalStatus.Unknown);
        }
    }
}
