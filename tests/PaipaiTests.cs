/*
 * xUnit tests that drive an account panel against a local fake Paipai server and an SMTP listener
 * on port 2525. StartDelivery adds an account with the given seller uin, writes the deals into
 * paipai.json, starts paipai_server.py on port 8092 with that file and opens the account's panel.
 * The tests then press the panel's buttons and check the log lines, the database rows, the data
 * file the server updates and the mail received. AddAccount, OpenPanel, Pump, Logs, Find and
 * MessageBoxes come from TestBase.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using netDumbster.smtp;
using PRIDEZO.Entity;
using NorsaTor.UserControls;
using Xunit;

namespace NorsaTor.Tests
{
    public class PaipaiTests : TestBase
    {
        /// <summary>
        /// xUnit creates one instance per test, so each test starts its own listener, and Dispose
        /// stops it.
        /// </summary>
        readonly SimpleSmtpServer smtp = SimpleSmtpServer.Start(2525);
        /// <summary>
        /// Every deal uses this same pay time, one hour before the test ran.
        /// </summary>
        readonly string paid = DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss");
        string data;

        string Deal(string code, string buyer, string items, string remark = "")
        {
            // Doubled braces are literal braces in string.Format. Each deal has seller 10001,
            // buyer name 买家 plus the buyer uin, and state DS_WAIT_SELLER_DELIVERY.
            return string.Format("{{\"dealCode\": \"{0}\", \"sellerUin\": \"10001\", \"buyerUin\": \"{1}\", \"buyerName\": \"买家{1}\", \"buyerRemark\": \"{2}\", "
                + "\"dealState\": \"DS_WAIT_SELLER_DELIVERY\", \"payTime\": \"{3}\", \"items\": [{4}]}}", code, buyer, remark, paid, items);
        }

        static string Item(string name, int count)
        {
            return string.Format("{{\"itemName\": \"{0}\", \"itemDealCount\": {1}}}", name, count);
        }

        UC_AccountMain StartDelivery(string uin, params string[] deals)
        {
            int id = AddAccount(uin, 2);
            // data keeps the file's path so the test can read it back and see which deals the
            // server marked as shipped.
            data = WriteData("paipai.json", "{\"sellers\": [\"10001\"], \"deals\": [" + string.Join(",", deals) + "]}");
            StartServer(8092, "paipai_server.py", data);
            return OpenPanel(id);
        }

        [Fact]
        public void DeliveryShipsGoodDealsWithCodesInTheNoteSavesRemarksAndEmailsAndSkipsTheRest()
        {
            // The cases cover a card with an address in the remark (D1), a count of 2 (D2), mixed
            // products (D3), an unknown product (D4), a count of 3 (D5), a buyer blacklisted below
            // (D6) and a deal code D1 repeated for another buyer.
            UC_AccountMain panel = StartDelivery("10001",
                Deal("D1", "20001", Item("虚拟卡", 1), "请发到 p1@example.com"),
                Deal("D2", "20002", Item("实物卡", 2)),
                Deal("D3", "20003", Item("虚拟卡", 1) + "," + Item("实物卡", 1)),
                Deal("D4", "20004", Item("没有的宝贝", 1)),
                Deal("D5", "20005", Item("虚拟卡", 3)),
                Deal("D6", "66666", Item("虚拟卡", 1)),
                Deal("D1", "20007", Item("虚拟卡", 1)));
            int id = panel.Account.Id;
            Product card = AddProduct(id, "虚拟卡", true, 4);
            Product box = AddProduct(id, "实物卡", false, 4);
            new BlackList() { AccountId = id, Buyer = "66666" }.Save();
            panel.Account.Inform_SenderEmail = "shop@example.com";
            panel.Account.Inform_SenderSMTPServerUrl = "127.0.0.1:2525";
            panel.Account.ScanUnDeliveryOrderCycle = 600;
            panel.Account.Save();
            Assert.True(Find<GroupBox>(panel, "groupBox_Delivery").Enabled);
            Find<CheckBox>(panel, "cbAccountEmailSend").Checked = true;
            Find<CheckBox>(panel, "cbMessageEmailSend").Checked = true;

            Find<Button>(panel, "btnAutoSend").PerformClick();
            // The first click starts delivery. The wait ends once at least three mails have
            // arrived and a 发货失败 line is logged; on timeout, the logs become the failure message.
            Assert.True(Pump(() => smtp.ReceivedEmailCount >= 3 && Logs(id).Any(l => l.StartsWith("发货失败")), 60000), string.Join("\n", Logs(id)));
            Find<Button>(panel, "btnAutoSend").PerformClick();

            var used = new ChargeCard().DataTableToEntity(DbHelper.GetDataTable("SELECT * FROM ChargeCard WHERE IsUsed=1 ORDER BY Id"));
            // Ordered by Id, the used cards show one for D1 and two for D2's count of 2, so none
            // of the other deals took a card.
            Assert.Equal(new[] { "D1", "D2", "D2" }, used.Select(c => c.OrderNo));
            Assert.Equal(new[] { card.Id, box.Id, box.Id }, used.Select(c => c.ProductId));
            string shipped = File.ReadAllText(data);
            // The number of split pieces minus one is the number of occurrences, so exactly two
            // deals were moved to DS_WAIT_BUYER_RECEIVE.
            Assert.Equal(2, shipped.Split(new[] { "DS_WAIT_BUYER_RECEIVE" }, StringSplitOptions.None).Length - 1);
            Assert.Contains(used[0].CardNo, shipped);
            Assert.Contains(used[2].CardNo, shipped);
            var remarks = new RemarkInform().DataTableToEntity(DbHelper.GetDataTable("SELECT * FROM RemarkInform ORDER BY Id"));
            // The repeated D1 from buyer 20007 still gets a remark record, but with Status 0,
            // unlike the two shipped deals.
            Assert.Equal(new[] { 1, 1, 0 }, remarks.Select(r => r.Status));
            Assert.Equal(new[] { "20001", "20002", "20007" }, remarks.Select(r => r.Receiver));
            Assert.All(remarks, r => Assert.True(r.Subject.Length <= 100));
            Assert.Equal(4, Logs(id).Count(l => l.StartsWith("已跳过订单")));
            // Sorting with the ordinal comparer makes the check independent of send order; D1's
            // mail goes to the address in its remark, not to the buyer uin address.
            Assert.Equal(new[] { "20001@qq.com", "20002@qq.com", "p1@example.com" }, smtp.ReceivedEmail.Select(m => m.ToAddresses[0].Address).OrderBy(a => a, StringComparer.Ordinal));
            Assert.Contains(used[0].CardNo, smtp.ReceivedEmail.Single(m => m.ToAddresses[0].Address == "p1@example.com").MessageParts[0].BodyData);
        }

        [Fact]
        public void AnUnknownSellerIsLoggedAndShipsNothing()
        {
            // Seller 99999 is not in the server's sellers list, which holds only 10001.
            UC_AccountMain panel = StartDelivery("99999", Deal("D1", "20001", Item("虚拟卡", 1)));
            AddProduct(panel.Account.Id, "虚拟卡", true, 1);
            Find<Button>(panel, "btnAutoSend").PerformClick();
            Assert.True(Pump(() => Logs(panel.Account.Id).Any(l => l.StartsWith("出错了！")), 30000));
            Find<Button>(panel, "btnAutoSend").PerformClick();
            // Single also checks that exactly one error line was logged.
            Assert.Contains("unknown seller", Logs(panel.Account.Id).Single(l => l.StartsWith("出错了！")));
            Assert.DoesNotContain("DS_WAIT_BUYER_RECEIVE", File.ReadAllText(data));
        }

        [Fact]
        public void TheRatingButtonOpensPaipaisOwnRatingPage()
        {
            UC_AccountMain panel = StartDelivery("10001");
            CloseForms.Add("Form_VisitUrl");
            Find<Button>(panel, "btnAutoEvaluate").PerformClick();
            Assert.Contains(MessageBoxes, m => m.Contains("拍拍网已有自动评价功能"));
            Assert.Contains(MessageBoxes, m => m.Contains("快发自动发货系统"));
        }

        public override void Dispose()
        {
            // Stops the listener on port 2525 before TestBase cleans up, so the next test instance
            // can start its own on the same port.
            smtp.Stop();
            base.Dispose();
        }
    }
}
