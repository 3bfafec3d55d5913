// Stand-in for NeatUpload's MoveToOptions: whether MoveTo may replace an existing file.
using System;

namespace Brettle.Web.NeatUpload
{
    [Flags]
    public enum MoveToOptions
    {
        None = 0,
        Overwrite = 1
    }
}
