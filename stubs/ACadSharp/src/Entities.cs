// Stand-in for ACadSharp.Entities: the drawing entities and the members the callers read from them.
using System.Collections.Generic;
using ACadSharp.Tables;
using CSMath;

namespace ACadSharp.Entities
{
	/// <summary>
	/// A new entity in this stub has a null Layer and LineType, a Color of index 0 and a LineWeight
	/// of 0, and none of these means ByLayer. ACadSharp instead starts an entity on the default
	/// layer "0", with ByLayer colour, line weight and line type. Code that creates entities itself
	/// against this stub therefore sees different defaults than it would with the library.
	/// </summary>
	public abstract class Entity
	{
		public bool IsInvisible { get; set; }

		public Layer Layer { get; set; }

		public Color Color { get; set; }

		public LineWeightType LineWeight { get; set; }

		public LineType LineType { get; set; }

		public double LineTypeScale { get; set; } = 1.0;
	}

	public class Line : Entity
	{
		public XYZ StartPoint { get; set; }

		public XYZ EndPoint { get; set; }
	}

	public class Circle : Entity
	{
		public XYZ Center { get; set; }

		public double Radius { get; set; }
	}

	public class Arc : Circle
	{
		public double StartAngle { get; set; }

		public double EndAngle { get; set; }
	}

	public class Ellipse : Entity
	{
		public XYZ Center { get; set; }

		public XYZ MajorAxisEndPoint { get; set; }

		public double MajorAxis { get; set; }

		public double RadiusRatio { get; set; }

		public double StartParameter { get; set; }

		public double EndParameter { get; set; }
	}

	public class LwPolyline : Entity
	{
		public class Vertex
		{
			public XY Location { get; set; }

			public double Bulge { get; set; }
		}

		public List<Vertex> Vertices { get; } = new List<Vertex>();

		public double Elevation { get; set; }

		public bool IsClosed { get; set; }
	}

	public class Vertex2D : Entity
	{
		public XYZ Location { get; set; }
	}

	public class Vertex3D : Entity
	{
		public XYZ Location { get; set; }
	}

	public class VertexFaceMesh : Entity
	{
		public XYZ Location { get; set; }
	}

	public class VertexFaceRecord : Entity
	{
		public short Index1 { get; set; }

		public short Index2 { get; set; }

		public short Index3 { get; set; }

		public short Index4 { get; set; }
	}

	public class Polyline2D : Entity
	{
		public bool IsClosed { get; set; }

		public List<Vertex2D> Vertices { get; } = new List<Vertex2D>();
	}

	public class Polyline3D : Entity
	{
		public bool IsClosed { get; set; }

		public List<Vertex3D> Vertices { get; } = new List<Vertex3D>();
	}

	public class PolyfaceMesh : Entity
	{
		public List<VertexFaceMesh> Vertices { get; } = new List<VertexFaceMesh>();

		public List<VertexFaceRecord> Faces { get; } = new List<VertexFaceRecord>();
	}

	public class Mesh : Entity
	{
		public List<XYZ> Vertices { get; set; }

		public List<int[]> Faces { get; set; }
	}

	public class Spline : Entity
	{
		public int Degree { get; set; }

		public List<XYZ> FitPoints { get; } = new List<XYZ>();

		public List<XYZ> ControlPoints { get; } = new List<XYZ>();

		public List<double> Knots { get; } = new List<double>();

		public List<double> Weights { get; } = new List<double>();
	}

	public class Solid : Entity
	{
		public XYZ FirstCorner { get; set; }

		public XYZ SecondCorner { get; set; }

		public XYZ ThirdCorner { get; set; }

		public XYZ FourthCorner { get; set; }
	}

	public class Face3D : Entity
	{
		public XYZ FirstCorner { get; set; }

		public XYZ SecondCorner { get; set; }

		public XYZ ThirdCorner { get; set; }

		public XYZ FourthCorner { get; set; }
	}

	/// <summary>A 3D solid or region, drawn from the wireframe the file caches with it.</summary>
	public class ModelerGeometry : Entity
	{
		public class Wire
		{
			public List<XYZ> Points { get; } = new List<XYZ>();

			public bool ApplyTransformPresent { get; set; }

			public double Scale { get; set; } = 1.0;

			public XYZ XAxis { get; set; }

			public XYZ YAxis { get; set; }

			public XYZ ZAxis { get; set; }

			public XYZ Translation { get; set; }
		}

		public class Silhouette
		{
			public List<Wire> Wires { get; } = new List<Wire>();
		}

		public List<Wire> Wires { get; } = new List<Wire>();

		public List<Silhouette> Silhouettes { get; } = new List<Silhouette>();
	}

	public class Hatch : Entity
	{
		public class BoundaryPath
		{
			public abstract class Edge
			{
			}

			public class Line : Edge
			{
				public XY Start { get; set; }

				public XY End { get; set; }
			}

			public class Polyline : Edge
			{
				public List<XYZ> Vertices { get; } = new List<XYZ>();
			}

			public class Arc : Edge
			{
				public XY Center { get; set; }

				public double Radius { get; set; }

				public double StartAngle { get; set; }

				public double EndAngle { get; set; }
			}

			public List<Edge> Edges { get; } = new List<Edge>();
		}

		public bool IsSolid { get; set; }

		public List<BoundaryPath> Paths { get; } = new List<BoundaryPath>();
	}

	public class Ole2Frame : Entity
	{
		public XYZ UpperLeftCorner { get; set; }

		public XYZ LowerRightCorner { get; set; }
	}

	public enum TextHorizontalAlignment
	{
		Left = 0,
		Center = 1,
		Right = 2,
		Aligned = 3,
		Middle = 4,
		Fit = 5
	}

	public enum TextVerticalAlignmentType
	{
		Baseline = 0,
		Bottom = 1,
		Middle = 2,
		Top = 3
	}

	public enum AttachmentPointType
	{
		TopLeft = 1,
		TopCenter = 2,
		TopRight = 3,
		MiddleLeft = 4,
		MiddleCenter = 5,
		MiddleRight = 6,
		BottomLeft = 7,
		BottomCenter = 8,
		BottomRight = 9
	}

	public class TextEntity : Entity
	{
		public string Value { get; set; }

		public XYZ InsertPoint { get; set; }

		public XYZ AlignmentPoint { get; set; }

		public double Height { get; set; }

		public double Rotation { get; set; }

		public TextHorizontalAlignment HorizontalAlignment { get; set; }

		public TextVerticalAlignmentType VerticalAlignment { get; set; }
	}

	public class AttributeEntity : TextEntity
	{
		public string Tag { get; set; }
	}

	public class MText : Entity
	{
		public string Value { get; set; }

		/// <summary>The text without its formatting codes.</summary>
		public string PlainText { get; set; }

		public XYZ InsertPoint { get; set; }

		public double Height { get; set; }

		public double Rotation { get; set; }

		public AttachmentPointType AttachmentPoint { get; set; }
	}

	public class Insert : Entity
	{
		public BlockRecord Block { get; set; }

		public XYZ InsertPoint { get; set; }

		public double Rotation { get; set; }

		public double XScale { get; set; } = 1.0;

		public double YScale { get; set; } = 1.0;

		public double ZScale { get; set; } = 1.0;

		public List<AttributeEntity> Attributes { get; } = new List<AttributeEntity>();
	}

	public class Dimension : Entity
	{
		public BlockRecord Block { get; set; }
	}

	public class Leader : Entity
	{
		public List<XYZ> Vertices { get; } = new List<XYZ>();
	}

	[System.Flags]
	public enum ViewportStatusFlags
	{
		None = 0,
		ViewportOff = 0x20000
	}

	public class Viewport : Entity
	{
		/// <summary>True for the outer viewport that stands for the paper itself.</summary>
		public bool RepresentsPaper { get; set; }

		public XYZ Center { get; set; }

		public double Width { get; set; }

		public double Height { get; set; }

		public XY ViewCenter { get; set; }

		public double ViewHeight { get; set; }

		public XYZ ViewDirection { get; set; }

		public XYZ ViewTarget { get; set; }

		public double TwistAngle { get; set; }

		public ViewportStatusFlags Status { get; set; }

		public List<Layer> FrozenLayers { get; } = new List<Layer>();
	}
}
