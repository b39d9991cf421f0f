/*
 * Gives a late-bound COM view of an HTML element: style returns its IHTMLStyle, and innerHTML
 * reads or writes markup as a BSTR, each resolved through its DispId.
 */
namespace mshtml
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B")]
	public interface IHTMLElement
	{
		[DispId(-2147418038)]
		IHTMLStyle style { [DispId(-2147418038), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// Setting innerHTML replaces the element's markup with the given string.
		/// </summary>
		[DispId(-2147417086)]
		string innerHTML { [DispId(-2147417086), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(-2147417086), MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
	}
}
