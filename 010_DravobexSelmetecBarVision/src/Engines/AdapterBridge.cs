using System;
using System.Collections.Generic;

namespace Dravobex.Selmetec.BarVision.Engines
{
    /// <summary>
    /// The contract for a classical barcode decoder — the implementation seam.
    ///
    /// An adapter is a thin shim that calls an existing decoding project and
    /// converts its result to <see cref="AdapterRead"/>. Write one per decoder.
    ///
    /// Register the adapter through <see cref="BarcodeEngines.Register"/>.
    /// </summary>
    public interface IBarcodeEngineAdapter
    {
        /// <summary>
        /// A stable identifier; registration is deduplicated by it and reads are
        /// labelled with it.
        /// </summary>
        string Name { get; }

        /// <summary>The symbologies this decoder handles.</summary>
        Symbology Supported { get; }

        /// <summary>True once the decoder's library has resolved.</summary>
        bool IsAvailable { get; }

        /// <summary>True for a decoder that disrupts shared host input state.</summary>
        bool RequiresExclusiveAccess { get; }

        /// <summary>Relative CPU cost, for scheduling.</summary>
        EngineCost Cost { get; }

        /// <summary>
        /// Grayscale in, decoded reads out. <paramref name="symbologies"/> is
        /// already intersected with this adapter's Supported set — decode no more
        /// than that. Return the decoded string; the region may carry the location
        /// when the decoder reports one.
        /// </summary>
        IReadOnlyList<AdapterRead> Read(GrayImage image, Symbology symbologies);
    }

    /// <summary>The transport type between a bridge adapter and BarVision.</summary>
    public sealed class AdapterRead
    {
        /// <summary>Throws <see cref="ArgumentNullException"/> when value is null.</summary>
        public AdapterRead(string value, Symbology symbology, BarcodeRegion region)
        {
            // Only the decoded string is required; region may be null or empty when the decoder
            // reports no location, and symbology is taken as the adapter states it.
            Value = value ?? throw new ArgumentNullException(nameof(value));
            Symbology = symbology;
            Region = region;
        }

        /// <summary>
        /// AdapterEngine drops reads whose value is empty, so an empty string never reaches the
        /// pipeline.
        /// </summary>
        public string Value { get; }

        public Symbology Symbology { get; }

        /// <summary>
        /// The location, when the decoder reports one.
        /// </summary>
        public BarcodeRegion Region { get; }
    }
}
