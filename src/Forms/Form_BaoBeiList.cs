/*
 * Lists the account's products and edits one at a time. The product being edited lives in
 * txtProductName.Tag. Save writes the fields into it and calls EntityBase.Save, and every change
 * reloads the list and resets the fields to a blank new product.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PRIDEZO.Entity;

namespace NorsaTor.Forms
{
    /// <summary>
    /// 宝贝管理：帐号下的宝贝的新增、修改、删除。宝贝全称是发货时匹配的商品标题。
    /// </summary>
    public class Form_BaoBeiList : Form
    {
        /// <summary>
        /// Products are filtered by this account's Id, and new ones are given it.
        /// </summary>
        private Account _Account;

        public Form_BaoBeiList(Account account)
        {
            InitializeComponent();
            _Account = account;
            LoadProducts();
        }

        void LoadProducts()
        {
            Product rEntity = new Product();
            int rTotalCount = 0;
            // This becomes "WHERE AccountId = @p0" with the Id as text; page 1 of size 10000 is
            // LIMIT 10000 OFFSET 0.
            var rFilter = new List<EntityBase.Filter> { new EntityBase.Filter() { FilterParam1 = "AccountId", FilterParam2 = "=", FilterParam3 = _Account.Id.ToString(), FilterParam4 = "" } };
            lbProducts.DataSource = rEntity.DataTableToEntity(rEntity.GetList(rFilter, null, 1, 10000, out rTotalCount));
            // Binding selects the first item; -1 clears that, and the handler ignores the null
            // selection.
            lbProducts.SelectedIndex = -1;
            // Id is 0, so Save inserts this product as a new row.
            ShowProduct(new Product() { AccountId = _Account.Id, IsSendCard = true, IsVirtual = true, MaxBuyLimit = 10 });
        }

        void ShowProduct(Product product)
        {
            // btnSave reads this Tag back as the product to write into.
            txtProductName.Tag = product;
            txtProductName.Text = product.ProductName;
            txtProductFullName.Text = product.ProductFullName;
            txtProductRemark.Text = product.ProductRemark;
            cbIsSendCard.Checked = product.IsSendCard;
            cbIsVirtual.Checked = product.IsVirtual;
            txtMaxBuyLimit.Text = product.MaxBuyLimit.ToString();
        }

        private void lbProducts_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lbProducts.SelectedItem != null)
                ShowProduct(lbProducts.SelectedItem as Product);
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            // Reloading clears the selection and shows a blank new product.
            LoadProducts();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            int rLimit = 0;
            if (txtProductName.Text.Trim() == "" || txtProductFullName.Text.Trim() == "")
            {
                MessageBox.Show("请填写宝贝名称和宝贝全称！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // "0", "-2" or "abc" are refused; the smallest limit is 1.
            if (!int.TryParse(txtMaxBuyLimit.Text.Trim(), out rLimit) || rLimit < 1)
            {
                MessageBox.Show("购买数量上限应当是一个大于 0 的数字！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Product rProduct = txtProductName.Tag as Product;
            rProduct.ProductName = txtProductName.Text.Trim();
            rProduct.ProductFullName = txtProductFullName.Text.Trim();
            rProduct.ProductRemark = txtProductRemark.Text;
            rProduct.IsSendCard = cbIsSendCard.Checked;
            rProduct.IsVirtual = cbIsVirtual.Checked;
            rProduct.MaxBuyLimit = rLimit;
            // EntityBase.Save returns -1 when it failed and logged the error.
            if (rProduct.Save() == -1)
                MessageBox.Show("保存失败！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Reloading in both cases drops the typed fields, even after a failed save.
            LoadProducts();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (lbProducts.SelectedItem != null
                && DialogResult.OK == MessageBox.Show("确定删除该宝贝？", "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
            {
                (lbProducts.SelectedItem as Product).Delete();
                // The product deleted is the selected list item, not the Tag.
                LoadProducts();
            }
        }

        #region 设计器生成的代码

        private ListBox lbProducts;
        private TextBox txtProductName;
        private TextBox txtProductFullName;
        private TextBox txtProductRemark;
        private TextBox txtMaxBuyLimit;
        private CheckBox cbIsSendCard;
        private CheckBox cbIsVirtual;
        private Button btnNew;
        private Button btnSave;
        private Button btnDelete;

        /// <summary>
        /// Builds the controls. Each text box gets a label on the same row, 30 pixels below the one
        /// before.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbProducts = new ListBox();
            this.txtProductName = new TextBox();
            this.txtProductFullName = new TextBox();
            this.txtProductRemark = new TextBox();
            this.txtMaxBuyLimit = new TextBox();
            this.cbIsSendCard = new CheckBox();
            this.cbIsVirtual = new CheckBox();
            this.btnNew = new Button();
            this.btnSave = new Button();
            this.btnDelete = new Button();
            this.SuspendLayout();
            // 
            // lbProducts
            // 
            this.lbProducts.DisplayMember = "ProductName";
            this.lbProducts.Location = new Point(12, 12);
            this.lbProducts.Name = "lbProducts";
            this.lbProducts.Size = new Size(180, 244);
            this.lbProducts.SelectedIndexChanged += new EventHandler(this.lbProducts_SelectedIndexChanged);
            // 
            // the text boxes, one a row under its label
            // 
            TextBox[] rBoxes = { this.txtProductName, this.txtProductFullName, this.txtProductRemark, this.txtMaxBuyLimit };
            string[] rNames = { "txtProductName", "txtProductFullName", "txtProductRemark", "txtMaxBuyLimit" };
            string[] rLabels = { "宝贝名称：", "宝贝全称：", "发货说明：", "购买上限：" };
            for (int i = 0; i < rBoxes.Length; i++)
            {
                this.Controls.Add(new Label() { AutoSize = true, Location = new Point(205, 15 + 30 * i), Text = rLabels[i] });
                rBoxes[i].Location = new Point(275, 12 + 30 * i);
                rBoxes[i].Name = rNames[i];
                rBoxes[i].Size = new Size(250, 21);
                this.Controls.Add(rBoxes[i]);
            }
            // 
            // cbIsSendCard
            // 
            this.cbIsSendCard.AutoSize = true;
            this.cbIsSendCard.Location = new Point(275, 135);
            this.cbIsSendCard.Name = "cbIsSendCard";
            this.cbIsSendCard.Text = "发送卡密";
            // 
            // cbIsVirtual
            // 
            this.cbIsVirtual.AutoSize = true;
            this.cbIsVirtual.Location = new Point(375, 135);
            this.cbIsVirtual.Name = "cbIsVirtual";
            this.cbIsVirtual.Text = "虚拟宝贝";
            // 
            // btnNew
            // 
            this.btnNew.Location = new Point(275, 170);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new Size(75, 23);
            this.btnNew.Text = "新增(&N)";
            this.btnNew.Click += new EventHandler(this.btnNew_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(360, 170);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.Text = "保存(&S)";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new Point(445, 170);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size(75, 23);
            this.btnDelete.Text = "删除(&D)";
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // Form_BaoBeiList
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(545, 270);
            this.Controls.Add(this.lbProducts);
            this.Controls.Add(this.cbIsSendCard);
            this.Controls.Add(this.cbIsVirtual);
            this.Controls.Add(this.btnNew);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnDelete);
            this.Name = "Form_BaoBeiList";
            this.Text = "宝贝管理";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
