/*
 * Native-side construction helpers. Each Impl gets a fresh GC handle in its m_bridge slot, which
 * is then pointed at a new managed bridge, so the native object keeps that bridge alive until the
 * handle is freed. A move of the ribbon host window closes the ribbon's open drop-downs.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
  internal static unsafe DesignReviewQATBarImpl* ConstructQatBarImpl([In, Out] DesignReviewQATBarImpl* d)
  {
    Module1.AllocQatBarBridge(&d->m_bridge);
    Module1.SetQatBarBridge(&d->m_bridge, new DesignReviewQATBarBridge());
    return d;
  }

  internal static unsafe DesignReviewMenuBrowserImpl* ConstructMenuBrowserImpl([In, Out] DesignReviewMenuBrowserImpl* d)
  {
    Module1.AllocMenuBrowserBridge(&d->m_bridge);
    Module1.SetMenuBrowserBridge(&d->m_bridge, new DesignReviewMenuBrowserBridge());
    return d;
  }

  internal static unsafe void ConstructControlHandleBase([In, Out] ControlHandleBase* d)
  {
    d->m_hWnd = (HWND__*) null;
  }

  // The ribbon host window moved: the ribbon follows it.
  internal static unsafe void UpdateRibbonHost([In] CDesignReviewRibbonHost* d)
  {
    (*d).Ribbon.HostWindowMoved();
  }
}
