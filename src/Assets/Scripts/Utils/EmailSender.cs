using System;
using System.ComponentModel;
using System.Net.Mail;

namespace PoolPartyPanic.Assets.Scripts.Utils
{
    /// <summary>
    /// Mails bug reports over SMTP. Server and addresses are read from the environment:
    /// SMTP_HOST (default localhost), SMTP_PORT (default 25), BUGREPORT_FROM and BUGREPORT_TO
    /// </summary>
    public static class EmailSender
    {
        /// <summary>
        /// Sends a mail with <paramref name="subject"/> and <paramref name="body"/> in the background; <paramref name="onCompleted"/> gets the outcome (possibly on another thread)
        /// </summary>
        public static void Send(string subject, string body, AsyncCompletedEventHandler onCompleted)
        {
            string host = Environment.GetEnvironmentVariable("SMTP_HOST");
            string port = Environment.GetEnvironmentVariable("SMTP_PORT");
            string from = Environment.GetEnvironmentVariable("BUGREPORT_FROM");
            string to = Environment.GetEnvironmentVariable("BUGREPORT_TO");

            if (string.IsNullOrEmpty(from) || string.IsNullOrEmpty(to))
            {
                Exception missing = new InvalidOperationException("BUGREPORT_FROM and BUGREPORT_TO must name the sender and the recipient");
                if (onCompleted != null) onCompleted(null, new AsyncCompletedEventArgs(missing, false, null));
                return;
            }

            SmtpClient client = new SmtpClient(string.IsNullOrEmpty(host) ? "localhost" : host,
                string.IsNullOrEmpty(port) ? 25 : int.Parse(port));
            MailMessage message = new MailMessage(from, to, subject, body);

            client.SendCompleted += (sender, args) =>
            {
                message.Dispose();
                client.Dispose();
                if (onCompleted != null) onCompleted(sender, args);
            };

            client.SendAsync(message, null);
        }
    }
}
