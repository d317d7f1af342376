using System;
using System.Collections.Generic;
using System.Linq;

namespace PRIDEZO.Entity
{
    /// <summary>
    /// a card code of a product's stock: number and password, and once used, the buyer and order it went to.
    /// </summary>
    public class ChargeCard : EntityBase<ChargeCard>
    {
        public int ProductId { get; set; }
        public string CardNo { get; set; }
        public string CardPassword { get; set; }
        public bool IsUsed { get; set; }
        public string Buyer { get; set; }
        public string OrderNo { get; set; }

        /// <summary>
        /// the codes already given to the order; false when there are none.
        /// </summary>
        public bool Load(string OrderNo, ref List<ChargeCard> Cards)
        {
            Cards = DataTableToEntity(DbHelper.GetDataTable("SELECT * FROM ChargeCard WHERE OrderNo=@p0 ORDER BY Id", OrderNo));
            return Cards.Count > 0;
        }

        /// <summary>
        /// the first Count unused codes of the product, and the count of all its unused codes; false when it has none.
        /// </summary>
        public bool GetTopUnUsedChargeCard(int ProductId, int Count, ref List<ChargeCard> Cards, ref int TotalUnUsedCount)
        {
            TotalUnUsedCount = Convert.ToInt32(DbHelper.ExecuteScalar("SELECT COUNT(*) FROM ChargeCard WHERE ProductId=@p0 AND IsUsed=0", ProductId));
            Cards = DataTableToEntity(DbHelper.GetDataTable("SELECT * FROM ChargeCard WHERE ProductId=@p0 AND IsUsed=0 ORDER BY Id LIMIT @p1", ProductId, Count));
            return TotalUnUsedCount > 0;
        }

        /// <summary>
        /// mark the codes used for the buyer's order.
        /// </summary>
        public static bool UpdateUsed(string Buyer, string OrderNo, List<int> Ids)
        {
            string ids = string.Join(",", Ids.Select((id, i) => "@p" + (i + 2)));
            object[] args = new object[] { Buyer, OrderNo }.Concat(Ids.Cast<object>()).ToArray();
            return DbHelper.ExecuteNonQuery("UPDATE ChargeCard SET IsUsed=1, Buyer=@p0, OrderNo=@p1 WHERE IsUsed=0 AND Id IN (" + ids + ")", args) == Ids.Count;
        }

        public override string ToString()
        {
            return string.Format("卡号：{0} 密码：{1}", CardNo, CardPassword);
        }
    }
}
