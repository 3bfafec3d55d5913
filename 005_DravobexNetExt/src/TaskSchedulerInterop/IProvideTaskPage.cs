/*
 * Declares the COM interface that hands back a property page handle for a task page type.
 */
using System;
using System.Runtime.InteropServices;

namespace Dravobex.NetExt.TaskSchedulerInterop
{
	[Guid("4086658a-cbbb-11cf-b604-00c04fd8d565"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	interface IProvideTaskPage
	{
		void GetPage([In] int tpType, [In] bool fPersistChanges, out IntPtr phPage);
	}
}
