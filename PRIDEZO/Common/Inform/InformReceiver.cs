/*
 * These are the receiver types and argument objects that Email.SendAndSave reads: SendArgs carries
 * the receivers, and EmailArgs adds the CC list, subject, body and the sender's SMTP settings.
 */
using System.Collections.Generic;

namespace PRIDEZO.Common.Inform
{
    /// <summary>
    /// the receiver of a message: its account (an email address) and name.
    /// </summary>
    public class InformReceiver
    {
        /// <summary>
        /// The name is left null, so the address alone is used.
        /// </summary>
        public InformReceiver(string account) : this(account, null) { }

        public InformReceiver(string account, string name)
        {
            this.Account = account;
            this.Name = name;
        }

        public string Account { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            // Returning the address makes ToStr on a receiver list join the addresses.
            return Account;
        }
    }

    public class EmailReceiver : InformReceiver
    {
        public EmailReceiver(string email, string name) : base(email, name) { }
    }

    public class SendArgs
    {
        public List<InformReceiver> Receiver { get; set; }
    }

    public class EmailArgs : SendArgs
    {
        /// <summary>
        /// May be null; Email then adds no CC.
        /// </summary>
        public List<EmailReceiver> CCReceiver { get; set; }
        public string Subject { get; set; }
        public string Content { get; set; }
        public string SenderEmail { get; set; }
        public string SenderName { get; set; }
        public string SenderUserLoginName { get; set; }
        public string SenderUserPassword { get; set; }
        /// <summary>
        /// the smtp server, host or host:port.
        /// </summary>
        public string ServerUrl { get; set; }
    }
}
