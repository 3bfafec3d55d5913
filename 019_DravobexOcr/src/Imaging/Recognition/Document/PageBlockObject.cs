/*
 * Holds one recognized page region: an identifier, the rectangles it covers and its block type. It
 * is built either from raw values or from an IronOcr result block. Identity rests on the Guid
 * alone, so equality and hashing ignore geometry and type.
 */
using System;
using System.Windows;
using Dravobex.Ocr.ExtensionMethods;
using IronOcr;

namespace Dravobex.Ocr.Imaging.Recognition.Document;

[Serializable]
public class PageBlockObject
{
    Guid _id;
    Rect[] _rectangles;
    PolyBlockType _blockType;

    public PageBlockObject(Guid id, Rect[] rectangles, PolyBlockType blockType)
    {
        this._id = id;
        this._rectangles = rectangles;
        this._blockType = blockType;
    }

    /// <summary>
    /// Turns the IronOcr block's location into rectangles and its block type into PolyBlockType
    /// through extension methods, then hands both to the main constructor.
    /// </summary>
    public PageBlockObject(Guid id, OcrResult.Block block)
        : this(
        id,
        block.Location.ToRectArray(),
        block.BlockType.Parse<PolyBlockType>()
        ) { }

    /// <summary>
    /// Two objects with the same Id are equal even when their rectangles or type differ, so a
    /// HashSet keeps only the first one added.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (_id.Equals(((PageBlockObject)obj)._id))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public override int GetHashCode()
    {
        return this._id.GetHashCode();
    }

    public Guid Id
    {
        get
        {
            return _id;
        }
        // Id feeds GetHashCode, so changing it while the object sits in a HashSet leaves the
        // object filed under its old hash, and lookups by the new value no longer find it.
        set
        {
            _id = value;
        }
    }

    public Rect[] Rectangles
    {
        get
        {
            return _rectangles;
        }
        set
        {
            _rectangles = value;
        }
    }

    public virtual PolyBlockType BlockType
    {
        get
        {
            return _blockType;
        }
        set
        {
            _blockType = value;
        }
    }
}
