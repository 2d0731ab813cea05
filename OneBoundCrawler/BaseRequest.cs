/*
 * Common base for request types; subclasses set the HTTP method and API route used when sending.
 */
using System;

namespace OneBoundCrawler
{
    public class BaseRequest
    {
        public String HttpsMainUrl { get; set; }
        public String Key { get; set; }
        public String Secret { get; set; }
        public String ApiRoute { get; set; }
        public String HttpMethodValue { get; set; }

    }
}
