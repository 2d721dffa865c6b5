/*
 * Combinable browser launch switches: each member is a distinct bit, so values join with bitwise
 * OR.
 */
using System;

namespace DORVILIO.UTILS.Puppeteer
{
    [Flags]
    public enum LaunchArgs
    {
        None = 0,
        DisableGpu = 1 << 0,
        DisableDevShmUsage = 1 << 1,
        DisableSetuidSandbox = 1 << 2,
        NoFirstRun = 1 << 3,
        NoSandbox = 1 << 4,
        NoZygote = 1 << 5,
        SingleProcess = 1 << 6
    }
}
