/*
 * Edits the account's automatic review type, review text and the period for scanning orders that
 * await a review. Saving validates the input, writes each value to storage and copies it onto the
 * caller's Account object before closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PRIDEZO.Entity;

namespace NorsaTor.Forms
{
    /// <summary>
    /// 自动评价设置：评价方式、评价内容、扫描待评价订单周期。
    /// </summary>
    public class Form_EvaluateSet : Form
    {
        private Account _Account;

        public Form_EvaluateSet(Account account)
        {
            InitializeComponent();
            _Account = account;
            // EvaluateType 1, 2 and 3 map to dropdown index 0, 1 and 2 by item order. A null type
            // gives -1, which leaves nothing selected, so Save then demands a choice.
            cbEvaluateType.SelectedIndex = (account.EvaluateType ?? 0) - 1;
            txtEvaluateContent.Text = account.EvaluateContent;
            txtScanUnEvaluateOrderCycle.Text = account.ScanUnEvaluateOrderCycle.ToString();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            int rCycle = 0;
            if (cbEvaluateType.SelectedIndex < 0)
            {
                MessageBox.Show("请选择评价方式！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The period is in seconds, per the label, and must lie between 5 and 7200, which is
            // up to two hours.
            if (!int.TryParse(txtScanUnEvaluateOrderCycle.Text.Trim(), out rCycle) || rCycle < 5 || rCycle > 7200)
            {
                MessageBox.Show("扫描待评价订单周期输入不正确！它应当是一个介于 5 至 7200 之间的数字", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtScanUnEvaluateOrderCycle.Focus();
                txtScanUnEvaluateOrderCycle.SelectAll();
                return;
            }
            // Adds 1 to turn the index back into the stored type; for example, the second item
            // gives 2.
            _Account.Update("EvaluateType", cbEvaluateType.SelectedIndex + 1);
            _Account.EvaluateType = cbEvaluateType.SelectedIndex + 1;
            _Account.Update("EvaluateContent", txtEvaluateContent.Text);
            _Account.EvaluateContent = txtEvaluateContent.Text;
            _Account.Update("ScanUnEvaluateOrderCycle", rCycle);
            _Account.ScanUnEvaluateOrderCycle = rCycle;
            this.Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #region 设计器生成的代码

        private Label label1;
        private Label label2;
        private Label label3;
        private ComboBox cbEvaluateType;
        private TextBox txtEvaluateContent;
        private TextBox txtScanUnEvaluateOrderCycle;
        private Button btnSave;
        private Button btnClose;

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.cbEvaluateType = new ComboBox();
            this.txtEvaluateContent = new TextBox();
            this.txtScanUnEvaluateOrderCycle = new TextBox();
            this.btnSave = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(20, 23);
            this.label1.Name = "label1";
            this.label1.Text = "评价方式：";
            // 
            // cbEvaluateType
            // 
            this.cbEvaluateType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbEvaluateType.Items.AddRange(new object[] { "好评", "中评", "差评" });
            this.cbEvaluateType.Location = new Point(110, 20);
            this.cbEvaluateType.Name = "cbEvaluateType";
            this.cbEvaluateType.Size = new Size(100, 20);
            this.cbEvaluateType.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(20, 55);
            this.label2.Name = "label2";
            this.label2.Text = "评价内容：";
            // 
            // txtEvaluateContent
            // 
            this.txtEvaluateContent.Location = new Point(110, 52);
            this.txtEvaluateContent.Multiline = true;
            this.txtEvaluateContent.Name = "txtEvaluateContent";
            this.txtEvaluateContent.Size = new Size(250, 80);
            this.txtEvaluateContent.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(20, 147);
            this.label3.Name = "label3";
            this.label3.Text = "扫描周期（秒）：";
            // 
            // txtScanUnEvaluateOrderCycle
            // 
            this.txtScanUnEvaluateOrderCycle.Location = new Point(130, 144);
            this.txtScanUnEvaluateOrderCycle.Name = "txtScanUnEvaluateOrderCycle";
            this.txtScanUnEvaluateOrderCycle.Size = new Size(60, 21);
            this.txtScanUnEvaluateOrderCycle.TabIndex = 2;
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(110, 185);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.TabIndex = 3;
            this.btnSave.Text = "保存(&S)";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(200, 185);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // Form_EvaluateSet
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(390, 225);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbEvaluateType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtEvaluateContent);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtScanUnEvaluateOrderCycle);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_EvaluateSet";
            this.Text = "自动评价设置";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
