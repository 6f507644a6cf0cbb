using System;
// For Xamarin Plugin
namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    /// <summary>
    /// Unrelated to the same-named interface in the enclosing namespace below. Code inside
    /// Abstractions resolves the simple name to this one, and implementing one does not satisfy the
    /// other.
    /// </summary>
    interface IMPosConnectionBuilder
    {
        /**
	     * Interface type, address information을 입력하고,
	     * 이 객체를 사용하는 mPOSInterface객체를 리턴합니다.<p>
	     * @param connectionType (in) <a href="BGate.POSConnection.html#Build(POSConstant.POSConnectionType, String, int, int)">자세히보기</a>
	     * @param connectionInfo (in) <a href="BGate.POSConnection.html#Build(POSConstant.POSConnectionType, String, int, int)">자세히보기</a>
	     * @param deviceId (in) <a href="BGate.POSConnection.html#Build(POSConstant.POSConnectionType, String, int, int)">자세히보기</a>
	     * @param commandMode (in) <a href="BGate.POSConnection.html#Build(POSConstant.POSConnectionType, String, int, int)">자세히보기</a>
	     * @return {@link BGate.IPOSConnection}
	     */
        IMPosConnection Build(MPosInterfaceType connectionType, String connectionInfo, int deviceId, int commandMode);
    }
}

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    /// <summary>
    /// A separate type with the same Build signature as Abstractions.IMPosConnectionBuilder, so a
    /// class that must serve both has to list both interfaces.
    /// </summary>
    interface IMPosConnectionBuilder
    {
        Abstractions.IMPosConnection Build(Abstractions.MPosInterfaceType connectionType, String connectionInfo, int deviceId, int commandMode);
    }
}
