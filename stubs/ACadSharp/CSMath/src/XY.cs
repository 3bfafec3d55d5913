// Stand-in for CSMath (ACadSharp's vector library): the 2D and 3D points drawings carry.
namespace CSMath
{
	public struct XY
	{
		public XY(double x, double y)
		{
			X = x;
			Y = y;
		}

		public double X { get; set; }

		public double Y { get; set; }
	}

	public struct XYZ
	{
		public XYZ(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public double X { get; set; }

		public double Y { get; set; }

		public double Z { get; set; }
	}
}
