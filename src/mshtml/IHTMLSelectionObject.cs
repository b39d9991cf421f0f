/*
 * Gives a late-bound COM selection whose only member, createRange, returns a bare IDispatch
 * object, leaving callers to cast it or bind late.
 */
namespace mshtml
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("3050F25A-98B5-11CF-BB82-00AA00BDCE0B")]
	public interface IHTMLSelectionObject
	{
		[DispId(0x3e9), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object createRange();
	}
}
