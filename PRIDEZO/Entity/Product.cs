/*
 * A product of an account. Form_BaoBeiList edits it, and WangWang puts its full name and remark
 * into the delivery message.
 */
namespace PRIDEZO.Entity
{
    public class Product : EntityBase<Product>
    {
        public int AccountId { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// the listing title that delivery matches.
        /// </summary>
        public string ProductFullName { get; set; }
        public string ProductRemark { get; set; }
        public bool IsSendCard { get; set; }
        public bool IsVirtual { get; set; }
        public int MaxBuyLimit { get; set; }

        /// <summary>
        /// Matches the full title exactly, within one account; false when no row matches.
        /// </summary>
        public bool LoadByProductFullName(int AccountId, string ProductFullName)
        {
            return LoadBy("AccountId=@p0 AND ProductFullName=@p1", AccountId, ProductFullName);
        }
    }
}
