/*
 * Keeps a process-wide list of proxy addresses as "ip:port" strings, scraped from the table rows
 * of a free-proxy listing page. GetProxyIpList refreshes the list only when it is empty or more
 * than an hour old, and otherwise returns the cached list.
 */
using System;
using System.Collections.Generic;
using Mellatec.Utilities.Helpers;
using HtmlAgilityPack;
namespace Mellatec.WebCrawler.Service.ProxyIp
{
    public class GetProxyIp
    {
        /// <summary>
        /// 获取代理IP池
        /// </summary>
        static List<string> ProxyIpList = new List<string>();
        static DateTime LastSysDate; 
        public static List<string> GetProxyIpList()
        {
            // LastSysDate starts at DateTime.MinValue, but the empty-list test already forces the
            // first fetch.
            if (ProxyIpList.Count == 0 || DateTime.Now > LastSysDate.AddHours(1))
            {
                string url = "http://www.kuaidaili.com/free/inha/1/";
                HttpHelper http = new HttpHelper();
                HttpItem item = new HttpItem()
                {
                    URL = url,//URL     必需项    
                    Allowautoredirect = false,//是否根据３０１跳转
                    ResultType = ResultType.String
                };
                var result = http.GetHtml(item);
                HtmlAgilityPack.HtmlDocument docHtml = new HtmlAgilityPack.HtmlDocument();
                docHtml.LoadHtml(result.Html);
                HtmlNodeCollection trNodes = docHtml.DocumentNode.SelectNodes("//*[@id=\"list\"]/table/tbody/tr");
                // If the table is not found, the old list is returned and LastSysDate stays
                // unchanged, so the next call fetches again.
                if (trNodes == null)
                {
                    return ProxyIpList;
                }
                ProxyIpList.Clear();
                foreach (HtmlNode node in trNodes)
                {
                    // The first two cells of each row give the address and port.
                    string ip = node.SelectNodes("td")[0].InnerText.Trim() + ":" + node.SelectNodes("td")[1].InnerText.Trim();
                    ProxyIpList.Add(ip);
                }
                // The one-hour window starts only after a successful parse.
                LastSysDate = DateTime.Now;
            }
            return ProxyIpList;
        }
    }
}
