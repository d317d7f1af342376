/*
 * Account is the Account table's row through EntityBase, one column per settable property, holding
 * a shop's login, delivery, stock notice, rating and mail sender settings. LoginParams doesn't
 * derive from EntityBase, so it has no Save or load.
 */
namespace PRIDEZO.Entity
{
    /// <summary>
    /// a seller's shop account and its delivery, rating and email settings.
    /// </summary>
    public class Account : EntityBase<Account>
    {
        /// <summary>
        /// PaipaiApi sends this as the "uin" of every call.
        /// </summary>
        public string AccountName { get; set; }
        /// <summary>
        /// 1 淘宝, 2 拍拍
        /// </summary>
        public int AccountType { get; set; }
        public string TaobaoLoginParams_AppKey { get; set; }
        public string TaobaoLoginParams_AppSecret { get; set; }
        public bool AutoDelivery { get; set; }
        public bool ChatToolDelivery { get; set; }
        public bool RemarkDelivery { get; set; }
        public bool AccountEmailDelivery { get; set; }
        public bool MessageBoxEmailDelivery { get; set; }
        public int ScanUnDeliveryOrderCycle { get; set; }
        public int ScanUnDeliveryOrder_First_Days { get; set; }
        public int ScanUnDeliveryOrder_SecondMore_Minute { get; set; }
        public int ScanUnEvaluateOrderCycle { get; set; }
        /// <summary>
        /// WangWang shows a low-stock tip when a product's unused code count falls below this and
        /// InventoryNotice_Software is set.
        /// </summary>
        public int NoticeMinimumNumberOfInventory { get; set; }
        public bool InventoryNotice_Software { get; set; }
        /// <summary>
        /// 评价方式：1 好评, 2 中评, 3 差评; null 未设置
        /// </summary>
        public int? EvaluateType { get; set; }
        public string EvaluateContent { get; set; }
        public string Email { get; set; }
        public bool Inform_CopyToMe { get; set; }
        public string Inform_SenderEmail { get; set; }
        public string Inform_SenderName { get; set; }
        public string Inform_SenderUserLoginName { get; set; }
        public string Inform_SenderUserPassword { get; set; }
        public string Inform_SenderSMTPServerUrl { get; set; }
    }

    /// <summary>
    /// the session of a Taobao login.
    /// </summary>
    public class LoginParams
    {
        /// <summary>
        /// Held only in memory: the class has no table.
        /// </summary>
        public string SessionKey { get; set; }
        public string UserNick { get; set; }
    }
}
