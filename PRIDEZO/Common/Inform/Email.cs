/*
 * Sends one email per receiver in EmailArgs through a single SmtpClient, with the same CC list
 * added to each message, and records each attempt as an EmailInform row. A failed send does not
 * stop the loop. Its receiver and error text go into ErrorMsgs, which each call starts empty, and
 * its row is saved with Status 0.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Text;
using PRIDEZO.Entity;

namespace PRIDEZO.Common.Inform
{
    /// <summary>
    /// Sends an email to each receiver through the sender's SMTP server and saves an EmailInform row for each.
    /// </summary>
    public class Email
    {
        public List<string> ErrorMsgs { get; private set; }

        public bool SendAndSave(SendArgs args, int AccountId, bool IsHtml)
        {
            // The cast throws InvalidCastException unless the caller passes an EmailArgs.
            EmailArgs e = (EmailArgs)args;
            ErrorMsgs = new List<string>();
            // "smtp.host:587" gives host "smtp.host" and port 587, and "smtp.host" alone gets port
            // 25; a port that isn't a number becomes 0 through ToInt.
            string[] server = (e.ServerUrl ?? "").Trim().Split(':');
            using (SmtpClient client = new SmtpClient(server[0], server.Length > 1 ? server[1].ToInt() : 25))
            {
                if (!string.IsNullOrEmpty(e.SenderUserLoginName))
                    client.Credentials = new NetworkCredential(e.SenderUserLoginName, e.SenderUserPassword);
                foreach (InformReceiver receiver in e.Receiver)
                {
                    // The row starts as sent (Status 1); only the catch turns it to 0.
                    EmailInform inform = new EmailInform() { AccountId = AccountId, AddTime = DateTime.Now, Receiver = receiver.Account, Subject = e.Subject, Content = e.Content, Status = 1 };
                    try
                    {
                        using (MailMessage message = new MailMessage(new MailAddress(e.SenderEmail, e.SenderName), new MailAddress(receiver.Account, receiver.Name)))
                        {
                            message.Subject = e.Subject;
                            message.Body = e.Content;
                            message.IsBodyHtml = IsHtml;
                            message.SubjectEncoding = message.BodyEncoding = Encoding.UTF8;
                            if (e.CCReceiver != null)
                                e.CCReceiver.ForEach(cc => message.CC.Add(new MailAddress(cc.Account, cc.Name)));
                            client.Send(message);
                        }
                    }
                    catch (Exception err)
                    {
                        inform.Status = 0;
                        ErrorMsgs.Add(receiver.Account + "：" + err.Message);
                    }
                    // The row is saved whether or not the send failed.
                    inform.Save();
                }
            }
            // True only when no receiver failed.
            return ErrorMsgs.Count == 0;
        }
    }
}
