/*
 * Manages the card-number/password pairs stocked for one product of the current account. Load
 * fills the product dropdown from the account's products. Each change of selection replaces
 * _Product and calls LoadCards, which rebuilds the card list and the count label. Adding and
 * deleting write through the card entity and then call LoadCards again, so the list shows the
 * stored rows rather than local edits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PRIDEZO.Entity;

namespace NorsaTor.Forms
{
    /// <summary>
    /// 卡密管理：宝贝的库存卡密，已用的标出买家和订单；粘贴添加（一行一个：卡号 密码），删除未用的。
    /// </summary>
    public class Form_ChargeCardList : Form
    {
        /// <summary>
        /// Product whose cards are listed and to which pasted cards are attached; it is replaced
        /// whenever the dropdown selection changes.
        /// </summary>
        private Product _Product;

        /// <summary>
        /// Must be set before the form loads, because the Load handler reads its Id to filter the
        /// products.
        /// </summary>
        public Account CurrentAccount { get; set; }

        public Form_ChargeCardList(Product product)
        {
            InitializeComponent();
            _Product = product;
        }

        private void Form_ChargeCardList_Load(object sender, EventArgs e)
        {
            Product rEntity = new Product();
            int rTotalCount = 0;
            var rFilter = new List<EntityBase.Filter> { new EntityBase.Filter() { FilterParam1 = "AccountId", FilterParam2 = "=", FilterParam3 = CurrentAccount.Id.ToString(), FilterParam4 = "" } };
            // Only page 1 with up to 10000 rows is read, so products beyond that are not offered
            // in the dropdown.
            List<Product> rProducts = rEntity.DataTableToEntity(rEntity.GetList(rFilter, null, 1, 10000, out rTotalCount));
            cbProducts.DataSource = rProducts;
            cbProducts.SelectedIndex = rProducts.FindIndex(p => p.Id == _Product.Id);
        }

        void LoadCards()
        {
            ChargeCard rEntity = new ChargeCard();
            int rTotalCount = 0;
            var rFilter = new List<EntityBase.Filter> { new EntityBase.Filter() { FilterParam1 = "ProductId", FilterParam2 = "=", FilterParam3 = _Product.Id.ToString(), FilterParam4 = "" } };
            List<ChargeCard> rCards = rEntity.DataTableToEntity(rEntity.GetList(rFilter, null, 1, 100000, out rTotalCount));
            lbCards.Items.Clear();
            foreach (ChargeCard card in rCards)
                lbCards.Items.Add(new KeyValuePair<ChargeCard, string>(card, card.IsUsed ? string.Format("{0} [已用 买家：{1} 订单：{2}]", card, card.Buyer, card.OrderNo) : card.ToString()));
            // For example, 10 cards of which 3 are used show a total of 10 and 7 unused.
            lblCount.Text = string.Format("共 {0} 个，未用 {1} 个", rCards.Count, rCards.Count(c => !c.IsUsed));
        }

        private void cbProducts_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbProducts.SelectedItem == null)
                return;
            _Product = cbProducts.SelectedItem as Product;
            LoadCards();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            List<string[]> rCards = new List<string[]>();
            // Every line is parsed before any card is saved, so one bad line aborts the whole
            // paste with nothing stored.
            foreach (string line in txtCards.Lines.Where(l => l.Trim() != ""))
            {
                // Space, tab, ASCII comma and full-width comma all separate, and empty pieces are
                // dropped. "A1  ,P9" gives two parts, while "A1 P9 X" gives three and is rejected.
                string[] parts = line.Split(new char[] { ' ', '\t', ',', '，' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 2)
                {
                    MessageBox.Show("卡密格式不正确（一行一个：卡号 密码）：" + line, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                rCards.Add(parts);
            }
            foreach (string[] parts in rCards)
                new ChargeCard() { ProductId = _Product.Id, CardNo = parts[0], CardPassword = parts[1] }.Save();
            txtCards.Text = "";
            LoadCards();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Used cards are skipped without notice. The selection is copied into a list before
            // any Delete runs, and the list is reloaded afterwards.
            foreach (KeyValuePair<ChargeCard, string> item in lbCards.SelectedItems.Cast<KeyValuePair<ChargeCard, string>>().Where(i => !i.Key.IsUsed).ToList())
                item.Key.Delete();
            LoadCards();
        }

        #region 设计器生成的代码

        private ComboBox cbProducts;
        private ListBox lbCards;
        private Label lblCount;
        private TextBox txtCards;
        private Button btnAdd;
        private Button btnDelete;

        private void InitializeComponent()
        {
            this.cbProducts = new ComboBox();
            this.lbCards = new ListBox();
            this.lblCount = new Label();
            this.txtCards = new TextBox();
            this.btnAdd = new Button();
            this.btnDelete = new Button();
            this.SuspendLayout();
            // 
            // cbProducts
            // 
            this.cbProducts.DisplayMember = "ProductName";
            this.cbProducts.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbProducts.Location = new Point(12, 12);
            this.cbProducts.Name = "cbProducts";
            this.cbProducts.Size = new Size(300, 20);
            this.cbProducts.SelectedIndexChanged += new EventHandler(this.cbProducts_SelectedIndexChanged);
            // 
            // lbCards
            // 
            this.lbCards.DisplayMember = "Value";
            this.lbCards.Location = new Point(12, 40);
            this.lbCards.Name = "lbCards";
            this.lbCards.SelectionMode = SelectionMode.MultiExtended;
            this.lbCards.Size = new Size(400, 280);
            // 
            // lblCount
            // 
            this.lblCount.AutoSize = true;
            this.lblCount.Location = new Point(12, 330);
            this.lblCount.Name = "lblCount";
            // 
            // txtCards
            // 
            this.txtCards.Location = new Point(425, 40);
            this.txtCards.Multiline = true;
            this.txtCards.Name = "txtCards";
            this.txtCards.ScrollBars = ScrollBars.Vertical;
            this.txtCards.Size = new Size(230, 240);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new Point(425, 290);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(110, 27);
            this.btnAdd.Text = "添加卡密";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new Point(545, 290);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size(110, 27);
            this.btnDelete.Text = "删除未用卡密";
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // Form_ChargeCardList
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(670, 355);
            this.Controls.Add(this.cbProducts);
            this.Controls.Add(this.lbCards);
            this.Controls.Add(this.lblCount);
            this.Controls.Add(this.txtCards);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnDelete);
            this.Name = "Form_ChargeCardList";
            this.Text = "卡密管理";
            this.Load += new EventHandler(this.Form_ChargeCardList_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
