/*
 * Sends a buyer the card codes for an order by email, but only for products flagged to send cards.
 * Send picks the card records for the order, fills a configured HTML template and starts a new
 * thread running SendByEmail. Send stores the order details in instance fields that SendByEmail
 * reads after the thread starts, so each instance should serve one order, and TaobaoDelivery
 * creates a new one per trade. Cards are first looked up by order number, so a repeated call for
 * the same order reuses the cards already assigned instead of drawing new stock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIDEZO.Entity;
using PRIDEZO.Common.Inform;
using NorsaTor.Params;
using PRIDEZO.Common;
using NorsaTor.UserControls;
using System.Threading;
using System.Windows.Forms;

namespace NorsaTor.Base
{
    public class Email
    {
        /// <summary>
        /// These fields carry one order from Send to SendByEmail on the worker thread; a second
        /// Send on the same instance would replace them before the first thread reads them.
        /// </summary>
        private List<InformReceiver> MessageReceiver { get; set; } //the receiver of the email.

        private DeliveryParam dp;

        private Product CurrentProduct { get; set; } // current product.

        private string OrderNo { get; set; } // the order no of current order.

        private SendArgs args { get; set; }  // the eamil send args.

        private int BuyCount { get; set; } // buy count for current order.

        /// <summary>
        /// send the email message.
        /// </summary>
        /// <param name="MessageReceiver"></param>
        /// <param name="product"></param>
        public void Send(List<InformReceiver> MessageReceiver, DeliveryParam dp, Product product, string OrderNo, int BuyCount)
        {
            // Products not set to send cards get no email, and nothing is stored or logged.
            if (!product.IsSendCard)
                return;

            this.MessageReceiver = MessageReceiver;
            this.dp = dp;
            this.CurrentProduct = product;
            this.OrderNo = OrderNo;
            this.BuyCount = BuyCount;

            // set args.
            Account account = dp._UC_AccountMain.Account;

            // The seller gets a copy only when the copy switch is on and the account has an
            // address; otherwise CCReceiver stays null.
            List<EmailReceiver> CCReceiver = null;
            if(account.Inform_CopyToMe && !string.IsNullOrEmpty(account.Email))
                CCReceiver = new List<EmailReceiver>() { new EmailReceiver(account.Email, account.AccountName) };

            // AccountType 1 selects the first marketplace name and any other value selects the
            // second; the title is both the subject and the {title} value.
            string title = String.Format("您在{0}网上购买的商品已发货：{1}",account.AccountType==1?"淘宝":"拍拍" , product.ProductFullName);

            string content = PRIDEZO.Common.Config.GetConfig("EmailTemplate");

            ChargeCard currentCard= new ChargeCard();
            List<ChargeCard> Cards = new List<ChargeCard>();
            // A found record means this order already received cards, so the stock block is
            // skipped and Cards holds those earlier cards, which are sent again.
            if (!currentCard.Load(OrderNo, ref Cards))//如果没有处理过该编号的，那么就给其发卡。（防止多次进入了这个方法。且能够成功处理订单。）
            {
                // check the inventory number.
                int TotalUnUsedCount = 0;
                // Fills Cards and the total unused count for the product; a false result aborts
                // with a log and tip before anything is marked used.
                if (!currentCard.GetTopUnUsedChargeCard(product.Id, BuyCount,ref Cards,ref TotalUnUsedCount))
                {
                    string errmsg = string.Format("邮箱发货失败，库存不足！买家拍下{0}件宝贝，库存只有{1}件！宝贝名称：{2}", BuyCount, Cards.Count, product.ProductName);
                    AppendLog(errmsg, null);
                    ShowTip(5000, "快发提示- [www.vendor.example]", errmsg, ToolTipIcon.Error);
                    return;
                }
                // Getting fewer cards than ordered also aborts before any card is marked used, so
                // a shortage never consumes part of the stock.
                if (Cards.Count < BuyCount)
                {
                    string errmsg = string.Format("邮箱发货失败，库存不足！买家拍下{0}件宝贝，库存只有{1}件！宝贝名称：{2}", BuyCount, Cards.Count, CurrentProduct.ProductName);
                    AppendLog(errmsg, null);
                    ShowTip(5000, "快发提示- [www.vendor.example]", errmsg, ToolTipIcon.Error);
                    return;
                }
                // Trims from the end down to exactly BuyCount: with 5 cards and BuyCount 2,
                // indices 4, 3 and 2 are removed, leaving the first two.
                if (Cards.Count > BuyCount)
                {
                    for (int i = Cards.Count - 1; i >= BuyCount; i--)
                    {
                        Cards.RemoveAt(i);
                    }
                }
                // the codes taken go to this order, so they are not taken again.
                ChargeCard.UpdateUsed(MessageReceiver.ToString(';'), OrderNo, Cards.Select(c => c.Id).ToList());
                // The count was read before this order's cards were marked; with a threshold of 10
                // and 8 unused cards, the low-stock tip is shown.
                if (TotalUnUsedCount < dp._UC_AccountMain.Account.NoticeMinimumNumberOfInventory
                    && dp._UC_AccountMain.Account.InventoryNotice_Software)
                {
                    ShowTip(5000, "库存不足- [www.vendor.example]", string.Format("宝贝：{0} ；库存卡密已不足{1}件", CurrentProduct.ProductName, TotalUnUsedCount), ToolTipIcon.Error);
                }

            }

            // A failed replacement is swallowed, leaving the body as far as it got; {cardstr}
            // takes all cards through Cards.ToStr with an HTML line break, the two single-card
            // placeholders take currentCard's fields.
            try
            {
            content = content.Replace("{title}", title);
            content = content.Replace("{cardstr}", Cards.ToStr("<br />"));
            content = content.Replace("{charcardno}", currentCard.CardNo);
            content = content.Replace("{charcardpassword}", currentCard.CardPassword);
            content = content.Replace("{remark}", product.ProductRemark);
            content = content.Replace("{productfullname}", product.ProductFullName);
            }
            catch { }
            // Sender, login, password and SMTP server all come from the account, so each account
            // sends from its own mailbox.
            args = new EmailArgs()
            {
                Receiver = MessageReceiver,
                CCReceiver = CCReceiver,
                Subject = title,
                Content = content,
                SenderEmail = account.Inform_SenderEmail,
                SenderName = account.Inform_SenderName,
                SenderUserLoginName = account.Inform_SenderUserLoginName,
                SenderUserPassword = account.Inform_SenderUserPassword,
                ServerUrl = account.Inform_SenderSMTPServerUrl
            };


            // send.
            Thread th = new Thread(SendByEmail);
            // Send returns before the mail goes out; the result reaches the user only through the
            // log and tip posted by SendByEmail.
            th.Start();
             
        }

        // send process.
        private void SendByEmail()
        {
            PRIDEZO.Common.Inform.Email email = new PRIDEZO.Common.Inform.Email();
            // SendAndSave gets the stored args and the account id; on failure any ErrorMsgs are
            // joined into the log and tip text.
            if (!email.SendAndSave(args, dp._UC_AccountMain.Account.Id, true))
            {
                List<string> errmsgs = email.ErrorMsgs;
            string logtext =  string.Format("邮件发货失败！商品：{0}；订单编号：{1}；收件人：{2}；错误提示：{3}",CurrentProduct.ProductName,OrderNo, args.Receiver.ToString(';'), errmsgs == null ? "" : errmsgs.ToString("；"));
            AppendLog(logtext,null);
            ShowTip(5000, "快发提示- [www.vendor.example]", logtext, ToolTipIcon.Error);
            }
            else{
            string logtext =  string.Format("邮件发货成功！订单编号：{0}；收件人：{1}；商品：{2}；", OrderNo, args.Receiver.ToString(';'), CurrentProduct.ProductName);
            AppendLog(logtext,null);
            }
        }

        // write application log.
        private void AppendLog(string text, string remark)
        {
            // Posted with BeginInvoke because this also runs on the send thread; a failure to post
            // is ignored.
            try
            {
                dp._UC_AccountMain.BeginInvoke(new AppendLogHandler(dp._UC_AccountMain.AppendLog), text, remark);
            }
            catch { }
        }

        // show the tip.
        private void ShowTip(int Timeout, string Title, string Text, ToolTipIcon _ToolTipIcon)
        {
            try
            {
                dp._UC_AccountMain.BeginInvoke(new ShowTipHandler(dp._UC_AccountMain.ShowTip), Timeout, Title, Text, _ToolTipIcon);
            }
            catch { }
        }

    }
}
