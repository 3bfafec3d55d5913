/*
 * Declares a COM enumerator over work item names; Next returns its HRESULT as an int instead of
 * throwing, so callers must check it.
 */
using System;
using System.Runtime.InteropServices;

namespace Dravobex.NetExt.TaskSchedulerInterop
{
	[ComImport, Guid("148BD528-A2AB-11CE-B11F-00AA00530503"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	interface IEnumWorkItems
	{
		[PreserveSig]
		int Next([In] uint RequestCount, out IntPtr Names, out uint Fetched);
		void Skip([In] uint Count);
		void Reset();
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumWorkItems EnumWorkItems);
	}
}
