/*
 * Rates finished Taobao trades as the seller for one account and reports to that account's panel.
 * Run wraps Run2 so that any exception is logged instead of escaping. Run2 stores the
 * EvaluateParam in ep, and AppendLog and ShowTip then use it to queue text onto the panel with
 * BeginInvoke. The loop fetches pages of ten unrated trades, drops those already in
 * ep.AbnormalOrders and sends one rating request per trade, one second apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using PRIDEZO.Entity;
using PRIDEZO.Common;
using Top.Api;
using Top.Api.Request;
using NorsaTor.Params;

namespace NorsaTor.Threads
{
    /// <summary>
    /// Pages through the seller's finished trades that the seller has not rated, and rates each with the account's
    /// rating type and text. A refused rating goes into AbnormalOrders and is not tried again.
    /// </summary>
    public class TaobaoEvaluate
    {
        /// <summary>
        /// Indexed by Account.EvaluateType: 1 is good, 2 neutral, 3 bad, and index 0 gives a null
        /// Result.
        /// </summary>
        private static readonly string[] Results = { null, "good", "neutral", "bad" };
        /// <summary>
        /// Run2 sets this at its start, and AppendLog and ShowTip read it, so they can only work
        /// after Run2 has begun.
        /// </summary>
        private EvaluateParam ep;

        public void Run(EvaluateParam ep)
        {
            try
            {
                // Anything not caught inside Run2, such as a reply missing an expected element, is
                // logged here and ends the run.
                Run2(ep);
            }
            catch (Exception err)
            {
                Log.WriteLog(err, "TaobaoEvaluate线程出错！");
            }
        }

        private void Run2(EvaluateParam ep)
        {
            this.ep = ep;
            Account CurrentAccount = ep._UC_AccountMain.Account;
            // The server URL comes from the TApi setting, and the key and secret come from the
            // account.
            ITopClient client = new DefaultTopClient(Config.GetConfig("TApi"), CurrentAccount.TaobaoLoginParams_AppKey, CurrentAccount.TaobaoLoginParams_AppSecret);

            // a trade finishes long after it is created, so every run looks back the first-run days; rated trades drop out by their rate status.
            TradesSoldGetRequest request1 = new TradesSoldGetRequest();
            request1.Fields = "tid,buyer_nick,status,orders.title";
            // For example, with ScanUnDeliveryOrder_First_Days = 7, each run asks for trades
            // created from seven days ago up to now.
            request1.StartCreated = DateTime.Now.AddDays(-CurrentAccount.ScanUnDeliveryOrder_First_Days);
            request1.EndCreated = DateTime.Now;
            request1.Status = "TRADE_FINISHED";
            request1.RateStatus = "RATE_UNSELLER";
            request1.PageSize = 10;
            // With this set, the reply carries has_next, which is what ends the do-while loop.
            request1.UseHasNext = true;

            XDocument doc = null;
            long PageIndex = 1;
            do
            {
                request1.PageNo = PageIndex;
                try
                {
                    // A failure to reach the server or to parse the reply ends the whole run with
                    // a log line and a tray tip; an error_response ends it with a log line only.
                    doc = XDocument.Parse(client.Execute(request1, ep._LoginParams.SessionKey).Body);
                    XElement error_response = doc.Element("error_response");
                    if (error_response != null)
                    {
                        AppendLog(string.Format("出错了！ 错误提示：{0} 错误代码：{1}", (string)error_response.Element("msg"), (string)error_response.Element("code")), null);
                        return;
                    }
                }
                catch
                {
                    AppendLog("连接淘宝服务器失败！", null);
                    ShowTip(5000, "无法检测订单！", "连接淘宝服务器失败，请检查您的网络是否畅通，或者是否已掉线，或者已退出登录！", ToolTipIcon.Error);
                    return;
                }

                // A page with no trades has no trades element, and that case becomes an empty
                // list.
                XElement trades = doc.Element("trades_sold_get_response").Element("trades");
                // Trades whose tid is already in AbnormalOrders are dropped, so a refused rating
                // is not retried in this run or in later runs that share the same EvaluateParam.
                List<XElement> waiting = trades == null ? new List<XElement>() : trades.Elements("trade").Where(t => !ep.AbnormalOrders.Exists(p => p.OrderNo == t.Element("tid").Value)).ToList();
                AppendLog(string.Format("检测到{0}个待评价订单！", waiting.Count), null);

                // Worked example: page 1 holds 10 trades, 8 are rated and 2 refused. rated is 8,
                // so page 1 is read again. Once that page shows only the 2 refused trades, the
                // filter drops them, rated stays 0 and PageIndex moves to 2.
                int rated = 0;
                foreach (XElement trade in waiting)
                {
                    Thread.Sleep(1000);
                    long OrderNo = long.Parse(trade.Element("tid").Value);
                    string Buyer_Nick = trade.Element("buyer_nick").Value;
                    TraderateAddRequest rateRequest = new TraderateAddRequest() { Tid = OrderNo, Role = "seller", Result = Results[CurrentAccount.EvaluateType.Value], Content = CurrentAccount.EvaluateContent };
                    string errmsg = null;
                    try
                    {
                        XDocument response = XDocument.Parse(client.Execute(rateRequest, ep._LoginParams.SessionKey).Body);
                        if (response.Element("traderate_add_response") == null)
                            errmsg = (string)response.Element("error_response").Element("sub_msg") ?? (string)response.Element("error_response").Element("msg");
                    }
                    catch (Exception err)
                    {
                        errmsg = err.Message;
                    }
                    if (errmsg == null)
                    {
                        rated++;
                        AppendLog(string.Format("评价成功！买家：{0}；订单编号：{1}", Buyer_Nick, OrderNo), null);
                    }
                    else
                    {
                        string rmsg = string.Format("评价失败！买家：{0}；订单编号：{1}；错误提示：{2}", Buyer_Nick, OrderNo, errmsg);
                        AppendLog(rmsg, null);
                        // The refused trade is stored with its message, so the filter above passes
                        // over it from now on.
                        ep.AbnormalOrders.Add(new Order() { OrderNo = OrderNo.ToString(), Buyer_Nick = Buyer_Nick, Remark = rmsg });
                    }
                }

                // rated trades leave the list, so the same page is read again until it holds only refused ones.
                if (rated == 0)
                    PageIndex += 1;
            } while (doc.Element("trades_sold_get_response").Element("has_next").Value.ToLower() == "true");
        }

        // write application log.
        private void AppendLog(string text, string remark)
        {
            try
            {
                // BeginInvoke queues AppendLog on the panel's thread without waiting; any
                // exception, for example from a disposed panel, is swallowed so logging never
                // stops the run.
                ep._UC_AccountMain.BeginInvoke(new AppendLogHandler(ep._UC_AccountMain.AppendLog), text, remark);
            }
            catch { }
        }

        // show the tip.
        private void ShowTip(int Timeout, string Title, string Text, ToolTipIcon _ToolTipIcon)
        {
            try
            {
                // Same pattern as AppendLog: the tip is queued on the panel's thread and failures
                // are ignored.
                ep._UC_AccountMain.BeginInvoke(new ShowTipHandler(ep._UC_AccountMain.ShowTip), Timeout, Title, Text, _ToolTipIcon);
            }
            catch { }
        }
    }
}
