/*
 * Runs an SMTP server inside the test process on loopback at a port found free at construction,
 * keeping every received message in a shared list. Configuration writes three setting sections
 * that all point at that server, EmailService resolves the registered service from them, Received
 * finds a single message by subject, and Dispose cancels the server.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SmtpServer;
using SmtpServer.Mail;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace GALREVAN.Framework.Services.EmailSender {
   // An in-process SMTP server on 127.0.0.1 and a free port, and the configuration that a back end gives.
   public class SmtpFixture : IDisposable {
      public static readonly Guid ApplicationId = new Guid("6f1c2b0e-4d7a-4c55-9a0e-2f3b8e51d7a1");
      public readonly List<ReceivedMessage> Messages = new List<ReceivedMessage>();
      public readonly int Port;
      private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

      public SmtpFixture() {
         // Binding port 0 lets the operating system choose a free port; the probe is stopped so
         // the server can bind that same port.
         TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
         probe.Start();
         Port = ((IPEndPoint)probe.LocalEndpoint).Port;
         probe.Stop();
         ISmtpServerOptions options = new SmtpServerOptionsBuilder()
            .ServerName("localhost")
            .Endpoint(builder => builder.Endpoint(new IPEndPoint(IPAddress.Loopback, Port)))
            .Build();
         SmtpServer.ComponentModel.ServiceProvider provider = new SmtpServer.ComponentModel.ServiceProvider();
         provider.Add(new KeepingMessageStore(Messages));
         // The start task isn't awaited; the server runs until Dispose cancels the token.
         _ = new SmtpServer.SmtpServer(options, provider).StartAsync(_cancellation.Token);
      }

      public IConfiguration Configuration(string applicationUsername = "app-user") {
         Dictionary<string, string> values = new Dictionary<string, string>();
         AddSettings(values, "EmailSettings", "user", "backend@example.com");
         AddSettings(values, "EmailServiceSettings:DefaultEmailSetting", "default-user", "default@example.com");
         // The ":0:" key segment binds as the first element of the ApplicationEmailSettings list.
         values["EmailServiceSettings:ApplicationEmailSettings:0:ApplicationId"] = ApplicationId.ToString();
         // Only this entry takes the username argument, so EmailService(applicationUsername: "")
         // leaves the other sections valid.
         AddSettings(values, "EmailServiceSettings:ApplicationEmailSettings:0:EmailSetting", applicationUsername, "app@example.com");
         return new ConfigurationBuilder().AddInMemoryCollection(values).Build();
      }

      public IEmailService EmailService(string applicationUsername = "app-user") {
         return new ServiceCollection()
            .RegisterGmailComponents(Configuration(applicationUsername))
            .BuildServiceProvider()
            .GetRequiredService<IEmailService>();
      }

      public ReceivedMessage Received(string subject) {
         lock (Messages) {
            // The lock guards against SaveAsync adding from server threads; the trailing CRLF
            // stops a subject from matching a longer one that starts with it, and Single throws on
            // zero or several matches.
            return Messages.Single(message => message.Text.Contains("Subject: " + subject + "\r\n"));
         }
      }

      private void AddSettings(Dictionary<string, string> values, string section, string username, string sender) {
         values[section + ":Username"] = username;
         values[section + ":Password"] = "secret";
         values[section + ":Sender"] = sender;
         values[section + ":Host"] = "127.0.0.1";
         values[section + ":Port"] = Port.ToString();
         // SSL is off because the server options configure no certificate.
         values[section + ":EnableSsl"] = "false";
      }

      public void Dispose() {
         _cancellation.Cancel();
      }
   }

   public class ReceivedMessage {
      public string From { get; set; }
      public string[] Recipients { get; set; }
      public string Text { get; set; }
   }

   public class KeepingMessageStore : MessageStore {
      private readonly List<ReceivedMessage> _messages;

      public KeepingMessageStore(List<ReceivedMessage> messages) {
         _messages = messages;
      }

      /// <summary>
      /// Records the envelope sender, the envelope recipients (Bcc included) and the raw message
      /// text with all headers, which the tests search, then answers Ok so the client's send
      /// completes successfully.
      /// </summary>
      public override Task<SmtpResponse> SaveAsync(
          ISessionContext context,
          IMessageTransaction transaction,
          ReadOnlySequence<byte> buffer,
          CancellationToken cancellationToken) {
         lock (_messages) {
            _messages.Add(new ReceivedMessage {
               From = transaction.From.AsAddress(),
               Recipients = transaction.To.Select(to => to.AsAddress()).ToArray(),
               Text = Encoding.UTF8.GetString(buffer.ToArray()),
            });
         }
         return Task.FromResult(SmtpResponse.Ok);
      }
   }
}
