using NorsaTor.Params;

namespace NorsaTor.Threads
{
    /// <summary>
    /// one scan of an account's paid orders: TaobaoDelivery or PaipaiDelivery.
    /// </summary>
    public interface Delivery
    {
        void Run(DeliveryParam dp);
    }
}
