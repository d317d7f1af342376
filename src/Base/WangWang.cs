/*
 * Delivers an order's card codes to the buyer through the chat tool's HTTP endpoint. It reuses the
 * codes already tied to the order, or takes and marks new unused ones. Log lines and tips go to
 * the account's form through BeginInvoke, so they can be raised from a worker thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using PRIDEZO.Entity;
using PRIDEZO.Common;
using NorsaTor.Params;

namespace NorsaTor.Base
{
    /// <summary>
    /// Sends the buyer the order's card codes by the chat tool (AliWangWang) at the URL of the setting WangWangApi.
    /// </summary>
    public class WangWang
    {
        /// <summary>
        /// Kept so AppendLog and ShowTip can reach the form.
        /// </summary>
        private DeliveryParam dp;

        public void Send(string ToUserLoginName, string FromUserLoginName, DeliveryParam dp, Product product, string OrderNo, int BuyCount)
        {
            this.dp = dp;
            Account account = dp._UC_AccountMain.Account;

            // the codes are taken as Base.Email takes them: those of the order, else new ones from stock.
            ChargeCard currentCard = new ChargeCard();
            List<ChargeCard> Cards = new List<ChargeCard>();
            // When the order already has codes, they are resent and no new stock is taken.
            if (!currentCard.Load(OrderNo, ref Cards))
            {
                int TotalUnUsedCount = 0;
                // With BuyCount 3 and 2 codes left, Cards.Count 2 < 3, so it logs "3 … 2" and
                // stops without marking anything.
                if (!currentCard.GetTopUnUsedChargeCard(product.Id, BuyCount, ref Cards, ref TotalUnUsedCount) || Cards.Count < BuyCount)
                {
                    string errmsg = string.Format("旺旺发货失败，库存不足！买家拍下{0}件宝贝，库存只有{1}件！宝贝名称：{2}", BuyCount, Cards.Count, product.ProductName);
                    AppendLog(errmsg, null);
                    ShowTip(5000, "快发提示- [www.vendor.example]", errmsg, ToolTipIcon.Error);
                    return;
                }
                // With a notice minimum of 5 and 4 unused left, the tip shows 4. The count is
                // taken before this order's codes are marked.
                if (TotalUnUsedCount < account.NoticeMinimumNumberOfInventory && account.InventoryNotice_Software)
                {
                    ShowTip(5000, "库存不足- [www.vendor.example]", string.Format("宝贝：{0} ；库存卡密已不足{1}件", product.ProductName, TotalUnUsedCount), ToolTipIcon.Error);
                }
                // Tying the codes to OrderNo lets a later call for the same order find them
                // through Load.
                ChargeCard.UpdateUsed(ToUserLoginName, OrderNo, Cards.Select(c => c.Id).ToList());
            }

            // The message holds the full title and order number, then one "卡号… 密码…" line per code,
            // then the product remark.
            string message = string.Format("您好！您购买的宝贝“{0}”已发货，订单编号：{1}\r\n{2}\r\n{3}", product.ProductFullName, OrderNo, Cards.ToStr("\r\n"), product.ProductRemark);
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.UploadValues(Config.GetConfig("WangWangApi"), new NameValueCollection() { { "from", FromUserLoginName }, { "to", ToUserLoginName }, { "message", message } });
                }
                AppendLog(string.Format("旺旺发货成功！买家：{0}；订单编号：{1}；宝贝：{2}", ToUserLoginName, OrderNo, product.ProductName), null);
            }
            catch (Exception err)
            {
                // the chat tool refused or is not running: the seller talks to the buyer in the chat window.
                AppendLog(string.Format("旺旺发货失败！买家：{0}；订单编号：{1}；错误提示：{2}", ToUserLoginName, OrderNo, err.Message), message);
                try
                {
                    // OpenWangWang runs on the form's thread; if the form can't take the call, the
                    // exception is dropped.
                    dp._UC_AccountMain.BeginInvoke(new Action<string>(dp._UC_AccountMain.OpenWangWang), ToUserLoginName);
                }
                catch { }
            }
        }

        // write application log.
        private void AppendLog(string text, string remark)
        {
            try
            {
                // Exceptions from BeginInvoke are dropped, so logging can't break delivery.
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
