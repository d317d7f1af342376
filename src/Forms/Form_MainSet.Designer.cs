namespace NorsaTor.Forms
{
    partial class Form_MainSet
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_MainSet));
            this.label1 = new System.Windows.Forms.Label();
            this.cbMin2Tray = new System.Windows.Forms.CheckBox();
            this.cbHotKey1 = new System.Windows.Forms.CheckBox();
            this.cbKey1_1 = new System.Windows.Forms.ComboBox();
            this.cbStartWithWindows = new System.Windows.Forms.CheckBox();
            this.cbKey1_2 = new System.Windows.Forms.ComboBox();
            this.cbHotKey2 = new System.Windows.Forms.CheckBox();
            this.cbTop = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.cbKey2_1 = new System.Windows.Forms.ComboBox();
            this.cbKey2_2 = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(328, 68);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(11, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "+";
            // 
            // cbMin2Tray
            // 
            this.cbMin2Tray.AutoSize = true;
            this.cbMin2Tray.Checked = true;
            this.cbMin2Tray.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbMin2Tray.Location = new System.Drawing.Point(20, 36);
            this.cbMin2Tray.Name = "cbMin2Tray";
            this.cbMin2Tray.Size = new System.Drawing.Size(156, 16);
            this.cbMin2Tray.TabIndex = 1;
            this.cbMin2Tray.Text = "主窗口最小化到系统托盘";
            this.cbMin2Tray.UseVisualStyleBackColor = true;
            // 
            // cbHotKey1
            // 
            this.cbHotKey1.AutoSize = true;
            this.cbHotKey1.Location = new System.Drawing.Point(20, 68);
            this.cbHotKey1.Name = "cbHotKey1";
            this.cbHotKey1.Size = new System.Drawing.Size(174, 16);
            this.cbHotKey1.TabIndex = 2;
            this.cbHotKey1.Text = "启用全局老板键 - 显示软件";
            this.cbHotKey1.UseVisualStyleBackColor = true;
            // 
            // cbKey1_1
            // 
            this.cbKey1_1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbKey1_1.FormattingEnabled = true;
            this.cbKey1_1.Location = new System.Drawing.Point(200, 66);
            this.cbKey1_1.Name = "cbKey1_1";
            this.cbKey1_1.Size = new System.Drawing.Size(122, 20);
            this.cbKey1_1.TabIndex = 3;
            // 
            // cbStartWithWindows
            // 
            this.cbStartWithWindows.AutoSize = true;
            this.cbStartWithWindows.Checked = true;
            this.cbStartWithWindows.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbStartWithWindows.Location = new System.Drawing.Point(20, 132);
            this.cbStartWithWindows.Name = "cbStartWithWindows";
            this.cbStartWithWindows.Size = new System.Drawing.Size(126, 16);
            this.cbStartWithWindows.TabIndex = 6;
            this.cbStartWithWindows.Text = "随Windows开机启动";
            this.cbStartWithWindows.UseVisualStyleBackColor = true;
            // 
            // cbKey1_2
            // 
            this.cbKey1_2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbKey1_2.FormattingEnabled = true;
            this.cbKey1_2.Location = new System.Drawing.Point(345, 66);
            this.cbKey1_2.Name = "cbKey1_2";
            this.cbKey1_2.Size = new System.Drawing.Size(85, 20);
            this.cbKey1_2.TabIndex = 4;
            // 
            // cbHotKey2
            // 
            this.cbHotKey2.AutoSize = true;
            this.cbHotKey2.Location = new System.Drawing.Point(20, 100);
            this.cbHotKey2.Name = "cbHotKey2";
            this.cbHotKey2.Size = new System.Drawing.Size(174, 16);
            this.cbHotKey2.TabIndex = 5;
            this.cbHotKey2.Text = "启用全局老板键 - 隐藏软件";
            this.cbHotKey2.UseVisualStyleBackColor = true;
            // 
            // cbTop
            // 
            this.cbTop.AutoSize = true;
            this.cbTop.Location = new System.Drawing.Point(20, 164);
            this.cbTop.Name = "cbTop";
            this.cbTop.Size = new System.Drawing.Size(84, 16);
            this.cbTop.TabIndex = 7;
            this.cbTop.Text = "主窗口置顶";
            this.cbTop.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(97, 220);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "确定(&O)";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(188, 220);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 9;
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(279, 220);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 10;
            this.btnApply.Text = "应用(&A)";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(328, 100);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(11, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "+";
            // 
            // cbKey2_1
            // 
            this.cbKey2_1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbKey2_1.FormattingEnabled = true;
            this.cbKey2_1.Location = new System.Drawing.Point(200, 98);
            this.cbKey2_1.Name = "cbKey2_1";
            this.cbKey2_1.Size = new System.Drawing.Size(122, 20);
            this.cbKey2_1.TabIndex = 3;
            // 
            // cbKey2_2
            // 
            this.cbKey2_2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbKey2_2.FormattingEnabled = true;
            this.cbKey2_2.Location = new System.Drawing.Point(345, 98);
            this.cbKey2_2.Name = "cbKey2_2";
            this.cbKey2_2.Size = new System.Drawing.Size(85, 20);
            this.cbKey2_2.TabIndex = 4;
            // 
            // Form_MainSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(452, 264);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.cbTop);
            this.Controls.Add(this.cbStartWithWindows);
            this.Controls.Add(this.cbKey2_2);
            this.Controls.Add(this.cbKey1_2);
            this.Controls.Add(this.cbKey2_1);
            this.Controls.Add(this.cbKey1_1);
            this.Controls.Add(this.cbHotKey2);
            this.Controls.Add(this.cbHotKey1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbMin2Tray);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_MainSet";
            this.Text = "软件配置";
            this.Load += new System.EventHandler(this.Form_MainSet_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cbMin2Tray;
        private System.Windows.Forms.CheckBox cbHotKey1;
        private System.Windows.Forms.ComboBox cbKey1_1;
        private System.Windows.Forms.CheckBox cbStartWithWindows;
        private System.Windows.Forms.ComboBox cbKey1_2;
        private System.Windows.Forms.CheckBox cbHotKey2;
        private System.Windows.Forms.CheckBox cbTop;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbKey2_1;
        private System.Windows.Forms.ComboBox cbKey2_2;
    }
}
