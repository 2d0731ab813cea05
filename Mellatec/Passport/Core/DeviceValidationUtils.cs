/*
 * Decides which device record a login belongs to by comparing a fingerprint sent by the client
 * with the fingerprints stored for the user. ValidateDevice loads the user's UserDevice rows and
 * scores each one with IsMatchingFingerprint. A match gets its login time and stored fingerprint
 * refreshed. With no match, CreateNewDevice adds a new record, enabled only when it is the user's
 * first device. Scoring adds weighted points per fingerprint section and accepts a ratio of at
 * least 0.9, using IsWithinTolerance for numeric drift and IsCanvasHashMatch with
 * GetToleranceByRange for canvas hashes.
 */
using System;
using System.Linq;
using Mellatec.Configuration;
using Mellatec.Data.Passport.SqlClient;
using Newtonsoft.Json;

namespace Mellatec.Passport.Core
{
    /// <summary>
    /// 设备校验工具类
    /// </summary>
    public class DeviceValidationUtils
    {
        /// <summary>
        /// Entity context shared by every method here; both new records and changes to matched
        /// records are only tracked in it, so writing them to the database depends on the context
        /// saving its changes.
        /// </summary>
        private readonly PassportEntities _db;
        
        public DeviceValidationUtils(PassportEntities db)
        {
            _db = db;
        }
        
        /// <summary>
        /// 校验登录设备
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="fingerprint">前端传递的设备指纹</param>
        /// <returns>返回匹配的设备或是新创建的设备</returns>
        public UserDevice ValidateDevice(int userId, DeviceFingerprintModel fingerprint)
        {
            try
            {

                // The parsed user agent is only used to fill the type, OS, model and browser
                // columns of a new record; matching relies on the fingerprint JSON alone.
                DeviceInfoModel deviceInfo = UserAgentParser.Parse(fingerprint.UserAgent);

                // 获取用户所有设备
                var existingDevices = _db.UserDevices.Where(d => d.UserId == userId).ToList();
                // The very first device a user logs in from is created enabled, so a new account
                // is never left without an enabled device.
                if (existingDevices.Count == 0)
                {
                    // 如果用户没有任何设备记录，创建第一个设备记录
                    return CreateNewDevice(userId, true, deviceInfo, fingerprint);
                }
                // 寻找匹配的设备
                var matchedDevice = existingDevices
                    .FirstOrDefault(d => IsMatchingFingerprint(d.FingerprintJson, fingerprint));
                
                // FirstOrDefault takes the first matching record in the order the query returned
                // them, so when several stored devices pass the threshold only that one is
                // updated.
                if (matchedDevice != null)
                {
                    // 找到匹配设备，更新信息
                    matchedDevice.LastLoginTime = DateTime.Now;
                    // The stored fingerprint is replaced by the latest one, so the next login is
                    // compared with this login and gradual changes such as a browser upgrade keep
                    // matching.
                    matchedDevice.FingerprintJson = JsonConvert.SerializeObject(fingerprint);
                    
                    return matchedDevice;
                }

                // 未找到匹配设备，创建未启用的设备记录
                matchedDevice = CreateNewDevice(userId, false,deviceInfo, fingerprint);
                // An unrecognised device is stored disabled, so its login can be told apart from
                // known devices; the caller decides what a disabled device means.
                return matchedDevice;
            }
            catch (Exception ex)
            {

                // The error is logged here and rethrown, so the caller still sees the failure.
                Trace.ServerSide.Instance.Error("校验登录设备出错:"+ex.Message,ex);

                throw ex;
            }
            
        }
        
        /// <summary>
        /// 创建新设备记录
        /// </summary>
        private UserDevice CreateNewDevice(int userId, bool isEnabled, 
            DeviceInfoModel deviceInfo, DeviceFingerprintModel fingerprint)
        {
            // FirstLoginTime, LastLoginTime and CreatedOn each read DateTime.Now separately, so
            // they can differ by a tick.
            var device = new UserDevice
            {
                Id = Guid.NewGuid(),
                UserId = userId,
                FingerprintJson = JsonConvert.SerializeObject(fingerprint),
                FirstLoginTime = DateTime.Now,
                LastLoginTime = DateTime.Now,
                IsEnabled = isEnabled,
                DeviceType = deviceInfo.Type,
                DeviceOs  = deviceInfo.Os ,
                DeviceModel = deviceInfo.Model,
                BrowserName = deviceInfo.Browser,
                CreatedOn = DateTime.Now
            };
            
            // AddObject marks the entity as Added in the context; the returned instance is the
            // same tracked object.
            _db.UserDevices.AddObject(device);
            return device;
        }
        
        /// <summary>
        /// 判断指纹是否匹配
        /// </summary>
        public bool IsMatchingFingerprint(string storedFingerprintJson, DeviceFingerprintModel newFingerprint)
        {
            try
            {
                // Any exception in the body, for example a stored JSON that yields null or a
                // missing viewport key, is caught at the end and treated as no match.
                var storedFingerprint = JsonConvert.DeserializeObject<DeviceFingerprintModel>(storedFingerprintJson);

                // This fixed value is the one used in the final comparison; GetMatchingThreshold
                // is not called here.
                double threshold = 0.9; //暂时设定相同阈值为0.9

                // Every section adds its full weight to totalPoints only when both sides carry
                // that section, so sections missing on either side neither help nor hurt the
                // ratio.
                int matchingPoints = 0;
                int totalPoints = 0;
                
                // 1. 浏览器信息匹配（权重较高）
                if (storedFingerprint.Browser != null && newFingerprint.Browser != null)
                {
                    if (storedFingerprint.Browser.Name == newFingerprint.Browser.Name) matchingPoints += 2;
                    if (storedFingerprint.Browser.Engine == newFingerprint.Browser.Engine) matchingPoints += 2;
                    if (storedFingerprint.Browser.Major == newFingerprint.Browser.Major) matchingPoints += 1;
                    // Browser section is worth 5: name 2, engine 2, major version 1. Example: same
                    // name and engine but a new major version scores 4 of 5, which is 0.8 and
                    // fails on its own against 0.9.
                    totalPoints += 5;
                }
                
                // 2. 系统信息匹配
                if (storedFingerprint.System != null && newFingerprint.System != null)
                {
                    // 语言和时区匹配
                    if (storedFingerprint.System.Language == newFingerprint.System.Language) matchingPoints += 1;
                    // Language and timezone count whenever System exists on both sides, even when
                    // every nested block below is absent.
                    if (storedFingerprint.System.Timezone == newFingerprint.System.Timezone) matchingPoints += 1;
                    totalPoints += 2;
                    
                    // 硬件匹配
                    if (storedFingerprint.System.Hardware != null && newFingerprint.System.Hardware != null)
                    {
                        if (storedFingerprint.System.Hardware.Cores == newFingerprint.System.Hardware.Cores) matchingPoints += 1;
                        if (storedFingerprint.System.Hardware.Memory == newFingerprint.System.Hardware.Memory) matchingPoints += 1;
                        if (storedFingerprint.System.Hardware.Is64Bit == newFingerprint.System.Hardware.Is64Bit) matchingPoints += 1;
                        if (storedFingerprint.System.Hardware.Architecture == newFingerprint.System.Hardware.Architecture) matchingPoints += 1;
                        // Hardware adds 4 equally weighted points: cores, memory, 64-bit flag and
                        // architecture.
                        totalPoints += 4;
                    }
                    
                    // 显示属性匹配
                    if (storedFingerprint.System.Display != null && newFingerprint.System.Display != null)
                    {
                        if (storedFingerprint.System.Display.ColorDepth == newFingerprint.System.Display.ColorDepth) matchingPoints += 2;
                        if (storedFingerprint.System.Display.ScreenResolution == newFingerprint.System.Display.ScreenResolution) matchingPoints += 2;
                        if (storedFingerprint.System.Display.DevicePixelRatio == newFingerprint.System.Display.DevicePixelRatio) matchingPoints += 2;
                        // Display properties carry 2 points each, 6 in all, making them the
                        // heaviest block under System.
                        totalPoints += 6;
                    }
                    
                    // 功能支持匹配
                    if (storedFingerprint.System.Features != null && newFingerprint.System.Features != null)
                    {
                        if (storedFingerprint.System.Features.WebGL == newFingerprint.System.Features.WebGL) matchingPoints += 1;
                        if (storedFingerprint.System.Features.WebRTC == newFingerprint.System.Features.WebRTC) matchingPoints += 1;
                        if (storedFingerprint.System.Features.Touch == newFingerprint.System.Features.Touch) matchingPoints += 1;
                        totalPoints += 3;
                    }
                    
                    // 媒体设备匹配
                    if (storedFingerprint.System.Media?.Devices != null
                        && newFingerprint.System.Media?.Devices != null)
                    {
                            // Media devices are compared by audio and video input values, 2 points
                            // total.
                            if (storedFingerprint.System.Media.Devices.AudioInput == newFingerprint.System.Media.Devices.AudioInput) matchingPoints += 1;
                            if (storedFingerprint.System.Media.Devices.VideoInput == newFingerprint.System.Media.Devices.VideoInput) matchingPoints += 1;
                            totalPoints += 2;
                    }
                    
                    // 性能指纹匹配
                    if (storedFingerprint.System?.Performance != null)
                    {
                        // System is already known non-null on both sides here, so the
                        // null-conditional only guards Performance.
                        if (newFingerprint.System?.Performance != null)
                        {
                            // 处理器基准得分匹配（允许20%的差异）
                            if (IsWithinTolerance(storedFingerprint.System.Performance.ProcessorScore, 
                                    newFingerprint.System.Performance.ProcessorScore, 20))
                            {
                                matchingPoints += 1;
                            }
                            // The processor score may drift 20 percent; see IsWithinTolerance for
                            // how the percentage is measured.
                            totalPoints += 1;
                            
                            // 图形信息匹配
                            if (storedFingerprint.System.Performance.Graphics != null && 
                                newFingerprint.System.Performance.Graphics != null)
                            {
                                var storedGraphics = storedFingerprint.System.Performance.Graphics;
                                var newGraphics = newFingerprint.System.Performance.Graphics;
                                
                                // 比较关键字段
                                if (storedGraphics.Vendor == newGraphics.Vendor) matchingPoints += 1;
                                if (storedGraphics.Renderer == newGraphics.Renderer) matchingPoints += 1;
                                if (storedGraphics.MaxTextureSize == newGraphics.MaxTextureSize) matchingPoints += 1;
                                // Viewport dimensions earn a single point only when both entries
                                // "0" and "1" are equal on both sides.
                                if (storedGraphics.MaxViewportDims != null && 
                                    newGraphics.MaxViewportDims != null &&
                                    storedGraphics.MaxViewportDims["0"] == newGraphics.MaxViewportDims["0"] &&
                                    storedGraphics.MaxViewportDims["1"] == newGraphics.MaxViewportDims["1"])
                                {
                                    matchingPoints += 1;
                                }
                                if (storedGraphics.MaxRenderbufferSize == newGraphics.MaxRenderbufferSize) matchingPoints += 1;
                                // Graphics adds 5 points from vendor, renderer, texture size,
                                // viewport and renderbuffer size.
                                totalPoints += 5;
                            }
                            
                            // 内存信息匹配
                            if (storedFingerprint.System.Performance.Memory != null && 
                                newFingerprint.System.Performance.Memory != null)
                            {
                                var storedMemory = storedFingerprint.System.Performance.Memory;
                                var newMemory = newFingerprint.System.Performance.Memory;
                                
                                // JS heap figures use a looser 30 percent tolerance than the
                                // processor score.
                                if (IsWithinTolerance(storedMemory.JsHeapSizeLimit, newMemory.JsHeapSizeLimit, 30)) matchingPoints += 1;
                                if (IsWithinTolerance(storedMemory.TotalJSHeapSize, newMemory.TotalJSHeapSize, 30)) matchingPoints += 1;
                                totalPoints += 2;
                            }
                        }
                    }
                }
                
                // 3. WebGL指纹匹配
                if (storedFingerprint.WebGL != null && newFingerprint.WebGL != null)
                {
                    // WebGL vendor and renderer are weighted 2 each, 4 in all.
                    if (storedFingerprint.WebGL.Vendor == newFingerprint.WebGL.Vendor) matchingPoints += 2;
                    if (storedFingerprint.WebGL.Renderer == newFingerprint.WebGL.Renderer) matchingPoints += 2;
                    totalPoints += 4;
                }
                
                // 4. Canvas指纹匹配
                if (storedFingerprint.Canvas != null && newFingerprint.Canvas != null)
                {
                    // 宽高匹配
                    if (storedFingerprint.Canvas.Width == newFingerprint.Canvas.Width && 
                        storedFingerprint.Canvas.Height == newFingerprint.Canvas.Height)
                    {
                        // Width and height must both be equal to earn the 2 size points.
                        matchingPoints += 2;
                    }
                    
                    // 哈希特征匹配（使用一定容差）
                    if (IsCanvasHashMatch(storedFingerprint.Canvas.Hash, newFingerprint.Canvas.Hash))
                    {
                        matchingPoints += 3;
                    }
                    // Canvas is worth 5: 2 for size plus 3 for a hash within tolerance.
                    totalPoints += 5;
                }
                
                // 5. 字体匹配
                if (storedFingerprint.Fonts != null && newFingerprint.Fonts != null)
                {
                    // 计算字体匹配比例
                    var matchedFonts = storedFingerprint.Fonts.Intersect(newFingerprint.Fonts).Count();
                    // Intersect counts distinct shared font names against 80 percent of the
                    // shorter list. Example: 10 stored and 12 new fonts need at least 8 in common;
                    // two empty lists give 0 ≥ 0 and match.
                    if (matchedFonts >= Math.Min(storedFingerprint.Fonts.Count, newFingerprint.Fonts.Count) * 0.8)
                    {
                        matchingPoints += 2;
                    }
                    totalPoints += 2;
                }
                
                // 6. 插件匹配
                if (storedFingerprint.Plugins != null && newFingerprint.Plugins != null)
                {
                    // Plugins are matched by Name only, counting stored plugins whose name appears
                    // anywhere in the new list.
                    var matchedPlugins = storedFingerprint.Plugins.Count(p1 => 
                        newFingerprint.Plugins.Any(p2 => p2.Name == p1.Name));
                    
                    // Needs 70 percent of the smaller list; with 3 and 5 plugins that is 2.1, so 3
                    // matches are needed.
                    if (matchedPlugins >= Math.Min(storedFingerprint.Plugins.Count, newFingerprint.Plugins.Count) * 0.7)
                    {
                        matchingPoints += 1;
                    }
                    totalPoints += 1;
                }
                
                var finalThreshold = threshold;
                
                // Math.Max keeps the division defined when no section is present on both sides;
                // then the ratio is 0 and the result is false. Example: 27 of 30 points is exactly
                // 0.9 and matches.
                return (double)matchingPoints / Math.Max(totalPoints,1) >= finalThreshold;
            }
            catch
            {
                // Any exception during scoring counts as no match, which sends ValidateDevice on
                // to the next device or to creating a disabled record.
                return false;
            }
        }

        /// <summary>
        /// 获取动态匹配阈值
        /// 根据指纹稳定性分数与浏览器年龄等因素动态调整阈值
        /// </summary>
        /// <param name="stabilityScore">稳定性评分(0-100)</param>
        /// <param name="browserAge">基于版本检测的浏览器时效性</param>
        /// <returns>匹配阈值</returns>
        private double GetMatchingThreshold(int stabilityScore, string browserAge)
        {
            // 默认基于稳定性得分调整阈值
            double baseThreshold;
            
            // Scores are bucketed as ≥80 → 0.8, 50–79 → 0.6 and lower → 0.4.
            if (stabilityScore >= 80) 
                baseThreshold = 0.8;
            else if (stabilityScore >= 50) 
                baseThreshold = 0.6;
            else
                baseThreshold = 0.4;
            
            // 根据浏览器时效性调整阈值
            switch (browserAge)
            {
                // The string comparison is case-sensitive, unlike GetToleranceByRange.
                case "latest": return baseThreshold;  
                case "modern": return baseThreshold + 0.1;
                case "old": return baseThreshold + 0.2;
                case "obsolete": return baseThreshold + 0.3;
                // Unknown ages are treated like "old". Example: a score of 85 with "obsolete"
                // gives 0.8 + 0.3 = 1.1, above any reachable ratio, while "old" gives 1.0 and
                // needs every point.
                default: return baseThreshold + 0.2;
            }
        }

        /// <summary>
        /// 比对Canvas哈希，允许一定差异
        /// </summary>
        private bool IsCanvasHashMatch(CanvasHash hash1, CanvasHash hash2)
        {
            // A hash missing on either side forfeits the 3 hash points, although the section still
            // adds its 5 to the total.
            if (hash1 == null || hash2 == null)
                return false;
                
            // 计算哈希值差异百分比
            double diffPercent = (double)Math.Abs(hash1.Value - hash2.Value) / hash1.Value * 100;
            
            // 根据哈希范围设置不同容差
            double tolerance = GetToleranceByRange(hash1.Range);
            
            // The difference is relative to the stored hash, and its range sets the tolerance.
            // Example: stored 200 and new 190 differ by 5 percent, which passes "high" (8) but
            // fails "very-high" (5).
            return diffPercent <= tolerance;
        }
        
        /// <summary>
        /// 根据哈希范围获取容差阈值
        /// </summary>
        private double GetToleranceByRange(string range)
        {
            // Null and unrecognised ranges both fall back to the medium tolerance of 10 percent.
            if (range == null) return 10.0;
            
            // Lowercasing makes values such as "High" and "high" equivalent.
            switch (range.ToLower())
            {
                case "very-low": return 15.0;  // 低复杂度Canvas允许更大容差
                case "low": return 12.0;
                case "medium": return 10.0;
                case "high": return 8.0;
                case "very-high": return 5.0;  // 高复杂度Canvas需要更严格匹配
                default: return 10.0;
            }
        }
        
        /// <summary>
        /// 检查数值是否在容差范围内
        /// </summary>
        private bool IsWithinTolerance(double value1, double value2, double tolerancePercent)
        {
            // The exact-equality check in the return lets two zeros match without dividing by a
            // zero mean.
            double diff = Math.Abs(value1 - value2);
            // The difference is taken relative to the mean of both values, so argument order does
            // not matter.
            double max = (value1 + value2) / 2;
            // Example: 100 and 80 give diff 20 over mean 90, about 22.2 percent, failing the 20
            // percent processor check but passing the 30 percent memory check.
            return diff == 0 || (diff / max * 100) <= tolerancePercent;
        }
    }
} 
