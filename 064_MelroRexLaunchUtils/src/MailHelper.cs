using System;
using System.Net;
using System.Net.Mail;

namespace MelroRex.LaunchUtils
{
    /// <summary>
    /// Sends fault reports by mail. The server and addresses come from config.xml, section
    /// config/mail (host, port, ssl, user, password, from, to); without a host the report goes
    /// to the log instead.
    /// </summary>
    public static class MailHelper
    {
        public static void Send(string subject, string body)
        {
            Func<string, string> setting = name => SystemParam.ReadParam(name, Log.GetConfigXmlPath(), "config", "mail");
            var host = setting("host");
            if (string.IsNullOrEmpty(host))
            {
                Log.Write(Log.LogType.Error, body, subject, "MailHelper: no mail host configured");
                return;
            }
            try
            {
                int port;
                using (var client = new SmtpClient(host, int.TryParse(setting("port"), out port) ? port : 25))
                using (var message = new MailMessage(setting("from"), setting("to"), subject, body) { IsBodyHtml = true })
                {
                    client.EnableSsl = string.Equals(setting("ssl"), "true", StringComparison.OrdinalIgnoreCase);
                    if (!string.IsNullOrEmpty(setting("user")))
                    {
                        client.Credentials = new NetworkCredential(setting("user"), setting("password"));
                    }
                    client.Send(message);
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "MailHelper.Send", subject);
            }
        }
    }
}
