using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace DwfComApi
{
    #region API
    #region Interface details
    /// <summary>Markup events interface.</summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("B719F3CC-3718-422D-9D5E-C6579ED318E5")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IMarkupEvents
    {
        /// <summary>
        /// Fires when a new markup has been created in a DWF.
        /// </summary>
        /// <param name="pEPlotInstance">Current EPlot object instance.</param>
        /// <param name="bstrPageDescriptor">DWF page descriptor.</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void OnMarkupCreated([In, MarshalAs(UnmanagedType.IDispatch)] object pEPlotInstance,
                            [In, MarshalAs(UnmanagedType.BStr)] string bstrPageDescriptor);
        
        /// <summary>
        /// Fires when a markup is about to be deleted in a DWF.
        /// </summary>
        /// <param name="pEPlotInstance">Current EPlot object instance.</param>
        /// <param name="bstrPageDescriptor">DWF page descriptor.</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void OnDeletingMarkup([In, MarshalAs(UnmanagedType.IDispatch)] object pEPlotInstance,
                                [In, MarshalAs(UnmanagedType.BStr)] string bstrPageDescriptor);
        
        /// <summary>
        /// Fires when a markup is modified in a DWF.
        /// </summary>
        /// <param name="pEPlotInstance">Current EPlot object instance.</param>
        /// <param name="bstrPageDescriptor">DWF page descriptor.</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        void OnMarkupModified([In, MarshalAs(UnmanagedType.IDispatch)] object pEPlotInstance,
                                [In, MarshalAs(UnmanagedType.BStr)] string bstrPageDescriptor);
        
        /// <summary>
        /// Fires when a markup is selected.
        /// </summary>
        /// <param name="pEPlotInstance">Current EPlot object instance.
        /// </param>
        /// <param name="bstrPageDescriptor">DWF page descriptor.</param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        void OnMarkupSelected([In, MarshalAs(UnmanagedType.IDispatch)] object pEPlotInstance,
                                [In, MarshalAs(UnmanagedType.BStr)] string bstrPageDescriptor);
    }
    #endregion
    #endregion
}
