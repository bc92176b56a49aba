/*
 * Configuration shape for per-application mail settings: a default EmailSettings plus an optional
 * list keyed by application Guid.
 */
namespace GALREVAN.Framework.Services.EmailSender {
   public class EmailServiceSettings {
      public EmailSettings DefaultEmailSetting { get; set; }
      public ApplicationEmailSetting[] ApplicationEmailSettings { get; set; }
   }

   public class ApplicationEmailSetting {
      public System.Guid ApplicationId { get; set; }
      public EmailSettings EmailSetting { get; set; }
   }

}
