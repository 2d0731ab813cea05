/*
 * Defines the shapes a device fingerprint is deserialized into from JSON, plus a small device
 * description whose fields default to "unknown". DeviceValidationHelper reads the browser age,
 * system, canvas, WebGL, fonts and plugins of two such fingerprints and scores how closely they
 * agree.
 */
using System;
using System.Collections.Generic;


using System.ComponentModel.DataAnnotations;

namespace Mellatec.Passport.Core
{
    public class DeviceFingerprintModel
    {
        public string UserAgent { get; set; }
        public BrowserInfo Browser { get; set; }
        public SystemInfo System { get; set; }
        public CanvasFingerprint Canvas { get; set; }
        public WebGLInfo WebGL { get; set; }
        public List<string> Fonts { get; set; }
        public List<PluginInfo> Plugins { get; set; }
        public int StabilityScore { get; set; }
    }

    public class BrowserInfo
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public string Major { get; set; }
        public string Engine { get; set; }
        public bool IsModern { get; set; }
        /// <summary>
        /// GetMatchingStrategy ranks these from latest (4) down to unknown (0) with a
        /// case-sensitive lookup, while the WebGL check matches obsolete ignoring case; null is
        /// read as unknown.
        /// </summary>
        public string Age { get; set; } // "latest", "modern", "old", "obsolete", "unknown"
    }

    public class SystemInfo
    {
        /// <summary>
        /// Language and Timezone are compared as exact, case-sensitive strings.
        /// </summary>
        public string Language { get; set; }
        public string Timezone { get; set; }
        public HardwareInfo Hardware { get; set; }
        public DisplayInfo Display { get; set; }
        public FeatureSupport Features { get; set; }
        public MediaCapabilities Media { get; set; }
        public PerformanceMetrics Performance { get; set; }
    }

    public class HardwareInfo
    {
        public int Cores { get; set; }
        public double Memory { get; set; }
        public bool Is64Bit { get; set; }
        public string Architecture { get; set; }
    }

    public class DisplayInfo
    {
        public int ColorDepth { get; set; }
        public int OriginalColorDepth { get; set; }
        public int PixelDepth { get; set; }
        public string ScreenResolution { get; set; }
        public string AvailableResolution { get; set; }
        /// <summary>
        /// DevicePixelRatio matches within 0.1, while ColorDepth and ScreenResolution must be
        /// equal.
        /// </summary>
        public double DevicePixelRatio { get; set; }
        public bool HdrSupport { get; set; }
    }

    public class FeatureSupport
    {
        public bool WebGL { get; set; }
        public bool WebRTC { get; set; }
        public bool Gyroscope { get; set; }
        public bool Accelerometer { get; set; }
        public bool AmbientLight { get; set; }
        public bool Geolocation { get; set; }
        public bool Bluetooth { get; set; }
        public bool USB { get; set; }
        public bool Touch { get; set; }
    }

    public class MediaCapabilities
    {
        public Dictionary<string, string> VideoCodecs { get; set; }
        public Dictionary<string, string> AudioCodecs { get; set; }
        public MediaDeviceInfo Devices { get; set; }
    }

    public class MediaDeviceInfo
    {
        public int AudioInput { get; set; }
        public int AudioOutput { get; set; }
        public int VideoInput { get; set; }
    }

    public class PerformanceMetrics
    {
        public MemoryInfo Memory { get; set; }
        /// <summary>
        /// ProcessorScore matches within 20 percent of the mean of the two values, and a zero never
        /// matches.
        /// </summary>
        public double ProcessorScore { get; set; }
        public GraphicsInfo Graphics { get; set; }
    }

    public class MemoryInfo
    {
        /// <summary>
        /// Heap limit and total heap size are each compared within 30 percent of their mean.
        /// </summary>
        public long JsHeapSizeLimit { get; set; }
        public long TotalJSHeapSize { get; set; }
        public long UsedJSHeapSize { get; set; }
    }

    public class GraphicsInfo
    {
        public string Vendor { get; set; }
        public string Renderer { get; set; }
        public int Extensions { get; set; }
        public int MaxTextureSize { get; set; }
        /// <summary>
        /// Read through the keys "0" and "1", so both must be present whenever the dictionary is
        /// set.
        /// </summary>
        public Dictionary<string, int> MaxViewportDims { get; set; }
        public int MaxRenderbufferSize { get; set; }
    }

    public class CanvasFingerprint
    {
        public CanvasHash Hash { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class CanvasHash
    {
        /// <summary>
        /// Value is first compared exactly, then as a percentage difference from the stored value,
        /// with the allowed percentage taken from Range.
        /// </summary>
        public int Value { get; set; }
        public int MinAcceptable { get; set; }
        public int MaxAcceptable { get; set; }
        public string Range { get; set; }
    }

    public class WebGLInfo
    {
        public string Vendor { get; set; }
        public string Renderer { get; set; }
    }

    public class PluginInfo
    {
        /// <summary>
        /// Plugins are matched by Name alone, ignoring case.
        /// </summary>
        public string Name { get; set; }
        public string Filename { get; set; }
    }

    public class DeviceInfoModel
    {
        /// <summary>
        /// Each string starts as "unknown", so an instance built without setting a field reads that
        /// value rather than null.
        /// </summary>
        public string Type { get; set; } = "unknown";
        public string Os { get; set; } = "unknown";
        public string Model { get; set; } = "unknown";
        public string Browser { get; set; } = "unknown";
    }
}
