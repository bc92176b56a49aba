/*
 * Implements the abstract SendEmail by building a MailMessage from comma-separated address lists
 * and sending it over SMTP with the given settings. All the other overloads come from
 * BaseEmailSenderService and end here.
 */
using System.Threading.Tasks;
using System.Net;
using System.Net.Mail;
using System;

namespace GALREVAN.Framework.Services.EmailSender
{
    public class GmailService : BaseEmailSenderService, IEmailService
    {
        private readonly EmailSettings _emailSetting;
        private readonly EmailServiceSettings _emailServiceSettings;

        public GmailService(
            EmailSettings emailSetting,
            EmailServiceSettings emailServiceSettings) : base(emailSetting, emailServiceSettings) {
            _emailSetting = emailSetting;
            _emailServiceSettings = emailServiceSettings;
        }

        public override async Task<bool> SendEmail(
            EmailSettings emailSetting,
            string sender,
            string recipients,
            string ccRecipients,
            string bccRecipients,
            string subject,
            string body,
            System.Net.Mail.Attachment[] attachments) {
            // Settings with no username or password are rejected before any message is built, so
            // nothing is sent.
            if (emailSetting == null ||
                string.IsNullOrWhiteSpace(emailSetting.Username) ||
                string.IsNullOrWhiteSpace(emailSetting.Password)) {
                throw new Exception("Email configuration isn't found or isn't correct.");
            }
            // Only a null or empty sender falls back to the configured Sender.
            if (string.IsNullOrEmpty(sender)) {
                sender = emailSetting.Sender;
            }
            MailMessage mail = new MailMessage();
            mail.From = new MailAddress(sender);
            // recipients is required and is split on RecipientSeparator without trimming; a
            // trailing comma yields an empty entry, and MailAddress rejects it with an exception.
            foreach (string to in recipients.Split(IEmailService.RecipientSeparator)) {
                mail.To.Add(new MailAddress(to));
            }
            // Cc and bcc are optional: null, empty or whitespace-only lists are skipped.
            if (!string.IsNullOrWhiteSpace(ccRecipients)) {
                foreach (string cc in ccRecipients.Split(IEmailService.RecipientSeparator)) {
                    mail.CC.Add(new MailAddress(cc));
                }
            }
            if (!string.IsNullOrWhiteSpace(bccRecipients)) {
                foreach (string bcc in bccRecipients.Split(IEmailService.RecipientSeparator)) {
                    mail.Bcc.Add(new MailAddress(bcc));
                }
            }
            if (attachments != null && attachments.Length > 0) {
                foreach (Attachment attachment in attachments) {
                    mail.Attachments.Add(attachment);
                }
            }
            mail.Subject = subject;
            // The body is always marked as HTML.
            mail.IsBodyHtml = true;
            mail.Body = body;
            var smtpClient = new SmtpClient {
                Port = emailSetting.Port,
                Host = emailSetting.Host,
                EnableSsl = emailSetting.EnableSsl,
                UseDefaultCredentials = emailSetting.UseDefaultCredentials,
                Credentials = new NetworkCredential(
                    emailSetting.Username,
                    emailSetting.Password),
                DeliveryMethod = SmtpDeliveryMethod.Network,
            };
            // Delivery failures surface as exceptions from SendMailAsync; the method returns true
            // only after the send completes and never returns false.
            await smtpClient.SendMailAsync(mail);
            return true;
        }
    }
}
