/*
 * Logs a seller in by posting the app key, nick and password to the URL in setting TLogin and
 * reading an XML reply. A login_response root fills _LoginParams with session and nick and closes
 * the dialog with OK. Any other root, or any exception, shows a message and leaves the dialog open
 * for another try. Callers should read _LoginParams only after ShowDialog returns OK.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using PRIDEZO.Common;
using PRIDEZO.Entity;

namespace NorsaTor.Forms
{
    /// <summary>
    /// 淘宝登录：以卖家帐号和密码在登录页（设置 TLogin）登录，成功时得到 SessionKey 与 UserNick。
    /// </summary>
    public class Form_Login : Form
    {
        private string _AppKey;

        /// <summary>
        /// Null until a login succeeds.
        /// </summary>
        public LoginParams _LoginParams;

        public Form_Login(string AppKey)
        {
            InitializeComponent();
            _AppKey = AppKey;
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            // The nick is trimmed, but the password is sent as typed.
            if (txtNick.Text.Trim() == "" || txtPassword.Text == "")
            {
                lblMessage.Text = "请输入帐号和密码！";
                return;
            }
            try
            {
                using (WebClient client = new WebClient())
                {
                    byte[] reply = client.UploadValues(Config.GetConfig("TLogin"), new NameValueCollection() { { "app_key", _AppKey }, { "nick", txtNick.Text.Trim() }, { "password", txtPassword.Text } });
                    XElement response = XDocument.Parse(Encoding.UTF8.GetString(reply)).Root;
                    // Any root other than login_response is treated as an error reply whose msg
                    // element holds the reason; if msg is absent, the text after the prefix is
                    // empty.
                    if (response.Name != "login_response")
                    {
                        lblMessage.Text = "登录失败：" + (string)response.Element("msg");
                        return;
                    }
                    _LoginParams = new LoginParams() { SessionKey = (string)response.Element("session"), UserNick = (string)response.Element("nick") };
                }
            }
            catch (Exception err)
            {
                lblMessage.Text = "连接淘宝服务器失败：" + err.Message;
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #region 设计器生成的代码

        private Label label1;
        private Label label2;
        private Label lblMessage;
        private TextBox txtNick;
        private TextBox txtPassword;
        private Button btnLogin;
        private Button btnCancel;

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.lblMessage = new Label();
            this.txtNick = new TextBox();
            this.txtPassword = new TextBox();
            this.btnLogin = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(20, 23);
            this.label1.Name = "label1";
            this.label1.Text = "帐号：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(20, 55);
            this.label2.Name = "label2";
            this.label2.Text = "密码：";
            // 
            // txtNick
            // 
            this.txtNick.Location = new Point(70, 20);
            this.txtNick.Name = "txtNick";
            this.txtNick.Size = new Size(180, 21);
            this.txtNick.TabIndex = 0;
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new Point(70, 52);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new Size(180, 21);
            this.txtPassword.TabIndex = 1;
            // 
            // lblMessage
            // 
            this.lblMessage.ForeColor = Color.Red;
            this.lblMessage.Location = new Point(20, 82);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(240, 30);
            // 
            // btnLogin
            // 
            this.btnLogin.Location = new Point(70, 118);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new Size(75, 23);
            this.btnLogin.TabIndex = 2;
            this.btnLogin.Text = "登录";
            this.btnLogin.Click += new EventHandler(this.btnLogin_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(160, 118);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // Form_Login
            // 
            this.AcceptButton = this.btnLogin;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(280, 160);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtNick);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_Login";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "淘宝登录";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
