/*
 * Interop helpers for the Windows property sheet API. This covers a managed layout of its header
 * structure, the comctl32 PropertySheet import that takes that header by reference, and a routine
 * that copies a task-memory Unicode string into managed memory and then releases it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dravobex.NetExt.TaskSchedulerInterop
{
// managed representation of the PROPSHEETHEADER structure
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack=4)]
	public struct PropSheetHeader
	{
		/// <summary>
		/// Field order and Pack=4 must match the native header, and dwSize should hold the
		/// marshalled size of this struct.
		/// </summary>
		public uint dwSize;
		public uint dwFlags;
		public IntPtr hwndParent;
		public IntPtr hInstance;
		public IntPtr hIcon;
		public string pszCaption;
		public uint nPages;
		public uint nStartPage;
		public IntPtr pStartPage;
		public IntPtr pages;
		public IntPtr hwndWizardDialog;
		public IntPtr pfnCallback;
		public uint nMaxPages;
	}

	// used to show property sheets
	internal class PropertySheetDisplay
	{
		[DllImport("comctl32.dll", EntryPoint = "PropertySheet")]
		public static extern int PropertySheet([In, MarshalAs(UnmanagedType.Struct)] ref PropSheetHeader psh);
	}
	
	// deallocates string pointers allocated through task memory allocation
	internal class CoTaskMem {
		public static string LPWStrToString(IntPtr lpwstr) {
			string sValue = Marshal.PtrToStringUni(lpwstr);
			// The copy is taken before freeing, so the caller must not use or free the pointer
			// afterwards.
			Marshal.FreeCoTaskMem(lpwstr);
			return sValue;
		}
	}

}
