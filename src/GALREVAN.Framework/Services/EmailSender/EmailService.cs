/*
 * Sends an HTML email over SMTP, taking server and account settings either from an EmailSetting
 * passed in or by resolving one for an application id from the injected EmailServiceSettings. Each
 * overload fills missing CC or BCC lists with empty strings and missing attachments with null. It
 * then forwards to the seven-parameter overload, which validates the settings, builds one
 * MailMessage, configures a new SmtpClient and awaits the send. Comma-separated strings carry the
 * To, CC and BCC addresses, and any failure surfaces as an exception rather than false.
 */
using System.Net.Mail;
using System.Threading.Tasks;

namespace GALREVAN.Framework.Services.EmailSender
{
    public class EmailService : IEmailService
    {
        /// <summary>
        /// Read only by the obsolete overload that takes no application id.
        /// </summary>
        private readonly EmailSetting _emailSetting;
        /// <summary>
        /// Passed to EmailSettingResolver by every application-id overload to pick that call's
        /// settings.
        /// </summary>
        private readonly EmailServiceSettings _emailServiceSettings;
        public EmailService(EmailSetting emailSetting, EmailServiceSettings emailServiceSettings)
        {
            _emailSetting = emailSetting;
            _emailServiceSettings = emailServiceSettings;
        }

        /// <summary>
        /// Sends with the single setting given to the constructor.
        /// </summary>
        [System.Obsolete("Uses SendEmail with application id parameter.")]
        public async Task<bool> SendEmail(string recipients, string subject, string body)
        {
            return await SendEmail(_emailSetting, recipients, subject, body);
        }

        /// <summary>
        /// The application-id overloads differ only in which optional parts they pass on.
        /// </summary>
        public async Task<bool> SendEmail(string applicationId, string recipients, string subject, string body)
        {
            EmailSetting emailSetting = EmailSettingResolver.GetEmailSetting(_emailServiceSettings, applicationId);
            return await SendEmail(emailSetting, recipients, subject, body);
        }

        public async Task<bool> SendEmail(string applicationId, string recipients, string ccRecipients, string subject, string body)
        {
            EmailSetting emailSetting = EmailSettingResolver.GetEmailSetting(_emailServiceSettings, applicationId);
            return await SendEmail(emailSetting, recipients, ccRecipients, string.Empty, subject, body);
        }

        public async Task<bool> SendEmail(string applicationId, string recipients, string ccRecipients, string bccRecipients, string subject, string body)
        {
            EmailSetting emailSetting = EmailSettingResolver.GetEmailSetting(_emailServiceSettings, applicationId);
            return await SendEmail(emailSetting, recipients, ccRecipients, bccRecipients, subject, body);
        }

        public async Task<bool> SendEmail(string applicationId, string recipients, string ccRecipients, string subject, string body, Attachment[] attachments)
        {
            EmailSetting emailSetting = EmailSettingResolver.GetEmailSetting(_emailServiceSettings, applicationId);
            return await SendEmail(emailSetting, recipients, ccRecipients, string.Empty, subject, body, attachments);
        }

        public async Task<bool> SendEmail(string applicationId, string recipients, string ccRecipients, string bccRecipients, string subject, string body, Attachment[] attachments)
        {
            EmailSetting emailSetting = EmailSettingResolver.GetEmailSetting(_emailServiceSettings, applicationId);
            return await SendEmail(emailSetting, recipients, ccRecipients, bccRecipients, subject, body, attachments);
        }

        public async Task<bool> SendEmail(EmailSetting emailSetting, string recipients, string subject, string body)
        {
            return await SendEmail(emailSetting, recipients, string.Empty, string.Empty, subject, body);
        }

        public async Task<bool> SendEmail(EmailSetting emailSetting, string recipients, string ccRecipients, string bccRecipients, string subject, string body)
        {
            return await SendEmail(emailSetting, recipients, ccRecipients, bccRecipients, subject, body, null);
        }

        public async Task<bool> SendEmail(EmailSetting emailSetting, string recipients, string ccRecipients, string bccRecipients, string subject, string body, Attachment[] attachments)
        {
            // Only the settings object and its username and password are checked here, before any
            // message is built.
            if (emailSetting == null || string.IsNullOrWhiteSpace(emailSetting.Username) || string.IsNullOrWhiteSpace(emailSetting.Password))
            {
                throw new System.Exception("Email configuration isn't found or isn't correct.");
            }

            var mailMessage = new MailMessage();
            mailMessage.From = new MailAddress(emailSetting.Sender);
            foreach (var recipient in recipients.Split(","))
            {
               mailMessage.To.Add(new MailAddress(recipient));
            }

            // The shorter overloads pass string.Empty here, which skips the list entirely.
            if (!string.IsNullOrWhiteSpace(ccRecipients))
            {
                foreach (var recipient in ccRecipients.Split(","))
                {
                    mailMessage.CC.Add(new MailAddress(recipient));
                }
            }

            if (!string.IsNullOrWhiteSpace(bccRecipients))
            {
                foreach (var recipient in bccRecipients.Split(","))
                {
                    mailMessage.Bcc.Add(new MailAddress(recipient));
                }
            }

            if (attachments != null && attachments.Length > 0)
            {
                foreach(var attachment in attachments)
                {
                    mailMessage.Attachments.Add(attachment);
                }
            }
            
            mailMessage.Subject = subject;
            // The body is always marked as HTML, so plain text is rendered as HTML.
            mailMessage.IsBodyHtml = true;
            mailMessage.Body = body;
           
            // A new client is created for each call, with its port, host, SSL and credential flags
            // taken straight from the resolved settings.
            var smtp = new SmtpClient
            {
                Port = emailSetting.Port,
                Host = emailSetting.Host, //Or Your SMTP Server Address
                EnableSsl = emailSetting.EnableSsl,
                UseDefaultCredentials = emailSetting.UseDefaultCredentials,
                Credentials = new System.Net.NetworkCredential(emailSetting.Username, emailSetting.Password),
                DeliveryMethod = SmtpDeliveryMethod.Network
            };

            //Send e-mail asynchronously.
            await smtp.SendMailAsync(mailMessage);
            // Reached only after the send completes.
            return true;
        }
    }
}
