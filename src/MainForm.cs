/*
 * Builds one tab per stored account, each holding a UC_AccountMain panel, and runs the tray icon
 * and two global hotkeys. The constructor loads the accounts into tabs. The Load handler then
 * calls LoadConfig(true), which registers the enabled hotkeys against the window handle and
 * applies the top-most and minimize-to-tray settings. WndProc turns hotkey messages into show or
 * hide. The mail-settings and product-list menu items hand the click to the panel on the selected
 * tab.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PRIDEZO.Common;
using PRIDEZO.Entity;
using NorsaTor.UserControls;

namespace NorsaTor
{
    /// <summary>
    /// 主窗口：一个帐号一个标签页，托盘图标，老板键。
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Windows sends this message when a registered hotkey is pressed; WParam carries the id
        /// given at registration (100 for show, 101 for hide).
        /// </summary>
        const int WM_HOTKEY = 0x0312;
        /// <summary>
        /// LoadConfig sets this from the config and MainForm_Resize reads it.
        /// </summary>
        bool rMinimizeToTray;

        public MainForm()
        {
            InitializeComponent();
            Account rAccount = new Account();
            int rTotalCount = 0;
            // Only the first page of the list is requested, so at most 100 accounts get a tab.
            foreach (Account account in rAccount.DataTableToEntity(rAccount.GetList(null, null, 1, 100, out rTotalCount)))
            {
                TabPage page = new TabPage(account.AccountName);
                // The panel is the tab's first control, and the menu handlers below depend on that
                // through Controls[0].
                UC_AccountMain panel = new UC_AccountMain() { Account = account, Dock = DockStyle.Fill };
                page.Controls.Add(panel);
                tabAccounts.TabPages.Add(page);
            }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Passing true registers the enabled hotkeys as well as applying the window settings.
            LoadConfig(true);
        }

        /// <summary>
        /// 读取软件配置：true（启动时）同时注册已启用的热键；false 只应用置顶与最小化到托盘。
        /// </summary>
        public void LoadConfig(bool IsStart)
        {
            // Both hotkey checks share these; each value reaches RegisterHotKey only when both
            // settings parse.
            int rModifiers = 0, rKey = 0;
            if (IsStart)
            {
                // Id 100 is registered only when the switch reads true in any letter case and both
                // settings parse as integers; for example, a key setting of 65 casts to Keys.A.
                if (Config.GetConfig("EnabledHotKey-ShowMainForm").ToLower() == "true"
                    && int.TryParse(Config.GetConfig("HotKey-ShowMainForm-1"), out rModifiers) && int.TryParse(Config.GetConfig("HotKey-ShowMainForm-2"), out rKey))
                    RegisterHotKey(100, (HotKey.KeyModifiers)rModifiers, (Keys)rKey);
                if (Config.GetConfig("EnabledHotKey-HideMainForm").ToLower() == "true"
                    && int.TryParse(Config.GetConfig("HotKey-HideMainForm-1"), out rModifiers) && int.TryParse(Config.GetConfig("HotKey-HideMainForm-2"), out rKey))
                    RegisterHotKey(101, (HotKey.KeyModifiers)rModifiers, (Keys)rKey);
            }
            // This runs on every call, so LoadConfig(false) updates the window after a settings
            // change without touching the hotkeys.
            this.TopMost = Config.GetConfig("MainForm-Top").ToLower() == "true";
            rMinimizeToTray = Config.GetConfig("MainFormMinimizeToTray").ToLower() == "true";
        }

        /// <summary>
        /// 注册全局热键，系统不接受时（如 Linux 上没有 user32）返回 false。
        /// </summary>
        public bool RegisterHotKey(int id, HotKey.KeyModifiers modifiers, Keys key)
        {
            // Any exception from the native call, such as user32 being absent, becomes false, so
            // callers see only success or failure.
            try
            {
                return HotKey.RegisterHotKey(this.Handle, id, modifiers, key);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool UnRegisterHotKey(int id)
        {
            try
            {
                // As with registration, a failure of any kind comes back as false.
                return HotKey.UnregisterHotKey(this.Handle, id);
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_HOTKEY)
            {
                // Ids other than 100 and 101 are ignored, and every message still goes on to
                // base.WndProc.
                if (m.WParam.ToInt32() == 100)
                    ShowMainForm();
                else if (m.WParam.ToInt32() == 101)
                    this.Hide();
            }
            // This must always run so the form keeps its normal message handling.
            base.WndProc(ref m);
        }

        /// <summary>
        /// 托盘气泡提示
        /// </summary>
        public void ShowTip(int Timeout, string Title, string Text, ToolTipIcon _ToolTipIcon)
        {
            notifyIcon1.ShowBalloonTip(Timeout, Title, Text, _ToolTipIcon);
        }

        void ShowMainForm()
        {
            this.Show();
            // Show does not change WindowState, so a minimized window has to be restored here
            // before it is activated.
            if (this.WindowState == FormWindowState.Minimized)
                this.WindowState = FormWindowState.Normal;
            this.Activate();
        }

        private void MainForm_Resize(object sender, EventArgs e)
        {
            // Minimizing hides the window only when the tray setting is on; the tray icon's
            // double-click or hotkey 100 brings it back through ShowMainForm.
            if (this.WindowState == FormWindowState.Minimized && rMinimizeToTray)
                this.Hide();
        }

        private void notifyIcon1_DoubleClick(object sender, EventArgs e)
        {
            ShowMainForm();
        }

        private void menuMainSet_Click(object sender, EventArgs e)
        {
            new Forms.Form_MainSet(this).ShowDialog();
        }

        private void menuEmailSet_Click(object sender, EventArgs e)
        {
            // With no tab selected (no accounts) this does nothing; otherwise the selected panel
            // runs its own button handler as if that button were clicked.
            if (tabAccounts.SelectedTab != null)
                (tabAccounts.SelectedTab.Controls[0] as UC_AccountMain).btnEmailInformSet_Click(sender, e);
        }

        private void menuProductList_Click(object sender, EventArgs e)
        {
            if (tabAccounts.SelectedTab != null)
                (tabAccounts.SelectedTab.Controls[0] as UC_AccountMain).btnProductList_Click(sender, e);
        }

        #region 设计器生成的代码

        private System.ComponentModel.IContainer components = null;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem menuOption;
        private ToolStripMenuItem menuMainSet;
        private ToolStripMenuItem menuEmailSet;
        private ToolStripMenuItem menuShop;
        private ToolStripMenuItem menuProductList;
        private TabControl tabAccounts;
        private NotifyIcon notifyIcon1;

        protected override void Dispose(bool disposing)
        {
            // Only components, which owns the tray icon, is disposed here; base.Dispose handles
            // the controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new MenuStrip();
            this.menuOption = new ToolStripMenuItem();
            this.menuMainSet = new ToolStripMenuItem();
            this.menuEmailSet = new ToolStripMenuItem();
            this.menuShop = new ToolStripMenuItem();
            this.menuProductList = new ToolStripMenuItem();
            this.tabAccounts = new TabControl();
            this.notifyIcon1 = new NotifyIcon(this.components);
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.menuOption, this.menuShop });
            this.menuStrip1.Name = "menuStrip1";
            // 
            // menuOption
            // 
            this.menuOption.DropDownItems.AddRange(new ToolStripItem[] { this.menuMainSet, this.menuEmailSet });
            this.menuOption.Name = "menuOption";
            this.menuOption.Text = "选项";
            // 
            // menuMainSet
            // 
            this.menuMainSet.Name = "menuMainSet";
            this.menuMainSet.Text = "软件配置";
            this.menuMainSet.Click += new EventHandler(this.menuMainSet_Click);
            // 
            // menuEmailSet
            // 
            this.menuEmailSet.Name = "menuEmailSet";
            this.menuEmailSet.Text = "邮件配置";
            this.menuEmailSet.Click += new EventHandler(this.menuEmailSet_Click);
            // 
            // menuShop
            // 
            this.menuShop.DropDownItems.AddRange(new ToolStripItem[] { this.menuProductList });
            this.menuShop.Name = "menuShop";
            this.menuShop.Text = "网店管理";
            // 
            // menuProductList
            // 
            this.menuProductList.Name = "menuProductList";
            this.menuProductList.Text = "宝贝管理";
            this.menuProductList.Click += new EventHandler(this.menuProductList_Click);
            // 
            // tabAccounts
            // 
            this.tabAccounts.Dock = DockStyle.Fill;
            this.tabAccounts.Name = "tabAccounts";
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Icon = SystemIcons.Application;
            this.notifyIcon1.Text = "快发自动发货软件";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.DoubleClick += new EventHandler(this.notifyIcon1_DoubleClick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(660, 410);
            this.Controls.Add(this.tabAccounts);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = "快发自动发货软件";
            this.Load += new EventHandler(this.MainForm_Load);
            this.Resize += new EventHandler(this.MainForm_Resize);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
