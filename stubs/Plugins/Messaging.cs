// Stand-in for Plugin.Messaging (Xam.Plugins.Messaging, not served here): the device's mail
// composer is not rebuilt; the messenger keeps each message it is handed.
using System.Collections.Generic;

namespace Plugin.Messaging
{
    public interface IEmailMessage
    {
        string Subject { get; }
        string Message { get; }
        bool IsHtml { get; }
    }

    public class EmailMessage : IEmailMessage
    {
        public string Subject { get; set; }
        public string Message { get; set; }
        public bool IsHtml { get; set; }
    }

    public class EmailMessageBuilder
    {
        private readonly EmailMessage email = new EmailMessage();

        public EmailMessageBuilder Subject(string subject) { email.Subject = subject; return this; }
        public EmailMessageBuilder Body(string body) { email.Message = body; email.IsHtml = false; return this; }
        public EmailMessageBuilder BodyAsHtml(string body) { email.Message = body; email.IsHtml = true; return this; }
        public IEmailMessage Build() => email;
    }

    public interface IEmailTask
    {
        bool CanSendEmail { get; }
        void SendEmail(IEmailMessage email);
    }

    public class EmailTask : IEmailTask
    {
        public List<IEmailMessage> Sent { get; } = new List<IEmailMessage>();
        /// <summary>
        /// Always true here, and SendEmail only stores the message in Sent; the plugin checks the
        /// device and opens its mail composer.
        /// </summary>
        public bool CanSendEmail => true;
        public void SendEmail(IEmailMessage email) => Sent.Add(email);
    }

    public class Messaging
    {
        public IEmailTask EmailMessenger { get; } = new EmailTask();
    }

    public static class CrossMessaging
    {
        public static Messaging Current { get; } = new Messaging();
    }
}
