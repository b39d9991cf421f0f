/*
 * Gives a late-bound COM style object exposing only background, read and written as a BSTR through
 * its DispId; callers reach it from IHTMLElement.style.
 */
namespace mshtml
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("3050F25E-98B5-11CF-BB82-00AA00BDCE0B")]
	public interface IHTMLStyle
	{
		[DispId(-2147413080)]
		string background { [DispId(-2147413080), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(-2147413080), MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
	}
}
