// Stand-in for O2S.Components.PDF4NET.Graphics.Fonts: standard, system and stream-loaded TrueType fonts, drawn through PDFsharp.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;

namespace O2S.Components.PDF4NET.Graphics.Fonts
{
	public enum PDFFontFace
	{
		Helvetica,
		HelveticaBold,
		Courier,
		CourierBold,
		TimesRoman,
		TimesBold
	}

	public abstract class PDFFontBase
	{
		private XFont _font;

		protected PDFFontBase(string family, double size, bool bold, bool italic)
		{
			FontResolver.Install();
			Name = family;
			Size = size;
			Bold = bold;
			Italic = italic;
		}

		public string Name { get; protected set; }

		public double Size { get; set; }

		public bool Bold { get; set; }

		public bool Italic { get; set; }

		internal XFont XFont
		{
			get
			{
				if (_font == null || _font.Size != Size)
					_font = new XFont(Name, Size, (Bold ? XFontStyleEx.Bold : XFontStyleEx.Regular) | (Italic ? XFontStyleEx.Italic : XFontStyleEx.Regular));
				return _font;
			}
		}

		/// <summary>Width of <paramref name="text"/> in points at this font's size.</summary>
		public double MeasureString(string text)
		{
			var context = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards, null);
			return context.MeasureString(text ?? string.Empty, XFont).Width;
		}
	}

	/// <summary>One of the standard PDF fonts, drawn with the closest font installed on the machine.</summary>
	public class PDFFont : PDFFontBase
	{
		public PDFFont(PDFFontFace face, double size)
			: base(FamilyOf(face), size, face == PDFFontFace.HelveticaBold || face == PDFFontFace.CourierBold || face == PDFFontFace.TimesBold, false)
		{
		}

		private static string FamilyOf(PDFFontFace face)
		{
			switch (face)
			{
				case PDFFontFace.Courier:
				case PDFFontFace.CourierBold:
					return "Courier";
				case PDFFontFace.TimesRoman:
				case PDFFontFace.TimesBold:
					return "Times";
				default:
					return "Helvetica";
			}
		}
	}

	/// <summary>A TrueType font taken from a stream or from an installed System.Drawing font; embedded when drawn.</summary>
	public class TrueTypeFont : PDFFontBase
	{
		public TrueTypeFont(Stream fontStream, double size, bool embed)
			: this(fontStream, size, embed, true)
		{
		}

		public TrueTypeFont(Stream fontStream, double size, bool embed, bool subset)
			: base(FontResolver.Register(fontStream), size, false, false)
		{
		}

		public TrueTypeFont(System.Drawing.Font font, bool embed, bool subset)
			: base(font.FontFamily.Name, font.SizeInPoints, font.Bold, font.Italic)
		{
		}
	}

	/// <summary>
	/// Finds font files for PDFsharp: streams the callers load are registered under a name of their own;
	/// other names go to the installed fonts (the standard PDF names map to their usual metric twins).
	/// </summary>
	internal sealed class FontResolver : IFontResolver
	{
		private static readonly object _lock = new object();
		private static readonly ConcurrentDictionary<string, byte[]> _faces = new ConcurrentDictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		private static Dictionary<string, string> _installed;

		private static readonly Dictionary<string, string[]> Substitutes = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
		{
			{ "Helvetica", new[] { "Arial", "Liberation Sans", "DejaVu Sans" } },
			{ "Arial", new[] { "Liberation Sans", "DejaVu Sans" } },
			{ "Courier", new[] { "Courier New", "Liberation Mono", "DejaVu Sans Mono" } },
			{ "Courier New", new[] { "Liberation Mono", "DejaVu Sans Mono" } },
			{ "Times", new[] { "Times New Roman", "Liberation Serif", "DejaVu Serif" } },
			{ "Times New Roman", new[] { "Liberation Serif", "DejaVu Serif" } }
		};

		internal static void Install()
		{
			lock (_lock)
			{
				if (GlobalFontSettings.FontResolver == null && GlobalFontSettings.FallbackFontResolver == null)
					GlobalFontSettings.FallbackFontResolver = new FontResolver();
			}
		}

		internal static string Register(Stream stream)
		{
			var buffer = new MemoryStream();
			stream.CopyTo(buffer);
			byte[] data = buffer.ToArray();
			string name = "pdf4net-" + Convert.ToBase64String(System.Security.Cryptography.SHA1.Create().ComputeHash(data)).TrimEnd('=').Replace('/', '_').Replace('+', '-');
			_faces[name] = data;
			return name;
		}

		public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
		{
			if (_faces.ContainsKey(familyName))
				return new FontResolverInfo(familyName, isBold, isItalic);
			string style = (isBold ? "Bold" : string.Empty) + (isItalic ? "Italic" : string.Empty);
			IEnumerable<string> candidates = new[] { familyName };
			if (Substitutes.TryGetValue(familyName, out string[] more))
				candidates = candidates.Concat(more);
			candidates = candidates.Concat(Substitutes["Helvetica"]);
			foreach (string family in candidates)
			{
				string file = Find(family, style) ?? Find(family, string.Empty);
				if (file != null)
				{
					bool styled = Find(family, style) != null;
					return new FontResolverInfo(file, isBold && !styled, isItalic && !styled);
				}
			}
			return null;
		}

		public byte[] GetFont(string faceName)
		{
			return _faces.GetOrAdd(faceName, f => File.ReadAllBytes(f));
		}

		private static string Find(string family, string style)
		{
			Dictionary<string, string> installed = Installed();
			installed.TryGetValue((family + style).Replace(" ", string.Empty).Replace("-", string.Empty), out string file);
			return file;
		}

		/// <summary>Installed .ttf files by their file's family-and-style name, e.g. "LiberationSansBold".</summary>
		private static Dictionary<string, string> Installed()
		{
			lock (_lock)
			{
				if (_installed != null)
					return _installed;
				_installed = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				var folders = new[]
				{
					Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
					"/usr/share/fonts", "/usr/local/share/fonts",
					Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts")
				};
				foreach (string folder in folders.Where(f => !string.IsNullOrEmpty(f) && Directory.Exists(f)))
				{
					foreach (string file in Directory.EnumerateFiles(folder, "*.ttf", SearchOption.AllDirectories))
					{
						string key = Path.GetFileNameWithoutExtension(file).Replace(" ", string.Empty).Replace("-", string.Empty);
						key = key.EndsWith("Regular", StringComparison.OrdinalIgnoreCase) ? key.Substring(0, key.Length - 7) : key;
						if (!_installed.ContainsKey(key))
							_installed[key] = file;
					}
				}
				// Windows names its core fonts by short file names.
				foreach (var alias in new[] { new[] { "arial", "Arial" }, new[] { "arialbd", "ArialBold" }, new[] { "cour", "CourierNew" }, new[] { "courbd", "CourierNewBold" }, new[] { "times", "TimesNewRoman" }, new[] { "timesbd", "TimesNewRomanBold" } })
				{
					if (_installed.TryGetValue(alias[0], out string file) && !_installed.ContainsKey(alias[1]))
						_installed[alias[1]] = file;
				}
				return _installed;
			}
		}
	}
}
