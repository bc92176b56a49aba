/*
 * Connection and identity values for one SMTP account, bound from configuration; Sender is the
 * From address used when a caller gives none.
 */
namespace GALREVAN.Framework.Services.EmailSender {
   public class EmailSettings {
      public string Username { get; set; }
      public string Password { get; set; }
      public string Name { get; set; }
      public string Sender { get; set; }
      public string Host { get; set; }
      public bool EnableSsl { get; set; }
      public int Port { get; set; }
      public bool UseDefaultCredentials { get; set; }
   }
}
