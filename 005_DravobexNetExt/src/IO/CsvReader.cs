/*
 * CsvReader reads CSV text line by line and turns each line into an array of field strings. The
 * text comes from a file passed to Open or from a stream passed to the constructor. Enumeration,
 * GetLineCount and GetFirstLine all use the one shared StreamReader, so a reader must exist before
 * any of them is called. GetLineCount and GetFirstLine save the stream position and restore it
 * afterwards. Each new Enumerator rewinds to the start. After Dispose, the reader is closed and
 * the public methods throw ObjectDisposedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Dravobex.NetExt.IO;

/// <summary>
/// Reads CSV files similar to <see cref="StreamReader"/>
/// </summary>
public class CsvReader : IEnumerable<string[]>, IDisposable
{
  private StreamReader m_sr = null;

  /// <summary/>
  public CsvReader()
  {
  }

  /// <summary/>
  public CsvReader(string sFileSpec)
  {
    Open(sFileSpec);
  }

  /// <summary/>
  public CsvReader(Stream stream, Encoding? encoding = null)
  {
    encoding ??= Encoding.Default;
    // A byte order mark in the stream overrides the encoding; Encoding.Default is used when no
    // encoding is given.
    this.m_sr = new StreamReader(stream, encoding, detectEncodingFromByteOrderMarks: true);
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
    return GetEnumerator();
  }

  /// <summary/>
  public IEnumerator<string[]> GetEnumerator()
  {
    if (alreadyDisposed)
      throw new ObjectDisposedException("CsvReader");

    return new Enumerator(this.m_sr);
  }

  /// <summary>
  /// You must call this to set the CSV file to read
  /// </summary>
  /// <param name="sFileSpec">Full path to a CSV file</param>
  public void Open(string sFileSpec)
  {
    if (alreadyDisposed)
      throw new ObjectDisposedException("CsvReader");

    // A second Open is rejected, so the existing reader is never silently replaced.
    if (this.m_sr != null)
      throw new InvalidOperationException("Open has already been called.");

    // FileShare.ReadWrite allows the file to be read while other handles have it open for writing.
    var fs = new FileStream(sFileSpec, FileMode.Open, FileAccess.Read,
        FileShare.ReadWrite, 4096, FileOptions.SequentialScan);
    this.m_sr = new StreamReader(fs, Encoding.Default, true);
  }

  /// <summary/>
  public long GetLineCount()
  {
    if (alreadyDisposed)
      throw new ObjectDisposedException("CsvReader");

    if (this.m_sr == null)
      throw new InvalidOperationException("Open a file before calling GetLineCount.");

    long l = 0;
    // An empty stream returns 0 without seeking.
    if (this.m_sr.BaseStream.Length == 0)
      return l;

    string? line;
    bool last = false;
    long pos = this.m_sr.BaseStream.Position;
    this.m_sr.BaseStream.Seek(0, SeekOrigin.Begin);
    // The StreamReader buffers ahead, so its buffer must be discarded after every seek; otherwise
    // reads would continue from stale data.
    this.m_sr.DiscardBufferedData();

    while ((line = this.m_sr.ReadLine()) != null)
    {
      l++;
      last = line.Length < 1;
    }

    // Only a trailing empty line is left out of the count. For example, "a\nb\n\n" reads as "a",
    // "b" and "", which counts 3 and then drops to 2.
    if (last)
      l--;

    this.m_sr.BaseStream.Seek(pos, SeekOrigin.Begin);
    this.m_sr.DiscardBufferedData();

    return l;
  }

  /// <summary/>
  public string[] GetFirstLine()
  {
    if (alreadyDisposed)
      throw new ObjectDisposedException("CsvReader");

    if (this.m_sr == null)
      throw new InvalidOperationException("Open a file before calling GetFirstLine.");

    var value = new string[0];

    var pos = this.m_sr.BaseStream.Position;
    this.m_sr.BaseStream.Seek(0, SeekOrigin.Begin);

    // Enumerating creates an Enumerator, whose Reset rewinds to the start again. If no line is
    // read, an empty array is returned.
    foreach (var line in this)
    {
      if (line.Length > 0)
      {
        value = line;
        break;
      }
    }

    this.m_sr.BaseStream.Seek(pos, SeekOrigin.Begin);
    this.m_sr.DiscardBufferedData();

    return value;
  }

  /// <summary/>
  public void Close()
  {
    Dispose();
  }

  /// <summary/>
  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  private bool alreadyDisposed = false;

  /// <summary/>
  protected virtual void Dispose(bool disposing)
  {
    // Repeated calls, from Close, Dispose or the finalizer, do nothing after the first.
    if (alreadyDisposed)
      return;

    if (this.m_sr != null)
    {
      this.m_sr.Close();
      this.m_sr = null;
    }

    alreadyDisposed = true;
  }

  /// <summary/>
  ~CsvReader()
  {
    Dispose(false);
  }

  private class Enumerator : IEnumerator<string[]>
  {
    private StreamReader m_sr;
    private string? m_current = null;
    private bool m_justReset = false;
    private int m_lastPeek = -1;

    /// <summary>
    /// Splits only on commas that are followed by an even number of quotes up to the end of the
    /// line, which means commas outside quoted text. For example, a,"b,c",d gives a, "b,c" and d.
    /// </summary>
    private Regex m_regex = new Regex(",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))", RegexOptions.Compiled);

    public Enumerator(StreamReader sr)
    {
      this.m_sr = sr;
      Reset();
    }

    public bool MoveNext()
    {
      m_justReset = false;
      m_current = "";
      // Peek returns -1 at the end of the stream; m_lastPeek also tells Current that nothing was
      // read.
      m_lastPeek = m_sr.Peek();
      if (m_lastPeek >= 0)
        m_current = m_sr.ReadLine();
      return m_lastPeek >= 0;
    }

    object IEnumerator.Current => Current;

    public string[] Current
    {
      get
      {
        if (m_justReset)
          throw new InvalidOperationException("Call MoveNext() before using Current.");
        // After the end of the stream, Current returns null instead of an array.
        if (m_lastPeek < 0)
          return null;
        var values = m_regex.Split(m_current);

        // Ensure empty quoted strings are considered strings instead of null
        for (int i = 0; i < values.Length; i++)
        {
          string val = values[i];
          if (val.Length > 0)
          {
            bool leadDbl = (val.Substring(0, 1) == "\"");
            if (leadDbl)
              val = val.Substring(1);
            bool tailDbl = false;
            if ((val.Length > 0) && (val.Substring(val.Length - 1) == "\""))
            {
              tailDbl = true;
              val = val.Substring(0, val.Length - 1);
            }
            // Doubled quotes are unescaped only when both the opening and closing quote were
            // stripped. For example, "x""y" becomes x"y.
            if (leadDbl && tailDbl)
              val = val.Replace("\"\"", "\"");
            values.SetValue(val, i);
          }
        }

        return values;
      }
    }

    public void Reset()
    {
      m_justReset = true;
      m_lastPeek = -1;
      m_current = "";
      // This rewinds the StreamReader shared with CsvReader, so creating an enumerator also moves
      // the position used by its other methods.
      m_sr.BaseStream.Seek(0, SeekOrigin.Begin);
      m_sr.DiscardBufferedData();
    }

    /// <summary>
    /// The StreamReader is left open here, because CsvReader closes it in its own Dispose.
    /// </summary>
    public void Dispose()
    {
    }
  }
}
