// Stand-in for QBFC16Lib (the QuickBooks Desktop SDK's COM interop library): the enumerations the callers use.
namespace QBFC16Lib
{
	public enum ENMatchCriterion
	{
		mcStartsWith,
		mcContains,
		mcEndsWith
	}

	public enum ENOpenMode
	{
		omDontCare
	}

	public enum ENRqOnError
	{
		roeContinue
	}
}
