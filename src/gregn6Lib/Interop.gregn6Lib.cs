/*
 * Declares COM interfaces for a report engine that the program loads, fills and prints. A
 * GridppReport is created through its CoClass and shares the GUID of IGridppReport, so both names
 * reach one COM interface. From the report, LoadFromFile and Register return bool results,
 * FieldByName and ParameterByName return objects whose Value is a VARIANT, DetailGrid leads to a
 * recordset with Append and Post, and Printer exposes copies, orientation and printer name. Print
 * and PrintPreview then produce the output. Each member is called by its DispId, and
 * TypeIdentifier lets these types match same-GUID types declared elsewhere.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace gregn6Lib
{
    /// <summary>
    /// Members take the values 0, 1 and 2 in declared order and cross COM as those integers, so
    /// reordering them changes what PaperOrientation sends. grpoDefault, being 0, is also the value
    /// of an unset field.
    /// </summary>
    [Guid("1857E38D-78BB-47EF-8D79-E2E75016BEF0")]
    [TypeIdentifier("4018f953-1bfe-441e-8a04-dc8ba1ff060e", "gregn6Lib.GRPaperOrientation")]
    public enum GRPaperOrientation
    {
        grpoDefault,
        grpoPortrait,
        grpoLandscape
    }
    /// <summary>
    /// Base of every report object; it declares no members of its own that this program calls.
    /// </summary>
    [ComImport]
    [TypeIdentifier]
    [Guid("6B1C2D7E-3F0A-4E59-9C1D-2A7E5B8F4C31")]
    public interface IGRObject
    {
    }
    /// <summary>
    /// The creatable report; new GridppReport() makes the class named by CoClass.
    /// </summary>
    [ComImport]
    [Guid("4FA44042-1421-46DE-9ACA-A44753FF06C6")]
    [CoClass(typeof(GridppReportClass))]
    public interface GridppReport : IGridppReport
    {
    }
    [TypeIdentifier("4018f953-1bfe-441e-8a04-dc8ba1ff060e", "gregn6Lib._IGridppReportEvents_InitializeEventHandler")]
    public delegate void _IGridppReportEvents_InitializeEventHandler();
    [TypeIdentifier("4018f953-1bfe-441e-8a04-dc8ba1ff060e", "gregn6Lib._IGridppReportEvents_FetchRecordEventHandler")]
    public delegate void _IGridppReportEvents_FetchRecordEventHandler();
    [ComImport]
    [TypeIdentifier]
    [Guid("17B23325-7316-4098-9FE3-B5A1C24DB296")]
    public interface IGRPrinter
    {
        /// <summary>
        /// Copies and the two properties that follow use one DispId for both getter and setter, so
        /// reads and writes reach the same dispatch member.
        /// </summary>
        [DispId(6)]
        int Copies { [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(6)]
            get; [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(6)]
            [param: In]
            set; }

        [DispId(17)]
        GRPaperOrientation PaperOrientation { [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(17)]
            get; [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(17)]
            [param: In]
            set; }

        [DispId(21)]
        string PrinterName { [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(21)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get; [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(21)]
            [param: In][param: MarshalAs(UnmanagedType.BStr)]
            set; }
    }
    [TypeIdentifier]
    [ComImport]
    [Guid("93CD76F7-5439-437F-8FA5-A650F2CA773C")]
    public interface IGRRecordset : IGRObject
    {
        /// <summary>
        /// Append and Post take and return nothing, so a failure surfaces only as a COMException.
        /// </summary>
        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Append();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(33)]
        void Post();
    }
    [TypeIdentifier]
    [Guid("04CEA260-DD00-4954-A81F-F0A201343CB9")]
    [ComImport]
    public interface IGRField : IGRObject
    {
        /// <summary>
        /// Value is marshaled as a VARIANT, so COM interop converts whatever boxed number, string
        /// or date is assigned here.
        /// </summary>
        [DispId(10)]
        object Value { [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(10)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get; [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(10)]
            [param: In][param: MarshalAs(UnmanagedType.Struct)]
            set; }
    }
    [ComImport]
    [TypeIdentifier]
    [Guid("23AF6C8A-0F15-45E3-A10D-9373BB15AC86")]
    public interface IGRParameter : IGRObject
    {
        [DispId(3)]
        object Value { [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get; [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            [param: In][param: MarshalAs(UnmanagedType.Struct)]
            set; }
    }
    [ComImport]
    [Guid("4FA44042-1421-46DE-9ACA-A44753FF06C6")]
    [TypeIdentifier]
    public interface IGridppReport : IGRObject
    {
        [DispId(5)]
        IGRDetailGrid DetailGrid { [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get; }

        [DispId(13)]
        IGRPrinter Printer { [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(13)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get; }

        [DispId(203)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IGRField FieldByName([In][MarshalAs(UnmanagedType.BStr)] string Name);

        [DispId(205)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IGRParameter ParameterByName([In][MarshalAs(UnmanagedType.BStr)] string Name);

        /// <summary>
        /// ShowPrintDialog and ShowModal are bools, which COM interface methods marshal as
        /// VARIANT_BOOL by default.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(250)]
        void Print([In] bool ShowPrintDialog);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(252)]
        void PrintPreview([In] bool ShowModal);

        /// <summary>
        /// LoadFromFile and Register both report their outcome in a bool that the caller has to
        /// test.
        /// </summary>
        [DispId(270)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool LoadFromFile([In][MarshalAs(UnmanagedType.BStr)] string FileName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(301)]
        bool Register([In][MarshalAs(UnmanagedType.BStr)] string SerialNo);
    }
    [ComImport]
    [Guid("CB11F828-A97B-4BC3-9B7A-9D2DDEB1C229")]
    [TypeIdentifier]
    public interface IGRDetailGrid : IGRObject
    {
        /// <summary>
        /// The recordset is reached only through the detail grid, so rows go in through
        /// report.DetailGrid.Recordset.
        /// </summary>
        [DispId(5)]
        IGRRecordset Recordset { [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get; }
    }
}
