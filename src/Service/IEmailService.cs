/*
 * Declares the mail-sending contract as overloads that differ in which optional parts they take
 * and in whether settings come from an application id or an explicit EmailSettings. Each address
 * parameter is a comma-separated list split on RecipientSeparator.
 */
using System.Threading.Tasks;
using System.Net.Mail;

namespace GALREVAN.Framework.Services.EmailSender {
   public interface IEmailService {

      /// <summary>
      /// Separator for multiple addresses in one recipients, cc or bcc string; changing it changes
      /// how every list is parsed.
      /// </summary>
      public const string RecipientSeparator = ",";

      /// <summary>
      /// In BaseEmailSenderService this overload uses the injected EmailSettings instead of a
      /// per-application lookup.
      /// </summary>
      [System.Obsolete("Uses SendEmail with application id parameter.")]
      Task<bool> SendEmail(string recipients, string subject, string body);

      /// <summary>
      /// Application-id overloads resolve settings per application and fall back to the default
      /// when the id is unknown.
      /// </summary>
      Task<bool> SendEmail(
          System.Guid applicationId,
          string recipients,
          string subject,
          string body);

      Task<bool> SendEmail(
          System.Guid applicationId,
          string sender,
          string recipients,
          string subject,
          string body
          );

      Task<bool> SendEmail(
          System.Guid applicationId,
          string sender,
          string recipients,
          string ccRecipients,
          string subject,
          string body);

      Task<bool> SendEmail(
          System.Guid applicationId,
          string sender,
          string recipients,
          string ccRecipients,
          string bccRecipients,
          string subject,
          string body);

      Task<bool> SendEmail(
          System.Guid applicationId,
          string sender,
          string recipients,
          string ccRecipients,
          string bccRecipients,
          string subject,
          string body,
          System.Net.Mail.Attachment[] attachments);

      Task<bool> SendEmail(
          System.Guid applicationId,
          string sender,
          string recipients,
          string ccRecipients,
          string subject,
          string body,
          System.Net.Mail.Attachment[] attachments);

      Task<bool> SendEmail(
           EmailSettings emailSetting,
           string sender,
           string recipients,
           string subject,
           string body);

      Task<bool> SendEmail(
           EmailSettings emailSetting,
          string sender,
          string recipients,
          string ccRecipients,
          string bccRecipients,
          string subject,
          string body);
      /// <summary>
      /// This is the only overload without a sender; implementations take one from the settings.
      /// </summary>
      Task<bool> SendEmail(
          EmailSettings emailSetting,
          string recipients,
          string ccRecipients,
          string bccRecipients,
          string subject,
          string body,
          System.Net.Mail.Attachment[] attachments);

      /// <summary>
      /// This full form is the one that BaseEmailSenderService leaves abstract and that every other
      /// overload funnels into.
      /// </summary>
      Task<bool> SendEmail(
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
