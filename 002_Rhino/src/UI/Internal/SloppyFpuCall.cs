/*
 * Resets native floating-point unit state on disposal; construction does nothing.
 */
using System;

namespace Rhino.UI.Internal
{
    class SloppyFpuCall : IDisposable
    {
        public SloppyFpuCall()
        {
        }

        public void Dispose()
        {
            UnsafeNativeMethods.RHC_ON_FPU_Init();
        }
    }
}
