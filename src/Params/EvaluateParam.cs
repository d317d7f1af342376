using System.Collections.Generic;
using PRIDEZO.Entity;

using NorsaTor.UserControls;

namespace NorsaTor.Params
{
    /// <summary>
    /// Per-account state holder. There is exactly one instance per account id, created the first
    /// time GetInstance asks for it.
    /// </summary>
    public class EvaluateParam
    {
        private List<Order> _abnormalorders = new List<Order>();
        private static Dictionary<int, EvaluateParam> _evaluateParam = new Dictionary<int, EvaluateParam>();
        
        private static object _lock = new object();
        private bool _isFirst = false;
        private EvaluateParam() { }

        public static EvaluateParam GetInstance(int AccountId)
        {
            // Every read and add is made inside the lock, so two callers racing on a new id still end
            // up with a single instance.
            lock (_lock)
            {
                if (!_evaluateParam.ContainsKey(AccountId))
                    _evaluateParam.Add(AccountId, new EvaluateParam());
                // The instance for an id is never removed, so it lives as long as the process.
                return _evaluateParam[AccountId];
            }
        }

        public LoginParams _LoginParams { get; set; }
        public UC_AccountMain _UC_AccountMain { get; set; }
        /// <summary>
        /// 第一次待评价
        /// </summary>
        public bool IsFirst
        {
            get { return _isFirst; }
            set { _isFirst = value; }
        }
        public List<Order> AbnormalOrders
        {
            get { return _abnormalorders; }
            // The setter replaces the whole list, so callers holding the old list no longer see
            // changes made through this property.
            set { _abnormalorders = value; }
        }
    }
}
