/*
 * Checks that a known template name yields the HTML template with its callback-link placeholder,
 * while an unknown name falls back to a plain greeting body with CRLF line ends.
 */
using Xunit;

namespace GALREVAN.Framework.Services.EmailSender {
   public class EmailTemplateServiceTests {
      [Fact]
      public void GetEmailBodyTemplate_ReturnsTheEmbeddedTemplateElseTheDefault() {
         EmailTemplateService service = new EmailTemplateService("GALREVAN.Framework.Templates");

         string embedded = service.GetEmailBodyTemplate("app", "EmailTemplate.html");
         Assert.StartsWith("<html>", embedded);
         Assert.Contains("<a href=\"{{callbackUrl}}\">{{button-text}}</a>", embedded);
         Assert.StartsWith("Hi {{username}},\r\n", service.GetEmailBodyTemplate("app", "Unknown.html"));
      }
   }
}
