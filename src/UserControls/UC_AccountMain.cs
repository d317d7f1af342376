/*
 * Shows and edits one shop account's settings, and switches its automatic delivery and automatic
 * evaluation on and off. LoadUI copies the Account's stored values into the controls. After that,
 * each control change is written back through Account.Update and the matching Account property.
 * Login uses a modal dialog and must return the same user nick as AccountName. Each running
 * feature has a WinForms timer whose tick starts a new thread, and that thread hands a per-account
 * parameter object, carrying _LoginParams and this control, to a delivery or evaluation worker.
 * Account must be assigned before Load fires, because Load and every handler read it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace NorsaTor.UserControls {
    /// <summary>
    /// One instance serves one account. The Tag of btnAutoSend and btnAutoEvaluate holds the string
    /// "True" or "False", and that string is the only record of whether each feature is on.
    /// </summary>
    public class UC_AccountMain : System.Windows.Forms.UserControl {

        /// <summary>
        /// 当前操作对象
        /// </summary>
        PRIDEZO.Entity.Account rAccount;

        /// <summary>
        /// Stays null until a login whose user nick matches AccountName. It is copied into every
        /// delivery and evaluation parameter object, and btnAutoEvaluate_Click uses it as its
        /// logged-in test.
        /// </summary>
        public PRIDEZO.Entity.LoginParams _LoginParams;

        /// <summary>
        /// 当前操作对象，仅第一次有效（单次对象替换）
        /// </summary>
        public PRIDEZO.Entity.Account Account {
            // Returns whatever the first non-null assignment stored, or null before then.
            get { return rAccount; }
            set {
                // A first assignment of null leaves the field null, so a later set still succeeds.
                // Once a non-null object is held, any further set throws, even with the same
                // object.
                if (rAccount == null) rAccount = value; else throw new NotImplementedException("无法覆盖对象！");
            }
        }

        /// <summary>
        /// Only builds the controls; Account is not read until Load.
        /// </summary>
        public UC_AccountMain() {
            InitializeComponent();
        }

        /// <summary>
        /// Runs after InitializeComponent and after Account has been set by the owner.
        /// </summary>
        private void UC_AccountMain_Load(object sender, EventArgs e) {
            LoadUI();

            // Account type 2 skips login: the login button and status are hidden, and the settings
            // group that LoadUI disabled is enabled again. If rbEmptySend was not already checked,
            // checking it raises rbEmptySend_CheckedChanged, which stores ChatToolDelivery as 0.
            if (Account.AccountType == 2) {
                btnLogin.Visible = false;
                lblLoginStatus.Visible = false;

                groupBox_Delivery.Enabled = true;
                rbEmptySend.Checked = true;
                btnAutoEvaluate_Config.Enabled = false;
                btnAutoEvaluate.ForeColor = System.Drawing.Color.Blue;
            }
        }

        /// <summary>
        /// 写入日志，显示在日志框中
        /// </summary>
        /// <param name="text">日志</param>
        public void AppendLog(string text, string Remark) {
            // The newest entry goes to index 0, so the list reads newest first, and its stamp
            // keeps only hours, minutes and seconds.
            lbLog.Items.Insert(0, "[" + DateTime.Now.ToString("HH:mm:ss") + "]" + text);
            PRIDEZO.Entity.AccountLog rAccountLog = new PRIDEZO.Entity.AccountLog() {
                AccountId = Account.Id,
                AddTime = DateTime.Now,
                Subject = text,
                Remark = Remark
            };
            // A Save result of -1 is reported only as a tip; the list box entry has already been
            // added and stays.
            if (rAccountLog.Save() == -1) {
                ShowTip(2000, "日志保存失败", string.Format("日志保存失败！日志内容：{0}", text), System.Windows.Forms.ToolTipIcon.Info);
            }
        }

        /// <summary>
        /// Opens a modeless window for the given receiver and returns at once.
        /// </summary>
        public void OpenWangWang(string MessageReceiver) {
            NorsaTor.Forms.Form_ShowWangWang rWW = new NorsaTor.Forms.Form_ShowWangWang(MessageReceiver);
            rWW.Show();
        }

        /// <summary>
        /// MainForm 显示提示
        /// </summary>
        /// <param name="Timeout">超时</param>
        /// <param name="Title">标题文本</param>
        /// <param name="Text">提示文本</param>
        /// <param name="_ToolTipIcon">标题栏图标</param>
        public void ShowTip(int Timeout, string Title, string Text, ToolTipIcon _ToolTipIcon) {
            (this.ParentForm as MainForm).ShowTip(Timeout, Title, Text, _ToolTipIcon);
        }

        #region 业务

        /// <summary>
        /// 自动发货开关，当顾客付款失败而导致交易关闭时，程序应当自行认为此开关失效。
        /// </summary>
        bool rStopDeliveryOrders;
        /// <summary>
        /// 自动评价开关，如果不付款而导致交易关闭时，程序应当自行认为此开关失效。
        /// </summary>
        bool rStopEvaluateOrders;

        /// <summary>
        /// Gives the first worker run after each start IsFirst = true. DeliverOrders clears it, and
        /// CheckAndDeliveryOrders sets it again.
        /// </summary>
        bool rFirstDelivery = true;
        /// <summary>
        /// CheckAndEvaluateOrders does not set this back, so only the first evaluation run in this
        /// control's lifetime gets IsFirst = true.
        /// </summary>
        bool rFirstEvaluate = true;
        /// <summary>
        /// The Check methods create these on demand. The Stop methods dispose them and set them to
        /// null.
        /// </summary>
        System.Windows.Forms.Timer timerDelivery;
        System.Windows.Forms.Timer timerEvaluate;

        /// <summary>
        /// 加载界面控件的属性
        /// </summary>
        void LoadUI() {
            //禁用配置面板
            groupBox_Delivery.Enabled = false;
            // Login stays available until it succeeds. Type 2 accounts then hide the button in
            // Load.
            btnLogin.Enabled = true;
            // Setting Checked raises cbAccountEmailSend_CheckedChanged whenever the value differs
            // from the current state, so loading writes the same value back through
            // Account.Update. If no SMTP server URL is set, the handler instead warns and unchecks
            // the box.
            cbAccountEmailSend.Checked = Account.AccountEmailDelivery;

            #region 自动发货属性设置
            // Both features always start out shown as off, whatever was stored. Only login may
            // switch delivery back on, from AutoDelivery.
            btnAutoSend.Tag = "False";
            btnAutoSend.Text = "开启自动发货";
            btnAutoSend.ForeColor = System.Drawing.Color.Red;
            #endregion

            #region 自动评价属性设置
            btnAutoEvaluate.Tag = "False";
            btnAutoEvaluate.Text = "开启自动评价";
            btnAutoEvaluate.ForeColor = System.Drawing.Color.Red;
            #endregion

            //宝贝信息配置信息
            if (Account.ChatToolDelivery) {
                // Checking a radio button raises its CheckedChanged handler, which writes
                // ChatToolDelivery back with the value it already had.
                rbChatToolSend.Checked = true;
            } else {
                rbEmptySend.Checked = true;
            }
            cbMessageEmailSend.Checked = Account.MessageBoxEmailDelivery;
            // These boxes are filled before they ever get focus. Their Enter handlers later take
            // these numbers as the baseline that Validating compares against.
            txtNoticeMinimumNumberOfInventory.Text = Account.NoticeMinimumNumberOfInventory.ToString();
            // The designer starts this box checked. When RemarkDelivery is false, loading raises
            // the handler and stores 0.
            cbRemarkSend.Checked = Account.RemarkDelivery;
            txtScanUnDeliveryOrderCycle.Text = Account.ScanUnDeliveryOrderCycle.ToString();
            cbSoftwareNoticeOfInventory.Checked = Account.InventoryNotice_Software;

            #region 判断平台类型
            if (Account.AccountType == 1) {
                //淘宝
                cbRemarkSend.Checked = false;
                cbRemarkSend.Enabled = false;
                rbChatToolSend.Text = "旺旺发货（需登录旺旺）";
                cbAccountEmailSend.Text = "支付宝邮箱发货（如果有）";
            } else {
                //拍拍
                cbRemarkSend.Enabled = true;
                rbChatToolSend.Text = "QQ发货（需登录QQ）";
                cbAccountEmailSend.Text = "财付通邮箱发货（如果有）";
                // For every type other than 1, the chat-tool option is disabled but may stay
                // checked if ChatToolDelivery was true. Load then moves type 2 accounts to
                // rbEmptySend.
                rbChatToolSend.Enabled = false;
            }
            #endregion

            //统计宝贝数量
            lblProductsCount.Text = this.GetProductsCount().ToString();
        }

        /// <summary>
        /// Starts automatic delivery: it clears the stop flag, marks the next run as first and arms
        /// the timer. The interval is ScanUnDeliveryOrderCycle seconds times 1000, e.g. 30 gives
        /// 30000 ms. Timer.Interval throws for values below 1.
        /// </summary>
        void CheckAndDeliveryOrders() {
            rFirstDelivery = true;
            rStopDeliveryOrders = false;
            if (timerDelivery == null) {
                timerDelivery = new System.Windows.Forms.Timer();
            }
            //timer的时间单位为:毫秒 
            timerDelivery.Interval = Account.ScanUnDeliveryOrderCycle * 1000;
            // Removing the handler before adding it keeps exactly one Tick subscription when a
            // timer is reused across starts.
            timerDelivery.Tick -= new System.EventHandler(timerDelivery_Tick);
            timerDelivery.Tick += new System.EventHandler(timerDelivery_Tick);
            timerDelivery.Enabled = true;
            // Right after Start, a direct Tick call runs the first scan at once instead of after
            // one full interval.
            timerDelivery.Start();
            //启动线程
            timerDelivery_Tick(null, null);
        }
        /// <summary>
        /// Runs on the UI thread. Each tick starts a new worker thread without waiting for the
        /// thread of an earlier tick to end.
        /// </summary>
        void timerDelivery_Tick(object sender, EventArgs e) {
            // This flag path only halts the timer. StopDeliveryOrders is what disposes the timer
            // and drops it.
            if (rStopDeliveryOrders) {
                timerDelivery.Enabled = false;
                timerDelivery.Stop();
                return;
            }
            //****可能要调整时间了
            if (timerDelivery.Interval != Account.ScanUnDeliveryOrderCycle * 1000) {
                // An edited cycle takes effect here, e.g. changing 30 to 60 makes the next wait
                // 60000 ms. Setting Interval on a running timer restarts its count.
                timerDelivery.Interval = Account.ScanUnDeliveryOrderCycle * 1000;
            }
            //启动线程
            System.Threading.Thread rt = new System.Threading.Thread(DeliverOrders);

            // GetInstance is keyed by Account.Id. The login parameters and owner on that object
            // are overwritten before each thread starts.
            Params.DeliveryParam rp = Params.DeliveryParam.GetInstance(Account.Id);
            rp._LoginParams = _LoginParams;
            rp._UC_AccountMain = this;
            rt.Start(rp);
        }

        /// <summary>
        /// Entry point of the worker thread. It builds a new worker per run: TaobaoDelivery for
        /// account type 1 and PaipaiDelivery for every other type.
        /// </summary>
        void DeliverOrders(object o) {
            /*
             * 方法内使用的所有配置信息应当声明在此方法内！
             */
            NorsaTor.Threads.Delivery rDelivery = null;
            if (Account.AccountType == 1) {
                rDelivery = new NorsaTor.Threads.TaobaoDelivery();
            } else {
                rDelivery = new NorsaTor.Threads.PaipaiDelivery();
            }

            Params.DeliveryParam rp = o as Params.DeliveryParam;
            // This runs on the worker thread, so the first run after CheckAndDeliveryOrders is the
            // one that sees the flag set and clears it.
            if (rFirstDelivery) {
                rp.IsFirst = true;
                rFirstDelivery = false;
            } else {
                rp.IsFirst = false;
            }
            rDelivery.Run(rp);
        }

        /// <summary>
        /// 使订单自动发货功能失效
        /// </summary>
        void StopDeliveryOrders() {
            // Setting the flag before anything else also makes the next tick on an existing timer
            // stop. With no timer, the call only sets the flag. Worker threads that have already
            // started keep running to the end.
            rStopDeliveryOrders = true;
            if (timerDelivery == null) { return; }
            timerDelivery.Enabled = false;
            timerDelivery.Stop();
            timerDelivery.Dispose();
            timerDelivery = null;
        }

        //自动评价部分
        void CheckAndEvaluateOrders() {
            // Follows the same start sequence as delivery, with ScanUnEvaluateOrderCycle seconds
            // as the interval, e.g. 600 gives 600000 ms.
            rStopEvaluateOrders = false;
            if (timerEvaluate == null) {
                timerEvaluate = new System.Windows.Forms.Timer();
            }
            //timer的时间单位为:毫秒 
            timerEvaluate.Interval = Account.ScanUnEvaluateOrderCycle * 1000;
            timerEvaluate.Tick += new System.EventHandler(timerEvaluate_Tick);
            timerEvaluate.Enabled = true;
            timerEvaluate.Start();
            //启动线程
            timerEvaluate_Tick(null, null);
        }
        /// <summary>
        /// Does the same as timerDelivery_Tick, but uses the evaluation cycle and EvaluateParam.
        /// </summary>
        void timerEvaluate_Tick(object sender, EventArgs e) {
            if (rStopEvaluateOrders) {
                timerEvaluate.Enabled = false;
                timerEvaluate.Stop();
                return;
            }
            //****可能要调整时间了
            if (timerEvaluate.Interval != Account.ScanUnEvaluateOrderCycle * 1000) {
                timerEvaluate.Interval = Account.ScanUnEvaluateOrderCycle * 1000;
            }
            //启动线程
            System.Threading.Thread rt = new System.Threading.Thread(EvaluateOrders);

            Params.EvaluateParam rp = Params.EvaluateParam.GetInstance(Account.Id);
            rp._LoginParams = _LoginParams;
            rp._UC_AccountMain = this;
            rt.Start(rp);
        }

        /// <summary>
        /// Always uses TaobaoEvaluate. btnAutoEvaluate_Click returns early for account type 2, so
        /// those accounts never start it.
        /// </summary>
        void EvaluateOrders(object o) {
            /*
             * 方法内使用的所有配置信息应当声明在此方法内！
             */
            NorsaTor.Threads.TaobaoEvaluate rEvaluate = new NorsaTor.Threads.TaobaoEvaluate();

            Params.EvaluateParam rp = o as Params.EvaluateParam;
            if (rFirstEvaluate) {
                rp.IsFirst = true;
                rFirstEvaluate = false;
            } else {
                rp.IsFirst = false;
            }
            rEvaluate.Run(rp);
        }

        /// <summary>
        /// 使订单自动评价功能失效
        /// </summary>
        void StopEvalOrders() {
            // Mirrors StopDeliveryOrders. Evaluation threads that have already started still run
            // to the end.
            rStopEvaluateOrders = true;
            if (timerEvaluate == null) { return; }
            timerEvaluate.Enabled = false;
            timerEvaluate.Stop();
            timerEvaluate.Dispose();
            timerEvaluate = null;
        }

        #endregion

        /// <summary>
        /// 登录/退出
        /// </summary>
        void btnLogin_Click(object sender, EventArgs e) {
            // The button text holds the login state: "登录" means logged out and "退出" means logged
            // in. Any other text only shows an error box.
            if (btnLogin.Text == "登录") {
                // The loop lets a login under the wrong account name be retried. OK on the
                // mismatch box opens a fresh dialog, and Cancel returns with nothing changed.
                while (true) {
                    Forms.Form_Login fLogin = new Forms.Form_Login(Account.TaobaoLoginParams_AppKey);
                    //将登录窗口置于程序顶层
                    if (this.ParentForm.TopMost) {
                        fLogin.TopMost = true;
                    }
                    // Any dialog result other than OK counts as a failed login and ends the click
                    // after an error box.
                    bool rLoginOK = fLogin.ShowDialog() == System.Windows.Forms.DialogResult.OK;
                    fLogin.Dispose();
                    if (rLoginOK) {
                        // _LoginParams is stored only after the name check, so a login under
                        // another name is never kept.
                        if (Account.AccountName != fLogin._LoginParams.UserNick) {
                            if (DialogResult.OK == MessageBox.Show(string.Format("操作失败！您应该使用“{0}”登录本窗口！\r\n\r\n点击“确定”重新登录，点击“取消”退出本窗口", Account.AccountName), "登录帐号不正确", MessageBoxButtons.OKCancel, MessageBoxIcon.Error)) {
                                continue;
                            } else {
                                return;
                            }
                        }
                        _LoginParams = fLogin._LoginParams;
                        #region 登录成功后的设置
                        lblLoginStatus.Text = "已登录";
                        lblLoginStatus.ForeColor = System.Drawing.Color.Blue;
                        btnLogin.Text = "退出";
                        groupBox_Delivery.Enabled = true;
                        ShowTip(5000, "登录成功", string.Format("{0}帐户：“{1}”登录成功", Account.AccountType == 1 ? "淘宝" : "拍拍", Account.AccountName), ToolTipIcon.Info);
                        AppendLog(string.Format("帐号：“{0}”登录成功", Account.AccountName), Account.AccountName);
                        #endregion
                        //判断用户上一次是否开启了程序，如果没有开启，就不用再次开启自动发货功能
                        if (Account.AutoDelivery) {
                            btnAutoSend.Tag = "True";
                            btnAutoSend.Text = "关闭自动发货";
                            btnAutoSend.ForeColor = System.Drawing.Color.Blue;
                            this.CheckAndDeliveryOrders();
                        }
                    } else {
                        MessageBox.Show("登录失败！", "快发自动发货系统", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // Reached only after a matching login, and it ends the retry loop.
                    break;
                }
            } else if (btnLogin.Text == "退出") {
                // On logout the settings group is disabled again. The inventory buttons and text
                // boxes stay usable.
                lblLoginStatus.Text = "未登录";
                lblLoginStatus.ForeColor = System.Drawing.Color.Red;
                btnLogin.Text = "登录";
                ShowTip(5000, "提示", string.Format("{0}帐户：“{1}”已退出登录", Account.AccountType == 1 ? "淘宝" : "拍拍", Account.AccountName), ToolTipIcon.Info);
                AppendLog(string.Format("帐号：“{0}”退出", Account.AccountName), Account.AccountName);
                // Logging out stops automatic delivery and automatic evaluation, and both buttons
                // show them off again.
                StopDeliveryOrders();
                btnAutoSend.Tag = "False";
                btnAutoSend.Text = "开启自动发货";
                btnAutoSend.ForeColor = System.Drawing.Color.Red;
                StopEvalOrders();
                btnAutoEvaluate.Tag = "False";
                btnAutoEvaluate.Text = "开启自动评价";
                btnAutoEvaluate.ForeColor = System.Drawing.Color.Red;
                groupBox_Delivery.Enabled = false;
            } else {
                MessageBox.Show("错误！", "快发自动发货系统", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //自动发货
        void btnAutoSend_Click(object sender, EventArgs e) {
            // Turning delivery on needs at least one product for this account, counted fresh each
            // time. Turning it off has no check.
            if (btnAutoSend.Tag.ToString() == "False") {
                if (GetProductsCount() <= 0) {
                    MessageBox.Show("当前帐号下还没有设置任何宝贝，请选择“网店管理”->“宝贝管理”添加宝贝！", "未添加任何宝贝", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                btnAutoSend.Tag = "True";
                btnAutoSend.Text = "关闭自动发货";
                btnAutoSend.ForeColor = System.Drawing.Color.Blue;
                ShowTip(5000, "快发-提示（www.delivery-helper.example）", "已开启自动发货", System.Windows.Forms.ToolTipIcon.Info);
                //自动发货，启动线程
                this.CheckAndDeliveryOrders();
            } else if (btnAutoSend.Tag.ToString() == "True") {
                btnAutoSend.Tag = "False";
                btnAutoSend.Text = "开启自动发货";
                btnAutoSend.ForeColor = System.Drawing.Color.Red;
                ShowTip(5000, "快发-提示（www.delivery-helper.example）", "已关闭自动发货", System.Windows.Forms.ToolTipIcon.Warning);
                StopDeliveryOrders();
            }
        }

        /// <summary>
        /// 开启/关闭自动评价
        /// </summary>
        void btnAutoEvaluate_Click(object sender, EventArgs e) {
            //针对拍拍
            if (Account.AccountType == 2) {
                // Account type 2 never toggles evaluation: the button only offers to open the
                // platform's own evaluation settings in a modal window, then returns.
                string rMsg = "拍拍网已有自动评价功能，因此【快发自动发货软件】不提供针对拍拍网的自动评价功能。\r\n点击“确定”进入拍拍网登录后，设置自动评价方式及内容！";
                if (DialogResult.OK == MessageBox.Show(rMsg, "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Information)) {
                    Forms.Form_VisitUrl fOpenIE = new Forms.Form_VisitUrl("http://my.paipai.com/cgi-bin/evalmanage/autoshow?&isBuyLink=20");
                    fOpenIE.ShowDialog();
                }
                return;
            }

            if (btnAutoEvaluate.Tag.ToString() == "False") {
                // Turning evaluation on needs both a login and a non-null EvaluateType. Turning it
                // off needs neither.
                if (_LoginParams == null) {
                    MessageBox.Show("请登录后使用本功能！", "未登录", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (Account.EvaluateType == null) {
                    MessageBox.Show("您还没有设置自动评价方式，请设置自动评价方式后再使用此功能！", "未设置自动评价方式", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                btnAutoEvaluate.Tag = "True";
                btnAutoEvaluate.Text = "关闭自动评价";
                btnAutoEvaluate.ForeColor = System.Drawing.Color.Blue;
                ShowTip(5000, "快发-提示（www.delivery-helper.example）", "已开启自动评价", System.Windows.Forms.ToolTipIcon.Info);
                //自动评价，启动线程
                this.CheckAndEvaluateOrders();
            } else if (btnAutoEvaluate.Tag.ToString() == "True") {
                btnAutoEvaluate.Tag = "False";
                btnAutoEvaluate.Text = "开启自动评价";
                btnAutoEvaluate.ForeColor = System.Drawing.Color.Red;
                ShowTip(5000, "快发-提示（www.delivery-helper.example）", "已关闭自动评价", System.Windows.Forms.ToolTipIcon.Warning);
                StopEvalOrders();
            }
        }

        /// <summary>
        /// Shows the whole text of one selected entry, which may be wider than the list.
        /// </summary>
        void lbLog_DoubleClick(object sender, EventArgs e) {
            if (lbLog.SelectedItems.Count == 1) {
                MessageBox.Show(lbLog.SelectedItem.ToString(), "运行记录提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #region 发货信息的配置事件

        /// <summary>
        /// A radio switch raises this for both the button losing the check and the one gaining it.
        /// The early return means only the newly checked button stores its value, 1 here and 0 in
        /// rbEmptySend_CheckedChanged.
        /// </summary>
        void rbChatToolSend_CheckedChanged(object sender, EventArgs e) {
            if (!rbChatToolSend.Checked) return;
            Account.Update("ChatToolDelivery", 1);
            Account.ChatToolDelivery = true;
        }

        void rbEmptySend_CheckedChanged(object sender, EventArgs e) {
            if (!rbEmptySend.Checked) return;
            Account.Update("ChatToolDelivery", 0);
            Account.ChatToolDelivery = false;
        }

        /// <summary>
        /// Stores the value on every toggle, including toggles caused by LoadUI.
        /// </summary>
        void cbRemarkSend_CheckedChanged(object sender, EventArgs e) {
            Account.Update("RemarkDelivery", cbRemarkSend.Checked ? 1 : 0);
            Account.RemarkDelivery = cbRemarkSend.Checked;
        }

        /// <summary>
        /// Turning this on needs Inform_SenderSMTPServerUrl. Without it, unchecking the box
        /// re-enters this handler, now in the else branch, which stores AccountEmailDelivery as 0.
        /// </summary>
        void cbAccountEmailSend_CheckedChanged(object sender, EventArgs e) {
            if (cbAccountEmailSend.Checked && string.IsNullOrEmpty(Account.Inform_SenderSMTPServerUrl)) {
                string rMsg = "无法进行邮箱发货！您还没有设置发信邮箱！请点击“选项”菜单 ->“邮件配置”进行设置！";
                MessageBox.Show(rMsg, "邮箱发货设置失败", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                cbAccountEmailSend.Checked = false;
            } else {
                Account.Update("AccountEmailDelivery", cbAccountEmailSend.Checked ? 1 : 0);
                Account.AccountEmailDelivery = cbAccountEmailSend.Checked;
            }
        }

        /// <summary>
        /// Follows the same rule and the same re-entry path as cbAccountEmailSend_CheckedChanged,
        /// storing MessageBoxEmailDelivery instead.
        /// </summary>
        void cbMessageEmailSend_CheckedChanged(object sender, EventArgs e) {
            if (cbMessageEmailSend.Checked && string.IsNullOrEmpty(Account.Inform_SenderSMTPServerUrl)) {
                string rMsg = "无法进行邮箱发货！您还没有设置发信邮箱！请点击“选项”菜单 ->“邮件配置”进行设置！";
                MessageBox.Show(rMsg, "邮箱发货设置失败", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                cbMessageEmailSend.Checked = false;
            } else {
                Account.Update("MessageBoxEmailDelivery", cbMessageEmailSend.Checked ? 1 : 0);
                Account.MessageBoxEmailDelivery = cbMessageEmailSend.Checked;
            }
        }
        #endregion

        #region 库存卡密配置信息事件
        /// <summary>
        /// Holds the value at Enter, so Validating writes only when the number actually changed. If the
        /// text at Enter does not parse, the previous value is kept.
        /// </summary>
        int _lastScanUnDeliveryOrderCycle_Enter;
        /// <summary>
        /// Until the box first gets focus, the baseline stays at its default of 0.
        /// </summary>
        void txtScanUnDeliveryOrderCycle_Enter(object sender, EventArgs e) {
            int rCycle = 0;
            if (!int.TryParse(txtScanUnDeliveryOrderCycle.Text.Trim(), out rCycle)) {
                return;
            }
            _lastScanUnDeliveryOrderCycle_Enter = rCycle;
        }

        void txtScanUnDeliveryOrderCycle_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
            int rCycle = 0;
            // Valid range is 5–7200 seconds. On bad input, focus stays in the box and the text
            // is selected, and nothing is saved.
            if (!int.TryParse(txtScanUnDeliveryOrderCycle.Text.Trim(), out rCycle) || rCycle < 5 || rCycle > 7200) {
                MessageBox.Show("扫描未发货订单周期输入不正确！它应当是一个介于 5 至 7200 之间的数字", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
                txtScanUnDeliveryOrderCycle.SelectAll();
            } else {
                // Only a changed number is written. Entering with 30 and leaving with 30 saves
                // nothing, while leaving with 45 calls Account.Update and moves the baseline to
                // 45. The delivery timer picks up the new value on its next tick.
                if (rCycle != _lastScanUnDeliveryOrderCycle_Enter) {
                    Account.Update("ScanUnDeliveryOrderCycle", rCycle);
                    _lastScanUnDeliveryOrderCycle_Enter = rCycle;
                    Account.ScanUnDeliveryOrderCycle = rCycle;
                }
            }
        }

        /// <summary>
        /// This is the baseline for the minimum-inventory box, set on Enter and compared on
        /// Validating in the same way as the scan cycle.
        /// </summary>
        int _lastNoticeMinimumNumberOfInventory;

        void txtNoticeMinimumNumberOfInventory_Enter(object sender, EventArgs e) {
            int rNumber = 0;
            if (!int.TryParse(txtNoticeMinimumNumberOfInventory.Text.Trim(), out rNumber)) {
                return;
            }
            _lastNoticeMinimumNumberOfInventory = rNumber;
        }

        void txtNoticeMinimumNumberOfInventory_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
            int rNumber = 0;
            // Accepts 0 through 200. For example, "-1", "201" or empty text keeps focus in the box
            // and saves nothing.
            if (!int.TryParse(txtNoticeMinimumNumberOfInventory.Text.Trim(), out rNumber) || rNumber < 0 || rNumber > 200) {
                MessageBox.Show("“库存通知最小数量”输入不正确！它应当是一个介于 0 至 200 之间的数字", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
                txtNoticeMinimumNumberOfInventory.SelectAll();
            } else {
                if (rNumber != _lastNoticeMinimumNumberOfInventory) {
                    Account.Update("NoticeMinimumNumberOfInventory", rNumber);
                    _lastNoticeMinimumNumberOfInventory = rNumber;
                    Account.NoticeMinimumNumberOfInventory = rNumber;
                }
            }
        }

        /// <summary>
        /// Stores the value on every toggle, including the one LoadUI causes when the stored value
        /// is true.
        /// </summary>
        void cbSoftwareNoticeOfInventory_CheckedChanged(object sender, EventArgs e) {
            Account.Update("InventoryNotice_Software", cbSoftwareNoticeOfInventory.Checked ? 1 : 0);
            Account.InventoryNotice_Software = cbSoftwareNoticeOfInventory.Checked;
        }
        #endregion

        //快捷点击

        public void btnEmailInformSet_Click(object sender, EventArgs e) {
            // Opens the window modeless. It copies TopMost only when the parent form is top-most,
            // so the new window is not hidden behind it.
            Forms.Inform.Form_EmailSet fEmailSet = new Forms.Inform.Form_EmailSet(Account);
            //将窗口置于程序顶层
            if (this.ParentForm.TopMost) {
                fEmailSet.TopMost = true;
            }
            fEmailSet.Show();
        }

        /// <summary>
        /// Opens modeless with the same TopMost rule, and passes the whole Account.
        /// </summary>
        public void btnProductList_Click(object sender, EventArgs e) {
            Forms.Form_BaoBeiList fBBList = new Forms.Form_BaoBeiList(Account);
            //将窗口置于程序顶层
            if (this.ParentForm.TopMost) {
                fBBList.TopMost = true;
            }
            fBBList.Show();
        }

        void btnChargeCardList_Click(object sender, EventArgs e) {
            // Asks GetList for at most one of this account's products, using the same AccountId
            // filter as GetProductsCount.
            PRIDEZO.Entity.Product rEntity = new PRIDEZO.Entity.Product();
            var rFilterItem = new List<PRIDEZO.Entity.EntityBase.Filter>{ 
                new PRIDEZO.Entity.EntityBase.Filter(){
                    FilterParam1="AccountId",
                    FilterParam2="=",
                    FilterParam3=Account.Id.ToString(),
                    FilterParam4=""
                }
            };
            int rTotalCount = 0;
            System.Data.DataTable rDT = rEntity.GetList(rFilterItem, null, 1, 1, out rTotalCount);
            if (rDT == null || rDT.Rows.Count == 0) {
                MessageBox.Show("当前帐户还没有任何宝贝", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            } else {
                // Only the first product returned is passed to the form. The form also receives
                // the account through CurrentAccount.
                PRIDEZO.Entity.Product rProduct = rEntity.DataTableToEntity(rDT)[0];
                Forms.Form_ChargeCardList fChargeCardList = new Forms.Form_ChargeCardList(rProduct);
                //将窗口置于程序顶层
                if (this.ParentForm.TopMost) {
                    fChargeCardList.TopMost = true;
                }
                fChargeCardList.CurrentAccount = Account;
                fChargeCardList.Show();
            }
        }

        /// <summary>
        /// Opens the delivery settings for this account modeless. Changes made there reach workers
        /// through the same Account object.
        /// </summary>
        void btnAutoSend_Config_Click(object sender, EventArgs e) {
            Forms.Form_DeliverySet fDeliverySet = new Forms.Form_DeliverySet(Account);
            if (this.ParentForm.TopMost) {
                fDeliverySet.TopMost = true;
            }
            fDeliverySet.Show();
        }

        /// <summary>
        /// Load disables this button for account type 2, so it only opens for other accounts.
        /// </summary>
        void btnAutoEvaluate_Config_Click(object sender, EventArgs e) {
            Forms.Form_EvaluateSet fEvaluate = new Forms.Form_EvaluateSet(Account);
            if (this.ParentForm.TopMost) {
                fEvaluate.TopMost = true;
            }
            fEvaluate.Show();
        }

        /// <summary>
        /// 获取宝贝数量
        /// </summary>
        int GetProductsCount() {
            // Called by LoadUI for the label and by btnAutoSend_Click as the start check.
            PRIDEZO.Entity.Product rProduct = new PRIDEZO.Entity.Product();
            int rCount = 0;
            List<PRIDEZO.Entity.EntityBase.Filter> rFilter = new List<PRIDEZO.Entity.EntityBase.Filter>{
                    new PRIDEZO.Entity.EntityBase.Filter(){
                        FilterParam1="AccountId",
                        FilterParam2="=",
                        FilterParam3=Account.Id.ToString(),
                        FilterParam4=""
                    }
             };
            // The result is the total count of the account's products, not only those of the
            // first page of 100. A null table counts as 0.
            System.Data.DataTable dtNumProducts = rProduct.GetList(rFilter, null, 1, 100, out rCount);
            if (dtNumProducts != null) {
                // A table with no rows still returns the out total, which may be 0.
                return rCount;
            }
            return 0;
        }

        void toolTip1_Popup(object sender, PopupEventArgs e) {

        }

        #region 设计器生成的代码

        /// <summary>
        /// Holds toolTip1, so Dispose releases the tooltip through this container.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Label lblLoginStatus;
        private GroupBox groupBox_Delivery;
        private CheckBox cbMessageEmailSend;
        private CheckBox cbAccountEmailSend;
        private RadioButton rbEmptySend;
        private RadioButton rbChatToolSend;
        private Button btnAutoSend;
        private TextBox txtScanUnDeliveryOrderCycle;
        private Label label3;
        private Label label2;
        private GroupBox groupBox_Inventory;
        private Label lblProductsCount;
        private Label label4;
        private Button btnChargeCardList;
        private Button btnProductList;
        private Button btnLogin;
        private Button btnAutoEvaluate;
        private Button btnAutoEvaluate_Config;
        private Label label7;
        private TextBox txtNoticeMinimumNumberOfInventory;
        private CheckBox cbRemarkSend;
        private ListBox lbLog;
        private CheckBox cbSoftwareNoticeOfInventory;
        private Button btnAutoSend_Config;
        private ToolTip toolTip1;

        /// <summary>
        /// Runs when the owner removes or closes this control. Only the container's components are
        /// disposed here.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This is the designer layout. It sets both toggle buttons' Tag to "False", wires every
        /// handler above, and gives the text boxes defaults of 30 and 3, which LoadUI then
        /// overwrites.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.lblLoginStatus = new Label();
            this.groupBox_Delivery = new GroupBox();
            this.btnAutoSend_Config = new Button();
            this.btnAutoEvaluate_Config = new Button();
            this.btnAutoEvaluate = new Button();
            this.cbMessageEmailSend = new CheckBox();
            this.cbAccountEmailSend = new CheckBox();
            this.cbRemarkSend = new CheckBox();
            this.rbEmptySend = new RadioButton();
            this.rbChatToolSend = new RadioButton();
            this.btnAutoSend = new Button();
            this.txtScanUnDeliveryOrderCycle = new TextBox();
            this.label3 = new Label();
            this.label2 = new Label();
            this.groupBox_Inventory = new GroupBox();
            this.cbSoftwareNoticeOfInventory = new CheckBox();
            this.lblProductsCount = new Label();
            this.label7 = new Label();
            this.label4 = new Label();
            this.txtNoticeMinimumNumberOfInventory = new TextBox();
            this.btnChargeCardList = new Button();
            this.btnProductList = new Button();
            this.btnLogin = new Button();
            this.lbLog = new ListBox();
            this.toolTip1 = new ToolTip(this.components);
            this.groupBox_Delivery.SuspendLayout();
            this.groupBox_Inventory.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblLoginStatus
            // 
            this.lblLoginStatus.AutoSize = true;
            this.lblLoginStatus.ForeColor = System.Drawing.Color.Red;
            this.lblLoginStatus.Location = new System.Drawing.Point(18, 13);
            this.lblLoginStatus.Name = "lblLoginStatus";
            this.lblLoginStatus.Size = new System.Drawing.Size(41, 12);
            this.lblLoginStatus.TabIndex = 0;
            this.lblLoginStatus.Text = "未登录";
            // 
            // groupBox_Delivery
            // 
            this.groupBox_Delivery.Controls.Add(this.btnAutoSend_Config);
            this.groupBox_Delivery.Controls.Add(this.btnAutoEvaluate_Config);
            this.groupBox_Delivery.Controls.Add(this.btnAutoEvaluate);
            this.groupBox_Delivery.Controls.Add(this.cbMessageEmailSend);
            this.groupBox_Delivery.Controls.Add(this.cbAccountEmailSend);
            this.groupBox_Delivery.Controls.Add(this.cbRemarkSend);
            this.groupBox_Delivery.Controls.Add(this.rbEmptySend);
            this.groupBox_Delivery.Controls.Add(this.rbChatToolSend);
            this.groupBox_Delivery.Controls.Add(this.btnAutoSend);
            this.groupBox_Delivery.Controls.Add(this.txtScanUnDeliveryOrderCycle);
            this.groupBox_Delivery.Controls.Add(this.label3);
            this.groupBox_Delivery.Controls.Add(this.label2);
            this.groupBox_Delivery.Location = new System.Drawing.Point(15, 41);
            this.groupBox_Delivery.Name = "groupBox_Delivery";
            this.groupBox_Delivery.Size = new System.Drawing.Size(620, 81);
            this.groupBox_Delivery.TabIndex = 6;
            this.groupBox_Delivery.TabStop = false;
            this.groupBox_Delivery.Text = "发货设置";
            // 
            // btnAutoSend_Config
            // 
            this.btnAutoSend_Config.Location = new System.Drawing.Point(435, 42);
            this.btnAutoSend_Config.Name = "btnAutoSend_Config";
            this.btnAutoSend_Config.Size = new System.Drawing.Size(33, 27);
            this.btnAutoSend_Config.TabIndex = 16;
            this.btnAutoSend_Config.Text = "...";
            this.btnAutoSend_Config.UseVisualStyleBackColor = true;
            this.btnAutoSend_Config.Click += new System.EventHandler(this.btnAutoSend_Config_Click);
            // 
            // btnAutoEvaluate_Config
            // 
            this.btnAutoEvaluate_Config.Location = new System.Drawing.Point(571, 42);
            this.btnAutoEvaluate_Config.Name = "btnAutoEvaluate_Config";
            this.btnAutoEvaluate_Config.Size = new System.Drawing.Size(33, 27);
            this.btnAutoEvaluate_Config.TabIndex = 15;
            this.btnAutoEvaluate_Config.Text = "...";
            this.btnAutoEvaluate_Config.UseVisualStyleBackColor = true;
            this.btnAutoEvaluate_Config.Click += new System.EventHandler(this.btnAutoEvaluate_Config_Click);
            // 
            // btnAutoEvaluate
            // 
            this.btnAutoEvaluate.Location = new System.Drawing.Point(471, 42);
            this.btnAutoEvaluate.Name = "btnAutoEvaluate";
            this.btnAutoEvaluate.Size = new System.Drawing.Size(98, 27);
            this.btnAutoEvaluate.TabIndex = 15;
            this.btnAutoEvaluate.Tag = "False";
            this.btnAutoEvaluate.Text = "开启自动评价";
            this.btnAutoEvaluate.UseVisualStyleBackColor = true;
            this.btnAutoEvaluate.Click += new System.EventHandler(this.btnAutoEvaluate_Click);
            // 
            // cbMessageEmailSend
            // 
            this.cbMessageEmailSend.AutoSize = true;
            this.cbMessageEmailSend.Location = new System.Drawing.Point(7, 48);
            this.cbMessageEmailSend.Name = "cbMessageEmailSend";
            this.cbMessageEmailSend.Size = new System.Drawing.Size(144, 16);
            this.cbMessageEmailSend.TabIndex = 12;
            this.cbMessageEmailSend.Text = "留言邮箱发货(如果有)";
            this.cbMessageEmailSend.UseVisualStyleBackColor = true;
            this.cbMessageEmailSend.CheckedChanged += new System.EventHandler(this.cbMessageEmailSend_CheckedChanged);
            // 
            // cbAccountEmailSend
            // 
            this.cbAccountEmailSend.AutoSize = true;
            this.cbAccountEmailSend.Location = new System.Drawing.Point(395, 20);
            this.cbAccountEmailSend.Name = "cbAccountEmailSend";
            this.cbAccountEmailSend.Size = new System.Drawing.Size(168, 16);
            this.cbAccountEmailSend.TabIndex = 13;
            this.cbAccountEmailSend.Text = "支付宝邮箱发货（如果有）";
            this.cbAccountEmailSend.UseVisualStyleBackColor = true;
            this.cbAccountEmailSend.CheckedChanged += new System.EventHandler(this.cbAccountEmailSend_CheckedChanged);
            // 
            // cbRemarkSend
            // 
            this.cbRemarkSend.AutoSize = true;
            this.cbRemarkSend.Checked = true;
            this.cbRemarkSend.CheckState = CheckState.Checked;
            this.cbRemarkSend.Location = new System.Drawing.Point(304, 19);
            this.cbRemarkSend.Name = "cbRemarkSend";
            this.cbRemarkSend.Size = new System.Drawing.Size(72, 16);
            this.cbRemarkSend.TabIndex = 14;
            this.cbRemarkSend.Text = "备注发货";
            this.cbRemarkSend.UseVisualStyleBackColor = true;
            this.cbRemarkSend.CheckedChanged += new System.EventHandler(this.cbRemarkSend_CheckedChanged);
            // 
            // rbEmptySend
            // 
            this.rbEmptySend.AutoSize = true;
            this.rbEmptySend.Location = new System.Drawing.Point(168, 19);
            this.rbEmptySend.Name = "rbEmptySend";
            this.rbEmptySend.Size = new System.Drawing.Size(131, 16);
            this.rbEmptySend.TabIndex = 11;
            this.rbEmptySend.Text = "空发货（刷信誉用）";
            this.rbEmptySend.UseVisualStyleBackColor = true;
            this.rbEmptySend.CheckedChanged += new System.EventHandler(this.rbEmptySend_CheckedChanged);
            // 
            // rbChatToolSend
            // 
            this.rbChatToolSend.AutoSize = true;
            this.rbChatToolSend.Checked = true;
            this.rbChatToolSend.Location = new System.Drawing.Point(7, 19);
            this.rbChatToolSend.Name = "rbChatToolSend";
            this.rbChatToolSend.Size = new System.Drawing.Size(155, 16);
            this.rbChatToolSend.TabIndex = 10;
            this.rbChatToolSend.TabStop = true;
            this.rbChatToolSend.Text = "旺旺发货（需登录旺旺）";
            this.rbChatToolSend.UseVisualStyleBackColor = true;
            this.rbChatToolSend.CheckedChanged += new System.EventHandler(this.rbChatToolSend_CheckedChanged);
            // 
            // btnAutoSend
            // 
            this.btnAutoSend.Location = new System.Drawing.Point(335, 42);
            this.btnAutoSend.Name = "btnAutoSend";
            this.btnAutoSend.Size = new System.Drawing.Size(98, 27);
            this.btnAutoSend.TabIndex = 9;
            this.btnAutoSend.Tag = "False";
            this.btnAutoSend.Text = "开启自动发货";
            this.btnAutoSend.UseVisualStyleBackColor = true;
            this.btnAutoSend.Click += new System.EventHandler(this.btnAutoSend_Click);
            // 
            // txtScanUnDeliveryOrderCycle
            // 
            this.txtScanUnDeliveryOrderCycle.Location = new System.Drawing.Point(272, 46);
            this.txtScanUnDeliveryOrderCycle.Name = "txtScanUnDeliveryOrderCycle";
            this.txtScanUnDeliveryOrderCycle.Size = new System.Drawing.Size(40, 21);
            this.txtScanUnDeliveryOrderCycle.TabIndex = 8;
            this.txtScanUnDeliveryOrderCycle.Text = "30";
            this.txtScanUnDeliveryOrderCycle.Enter += new System.EventHandler(this.txtScanUnDeliveryOrderCycle_Enter);
            this.txtScanUnDeliveryOrderCycle.Validating += new System.ComponentModel.CancelEventHandler(this.txtScanUnDeliveryOrderCycle_Validating);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(316, 50);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(17, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = "秒";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(150, 50);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(125, 12);
            this.label2.TabIndex = 7;
            this.label2.Text = "扫描未发货订单周期：";
            // 
            // groupBox_Inventory
            // 
            this.groupBox_Inventory.Controls.Add(this.cbSoftwareNoticeOfInventory);
            this.groupBox_Inventory.Controls.Add(this.lblProductsCount);
            this.groupBox_Inventory.Controls.Add(this.label7);
            this.groupBox_Inventory.Controls.Add(this.label4);
            this.groupBox_Inventory.Controls.Add(this.txtNoticeMinimumNumberOfInventory);
            this.groupBox_Inventory.Controls.Add(this.btnChargeCardList);
            this.groupBox_Inventory.Controls.Add(this.btnProductList);
            this.groupBox_Inventory.Location = new System.Drawing.Point(15, 133);
            this.groupBox_Inventory.Name = "groupBox_Inventory";
            this.groupBox_Inventory.Size = new System.Drawing.Size(620, 72);
            this.groupBox_Inventory.TabIndex = 7;
            this.groupBox_Inventory.TabStop = false;
            this.groupBox_Inventory.Text = "库存卡密";
            // 
            // cbSoftwareNoticeOfInventory
            // 
            this.cbSoftwareNoticeOfInventory.AutoSize = true;
            this.cbSoftwareNoticeOfInventory.Location = new System.Drawing.Point(379, 31);
            this.cbSoftwareNoticeOfInventory.Name = "cbSoftwareNoticeOfInventory";
            this.cbSoftwareNoticeOfInventory.Size = new System.Drawing.Size(84, 16);
            this.cbSoftwareNoticeOfInventory.TabIndex = 3;
            this.cbSoftwareNoticeOfInventory.Text = "当库存不足";
            this.cbSoftwareNoticeOfInventory.UseVisualStyleBackColor = true;
            this.cbSoftwareNoticeOfInventory.CheckedChanged += new System.EventHandler(this.cbSoftwareNoticeOfInventory_CheckedChanged);
            // 
            // lblProductsCount
            // 
            this.lblProductsCount.AutoSize = true;
            this.lblProductsCount.Location = new System.Drawing.Point(81, 31);
            this.lblProductsCount.Name = "lblProductsCount";
            this.lblProductsCount.Size = new System.Drawing.Size(23, 12);
            this.lblProductsCount.TabIndex = 2;
            this.lblProductsCount.Text = "0";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(509, 32);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(77, 12);
            this.label7.TabIndex = 10;
            this.label7.Text = "个时通知我！";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 31);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 1;
            this.label4.Text = "宝贝数量：";
            // 
            // txtNoticeMinimumNumberOfInventory
            // 
            this.txtNoticeMinimumNumberOfInventory.Location = new System.Drawing.Point(464, 28);
            this.txtNoticeMinimumNumberOfInventory.Name = "txtNoticeMinimumNumberOfInventory";
            this.txtNoticeMinimumNumberOfInventory.Size = new System.Drawing.Size(40, 21);
            this.txtNoticeMinimumNumberOfInventory.TabIndex = 9;
            this.txtNoticeMinimumNumberOfInventory.Text = "3";
            this.txtNoticeMinimumNumberOfInventory.TextAlign = HorizontalAlignment.Center;
            this.txtNoticeMinimumNumberOfInventory.Enter += new System.EventHandler(this.txtNoticeMinimumNumberOfInventory_Enter);
            this.txtNoticeMinimumNumberOfInventory.Validating += new System.ComponentModel.CancelEventHandler(this.txtNoticeMinimumNumberOfInventory_Validating);
            // 
            // btnChargeCardList
            // 
            this.btnChargeCardList.Location = new System.Drawing.Point(243, 22);
            this.btnChargeCardList.Name = "btnChargeCardList";
            this.btnChargeCardList.Size = new System.Drawing.Size(114, 30);
            this.btnChargeCardList.TabIndex = 0;
            this.btnChargeCardList.Text = "卡密管理";
            this.btnChargeCardList.UseVisualStyleBackColor = true;
            this.btnChargeCardList.Click += new System.EventHandler(this.btnChargeCardList_Click);
            // 
            // btnProductList
            // 
            this.btnProductList.Location = new System.Drawing.Point(121, 22);
            this.btnProductList.Name = "btnProductList";
            this.btnProductList.Size = new System.Drawing.Size(114, 30);
            this.btnProductList.TabIndex = 0;
            this.btnProductList.Text = "宝贝管理";
            this.btnProductList.UseVisualStyleBackColor = true;
            this.btnProductList.Click += new System.EventHandler(this.btnProductList_Click);
            // 
            // btnLogin
            // 
            this.btnLogin.Location = new System.Drawing.Point(62, 8);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(41, 22);
            this.btnLogin.TabIndex = 0;
            this.btnLogin.Text = "登录";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // lbLog
            // 
            this.lbLog.FormattingEnabled = true;
            this.lbLog.ItemHeight = 12;
            this.lbLog.Location = new System.Drawing.Point(16, 221);
            this.lbLog.Name = "lbLog";
            this.lbLog.Size = new System.Drawing.Size(619, 124);
            this.lbLog.TabIndex = 9;
            this.lbLog.DoubleClick += new System.EventHandler(this.lbLog_DoubleClick);
            // 
            // toolTip1
            // 
            this.toolTip1.ToolTipIcon = ToolTipIcon.Info;
            this.toolTip1.Popup += new PopupEventHandler(this.toolTip1_Popup);
            // 
            // UC_AccountMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lbLog);
            this.Controls.Add(this.groupBox_Inventory);
            this.Controls.Add(this.groupBox_Delivery);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.lblLoginStatus);
            this.Name = "UC_AccountMain";
            this.Size = new System.Drawing.Size(638, 358);
            this.Load += new System.EventHandler(this.UC_AccountMain_Load);
            this.groupBox_Delivery.ResumeLayout(false);
            this.groupBox_Delivery.PerformLayout();
            this.groupBox_Inventory.ResumeLayout(false);
            this.groupBox_Inventory.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
