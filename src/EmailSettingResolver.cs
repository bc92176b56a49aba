/*
 * Picks the EmailSettings for an application: the first ApplicationEmailSettings entry whose
 * ApplicationId matches, otherwise DefaultEmailSetting.
 */
using System;
using System.Linq;

namespace GALREVAN.Framework.Services.EmailSender {
   public static class EmailSettingResolver {

      public static EmailSettings GetEmailSetting(
          EmailServiceSettings settings,
          Guid applicationId) {
         EmailSettings emailSetting = settings.DefaultEmailSetting;
         // A null list yields null through ?., which falls back to the default; when ids are
         // duplicated, the first entry wins.
         ApplicationEmailSetting appEmailSetting = settings.ApplicationEmailSettings?
                                                          .Where(x => x.ApplicationId == applicationId)
                                                          .FirstOrDefault();
         // A matched entry whose EmailSetting is null returns null instead of the default.
         if (appEmailSetting != null) {
            emailSetting = appEmailSetting.EmailSetting;
         }
         return emailSetting;
      }
   }
}
