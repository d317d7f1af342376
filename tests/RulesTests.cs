/*
 * Checks two data-layer rules against a fresh database: Product.GetList filters rows by a column
 * condition, returns one page of them and reports the total of all matches, and ChargeCard hands
 * out unused codes, marks a batch as used for one order and refuses to mark that batch again.
 */
using System.Collections.Generic;
using PRIDEZO.Entity;
using Xunit;

namespace NorsaTor.Tests
{
    public class RulesTests : TestBase
    {
        [Fact]
        public void ListsAreFilteredPagedAndCounted()
        {
            int id = AddAccount("seller1", 1);
            int other = AddAccount("seller2", 1);
            // Products 0 to 2 belong to id and 3 and 4 to other, so the filter has to drop two of
            // the five rows.
            for (int i = 0; i < 5; i++)
                AddProduct(i < 3 ? id : other, "宝贝" + i, true, 0);
            Product rEntity = new Product();
            int total = 0;
            var byAccount = new List<EntityBase.Filter> { new EntityBase.Filter() { FilterParam1 = "AccountId", FilterParam2 = "=", FilterParam3 = id.ToString(), FilterParam4 = "" } };
            // The third argument is the page number and the fourth the page size, so page 1 of
            // size 1 holds the first match while total counts all three.
            Assert.Equal(new[] { "宝贝0" }, rEntity.DataTableToEntity(rEntity.GetList(byAccount, null, 1, 1, out total)).ConvertAll(p => p.ProductName));
            Assert.Equal(3, total);
            Assert.Equal(new[] { "宝贝1" }, rEntity.DataTableToEntity(rEntity.GetList(byAccount, null, 2, 1, out total)).ConvertAll(p => p.ProductName));
        }

        [Fact]
        public void StockHandsOutUnusedCodesOnlyAndACodeIsUsedOnce()
        {
            int id = AddAccount("seller1", 1);
            Product product = AddProduct(id, "点卡", true, 3);
            ChargeCard rCard = new ChargeCard();
            List<ChargeCard> cards = null;
            int unused = 0;
            // Asking for two of three codes returns two, and unused reports the stock before any
            // is used, 3.
            Assert.True(rCard.GetTopUnUsedChargeCard(product.Id, 2, ref cards, ref unused));
            Assert.Equal(3, unused);
            Assert.True(ChargeCard.UpdateUsed("buyerA", "1001", cards.ConvertAll(c => c.Id)));
            // Marking the same ids for a second order fails, and only order 1001 loads them
            // afterwards.
            Assert.False(ChargeCard.UpdateUsed("buyerB", "1002", cards.ConvertAll(c => c.Id)));
            Assert.True(rCard.Load("1001", ref cards));
            Assert.Equal(2, cards.Count);
            Assert.False(rCard.Load("1002", ref cards));

            Assert.True(rCard.GetTopUnUsedChargeCard(product.Id, 2, ref cards, ref unused));
            Assert.Single(cards);
            ChargeCard.UpdateUsed("buyerC", "1003", cards.ConvertAll(c => c.Id));
            // After all three are used, a request for one fails and unused drops to 0.
            Assert.False(rCard.GetTopUnUsedChargeCard(product.Id, 1, ref cards, ref unused));
            Assert.Equal(0, unused);
        }
    }
}
