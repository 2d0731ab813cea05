/*
 * Turns a User-Agent string into a DeviceInfoModel by keyword tests. One chain sets device type
 * and OS, and sometimes a model taken from a regex capture. A separate chain sets the browser.
 * Each chain stops at its first matching branch, so branch order decides the result when several
 * keywords appear.
 */
using System;
using System.Text.RegularExpressions;

namespace Mellatec.Passport.Core
{
    /// <summary>
    /// 用户代理解析器
    /// </summary>
    public class UserAgentParser
    {
        /// <summary>
        /// 解析User-Agent字符串，提取设备信息
        /// </summary>
        /// <param name="userAgent">User-Agent字符串</param>
        /// <returns>设备信息模型</returns>
        public static DeviceInfoModel Parse(string userAgent)
        {
            var deviceInfo = new DeviceInfoModel();

            if (string.IsNullOrEmpty(userAgent))
            {
                // Null or empty input returns the model with no field assigned.
                return deviceInfo;
            }

            // 使用正则表达式识别操作系统
            if (Regex.IsMatch(userAgent, @"windows phone", RegexOptions.IgnoreCase))
            {
                // Windows Phone is tested before the plain windows branch, which would also match
                // it.
                deviceInfo.Type = "mobile";
                deviceInfo.Os = "Windows Phone";
            }
            else if (Regex.IsMatch(userAgent, @"android", RegexOptions.IgnoreCase))
            {
                deviceInfo.Type = "mobile";
                deviceInfo.Os = "Android";
                // 尝试提取设备型号
                var match = Regex.Match(userAgent, @"\(Linux;.+?;(.+?)\)");
                if (match.Success)
                {
                    deviceInfo.Model = match.Groups[1].Value.Trim();
                }
            }
            else if (Regex.IsMatch(userAgent, @"ipad|iphone|ipod", RegexOptions.IgnoreCase))
            {
                deviceInfo.Type = "mobile";
                deviceInfo.Os = "iOS";
                // 尝试提取设备型号
                var match = Regex.Match(userAgent, @"\((iPhone|iPad|iPod).+?OS\s([\d_]+)");
                if (match.Success)
                {
                    deviceInfo.Model = match.Groups[1].Value + " OS " + match.Groups[2].Value.Replace("_", ".");
                }
            }
            else if (Regex.IsMatch(userAgent, @"macintosh", RegexOptions.IgnoreCase))
            {
                deviceInfo.Type = "desktop";
                deviceInfo.Os = "macOS";
                // For example, 'Mac OS X 10_15_7' gives 'macOS 10.15.7'.
                var match = Regex.Match(userAgent, @"Mac OS X ([0-9._]+)");
                if (match.Success)
                {
                    deviceInfo.Model = "macOS " + match.Groups[1].Value.Replace("_", ".");
                }
            }
            else if (Regex.IsMatch(userAgent, @"windows", RegexOptions.IgnoreCase))
            {
                deviceInfo.Type = "desktop";
                deviceInfo.Os = "Windows";
                
                // 识别Windows版本
                if (Regex.IsMatch(userAgent, @"Windows NT 10.0"))
                {
                    deviceInfo.Model = "Windows 10";
                }
                else if (Regex.IsMatch(userAgent, @"Windows NT 6.3"))
                {
                    deviceInfo.Model = "Windows 8.1";
                }
                else if (Regex.IsMatch(userAgent, @"Windows NT 6.2"))
                {
                    deviceInfo.Model = "Windows 8";
                }
                else if (Regex.IsMatch(userAgent, @"Windows NT 6.1"))
                {
                    deviceInfo.Model = "Windows 7";
                }
                else
                {
                    deviceInfo.Model = "Windows";
                }
            }
            else if (Regex.IsMatch(userAgent, @"linux", RegexOptions.IgnoreCase))
            {
                deviceInfo.Type = "desktop";
                deviceInfo.Os = "Linux";
                
                // 尝试识别Linux发行版
                var match = Regex.Match(userAgent, @"Linux\s([^\s;)]+)");
                if (match.Success)
                {
                    deviceInfo.Model = "Linux " + match.Groups[1].Value;
                }
            }

            // 识别浏览器
            if (Regex.IsMatch(userAgent, @"edge", RegexOptions.IgnoreCase))
            {
                // The browser tests run whatever the OS result was. Edge is tested before Chrome,
                // and Chrome before Safari, so a string naming both Chrome and Safari yields
                // Chrome. Opera is reached only when none of the earlier words appear.
                deviceInfo.Browser = "Edge";
            }
            else if (Regex.IsMatch(userAgent, @"firefox", RegexOptions.IgnoreCase))
            {
                deviceInfo.Browser = "Firefox";
            }
            else if (Regex.IsMatch(userAgent, @"chrome", RegexOptions.IgnoreCase))
            {
                deviceInfo.Browser = "Chrome";
            }
            else if (Regex.IsMatch(userAgent, @"safari", RegexOptions.IgnoreCase))
            {
                deviceInfo.Browser = "Safari";
            }
            else if (Regex.IsMatch(userAgent, @"opera|opr", RegexOptions.IgnoreCase))
            {
                deviceInfo.Browser = "Opera";
            }

            return deviceInfo;
        }

    }
}
