/*
 * Holds the API connection settings as a lazily created singleton: the first read of Instance
 * loads the app key, secret and server URL from the application's app settings. Each GetIopClient
 * call builds a new client from those three values.
 */
using Iop.Api;

namespace JalneNo.Services
{
    /// <summary>
    /// 淘世界API集成
    /// </summary>
    public class JalneNoSetting
    {
        private static JalneNoSetting _instance;
        public static JalneNoSetting Instance
        {
            get
            {
                if (_instance == null)
                {
                    var setting = new JalneNoSetting();
                    setting.LoadTopSetting();
                    _instance = setting;
                }
                return _instance;
            }
        }

        private void LoadTopSetting()
        {
            // AppSettings returns null for a missing key, so each value falls back to its default.
            _topAppKey = System.Configuration.ConfigurationManager.AppSettings["IopAppKey"] ?? "YOUR_APP_KEY";
            _topAppSecret = System.Configuration.ConfigurationManager.AppSettings["IopAppSecret"] ?? "YOUR_APP_SECRET";
            _topServerUrl = System.Configuration.ConfigurationManager.AppSettings["IopServerUrl"] ?? "https://api.taobao.global/rest";
        }

        private string _topAppKey;
        private string _topAppSecret;
        private string _topServerUrl;

        public IIopClient GetIopClient()
        {
            return new IopClient(_topServerUrl, _topAppKey, _topAppSecret);
        }
    }
}
