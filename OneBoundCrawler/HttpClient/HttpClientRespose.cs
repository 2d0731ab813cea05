/*
 * Sends a request URL and parses the JSON reply into a JObject, then maps the API's error fields
 * onto a typed response. Callers run Execute first and pass its JObject to GetResult, whose "200"
 * state decides whether they read the payload.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace OneBoundCrawler.HttpClient
{
    public static class HttpClientRespose
    {
        public static JObject Execute(String url, String method)
        {
            String postData = "";
            var responseBody = "";
            HttpWebRequest request = null;
            if (url.Contains("https://"))
            {
                // Sets the process-wide certificate callback, so it applies to every later HTTPS
                // request through ServicePointManager, not just this one.
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                request = (HttpWebRequest)WebRequest.CreateDefault(new Uri(url));
            }
            else
            {
                request = (HttpWebRequest)WebRequest.Create(url);
            }
            request.Method = method;

            if (0 < postData.Length)
            {
                byte[] data = Encoding.UTF8.GetBytes(postData);
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }

            HttpWebResponse response = null;
            // An HTTP error status that carries a body still yields that body, so the API's error
            // JSON reaches GetResult. Failures with no response propagate to the caller.
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                response = (HttpWebResponse)ex.Response;
            }
            using (StreamReader stream = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                responseBody = stream.ReadToEnd();
            }
            return JsonConvert.DeserializeObject<JObject>(responseBody);
        }

        /// <summary>
        /// Accepts a certificate only when there are no chain, name-mismatch or availability
        /// errors.
        /// </summary>
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Creates T through its parameterless constructor. Error code "0000" becomes StateCode
        /// "200", which every caller checks. Any other code is copied together with the error text.
        /// </summary>
        public static T GetResult<T>(JObject Tjson) where T : OneBoundCrawler.Response.BaseResponse
        {
            T result = (T)Activator.CreateInstance(typeof(T));
            if (Tjson["error_code"].ToString() == "0000")
            {
                result.StateCode = "200";
            }
            else
            {
                result.StateCode = Tjson["error_code"].ToString();
                result.Error_Msg = Tjson["error"].ToString();
            }
            return result;
        }
    }
}
