/*
 * Defines the payload for each trigger type and overlays them all at offset zero, so only the
 * member that matches the trigger's type is meaningful, and writing one overwrites the others.
 */
using System.Runtime.InteropServices;

namespace Dravobex.NetExt.TaskSchedulerInterop
{
	internal struct Daily
	{
		public ushort DaysInterval;
	}
	internal struct Weekly
	{
		public ushort WeeksInterval;
		public ushort DaysOfTheWeek;
	}
	internal struct MonthlyDate
	{
		public uint Days;
		public ushort Months;
	}
	internal struct MonthlyDOW
	{
		public ushort WhichWeek;
		public ushort DaysOfTheWeek;
		public ushort Months;
	}

	[StructLayout(LayoutKind.Explicit)]
	internal struct TriggerTypeData
	{
		[FieldOffset(0)]
		public Daily daily;
		[FieldOffset(0)]
		public Weekly weekly;
		[FieldOffset(0)]
		public MonthlyDate monthlyDate;
		[FieldOffset(0)]
		public MonthlyDOW monthlyDOW;
	}
}
