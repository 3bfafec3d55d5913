/*
 * Describes where a block sits on a page as a pair of flag sets, one horizontal and one vertical,
 * so a block spanning several sections holds several bits per axis. Equality compares both axes,
 * and the | and & operators merge or intersect them axis by axis.
 */
using System;
using System.Windows;

namespace Dravobex.Ocr.Imaging.Recognition.Document;

[Serializable]
public struct LocationOnPage
{
    LocationOnPageH _horizontal;
    LocationOnPageV _vertical;

    public LocationOnPageH Horizontal
    {
        get
        {
            return _horizontal;
        }
        set
        {
            _horizontal = value;
        }
    }

    public LocationOnPageV Vertical
    {
        get
        {
            return _vertical;
        }
        set
        {
            _vertical = value;
        }
    }

    public LocationOnPage(LocationOnPageH horizontal, LocationOnPageV vertical)
    {
        _horizontal = horizontal;
        _vertical = vertical;
    }

    public override string ToString()
    {
        return "H: " + _horizontal.ToString() + ", V: " + _vertical.ToString();
    }

    public override bool Equals(object obj)
    {
        return this == (LocationOnPage)obj;
    }

    public override int GetHashCode()
    {
        unchecked
        {
            // FNV-style mixing with its offset basis and prime; unchecked lets the multiplications
            // wrap on overflow instead of throwing.
            int hash = (int)2166136261;
            hash = (hash * 16777619) ^ _horizontal.GetHashCode();
            hash = (hash * 16777619) ^ _vertical.GetHashCode();
            return hash;
        }
    }

    public static bool operator ==(LocationOnPage x, LocationOnPage y)
    {
        return x.Horizontal == y.Horizontal && x.Vertical == y.Vertical;
    }

    public static bool operator !=(LocationOnPage x, LocationOnPage y)
    {
        return !(x == y);
    }

    /// <summary>
    /// x is a copy, so changing it here does not alter the caller's value.
    /// </summary>
    public static LocationOnPage operator |(LocationOnPage x, LocationOnPage y)
    {
        x.Horizontal |= y.Horizontal;
        x.Vertical |= y.Vertical;
        return x;
    }

    public static LocationOnPage operator &(LocationOnPage x, LocationOnPage y)
    {
        x.Horizontal &= y.Horizontal;
        x.Vertical &= y.Vertical;
        return x;
    }

}

/// <summary>
/// The bits 1, 2 and 4 combine, so Left | Right is 5, and zero names no member.
/// </summary>
[Flags]
public enum LocationOnPageH
{
    Left = 0x01,
    Middle = 0x02,
    Right = 0x04,
}

[Flags]
public enum LocationOnPageV
{
    Top = 0x01,
    Middle = 0x02,
    Bottom = 0x04,
}
