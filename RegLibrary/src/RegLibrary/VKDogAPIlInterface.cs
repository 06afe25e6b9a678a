/*
 * Declares the product and encryption-type enumerations, plus the callback delegate that the
 * dongle collection invokes after initialization when any found dongle reported a stored ID that
 * differs from its hardware ID.
 */
namespace RegLibrary
{
    #region 业务功能枚举定义
    public enum eProductType
    {
        SIGN = 0,
        WALL,
        BOARD,
        INTERACTADVANCE,
        ADVERTISEMENT,
        BRUSHWALL,
        D3SIGN,
        INTERACTNORMAL,
        KINECT,
        AR,
        RECORDSCREENBOARD,
        CommonRecordBoard,
        VirtualGreeting,
        CentralHost,
        Blend,
        RADARTYPE,
        ALLINTERACT,
        ScanGame,
        PRODUCT_MJ,
    };
    #endregion

    #region 加密方式枚举定义
    public enum eEncryptType
    {
        DOG = 0,
        REGCODE,
        TVERSION,
    }
    #endregion


    /** 
    * 功能函数回调委托，该委托在硬件验证全部失败的情况下被加锁器调用
    */
    public delegate int Judge_CALL_FUNC();
}
