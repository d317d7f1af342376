/*
 * Gives each test its own temp directory and database file, named by the DbPath setting and built
 * from schema.sql, plus a timer that answers and closes matching windows and records their text.
 * Helpers add accounts, products and codes, read accounts and log subjects back, open the main
 * window on an account's panel, find controls by name, pump window messages while waiting and
 * start Python servers from stubs/. Dispose closes the timer and window and kills every server the
 * test started. Tests run one at a time, since they share Application.OpenForms, fixed ports and
 * the config setting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PRIDEZO.Common;
using PRIDEZO.Entity;
using NorsaTor.UserControls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorsaTor.Tests
{
    /// <summary>
    /// A fresh database for each test, the stand-in servers of stubs/, the main window, and message boxes that close themselves.
    /// </summary>
    public abstract class TestBase : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each test's files apart.
        /// </summary>
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "norsator-" + Guid.NewGuid().ToString("N"));
        readonly List<Process> servers = new List<Process>();
        protected MainForm Main;
        /// <summary>the texts of the windows that came up and were closed.</summary>
        protected readonly List<string> MessageBoxes = new List<string>();
        readonly System.Windows.Forms.Timer closer;
        /// <summary>the kinds of window that are answered OK and closed as they come up.</summary>
        protected readonly List<string> CloseForms = new List<string> { "MessageBox" };

        protected TestBase()
        {
            Directory.CreateDirectory(Dir);
            Config.SetConfig("DbPath", Path.Combine(Dir, "test.db"));
            DbHelper.CreateDatabase(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql"));
            // A WinForms timer ticks on the UI thread, also while a modal dialog or message box
            // runs its own loop, so it can close windows that block a PerformClick.
            closer = new System.Windows.Forms.Timer() { Interval = 200 };
            closer.Tick += (s, e) =>
            {
                // ToList copies the matches before closing, since closing changes OpenForms; a
                // form matches when its type name contains any entry of CloseForms.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => CloseForms.Any(f.GetType().Name.Contains)).ToList())
                {
                    f.DialogResult = DialogResult.OK;
                    // The recorded text joins the private string fields declared on the form's
                    // type with spaces and appends the caption.
                    MessageBoxes.Add(string.Join(" ", f.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f))) + f.Text);
                    f.Close();
                }
            };
            closer.Start();
        }

        protected static string Repo
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                // Walks up from the build output until a directory holds stubs/; TrimEnd('/')
                // drops a trailing slash so GetDirectoryName goes up a level rather than just
                // removing the slash.
                while (!Directory.Exists(Path.Combine(dir, "stubs")))
                    dir = Path.GetDirectoryName(dir.TrimEnd('/'));
                return dir;
            }
        }

        protected int AddAccount(string name, int type)
        {
            // Every account gets the app key and secret StartTaobao writes; Save returns the new
            // id.
            return new Account() { AccountName = name, AccountType = type, TaobaoLoginParams_AppKey = "key1", TaobaoLoginParams_AppSecret = "secret1",
                ScanUnDeliveryOrderCycle = 30, ScanUnDeliveryOrder_First_Days = 3, ScanUnDeliveryOrder_SecondMore_Minute = 60, ScanUnEvaluateOrderCycle = 600,
                ChatToolDelivery = true, RemarkDelivery = true, NoticeMinimumNumberOfInventory = 3 }.Save();
        }

        protected static Account LoadAccount(int id)
        {
            // @p0 is bound to id; [0] throws if no row has that id.
            return new Account().DataTableToEntity(DbHelper.GetDataTable("SELECT * FROM Account WHERE Id=@p0", id))[0];
        }

        protected Product AddProduct(int accountId, string fullName, bool isVirtual, int cards)
        {
            // Name and full name are the same, MaxBuyLimit is 2, and the remark is one the chat
            // test looks for.
            Product p = new Product() { AccountId = accountId, ProductName = fullName, ProductFullName = fullName, ProductRemark = "使用说明", IsSendCard = true, IsVirtual = isVirtual, MaxBuyLimit = 2 };
            p.Save();
            for (int i = 0; i < cards; i++)
                new ChargeCard() { ProductId = p.Id, CardNo = "NO" + p.Id + "-" + i, CardPassword = "PW" + i }.Save();
            return p;
        }

        /// <summary>opens the main window, as the program starts, and returns the panel of the account.</summary>
        protected UC_AccountMain OpenPanel(int accountId)
        {
            Main = new MainForm();
            Main.Show();
            // A condition that never holds makes Pump just handle messages for 300 ms.
            Pump(() => false, 300);
            // Each tab holds an account panel as its first control; Single fails if no panel or
            // more than one has the id.
            return Main.Controls.OfType<TabControl>().Single().TabPages.Cast<TabPage>()
                .Select(t => (UC_AccountMain)t.Controls[0]).Single(p => p.Account.Id == accountId);
        }

        protected static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants; Single fails if the name is missing or repeated.
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>handles the window messages until the condition holds or the time is up.</summary>
        protected static bool Pump(Func<bool> done, int milliseconds = 20000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                // DoEvents runs timers and queued messages on this thread, which lets the closer
                // and the panels' timers work during the wait.
                Application.DoEvents();
                if (done())
                    return true;
                Thread.Sleep(20);
            }
            // One last check once time is up.
            return done();
        }

        protected static List<string> Logs(int accountId)
        {
            return DbHelper.GetDataTable("SELECT Subject FROM AccountLog WHERE AccountId=@p0 ORDER BY Id", accountId).Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]).ToList();
        }

        protected string WriteData(string name, string json)
        {
            string path = Path.Combine(Dir, name);
            File.WriteAllText(path, json);
            return path;
        }

        /// <summary>starts a stand-in of stubs/ and waits until it listens on its port.</summary>
        protected void StartServer(int port, params string[] args)
        {
            // Arguments are quoted and the port goes last, so StartServer(8091,
            // "taobao_server.py", data) runs the script with the data path and 8091, from stubs/.
            Process p = Process.Start(new ProcessStartInfo("python3", string.Join(" ", args.Select(a => "\"" + a + "\"")) + " " + port)
                { UseShellExecute = false, WorkingDirectory = Path.Combine(Repo, "stubs"), RedirectStandardError = true });
            // Standard error is read and dropped so a full pipe cannot stall the server.
            p.ErrorDataReceived += (s, e) => { };
            p.BeginErrorReadLine();
            servers.Add(p);
            // Polls a TCP connect for up to 10 seconds and fails the test if the port never
            // accepts.
            Assert.True(SpinWait.SpinUntil(() =>
            {
                try { using (new TcpClient("127.0.0.1", port)) return true; }
                catch (SocketException) { Thread.Sleep(100); return false; }
            }, 10000), "stand-in did not start: " + args[0]);
        }

        public virtual void Dispose()
        {
            closer.Dispose();
            if (Main != null)
                Main.Dispose();
            foreach (Process p in servers)
            {
                // Each server is killed and awaited so its port is free for the next test.
                p.Kill();
                p.WaitForExit();
            }
        }
    }
}
