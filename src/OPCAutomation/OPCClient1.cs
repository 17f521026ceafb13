/*
 * Declares COM interfaces through which .NET code drives an OPC automation server. Connect takes a
 * ProgID and an optional node, the server exposes its OPCGroups, an OPCItems collection adds items
 * by ID with a caller-chosen client handle, and each OPCItem can be read or written on demand.
 * Pushed updates arrive through the data-change delegate as parallel arrays keyed by those client
 * handles. Each member is dispatched by its DispId, and TypeIdentifier lets these types stand in
 * for types with the same GUID that are declared elsewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace OPCAutomation
{
    /// <summary>
    /// TransactionID and NumItems come first, and the four arrays line up by index: entry i of
    /// ItemValues, Qualities and TimeStamps belongs to the item whose handle is entry i of
    /// ClientHandles.
    /// </summary>
    [TypeIdentifier("28e68f91-8d75-11d1-8dc3-3c302a000000", "OPCAutomation.DIOPCGroupEvent_DataChangeEventHandler")]
    public delegate void DIOPCGroupEvent_DataChangeEventHandler([In] int TransactionID, [In] int NumItems, [In] ref Array ClientHandles, [In] ref Array ItemValues, [In] ref Array Qualities, [In] ref Array TimeStamps);

    [Guid("28E68F92-8D75-11D1-8DC3-3C302A000000")]
    [TypeIdentifier]
    [DefaultMember("OPCGroups")]
    [ComImport]
    public interface IOPCAutoServer
    {
        [DispId(0)]
        OPCGroups OPCGroups { [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get; }

        /// <summary>
        /// ProgID crosses as a BSTR; omitting Node passes Type.Missing, which COM sees as an absent
        /// argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743826)]
        void Connect([In][MarshalAs(UnmanagedType.BStr)] string ProgID, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Node);
    }

    

    /// <summary>
    /// The server's collection of groups; the program declares no member of it that it calls.
    /// </summary>
    [TypeIdentifier]
    [Guid("28E68F95-8D75-11D1-8DC3-3C302A000000")]
    [ComImport]
    public interface OPCGroups : IEnumerable
    {
    }

    [TypeIdentifier]
    [Guid("28E68F98-8D75-11D1-8DC3-3C302A000000")]
    [DefaultMember("Item")]
    [ComImport]
    public interface OPCItems : IEnumerable
    {
        [DispId(1610743813)]
        bool DefaultIsActive { [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743813)]
            get; [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743813)]
            [param: In]
            set; }

        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        OPCItem Item([In][MarshalAs(UnmanagedType.Struct)] object ItemSpecifier);

        /// <summary>
        /// ClientHandle is the caller's own number for the item, and it comes back in ClientHandles
        /// when data changes.
        /// </summary>
        [DispId(1610743819)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        OPCItem AddItem([In][MarshalAs(UnmanagedType.BStr)] string ItemID, [In] int ClientHandle);
    }

    

    [DefaultMember("Value")]
    [TypeIdentifier]
    [Guid("28E68F99-8D75-11D1-8DC3-3C302A000000")]
    [ComImport]
    public interface OPCItem
    {
        [DispId(1610743814)]
        string ItemID { [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743814)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get; }

        [DispId(0)]
        object Value { [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get; }

        /// <summary>
        /// Even though these parameters are marked Optional, C# callers must still supply out
        /// variables for Value, Quality and TimeStamp.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743825)]
        void Read([In] short Source, [Optional][MarshalAs(UnmanagedType.Struct)] out object Value, [Optional][MarshalAs(UnmanagedType.Struct)] out object Quality, [Optional][MarshalAs(UnmanagedType.Struct)] out object TimeStamp);

        [DispId(1610743826)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Write([In][MarshalAs(UnmanagedType.Struct)] object Value);
    }
}
