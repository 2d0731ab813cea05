/*
 * Holds one account's id, app key and secret, type code, and access and refresh tokens as plain
 * settable properties.
 */
using System;

namespace Mellatec.Taobao.Services
{
    public class TaobaoOpenAccountModel
    {
        public Int64 AccountId { get; set; }
        public string AppKey { get; set; }
        public string AppSecret { get; set; }
        public byte AccountTypeId { get; set; }
        public string Token { get; set; }
        public string RefreshToken { get; set; }
    }
}
