/*
 * Runs seller login, automatic delivery and automatic rating end to end against local Python
 * servers: one serves trades and shipping from a JSON file written for each test, another appends
 * chat messages to a JSONL file, and a netDumbster SMTP server on port 2525 catches mail. Trade
 * and Order build JSON text, StartTaobao writes it and starts both servers, and LoggedInPanel
 * signs the account's panel in. Each test then clicks a button that starts a timer, waits with
 * Pump for log entries, mail or open windows, clicks again to stop it, and checks the trade file,
 * the ChargeCard table, the account log and the received mail.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using netDumbster.smtp;
using PRIDEZO.Entity;
using NorsaTor.Forms;
using NorsaTor.UserControls;
using Xunit;

namespace NorsaTor.Tests
{
    public class TaobaoTests : TestBase
    {
        /// <summary>
        /// Started per test instance and stopped in Dispose; accounts point their sender setting at
        /// this port.
        /// </summary>
        readonly SimpleSmtpServer smtp = SimpleSmtpServer.Start(2525);
        /// <summary>
        /// Every trade gets the same creation time, one hour before the test runs.
        /// </summary>
        readonly string created = DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss");
        /// <summary>
        /// data and chat hold the trade file and chat log paths; seller replaces the nick seller1
        /// throughout the trade file, so a test sets it before calling StartTaobao.
        /// </summary>
        string data, chat, seller = "seller1";

        string Trade(int tid, string buyer, string status, string orders, string more = "")
        {
            // Doubled braces are literal braces in string.Format, and more is appended raw after
            // the orders array, so it has to begin with a comma.
            return string.Format("{{\"tid\": {0}, \"seller_nick\": \"seller1\", \"buyer_nick\": \"{1}\", \"status\": \"{2}\", \"created\": \"{3}\", \"orders\": [{4}]{5}}}",
                tid, buyer, status, created, orders, more);
        }

        static string Order(string title, int num)
        {
            // The title is what ties an order to the product of the same name; num is the quantity
            // bought.
            return string.Format("{{\"title\": \"{0}\", \"num\": {1}}}", title, num);
        }

        void StartTaobao(params string[] trades)
        {
            // One app key and two sellers, both with password pw1; Replace swaps every seller1,
            // including each trade's seller_nick, for the seller field.
            data = WriteData("taobao.json", ("{\"apps\": [{\"app_key\": \"key1\", \"app_secret\": \"secret1\"}], \"sellers\": [{\"nick\": \"seller1\", \"password\": \"pw1\", \"session\": \"sess1\"}, {\"nick\": \"seller3\", \"password\": \"pw1\", \"session\": \"sess3\"}], \"trades\": ["
                + string.Join(",", trades) + "]}").Replace("seller1", seller));
            // The trade server on port 8091 reads this file and writes shipping and ratings back
            // into it, which later assertions read.
            StartServer(8091, "taobao_server.py", data);
            chat = Path.Combine(Dir, "chat.jsonl");
            // The chat server on 8093 is started for seller1 whatever seller is, and logs each
            // message as a line of the chat file.
            StartServer(8093, "wangwang_server.py", "seller1", chat);
        }

        /// <summary>signs in on the login dialog as a seller does.</summary>
        static Form_Login Login(string nick, string password)
        {
            // key1 matches the app key StartTaobao writes.
            Form_Login login = new Form_Login("key1");
            login.Show();
            Find<TextBox>(login, "txtNick").Text = nick;
            Find<TextBox>(login, "txtPassword").Text = password;
            // The dialog is shown modeless, so PerformClick returns and DialogResult and
            // _LoginParams can be read straight away.
            Find<Button>(login, "btnLogin").PerformClick();
            return login;
        }

        /// <summary>opens the account's panel and logs in with its login button and dialog.</summary>
        UC_AccountMain LoggedInPanel(int id)
        {
            UC_AccountMain panel = OpenPanel(id);
            // The panel's login button opens a modal dialog that blocks PerformClick, so a
            // WinForms timer, which keeps ticking inside the modal loop, fills the dialog in and
            // submits it.
            System.Windows.Forms.Timer typist = new System.Windows.Forms.Timer() { Interval = 100 };
            typist.Tick += (s, e) =>
            {
                // Ticks that find no modal login dialog do nothing, so the timer waits until the
                // dialog is up.
                Form_Login login = Application.OpenForms.OfType<Form_Login>().FirstOrDefault(f => f.Modal);
                if (login == null)
                    return;
                // Stopping first keeps a later tick from typing into the dialog again.
                typist.Stop();
                Find<TextBox>(login, "txtNick").Text = panel.Account.AccountName;
                Find<TextBox>(login, "txtPassword").Text = "pw1";
                Find<Button>(login, "btnLogin").PerformClick();
            };
            typist.Start();
            Find<Button>(panel, "btnLogin").PerformClick();
            // When PerformClick returns the dialog is closed and the timer is no longer needed.
            typist.Dispose();
            // The button switches to its logout caption once the login holds.
            Assert.Equal("退出", Find<Button>(panel, "btnLogin").Text);
            return panel;
        }

        [Fact]
        public void LoginSucceedsWithTheRightPasswordAndIsRefusedWithAWrongOne()
        {
            StartTaobao();
            Form_Login ok = Login("seller1", "pw1");
            Assert.Equal(DialogResult.OK, ok.DialogResult);
            // The session key and nick come from the seller entry of the trade file.
            Assert.Equal("sess1", ok._LoginParams.SessionKey);
            Assert.Equal("seller1", ok._LoginParams.UserNick);

            Form_Login refused = Login("seller1", "wrong");
            // A wrong password leaves _LoginParams null and puts a failure message in the label.
            Assert.Null(refused._LoginParams);
            Assert.Contains("登录失败", Find<Label>(refused, "lblMessage").Text);
            // Empty fields are refused with a prompt in the same label.
            Form_Login empty = Login("", "");
            Assert.Contains("请输入", Find<Label>(empty, "lblMessage").Text);
            // The refused dialogs stay open and are closed here.
            refused.Close();
            empty.Close();
        }

        [Fact]
        public void DeliveryShipsGoodTradesSendsDistinctCodesByChatAndEmailAndSkipsTheRest()
        {
            int id = AddAccount("seller1", 1);
            Product card = AddProduct(id, "虚拟卡", true, 3);
            Product box = AddProduct(id, "实物卡", false, 3);
            new BlackList() { AccountId = id, Buyer = "badguy" }.Save();
            Account account = LoadAccount(id);
            // Email goes to buyers with a copy to the seller, so each mail should carry a CC.
            account.AccountEmailDelivery = account.MessageBoxEmailDelivery = account.Inform_CopyToMe = true;
            account.Email = "me@example.com";
            account.ScanUnDeliveryOrderCycle = 600;
            account.Inform_SenderEmail = "shop@example.com";
            account.Inform_SenderSMTPServerUrl = "127.0.0.1:2525";
            account.Save();
            // 1001 and 1002 should ship, 1003 mixes a virtual and a physical item, 1004 names no
            // product, 1005 asks for three where MaxBuyLimit is 2, 1006 comes from the blacklisted
            // buyer and 1007 is already finished; four skip entries are awaited below.
            StartTaobao(
                Trade(1001, "buyerA", "WAIT_SELLER_SEND_GOODS", Order("虚拟卡", 1), ", \"buyer_email\": \"a@example.com\""),
                Trade(1002, "buyerB", "WAIT_SELLER_SEND_GOODS", Order("实物卡", 2), ", \"buyer_alipay_no\": \"b@example.com\", \"buyer_message\": \"也发到 b2@example.com\""),
                Trade(1003, "buyerC", "WAIT_SELLER_SEND_GOODS", Order("虚拟卡", 1) + "," + Order("实物卡", 1)),
                Trade(1004, "buyerD", "WAIT_SELLER_SEND_GOODS", Order("没有的宝贝", 1)),
                Trade(1005, "buyerE", "WAIT_SELLER_SEND_GOODS", Order("虚拟卡", 3)),
                Trade(1006, "badguy", "WAIT_SELLER_SEND_GOODS", Order("虚拟卡", 1)),
                Trade(1007, "buyerF", "TRADE_FINISHED", Order("虚拟卡", 1)));

            UC_AccountMain panel = LoggedInPanel(id);
            Find<Button>(panel, "btnAutoSend").PerformClick();
            // Waits up to a minute for three mails and four skip entries; the log text becomes the
            // failure message so a timeout shows what happened.
            Assert.True(Pump(() => smtp.ReceivedEmailCount >= 3 && Logs(id).Count(l => l.StartsWith("已跳过订单")) == 4, 60000), string.Join("\n", Logs(id)));
            // The second click stops delivery before the results are read.
            Find<Button>(panel, "btnAutoSend").PerformClick();

            string shipped = File.ReadAllText(data);
            // Splitting on the shipped status and subtracting one counts its occurrences: two
            // trades moved on.
            Assert.Equal(2, shipped.Split(new[] { "WAIT_BUYER_CONFIRM_GOODS" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("\"company_code\": \"其它\"", shipped);
            // In id order, one code went to 1001 and two to 1002, matching the quantities ordered.
            var used = new ChargeCard().DataTableToEntity(DbHelper.GetDataTable("SELECT * FROM ChargeCard WHERE IsUsed=1 ORDER BY Id"));
            Assert.Equal(new[] { "1001", "1002", "1002" }, used.Select(c => c.OrderNo));
            Assert.Equal(new[] { "buyerA", "buyerB", "buyerB" }, used.Select(c => c.Buyer));
            Assert.Equal(new[] { card.Id, box.Id, box.Id }, used.Select(c => c.ProductId));

            // One chat line per shipped trade; the second also carries the product remark set by
            // AddProduct.
            string[] chats = File.ReadAllLines(chat);
            Assert.Equal(2, chats.Length);
            Assert.Contains(used[0].CardNo, chats[0]);
            Assert.Contains(used[2].CardNo, chats[1]);
            Assert.Contains("使用说明", chats[1]);

            var mails = smtp.ReceivedEmail;
            // 1002 yields two recipients, one from buyer_alipay_no and one found in buyer_message,
            // and 1001 one from buyer_email; Ordinal sorting fixes the order for comparison.
            Assert.Equal(new[] { "a@example.com", "b2@example.com", "b@example.com" }, mails.Select(m => m.ToAddresses[0].Address).OrderBy(a => a, StringComparer.Ordinal));
            // Each mail copies the seller's own address because Inform_CopyToMe is set.
            Assert.All(mails, m => Assert.Equal("me@example.com", m.CcAddresses[0].Address));
            Assert.Contains(used[0].CardNo, mails.Single(m => m.ToAddresses[0].Address == "a@example.com").MessageParts[0].BodyData);
            // Each of the three mails leaves an EmailInform row with Status 1.
            Assert.Equal(3, Convert.ToInt32(DbHelper.ExecuteScalar("SELECT COUNT(*) FROM EmailInform WHERE Status=1")));
        }

        [Fact]
        public void DeliveryGoesOnPastARefusedShipmentAndReadsThePageThatShippingMovedUp()
        {
            int id = AddAccount("seller1", 1);
            // The product has no codes and chat delivery is off, yet two shipments are expected to
            // succeed.
            AddProduct(id, "虚拟卡", true, 0);
            Account account = LoadAccount(id);
            account.ChatToolDelivery = false;
            account.ScanUnDeliveryOrderCycle = 600;
            account.Save();
            // page 1: a shipment the server refuses, a good trade and eight unknown titles; page 2: one more good trade
            StartTaobao(new[] { Trade(3001, "buyerA", "WAIT_SELLER_SEND_GOODS", Order("虚拟卡", 1), ", \"refuse_shipping\": true"),
                                Trade(3002, "buyerB", "WAIT_SELLER_SEND_GOODS", Order("虚拟卡", 1)) }
                .Concat(Enumerable.Range(3003, 8).Select(t => Trade(t, "buyerC", "WAIT_SELLER_SEND_GOODS", Order("没有的宝贝", 1))))
                .Concat(new[] { Trade(3011, "buyerD", "WAIT_SELLER_SEND_GOODS", Order("虚拟卡", 1)) }).ToArray());
            UC_AccountMain panel = LoggedInPanel(id);
            Find<Button>(panel, "btnAutoSend").PerformClick();
            // Waits for two success entries, for 3002 and 3011.
            Assert.True(Pump(() => Logs(id).Count(l => l.StartsWith("发货成功")) == 2, 60000), string.Join("\n", Logs(id)));
            Find<Button>(panel, "btnAutoSend").PerformClick();
            // The refused shipment of 3001 is logged as a failure and does not stop the run.
            Assert.Contains(Logs(id), l => l.StartsWith("发货失败："));
            // The last success names buyerD, so the trade that began on page 2 was reached.
            Assert.Contains("buyerD", Logs(id).Last(l => l.StartsWith("发货成功")));
        }

        [Fact]
        public void ALoginUnderAnotherNameIsNotKeptAndLogoutTurnsDeliveryAndRatingOff()
        {
            int id = AddAccount("seller1", 1);
            AddProduct(id, "虚拟卡", true, 0);
            Account account = LoadAccount(id);
            // AutoDelivery and EvaluateType are saved on, so a kept login should switch delivery
            // on at once.
            account.AutoDelivery = true;
            account.EvaluateType = 1;
            account.ScanUnDeliveryOrderCycle = 600;
            account.Save();
            StartTaobao();
            UC_AccountMain panel = OpenPanel(id);
            // The timer lambda captures nick, so changing it later changes what the next login
            // types.
            string nick = "seller3";
            // Clearing CloseForms stops the base closer from answering message boxes, so this
            // timer answers them with Cancel instead.
            CloseForms.Clear();
            System.Windows.Forms.Timer typist = new System.Windows.Forms.Timer() { Interval = 100 };
            typist.Tick += (s, e) =>
            {
                // A dialog whose DialogResult is already set is skipped, so a submitted login is
                // not clicked again.
                Form_Login login = Application.OpenForms.OfType<Form_Login>().FirstOrDefault(f => f.Modal && f.DialogResult == DialogResult.None);
                // Message box windows are recognised by their type name.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox"));
                if (login != null)
                {
                    Find<TextBox>(login, "txtNick").Text = nick;
                    Find<TextBox>(login, "txtPassword").Text = "pw1";
                    Find<Button>(login, "btnLogin").PerformClick();
                }
                else if (box != null)
                {
                    box.DialogResult = DialogResult.Cancel;
                    box.Close();
                }
            };
            typist.Start();
            // Logging in as seller3 on seller1's account is not kept: a message box that comes up
            // is cancelled, and the button keeps its login caption.
            Find<Button>(panel, "btnLogin").PerformClick();
            Assert.Null(panel._LoginParams);
            Assert.Equal("登录", Find<Button>(panel, "btnLogin").Text);

            // The same timer now types seller1 for the second login.
            nick = "seller1";
            Find<Button>(panel, "btnLogin").PerformClick();
            typist.Dispose();
            Assert.Equal("sess1", panel._LoginParams.SessionKey);
            // Tag holds the on state as text; delivery is on right after login because the account
            // has AutoDelivery saved.
            Assert.Equal(new[] { "True", "关闭自动发货" }, new[] { Find<Button>(panel, "btnAutoSend").Tag, Find<Button>(panel, "btnAutoSend").Text });
            Find<Button>(panel, "btnAutoEvaluate").PerformClick();
            Assert.Equal("True", Find<Button>(panel, "btnAutoEvaluate").Tag);

            // Clicking again logs out, which turns both features off and sets the private
            // timerEvaluate field to null, read here by reflection.
            Find<Button>(panel, "btnLogin").PerformClick();
            Assert.Equal(new[] { "False", "False" }, new[] { Find<Button>(panel, "btnAutoSend").Tag, Find<Button>(panel, "btnAutoEvaluate").Tag });
            Assert.Null(typeof(UC_AccountMain).GetField("timerEvaluate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel));
        }

        [Fact]
        public void EmailAloneMarksTheCodesItSendsSoTheNextOrderGetsOthers()
        {
            int id = AddAccount("seller1", 1);
            // Two codes for two one-item trades, with chat delivery off and email delivery on.
            AddProduct(id, "虚拟卡", true, 2);
            Account account = LoadAccount(id);
            account.ChatToolDelivery = false;
            account.AccountEmailDelivery = true;
            account.Inform_SenderEmail = "shop@example.com";
            account.Inform_SenderSMTPServerUrl = "127.0.0.1:2525";
            account.Save();
            StartTaobao(
                Trade(1001, "buyerA", "WAIT_SELLER_SEND_GOODS", Order("虚拟卡", 1), ", \"buyer_email\": \"a@example.com\""),
                Trade(1002, "buyerB", "WAIT_SELLER_SEND_GOODS", Order("虚拟卡", 1), ", \"buyer_email\": \"b@example.com\""));
            UC_AccountMain panel = LoggedInPanel(id);
            Find<Button>(panel, "btnAutoSend").PerformClick();
            Assert.True(Pump(() => smtp.ReceivedEmailCount >= 2, 30000), string.Join("\n", Logs(id)));
            Find<Button>(panel, "btnAutoSend").PerformClick();

            var used = new ChargeCard().DataTableToEntity(DbHelper.GetDataTable("SELECT * FROM ChargeCard WHERE IsUsed=1 ORDER BY Id"));
            // Each order got its own code, so the first mail's code was marked used before the
            // second order took stock.
            Assert.Equal(new[] { "1001", "1002" }, used.Select(c => c.OrderNo));
            Assert.Contains(used[0].CardNo, smtp.ReceivedEmail.Single(m => m.ToAddresses[0].Address == "a@example.com").MessageParts[0].BodyData);
            Assert.Contains(used[1].CardNo, smtp.ReceivedEmail.Single(m => m.ToAddresses[0].Address == "b@example.com").MessageParts[0].BodyData);
            // The chat log was never created because chat delivery is off.
            Assert.False(File.Exists(chat));
        }

        [Fact]
        public void StockShortageIsLoggedAndHandsOutNoCodes()
        {
            int id = AddAccount("seller1", 1);
            // One code against an order for two.
            AddProduct(id, "虚拟卡", true, 1);
            StartTaobao(Trade(1001, "buyerA", "WAIT_SELLER_SEND_GOODS", Order("虚拟卡", 2)));
            UC_AccountMain panel = LoggedInPanel(id);
            Find<Button>(panel, "btnAutoSend").PerformClick();
            Assert.True(Pump(() => Logs(id).Any(l => l.Contains("库存不足")), 30000), string.Join("\n", Logs(id)));
            Find<Button>(panel, "btnAutoSend").PerformClick();
            Assert.False(File.Exists(chat));
            // The shortage leaves every code unused: the order is not partly filled.
            Assert.Equal(0L, DbHelper.ExecuteScalar("SELECT COUNT(*) FROM ChargeCard WHERE IsUsed=1"));
        }

        [Fact]
        public void ARefusedSessionIsLoggedAndShipsNothing()
        {
            int id = AddAccount("seller1", 1);
            AddProduct(id, "虚拟卡", true, 1);
            StartTaobao(Trade(1001, "buyerA", "WAIT_SELLER_SEND_GOODS", Order("虚拟卡", 1)));
            UC_AccountMain panel = LoggedInPanel(id);
            // Overwriting the session key makes the server reject the requests.
            panel._LoginParams.SessionKey = "stolen";
            Find<Button>(panel, "btnAutoSend").PerformClick();
            Assert.True(Pump(() => Logs(id).Any(l => l.StartsWith("出错了！")), 30000));
            Find<Button>(panel, "btnAutoSend").PerformClick();
            // The error entry carries the server's Invalid session text, and no trade was shipped.
            Assert.Contains("Invalid session", Logs(id).Single(l => l.StartsWith("出错了！")));
            Assert.DoesNotContain("WAIT_BUYER_CONFIRM_GOODS", File.ReadAllText(data));
        }

        [Fact]
        public void ARefusingChatToolOpensTheChatWindowWithTheBuyer()
        {
            int id = AddAccount("seller2", 1);
            AddProduct(id, "虚拟卡", true, 1);
            // Set before StartTaobao, so the trade file names seller2 while the chat server was
            // started for seller1 and refuses the message.
            seller = "seller2";
            StartTaobao(Trade(1001, "buyerA", "WAIT_SELLER_SEND_GOODS", Order("虚拟卡", 1)));
            UC_AccountMain panel = LoggedInPanel(id);
            Find<Button>(panel, "btnAutoSend").PerformClick();
            // Waits for the chat window that opens when the chat send fails.
            Assert.True(Pump(() => Application.OpenForms.OfType<Form_ShowWangWang>().Any(), 30000), string.Join("\n", Logs(id)));
            Find<Button>(panel, "btnAutoSend").PerformClick();
            Assert.Contains(Logs(id), l => l.StartsWith("旺旺发货失败"));
            Assert.Equal("旺旺：buyerA", Application.OpenForms.OfType<Form_ShowWangWang>().Single().Text);
            Application.OpenForms.OfType<Form_ShowWangWang>().Single().Close();
        }

        [Fact]
        public void AutomaticRatingRatesEachFinishedTradeOnceWithTheSetTypeAndText()
        {
            int id = AddAccount("seller1", 1);
            // 2001 is listed twice and 2003 is not finished, so three finished trades are found,
            // two ratings succeed and the repeat of 2001 fails.
            StartTaobao(
                Trade(2001, "buyerA", "TRADE_FINISHED", Order("虚拟卡", 1)),
                Trade(2002, "buyerB", "TRADE_FINISHED", Order("虚拟卡", 1)),
                Trade(2003, "buyerC", "WAIT_BUYER_CONFIRM_GOODS", Order("虚拟卡", 1)),
                Trade(2001, "buyerA", "TRADE_FINISHED", Order("虚拟卡", 1)));
            UC_AccountMain panel = LoggedInPanel(id);
            Find<Button>(panel, "btnAutoEvaluate").PerformClick();
            // Switching rating on before a type is set is refused and the Tag stays False.
            Assert.Contains(MessageBoxes, m => m.Contains("您还没有设置自动评价方式"));
            Assert.Equal("False", Find<Button>(panel, "btnAutoEvaluate").Tag);

            Find<Button>(panel, "btnAutoEvaluate_Config").PerformClick();
            Form_EvaluateSet set = Application.OpenForms.OfType<Form_EvaluateSet>().Single();
            // Index 1 is stored as EvaluateType 2 and is written to the file as a neutral result.
            Find<ComboBox>(set, "cbEvaluateType").SelectedIndex = 1;
            Find<TextBox>(set, "txtEvaluateContent").Text = "谢谢惠顾";
            Find<TextBox>(set, "txtScanUnEvaluateOrderCycle").Text = "4";
            Find<Button>(set, "btnSave").PerformClick();
            // A cycle of 4 lies outside 5 to 7200, so nothing is saved and EvaluateType stays
            // null.
            Assert.Contains(MessageBoxes, m => m.Contains("5 至 7200"));
            Assert.Null(panel.Account.EvaluateType);
            Find<TextBox>(set, "txtScanUnEvaluateOrderCycle").Text = "5";
            Find<Button>(set, "btnSave").PerformClick();
            Assert.Equal(2L, DbHelper.ExecuteScalar("SELECT EvaluateType FROM Account WHERE Id=@p0", id));

            Find<Button>(panel, "btnAutoEvaluate").PerformClick();
            // Waits for three detection entries, one per finished trade.
            Assert.True(Pump(() => Logs(id).Count(l => l.StartsWith("检测到")) >= 3, 30000), string.Join("\n", Logs(id)));
            Find<Button>(panel, "btnAutoEvaluate").PerformClick();
            Assert.Null(typeof(UC_AccountMain).GetField("timerEvaluate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel));

            string rated = File.ReadAllText(data);
            // Both the neutral result and the set text appear twice in the file.
            Assert.Equal(2, rated.Split(new[] { "\"result\": \"neutral\"" }, StringSplitOptions.None).Length - 1);
            Assert.Equal(2, rated.Split(new[] { "\"content\": \"谢谢惠顾\"" }, StringSplitOptions.None).Length - 1);
            Assert.Equal(2, Logs(id).Count(l => l.StartsWith("评价成功")));
            Assert.Single(Logs(id), l => l.StartsWith("评价失败"));
        }

        public override void Dispose()
        {
            // The SMTP server is stopped before the base disposes the windows and servers.
            smtp.Stop();
            base.Dispose();
        }
    }
}
