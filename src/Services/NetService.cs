/*
 * Resolves the platform INetworkConnection through DependencyService, runs its connection check,
 * then returns its connection flag.
 */
using ECommerceAPP.Interfaces;
using Xamarin.Forms;

namespace BrileDex
{
    public class NetService
    {
       public bool IsConnected()
        {
            var network = DependencyService.Get<INetworkConnection>();
            // Runs the check before IsConnected is read below.
            network.CheckNetworkConnection();

            return network.IsConnected;
        }
    }
}
