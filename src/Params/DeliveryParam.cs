using System.Collections.Generic;
using PRIDEZO.Entity;

using NorsaTor.UserControls;

namespace NorsaTor.Params
{
    /// <summary>
    /// Per-account state of the delivery runs, one instance per account id, like EvaluateParam.
    /// </summary>
    public class DeliveryParam
    {
        private static Dictionary<int, DeliveryParam> _deliveryParam = new Dictionary<int, DeliveryParam>();
        private static object _lock = new object();
        private DeliveryParam() { }

        public static DeliveryParam GetInstance(int AccountId)
        {
            lock (_lock)
            {
                if (!_deliveryParam.ContainsKey(AccountId))
                    _deliveryParam.Add(AccountId, new DeliveryParam());
                return _deliveryParam[AccountId];
            }
        }

        public LoginParams _LoginParams { get; set; }
        public UC_AccountMain _UC_AccountMain { get; set; }
        /// <summary>
        /// 第一次待发货
        /// </summary>
        public bool IsFirst { get; set; }
        /// <summary>
        /// the skipped orders, which later runs pass over.
        /// </summary>
        public List<Order> AbnormalOrders { get; set; } = new List<Order>();
    }
}
