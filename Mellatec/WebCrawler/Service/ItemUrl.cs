/*
 * Lists the source sites, each under a fixed integer code. NULL = 0 stands for no site.
 */
namespace Mellatec.WebCrawler.Service
{
    public enum ItemUrl
    {
        NULL = 0,
        淘宝 = 10,
        天猫 = 20,
        台湾天猫 = 30,
        天猫超市 = 40,
        天猫国际 = 50,
        天猫国际手机端 = 60,
        京东 = 70,
        京东手机端 = 75,
        京东全球购 = 80,
        阿里巴巴 = 90,
        当当 = 100,
        易尚前线 = 101,
        衣偲Show = 102,
        艾丽优 = 103,


        /// <summary>
        /// Codes step by ten up to 100, then by one from 101. A new member needs a code that is not
        /// yet taken, because a repeated value would make two names share one number.
        /// </summary>
        淘宝手机端 = 104,
        天猫手机端 = 105,
        淘宝全球 = 106,
        天猫全球 = 107,
        淘宝海外手机端 = 108,
        阿里巴巴手机端 = 109,
        咔萌 = 110,
        THANN = 111,
        LAZADA = 112,
        LOOKSI = 113,
        STREET = 114,
        ruyibaoonline = 115,
        Tops = 116,
        Konvy = 117,
        Bigc = 118,
        RuyibaoonlineTmall = 119,
        天猫接口 = 120,
        天猫接口6 = 121
    }
}
