namespace NorsaTor.Params
{
    /// <summary>
    /// class for Identify the infomation of an abonormal order.
    /// </summary>
    public class Order
    {
        /// <summary>
        /// order no.
        /// </summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// product name.
        /// </summary>
        public string ProductFullName { get; set; }
        /// <summary>
        /// buyer nick.
        /// </summary>
        public string Buyer_Nick { get; set; }
        /// <summary>
        /// remark.
        /// </summary>
        public string Remark { get; set; }
    }
}
