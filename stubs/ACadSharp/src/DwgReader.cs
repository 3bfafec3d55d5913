// Stand-in for ACadSharp's readers: the preview image a DWG file embeds is read for real; reading whole drawings is not available.
using System;
using System.IO;
using System.Linq;

namespace ACadSharp
{
	/// <summary>The thumbnail a drawing carries, as stored (a BMP without its file header, a WMF or a PNG).</summary>
	public class DwgPreview
	{
		public enum PreviewType
		{
			Unknown,
			Bmp,
			Wmf,
			Png
		}

		public DwgPreview(PreviewType code, byte[] rawImage)
		{
			Code = code;
			RawImage = rawImage;
		}

		public PreviewType Code { get; private set; }

		public byte[] RawImage { get; private set; }
	}
}

namespace ACadSharp.IO
{
	public class DwgReader : IDisposable
	{
		// Marks the start of the preview section.
		private static readonly byte[] PreviewSentinel = { 0x1F, 0x25, 0x6D, 0x07, 0xD4, 0x36, 0x28, 0x28, 0x9D, 0x57, 0xCA, 0x3F, 0x9D, 0x44, 0x10, 0x2B };

		private readonly Stream _stream;
		private readonly bool _ownsStream;

		public DwgReader(string filename)
			: this(File.OpenRead(filename), true)
		{
		}

		public DwgReader(Stream stream)
			: this(stream, false)
		{
		}

		private DwgReader(Stream stream, bool ownsStream)
		{
			_stream = stream;
			_ownsStream = ownsStream;
		}

		public static CadDocument Read(string filename)
		{
			throw new NotSupportedException("Reading DWG drawings is not available in this ACadSharp stand-in.");
		}

		public static CadDocument Read(Stream stream, object notification = null)
		{
			throw new NotSupportedException("Reading DWG drawings is not available in this ACadSharp stand-in.");
		}

		/// <summary>
		/// The embedded thumbnail (R13 and later: the file header holds its address at 0x0D), or null when
		/// the file has none. A PNG is preferred to a BMP, a BMP to a WMF.
		/// </summary>
		public DwgPreview ReadPreview()
		{
			var reader = new BinaryReader(_stream);
			_stream.Position = 0;
			string version = new string(reader.ReadChars(6));
			if (!version.StartsWith("AC10", StringComparison.Ordinal) || string.CompareOrdinal(version, "AC1012") < 0)
				return null;
			_stream.Position = 0x0D;
			long address = reader.ReadInt32();
			if (address <= 0 || address + PreviewSentinel.Length + 5 > _stream.Length)
				return null;
			_stream.Position = address;
			if (!reader.ReadBytes(PreviewSentinel.Length).SequenceEqual(PreviewSentinel))
				return null;
			reader.ReadInt32(); // overall size
			int count = reader.ReadByte();
			DwgPreview best = null;
			for (int i = 0; i < count; i++)
			{
				byte code = reader.ReadByte();
				int start = reader.ReadInt32();
				int size = reader.ReadInt32();
				DwgPreview.PreviewType type = code == 2 ? DwgPreview.PreviewType.Bmp
					: code == 3 ? DwgPreview.PreviewType.Wmf
					: code == 6 ? DwgPreview.PreviewType.Png
					: DwgPreview.PreviewType.Unknown;
				if (type == DwgPreview.PreviewType.Unknown || size <= 0 || start < 0 || (long)start + size > _stream.Length)
					continue;
				if (best != null && Rank(best.Code) >= Rank(type))
					continue;
				long next = _stream.Position;
				_stream.Position = start;
				best = new DwgPreview(type, reader.ReadBytes(size));
				_stream.Position = next;
			}
			return best;
		}

		private static int Rank(DwgPreview.PreviewType type) => type == DwgPreview.PreviewType.Png ? 3 : type == DwgPreview.PreviewType.Bmp ? 2 : 1;

		public void Dispose()
		{
			if (_ownsStream)
				_stream.Dispose();
		}
	}

	public static class DxfReader
	{
		public static CadDocument Read(string filename)
		{
			throw new NotSupportedException("Reading DXF drawings is not available in this ACadSharp stand-in.");
		}
	}
}
