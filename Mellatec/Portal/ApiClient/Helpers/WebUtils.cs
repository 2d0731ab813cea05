/*
 * Helpers for calling and serving the REST API. GetsDictionarys flattens a request's public
 * properties into name/value strings, with rules that differ for query building (isget) and
 * signing (issign). BuildQuery and BuildGetUrl turn that map into a GET URL, and DoGet and DoPost
 * make blocking HttpClient calls. The remaining methods read the client address and a shortened
 * user agent from the current HTTP request.
 */
using System;
using System.Web;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;
using Mellatec.Api;
using Mellatec.Api.Domain;
using Mellatec.Cache.Contracts;
using Mellatec.Server.Services.Contracts;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Mellatec.Portal.ApiClient.Helpers
{
    /// <summary>
    /// 通用Rest API
    /// </summary>
    public class WebUtils
    {       
        /// <summary>
        /// 获得对象中所有属性的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="req"></param>
        /// <returns></returns>
        public static IDictionary<string, string> GetsDictionarys<T>(T req, bool isget, bool issign) where T : MellatecRequest
        {
            IDictionary<string, string> dic = new Dictionary<string, string>();
            var pros = req.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            for (int i = 0; i < pros.Length; i++)
            {
                var pro = pros[i];
                string name = pro.Name;                
                object objval = pro.GetValue(req,null);
                // Name matching is a case-sensitive substring test, so outside GET building every
                // property containing "Sign", such as Signature, is left out.
                if(!isget && name.Contains("Sign")){continue;}
                if (objval == null) { continue; }
                string val = objval.ToString();
                if (string.IsNullOrEmpty(val)) { continue; }
                // A boxed nullable reports its underlying type, so an int? holding a value is
                // handled as Int32.
                Type t = objval.GetType();
                var tp = objval.GetType().FullName;               
                // Empty Guids and DateTime.MinValue are always dropped. Other dates are written as
                // yyyy/MM/dd HH:mm:ss, where / is replaced by the current culture's date
                // separator.
                if(tp=="System.Guid" && Guid.Parse(val)==Guid.Empty){continue;}
                else if (tp == "System.DateTime")
                {
                    var dt = DateTime.Parse(val);
                    if (dt == DateTime.MinValue) { continue; }
                    dic.Add(name, dt.ToString("yyyy/MM/dd HH:mm:ss"));
                }
                else if (tp == "System.Int64" && long.Parse(val) == 0)
                {
                    // These branches are entered only for zero values, so the inner test reduces
                    // to !issign: zeros are kept for GET queries and dropped when signing. Nonzero
                    // integers fall through to the final else.
                    if (!issign || long.Parse(val) != 0)
                        dic.Add(name,val);                   
                }
                else if (tp == "System.Int32" && long.Parse(val) == 0)
                {
                    if (!issign || long.Parse(val) != 0)
                        dic.Add(name, val);                    
                }
                else if (tp == "System.Byte" && byte.Parse(val) == 0)
                {
                    if (!issign || byte.Parse(val) != 0)
                        dic.Add(name, val);
                }
                else if (tp == "System.String") 
                {
                    // The UTF-8 round trip returns an equal string, except that unpaired
                    // surrogates become U+FFFD.
                    UTF8Encoding utf8= new UTF8Encoding();

                    byte[] encodedBytes =utf8.GetBytes(val);

                    String decodedString = utf8.GetString(encodedBytes);
                    dic.Add(name, decodedString);
                }
                else if (tp == "System.Byte[]" || tp.Contains("List"))
                {
                    //ignore bytep[] and list
                    continue;
                }
                else
                {
                    string default_str = "";
                    // Zero decimals and doubles are dropped in both modes. Whole numbers printed
                    // without a point gain ".0", e.g. 5m gives "5.0", while 5.00m stays "5.00" and
                    // 2.5 stays "2.5".
                    if (tp == "System.Decimal")
                    {
                        
                        var a = decimal.Parse(val); 
                        if (a == 0)
                        {
                            continue;
                        }                        
                        else if(a % 1 == 0 && val.IndexOf('.')<0)
                        {
                            default_str = val + ".0";                              
                        }
                    }
                     if (tp == "System.Double")
                     {
                         var a = double.Parse(val);
                         if (a == 0)
                         {
                             continue;
                         }
                         else if(a%1 == 0&& val.IndexOf('.')<0)
                         {
                             default_str = val + ".0";                            
                         }
                     }
                     // Other class-typed values, such as nested objects, are skipped. Value types
                     // and enums are added through ToString, so an enum gives its member name.
                     if (!(t.IsClass && tp != "System.String"))
                     {
                         dic.Add(name, default_str.Length > 0? default_str : objval.ToString());
                    }
                }
            }
            return dic;
        }

        public static string BuildQuery(IDictionary<string, string> parameters)
        {
            StringBuilder query = new StringBuilder();
            bool hasParam = false;
            // Pairs keep the dictionary's enumeration order. Names are not encoded, and any name
            // containing ApiName is skipped so the endpoint never appears as a parameter.
            var dem = parameters.GetEnumerator();
            while (dem.MoveNext())
            {
                string name = dem.Current.Key;
                string value = dem.Current.Value;
                if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
                {
                    if (name.Contains("ApiName")) { continue; }
                    if (hasParam)
                    {
                        query.Append("&");
                    }
                    query.Append(name);
                    query.Append("=");
                    // HttpUtility.UrlEncode writes a space as +, e.g. "a b" becomes a+b.
                    query.Append(HttpUtility.UrlEncode(value, Encoding.UTF8));
                    hasParam = true;
                }
            }

            return query.ToString();
        }
        
        public static string BuildGetUrl<T>(T req) where T : MellatecRequest
        {
            // isget true keeps Sign properties and issign false keeps zero integers, so the map
            // holds everything, including ApiName, which BuildQuery later drops.
            var dic=GetsDictionarys<T>(req, true,false);
            string url = req.ApiName;   
            if (dic != null && dic.Count > 0)
            {
                
                // A separator is added whenever the map is non-empty, e.g. ApiName "api/x?l=EN"
                // with Id 5 gives "api/x?l=EN&Id=5". If ApiName is the only entry, the URL ends in
                // a bare ? or &.
                if(url.Contains("?"))
                url = req.ApiName + "&" + WebUtils.BuildQuery(dic);
                else
                 url = req.ApiName + "?" + WebUtils.BuildQuery(dic);
            }
            return url;
        }
        public static T DoGet<T>(string url)
        {
            using (var http = new HttpClient())
            {
                http.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // Blocks on Result and reads the body as T without checking the status code.
                var response = http.GetAsync(url).Result;
                return response.Content.ReadAsAsync<T>().Result;
            } 
        }

        public static T DoPost<T, V>(V req, string api_url)
        {
            using (var http = new HttpClient())
            {
                // Sends Json.NET output labelled with the form-urlencoded content type; the
                // response is read as in DoGet.
                var http_content = new StringContent(JsonConvert.SerializeObject(req));
                http_content.Headers.ContentType =new MediaTypeHeaderValue("application/x-www-form-urlencoded");                
                var response = http.PostAsync(api_url, http_content).Result;
                return response.Content.ReadAsAsync<T>().Result;
            }
            
        }

        public static string GetClientIp()
        {
            string ip;
            // REMOTE_ADDR is used only when no HTTP_VIA header is present. Behind a proxy, the
            // X-Forwarded-For value is returned whole, possibly as a comma-separated list, with
            // UserHostAddress as the fallback.
            if (HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"] != null && HttpContext.Current.Request.ServerVariables["HTTP_VIA"] == null)
            {
                ip = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString();
            }
            else if (HttpContext.Current.Request.ServerVariables["HTTP_VIA"] != null)
            {
                if (HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"] != null)
                {
                    ip = HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"].ToString();
                }
                else
                {
                    ip = HttpContext.Current.Request.UserHostAddress;
                }
            }
            else
            {
                ip = HttpContext.Current.Request.UserHostAddress;
            }

            return ip;

        }

        public static string GetUserAgent()
        {
            string userAgent = HttpContext.Current.Request.UserAgent;
            // The agent is cut before the first marker checked, then before Mobile, e.g. "A/1 (X;
            // Mobile Z)" becomes "A/1 (X; ".
            if (userAgent.Contains("MicroMessenger"))
            {
                userAgent = userAgent.Substring(0, userAgent.IndexOf("MicroMessenger"));
            }
            if (userAgent.IndexOf("Mobile") > -1)
            {
                userAgent = userAgent.Substring(0, userAgent.IndexOf("Mobile"));
            }
            // Comparing Split part counts compares the numbers of ( and ). An unclosed parenthesis
            // is closed after trailing spaces and semicolons are trimmed, so the example above
            // ends as "A/1 (X)".
            if (userAgent.Split('(').Length > userAgent.Split(')').Length)
                userAgent = userAgent.TrimEnd(' ', ';') + ")";
            return userAgent;
        }

    }
}
