/*
 * Edits an account's auto-delivery switch, the two order-scan windows and its buyer blacklist. The
 * constructor copies the account's current values into the controls and loads the blacklist.
 * Blacklist additions and removals are written at once and survive Close, while the other settings
 * are written only when Save passes validation. Save updates each column in storage and also sets
 * it on the same Account object, so the caller holding it sees the new values without reloading.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PRIDEZO.Entity;

namespace NorsaTor.Forms
{
    /// <summary>
    /// 自动发货设置：登录后自动发货、扫描未发货订单的时间范围、买家黑名单。
    /// </summary>
    public class Form_DeliverySet : Form
    {
        /// <summary>
        /// Account whose settings are shown; it is the caller's object and is changed in place on
        /// save.
        /// </summary>
        private Account _Account;

        public Form_DeliverySet(Account account)
        {
            InitializeComponent();
            _Account = account;
            cbAutoDelivery.Checked = account.AutoDelivery;
            txtFirstDays.Text = account.ScanUnDeliveryOrder_First_Days.ToString();
            txtSecondMoreMinute.Text = account.ScanUnDeliveryOrder_SecondMore_Minute.ToString();
            LoadBlackList();
        }

        void LoadBlackList()
        {
            BlackList rEntity = new BlackList();
            int rTotalCount = 0;
            var rFilter = new List<EntityBase.Filter> { new EntityBase.Filter() { FilterParam1 = "AccountId", FilterParam2 = "=", FilterParam3 = _Account.Id.ToString(), FilterParam4 = "" } };
            // Only page 1 with up to 10000 entries for this account is read.
            lbBlackList.DataSource = rEntity.DataTableToEntity(rEntity.GetList(rFilter, "Buyer", 1, 10000, out rTotalCount));
        }

        private void btnAddBlack_Click(object sender, EventArgs e)
        {
            string rBuyer = txtBuyer.Text.Trim();
            // Rejects an empty name, and also a name for which Load reports an existing entry for
            // this account, so the same buyer is not stored twice.
            if (rBuyer == "" || new BlackList().Load(_Account.Id, rBuyer))
            {
                MessageBox.Show("请输入一个不在黑名单中的买家昵称！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            new BlackList() { AccountId = _Account.Id, Buyer = rBuyer }.Save();
            txtBuyer.Text = "";
            LoadBlackList();
        }

        private void btnRemoveBlack_Click(object sender, EventArgs e)
        {
            // Nothing happens when no entry is selected.
            if (lbBlackList.SelectedItem != null)
            {
                (lbBlackList.SelectedItem as BlackList).Delete();
                LoadBlackList();
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            int rDays = 0, rMinutes = 0;
            // The first scan looks back 1 to 90 days. Input such as "0", "91" or "abc" fails here,
            // and focus returns to the box.
            if (!int.TryParse(txtFirstDays.Text.Trim(), out rDays) || rDays < 1 || rDays > 90)
            {
                MessageBox.Show("首次扫描天数输入不正确！它应当是一个介于 1 至 90 之间的数字", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtFirstDays.Focus();
                return;
            }
            // Later scans look back 1 to 1440 minutes, which is at most one day.
            if (!int.TryParse(txtSecondMoreMinute.Text.Trim(), out rMinutes) || rMinutes < 1 || rMinutes > 1440)
            {
                MessageBox.Show("之后扫描分钟数输入不正确！它应当是一个介于 1 至 1440 之间的数字", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtSecondMoreMinute.Focus();
                return;
            }
            // Both numbers are checked before anything is written, so a bad value leaves all three
            // settings unchanged. The checkbox is stored as 1 or 0, and the in-memory flag is set
            // right after.
            _Account.Update("AutoDelivery", cbAutoDelivery.Checked ? 1 : 0);
            _Account.AutoDelivery = cbAutoDelivery.Checked;
            _Account.Update("ScanUnDeliveryOrder_First_Days", rDays);
            _Account.ScanUnDeliveryOrder_First_Days = rDays;
            _Account.Update("ScanUnDeliveryOrder_SecondMore_Minute", rMinutes);
            _Account.ScanUnDeliveryOrder_SecondMore_Minute = rMinutes;
            this.Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #region 设计器生成的代码

        private CheckBox cbAutoDelivery;
        private Label label1;
        private Label label2;
        private Label label3;
        private TextBox txtFirstDays;
        private TextBox txtSecondMoreMinute;
        private ListBox lbBlackList;
        private TextBox txtBuyer;
        private Button btnAddBlack;
        private Button btnRemoveBlack;
        private Button btnSave;
        private Button btnClose;

        private void InitializeComponent()
        {
            this.cbAutoDelivery = new CheckBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.txtFirstDays = new TextBox();
            this.txtSecondMoreMinute = new TextBox();
            this.lbBlackList = new ListBox();
            this.txtBuyer = new TextBox();
            this.btnAddBlack = new Button();
            this.btnRemoveBlack = new Button();
            this.btnSave = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // cbAutoDelivery
            // 
            this.cbAutoDelivery.AutoSize = true;
            this.cbAutoDelivery.Location = new Point(20, 18);
            this.cbAutoDelivery.Name = "cbAutoDelivery";
            this.cbAutoDelivery.Text = "登录后自动开启自动发货";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(20, 50);
            this.label1.Name = "label1";
            this.label1.Text = "首次扫描最近几天的订单：";
            // 
            // txtFirstDays
            // 
            this.txtFirstDays.Location = new Point(180, 47);
            this.txtFirstDays.Name = "txtFirstDays";
            this.txtFirstDays.Size = new Size(50, 21);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(20, 80);
            this.label2.Name = "label2";
            this.label2.Text = "之后扫描最近几分钟的订单：";
            // 
            // txtSecondMoreMinute
            // 
            this.txtSecondMoreMinute.Location = new Point(180, 77);
            this.txtSecondMoreMinute.Name = "txtSecondMoreMinute";
            this.txtSecondMoreMinute.Size = new Size(50, 21);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(20, 112);
            this.label3.Name = "label3";
            this.label3.Text = "买家黑名单：";
            // 
            // lbBlackList
            // 
            this.lbBlackList.DisplayMember = "Buyer";
            this.lbBlackList.Location = new Point(20, 132);
            this.lbBlackList.Name = "lbBlackList";
            this.lbBlackList.Size = new Size(200, 124);
            // 
            // txtBuyer
            // 
            this.txtBuyer.Location = new Point(230, 132);
            this.txtBuyer.Name = "txtBuyer";
            this.txtBuyer.Size = new Size(120, 21);
            // 
            // btnAddBlack
            // 
            this.btnAddBlack.Location = new Point(230, 160);
            this.btnAddBlack.Name = "btnAddBlack";
            this.btnAddBlack.Size = new Size(75, 23);
            this.btnAddBlack.Text = "添加";
            this.btnAddBlack.Click += new EventHandler(this.btnAddBlack_Click);
            // 
            // btnRemoveBlack
            // 
            this.btnRemoveBlack.Location = new Point(230, 190);
            this.btnRemoveBlack.Name = "btnRemoveBlack";
            this.btnRemoveBlack.Size = new Size(75, 23);
            this.btnRemoveBlack.Text = "移除";
            this.btnRemoveBlack.Click += new EventHandler(this.btnRemoveBlack_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(100, 270);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.Text = "保存(&S)";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(190, 270);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // Form_DeliverySet
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(370, 310);
            this.Controls.Add(this.cbAutoDelivery);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtFirstDays);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtSecondMoreMinute);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lbBlackList);
            this.Controls.Add(this.txtBuyer);
            this.Controls.Add(this.btnAddBlack);
            this.Controls.Add(this.btnRemoveBlack);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_DeliverySet";
            this.Text = "自动发货设置";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
