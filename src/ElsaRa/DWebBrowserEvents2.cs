using System.Runtime.InteropServices;

namespace ElsaRa
{
    /// <summary>
    /// The browser's COM event interface; only the navigation error event is used.
    /// </summary>
    [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface DWebBrowserEvents2
    {
        [DispId(271)]
        void NavigateError(object pDisp, ref object url, ref object frame, ref object statusCode, ref bool cancel);
    }
}
