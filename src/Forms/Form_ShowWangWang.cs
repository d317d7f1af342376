/*
 * Opens a chat page by placing the percent-escaped receiver into the WangWangChatUrl format, and
 * titles the window with the raw name.
 */
using System;
using PRIDEZO.Common;

namespace NorsaTor.Forms
{
    /// <summary>
    /// 与买家的旺旺聊天窗口，页面地址取自设置 WangWangChatUrl。
    /// </summary>
    public class Form_ShowWangWang : Form_VisitUrl
    {
        public Form_ShowWangWang(string MessageReceiver)
            : base(string.Format(Config.GetConfig("WangWangChatUrl"), Uri.EscapeDataString(MessageReceiver)))
        {
            this.Text = "旺旺：" + MessageReceiver;
        }
    }
}
