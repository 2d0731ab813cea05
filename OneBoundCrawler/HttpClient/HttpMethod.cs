/*
 * Method name constants that request constructors store in HttpMethodValue.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OneBoundCrawler.HttpClient
{
    public class HttpMethod
    {
        public const string GET = "GET";

        public const string POST = "POST";
    }
}
