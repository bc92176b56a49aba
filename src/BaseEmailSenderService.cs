/*
 * Gives every IEmailService overload a body that fills in the missing arguments and forwards to
 * one abstract eight-parameter SendEmail, which a subclass implements to do the actual delivery.
 * Overloads that take an application id first look up that application's settings through
 * EmailSettingResolver against the injected EmailServiceSettings. Overloads that take an
 * EmailSettings use the caller's instance as given, and the three-argument overload uses the
 * injected EmailSettings. An omitted sender, cc, bcc or attachment list is passed on as null, so
 * the subclass decides what null means. Neither injected object is changed here.
 */
using System.Threading.Tasks;

namespace GALREVAN.Framework.Services.EmailSender {
   public abstract class BaseEmailSenderService : IEmailService {
      /// <summary>
      /// Read only by the three-argument overload; the application-id overloads never use it.
      /// </summary>
      private readonly EmailSettings _emailSetting;
      /// <summary>
      /// Lookup table for the application-id overloads, passed unchanged to EmailSettingResolver on
      /// every call.
      /// </summary>
      private readonly EmailServiceSettings _emailServiceSettings;

      public BaseEmailSenderService(
        EmailSettings emailSetting,
        EmailServiceSettings emailServiceSettings) {
         _emailSetting = emailSetting;
         _emailServiceSettings = emailServiceSettings;
      }

      /// <summary>
      /// Sends with the injected EmailSettings and a null sender, so the implementation's own
      /// fallback for a missing sender applies.
      /// </summary>
      public virtual async Task<bool> SendEmail(string recipients, string subject, string body) {
         return await SendEmail(
                            _emailSetting,
                            null,
                            recipients,
                            null,
                            null,
                            subject,
                            body,
                           null);
      }
      /// <summary>
      /// This is the replacement that the obsolete three-argument overload's attribute on
      /// IEmailService points callers to.
      /// </summary>
      public virtual async Task<bool> SendEmail(
           System.Guid applicationId,
           string recipients,
           string subject,
           string body) {
         // An unknown applicationId resolves to DefaultEmailSetting, so the call is still
         // forwarded, using the shared settings.
         EmailSettings emailSettings = EmailSettingResolver.GetEmailSetting(_emailServiceSettings, applicationId);

         return await SendEmail(emailSettings,
                                null,
                               recipients,
                               null,
                               null,
                               subject,
                               body,
                               null);
      }

      /// <summary>
      /// The caller chooses the sender while the settings are still picked per application; an
      /// empty sender is forwarded as is.
      /// </summary>
      public virtual async Task<bool> SendEmail(
          System.Guid applicationId,
          string sender,
          string recipients,
          string subject,
          string body) {
         EmailSettings emailSettings = EmailSettingResolver.GetEmailSetting(_emailServiceSettings, applicationId);
         return await SendEmail(
                             emailSettings,
                             sender,
                             recipients,
                             null,
                             null,
                             subject,
                             body,
                             null);
      }
      public virtual async Task<bool> SendEmail(
          System.Guid applicationId,
          string sender,
          string recipients,
          string ccRecipients,
          string subject,
          string body) {
         // A comma-separated cc list is forwarded unchanged, with bcc and attachments set to null;
         // the implementation splits it on RecipientSeparator.
         EmailSettings emailSettings = EmailSettingResolver.GetEmailSetting(_emailServiceSettings, applicationId);
         return await SendEmail(emailSettings,
                               sender,
                               recipients,
                               ccRecipients,
                               null,
                               subject,
                               body,
                               null);
      }
      public virtual async Task<bool> SendEmail(
          System.Guid applicationId,
          string sender,
          string recipients,
          string ccRecipients,
          string bccRecipients,
          string subject,
          string body) {
         EmailSettings emailSettings = EmailSettingResolver.GetEmailSetting(_emailServiceSettings, applicationId);
         return await SendEmail(emailSettings,
                                  sender,
                                  recipients,
                                  ccRecipients,
                                  bccRecipients,
                                  subject,
                                  body,
                                  null);
      }

      /// <summary>
      /// This is the most complete application-id overload: the settings lookup is the only thing
      /// it adds before calling the abstract method.
      /// </summary>
      public virtual async Task<bool> SendEmail(
          System.Guid applicationId,
          string sender,
          string recipients,
          string ccRecipients,
          string bccRecipients,
          string subject,
          string body,
          System.Net.Mail.Attachment[] attachments) {
         EmailSettings emailSettings = EmailSettingResolver.GetEmailSetting(_emailServiceSettings, applicationId);
         return await SendEmail(emailSettings,
                                  sender,
                                  recipients,
                                  ccRecipients,
                                  bccRecipients,
                                  subject,
                                  body,
                                  attachments);

      }
      /// <summary>
      /// Same as the previous overload but without bcc, which is forwarded as null.
      /// </summary>
      public virtual async Task<bool> SendEmail(
          System.Guid applicationId,
          string sender,
          string recipients,
          string ccRecipients,
          string subject,
          string body,
          System.Net.Mail.Attachment[] attachments) {
         EmailSettings emailSettings = EmailSettingResolver.GetEmailSetting(_emailServiceSettings, applicationId);
         return await SendEmail(emailSettings,
                                  sender,
                                  recipients,
                                  ccRecipients,
                                  null,
                                  subject,
                                  body,
                                  attachments);
      }
      /// <summary>
      /// Explicit settings skip EmailSettingResolver entirely, so no per-application override
      /// applies here.
      /// </summary>
      public virtual async Task<bool> SendEmail(
           EmailSettings emailSetting,
           string sender,
           string recipients,
           string subject,
           string body) {
         return await SendEmail(
                            emailSetting,
                            sender,
                            recipients,
                            null,
                            null,
                            subject,
                            body,
                            null);
      }


      /// <summary>
      /// Explicit settings with cc and bcc but no attachments.
      /// </summary>
      public virtual async Task<bool> SendEmail(
           EmailSettings emailSetting,
          string sender,
          string recipients,
          string ccRecipients,
          string bccRecipients,
          string subject,
          string body) {
         return await SendEmail(emailSetting,
                         sender,
                         recipients,
                         ccRecipients,
                         bccRecipients,
                         subject,
                         body,
                         null);
      }
      /// <summary>
      /// Has no sender parameter; forwarding null lets the implementation choose one, as
      /// GmailService does from EmailSettings.Sender.
      /// </summary>
      public virtual async Task<bool> SendEmail(
          EmailSettings emailSetting,
          string recipients,
          string ccRecipients,
          string bccRecipients,
          string subject,
          string body,
          System.Net.Mail.Attachment[] attachments) {
         return await SendEmail(emailSetting,
                                  null,
                                  recipients,
                                  ccRecipients,
                                  bccRecipients,
                                  subject,
                                  body,
                                  attachments);
      }


      /// <summary>
      /// Every other overload ends at this one, and implementations must handle null for any part
      /// the caller left out.
      /// </summary>
      public abstract Task<bool> SendEmail(
          EmailSettings emailSetting,
          string sender,
          string recipients,
          string ccRecipients,
          string bccRecipients,
          string subject,
          string body,
          System.Net.Mail.Attachment[] attachments);
   }
}
