using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using OpenMcdf;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Reads OLE summary and user-defined properties from a compound file into in-memory caches. It
	/// is read-only: SetFieldData and Close do nothing.
	/// </summary>
	public class OpenMcdfFieldDoc : FieldDoc
	{
		// Well-known OLE property IDs.

		// Common to SummaryInformation and DocumentSummaryInformation
		private const int PID_DICTIONARY  = 0x00000000;
		private const int PID_CODEPAGE    = 0x00000001;

		// SummaryInformation stream (stream name "\x05SummaryInformation")
		private const int PIDSI_TITLE        = 0x00000002;
		private const int PIDSI_SUBJECT      = 0x00000003;
		private const int PIDSI_AUTHOR       = 0x00000004;
		private const int PIDSI_KEYWORDS     = 0x00000005;
		private const int PIDSI_COMMENTS     = 0x00000006;
		private const int PIDSI_TEMPLATE     = 0x00000007;
		private const int PIDSI_LASTAUTHOR   = 0x00000008;
		private const int PIDSI_REVNUMBER    = 0x00000009;
		private const int PIDSI_EDITTIME     = 0x0000000A;
		private const int PIDSI_LASTPRINTED  = 0x0000000B;
		private const int PIDSI_CREATE_DTM   = 0x0000000C;
		private const int PIDSI_LASTSAVE_DTM = 0x0000000D;
		private const int PIDSI_APPNAME      = 0x00000012;

		// DocumentSummaryInformation stream (stream name "\x05DocumentSummaryInformation")
		private const int PID_CATEGORY    = 0x00000002;
		private const int PID_COMPANY     = 0x0000000F;

		// Property Set variant types (only the ones we actually consume).
		private const ushort VT_I2         = 2;
		private const ushort VT_I4         = 3;
		private const ushort VT_R4         = 4;
		private const ushort VT_R8         = 5;
		private const ushort VT_BOOL       = 11;
		private const ushort VT_UI2        = 18;
		private const ushort VT_UI4        = 19;
		private const ushort VT_BSTR       = 8;   // BSTR (length-prefixed)
		private const ushort VT_LPSTR      = 30;  // null-terminated codepage string
		private const ushort VT_LPWSTR     = 31;  // null-terminated UTF-16 string
		private const ushort VT_FILETIME   = 64;

		// The high bits of a variant type are vector/array flags — we strip them before
		// dispatching, but we still need to know whether to bail out on those.
		private const uint VT_TYPEMASK = 0x0000_0FFF;    // low 12 bits = base type
		private const uint VT_VECTOR   = 0x0000_1000;
		private const uint VT_ARRAY    = 0x0000_2000;

		// 1200 = Windows Unicode (UTF-16 LE) under the OLE codepage convention.
		private const int CP_WINUNICODE = 1200;

		/// <summary>
		/// Each section is matched by its format ID, not by the stream it came from, so an
		/// unexpected section is ignored.
		/// </summary>
		private static readonly Guid FMTID_SummaryInformation    = new Guid("f29f85e0-4ff9-1068-ab91-08002b27b3d9");
		private static readonly Guid FMTID_DocSummaryInformation = new Guid("d5cdd502-2e9c-101b-9397-08002b2cf9ae");
		private static readonly Guid FMTID_UserDefinedProperties = new Guid("d5cdd505-2e9c-101b-9397-08002b2cf9ae");

		private const string StreamSummaryInformation    = "\x05SummaryInformation";
		private const string StreamDocSummaryInformation = "\x05DocumentSummaryInformation";

		// Sentinel meaning an empty value.
		private static readonly object PropEmpty = new object();

		// Field value cache, populated in the constructor by reading both summary streams once.
		// All public getters are pure look-ups on these dictionaries, so the storage can be
		// closed in the constructor.
		private readonly Dictionary<int, object>     _summary      = new Dictionary<int, object>();
		private readonly Dictionary<int, object>     _docSummary   = new Dictionary<int, object>();
		private readonly Dictionary<string, string>  _customProps  = new Dictionary<string, string>();

		public OpenMcdfFieldDoc(string DocPath, bool ReadOnly)
		{
			// Custom pairs are collected here and copied into _customProps only after the storage
			// is closed. A parse failure therefore leaves no partial custom set.
			List<KeyValuePair<string, string>> customPairs = null;

			// Open with ReadWrite sharing so a file held open by another process can still be read.
			using (FileStream fs = new FileStream(DocPath, FileMode.Open, FileAccess.Read,
				FileShare.ReadWrite))
			{
				try
				{
					using (RootStorage root = RootStorage.Open(fs, StorageModeFlags.LeaveOpen))
					{
						foreach (PropertySet ps in SafeParseStream(root, StreamSummaryInformation))
						{
							if (ps.Fmtid == FMTID_SummaryInformation)
								CopyValues(ps, _summary);
						}
						foreach (PropertySet ps in SafeParseStream(root, StreamDocSummaryInformation))
						{
							if (ps.Fmtid == FMTID_DocSummaryInformation)
								CopyValues(ps, _docSummary);
							else if (ps.Fmtid == FMTID_UserDefinedProperties)
							{
								// User-defined properties are keyed by the names in the section's dictionary.
								customPairs = BuildCustomPairs(ps);
							}
						}
					}
				}
				catch (Exception ex) when (!(ex is OutOfMemoryException))
				{
					// Malformed OLE storage: the constructor doesn't throw, getters
					// quietly return empty/null.
					_summary.Clear();
					_docSummary.Clear();
					customPairs = null;
				}
			}

			if (customPairs != null)
			{
				foreach (KeyValuePair<string, string> kv in customPairs)
					_customProps.Add(kv.Key, kv.Value);
			}
		}

		public override bool IsFieldReadOnly(string FieldName)
		{
			// Field names are matched case-insensitively. A null name throws.
			switch (FieldName.ToLower())
			{
				case "application":             return true;
				case "created":                 return true;
				case "lastprinted":             return true;
				case "lastsaved":               return true;
				case "revisionnumber":          return true;
				case "template":                return true;
				case "totaleditingtime":        return true;
				default:                        return false;
			}
		}

		/// <summary>
		/// Returns "" when a property is absent, so callers cannot tell a missing property from an
		/// empty one.
		/// </summary>
		public override string GetFieldData(string FieldName)
		{
			object value = null;

			switch (FieldName.ToLower())
			{
				// SummaryInformation
				case "application":
					value = GetSummaryString(PIDSI_APPNAME);
					break;
				case "author":
					value = GetSummaryString(PIDSI_AUTHOR);
					break;
				case "category":
					value = GetDocSummaryString(PID_CATEGORY);
					break;
				case "comments":
					value = GetSummaryString(PIDSI_COMMENTS);
					break;
				case "company":
					value = GetDocSummaryString(PID_COMPANY);
					break;
				case "created":
					value = GetSummaryDate(PIDSI_CREATE_DTM);
					break;
				case "keywords":
					value = GetSummaryString(PIDSI_KEYWORDS);
					break;
				case "lastprinted":
					value = GetSummaryDate(PIDSI_LASTPRINTED);
					break;
				case "lastsaved":
					value = GetSummaryDate(PIDSI_LASTSAVE_DTM);
					break;
				case "lastsavedby":
					value = GetSummaryString(PIDSI_LASTAUTHOR);
					break;
				case "revisionnumber":
					value = GetSummaryString(PIDSI_REVNUMBER);
					break;
				case "subject":
					value = GetSummaryString(PIDSI_SUBJECT);
					break;
				case "template":
					value = GetSummaryString(PIDSI_TEMPLATE);
					break;
				case "title":
					value = GetSummaryString(PIDSI_TITLE);
					break;
				case "totaleditingtime":
					value = GetTotalEditTime();
					break;

				// Custom properties
				default:
					// First try an exact dictionary-key match.
					if (_customProps.ContainsKey(FieldName))
						value = _customProps[FieldName];
					else
					{
						// Fallback: case-insensitive, space-stripped match on the dictionary key
						// (some apps store properties in mixed case or with embedded spaces).
						foreach (KeyValuePair<string, string> p in _customProps)
						{
							// Spaces are removed only from the stored key. For example, a property
							// "Project Code" matches a request for "projectcode", but "project
							// code" reaches this loop unmatched.
							if (string.Compare(p.Key.Replace(" ", ""), FieldName, true) == 0)
							{
								value = _customProps[p.Key];
								break;
							}
						}
					}
					break;
			}

			if (value != null)
				return value.ToString();
			return "";
		}

		public override void SetFieldData(string FieldName, string Data)
		{
			// Writing is not supported.
		}

		public override void Close(bool SaveBeforeClose)
		{
			// Storage is closed in the constructor; nothing to do.
		}

		private object GetSummaryString(int propId)
		{
			return CoerceString(_summary, propId);
		}

		private object GetDocSummaryString(int propId)
		{
			return CoerceString(_docSummary, propId);
		}

		private static object CoerceString(Dictionary<int, object> set, int propId)
		{
			object raw;
			if (!set.TryGetValue(propId, out raw))
				return null;

			if (raw is string)
				return raw;
			if (raw == PropEmpty)
				return "";
			// Numeric property listed under a string field name (unusual) — coerce via toString.
			return Convert.ToString(raw, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Values that are neither a DateTime nor empty are read as an OLE Automation date number.
		/// If that conversion fails, OLE date zero is returned instead of throwing.
		/// </summary>
		private object GetSummaryDate(int propId)
		{
			object raw;
			if (!_summary.TryGetValue(propId, out raw))
				return null;

			if (raw is DateTime)
				return raw;
			if (raw == PropEmpty)
				return DateTime.FromOADate(0);
			try
			{
				return DateTime.FromOADate(Convert.ToDouble(raw, CultureInfo.CurrentCulture));
			}
			catch
			{
				return DateTime.FromOADate(0);
			}
		}

		private object GetTotalEditTime()
		{
			// The variant reader already folds VT_FILETIME into int minutes for PIDSI_EDITTIME.
			object raw;
			// Only an int counts. Anything else, including a missing value, gives 0 minutes.
			if (_summary.TryGetValue(PIDSI_EDITTIME, out raw) && raw is int)
				return raw;
			return 0;
		}

		private static void CopyValues(PropertySet ps, Dictionary<int, object> target)
		{
			// Later sections overwrite earlier ones on the same property ID.
			foreach (KeyValuePair<int, object> kv in ps.Values)
				target[kv.Key] = kv.Value;
		}

		/// <summary>
		/// Only IDs that have both a dictionary name and a real value are kept, in the order they
		/// were read.
		/// </summary>
		private static List<KeyValuePair<string, string>> BuildCustomPairs(PropertySet ps)
		{
			List<KeyValuePair<string, string>> result =
				new List<KeyValuePair<string, string>>();

			foreach (int key in ps.Order)
			{
				string name;
				if (!ps.Dictionary.TryGetValue(key, out name) || name == null)
					continue;
				object val;
				if (!ps.Values.TryGetValue(key, out val) || val == null || val == PropEmpty)
					continue;
				result.Add(new KeyValuePair<string, string>(name, val.ToString()));
			}
			return result;
		}

		/// <summary>
		///	Reads and parses an OLE Property Set stream out of the storage by name. If the stream
		///	doesn't exist the document simply doesn't have these summary properties — return an
		///	empty list rather than throwing.
		/// </summary>
		private static IEnumerable<PropertySet> SafeParseStream(RootStorage root, string streamName)
		{
			byte[] buf;
			try
			{
				CfbStream stream;
				if (!root.TryOpenStream(streamName, out stream) || stream == null)
					return new List<PropertySet>();

				using (stream)
				{
					buf = ReadStreamBytes(stream);
				}
			}
			catch
			{
				return new List<PropertySet>();
			}

			try
			{
				return ParsePropertySetStream(buf);
			}
			catch
			{
				// Property Set header is malformed — treat the stream as absent.
				return new List<PropertySet>();
			}
		}

		/// <summary>
		/// If the stream ends early, the buffer is trimmed to the bytes actually read, so parsers
		/// never see trailing zeros.
		/// </summary>
		private static byte[] ReadStreamBytes(Stream s)
		{
			long len = s.Length;
			if (len <= 0)
				return new byte[0];

			byte[] buf = new byte[len];
			int read = 0;
			while (read < buf.Length)
			{
				int n = s.Read(buf, read, buf.Length - read);
				if (n <= 0) break;
				read += n;
			}
			if (read == buf.Length)
				return buf;

			byte[] trimmed = new byte[read];
			Array.Copy(buf, 0, trimmed, 0, read);
			return trimmed;
		}

		// ---------------- Property Set parser ----------------
		//
		// Spec references:
		//   MS-OLEPS  - Object Linking and Embedding (OLE) Property Set Format
		//   MS-OSHARED - Office Common Data Structures
		//
		// PropertySetStream layout:
		//   UINT16         _wByteOrder     = 0xFFFE
		//   UINT16         _wFormat
		//   UINT16         _wOSVer
		//   CLSID          _clsid         (16 bytes)
		//   UINT32         _cSections     (0..n sections follow)
		//   {CLSID, UINT32} sectionDescs[_cSections]
		//   <section bodies starting at given file offsets>
		//
		// Each section body:
		//   UINT32         cbSection
		//   UINT32         cProperties
		//   { UINT32 propId, UINT32 offset }[cProperties]   // offset is from start of section
		//   <property payload at the given offsets>
		//
		// Plus the PID_CODEPAGE (id=1) property inside each section that tells us how to decode
		// VT_LPSTR strings. Default = 0 (the OS default codepage).

		private sealed class PropertySet
		{
			public Guid   Fmtid;
			public int    CodePage;
			public readonly Dictionary<int, object> Values = new Dictionary<int, object>();
			public readonly List<int>               Order  = new List<int>(); // preserves read order
			public readonly Dictionary<int, string> Dictionary = new Dictionary<int, string>();
		}

		private static List<PropertySet> ParsePropertySetStream(byte[] d)
		{
			List<PropertySet> result = new List<PropertySet>();

			// 28 bytes is the fixed header plus the section count. Anything shorter has no
			// sections.
			if (d == null || d.Length < 28)
				return result;

			// PropertySetStream header: byteOrder(2) + format(2) + osver(4) + clsid(16) = 24 bytes,
			// then cSections (UInt32) at offset 24.
			uint cSections = BitConverter.ToUInt32(d, 24);
			// At most two sections are read. This is enough for DocumentSummaryInformation plus
			// UserDefinedProperties, and it limits the loop when the count is corrupt.
			if (cSections > 2)
				cSections = 2; // sanity clamp
			int pos = 28;

			// Section descriptions: {CLSID(16) + UInt32 offset} each.
			List<KeyValuePair<Guid, int>> sections = new List<KeyValuePair<Guid, int>>();
			for (uint i = 0; i < cSections; i++)
			{
				if (pos + 20 > d.Length)
					break;

				Guid fmtid  = ReadGuid(d, pos);
				pos += 16;
				// Section offsets are absolute within the stream. Property offsets inside a
				// section are relative to the section start.
				int  offset = (int)BitConverter.ToUInt32(d, pos);
				pos += 4;

				sections.Add(new KeyValuePair<Guid, int>(fmtid, offset));
			}

			foreach (KeyValuePair<Guid, int> sec in sections)
			{
				PropertySet ps = ParseSection(d, sec.Value, sec.Key);
				if (ps != null)
					result.Add(ps);
			}

			return result;
		}

		private static PropertySet ParseSection(byte[] d, int setOffset, Guid fmtid)
		{
			if (setOffset < 0 || setOffset + 8 > d.Length)
				return null;

			uint cProps      = BitConverter.ToUInt32(d, setOffset + 4);

			// Limits the entry loop when the count is corrupt. A section claiming more than 65535
			// properties is dropped entirely.
			if (cProps > 65535)
				return null; // sanity clamp

			// Property identifier/offset pairs: {UINT32 propId, UINT32 offset} ×cProps
			List<KeyValuePair<int, int>> entries = new List<KeyValuePair<int, int>>();
			int pos = setOffset + 8;
			for (uint i = 0; i < cProps; i++)
			{
				if (pos + 8 > d.Length)
					break;
				int  pid    = (int)BitConverter.ToUInt32(d, pos + 0);
				int  offset = (int)BitConverter.ToUInt32(d, pos + 4);
				// Stored as an absolute position so that ReadTypedValue can take it directly.
				entries.Add(new KeyValuePair<int, int>(pid, setOffset + offset));
				pos += 8;
			}

			// Pass 1: find PID_CODEPAGE (in any order) so we know how to decode VT_LPSTR strings
			// when reading the other properties.
			int codePage = 0;
			// The codepage must be known before any VT_LPSTR or dictionary name is decoded, and it
			// can appear anywhere in the entry list.
			foreach (KeyValuePair<int, int> entry in entries)
			{
				if (entry.Key != PID_CODEPAGE)
					continue;

				bool wasSkipped;
				object val = ReadTypedValue(d, entry.Value, 0, PID_CODEPAGE, out wasSkipped);
				if (wasSkipped)
					break;
				if (val is int)
					codePage = (int)(ushort)(int)val;
				break;
			}

			PropertySet ps = new PropertySet { Fmtid = fmtid, CodePage = codePage };

			// Pass 2: read everything else now that the codepage is known.
			foreach (KeyValuePair<int, int> entry in entries)
			{
				int propId = entry.Key;
				int pos2   = entry.Value;

				if (propId == PID_CODEPAGE)
					continue; // already handled

				if (propId == PID_DICTIONARY)
				{
					// PID 0 is the property-name dictionary. Replaces any names registered earlier
					// in this section's body.
					ps.Dictionary.Clear();
					foreach (KeyValuePair<int, string> kv in ParseDictionary(d, pos2, codePage))
						ps.Dictionary[kv.Key] = kv.Value;
					continue;
				}

				bool wasSkipped;
				object val2 = ReadTypedValue(d, pos2, codePage, propId, out wasSkipped);
				if (!wasSkipped)
				{
					// Last write wins when a section emits the same property id twice (rare).
					ps.Values[propId] = val2;
					ps.Order.Add(propId);
				}
			}

			return ps;
		}

		/// <summary>
		///	Reads a single Property Set typed-value starting at <paramref name="pos"/>. Sets
		///	<paramref name="skip"/> true when the variant kind isn't one we care about (caller drops it).
		/// </summary>
		private static object ReadTypedValue(byte[] d, int pos, int codePage, int propId,
			out bool skip)
		{
			skip = false;
			if (pos < 0 || pos + 4 > d.Length)
			{
				skip = true;
				return null;
			}

			uint vt   = BitConverter.ToUInt32(d, pos);
			int  p    = pos + 4;

			// Reject arrays / vectors — reading them as scalars would produce gibberish.
			if ((vt & VT_VECTOR) != 0 || (vt & VT_ARRAY) != 0)
			{
				skip = true;
				return null;
			}

			ushort variantType = (ushort)(vt & VT_TYPEMASK);

			switch (variantType)
			{
				case VT_I2:
				case VT_UI2:
					if (p + 2 > d.Length) { skip = true; return null; }
					// VT_UI2 goes through ToInt16 as well, so values above 32767 come back
					// negative. The codepage read above depends on this and undoes it.
					return (int)BitConverter.ToInt16(d, p);

				case VT_I4:
				case VT_UI4:
					if (p + 4 > d.Length) { skip = true; return null; }
					return BitConverter.ToInt32(d, p);

				case VT_R4:
					if (p + 4 > d.Length) { skip = true; return null; }
					return BitConverter.ToSingle(d, p);

				case VT_R8:
					if (p + 8 > d.Length) { skip = true; return null; }
					return BitConverter.ToDouble(d, p);

				case VT_BOOL:
					if (p + 2 > d.Length) { skip = true; return null; }
					return BitConverter.ToInt16(d, p) != 0;

				case VT_BSTR:
				case VT_LPSTR:
					// VT_BSTR is decoded like VT_LPSTR, with a byte count followed by codepage
					// bytes.
					return ReadCodePageString(d, p, codePage);

				case VT_LPWSTR:
					return ReadUnicodeString(d, p);

				case VT_FILETIME:
					return ReadFileTime(d, p, propId);

				default:
					skip = true;
					return null;
			}
		}

		/// <summary>
		/// Returns a DateTime, an int number of minutes for PIDSI_EDITTIME, or PropEmpty. It never
		/// throws.
		/// </summary>
		private static object ReadFileTime(byte[] d, int pos, int propId)
		{
			if (pos + 8 > d.Length)
				return PropEmpty;

			uint lo = BitConverter.ToUInt32(d, pos);
			uint hi = BitConverter.ToUInt32(d, pos + 4);
			ulong filetime = ((ulong)hi << 32) | lo;

			// PIDSI_EDITTIME is a duration; return it as minutes.
			if (propId == PIDSI_EDITTIME)
			{
				// FILETIME counts 100 ns ticks, so 10,000,000 ticks make one second. For example,
				// 36,000,000,000 ticks is 3600 s, which is 60 minutes.
				ulong secs = filetime / 10_000_000UL;
				uint  min  = (uint)(secs / 60);
				return (int)min;
			}

			// An all-zero FILETIME means the date was never set. Edit time is exempt because zero
			// minutes is a valid duration.
			if (lo == 0u && hi == 0u)
				return PropEmpty;

			try
			{
				DateTime dt = DateTime.FromFileTimeUtc(unchecked((long)filetime));
				// Shift to local time and drop sub-second precision.
				DateTime shifted = dt.Add(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now));
				return new DateTime(shifted.Year, shifted.Month, shifted.Day,
					shifted.Hour, shifted.Minute, shifted.Second);
			}
			catch
			{
				return PropEmpty;
			}
		}

		private static string ReadCodePageString(byte[] d, int pos, int codePage)
		{
			if (pos + 4 > d.Length)
				return "";
			long cch = BitConverter.ToUInt32(d, pos);
			pos += 4;

			// BSTR / LPSTR semantics: length INCLUDES the trailing null byte. Clamp to remaining
			// buffer in case of malformed input.
			if (cch < 0)  cch = 0;
			// A length that runs past the buffer is shortened to what remains instead of failing.
			if (pos + cch > d.Length)
				cch = d.Length - pos;

			Encoding enc = (codePage == CP_WINUNICODE)
				? Encoding.Unicode
				: GetEncodingSafe(codePage);

			string s = enc.GetString(d, pos, (int)cch);
			return TrimAtNul(s);
		}

		private static string ReadUnicodeString(byte[] d, int pos)
		{
			if (pos + 4 > d.Length)
				return "";
			long cch = BitConverter.ToUInt32(d, pos);
			pos += 4;

			// The count is in UTF-16 characters. For example, 6 characters take 12 bytes,
			// including the terminator.
			long cb = cch * 2;
			if (cb < 0)  cb = 0;
			if (pos + cb > d.Length)
				cb = d.Length - pos;

			string s = Encoding.Unicode.GetString(d, pos, (int)cb);
			return TrimAtNul(s);
		}

		private static IEnumerable<KeyValuePair<int, string>> ParseDictionary(byte[] d, int pos,
			int codePage)
		{
			List<KeyValuePair<int, string>> result = new List<KeyValuePair<int, string>>();

			if (pos < 0 || pos + 4 > d.Length)
				return result;

			uint entryCount = BitConverter.ToUInt32(d, pos);
			pos += 4;

			// A corrupt dictionary count yields no names at all, not a partial list.
			if (entryCount > 65535)
				return result;

			bool wide = (codePage == CP_WINUNICODE);
			Encoding enc = wide ? Encoding.Unicode : GetEncodingSafe(codePage);

			for (uint i = 0; i < entryCount; i++)
			{
				if (pos + 8 > d.Length)
					break;

				int  pid  = (int)BitConverter.ToUInt32(d, pos);
				long ncch = BitConverter.ToUInt32(d, pos + 4);
				pos      += 8;

				int nbytes;
				if (wide)
				{
					// Wide-string names are padded to a multiple of 4 bytes.
					nbytes = (int)(ncch * 2);
					// Rounds up to a 4-byte boundary. For example, 5 characters take 10 bytes,
					// padded to 12, so the next entry starts aligned.
					nbytes = (nbytes + 3) & ~3;
				}
				else
					nbytes = (int)ncch;

				// A short or negative length is clamped to the remaining bytes, so GetString
				// cannot go out of range.
				if (nbytes < 0 || pos + nbytes > d.Length)
					nbytes = Math.Max(0, d.Length - pos);

				string name = TrimAtNul(enc.GetString(d, pos, nbytes));
				pos        += nbytes;

				result.Add(new KeyValuePair<int, string>(pid, name));
			}

			return result;
		}

		/// <summary>
		/// Cuts the string at the first NUL, which drops both the terminator and any padding after
		/// it. Null becomes "".
		/// </summary>
		private static string TrimAtNul(string s)
		{
			if (string.IsNullOrEmpty(s))
				return s ?? "";
			int idx = s.IndexOf('\0');
			if (idx < 0)
				return s;
			return s.Substring(0, idx);
		}

		/// <summary>
		/// An unknown or unsupported codepage falls back to the system default, so strings always
		/// decode, possibly wrongly.
		/// </summary>
		private static Encoding GetEncodingSafe(int codePage)
		{
			// 0 = OS default codepage.
			try
			{
				return codePage == 0 ? Encoding.Default : Encoding.GetEncoding(codePage);
			}
			catch
			{
				return Encoding.Default;
			}
		}

		private static Guid ReadGuid(byte[] d, int pos)
		{
			byte[] g = new byte[16];
			Array.Copy(d, pos, g, 0, 16);
			// The Guid(byte[]) constructor reads the first three fields little-endian, which
			// matches how OLE stores FMTIDs.
			return new Guid(g);
		}
	}
}
