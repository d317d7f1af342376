/*
 * Finds paid orders that are waiting for shipment on the marketplace and ships them from local
 * charge-card stock, one page of results at a time. Run wraps Run2, which stores the parameter and
 * its account in fields so that the logging, tip and email helpers can reach them. For each
 * single-item order that passes the stock, quantity-limit and blacklist checks, it reserves unused
 * cards, sends a consign request whose logistics note can carry the card text, and records the
 * result. After a successful consign it marks the cards used and may email the buyer. Orders that
 * are skipped go into dp.AbnormalOrders, and a stock shortage or an empty page ends the whole
 * scan.
 */
using NorsaTor.Base;
using NorsaTor.Params;
using NorsaTor.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PRIDEZO.Entity;
using System.Xml.Linq;
using System.Threading;
using PRIDEZO.Common;
using System.Collections;
using System.Net.Mail;

namespace NorsaTor.Threads
{
    /// <summary>
    /// Runs one delivery scan for one account; state lives in the fields set at the start of Run2,
    /// so a single instance serves one scan at a time.
    /// </summary>
    public class PaipaiDelivery : Delivery
    {
        /// <summary>
        /// Set by Run2 before any logging; AppendLog and ShowTip dereference it, so they must not
        /// run before Run2.
        /// </summary>
        private DeliveryParam dp;
        /// <summary>
        /// The account taken from dp's account control; it supplies scan windows, delivery flags
        /// and email settings throughout the scan.
        /// </summary>
        private Account account;

        /// <summary>
        /// Entry point: any exception escaping Run2, including those thrown by the paging-loop
        /// condition, is logged here instead of reaching the caller's thread.
        /// </summary>
        public void Run(DeliveryParam dp)
        {
            try
            {
                Run2(dp);
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex, "PaipaiDelivery线程出错！");
            }
        }

        private void Run2(DeliveryParam dp)
        {
            // Both fields must be assigned before the first AppendLog or ShowTip call, because
            // those helpers read dp.
            this.dp = dp;
            account = dp._UC_AccountMain.Account;

            IDictionary<String,String> parameter = new Dictionary<String,String>();
            if (dp.IsFirst) 
            {
                // The first scan looks back a whole number of days from midnight, so a setting of
                // 3 starts the window at 00:00:00 three days ago rather than at the current time.
                DateTime beginTime = DateTime.Now.AddDays(-account.ScanUnDeliveryOrder_First_Days);
                parameter.Add("timeBegin", beginTime.ToString("yyyy-MM-dd 00:00:00"));
            } 
            else
            {
                // Later scans use a short rolling window in minutes with a full timestamp, so each
                // run only rechecks recently paid orders.
                DateTime beginTime = DateTime.Now.AddMinutes(-account.ScanUnDeliveryOrder_SecondMore_Minute);
                parameter.Add("timeBegin", beginTime.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            parameter.Add("dealState","DS_WAIT_SELLER_DELIVERY");
            parameter.Add("timeType", "PAY");
            // The end of the window is three days in the future, so every order paid up to now
            // falls inside it.
            parameter.Add("timeEnd", DateTime.Now.AddDays(3).ToString("yyyy-MM-dd HH:mm:ss"));
            parameter.Add("listItem" , "1");
            parameter.Add("pageSize" , "10");
            parameter.Add("orderDesc" ,"0");

            PaipaiApi api = new PaipaiApi();

            int currentPage = 1;
            XDocument response = null;

            do
            {
                // Dictionary.Add throws on a duplicate key, so the page key is added on page 1 and
                // overwritten through the indexer on later pages.
                if (currentPage == 1)
                {
                    parameter.Add("pageIndex", currentPage.ToString());
                }
                else
                {
                    parameter["pageIndex"] = currentPage.ToString();
                }
                try
                {
                    response = api.SellerSearchDealList(account, parameter);
                    // An error element from the API stops paging entirely; orders on the remaining
                    // pages wait for the next run.
                    if (response.Element("error_response") != null)
                    {
                        XElement error = response.Element("error_response");
                        String msg = String.Format("出错了！错误提示：{0} ；错误代码：{1} ；", 
                            error.Element("msg").Value + "   " + error.Element("sub_code").Value,
                            error.Element("code").Value);
                        AppendLog(msg, null);
                        break;
                    }
                }
                catch
                {
                    // Any exception from the call or from reading the response lands here,
                    // including a null response, and it also stops paging.
                    AppendLog("连接拍拍服务器失败！", null);
                    ShowTip(5000, "无法检测订单！", "连接拍拍服务器失败，请检查您的网络是否畅通，或者是否已掉线，或者已退出登录！", ToolTipIcon.Error);
                    break;
                }

                int count = 0;

                try
                {
                    // When the deal list is missing, count stays 0, which leads to the early
                    // return below.
                    if (response.Element("sellerSearchDealList") != null && response.Element("sellerSearchDealList").Element("dealList") != null
                        && response.Element("sellerSearchDealList").Element("dealList").Elements("dealInfo") != null)
                    {
                        var trades1 = response.Element("sellerSearchDealList").Element("dealList").Elements("dealInfo");
                        count = 0;
                        foreach (var item in trades1)
                            count++;
                    }
                    else
                    {
                        count = 0;
                    }
                }
                catch
                {
                    AppendLog("未检测到待发货订单！", null);
                    break;
                }

                {
                    AppendLog(String.Format("检测到{0}个未发货订单！", count), null);
                    // This is a return, not a break, so a page with no deals ends the whole scan
                    // and the loop condition is never evaluated for it.
                    if (count == 0) return;

                    IEnumerable<XElement> trades = null;
                    try
                    {
                        trades = response.Element("sellerSearchDealList").Element("dealList").Elements("dealInfo");
                    }
                    catch
                    {
                        trades = null;
                    }
                    if (trades != null)
                        foreach (var trade in trades)
                        {
                            string OrderNo = trade.Element("dealCode").Value;
                            String Buyer = trade.Element("buyerUin").Value;
                            String buyerName = trade.Element("buyerName").Value;

                            // Orders already recorded as abnormal are passed over without any log,
                            // so a skipped order is reported once for as long as this dp keeps its
                            // list.
                            if (!dp.AbnormalOrders.Exists(p => p.OrderNo == OrderNo))
                            {
                                // Each order that is processed waits three seconds first, so a
                                // page of ten new orders takes at least thirty seconds.
                                Thread.Sleep(3000);

                                String productName = null;
                                var itemList = trade.Element("itemListNew").Elements("itemInfo");
                                int itemListCount = 0;
                                foreach (var item in itemList)
                                {
                                    itemListCount++;
                                }

                                // Only deals with exactly one item line are shipped; deals with
                                // zero or several lines are recorded as abnormal with a
                                // placeholder product name.
                                if (itemListCount != 1)
                                {
                                    String suMsg = String.Format("已跳过订单：{0}！订单包含{1}件商品！", OrderNo, itemListCount);
                                    AppendLog(suMsg, "订单编号：" + OrderNo);
                                    ShowTip(5000, "已跳过订单", suMsg, ToolTipIcon.Warning);
                                    this.dp.AbnormalOrders.Add(new Order() { OrderNo = OrderNo, Buyer_Nick = Buyer, ProductFullName = "[多件商品]", Remark = suMsg });
                                    continue;
                                }

                                // The trimmed item name is the key used to find the local product
                                // for this account.
                                productName = trade.Element("itemListNew").Element("itemInfo").Element("itemName").Value.Trim();

                                PRIDEZO.Entity.Product product = new PRIDEZO.Entity.Product();
                                if (!product.LoadByProductFullName(this.account.Id, productName))
                                {
                                    string em = string.Format("已跳过订单，库存中无此宝贝！名称：{0}；买家：{2}；订单编号：{1}",
                                        productName, OrderNo, Buyer);
                                    AppendLog(em, null);
                                    this.dp.AbnormalOrders.Add(new Order() { OrderNo = OrderNo, Buyer_Nick = Buyer, ProductFullName = productName, Remark = em });
                                    continue;
                                }

                                // The ordered quantity drives both the limit check and how many
                                // cards are reserved.
                                int countOfQuantity = trade.Element("itemListNew").Element("itemInfo").Element("itemDealCount").Value.ToInt();
                                if (countOfQuantity > product.MaxBuyLimit)
                                {
                                    string em = string.Format("已跳过订单，超过购买数量上限，宝贝：{0}；买家：{2}；订单编号：{1}；", productName, OrderNo, Buyer);
                                    AppendLog(em, String.Format("购买数量：{0}；本地设置上限：{1}", countOfQuantity, product.MaxBuyLimit));
                                    this.dp.AbnormalOrders.Add(new Order() { OrderNo = OrderNo, Buyer_Nick = Buyer, ProductFullName = productName, Remark = em });
                                    ShowTip(5000, "已跳过订单", em, ToolTipIcon.Warning);
                                    continue;
                                }

                                PRIDEZO.Entity.BlackList bl = new PRIDEZO.Entity.BlackList();
                                // A buyer found in this account's blacklist is skipped even when
                                // stock is available.
                                if (bl.Load(account.Id, Buyer))
                                {
                                    string em = String.Format("已跳过订单，买家在黑名单列表中！买家：{0}；名称：{1}；订单编号：{2}", Buyer, productName, OrderNo);
                                    AppendLog(em, null);
                                    this.dp.AbnormalOrders.Add(new Order() { OrderNo = OrderNo, Buyer_Nick = Buyer, ProductFullName = productName, Remark = em });
                                    ShowTip(5000, "已跳过订单", em, ToolTipIcon.Warning);
                                    continue;
                                }

                                int totalUnUsedCount = 0;
                                List<PRIDEZO.Entity.ChargeCard> cards = new List<PRIDEZO.Entity.ChargeCard>();
                                // Fills cards with unused codes for the product and reports how
                                // many are left in totalUnUsedCount. A false result ends
                                // the entire scan, not only this order, so the remaining orders
                                // wait for the next run.
                                if (!new PRIDEZO.Entity.ChargeCard().GetTopUnUsedChargeCard(product.Id, countOfQuantity, ref cards, ref totalUnUsedCount))
                                {
                                    String m = "备注发货失败，库存不足！宝贝名称：" + product.ProductName;
                                    AppendLog(m, null);
                                    ShowTip(5000, "快发提示- [www.deliverytool.example]", m, ToolTipIcon.Error);
                                    return;
                                }

                                //库存充足
                                if (cards == null)
                                {
                                    String m = "获取本地卡密失败";
                                    AppendLog(m, null);
                                    ShowTip(5000, "快发提示- [www.deliverytool.example]", m, ToolTipIcon.Error);
                                    return;
                                }

                                // A partial card set also ends the whole scan rather than shipping
                                // fewer codes.
                                if (cards.Count < countOfQuantity)
                                {
                                    String m = String.Format("备注发货失败，库存不足！买家拍下{0}件宝贝，库存只有{1}件！宝贝名称：{2}", countOfQuantity, cards.Count, product.ProductName);
                                    AppendLog(m, null);
                                    ShowTip(5000, "快发提示- [www.deliverytool.example]", m, ToolTipIcon.Error);
                                    return;
                                }

                                if (cards.Count > countOfQuantity)
                                {
                                    // Only the first countOfQuantity cards are kept; for example,
                                    // 5 cards with a quantity of 3 removes indexes 4 and 3.
                                    for (int i = cards.Count - 1; i >= countOfQuantity; i--)
                                    {
                                        cards.RemoveAt(i);
                                    }
                                }

                                //提醒本地库存卡密不多
                                if (totalUnUsedCount < account.NoticeMinimumNumberOfInventory && account.InventoryNotice_Software)
                                {
                                    // The warning uses totalUnUsedCount as reported before these
                                    // cards are marked used, and it appears only when the software
                                    // notice flag is on.
                                    ShowTip(5000, "库存卡密已不多- [www.deliverytool.example]", String.Format("宝贝：{0} ；库存卡密已不足{1}件", product.ProductName, totalUnUsedCount), ToolTipIcon.Error);
                                }

                                var param = new Dictionary<String, String>();
                                param.Add("dealCode", OrderNo);
                                param.Add("arriveDays", "1");
                                // Virtual products consign with the logistics name "NO", while
                                // physical ones get a random seven-digit tracking number (Next
                                // excludes the upper bound, so 1000000 to 9999998).
                                if (product.IsVirtual)
                                {
                                    param.Add("logisticsName", "NO");
                                }
                                else
                                {
                                    param.Add("logisticsName", "DeliveryTool.example");
                                    param.Add("logisticsCode", new Random().Next(1000000, 9999999).ToString());
                                }

                                String remark = null;
                                // This branch is reached when the quantity is 0: the checks above
                                // pass and trimming empties the list, so only the fixed text is
                                // sent.
                                if (cards == null || cards.Count == 0)
                                {
                                    remark = "本次发货由【快发自动发货软件】提供";
                                    param.Add("logisticsDesc", remark);
                                }
                                else
                                {
                                    if (this.account.RemarkDelivery)
                                    {
                                        // With remark delivery on, the note starts with the card
                                        // text built by ToStr and ends with the fixed suffix;
                                        // otherwise it carries only the fixed text.
                                        remark = cards.ToStr<ChargeCard>(" ") + " -本次发货由【快发自动发货软件】提供";
                                    }
                                    else
                                    {
                                        remark = "本次发货由【快发自动发货软件提供】";
                                    }

                                    // The note is cut to 100 characters, so a 130-character card
                                    // string loses its last 30 characters and any suffix after
                                    // them.
                                    if (remark.Length > 100)
                                    {
                                        remark = remark.Substring(0, 100);
                                    }

                                    param.Add("logisticsDesc", remark);
                                }

                                // With a null response the order moves on without marking cards
                                // used, so the same cards stay available for a retry.
                                XDocument response2 = api.SellerConsignDealItem(this.account, param);
                                if (response2 == null)
                                {
                                    String m = "发货失败，请检查您的网站是否畅通！提示信息：";
                                    AppendLog(m, null);
                                    ShowTip(5000, "发货失败", m, ToolTipIcon.Error);
                                    continue;
                                }
                                bool isSuccess = false;
                                try
                                {
                                    // Success requires an errorCode element whose value is exactly
                                    // "0"; a missing element throws and counts as failure.
                                    isSuccess = response2.Element("sellerConsignDealItem").Element("errorCode").Value == "0";
                                }
                                catch
                                {
                                    isSuccess = false; 
                                }

                                if (isSuccess)
                                {
                                    String m = String.Format("发货成功{3}！买家：{0}；订单编号：{1}；宝贝：{2}",
                                        Buyer, OrderNo, product.ProductName, this.account.RemarkDelivery ? "，备注发货成功" : string.Empty);
                                    AppendLog(m, null);

                                    if (this.account.RemarkDelivery)
                                    {
                                        // Status 1 records a successful remark delivery; the
                                        // failure branch saves the same record with Status 0.
                                        RemarkInform inform = new RemarkInform()
                                        {
                                            AccountId = this.account.Id,
                                            AddTime = DateTime.Now,
                                            Receiver = Buyer,
                                            Remark = "买家昵称：" + buyerName,
                                            Subject = remark,
                                            Status = 1
                                        };

                                        if (inform.Save() == -1)
                                        {
                                            AppendLog("发货成功，但备注保存失败", Buyer);
                                        }
                                    }


                                    // Cards are marked used only after a successful consign,
                                    // tagged with the buyer and the order number.
                                    List<int> ids = new List<int>() { };
                                    foreach (ChargeCard item in cards)
                                    {
                                        ids.Add(item.Id);
                                    }
                                    if (!PRIDEZO.Entity.ChargeCard.UpdateUsed(Buyer, OrderNo, ids))
                                    {
                                        String cc = null;
                                        foreach (ChargeCard card in cards)
                                        {
                                            // Concatenating onto a null string starts from empty,
                                            // so two cards give "A;B;" in the log.
                                            cc += card.CardNo + ";";
                                        }
                                        m = String.Format("更新卡密状态失败，订单编号：{0}  卡号：{1}", OrderNo, cc);
                                        AppendLog(m, null);
                                    }

                                    //Email发货
                                    if (account.AccountEmailDelivery || account.MessageBoxEmailDelivery)
                                    {
                                        // Without an SMTP server setting, email delivery is
                                        // skipped with a warning, but the order is already shipped
                                        // and its cards are marked used.
                                        if (String.IsNullOrEmpty(account.Inform_SenderSMTPServerUrl))
                                        {
                                            m = "无法进行邮箱发货！您还没有设置发信邮箱！请点击“选项”菜单 ->“邮件配置”进行设置！";
                                            AppendLog(m, null);
                                            ShowTip(10000, "邮件发货失败", m, ToolTipIcon.Error);
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // The result is a semicolon-separated list that may
                                                // be null or empty when no address was found.
                                                String recvEmails = GetBuyerEmailsFromXML(trade);
                                                if (!String.IsNullOrEmpty(recvEmails))
                                                {
                                                    List<PRIDEZO.Common.Inform.InformReceiver> recvList = new List<PRIDEZO.Common.Inform.InformReceiver>();
                                                    foreach (String recv in recvEmails.Split(';'))
                                                    {
                                                        recvList.Add(new PRIDEZO.Common.Inform.InformReceiver(recv, null));
                                                    }
                                                    NorsaTor.Base.Email email = new NorsaTor.Base.Email();
                                                    email.Send(recvList, dp, product, OrderNo, countOfQuantity);
                                                    // This continue only skips the "no email" log below,
                                                    // since nothing else follows for this order.
                                                    continue;
                                                }
                                                m = "邮件发货失败！买家没有Email帐号！";
                                                AppendLog(m, null);
                                            }
                                            catch (Exception ex)
                                            {
                                                // Email failures are logged to the log file only,
                                                // not to the UI, and do not affect the shipment.
                                                Log.WriteLog(ex, "");
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The error message and code from the consign response are
                                    // shown to the user and written with the order details.
                                    var resp = response2.Element("sellerConsignDealItem");
                                    String tips = resp.Element("errorMessage").Value + ";errorCode" + resp.Element("errorCode").Value;
                                    String tips2 = String.Format("宝贝：{0}；订单号：{1}；买家：{2}", product.ProductName, OrderNo, Buyer);
                                    AppendLog("发货失败，备注发货失败：" + tips, tips2);
                                    ShowTip(5000, "发货失败", tips + "\r\n" + tips2, ToolTipIcon.Error);

                                    if (this.account.RemarkDelivery)
                                    {
                                        RemarkInform inform = new RemarkInform()
                                        {
                                            AccountId = this.account.Id,
                                            AddTime = DateTime.Now,
                                            Receiver = Buyer,
                                            Remark = "买家昵称：" + buyerName,
                                            Subject = remark,
                                            Status = 0
                                        };

                                        if (inform.Save() == -1)
                                        {
                                            AppendLog("发货失败，并且备注保存失败", Buyer);
                                        }
                                    }
                                }
                            }
                        }
                }

                // Paging continues while the returned pageIndex is below pageTotal; for example,
                // index 1 of 3 leads to page 2 with currentPage set to 2.
                currentPage++;
            } while (Int32.Parse(response.Element("sellerSearchDealList").Element("pageIndex").Value) 
                < Int32.Parse(response.Element("sellerSearchDealList").Element("pageTotal").Value));
        }

        /// <summary>
        /// Builds the recipient list from a mailbox derived from the buyer's number plus any
        /// addresses found in the buyer's remark. With no remark it returns the derived address, or
        /// null, whatever the flags say. Otherwise it joins the derived address (when account email
        /// delivery is on) and the remark addresses (when message-box delivery is on) with ';' and
        /// trims stray separators. For example, with both flags on, a valid derived address A and
        /// remark addresses B and C give "A;B;C".
        /// </summary>
        private String GetBuyerEmailsFromXML(XElement trade)
        {
            String BuyersEmail = null;
            String BuyerRemark = null;
            String Receivers = null;

            try
            {
                BuyersEmail = trade.Element("buyerUin").Value + "@qq.com";
                // An address that fails Main.IsEmail is dropped, but the remark addresses can
                // still be used.
                if (!Main.IsEmail(BuyersEmail)) BuyersEmail = null;

                try
                {
                    BuyerRemark = trade.Element("buyerRemark").Value;
                }
                catch
                {
                    // A missing buyerRemark element counts as an empty remark.
                    BuyerRemark = String.Empty;
                }
                if (String.IsNullOrEmpty(BuyerRemark))
                {
                    if (String.IsNullOrEmpty(BuyersEmail))
                    {
                        return null;
                    }

                    return BuyersEmail;
                }

                List<String> EmailsFromText = EmailInform.GetEmailsFromText(BuyerRemark);
                String ReceiversFromText = EmailsFromText.ToString<String>(";");

                if (account.AccountEmailDelivery)
                {
                    // Appending null to a null string yields an empty string, so an invalid
                    // derived address leaves Receivers empty rather than null.
                    Receivers += BuyersEmail;
                }
                if (account.MessageBoxEmailDelivery)
                {
                    Receivers = Receivers + ";" + ReceiversFromText;
                }
                // Trimming removes the leading ';' that appears when only the remark addresses are
                // used.
                Receivers = Receivers.Trim(';');
            }
            catch
            {
                // Any failure here is logged per order and returns whatever Receivers held at that
                // point.
                String msg = String.Format("Email发货失败！无法获取订单的Email帐号。买家：{0}；订单编号：{1}",
                    trade.Element("buyerName").Value, trade.Element("dealCode").Value);
                AppendLog(msg, null);
            }

            return Receivers;
        }

        private void AppendLog(String text, String remark)
        {
            try
            {
                // BeginInvoke queues the log call on the UI thread and returns at once; any
                // exception, such as a control without a handle, is swallowed so that logging
                // never stops the scan.
                dp._UC_AccountMain.BeginInvoke(new AppendLogHandler(dp._UC_AccountMain.AppendLog), text, remark);
            }
            catch { }
        }

        private void ShowTip(int Timeout, String Title, String Text, ToolTipIcon _ToolTipIcon)
        {
            try
            {
                // Tips are marshalled to the UI thread in the same asynchronous,
                // exception-swallowing way as the log.
                dp._UC_AccountMain.BeginInvoke(new ShowTipHandler(dp._UC_AccountMain.ShowTip),
                    Timeout, Title, Text, _ToolTipIcon);
            }
            catch { }
        }
    }
}
