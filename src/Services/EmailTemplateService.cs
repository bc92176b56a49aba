/*
 * Loads mail body templates embedded as manifest resources, and returns a fixed placeholder
 * template when the resource is missing or blank.
 */
using System.IO;
using System.Reflection;

namespace GALREVAN.Framework.Services.EmailSender {
   public class EmailTemplateService : IEmailTemplateService {
      protected string ResourceNamespace { get; set; }
      public EmailTemplateService(
          string resourceNamespace) {
         ResourceNamespace = resourceNamespace;
      }

      public string GetEmailBodyTemplate(
           string applicationId,
          string templateResource) {
         // Example: ResourceNamespace "Mail.Templates" with templateResource "Welcome.html" looks
         // up "Mail.Templates.Welcome.html".
         string resourceName = $"{ResourceNamespace}.{templateResource}";
         string emailTemplate = GetManifestResource(resourceName);

         if (!string.IsNullOrWhiteSpace(emailTemplate)) {
            return emailTemplate;
         }
         return "Hi {{username}},\r\n{{title}}\r\n{{content}}\r\n{{button-text}}\r\n{{callbackUrl}}\r\n";
      }


      private string GetManifestResource(string resourceName) {
         // Searches only the assembly that contains this class, so templates embedded in another
         // assembly are not found.
         var assembly = Assembly.GetExecutingAssembly();
         using (Stream stream = assembly.GetManifestResourceStream(resourceName)) {
            // A missing resource yields an empty string, which the caller treats as not found.
            if (stream == null) {
               return string.Empty;
            }
            using (StreamReader reader = new StreamReader(stream)) {
               return reader.ReadToEnd();
            }
         }
      }
   }
}
