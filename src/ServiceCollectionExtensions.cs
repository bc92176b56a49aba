/*
 * Binds mail settings from configuration and registers GmailService as the singleton
 * IEmailService; both methods register the same things.
 */
using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace GALREVAN.Framework.Services.EmailSender {
   public static class ServiceCollectionExtensions {
      [Obsolete]
      public static IServiceCollection RegisterEmailComponents(
          this IServiceCollection services,
          IConfiguration configuration) {
         // Binds the "EmailSettings" section; this instance backs the three-argument SendEmail
         // overload.
         EmailSettings settings = configuration.GetSection("EmailSettings").Get<EmailSettings>();
         services.AddSingleton(typeof(EmailSettings), settings);
         // The "EmailServiceSettings" section supplies DefaultEmailSetting and the per-application
         // list that EmailSettingResolver uses.
         EmailServiceSettings emailServiceSetting = configuration.GetSection("EmailServiceSettings").Get<EmailServiceSettings>();
         services.AddSingleton(typeof(EmailServiceSettings), emailServiceSetting);
         // The container builds one GmailService from the two singletons above, so settings are
         // read once at registration and not reloaded.
         services.AddSingleton<IEmailService, GmailService>();

         return services;
      }

      public static IServiceCollection RegisterGmailComponents(
          this IServiceCollection services,
          IConfiguration configuration) {
         EmailSettings settings = configuration.GetSection("EmailSettings").Get<EmailSettings>();
         services.AddSingleton(typeof(EmailSettings), settings);
         EmailServiceSettings emailServiceSetting = configuration.GetSection("EmailServiceSettings").Get<EmailServiceSettings>();
         services.AddSingleton(typeof(EmailServiceSettings), emailServiceSetting);
         services.AddSingleton<IEmailService, GmailService>();
         return services;
      }
   }
}
