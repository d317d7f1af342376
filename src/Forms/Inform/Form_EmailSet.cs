/*
 * Shows an account's outgoing-mail settings, its own address and the copy-to-me flag, and writes
 * them back into the same Account object on save. The constructor fills each box from the account
 * once InitializeComponent has built the boxes. btnSave_Click checks the input, copies the trimmed
 * values back and calls Account.Save, and it closes the dialog only when Save does not return -1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PRIDEZO.Common;
using PRIDEZO.Entity;

namespace NorsaTor.Forms.Inform
{
    /// <summary>
    /// 邮件配置：发信邮箱、发信人、登录名、密码、SMTP 服务器，本人邮箱与抄送给我。
    /// </summary>
    public class Form_EmailSet : Form
    {
        /// <summary>
        /// The account passed in is edited in place, so the caller's object holds the new values
        /// even when Save then fails.
        /// </summary>
        private Account _Account;

        public Form_EmailSet(Account account)
        {
            // This must run first, because the boxes stay null until InitializeComponent creates
            // them.
            InitializeComponent();
            _Account = account;
            txtSenderEmail.Text = account.Inform_SenderEmail;
            txtSenderName.Text = account.Inform_SenderName;
            txtLoginName.Text = account.Inform_SenderUserLoginName;
            txtPassword.Text = account.Inform_SenderUserPassword;
            txtSMTPServerUrl.Text = account.Inform_SenderSMTPServerUrl;
            txtEmail.Text = account.Email;
            cbCopyToMe.Checked = account.Inform_CopyToMe;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The sender address must pass Main.IsEmail and the SMTP server must not be blank; if
            // either check fails, nothing is written to the account.
            if (!Main.IsEmail(txtSenderEmail.Text) || txtSMTPServerUrl.Text.Trim() == "")
            {
                MessageBox.Show("请填写正确的发信邮箱和 SMTP 服务器！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The own address is optional: a blank box passes, and anything else must be a valid
            // address.
            if (txtEmail.Text.Trim() != "" && !Main.IsEmail(txtEmail.Text))
            {
                MessageBox.Show("本人邮箱不正确！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            _Account.Inform_SenderEmail = txtSenderEmail.Text.Trim();
            _Account.Inform_SenderName = txtSenderName.Text.Trim();
            _Account.Inform_SenderUserLoginName = txtLoginName.Text.Trim();
            // Only the password is stored untrimmed, so leading or trailing spaces stay part of
            // it.
            _Account.Inform_SenderUserPassword = txtPassword.Text;
            _Account.Inform_SenderSMTPServerUrl = txtSMTPServerUrl.Text.Trim();
            _Account.Email = txtEmail.Text.Trim();
            _Account.Inform_CopyToMe = cbCopyToMe.Checked;
            // Save returning -1 counts as failure, and the dialog then stays open with the entered
            // values.
            if (_Account.Save() == -1)
            {
                MessageBox.Show("保存失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            this.Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #region 设计器生成的代码

        private TextBox txtSenderEmail;
        private TextBox txtSenderName;
        private TextBox txtLoginName;
        private TextBox txtPassword;
        private TextBox txtSMTPServerUrl;
        private TextBox txtEmail;
        private CheckBox cbCopyToMe;
        private Button btnSave;
        private Button btnClose;

        /// <summary>
        /// The six rows are 30 pixels apart. For example, row 4 (the SMTP server) puts its box at y
        /// = 20 + 30 * 4 = 140 and its label at 143.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtSenderEmail = new TextBox();
            this.txtSenderName = new TextBox();
            this.txtLoginName = new TextBox();
            this.txtPassword = new TextBox();
            this.txtSMTPServerUrl = new TextBox();
            this.txtEmail = new TextBox();
            this.cbCopyToMe = new CheckBox();
            this.btnSave = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // the text boxes, one a row under its label
            // 
            TextBox[] rBoxes = { this.txtSenderEmail, this.txtSenderName, this.txtLoginName, this.txtPassword, this.txtSMTPServerUrl, this.txtEmail };
            string[] rNames = { "txtSenderEmail", "txtSenderName", "txtLoginName", "txtPassword", "txtSMTPServerUrl", "txtEmail" };
            string[] rLabels = { "发信邮箱：", "发信人：", "登录名：", "密码：", "SMTP 服务器：", "本人邮箱：" };
            for (int i = 0; i < rBoxes.Length; i++)
            {
                this.Controls.Add(new Label() { AutoSize = true, Location = new Point(20, 23 + 30 * i), Text = rLabels[i] });
                rBoxes[i].Location = new Point(120, 20 + 30 * i);
                rBoxes[i].Name = rNames[i];
                rBoxes[i].Size = new Size(200, 21);
                rBoxes[i].TabIndex = i;
                this.Controls.Add(rBoxes[i]);
            }
            this.txtPassword.PasswordChar = '*';
            // 
            // cbCopyToMe
            // 
            this.cbCopyToMe.AutoSize = true;
            this.cbCopyToMe.Location = new Point(120, 200);
            this.cbCopyToMe.Name = "cbCopyToMe";
            this.cbCopyToMe.Text = "发货邮件抄送给我";
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(120, 235);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.Text = "保存(&S)";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(210, 235);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // Form_EmailSet
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(350, 275);
            this.Controls.Add(this.cbCopyToMe);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_EmailSet";
            this.Text = "邮件配置";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
