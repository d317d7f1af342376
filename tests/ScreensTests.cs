/*
 * Drives the WinForms screens as a user does: TestBase.OpenPanel opens the main window, Find picks
 * named controls, PerformClick presses buttons, and each test checks both the message boxes the
 * base timer closed and the rows written to the database. Product editing, pasting charge codes,
 * delivery settings with a blacklist and email settings that unlock email delivery are covered in
 * turn.
 */
using System.Linq;
using System.Windows.Forms;
using PRIDEZO.Entity;
using NorsaTor.Forms;
using NorsaTor.Forms.Inform;
using NorsaTor.UserControls;
using Xunit;

namespace NorsaTor.Tests
{
    public class ScreensTests : TestBase
    {
        /// <summary>
        /// Single throws if the click opened no form of type T or more than one.
        /// </summary>
        static T Opened<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().Single();
        }

        [Fact]
        public void ProductScreenAddsEditsAndDeletesProductsAndRefusesOneWithoutATitle()
        {
            // A second account is added first, so the panel lookup has to pick the right tab among
            // two.
            AddAccount("10002", 2);
            int id = AddAccount("10001", 2);
            // The account's tab is brought to front before the menu click, as the other account's
            // tab is also present.
            UC_AccountMain panel = OpenPanel(id);
            ((TabControl)panel.Parent.Parent).SelectedTab = (TabPage)panel.Parent;
            ((ToolStripMenuItem)Main.MainMenuStrip.Items["menuShop"]).DropDownItems["menuProductList"].PerformClick();
            Form_BaoBeiList list = Opened<Form_BaoBeiList>();
            Find<TextBox>(list, "txtProductName").Text = "点卡";
            // Saving with a name but no full name is refused; TestBase closes the message box and
            // records its text for the check below.
            Find<Button>(list, "btnSave").PerformClick();
            Assert.Contains(MessageBoxes, m => m.Contains("请填写宝贝名称和宝贝全称"));
            Find<TextBox>(list, "txtProductFullName").Text = "游戏点卡 100 元";
            Find<TextBox>(list, "txtMaxBuyLimit").Text = "3";
            Find<CheckBox>(list, "cbIsVirtual").Checked = false;
            Find<Button>(list, "btnSave").PerformClick();
            list.Close();

            // Reading the row back by account and full name proves the form stored the buy limit
            // and the unticked virtual flag.
            Product product = new Product();
            Assert.True(product.LoadByProductFullName(id, "游戏点卡 100 元"));
            Assert.Equal(3, product.MaxBuyLimit);
            Assert.False(product.IsVirtual);
            // Disposing the window and opening a new one rebuilds the panel, so the product count
            // label is read from the database, not from the old panel.
            Main.Dispose();
            panel = OpenPanel(id);
            ((TabControl)panel.Parent.Parent).SelectedTab = (TabPage)panel.Parent;
            Assert.Equal("1", Find<Label>(panel, "lblProductsCount").Text);

            Find<Button>(panel, "btnProductList").PerformClick();
            list = Opened<Form_BaoBeiList>();
            // Selecting the first entry loads it into the edit boxes, checked by the full name.
            Find<ListBox>(list, "lbProducts").SelectedIndex = 0;
            Assert.Equal("游戏点卡 100 元", Find<TextBox>(list, "txtProductFullName").Text);
            Find<TextBox>(list, "txtProductRemark").Text = "充值说明";
            Find<Button>(list, "btnSave").PerformClick();
            // The same object reloads to pick up the remark written by the second save.
            Assert.True(product.LoadByProductFullName(id, "游戏点卡 100 元"));
            Assert.Equal("充值说明", product.ProductRemark);
            Find<ListBox>(list, "lbProducts").SelectedIndex = 0;
            Find<Button>(list, "btnDelete").PerformClick();
            // After the delete, looking up the full name finds nothing.
            Assert.False(new Product().LoadByProductFullName(id, "游戏点卡 100 元"));
            list.Close();
        }

        [Fact]
        public void CardScreenAddsPastedCodesRefusesAHalfLineShowsUsedOnesAndDeletesUnusedOnes()
        {
            int id = AddAccount("10001", 2);
            // The first product has no codes and the second has one, so the list shown depends on
            // the combo selection.
            Product first = AddProduct(id, "点卡", true, 0);
            Product second = AddProduct(id, "月卡", true, 1);
            UC_AccountMain panel = OpenPanel(id);
            Find<Button>(panel, "btnChargeCardList").PerformClick();
            Form_ChargeCardList cards = Opened<Form_ChargeCardList>();
            Assert.Equal(first.ProductName, ((Product)Find<ComboBox>(cards, "cbProducts").SelectedItem).ProductName);

            // The second line has a code without a password, so the whole paste is refused: the
            // stock read later holds just the codes of the next paste.
            Find<TextBox>(cards, "txtCards").Text = "A1 P1\r\nA2";
            Find<Button>(cards, "btnAdd").PerformClick();
            Assert.Contains(MessageBoxes, m => m.Contains("卡密格式不正确"));
            // A space and a tab both split code from password, and the trailing line break leaves
            // an empty line that is not treated as a half line.
            Find<TextBox>(cards, "txtCards").Text = "A1 P1\r\nA2\tP2\r\n";
            Find<Button>(cards, "btnAdd").PerformClick();
            ChargeCard rCard = new ChargeCard();
            var stock = new System.Collections.Generic.List<ChargeCard>();
            int total = 0;
            Assert.True(rCard.GetTopUnUsedChargeCard(first.Id, 5, ref stock, ref total));
            Assert.Equal(new[] { "A1/P1", "A2/P2" }, stock.Select(c => c.CardNo + "/" + c.CardPassword));

            // A1 is marked used by an order, so its list entry should show buyer and order.
            ChargeCard.UpdateUsed("buyerA", "1001", new System.Collections.Generic.List<int> { stock[0].Id });
            // Switching to the second product and back reloads the list; the second product shows
            // its one code.
            Find<ComboBox>(cards, "cbProducts").SelectedIndex = 1;
            Assert.Equal(1, Find<ListBox>(cards, "lbCards").Items.Count);
            Find<ComboBox>(cards, "cbProducts").SelectedIndex = 0;
            ListBox shown = Find<ListBox>(cards, "lbCards");
            Assert.Contains("买家：buyerA 订单：1001", shown.GetItemText(shown.Items[0]));
            // Both codes are selected, yet one row stays in the list and in the table: the used
            // code is kept.
            shown.SetSelected(0, true);
            shown.SetSelected(1, true);
            Find<Button>(cards, "btnDelete").PerformClick();
            Assert.Equal(1, shown.Items.Count);
            // COUNT(*) comes back as a long, hence 1L.
            Assert.Equal(1L, DbHelper.ExecuteScalar("SELECT COUNT(*) FROM ChargeCard WHERE ProductId=@p0", first.Id));
            cards.Close();
        }

        [Fact]
        public void DeliverySettingsSaveAndTheBlacklistAddsAndRemovesBuyers()
        {
            int id = AddAccount("10001", 2);
            UC_AccountMain panel = OpenPanel(id);
            Find<Button>(panel, "btnAutoSend_Config").PerformClick();
            Form_DeliverySet set = Opened<Form_DeliverySet>();
            // The same buyer is added twice; the second add brings up a message checked by its
            // text, and one entry stays listed.
            Find<TextBox>(set, "txtBuyer").Text = "badguy";
            Find<Button>(set, "btnAddBlack").PerformClick();
            Find<TextBox>(set, "txtBuyer").Text = "badguy";
            Find<Button>(set, "btnAddBlack").PerformClick();
            Assert.Contains(MessageBoxes, m => m.Contains("不在黑名单中"));
            Assert.True(new BlackList().Load(id, "badguy"));
            Assert.Equal(1, Find<ListBox>(set, "lbBlackList").Items.Count);
            // Removing the selected entry deletes the row.
            Find<ListBox>(set, "lbBlackList").SelectedIndex = 0;
            Find<Button>(set, "btnRemoveBlack").PerformClick();
            Assert.False(new BlackList().Load(id, "badguy"));

            // Saving with automatic delivery ticked and a first scan of 7 days must change both
            // the panel's Account object and the Account row.
            Find<CheckBox>(set, "cbAutoDelivery").Checked = true;
            Find<TextBox>(set, "txtFirstDays").Text = "7";
            Find<Button>(set, "btnSave").PerformClick();
            Assert.True(panel.Account.AutoDelivery);
            Assert.Equal(7L, DbHelper.ExecuteScalar("SELECT ScanUnDeliveryOrder_First_Days FROM Account WHERE Id=@p0", id));
            // The boolean column is read back as the long 1.
            Assert.Equal(1L, DbHelper.ExecuteScalar("SELECT AutoDelivery FROM Account WHERE Id=@p0", id));
        }

        [Fact]
        public void EmailSettingsFromTheMenuAreSavedAndLetEmailDeliveryBeTicked()
        {
            int id = AddAccount("10001", 2);
            UC_AccountMain panel = OpenPanel(id);
            // Ticking email delivery before a sender mailbox is set brings up a message, and the
            // box is unticked again.
            Find<CheckBox>(panel, "cbAccountEmailSend").Checked = true;
            Assert.Contains(MessageBoxes, m => m.Contains("您还没有设置发信邮箱"));
            Assert.False(Find<CheckBox>(panel, "cbAccountEmailSend").Checked);

            // The menu and its item are found by their visible text rather than by name.
            Main.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(i => i.Text == "选项").DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "邮件配置").PerformClick();
            Form_EmailSet set = Opened<Form_EmailSet>();
            // A sender that is not a mail address is refused on save.
            Find<TextBox>(set, "txtSenderEmail").Text = "not-an-address";
            Find<TextBox>(set, "txtSMTPServerUrl").Text = "127.0.0.1:2525";
            Find<Button>(set, "btnSave").PerformClick();
            Assert.Contains(MessageBoxes, m => m.Contains("请填写正确的发信邮箱"));
            Find<TextBox>(set, "txtSenderEmail").Text = "shop@example.com";
            Find<TextBox>(set, "txtEmail").Text = "me@example.com";
            Find<CheckBox>(set, "cbCopyToMe").Checked = true;
            Find<Button>(set, "btnSave").PerformClick();

            // LoadAccount reads the row afresh, so these checks see what was stored, not the
            // form's copy.
            Account saved = LoadAccount(id);
            Assert.Equal("127.0.0.1:2525", saved.Inform_SenderSMTPServerUrl);
            Assert.Equal("me@example.com", saved.Email);
            Assert.True(saved.Inform_CopyToMe);
            // The message count is taken so the next tick can be shown to raise none now that a
            // sender is set.
            int boxes = MessageBoxes.Count;
            Find<CheckBox>(panel, "cbAccountEmailSend").Checked = true;
            Assert.Equal(boxes, MessageBoxes.Count);
            // Ticking now succeeds and writes AccountEmailDelivery to the table.
            Assert.Equal(1L, DbHelper.ExecuteScalar("SELECT AccountEmailDelivery FROM Account WHERE Id=@p0", id));
        }
    }
}
