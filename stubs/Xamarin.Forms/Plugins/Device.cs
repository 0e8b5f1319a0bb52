// Stand-in for Xam.Plugin.Connectivity, Xam.Plugins.Messaging, Xam.Plugins.Forms.ImageCircle and the namespaces
// the app names only in a using (not served here).
using System.Net.NetworkInformation;
using Xamarin.Forms.Platform.Console;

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
        public static Abstractions.IConnectivity Current { get; } = new MachineConnectivity();

        // The machine's own answer: a run without a network (unshare -n) is offline.
        sealed class MachineConnectivity : Abstractions.IConnectivity
        {
            public bool IsConnected => NetworkInterface.GetIsNetworkAvailable();
        }
    }
}

namespace Plugin.Messaging
{
    public interface IPhoneCallTask
    {
        bool CanMakePhoneCall { get; }
        void MakePhoneCall(string number, string name = null);
    }

    public interface IMessaging
    {
        IPhoneCallTask PhoneDialer { get; }
    }

    public static class CrossMessaging
    {
        public static IMessaging Current { get; } = new ConsoleMessaging();

        sealed class ConsoleMessaging : IMessaging, IPhoneCallTask
        {
            public IPhoneCallTask PhoneDialer => this;
            public bool CanMakePhoneCall => true;

            public void MakePhoneCall(string number, string name = null)
            {
                ConsolePlatform.Say("[phone] dialling " + number);
            }
        }
    }
}

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Xamarin.Forms.Image
    {
    }
}

// Namespaces the app names only in a using; a namespace exists for other assemblies through a type in it.
namespace Xamarin.Forms.PlatformConfiguration
{
    static class NamespacePlaceholder
    {
    }
}

namespace GalaSoft.MvvmLight.Command
{
    static class NamespacePlaceholder
    {
    }
}
