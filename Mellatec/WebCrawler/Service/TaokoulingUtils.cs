/*
 * Holds request URL and form templates whose {0} takes the text to send, plus a write callback
 * that decodes each received buffer as UTF-8 into the shared static link field.
 */
using System;
using System.Text;

namespace Mellatec.WebCrawler.Service
{
    public class TaokoulingUtils
    {
        private static string url = "http://www.taokouling.com/index.php?m=api&a=taokoulingjm";
        private static string data = "username=YOUR_USERNAME&password=YOUR_PASSWORD&text={0}";
        private static string SpareUrl = "https://api.taokouling.com/tkl/tkljm?apikey=YOUR_API_KEY&tkl={0}";
        private static string link = "";

        private static Int32 OnWriteData(Byte[] buf, Int32 size, Int32 nmemb, Object extraData)
        {
            link = Encoding.UTF8.GetString(buf);
            // Reports size × nmemb bytes as handled, e.g. 1 × 512 = 512.
            return size * nmemb;
        }
    }
}
