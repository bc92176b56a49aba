/*
 * Exercises registration and sending against the in-process SMTP server in SmtpFixture, which
 * xUnit creates once and shares across every test in this class. Each sending test builds a fresh
 * service from the fixture's configuration, sends, then looks up its own message in the shared
 * store by subject. Because messages from all tests pile up in one list and Received uses Single,
 * each subject must be unique across the class. The bad-configuration theory instead checks that
 * no message reaches the server.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace GALREVAN.Framework.Services.EmailSender {
   public class GmailServiceTests : IClassFixture<SmtpFixture> {
      private readonly SmtpFixture _smtp;

      public GmailServiceTests(SmtpFixture smtp) {
         _smtp = smtp;
      }

#pragma warning disable CS0612, CS0618
      /// <summary>
      /// Runs the obsolete RegisterEmailComponents and RegisterGmailComponents, expecting both to
      /// bind the EmailSettings section, bind the EmailServiceSettings section with its default and
      /// application entries, and resolve IEmailService to GmailService.
      /// </summary>
      [Theory]
      [InlineData(true)]
      [InlineData(false)]
      public void Registration_BindsBothSectionsAndRegistersGmailService(bool obsolete) {
         IServiceCollection services = new ServiceCollection();
         IConfiguration configuration = _smtp.Configuration();
         if (obsolete) {
            services.RegisterEmailComponents(configuration);
         } else {
            services.RegisterGmailComponents(configuration);
         }
         IServiceProvider provider = services.BuildServiceProvider();

         Assert.Equal("backend@example.com", provider.GetRequiredService<EmailSettings>().Sender);
         EmailServiceSettings serviceSettings = provider.GetRequiredService<EmailServiceSettings>();
         Assert.Equal("default@example.com", serviceSettings.DefaultEmailSetting.Sender);
         Assert.Equal(SmtpFixture.ApplicationId, serviceSettings.ApplicationEmailSettings[0].ApplicationId);
         Assert.IsType<GmailService>(provider.GetRequiredService<IEmailService>());
      }

      [Fact]
      public async Task SendEmail_WithDefaultSettings_SendsHtmlToEachRecipient() {
         bool sent = await _smtp.EmailService().SendEmail("a@example.com,b@example.com", "Default settings", "<p>Hello</p>");

         Assert.True(sent);
         ReceivedMessage message = _smtp.Received("Default settings");
         Assert.Equal(new[] { "a@example.com", "b@example.com" }, message.Recipients);
         Assert.Contains("From: backend@example.com", message.Text);
         Assert.Contains("Content-Type: text/html", message.Text);
         Assert.Contains("<p>Hello</p>", message.Text);
      }
#pragma warning restore CS0612, CS0618

      /// <summary>
      /// Cases: the configured application id without a sender gets that application's sender; an
      /// id absent from the configuration falls back to DefaultEmailSetting; a given sender
      /// overrides both.
      /// </summary>
      [Theory]
      [InlineData("6f1c2b0e-4d7a-4c55-9a0e-2f3b8e51d7a1", null, "app@example.com")]
      [InlineData("00000000-0000-0000-0000-000000000001", null, "default@example.com")]
      [InlineData("6f1c2b0e-4d7a-4c55-9a0e-2f3b8e51d7a1", "custom@example.com", "custom@example.com")]
      public async Task SendEmail_ForApplication_UsesItsSettingsElseTheDefault(string applicationId, string sender, string expectedFrom) {
         // Id and sender in the subject keep each case's subject unique; a null sender
         // concatenates as empty, giving "Application 6f1c2b0e-… " for the first case.
         string subject = "Application " + applicationId + " " + sender;

         Assert.True(await _smtp.EmailService().SendEmail(new Guid(applicationId), sender, "to@example.com", subject, "body"));

         ReceivedMessage message = _smtp.Received(subject);
         Assert.Equal(expectedFrom, message.From);
         Assert.Contains("From: " + expectedFrom, message.Text);
      }

      [Fact]
      public async Task SendEmail_ForApplication_SendsCcBccAndAttachment() {
         Attachment attachment = new Attachment(new MemoryStream(Encoding.ASCII.GetBytes("report")), "report.txt");

         await _smtp.EmailService().SendEmail(SmtpFixture.ApplicationId, null, "a@example.com,b@example.com",
            "cc@example.com", "bcc@example.com", "With copies", "body", new[] { attachment });

         ReceivedMessage message = _smtp.Received("With copies");
         // Envelope order isn't fixed, so recipients are sorted before comparing; Bcc must appear
         // in the envelope but, as the next asserts show, only Cc in the headers.
         Assert.Equal(new[] { "a@example.com", "b@example.com", "bcc@example.com", "cc@example.com" }, message.Recipients.OrderBy(to => to));
         Assert.Contains("Cc: cc@example.com", message.Text);
         Assert.DoesNotContain("bcc@example.com", message.Text);
         Assert.Contains("name=report.txt", message.Text);
         Assert.Contains(Convert.ToBase64String(Encoding.ASCII.GetBytes("report")), message.Text);
      }

      [Fact]
      public async Task SendEmail_WithExplicitSettings_UsesTheirSender() {
         // Copying the default section keeps host and port aimed at the fixture server, so only
         // the sender differs.
         EmailSettings settings = _smtp.Configuration().GetSection("EmailServiceSettings:DefaultEmailSetting").Get<EmailSettings>();
         settings.Sender = "explicit@example.com";

         Assert.True(await _smtp.EmailService().SendEmail(settings, null, "to@example.com", "Explicit settings", "body"));

         Assert.Equal("explicit@example.com", _smtp.Received("Explicit settings").From);
      }

      [Theory]
      [InlineData("null settings")]
      [InlineData("empty username")]
      [InlineData("empty password")]
      public async Task SendEmail_WithBadConfiguration_IsRefusedBeforeConnecting(string fault) {
         // An empty application username and an empty password each set up one fault; the other
         // cases still use configuration from the same fixture.
         IEmailService service = _smtp.EmailService(applicationUsername: "");
         EmailSettings settings = _smtp.Configuration().GetSection("EmailSettings").Get<EmailSettings>();
         settings.Password = "";
         // Counting beforehand lets the last assert show that the refused send delivered nothing.
         int received = _smtp.Messages.Count;

         // The cast picks the EmailSettings overload for a null argument.
         Task<bool> send = fault == "null settings"
            ? service.SendEmail((EmailSettings)null, null, "to@example.com", fault, "body")
            : fault == "empty username"
               ? service.SendEmail(SmtpFixture.ApplicationId, "to@example.com", fault, "body")
               : service.SendEmail(settings, null, "to@example.com", fault, "body");

         // ThrowsAsync matches the exact type, so a subclass of Exception would fail this assert.
         Exception exception = await Assert.ThrowsAsync<Exception>(() => send);
         Assert.Equal("Email configuration isn't found or isn't correct.", exception.Message);
         Assert.Equal(received, _smtp.Messages.Count);
      }
   }
}
