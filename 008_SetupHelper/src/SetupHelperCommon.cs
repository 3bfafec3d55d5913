/*
 * Declares a parameterless delegate type for setup steps that return a boolean.
 */
namespace SetupHelper {
	/// <summary>
	/// Takes no arguments, so any input must come from captured state.
	/// </summary>
	public delegate
		bool		SetupAction ();
}
