using ExtendedXeto;
using System.Diagnostics;

namespace Rhino.UI.Internal.Extensions;

internal static class EtoExtensions
{
    public static void InvokeOnUIThread(Action action) => Eto.Forms.Application.Instance.AsyncInvoke(() =>
    {
        try
        {
            action?.Invoke();
        }
        catch (Exception ex)
        {
#if DEBUG    
            Debug.Print(ex.ToString());
#endif
        }
    });
}
