/*
 * DES-encrypts and decrypts strings, producing Base64 ciphertext and UTF-8 plaintext. The
 * one-argument overloads pass the fixed key from the private Key property to the two-argument
 * ones, which use only the key's first eight characters and a fixed eight-byte IV. Both directions
 * log any exception caught inside their try block and return null instead of throwing.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Mellatec.Portal.ApiClient.Helpers
{
    /// <summary>
    /// 加密解密
    /// </summary>
    public class CEncrypt
    {
        private static string Key
        {

            get
            {
                return "DES_KEY_PLACEHOLDER";
            }
        }
        /// <summary>
        /// DES加密
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        public static String DesEncrypt(String inputString)
        {
            return DesEncrypt(inputString, Key);
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        public static string DesDecrypt(string inputString)
        {
            return DesDecrypt(inputString, Key);
        }

        /// <summary>
        /// DES加密
        /// </summary>
        /// <param name="inputString">要加密的字符串</param>
        /// <param name="encryptKey">密匙</param>
        /// <returns>加密后的字符串</returns>
        public static String DesEncrypt(String inputString, String encryptKey)
        {
            Byte[] key_byte = null; //定义密钥变量
            Byte[] iv_byte = new Byte[] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF }; //定义偏移量IV变量

            try
            {
                // DES needs an 8-byte key, so only the first eight characters are taken and keys
                // agreeing in them behave alike. A shorter key makes Substring throw, and
                // non-ASCII characters encode to more than eight bytes, which DES rejects; the
                // catch turns both into a null result.
                key_byte = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));//取密钥的前八位
                DESCryptoServiceProvider objCryptoService = new DESCryptoServiceProvider(); //得到des加密算法服务变量实例

                Byte[] data_byte = Encoding.UTF8.GetBytes(inputString);//将输入的字符串转换为字节数组

                System.IO.MemoryStream objMemoryStream = new System.IO.MemoryStream(); //声明一个内存流

                CryptoStream objCryptoStream = new CryptoStream(objMemoryStream, objCryptoService.CreateEncryptor(key_byte, iv_byte), CryptoStreamMode.Write); //将加密后的数据写入内存流中
                objCryptoStream.Write(data_byte, 0, data_byte.Length); //加密 
                // FlushFinalBlock writes the final padded block; without it the output would lack
                // its last bytes.
                objCryptoStream.FlushFinalBlock(); //加密 

                return Convert.ToBase64String(objMemoryStream.ToArray()); //将加密之后的数据转换为字符串
            }
            catch (Exception e)
            {
                Mellatec.Trace.ServerSide.Instance.Info("加密异常" + e.Message);
                return null;
            }
        }
        /// <summary>
        /// DES解密
        /// </summary>
        /// <param name="inputString">要解密的字符串</param>
        /// <param name="decryptKey">解密的密匙</param>
        /// <returns>返回解密后的字符串</returns>
        public static string DesDecrypt(string inputString, string decryptKey)
        {
            Byte[] key_byte = null; //定义密钥变量
            Byte[] iv_byte = new Byte[] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF }; //定义偏移量IV变量
            // This sizing is replaced by the Base64 decode below. A null input fails here, before
            // the try, so it throws instead of returning null.
            Byte[] data_byte = new Byte[inputString.Length]; //存储要解密的字节

            try
            {
                key_byte = Encoding.UTF8.GetBytes(decryptKey.Substring(0, 8));//取密钥的前八位
                DESCryptoServiceProvider objDescryptoService = new DESCryptoServiceProvider(); //得到解密算法类的实例
                // Invalid Base64 throws FormatException, and a wrong key or IV normally fails
                // padding at FlushFinalBlock; both end in the catch with a null result.
                data_byte = Convert.FromBase64String(inputString);//将加密后的字符解析为字符数组

                System.IO.MemoryStream objMemoryStream = new System.IO.MemoryStream(); //实例化内存流类的对象

                CryptoStream objCryptoStream = new CryptoStream(objMemoryStream, objDescryptoService.CreateDecryptor(key_byte, iv_byte), CryptoStreamMode.Write); 
                objCryptoStream.Write(data_byte, 0, data_byte.Length);  
                objCryptoStream.FlushFinalBlock(); 

                return new UTF8Encoding().GetString(objMemoryStream.ToArray()); 
            }
            catch (Exception e)
            {
                Mellatec.Trace.ServerSide.Instance.Info("解密异常" + e.Message);
                return null;
            }
        }
    }
}
