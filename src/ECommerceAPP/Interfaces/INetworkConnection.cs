/*
 * Pairs a read-only IsConnected flag with a CheckNetworkConnection method, both supplied by
 * implementers.
 */
namespace ECommerceAPP.Interfaces
{
    public interface INetworkConnection
    {
        bool IsConnected { get; }

        void CheckNetworkConnection();
    }
}
