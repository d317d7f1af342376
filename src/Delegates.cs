using System.Windows.Forms;

namespace NorsaTor
{
    /// <summary>
    /// UC_AccountMain.AppendLog, called from the worker threads through BeginInvoke.
    /// </summary>
    public delegate void AppendLogHandler(string text, string Remark);

    /// <summary>
    /// UC_AccountMain.ShowTip, called from the worker threads through BeginInvoke.
    /// </summary>
    public delegate void ShowTipHandler(int Timeout, string Title, string Text, ToolTipIcon _ToolTipIcon);
}
