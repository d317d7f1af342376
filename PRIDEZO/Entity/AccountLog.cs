/*
 * A dated log entry for an account, stored in the AccountLog table through EntityBase.
 */
using System;

namespace PRIDEZO.Entity
{
    public class AccountLog : EntityBase<AccountLog>
    {
        public int AccountId { get; set; }
        public DateTime AddTime { get; set; }
        public string Subject { get; set; }
        public string Remark { get; set; }
    }
}
