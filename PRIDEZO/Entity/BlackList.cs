namespace PRIDEZO.Entity
{
    /// <summary>
    /// a buyer nick that the account does not deliver to.
    /// </summary>
    public class BlackList : EntityBase<BlackList>
    {
        public int AccountId { get; set; }
        public string Buyer { get; set; }

        public bool Load(int AccountId, string Buyer)
        {
            return LoadBy("AccountId=@p0 AND Buyer=@p1", AccountId, Buyer);
        }
    }
}
