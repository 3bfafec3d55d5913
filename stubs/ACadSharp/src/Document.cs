// Stand-in for ACadSharp's drawing model (document, tables, layouts): the shapes the callers walk; no reader fills them here.
using System.Collections.Generic;
using ACadSharp.Entities;
using ACadSharp.Header;
using ACadSharp.Objects;
using ACadSharp.Tables;

namespace ACadSharp
{
	public class CadDocument
	{
		public CadHeader Header { get; set; }

		public BlockRecord ModelSpace { get; set; }

		public List<Layout> Layouts { get; } = new List<Layout>();
	}

	/// <summary>An AutoCAD colour index, or a true colour when IsTrueColor.</summary>
	public struct Color
	{
		public short Index { get; set; }

		public bool IsTrueColor { get; set; }

		public byte R { get; set; }

		public byte G { get; set; }

		public byte B { get; set; }

		public bool IsByLayer => !IsTrueColor && Index == 256;
	}

	/// <summary>Hundredths of a millimetre; the negative values defer to the layer or block.</summary>
	public enum LineWeightType : short
	{
		Default = -3,
		ByBlock = -2,
		ByLayer = -1
	}
}

namespace ACadSharp.Header
{
	public class CadHeader
	{
		public double LineTypeScale { get; set; } = 1.0;
	}
}

namespace ACadSharp.Objects
{
	public class Layout
	{
		public string Name { get; set; }

		public BlockRecord AssociatedBlock { get; set; }
	}
}

namespace ACadSharp.Tables
{
	[System.Flags]
	public enum LayerFlags
	{
		None = 0,
		Frozen = 1
	}

	public class Layer
	{
		public string Name { get; set; }

		public bool IsOn { get; set; } = true;

		public LayerFlags Flags { get; set; }

		public Color Color { get; set; }

		public LineWeightType LineWeight { get; set; }

		public LineType LineType { get; set; }
	}

	public class LineType
	{
		public class Segment
		{
			public double Length { get; set; }
		}

		public string Name { get; set; }

		public double PatternLength { get; set; }

		public List<Segment> Segments { get; } = new List<Segment>();
	}

	public class BlockRecord
	{
		public string Name { get; set; }

		public List<Entity> Entities { get; } = new List<Entity>();
	}
}
