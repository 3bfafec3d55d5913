namespace Dravobex.NetExt.WinControls
{
	/// <summary>
	/// How a <see cref="SmoothProgressBar"/> fills its done part.
	/// </summary>
	public enum SmoothProgressBarStyle
	{
		/// <summary>One continuous bar in ProgressBarColor, without the block gaps of the system bar.</summary>
		Solid,

		/// <summary>The same continuous single-colour bar, under the name the later forms use.</summary>
		SolidColor = Solid
	}
}
