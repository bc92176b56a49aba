/*
 * Returns a mail body template, looked up by resource name, for an application.
 */
namespace GALREVAN.Framework.Services.EmailSender {
   public interface IEmailTemplateService {
      string GetEmailBodyTemplate(string applicationId, string templateResource);
   }
}
