/*
 * Edits the program's general settings in a dialog: minimise to tray, two global hotkeys that show
 * and hide the main form, start with Windows, and keep on top. On load it fills four drop-downs
 * from fixed modifier and key lists, then reads the stored values from Config into the controls.
 * Save runs from OK or Apply. It registers or removes hotkey ids 100 and 101 through the main
 * form, adds or removes the executable under the HKLM Run key, and writes every control's state to
 * Config. It then calls the main form's LoadConfig(false).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using PRIDEZO.Common;

namespace NorsaTor.Forms
{
    public partial class Form_MainSet : Form
    {
        /// <summary>
        /// Main form that holds the hotkey registrations and is reloaded after Save; set by the
        /// constructor.
        /// </summary>
        public MainForm _MainForm;
        
        public Form_MainSet(MainForm mainform)
        {
            InitializeComponent();
            _MainForm = mainform;
            // Copies the main form's TopMost so the dialog is not hidden behind a main form kept
            // on top.
            this.TopMost = mainform.TopMost;
        }

        /// <summary>
        /// Applies the dialog's state in order: hotkeys first, then the Run registry value, then
        /// Config, then the main form reload. If the registry key can be neither opened nor
        /// created, the method ends early: the hotkeys are applied but nothing is written to
        /// Config.
        /// </summary>
        private void Save()
        {
            #region 注册热键
            if (cbHotKey1.Checked)
            {
                // SelectedValue holds the KeyModifiers of the bound HotKeyParams item, because
                // ValueMember was set to that property in Form_MainSet_Load.
                PRIDEZO.Common.HotKey.KeyModifiers modifiers = (PRIDEZO.Common.HotKey.KeyModifiers)cbKey1_1.SelectedValue;
                Keys key = (Keys)cbKey1_2.SelectedValue;
                // Calls UnRegisterHotKey(100) until it returns false, at most 51 calls, so id 100
                // is free before the new combination is registered; the loop body is empty and all
                // the work is in the condition.
                for (int i = 0; _MainForm.UnRegisterHotKey(100) && i < 50; i++) ;
                // A failed registration only shows a warning; the checkbox stays checked and the
                // choice is still stored in Config below.
                if (!_MainForm.RegisterHotKey(100, modifiers, key))
                    MessageBox.Show("注册热键失败：" + cbKey1_1.Text + " + " + cbKey1_2.Text + " 。请检查是否有其它程序在使用该热键！", "注册热键失败", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // When the hotkey is disabled, the same loop removes any registration held under
                // id 100.
                for (int i = 0; _MainForm.UnRegisterHotKey(100) && i < 50; i++) ;
            }
            // The hide-form hotkey mirrors the first one under id 101, using the cbKey2
            // drop-downs.
            if (cbHotKey2.Checked)
            {
                PRIDEZO.Common.HotKey.KeyModifiers modifiers = (PRIDEZO.Common.HotKey.KeyModifiers)cbKey2_1.SelectedValue;
                Keys key = (Keys)cbKey2_2.SelectedValue;
                for (int i = 0; _MainForm.UnRegisterHotKey(101) && i < 50; i++) ;
                if (!_MainForm.RegisterHotKey(101, modifiers, key))
                    MessageBox.Show("注册热键失败：" + cbKey2_1.Text + " + " + cbKey2_2.Text + " 。请检查是否有其它程序在使用该热键！", "注册热键失败", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                for (int i = 0; _MainForm.UnRegisterHotKey(101) && i < 50; i++) ;
            }
            #endregion

            #region 开机启动

            // The Run key lives under HKEY_LOCAL_MACHINE, so opening it writable or creating it
            // may need elevated rights. Without them the open throws and the key is left null, so
            // the create below is tried and its failure reported.
            RegistryKey LocalMachine = Registry.LocalMachine;

            RegistryKey R_local = null;
            try
            {
                // The second argument, true, opens the Run key writable; an exception leaves
                // R_local null.
                R_local = LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);  // 可写方式打开。
            }
            catch { }
            // Null here means the open threw or found no key, so creating the key is the fallback.
            if (R_local == null)
            {
                try
                {
                    R_local = LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                }
                catch
                {
                    MessageBox.Show("开机启动设置失败！无法创建注册表！");
                    // Leaves Save before the Config writes and before the main form reload.
                    return;
                }
            }
            if (cbStartWithWindows.Checked)
            {
                // Any existing entry under this value name is removed before it is written again.
                if (R_local.GetValue("快发自动发货软件") != null)
                    R_local.DeleteValue("快发自动发货软件");//删除指定的字符串

                //添加开机启动
                try
                {
                    // Stores the full path of the running executable as the value under the Run
                    // key.
                    R_local.SetValue("快发自动发货软件", Application.ExecutablePath);
                }
                catch
                {
                    MessageBox.Show("开机启动设置失败！无法修改注册表！请检查是否有其它杀毒软件屏蔽了此功能！");
                    // Unchecking here makes StartWithWindows be saved as "false" below, in line
                    // with the registry.
                    cbStartWithWindows.Checked = false;
                }
                R_local.Close();
                LocalMachine.Close();
            }
            else
            {
                // Deletes only when the value exists; a failed delete is reported, but Save
                // carries on to the Config writes.
                if (R_local.GetValue("快发自动发货软件") != null)//判断键值是否存在。
                {
                    try
                    {
                        R_local.DeleteValue("快发自动发货软件");//删除指定的字符串
                    }
                    catch
                    {
                        MessageBox.Show("无法取消开机启动。软件无法访问注册表！");
                    }
                }
                R_local.Close();
                LocalMachine.Close();
            }
            #endregion

            // Booleans are stored as lowercase "true" or "false", the form that LoadConfig
            // compares against.
            Config.SetConfig("MainFormMinimizeToTray", cbMin2Tray.Checked.ToString().ToLower());

            Config.SetConfig("EnabledHotKey-ShowMainForm", cbHotKey1.Checked.ToString().ToLower());
            // Modifier and key are stored as their integer values; for example, Keys.A is saved as
            // "65". Both pairs are written even when their hotkey is disabled.
            Config.SetConfig("HotKey-ShowMainForm-1", ((int)cbKey1_1.SelectedValue).ToString());
            Config.SetConfig("HotKey-ShowMainForm-2", ((int)cbKey1_2.SelectedValue).ToString());

            Config.SetConfig("EnabledHotKey-HideMainForm", cbHotKey2.Checked.ToString().ToLower());
            Config.SetConfig("HotKey-HideMainForm-1", ((int)cbKey2_1.SelectedValue).ToString());
            Config.SetConfig("HotKey-HideMainForm-2", ((int)cbKey2_2.SelectedValue).ToString());

            Config.SetConfig("StartWithWindows", cbStartWithWindows.Checked.ToString().ToLower());

            Config.SetConfig("MainForm-Top", cbTop.Checked.ToString().ToLower());
            // Passes false to the main form's LoadConfig only after every value is written, so it
            // reads the updated settings.
            _MainForm.LoadConfig(false);
        }

        /// <summary>
        /// Copies stored settings into the controls. It must run after the drop-downs are bound,
        /// because SelectedValue can only pick an item from a bound list.
        /// </summary>
        private void LoadConfig()
        {
            int i = 0;
            // Any value other than "true", in any letter case, leaves the box unchecked.
            cbMin2Tray.Checked = Config.GetConfig("MainFormMinimizeToTray").ToLower() == "true";

            cbHotKey1.Checked = Config.GetConfig("EnabledHotKey-ShowMainForm").ToLower() == "true";
            // A stored value that is not an integer turns the hotkey off and leaves the drop-down
            // on its current item. The key part is trimmed before parsing; the modifier part is
            // not.
            if (!int.TryParse(Config.GetConfig("HotKey-ShowMainForm-1"), out i))
            {
                cbHotKey1.Checked = false;
            }
            else
            {
                cbKey1_1.SelectedValue = (PRIDEZO.Common.HotKey.KeyModifiers)i;
            }
            if (!int.TryParse(Config.GetConfig("HotKey-ShowMainForm-2").Trim(), out i))
            {
                cbHotKey1.Checked = false;
            }
            else
            {
                cbKey1_2.SelectedValue = (Keys)i;
            }

            // The hide-form hotkey is read the same way as the show-form hotkey.
            cbHotKey2.Checked = Config.GetConfig("EnabledHotKey-HideMainForm").ToLower() == "true";
            if (!int.TryParse(Config.GetConfig("HotKey-HideMainForm-1"), out i))
            {
                cbHotKey2.Checked = false;
            }
            else
            {
                cbKey2_1.SelectedValue = (PRIDEZO.Common.HotKey.KeyModifiers)i;
            }
            if (!int.TryParse(Config.GetConfig("HotKey-HideMainForm-2").Trim(), out i))
            {
                cbHotKey2.Checked = false;
            }
            else
            {
                cbKey2_2.SelectedValue = (Keys)i;
            }

            cbStartWithWindows.Checked = Config.GetConfig("StartWithWindows").ToLower() == "true";

            cbTop.Checked = Config.GetConfig("MainForm-Top").ToLower() == "true";
        }

        /// <summary>
        /// Binds the four drop-downs and then loads the stored settings into them.
        /// </summary>
        private void Form_MainSet_Load(object sender, EventArgs e)
        {
            // Modifier combinations offered for both hotkeys; each item sets only KeyModifiers.
            List<HotKeyParams> hotKeyParams1 = new List<HotKeyParams>
            {
                new HotKeyParams("Windows", PRIDEZO.Common.HotKey.KeyModifiers.Windows),
                new HotKeyParams("Ctrl + Shift + Alt", PRIDEZO.Common.HotKey.KeyModifiers.Ctrl | PRIDEZO.Common.HotKey.KeyModifiers.Shift | PRIDEZO.Common.HotKey.KeyModifiers.Alt),
                new HotKeyParams("Ctrl + Shift", PRIDEZO.Common.HotKey.KeyModifiers.Ctrl | PRIDEZO.Common.HotKey.KeyModifiers.Shift),
                new HotKeyParams("Ctrl + Alt", PRIDEZO.Common.HotKey.KeyModifiers.Ctrl | PRIDEZO.Common.HotKey.KeyModifiers.Alt),
                new HotKeyParams("Shift + Alt", PRIDEZO.Common.HotKey.KeyModifiers.Shift | PRIDEZO.Common.HotKey.KeyModifiers.Alt),
                new HotKeyParams("Ctrl + Windows", PRIDEZO.Common.HotKey.KeyModifiers.Ctrl | PRIDEZO.Common.HotKey.KeyModifiers.Windows),
                new HotKeyParams("Alt + Windows", PRIDEZO.Common.HotKey.KeyModifiers.Alt | PRIDEZO.Common.HotKey.KeyModifiers.Windows),
                new HotKeyParams("Shift + Windows", PRIDEZO.Common.HotKey.KeyModifiers.Shift | PRIDEZO.Common.HotKey.KeyModifiers.Windows),
            };

            // Keys offered as the second part of a hotkey; each item sets only Key. Digits map to
            // the top-row keys D0 to D9, and the four arithmetic signs map to the numeric keypad
            // keys.
            List<HotKeyParams> hotKeyParams2 = new List<HotKeyParams>
            {
                new HotKeyParams("A",  Keys.A),
                new HotKeyParams("B",  Keys.B),
                new HotKeyParams("C",  Keys.C),
                new HotKeyParams("D",  Keys.D),
                new HotKeyParams("E",  Keys.E),
                new HotKeyParams("F",  Keys.F),
                new HotKeyParams("G",  Keys.G),
                new HotKeyParams("H",  Keys.H),
                new HotKeyParams("I",  Keys.I),
                new HotKeyParams("J",  Keys.J),
                new HotKeyParams("K",  Keys.K),
                new HotKeyParams("L",  Keys.L),
                new HotKeyParams("M",  Keys.M),
                new HotKeyParams("N",  Keys.N),
                new HotKeyParams("O",  Keys.O),
                new HotKeyParams("P",  Keys.P),
                new HotKeyParams("Q",  Keys.Q),
                new HotKeyParams("R",  Keys.R),
                new HotKeyParams("S",  Keys.S),
                new HotKeyParams("T",  Keys.T),
                new HotKeyParams("U",  Keys.U),
                new HotKeyParams("V",  Keys.V),
                new HotKeyParams("W",  Keys.W),
                new HotKeyParams("X",  Keys.X),
                new HotKeyParams("Y",  Keys.Y),
                new HotKeyParams("Z",  Keys.Z),
                new HotKeyParams("0",  Keys.D0),
                new HotKeyParams("1",  Keys.D1),
                new HotKeyParams("2",  Keys.D2),
                new HotKeyParams("3",  Keys.D3),
                new HotKeyParams("4",  Keys.D4),
                new HotKeyParams("5",  Keys.D5),
                new HotKeyParams("6",  Keys.D6),
                new HotKeyParams("7",  Keys.D7),
                new HotKeyParams("8",  Keys.D8),
                new HotKeyParams("9",  Keys.D9),
                new HotKeyParams("F1",  Keys.F1),
                new HotKeyParams("F2",  Keys.F2),
                new HotKeyParams("F3",  Keys.F3),
                new HotKeyParams("F4",  Keys.F4),
                new HotKeyParams("F5",  Keys.F5),
                new HotKeyParams("F6",  Keys.F6),
                new HotKeyParams("F7",  Keys.F7),
                new HotKeyParams("F8",  Keys.F8),
                new HotKeyParams("F9",  Keys.F9),
                new HotKeyParams("F10",  Keys.F10),
                new HotKeyParams("F11",  Keys.F11),
                new HotKeyParams("F12",  Keys.F12),
                new HotKeyParams("+ (加号)",  Keys.Add),
                new HotKeyParams("- (减号)",  Keys.Subtract),
                new HotKeyParams("* (乘号)",  Keys.Multiply),
                new HotKeyParams("/ (除号)",  Keys.Divide),
                new HotKeyParams("↑",  Keys.Up),
                new HotKeyParams("↓",  Keys.Down),
                new HotKeyParams("←",  Keys.Left),
                new HotKeyParams("→",  Keys.Right),
                new HotKeyParams("Home",  Keys.Home),
                new HotKeyParams("End",  Keys.End),
                new HotKeyParams("Page Up",  Keys.PageUp),
                new HotKeyParams("Page Down",  Keys.PageDown),
                new HotKeyParams("Insert",  Keys.Insert),
                new HotKeyParams("Delete",  Keys.Delete),
                new HotKeyParams("Print Screen",  Keys.PrintScreen),
                new HotKeyParams("Scroll Lock",  Keys.Scroll),
                new HotKeyParams("Pause",  Keys.Pause),
                new HotKeyParams("Tab",  Keys.Tab),
                new HotKeyParams("Caps Lock",  Keys.Capital),
                new HotKeyParams("Space (空格)",  Keys.Space),
                new HotKeyParams("Enter (回车)",  Keys.Enter),
                new HotKeyParams("ESC",  Keys.Escape),
                new HotKeyParams("Back Space",  Keys.Back),
            };
            // DisplayMember and ValueMember name HotKeyParams properties: Text is shown, and
            // SelectedValue returns the named property.
            cbKey1_1.DisplayMember = "Text";
            cbKey1_1.ValueMember = "KeyModifiers";
            cbKey1_1.DataSource = hotKeyParams1;
            cbKey1_2.DisplayMember = "Text";
            cbKey1_2.ValueMember = "Key";
            cbKey1_2.DataSource = hotKeyParams2;

            cbKey2_1.DisplayMember = "Text";
            cbKey2_1.ValueMember = "KeyModifiers";
            // ToList gives the second pair their own list instances. Drop-downs bound to the same
            // list object in one form share a selection position, so picking an item in one would
            // move the other.
            cbKey2_1.DataSource = hotKeyParams1.ToList();
            cbKey2_2.DisplayMember = "Text";
            cbKey2_2.ValueMember = "Key";
            cbKey2_2.DataSource = hotKeyParams2.ToList();

            // Runs after DataSource is set, so the stored values can select items.
            LoadConfig();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Warnings from Save do not stop the close; the dialog closes once Save returns.
            Save();
            this.Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Closes without saving, so changes made since the last Apply are dropped.
            this.Close();
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            // Saves and leaves the dialog open.
            Save();
        }

        /// <summary>
        /// Item bound to the drop-downs: a display text plus either a key or a modifier
        /// combination, depending on which constructor built it. The other property keeps its
        /// default value.
        /// </summary>
        class HotKeyParams
        {
            public HotKeyParams(string text, Keys key)
            {
                this.Text = text;
                this.Key = key;
            }

            public HotKeyParams(string text, PRIDEZO.Common.HotKey.KeyModifiers KeyModifiers)
            {
                this.Text = text;
                this.KeyModifiers = KeyModifiers;
            }
            public string Text { get; set; }
            public Keys Key { get; set; }
            public PRIDEZO.Common.HotKey.KeyModifiers KeyModifiers { get; set; }
        }
    }
}
