using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PRIDEZO.Entity
{
    /// <summary>
    /// an email sent to a receiver and its outcome (Status 1 sent, 0 failed).
    /// </summary>
    public class EmailInform : EntityBase<EmailInform>
    {
        public int AccountId { get; set; }
        public DateTime AddTime { get; set; }
        public string Receiver { get; set; }
        public string Subject { get; set; }
        public string Content { get; set; }
        public int Status { get; set; }

        /// <summary>
        /// the email addresses written in the text, each once.
        /// </summary>
        public static List<string> GetEmailsFromText(string text)
        {
            return Regex.Matches(text ?? "", @"[\w.+-]+@[\w-]+(\.[\w-]+)+").Cast<Match>().Select(m => m.Value).Distinct().ToList();
        }
    }

    /// <summary>
    /// a shipping note with card codes written for a buyer (Status 1 shipped, 0 failed).
    /// </summary>
    public class RemarkInform : EntityBase<RemarkInform>
    {
        public int AccountId { get; set; }
        public DateTime AddTime { get; set; }
        public string Receiver { get; set; }
        public string Remark { get; set; }
        public string Subject { get; set; }
        public int Status { get; set; }
    }
}
