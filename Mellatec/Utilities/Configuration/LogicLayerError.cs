namespace Mellatec.Utilities.Configuration
{
    /// <summary>
    /// 逻辑层错误的功能号（MellatecException 的 function）
    /// </summary>
    public enum LogicLayerError
    {
        ApiPortal = 255
    }
}
