/*
 * Exercises the main window and its per-account panels through real WinForms controls, using
 * TestBase helpers to add accounts, open panels, find controls by name and read stored data back.
 * Each test changes controls as a user would, then checks the account record, the config store,
 * the registry Run key or the captured message boxes. Private Validating handlers are called
 * through reflection with a fresh CancelEventArgs, so the test can read its Cancel flag afterward.
 * The settings test changes machine-wide state and resets two config keys at its end.
 */
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using PRIDEZO.Common;
using PRIDEZO.Entity;
using NorsaTor.Forms;
using Xunit;

namespace NorsaTor.Tests
{
    public class MainFormTests : TestBase
    {
        [Fact]
        public void StartShowsATabPerAccountAndPanelOptionsAreSavedAndComeBack()
        {
            int taobao = AddAccount("seller1", 1);
            int paipai = AddAccount("10001", 2);
            var panel = OpenPanel(taobao);
            // Two accounts were added, so the window's single TabControl must hold exactly one tab
            // per account.
            Assert.Equal(2, Main.Controls.OfType<TabControl>().Single().TabCount);

            Find<RadioButton>(panel, "rbEmptySend").Checked = true;
            Find<CheckBox>(panel, "cbSoftwareNoticeOfInventory").Checked = false;
            Find<TextBox>(panel, "txtScanUnDeliveryOrderCycle").Text = "45";
            // Running the handler is what commits the typed cycle; without it the 45 would stay
            // only in the text box and never reach the account.
            panel.GetType().GetMethod("txtScanUnDeliveryOrderCycle_Validating", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(panel, new object[] { null, new System.ComponentModel.CancelEventArgs() });
            // Disposing the window and opening a fresh panel shows the options come back from
            // storage, not from the old controls.
            Main.Dispose();

            var again = OpenPanel(taobao);
            // Selecting rbEmptySend is expected to store ChatToolDelivery as false.
            Assert.False(again.Account.ChatToolDelivery);
            Assert.False(again.Account.InventoryNotice_Software);
            Assert.Equal(45, again.Account.ScanUnDeliveryOrderCycle);
            Assert.Equal("45", Find<TextBox>(again, "txtScanUnDeliveryOrderCycle").Text);
            Assert.True(Find<RadioButton>(again, "rbEmptySend").Checked);
        }

        [Fact]
        public void ScanCycleOutOfRangeIsRefusedAndNotSaved()
        {
            int id = AddAccount("seller1", 1);
            var panel = OpenPanel(id);
            // 4 sits just below the accepted 5 to 7200 range, so validation must cancel and the
            // stored cycle must stay at its default of 30.
            Find<TextBox>(panel, "txtScanUnDeliveryOrderCycle").Text = "4";
            var cancel = new System.ComponentModel.CancelEventArgs();
            panel.GetType().GetMethod("txtScanUnDeliveryOrderCycle_Validating", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(panel, new object[] { null, cancel });
            Assert.True(cancel.Cancel);
            Assert.Contains(MessageBoxes, m => m.Contains("5 至 7200"));
            Assert.Equal(30, LoadAccount(id).ScanUnDeliveryOrderCycle);
        }

        [Fact]
        public void LogLinesAreSavedAsAccountLogRowsAndTipsShow()
        {
            int id = AddAccount("seller1", 1);
            var panel = OpenPanel(id);
            panel.AppendLog("测试日志", "备注");
            panel.ShowTip(1000, "标题", "提示", ToolTipIcon.Info);
            Assert.Equal(new[] { "测试日志" }, Logs(id));
            // The displayed log line starts with "[", while the saved row holds only the message
            // text.
            Assert.StartsWith("[", Find<ListBox>(panel, "lbLog").Items[0].ToString());
        }

        [Fact]
        public void SettingsDialogSavesChoicesToConfigAndRegistryAndPutsMainWindowOnTop()
        {
            AddAccount("seller1", 1);
            Main = new MainForm();
            Main.Show();
            var set = new Form_MainSet(Main);
            set.Show();
            Pump(() => false, 300);
            Find<CheckBox>(set, "cbTop").Checked = true;
            Find<CheckBox>(set, "cbStartWithWindows").Checked = true;
            Find<CheckBox>(set, "cbMin2Tray").Checked = false;
            // Apply takes effect at once but leaves the dialog open, so the same dialog is reused
            // below.
            Find<Button>(set, "btnApply").PerformClick();

            Assert.True(Main.TopMost);
            Assert.Equal("true", Config.GetConfig("MainForm-Top"));
            Assert.Equal("false", Config.GetConfig("MainFormMinimizeToTray"));
            using (RegistryKey run = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"))
                Assert.Equal(Application.ExecutablePath, run.GetValue("快发自动发货软件"));

            Find<CheckBox>(set, "cbTop").Checked = false;
            Find<CheckBox>(set, "cbStartWithWindows").Checked = false;
            Find<CheckBox>(set, "cbHotKey1").Checked = true;
            Find<Button>(set, "btnOK").PerformClick();
            Assert.False(Main.TopMost);
            // The test expects enabling the hotkey to end in a registration-failure message.
            Assert.Contains(MessageBoxes, m => m.Contains("注册热键失败"));
            using (RegistryKey run = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"))
                Assert.Null(run.GetValue("快发自动发货软件"));
            // Resets the hotkey and tray keys so later tests start from these values.
            Config.SetConfig("EnabledHotKey-ShowMainForm", "false");
            Config.SetConfig("MainFormMinimizeToTray", "true");
        }
    }
}
