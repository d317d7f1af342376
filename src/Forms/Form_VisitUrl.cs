/*
 * Shows a web page in a window-filling browser. Navigation starts in the constructor, after
 * InitializeComponent has created the browser.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NorsaTor.Forms
{
    /// <summary>
    /// 在窗口中打开网页。
    /// </summary>
    public class Form_VisitUrl : Form
    {
        public Form_VisitUrl(string Url)
        {
            InitializeComponent();
            webBrowser1.Navigate(Url);
        }

        #region 设计器生成的代码

        /// <summary>
        /// Protected so that derived windows can reach the browser.
        /// </summary>
        protected WebBrowser webBrowser1;

        private void InitializeComponent()
        {
            this.webBrowser1 = new WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = DockStyle.Fill;
            this.webBrowser1.Name = "webBrowser1";
            // 
            // Form_VisitUrl
            // 
            this.ClientSize = new Size(800, 560);
            this.Controls.Add(this.webBrowser1);
            this.Name = "Form_VisitUrl";
            this.Text = "快发自动发货系统";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
