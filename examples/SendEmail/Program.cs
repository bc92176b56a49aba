/*
 * Sends one message through the same registration a back end uses: it reads appsettings.json next
 * to the built program, resolves the e-mail service, loads a body template and sends it to the
 * comma-separated recipients in the first argument, using the application overload when a second
 * argument is given.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace GALREVAN.Framework.Services.EmailSender {
   // Sends one e-mail as a back end does: dotnet run --project examples/SendEmail -- RECIPIENTS [APPLICATION_ID]
   public static class Program {
      public static async Task<int> Main(string[] args) {
         if (args.Length < 1) {
            Console.Error.WriteLine("usage: SendEmail a@example.com,b@example.com [application id]");
            return 2;
         }
         // AddJsonFile without the optional flag makes Build throw when appsettings.json is
         // absent.
         IConfiguration configuration = new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddJsonFile("appsettings.json")
            .Build();
         IServiceCollection services = new ServiceCollection();
         services.RegisterGmailComponents(configuration);
         IEmailService emailService = services.BuildServiceProvider().GetRequiredService<IEmailService>();

         string subject = "Welcome to GALREVAN";
         string body = new EmailTemplateService("GALREVAN.Framework.Templates")
            .GetEmailBodyTemplate(args.Length > 1 ? args[1] : null, "EmailTemplate.html");
#pragma warning disable CS0618
         // A second argument that isn't a GUID makes new Guid throw FormatException; once sending
         // returns, the exit code is 0 whatever sent holds.
         bool sent = args.Length > 1
            ? await emailService.SendEmail(new Guid(args[1]), args[0], subject, body)
            : await emailService.SendEmail(args[0], subject, body);
#pragma warning restore CS0618
         Console.WriteLine($"SendEmail returned {sent}");
         return 0;
      }
   }
}
