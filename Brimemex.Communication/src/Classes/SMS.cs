using System.Threading.Tasks;

namespace Brimemex.Communication.Classes.SMS
{
    /// <summary>
    /// One text message for the SMS gateway.
    /// </summary>
    public class Sms
    {
        public string RecipientNumber { get; set; } = "";
        public string Campaign { get; set; } = "";
        public string Message { get; set; } = "";
    }

    public class SMS
    {
        /// <summary>
        /// Sends the message through the web API's SMS route and returns the gateway's answer.
        /// </summary>
        public static Task<string> Send(Sms sms)
        {
            return Brimemex.Core.API.SMS.Send(sms.RecipientNumber, sms.Campaign, sms.Message);
        }
    }
}
