using System;
using System.IO;
using System.Windows.Forms;

namespace NorsaTor
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // the database is made from the schema beside the program the first time.
            PRIDEZO.Entity.DbHelper.CreateDatabase(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql"));
            Application.Run(new MainForm());
        }
    }
}
