using Plugin.Messaging;

namespace CommonHybridApp
{
    /// <summary>
    /// 메일 보내기 (App.SendEmail)
    /// </summary>
    public static class SamplesExtensions
    {
        public static EmailMessageBuilder BuildSampleEmail(string subject, string body, bool isHtml)
        {
            var builder = new EmailMessageBuilder().Subject(subject);
            // Only one body is set: HTML when isHtml is true, otherwise plain text.
            return isHtml ? builder.BodyAsHtml(body) : builder.Body(body);
        }

        public static void SendSampleEmail(IEmailTask emailTask, IEmailMessage email)
        {
            // 메일 앱이 없으면 보내지 않는다
            if (emailTask.CanSendEmail)
            {
                // When CanSendEmail is false this returns quietly, and the caller gets no sign the
                // mail was not sent.
                emailTask.SendEmail(email);
            }
        }
    }
}
