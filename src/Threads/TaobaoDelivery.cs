/*
 * Polls the Taobao open API for this account's trades waiting for the seller to ship, marks each
 * eligible one as shipped, and then passes it on to chat and email card delivery. Run wraps Run2
 * so that any exception ends the pass with a log entry instead of escaping the thread. Run2 first
 * stores the parameter and account in fields that AppendLog, ShowTip and GetBuyerEmailsFromXML
 * read, so those helpers work only after that point. Trades that fail a check are added to
 * dp.AbnormalOrders, and every later pass with the same parameter skips them; progress and errors
 * go to the account control through BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIDEZO.Entity;
using System.Threading;
using System.Windows.Forms;
using Top.Api;
using NorsaTor.Params;
using PRIDEZO.Common;
using PRIDEZO.Common.Inform;
using System.Xml.Linq;
using Top.Api.Response;
using Top.Api.Request;
using Top.Api.Util;
using NorsaTor.UserControls;
using NorsaTor.Base;
using Email = NorsaTor.Base.Email;

namespace NorsaTor.Threads
{
    /// <summary>
    /// One delivery pass over pending trades; the fields are overwritten by each Run, so one
    /// instance should not run two passes at the same time.
    /// </summary>
    public class TaobaoDelivery : Delivery
    {
        private DeliveryParam dp; // to get the loginparams of session.
        /// <summary>
        /// Taken from dp in Run2 and read for credentials, scan windows, delivery switches and mail
        /// settings.
        /// </summary>
        private Account CurrentAccount { get; set; }
        /// <summary>
        /// Entry point for a pass. Connection and API errors are handled inside Run2 with a log and
        /// a return, and anything else thrown, such as a missing tid or an unparsable number, is
        /// written to the error log here.
        /// </summary>
        public void Run(DeliveryParam dp)
        {
            try
            {
                Run2(dp);
            }
            catch (Exception err)
            {
                Log.WriteLog(err, "TaobaoDelivery线程出错！");
            }
        }
        private void Run2(DeliveryParam dp)
        {
            this.dp = dp;
            CurrentAccount = dp._UC_AccountMain.Account; // set the account.



            // The server URL comes from the shared configuration, while the app key and secret
            // come from the account, so each account signs its calls with its own application.
            string _serverUrl = PRIDEZO.Common.Config.GetConfig("TApi"); // read api configuration settings.
            string _appKey = CurrentAccount.TaobaoLoginParams_AppKey;  // read the appkey
            string _appSecret = CurrentAccount.TaobaoLoginParams_AppSecret;  // read the appsecret

            // create the top client.
            ITopClient client = new DefaultTopClient(_serverUrl, _appKey, _appSecret);

            // create the request.
            TradesSoldGetRequest request1 = new TradesSoldGetRequest();

            // set the fields
            request1.Fields = "seller_nick,buyer_nick,alipay_id,alipay_no,buyer_area,cod_status,consign_time,pay_time,created,"
                + "has_buyer_message,payment,pic_path,receiver_city,receiver_district,receiver_mobile,receiver_name,receiver_state,receiver_address,"
                + "status,orders.payment,orders.pic_path,orders.price,orders.status,orders.title,orders.total_fee,orders.num,tid";

            // Sets the look-back window on creation time: a ScanUnDeliveryOrder_First_Days of 3 on
            // the first pass asks for trades from the last 72 hours, and a SecondMore value of 30
            // on later passes asks for the last 30 minutes.
            if (dp.IsFirst) // if if belongs to first-loop, then get the un-send orders in a longer time duration.
            {
                request1.StartCreated = DateTime.Now.AddDays(-CurrentAccount.ScanUnDeliveryOrder_First_Days);
            }
            else // if second-more-loops, then get the un-send orders in less time duration.
            {
                request1.StartCreated = DateTime.Now.AddMinutes(-CurrentAccount.ScanUnDeliveryOrder_SecondMore_Minute);
            }
               // set the endtime.
            request1.EndCreated = DateTime.Now;

            // set order status to SELLER_CONSIGNED_PART:部分发货,WAIT_SELLER_SEND_GOODS:等待卖家发货,WAIT_GOODS_RECEIVE_CONFIRM:等待买家确认收货,TRADE_BUYER_SIGNED:买家已签收
            request1.Status = "WAIT_SELLER_SEND_GOODS";
            // Ten trades per page, with has_next in the reply instead of a total count; the loop
            // condition reads that flag.
            request1.PageSize = 10;
            request1.UseHasNext = true;
            // Declared outside the loop because the while condition reads has_next from the page
            // parsed last.
            XDocument doc = null;


            // Pages are numbered from 1, and PageIndex only advances after a page on which nothing
            // shipped.
            long PageIndex = 1;
            bool Shipped;
            do
            {
                // Reset for each page, so that only a shipment on this page makes the same page
                // number be requested again.
                Shipped = false;
                request1.PageNo = PageIndex;
                try
                {
                    // execute the request and get the response.
                    TradesSoldGetResponse response1 = client.Execute(request1, dp._LoginParams.SessionKey);

                    // deserialize the xml.
                    doc = XDocument.Parse(response1.Body);

                    // if it is error, print the error message.
                    if (doc.Element("error_response") != null)
                    {
                        // An error reply stops the whole pass, not just this page: the message is
                        // built from whichever of msg, sub_code and code are present, then logged,
                        // and the method returns.
                        XElement error_response = doc.Element("error_response");
                        string errmsg = string.Format("出错了！");

                        if (error_response.Element("msg") != null)
                        {
                            errmsg += " 错误提示：" + error_response.Element("msg").Value;
                        }
                        if (error_response.Element("sub_code") != null)
                        {
                            errmsg += " sub_code" + error_response.Element("sub_code").Value;
                        }
                        if (error_response.Element("code") != null)
                        {
                            errmsg += " 错误代码：" + error_response.Element("code").Value;
                        }

                        errmsg += "  淘宝官方错误代理一览表：http://open.taobao.com/doc/detail.htm?id=114";
                        
                        AppendLog(errmsg,"如果无法解决该问题，试试在淘宝开放平台重新注册一个应用，帮助：http://www.vendor.example/Help/Help-201.htm");
                        return;
                    }
                }
                catch
                {
                    // Reached when Execute or XDocument.Parse throws, such as on network loss or
                    // an expired session; the pass ends without requesting later pages.
                    AppendLog("连接淘宝服务器失败！", null);
                    ShowTip(5000, "无法检测订单！", "连接淘宝服务器失败，请检查您的网络是否畅通，或者是否已掉线，或者已退出登录！", ToolTipIcon.Error);
                    return;
                }

                // get the trades count.
                int trades_count = 0;
                try
                {
                    if (doc.Element("trades_sold_get_response") != null)
                    {
                        if (doc.Element("trades_sold_get_response").Element("trades") != null)
                        {
                            if (doc.Element("trades_sold_get_response").Element("trades").Elements("trade") != null)
                            {
                                // If the reply has no trades_sold_get_response or trades element,
                                // trades_count stays 0 and the pass ends below.
                                trades_count = doc.Element("trades_sold_get_response").Element("trades").Elements("trade").Count();
                            }
                            else
                            {
                                trades_count = 0;
                            }
                        }
                    }
                }
                catch
                {
                    // break leaves the paging loop, which ends the pass.
                    AppendLog("未检测到待发货订单！", null);
                    break;
                }

                AppendLog(string.Format("检测到{0}个未发货订单！", trades_count), null);
                // An empty page returns at once, so no further pages are requested even if
                // has_next is true.
                if (trades_count == 0)
                    return;

                // get the trades.
                IEnumerable<XElement> trades = null;
                try
                {
                    trades = doc.Element("trades_sold_get_response").Element("trades").Elements("trade");
                }
                catch
                {
                    trades = null;
                }


                // deliver the products one-by-one.
                if (trades != null)
                {
                    // One request object is reused for every trade. Its Tid is set to each trade's
                    // id and later read back for the full-info request and as the email order
                    // number.
                    LogisticsDummySendRequest dummysendRequest = new LogisticsDummySendRequest();
                    foreach (XElement trade in trades)
                    {
                        // The tid is needed as a number for the shipping requests; the abnormal
                        // list stores it as text, hence the ToString calls.
                        long OrderNo = long.Parse(trade.Element("tid").Value); // order no.
                        string Buyer_Nick = trade.Element("buyer_nick").Value;

                        // Trades already in this parameter's abnormal list are passed over without
                        // any request and do not count as shipped.
                        if (!dp.AbnormalOrders.Exists(p => p.OrderNo == OrderNo.ToString())) // if not the abnormal order, run the next.
                        {
                            // sleep 3 seconds.
                            Thread.Sleep(3000);

                            // set the request.
                            dummysendRequest.Tid = OrderNo;//只能处理单个交易
                            string ProductFullName = null;// the current processing product full name.

                            // if contain more products, pass the order.
                            var orders = trade.Element("orders").Elements("order");
                            // Counts the order lines in the trade. Only a trade with exactly one
                            // line continues, since title and quantity are read from that single
                            // line.
                            int ordersCount = 0; 
                            foreach(var ro in orders)
                            {
                                ordersCount ++;
                            }
                            if (ordersCount != 1)
                            {
                                string rmsg = string.Format("已跳过订单：{0}！订单包含{1}件商品！", dummysendRequest.Tid, ordersCount);
                                AppendLog(rmsg, "订单编号：" + dummysendRequest.Tid);
                                ShowTip(5000, "已跳过订单", rmsg, ToolTipIcon.Warning);
                                // Recorded with a fixed placeholder name because no single title
                                // applies; this keeps the trade out of later passes.
                                dp.AbnormalOrders.Add(new Order() 
                                {
                                    OrderNo = OrderNo.ToString(),
                                    Buyer_Nick = Buyer_Nick,
                                    ProductFullName = "[多件商品]",
                                    Remark = rmsg
                                });
                                continue;
                            }
                            else // only one product.
                            {
                                // The local product is matched by the exact listing title under
                                // this account; a title with no local product makes the trade
                                // skipped and recorded.
                                ProductFullName = trade.Element("orders").Element("order").Element("title").Value;
                                Product product = new Product();
                                if (!product.LoadByProductFullName(CurrentAccount.Id,ProductFullName)) // if not exists, pass the order.
                                {
                                    string rmsg = string.Format("已跳过订单，库存中无此宝贝！名称：{0}；买家：{2}；订单编号：{1}", ProductFullName, OrderNo, Buyer_Nick);
                                    AppendLog(rmsg, null);
                                    dp.AbnormalOrders.Add(new Order()
                                    {
                                        OrderNo = OrderNo.ToString(),
                                        Buyer_Nick = Buyer_Nick,
                                        ProductFullName = ProductFullName,
                                        Remark = rmsg
                                    });
                                    continue;
                                }

                                // get the buy count.
                                int BuyCount = trade.Element("orders").Element("order").Element("num").Value.ToInt();
                                // A quantity above the product's limit is skipped: with
                                // MaxBuyLimit 5, a num of 6 is skipped and a num of 5 goes on.
                                if (BuyCount > product.MaxBuyLimit)
                                {
                                    string rmsg = string.Format("已跳过订单，超过购买数量上限，宝贝：{0}；买家：{2}；订单编号：{1}；", ProductFullName, OrderNo, Buyer_Nick);
                                    AppendLog(rmsg, string.Format("购买数量：{0}；本地设置上限：{1}", BuyCount, product.MaxBuyLimit));
                                    dp.AbnormalOrders.Add(new Order()
                                    {
                                        OrderNo = OrderNo.ToString(),
                                        Buyer_Nick = Buyer_Nick,
                                        ProductFullName = ProductFullName,
                                        Remark = rmsg
                                    });
                                    ShowTip(5000, "已跳过订单", rmsg, ToolTipIcon.Warning);
                                    continue;
                                }

                                // if the buyer exists in black list, pass the order.
                                BlackList b = new BlackList();
                                // Load returns true when the buyer nick is on this account's
                                // blacklist, and the trade is then skipped and recorded.
                                if (b.Load(CurrentAccount.Id, Buyer_Nick))
                                {
                                    string rmsg = string.Format("已跳过订单，买家在黑名单列表中！买家：{0}；名称：{1}；订单编号：{2}",Buyer_Nick, ProductFullName, OrderNo);
                                    AppendLog(rmsg, null);
                                    dp.AbnormalOrders.Add(new Order()
                                    {
                                        OrderNo = OrderNo.ToString(),
                                        Buyer_Nick = Buyer_Nick,
                                        ProductFullName = ProductFullName,
                                        Remark = rmsg
                                    });
                                    ShowTip(5000, "已跳过订单", rmsg, ToolTipIcon.Warning);
                                    continue;
                                }

                                // execute the dummysent here.
                                TopResponse response2 = null;
                                bool IsSuccess = false;

                                XDocument response2_doc = null;

                                // Virtual products use the dummy send call, which needs only the
                                // trade id; other products use the offline send call with a
                                // tracking number and company code.
                                if (product.IsVirtual) // if it is a virtual product
                                {
                                    // send the request and get the response.
                                    try
                                    {
                                        response2 = client.Execute(dummysendRequest, dp._LoginParams.SessionKey);
                                        response2_doc = XDocument.Parse(response2.Body);
                                        // Success means shipping/is_success reads true in any
                                        // letter case. An error reply lacks that path, so the
                                        // lookup throws and the catch below handles it like a
                                        // network failure.
                                        IsSuccess = response2_doc.Element("logistics_dummy_send_response").Element("shipping").Element("is_success").Value.ToLower() == "true";
                                    }
                                    catch (Exception err1)
                                    {
                                        IsSuccess = false;
                                        string s = "虚拟发货失败，请检查您的网站是否畅通！提示信息：" + err1.Message;
                                        AppendLog(s, null);
                                        ShowTip(5000, "虚拟发货失败", s, ToolTipIcon.Error);
                                        // continue leaves the trade unshipped and not recorded as
                                        // abnormal, so a later pass that still finds it waiting
                                        // within its time window tries again.
                                        continue;
                                    }
                                }
                                else // if it is a entity product.
                                {
                                    // The tracking number is a random value from 1000000 up to
                                    // 9999999 exclusive, sent with a fixed company code.
                                    LogisticsOfflineSendRequest logisticsOfflineSendRequest = new LogisticsOfflineSendRequest();
                                    logisticsOfflineSendRequest.Tid = OrderNo;
                                    //随机生成一个运单号
                                    logisticsOfflineSendRequest.OutSid = (new Random()).Next(1000000, 9999999).ToString();
                                    logisticsOfflineSendRequest.CompanyCode = "其它";
                                    // send the request and get the response.
                                    try
                                    {
                                        response2 = client.Execute(logisticsOfflineSendRequest, dp._LoginParams.SessionKey);
                                        response2_doc = XDocument.Parse(response2.Body);
                                        IsSuccess = response2_doc.Element("logistics_offline_send_response").Element("shipping").Element("is_success").Value.ToLower() == "true";
                                    }
                                    catch (Exception err1)
                                    {
                                        IsSuccess = false;
                                        string s = "实物发货失败，请检查您的网站是否畅通！提示信息：" + err1.Message;
                                        AppendLog(s, null);
                                        ShowTip(5000, "实物发货失败", s, ToolTipIcon.Error);
                                        continue;
                                    }
                                }

                                // if the order is deliveried.
                                if (IsSuccess)
                                {
                                    // Marks this page to be read again, since the shipped trade
                                    // leaves the waiting list and later trades move up.
                                    Shipped = true;
                                    // write the success log.
                                    AppendLog(string.Format("发货成功！买家：{0}；订单编号：{1}；宝贝：{2}", Buyer_Nick, OrderNo,product.ProductName), null);

                                    // if it is chattool message delivery.
                                    if (CurrentAccount.ChatToolDelivery)
                                    {
                                        // Chat delivery runs only when the account's
                                        // ChatToolDelivery switch is on and the product is set to
                                        // send cards; it sends from the account name to the buyer
                                        // nick.
                                        if (product.IsSendCard)
                                        {
                                            WangWang ww = new WangWang();
                                            string ToUserLoginName = Buyer_Nick;
                                            string FromUserLoginName = CurrentAccount.AccountName;
                                            ww.Send(ToUserLoginName, FromUserLoginName, dp, product,OrderNo.ToString(),BuyCount);
                                        }
                                    }

                                    //if set to send message.
                                    if (CurrentAccount.AccountEmailDelivery || CurrentAccount.MessageBoxEmailDelivery)
                                    {
                                        // Without an SMTP server no email is attempted. The trade
                                        // is already shipped at this point, so only the email step
                                        // is lost and the loop moves on.
                                        if (string.IsNullOrEmpty(CurrentAccount.Inform_SenderSMTPServerUrl))
                                        {
                                            string s = "无法进行邮箱发货！您还没有设置发信邮箱！请点击“选项”菜单 ->“邮件配置”进行设置！";
                                            AppendLog(s, null);
                                            ShowTip(10000, "邮件发货失败", s, ToolTipIcon.Error);
                                            continue;
                                        }

                                        // send the message.
                                        try
                                        {
                                            // get the full trades.
                                            TradeFullinfoGetRequest req = new TradeFullinfoGetRequest();
                                            // set the fields.
                                            req.Fields = "seller_nick, buyer_nick, title, type, created, tid, seller_rate,buyer_flag, buyer_rate, status, payment, adjust_fee, post_fee, total_fee, pay_time, end_time, modified, consign_time, buyer_obtain_point_fee, point_fee, real_point_fee, received_payment, commission_fee, buyer_memo, seller_memo, alipay_no,alipay_id,buyer_message, pic_path, num_iid, num, price, buyer_alipay_no, receiver_name, receiver_state, receiver_city, receiver_district, receiver_address, receiver_zip, receiver_mobile, receiver_phone,seller_flag, seller_alipay_no, seller_mobile, seller_phone, seller_name, seller_email, available_confirm_fee, has_post_fee, timeout_action_time, snapshot_url, cod_fee, cod_status, shipping_type, trade_memo, is_3D,buyer_email,buyer_area, trade_from,is_lgtype,is_force_wlb,is_brand_sale,buyer_cod_fee,discount_fee,seller_cod_fee,express_agency_fee,invoice_name,service_orders,credit_cardfee";
                                            // The full trade is fetched for the buyer's email
                                            // fields and message, which are not among the
                                            // sold-trades fields requested above; the id is read
                                            // back from the reused dummy request.
                                            req.Tid = dummysendRequest.Tid;
                                            TradeFullinfoGetResponse response = null;
                                            try
                                            {
                                             // A failed fetch skips only the email for this trade,
                                             // with a log entry and a tip.
                                             response   = client.Execute(req, dp._LoginParams.SessionKey);
                                            }
                                            catch (Exception err1) // send failed.
                                            {
                                                string s = "邮件发货失败！请检查您的网站是否畅通！提示信息：" + err1.Message;
                                                AppendLog(s, null);
                                                ShowTip(5000, "发货失败", s, ToolTipIcon.Error);
                                                continue;
                                            }


                                            XDocument xmlFullDetailTrade = XDocument.Parse(response.Body);

                                            // send email delivery.
                                            XElement trade_fullinfo_get_response = xmlFullDetailTrade.Element("trade_fullinfo_get_response");

                                            // Returns addresses joined by ';', or null or empty
                                            // when none were found; each part becomes one
                                            // receiver.
                                            string EmailAccounts = GetBuyerEmailsFromXML(trade, trade_fullinfo_get_response);
                                            if (!string.IsNullOrEmpty(EmailAccounts))
                                            {
                                                List<PRIDEZO.Common.Inform.InformReceiver> MessageReceiver = new List<InformReceiver>();
                                                foreach (string mAccount in EmailAccounts.Split(';'))
                                                {
                                                    MessageReceiver.Add(new InformReceiver(mAccount));
                                                }

                                                // A new Email for each trade, because Email keeps
                                                // the order in fields that its send thread reads
                                                // after Send returns.
                                                Email email = new Email();
                                                email.Send(MessageReceiver,dp,product,dummysendRequest.Tid.ToString(),BuyCount);
                                            }
                                            else
                                            {
                                                AppendLog("邮件发货失败！买家没有Email帐号！", null);
                                            }
                                        }
                                        catch (Exception err)
                                        {
                                            // Any other error in the email step, such as an
                                            // unexpected reply shape, goes to the error log and to
                                            // the app log with the order number, and the loop
                                            // continues with the next trade.
                                            Log.WriteLog(err, "");
                                            AppendLog("邮件发货失败！提示信息：" + err.Message, string.Format("订单编号：{0}", OrderNo));
                                        }
                                    }


                                }
                                else // send delivery failed.
                                {
                                    // On failure the response is read for sub_msg, sub_code, msg
                                    // and code to build the logged error text; a reply that only
                                    // says is_success false has none of them, and they stay empty.
                                    var ErrorResponse = response2_doc.Element("error_response");
                                    string ResponseError = ErrorResponse?.Element("sub_msg")?.Value
                                                            + ";sub_code" + ErrorResponse?.Element("sub_code")?.Value
                                                            + ";msg:" + ErrorResponse?.Element("msg")?.Value
                                                            + ";code:" + ErrorResponse?.Element("code")?.Value;
                                    AppendLog("发货失败："+ResponseError, string.Format("宝贝：{0}；订单号：{1}；买家：{2}", product.ProductName, OrderNo, Buyer_Nick));
                                }

                            }



                        }// end if non-abnormal order.

                    }

                }

                // has_next is read from the last parsed page, so the loop condition always refers
                // to the page just handled. Shipped trades leave the list and move the later ones
                // up, so a page that shipped any is read again rather than passed.
                if (!Shipped)
                    PageIndex += 1;
                // has_next=true end 
            } while (doc.Element("trades_sold_get_response").Element("has_next").Value.ToLower() == "true");

        }

        /// <summary>
        /// get the buyer email accounts from xml string.
        /// </summary>
        /// <param name="trade"></param>
        /// <param name="xmlFullDetailTrade"></param>
        /// <returns></returns>
        private string GetBuyerEmailsFromXML(XElement trade,XElement xmlFullDetailTrade)
        {
            // Gathers candidate addresses from the full trade. buyer_alipay_no and buyer_email are
            // kept only if Main.IsEmail accepts them, and addresses written in buyer_message are
            // pulled out by EmailInform.GetEmailsFromText; the account's two email switches then
            // decide which candidates are returned.
            string account = null, email = null, msg = null, EmailAccounts = null;

            try
            {
                // get the buyer alipay no
                account = xmlFullDetailTrade.Element("trade").Element("buyer_alipay_no").Value;
                // if it is not a email.
                if (!Main.IsEmail(account))
                {
                    account = string.Empty;
                }

                // get the buyer email
                email = xmlFullDetailTrade.Element("trade").Element("buyer_email").Value;
                // if it is not a email.
                if (!Main.IsEmail(email))
                {
                    email = string.Empty;
                }

                // get the buyer message.
                try
                {
                // buyer_message is optional: a missing element gives an empty message instead of
                // failing the whole lookup, unlike the two fields above.
                msg = xmlFullDetailTrade.Element("trade").Element("buyer_message").Value;
                }
                catch
                {
                    msg = string.Empty;
                }
                

                // merge.
                string UserEmail = null;
                // buyer_alipay_no wins over buyer_email when both are valid, and with neither
                // valid UserEmail stays null.
                if (string.IsNullOrEmpty(account.Trim()) && string.IsNullOrEmpty(email.Trim()))
                {
                    UserEmail = null;
                }
                else if (!string.IsNullOrEmpty(account.Trim()))
                {
                    UserEmail = account.Trim();
                }
                else if (!string.IsNullOrEmpty(email))
                {
                    UserEmail = email.Trim();
                }
                else
                {
                    UserEmail = account.Trim();
                    if (UserEmail.ToLower() != email.Trim().ToLower())
                    {
                        UserEmail += ";";
                        UserEmail += email.Trim();
                    }
                }

                List<string> InformAccounts = EmailInform.GetEmailsFromText(msg); // get actual email accounts from buyer message.
                string BuyerInputEmails = InformAccounts.ToString(";");

                // check if it is setting to set email to the current buyer automatically..
                if (CurrentAccount.AccountEmailDelivery)
                    EmailAccounts = UserEmail;

                // With only the message switch on, null plus ';' plus message addresses A and B
                // gives ';A;B', and the trim below leaves 'A;B'; with both switches and profile
                // address P the result is 'P;A;B'.
                if (CurrentAccount.MessageBoxEmailDelivery)
                    EmailAccounts += ";" + BuyerInputEmails;

                EmailAccounts = EmailAccounts.Trim(';');
            }
            catch
            {
               
                // A missing element in the full trade, such as no buyer_alipay_no, lands here
                // while EmailAccounts is still null, so the caller logs that the buyer has no
                // email address.
                string errmsg = string.Format("Email发货失败！无法获取订单的Email帐号。买家：{0}；订单编号：{1}",trade.Element("buyer_nick").Value, long.Parse(trade.Element("tid").Value));
                AppendLog(errmsg, null);
            }

            return EmailAccounts;
        }



        // write application log.
        private void AppendLog(string text,string remark)
        {
            // Posts the entry to the account control's UI thread with BeginInvoke, so it can be
            // called from this worker thread; any failure to post is dropped, so logging never
            // stops a pass.
            try
            {
                dp._UC_AccountMain.BeginInvoke(new AppendLogHandler(dp._UC_AccountMain.AppendLog), text, remark);
            }
            catch { }
        }

        // show the tip.
        private void ShowTip(int Timeout, string Title, string Text, ToolTipIcon _ToolTipIcon)
        {
            // Same posting pattern as AppendLog, used for the pop-up tip with its timeout, title,
            // text and icon.
            try
            {
                dp._UC_AccountMain.BeginInvoke(new ShowTipHandler(dp._UC_AccountMain.ShowTip), Timeout, Title, Text, _ToolTipIcon);
            }
            catch { }
        }
     

      
    }
}
