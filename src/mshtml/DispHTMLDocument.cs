/*
 * Declares a late-bound COM view of an HTML document. Every call goes through IDispatch using each
 * member's DispId, so those numbers, not the names or declaration order, decide which member is
 * invoked. Strings cross as BSTRs. Body and documentElement lead to IHTMLElement, and selection
 * leads to IHTMLSelectionObject.
 */
namespace mshtml
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("3050F55F-98B5-11CF-BB82-00AA00BDCE0B")]
	public interface DispHTMLDocument
	{
		[DispId(1004)]
		IHTMLElement body { [DispId(1004), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(1014)]
		string designMode { [DispId(1014), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1014), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.BStr)] set; }

		[DispId(1017)]
		IHTMLSelectionObject selection { [DispId(1017), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1058)]
		void clear();

		/// <summary>
		/// The value argument is marshaled as a VARIANT and, like showUI, may be omitted; when
		/// omitted, showUI defaults to false.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1065)]
		bool execCommand([In] [MarshalAs(UnmanagedType.BStr)] string cmdID, [Optional, In, DefaultParameterValue(false)] bool showUI, [Optional, In, MarshalAs(UnmanagedType.Struct)] object value);

		[DispId(1075)]
		IHTMLElement documentElement { [DispId(1075), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
	}
}
