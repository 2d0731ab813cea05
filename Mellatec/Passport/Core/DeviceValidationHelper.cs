/*
 * Decides whether a newly collected browser fingerprint belongs to the same device as one stored
 * as JSON. Each feature group is scored from 0 to 100 and multiplied by a weight. The weighted sum
 * is divided by the total of the weights actually used, giving a ratio from 0 to 1 that must reach
 * a threshold. GetMatchingStrategy picks the threshold and weights from how the two browser ages
 * rank, and CanCompareWebGL and CanCompareCanvas can drop groups, whose weights then do not count.
 * Any exception along the way makes the result false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

namespace Mellatec.Passport.Core
{
    public class DeviceValidationHelper
    {
        public static bool IsMatchingFingerprint(string storedFingerprintJson, DeviceFingerprintModel newFingerprint)
        {
            try
            {
                // Unparsable JSON, a JSON null or a null newFingerprint all end in an exception
                // that the catch turns into false.
                var storedFingerprint = JsonConvert.DeserializeObject<DeviceFingerprintModel>(storedFingerprintJson);

                // 获取浏览器年代
                var storedAge = storedFingerprint.Browser?.Age ?? "unknown";
                // A missing browser or age becomes "unknown", which ranks lowest and so never
                // counts as the newer side.
                var newAge = newFingerprint.Browser?.Age ?? "unknown";

                // 根据浏览器年代确定匹配策略和权重
                var (tolerance, weights) = GetMatchingStrategy(storedAge, newAge);

                double totalScore = 0;
                int totalWeight = 0;

                // 系统特征比较（使用动态权重）
                if (storedFingerprint.System != null && newFingerprint.System != null)
                {
                    var systemScore = CheckSystemMatch(storedFingerprint.System, newFingerprint.System);

                    // 性能特征比较
                    if (storedFingerprint.System?.Performance != null && newFingerprint.System?.Performance != null)
                    {
                        var perfScore = CheckPerformanceMatch(
                            storedFingerprint.System.Performance,
                            newFingerprint.System.Performance);
                        // Integer arithmetic: system 75 and performance 50 give (6000 + 1000) /
                        // 100 = 70.
                        systemScore = (systemScore * 80 + perfScore * 20) / 100; // 系统80%，性能20%
                    }

                    // If either side lacks System, its weight is not added, so the other groups
                    // are averaged over a smaller total instead of the system counting as zero.
                    totalScore += systemScore / 100.0 * weights.SystemWeight;
                    totalWeight += weights.SystemWeight;
                }

                // WebGL信息比较（使用动态权重）
                if (CanCompareWebGL(storedAge, newAge))
                {
                    // WebGL is skipped, weight included, when either age is "obsolete" in any
                    // letter case; when it does run, a null WebGL block on either side scores 0.
                    var webglScore = CheckWebGLMatch(storedFingerprint.WebGL, newFingerprint.WebGL);
                    totalScore += webglScore / 100.0 * weights.WebGLWeight;
                    totalWeight += weights.WebGLWeight;
                }

                // Canvas指纹比较（使用动态权重）
                if (CanCompareCanvas(storedAge, newAge))
                {
                    // Canvas is skipped when the ages are more than two ranks apart, for example
                    // latest (4) against obsolete (1) or unknown (0).
                    var canvasScore = CheckCanvasMatch(
                        storedFingerprint.Canvas,
                        newFingerprint.Canvas);
                    totalScore += canvasScore / 100.0 * weights.CanvasWeight;
                    totalWeight += weights.CanvasWeight;
                }


                // 字体列表比较（动态权重）
                var fontsScore = CheckFontsMatch(storedFingerprint.Fonts, newFingerprint.Fonts);
                // Fonts and plugins always add their weight, even when a list is null or empty and
                // scores 0, so missing lists pull the ratio down.
                totalScore += fontsScore / 100.0 * weights.FontsWeight;
                totalWeight += weights.FontsWeight;

                // 插件列表比较（动态权重）
                var pluginsScore = CheckPluginsMatch(storedFingerprint.Plugins, newFingerprint.Plugins);
                totalScore += pluginsScore / 100.0 * weights.PluginsWeight;
                totalWeight += weights.PluginsWeight;


                // 根据浏览器年代决定最终通过阈值
                var finalScore = totalWeight > 0 ? totalScore / totalWeight : 0;

                return finalScore >= tolerance;
            }
            catch
            {
                return false;
            }
        }

        #region 动态权重和策略方法

        /// <summary>
        /// 根据浏览器年代确定匹配策略和特征权重
        /// </summary>
        static (double tolerance, FeatureWeights weights) GetMatchingStrategy(string storedAge, string newAge)
        {
            // Every branch's weights sum to 100. An upgrade, where the new age ranks above the
            // stored one, gets the lowest threshold (0.60) and moves weight to system features. A
            // downgrade gets 0.70, and equal ranks, including two unlisted strings, get 0.75.
            var weights = new FeatureWeights();
            double tolerance;

            // 年代升级场景（升级导致关键指纹变化）
            if (IsNewerVersion(newAge, storedAge))
            {
                tolerance = 0.60; // 适当降低门槛，允许更多特征变化
                weights.SystemWeight = 40;       // 提高系统环境权重
                weights.WebGLWeight = 15;        // 降低WebGL权重（升级最容易变化）
                weights.CanvasWeight = 20;       // 适当降低Canvas权重
                weights.FontsWeight = 15;        // 保持字体权重
                weights.PluginsWeight = 10;      // 保持插件权重
            }
            // 年代降级场景（较少见，但需考虑）
            else if (IsNewerVersion(storedAge, newAge))
            {
                tolerance = 0.70; // 较低门槛
                weights.SystemWeight = 30;
                weights.WebGLWeight = 20;
                weights.CanvasWeight = 25;
                weights.FontsWeight = 15;
                weights.PluginsWeight = 10;
            }
            // 年代相同场景
            else
            {
                tolerance = 0.75; // 更高要求
                weights.SystemWeight = 30;
                weights.WebGLWeight = 20;
                weights.CanvasWeight = 25;
                weights.FontsWeight = 15;
                weights.PluginsWeight = 10;
            }

            return (tolerance, weights);
        }

        /// <summary>
        /// 判断第一个年代是否比第二个年代更新
        /// </summary>
        static bool IsNewerVersion(string version1, string version2)
        {
            // Lookups use the dictionary's default case-sensitive comparer, so a value such as
            // "Modern" is unlisted and ranks 0, the same as "unknown".
            var versionOrder = new Dictionary<string, int>
    {
        { "latest", 4 },
        { "modern", 3 },
        { "old", 2 },
        { "obsolete", 1 },
        { "unknown", 0 }
    };

            int order1 = versionOrder.ContainsKey(version1) ? versionOrder[version1] : 0;
            int order2 = versionOrder.ContainsKey(version2) ? versionOrder[version2] : 0;

            return order1 > order2;
        }

        /// <summary>
        /// 检查WebGL比较是否可行
        /// </summary>
        static bool CanCompareWebGL(string storedAge, string newAge)
        {
            // 任一为过时版本时跳过WebGL比较
            return !storedAge.Equals("obsolete", StringComparison.OrdinalIgnoreCase) &&
                    !newAge.Equals("obsolete", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 检查Canvas比较是否可行
        /// </summary>
        static bool CanCompareCanvas(string storedAge, string newAge)
        {
            var versionOrder = new Dictionary<string, int>
    {
        { "latest", 4 },
        { "modern", 3 },
        { "old", 2 },
        { "obsolete", 1 },
        { "unknown", 0 }
    };

            // Uses the same case-sensitive ranking as IsNewerVersion; latest against old differs
            // by 2 and is still compared.
            int order1 = versionOrder.ContainsKey(storedAge) ? versionOrder[storedAge] : 0;
            int order2 = versionOrder.ContainsKey(newAge) ? versionOrder[newAge] : 0;

            // 年代差异超过2级时，跳过Canvas比较
            return Math.Abs(order1 - order2) <= 2;
        }

        /// <summary>
        /// 特征权重类
        /// </summary>
        class FeatureWeights
        {
            /// <summary>
            /// Weights are relative: the caller divides by the total of those used, so only their
            /// proportions matter.
            /// </summary>
            public int SystemWeight { get; set; }
            public int WebGLWeight { get; set; }
            public int CanvasWeight { get; set; }
            public int FontsWeight { get; set; }
            public int PluginsWeight { get; set; }
        }

        #endregion


        /// <summary>
        /// 检查系统硬件特征匹配度
        /// </summary>
        static int CheckSystemMatch(SystemInfo stored, SystemInfo current)
        {
            // Display and hardware each add three checks only when both sides have them, while
            // language and timezone always add two, so the total is 2, 5 or 8. Example: everything
            // present with 6 matches gives 600 / 8 = 75. Strings compare exactly, and two nulls
            // count as equal.
            int matchCount = 0;
            int totalChecks = 0;

            // 屏幕特征（3个特征）
            if (stored.Display != null && current.Display != null)
            {
                totalChecks += 3;
                if (stored.Display.ColorDepth == current.Display.ColorDepth)
                    matchCount++;
                if (stored.Display.ScreenResolution == current.Display.ScreenResolution)
                    matchCount++;
                // Pixel ratios within 0.1 of each other count as equal, for example 1.25 against
                // 1.3.
                if (Math.Abs(stored.Display.DevicePixelRatio - current.Display.DevicePixelRatio) < 0.1)
                    matchCount++;
            }

            // 硬件特征（3个特征）
            if (stored.Hardware != null && current.Hardware != null)
            {
                totalChecks += 3;
                if (stored.Hardware.Cores == current.Hardware.Cores)
                    matchCount++;
                if (stored.Hardware.Is64Bit == current.Hardware.Is64Bit)
                    matchCount++;
                if (stored.Hardware.Architecture == current.Hardware.Architecture)
                    matchCount++;
            }

            // 语言和时区特征（2个特征）
            totalChecks += 2;
            if (stored.Language == current.Language)
                matchCount++;
            if (stored.Timezone == current.Timezone)
                matchCount++;

            return totalChecks > 0 ? (matchCount * 100 / totalChecks) : 0;
        }

        /// <summary>
        /// 检查WebGL特征匹配度
        /// </summary>
        static int CheckWebGLMatch(WebGLInfo stored, WebGLInfo current)
        {
            // Vendor and renderer are compared ignoring case, and both being null also counts as a
            // match, so the score is 0, 50 or 100.
            if (stored == null || current == null) return 0;

            int matchCount = 0;
            int totalChecks = 2;

            // WebGL供应商特征（1个特征）
            if (stored.Vendor?.ToLower() == current.Vendor?.ToLower())
                matchCount++;

            // WebGL渲染器特征（1个特征）
            if (stored.Renderer?.ToLower() == current.Renderer?.ToLower())
                matchCount++;

            return totalChecks > 0 ? (matchCount * 100 / totalChecks) : 0;
        }

        /// <summary>
        /// 检查Canvas指纹匹配度
        /// </summary>
        static int CheckCanvasMatch(CanvasFingerprint stored, CanvasFingerprint current)
        {
            // Three points at most: matching width and height give one, an identical hash gives
            // two, and a hash within tolerance gives only one. Scores are therefore 0, 33, 66 or
            // 100.
            if (stored?.Hash == null || current?.Hash == null) return 0;

            int matchCount = 0;
            int totalChecks = 3; // 增加维度匹配检查


            // 维度匹配检查
            if (stored.Width == current.Width && stored.Height == current.Height)
                matchCount++;

            // Hash值匹配（考虑容忍度）
            if (stored.Hash.Value == current.Hash.Value)
            {
                matchCount += 2;
            }
            else
            {
                // 使用容忍度计算
                var percentDiff = Math.Abs(((double)stored.Hash.Value - current.Hash.Value) / stored.Hash.Value * 100);
                // The difference is relative to the stored value: 1000 against 1080 is 8 percent,
                // which passes under "high" (8) but not under "very-high" (5). A stored value of 0
                // gives an infinite difference and no point.
                var tolerance = GetHashTolerance(stored.Hash.Range);
                if (percentDiff <= tolerance)
                    matchCount++;
            }

            return totalChecks > 0 ? (matchCount * 100 / totalChecks) : 0;
        }

        static double GetHashTolerance(string range)
        {
            // Range is lowercased before matching; null or any other text falls back to 10
            // percent.
            switch (range?.ToLower())
            {
                case "very-high": return 5.0;
                case "high": return 8.0;
                case "medium": return 10.0;
                case "low": return 12.0;
                case "very-low": return 15.0;
                default: return 10.0;
            }
        }

        static int CheckFontsMatch(List<string> stored, List<string> current)
        {
            if (stored == null || current == null || stored.Count == 0 || current.Count == 0)
                return 0;

            // Fonts are intersected ignoring case and divided by the size of the smaller list: 10
            // stored and 8 current with 6 shared give 6 / 8 = 75.
            var commonFonts = stored.Intersect(current, StringComparer.OrdinalIgnoreCase).Count();
            var smallerSet = Math.Min(stored.Count, current.Count);

            return (int)(((double)commonFonts / smallerSet) * 100);
        }

        static int CheckPluginsMatch(List<PluginInfo> stored, List<PluginInfo> current)
        {
            if (stored == null || current == null || stored.Count == 0 || current.Count == 0)
                return 0;

            // A stored plugin counts when any current plugin has the same name ignoring case; a
            // null Name on the current side throws, which the caller's catch turns into false.
            var commonPlugins = stored.Count(s => current.Any(c => c.Name.Equals(s.Name, StringComparison.OrdinalIgnoreCase)));
            var smallerSet = Math.Min(stored.Count, current.Count);

            return (int)(((double)commonPlugins / smallerSet) * 100);
        }

        static int CheckPerformanceMatch(PerformanceMetrics stored, PerformanceMetrics current)
        {
            int matchCount = 0;
            int totalChecks = 0;

            // 处理器分数允许20%的误差
            totalChecks++;
            // The processor score always adds one check, and graphics adds five and memory two
            // when both sides have them, so a full comparison is out of 8.
            if (IsWithinTolerance(stored.ProcessorScore, current.ProcessorScore, 20))
            {
                matchCount++;
            }

            // GPU指纹精确匹配
            if (stored.Graphics != null && current.Graphics != null)
            {
                totalChecks += 5;
                if (stored.Graphics.Vendor == current.Graphics.Vendor) matchCount++;
                if (stored.Graphics.Renderer == current.Graphics.Renderer) matchCount++;
                if (stored.Graphics.MaxTextureSize == current.Graphics.MaxTextureSize) matchCount++;

                // Both viewport dictionaries must contain the keys "0" and "1"; a missing key
                // throws KeyNotFoundException, which the caller's catch turns into a failed match.
                if (stored.Graphics.MaxViewportDims != null && current.Graphics.MaxViewportDims != null &&
                    stored.Graphics.MaxViewportDims["0"] == current.Graphics.MaxViewportDims["0"] &&
                    stored.Graphics.MaxViewportDims["1"] == current.Graphics.MaxViewportDims["1"]) matchCount++;

                if (stored.Graphics.MaxRenderbufferSize == current.Graphics.MaxRenderbufferSize) matchCount++;
            }

            // 内存比较允许30%的波动（浏览器内存管理不同）
            if (stored.Memory != null && current.Memory != null)
            {
                totalChecks += 2;
                if (IsWithinTolerance(stored.Memory.JsHeapSizeLimit, current.Memory.JsHeapSizeLimit, 30)) matchCount++;
                if (IsWithinTolerance(stored.Memory.TotalJSHeapSize, current.Memory.TotalJSHeapSize, 30)) matchCount++;
            }

            return totalChecks > 0 ? (matchCount * 100 / totalChecks) : 0;
        }

        static bool IsWithinTolerance(double value1, double value2, double tolerancePercent)
        {
            // Difference is measured against the mean of the two values, and a zero on either side
            // never matches. Example: 100 and 85 differ by 15 over a mean of 92.5, about 16
            // percent, so they pass at 20; 100 and 80 give about 22 percent and fail.
            if (value1 == 0 || value2 == 0) return false;
            var difference = Math.Abs(value1 - value2);
            var average = (value1 + value2) / 2;
            return (difference / average * 100) <= tolerancePercent;
        }


    }
}
