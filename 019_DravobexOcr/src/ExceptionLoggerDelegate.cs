using System;

namespace Dravobex.Ocr
{
    /// <summary>
    /// <para>Configurable delegate that handles exception logging.</para>
    /// </summary>
    public delegate void ExceptionLoggerDelegate(Exception ex);
}
