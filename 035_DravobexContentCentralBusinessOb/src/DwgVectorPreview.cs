/*
 * Turns a DWG or DXF file into vector pages of a caller-supplied PDF document, or returns false so
 * the caller can fall back to another preview when the file is too big, unreadable or yields too
 * little to draw. TryRender reads the drawing and stores the header linetype scale in a
 * thread-static field. It then picks layouts, and DrawLayouts walks each layout's block entities
 * through Walk into a Scene of polylines and labels that are already projected to 2D. Walk
 * recurses through inserts and dimension blocks, and hands viewports to DrawViewport, which
 * re-projects model space onto paper, re-fits mis-framed content and clips it. DrawPage fits each
 * Scene onto a fixed landscape page and draws fills, then strokes, then text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using ACadSharp;
using ACadSharp.Entities;
using ACadSharp.IO;
using ACadSharp.Objects;
using ACadSharp.Tables;
using O2S.Components.PDF4NET;
using O2S.Components.PDF4NET.Graphics;
using O2S.Components.PDF4NET.Graphics.Fonts;
using CSMath;
using Color = System.Drawing.Color;

namespace Dravobex.ContentCentral.BusinessObjects {
    internal static class DwgVectorPreview {
        /// <summary>
        /// 48 MiB, that is 50,331,648 bytes; a larger file is refused before any parsing starts.
        /// </summary>
        private const long MaxBytesToAttempt = 48L * 1024L * 1024L;
        /// <summary>
        /// Cap on polylines plus labels in one scene; Scene.Exhausted compares against it, and each
        /// producer in Walk stops and sets Truncated once it is reached.
        /// </summary>
        private const int MaxPrimitivesPerPage = 120000;
        /// <summary>
        /// Page size in PDF points at 72 per inch: 1728 x 1296 is a 24 x 18 inch landscape sheet.
        /// </summary>
        private const double PageWidthPoints = 1728.0;
        private const double PageHeightPoints = 1296.0;
        /// <summary>
        /// Applied on every side, which leaves a 1692 x 1260 point drawing area.
        /// </summary>
        private const double PageMarginPoints = 18.0;
        /// <summary>
        /// A layout whose scene ends up with fewer primitives than this gets no page, and that can
        /// trigger the model-space fallback in TryRender.
        /// </summary>
        private const int MinPrimitivesForAPage = 24;
        /// <summary>
        /// Upper bound on the pages one DrawLayouts call adds.
        /// </summary>
        private const int MaxPages = 24;
        /// <summary>
        /// Assigned by TryRender before any layout is walked and read by NewPoly for every entity's
        /// dash pattern, so it must be set before DrawLayouts runs. It keeps its last value between
        /// calls, and being thread-static, renders on different threads each see their own value.
        /// </summary>
        [ThreadStatic] private static double _documentLineTypeScale;

        // -----------------------------------------------------------------
        // ENTRY POINT
        // -----------------------------------------------------------------
        internal static bool TryRender(string filePath, PDFDocument pdf) {
            // Returns true only when at least one page was added to pdf; every other path returns
            // false instead of throwing, and all but the null-pdf check log why.
            if (pdf == null) {
                return false;
            }
            FileInfo info;
            try {
                // A null or malformed path throws here and ends up in the catch below as a stat
                // failure.
                info = new FileInfo(filePath);
                if (!info.Exists) {
                    return false;
                }
                // Example: a 60 MB file is logged as "60 MB, above the 48 MB limit" and rejected;
                // integer division rounds both figures down.
                if (info.Length > MaxBytesToAttempt) {
                    LogHelper.Log("[DwgVectorPreview] " + filePath + " is " + (info.Length / (1024L * 1024L))
                        + " MB, above the " + (MaxBytesToAttempt / (1024L * 1024L))
                        + " MB limit for vector rendering; falling back to the embedded thumbnail.",
                        System.Diagnostics.TraceEventType.Information, "Content Viewer");
                    return false;
                }
            } catch (Exception ex) {
                LogHelper.Log("[DwgVectorPreview] Could not stat " + filePath + ". " + ex.Message,
                    System.Diagnostics.TraceEventType.Warning, "Content Viewer");
                return false;
            }
            // A .dxf goes to the DXF reader, everything else to the DWG reader.
            bool isDxf = ".dxf".Equals(Path.GetExtension(filePath), StringComparison.OrdinalIgnoreCase);
            CadDocument doc;
            try {
                // Reader exceptions are logged at Information level only, since a file that cannot
                // be parsed simply falls back to the thumbnail.
                doc = isDxf ? DxfReader.Read(filePath) : DwgReader.Read(filePath);
            } catch (Exception ex) {
                LogHelper.Log("[DwgVectorPreview] " + filePath + " could not be read as a "
                    + (isDxf ? "DXF" : "DWG") + " (" + ex.GetType().Name + ": " + ex.Message + ").",
                    System.Diagnostics.TraceEventType.Information, "Content Viewer");
                return false;
            }
            try {
                // NaN, infinite, zero or negative scales, a missing header, or a throwing getter
                // all give 1.0; for example a header value of -2 becomes 1.0.
                double linetypeScale = (doc.Header != null) ? doc.Header.LineTypeScale : 1.0;
                _documentLineTypeScale = IsFinite(linetypeScale) && linetypeScale > 0.0 ? linetypeScale : 1.0;
            } catch {
                _documentLineTypeScale = 1.0;
            }

            int pagesDrawn = 0;
            try {
                // Materialised once because the list is counted and searched again for the
                // fallback below.
                List<Layout> layouts = LayoutsToDraw(doc).ToList();
                pagesDrawn = DrawLayouts(pdf, doc, layouts, filePath);
                // The fallback runs only when layouts were chosen but none produced a page.
                if (pagesDrawn == 0 && layouts.Count > 0) {
                    // The paper tab can carry nothing but empty outer viewports (and <24 primitives
                    // cut their page). Fall back to model space before giving up.
                    bool hasModel = layouts.Any(l =>
                        string.Equals(l.Name, "Model", StringComparison.OrdinalIgnoreCase));
                    // When the chosen list already holds Model, it was LayoutsToDraw's own
                    // fallback, so drawing it again could add nothing.
                    if (!hasModel) {
                        List<Layout> model = doc.Layouts
                            .Where(l => l.AssociatedBlock != null
                                && string.Equals(l.Name, "Model", StringComparison.OrdinalIgnoreCase))
                            .ToList();
                        if (model.Count > 0) {
                            LogHelper.Log("[DwgVectorPreview] " + Path.GetFileName(filePath)
                                + " has layout tabs but nothing worth showing on them; using model space.",
                                System.Diagnostics.TraceEventType.Information, "Content Viewer");
                            // The result replaces pagesDrawn, which was zero up to this point.
                            pagesDrawn = DrawLayouts(pdf, doc, model, filePath);
                        }
                    }
                }
            } catch (Exception ex) {
                LogHelper.Log("[DwgVectorPreview] Failed while rendering " + filePath + ". " + ex.Message,
                    System.Diagnostics.TraceEventType.Warning, "Content Viewer");
                return false;
            }
            // A file whose every layout falls under MinPrimitivesForAPage reports false even
            // though it was read without error.
            return pagesDrawn > 0;
        }

        /// <summary>
        /// Walks each layout into a fresh Scene and adds a page only when that scene reaches
        /// MinPrimitivesForAPage; returns the number of pages added, which can be smaller than the
        /// number of layouts.
        /// </summary>
        private static int DrawLayouts(PDFDocument pdf, CadDocument doc, IEnumerable<Layout> layouts, string filePath) {
            int pagesDrawn = 0;
            foreach (Layout layout in layouts) {
                // Checked before each layout, so the 25th layout logs the limit and nothing
                // further is drawn.
                if (pagesDrawn >= MaxPages) {
                    LogHelper.Log("[DwgVectorPreview] " + Path.GetFileName(filePath) + " has more than "
                        + MaxPages + " layouts; the preview stops there.",
                        System.Diagnostics.TraceEventType.Information, "Content Viewer");
                    break;
                }
                BlockRecord block = layout.AssociatedBlock;
                // A layout without its block has nothing to walk and is skipped silently.
                if (block == null) continue;
                Scene scene = new Scene();
                bool isModel = string.Equals(layout.Name, "Model", StringComparison.OrdinalIgnoreCase);
                // A plain top view: for direction (0,0,1) To2D passes X and Y through unchanged,
                // so paper-space coordinates stay as they are. Viewports build their own
                // projection in DrawViewport.
                Proj proj = Proj.FromDirection(new XYZ(0, 0, 1)); // overridden per-viewport below
                foreach (Entity e in block.Entities) {
                    // Every top-level entity starts from the identity transform at depth 0.
                    Walk(e, Xf.Identity(), proj, scene, doc, 0);
                }
                if (scene.Polys.Count + scene.Texts.Count >= MinPrimitivesForAPage) {
                    // Model space gets no paper extent, so DrawPage fits it to everything drawn.
                    DrawPage(pdf, scene, isModel ? null : PaperExtent(block));
                    pagesDrawn++;
                    if (scene.Truncated) {
                        LogHelper.Log("[DwgVectorPreview] " + Path.GetFileName(filePath) + " layout '"
                            + layout.Name + "' exceeded " + MaxPrimitivesPerPage
                            + " primitives; the preview for that sheet is partial.",
                            System.Diagnostics.TraceEventType.Warning, "Content Viewer");
                    }
                    // Lists skipped entity kinds as "name xCount", most frequent first.
                    if (scene.Unhandled.Count > 0) {
                        LogHelper.Log("[DwgVectorPreview] " + Path.GetFileName(filePath) + " layout '"
                            + layout.Name + "' skipped: " + string.Join(", ",
                            scene.Unhandled.OrderByDescending(k => k.Value).Select(k => k.Key + " x" + k.Value).ToArray()),
                            System.Diagnostics.TraceEventType.Verbose, "Content Viewer");
                    }
                }
            }
            return pagesDrawn;
        }

        /// <summary>
        /// Real layout tabs in tab order if there are any, otherwise model space.
        /// The 'block.Entities.Count > 0' guard matters: the Layouts table can hold an entry whose
        /// AssociatedBlock exists but is empty, and a page built from nothing still looks like a
        /// successful render to the caller.
        /// </summary>
        private static IEnumerable<Layout> LayoutsToDraw(CadDocument doc) {
            // Paper layouts are sorted by name, case-insensitively, and must have a non-empty
            // block to count.
            List<Layout> paper = doc.Layouts
                .Where(l => l.AssociatedBlock != null
                    && !string.Equals(l.Name, "Model", StringComparison.OrdinalIgnoreCase)
                    && l.AssociatedBlock.Entities.Count > 0)
                .OrderBy(l => l.Name, StringComparer.OrdinalIgnoreCase)
                .ToList();
            if (paper.Count > 0) return paper;
            // Model space is returned even when its block is empty; DrawLayouts then adds no page
            // for it because of the primitive minimum.
            return doc.Layouts.Where(l => l.AssociatedBlock != null
                && string.Equals(l.Name, "Model", StringComparison.OrdinalIgnoreCase));
        }

        // -----------------------------------------------------------------
        // COLLECTION — walk entities into polylines and labels
        // -----------------------------------------------------------------
        private static void Walk(Entity e, Xf xf, Proj proj, Scene scene, CadDocument doc, int depth) {
            // The depth cap of 12 stops runaway nesting through inserts and dimension blocks.
            if (e == null || depth > 12) return;
            // Checked on entry, so once the scene is full every further entity only marks the
            // scene as truncated.
            if (scene.Exhausted) { scene.Truncated = true; return; }
            // Viewports are dispatched before the visibility and layer tests, so a viewport entity
            // on an off or frozen layer still shows its model content.
            if (e is Viewport viewport) {
                DrawViewport(viewport, xf, scene, doc, depth);
                return;
            }
            if (e.IsInvisible) return;
            // An off or frozen layer hides the entity and, for an insert, everything inside it.
            if (e.Layer != null && (!e.Layer.IsOn || (e.Layer.Flags & LayerFlags.Frozen) != 0)) return;
            // Resolved once per entity and shared by every polyline or label it produces.
            Color colour = ColourOf(e);

            if (e is Line line) {
                // Each branch creates its Poly through NewPoly, which registers it in the scene
                // straight away, so even a Poly that ends up with no points stays in the list.
                Poly p = NewPoly(scene, colour, e);
                p.Pts.Add(proj.To2D(xf.Apply(line.StartPoint)));
                p.Pts.Add(proj.To2D(xf.Apply(line.EndPoint)));
            } else if (e is Arc arc) {
                // Arc angles are radians; AddArc sweeps from start to end counter-clockwise.
                AddArc(NewPoly(scene, colour, e), proj, xf, arc.Center, arc.Radius, arc.StartAngle, arc.EndAngle);
            } else if (e is Circle circle) {
                // A full circle samples 0..2π, giving 72 segments and 73 points.
                AddArc(NewPoly(scene, colour, e), proj, xf, circle.Center, circle.Radius, 0, Math.PI * 2.0);
            } else if (e is Ellipse ellipse) {
                AddEllipse(NewPoly(scene, colour, e), proj, xf, ellipse);
            } else if (e is LwPolyline lw) {
                Poly p = NewPoly(scene, colour, e);
                // Each vertex is added in turn; when it carries a bulge, AddBulgeArc inserts the
                // interior arc points toward the next vertex, and the next iteration adds that
                // vertex itself.
                var verts = lw.Vertices;
                for (int i = 0; i < verts.Count; i++) {
                    var v = verts[i];
                    XYZ a = new XYZ(v.Location.X, v.Location.Y, lw.Elevation);
                    p.Pts.Add(proj.To2D(xf.Apply(a)));
                    // On an open polyline the last vertex has no following segment, so its bulge
                    // is ignored.
                    bool hasNext = (i + 1 < verts.Count) || lw.IsClosed;
                    if (!hasNext) break;
                    // A closed polyline wraps from the last vertex back to vertex 0 for the final
                    // segment.
                    var next = verts[(i + 1) < verts.Count ? i + 1 : 0];
                    XYZ b = new XYZ(next.Location.X, next.Location.Y, lw.Elevation);
                    if (Math.Abs(v.Bulge) > 1e-10) AddBulgeArc(p, proj, xf, a, b, v.Bulge);
                }
                // Repeats the first point so the outline is drawn closed.
                if (lw.IsClosed && p.Pts.Count > 0) p.Pts.Add(p.Pts[0]);
            } else if (e is Polyline2D || e is Polyline3D) {
                // 2D and 3D polylines are drawn straight from vertex to vertex.
                Poly poly = NewPoly(scene, colour, e);
                bool closed;
                Polyline2D p2 = e as Polyline2D;
                if (p2 != null) {
                    closed = p2.IsClosed;
                    foreach (Vertex2D v in p2.Vertices) poly.Pts.Add(proj.To2D(xf.Apply(v.Location)));
                } else {
                    Polyline3D p3 = (Polyline3D)e;
                    closed = p3.IsClosed;
                    foreach (Vertex3D v in p3.Vertices) poly.Pts.Add(proj.To2D(xf.Apply(v.Location)));
                }
                if (closed && poly.Pts.Count > 0) poly.Pts.Add(poly.Pts[0]);
            } else if (e is Spline spline) {
                AddSpline(NewPoly(scene, colour, e), proj, xf, spline);
            } else if (e is Solid solid) {
                // Corners are taken in the order 1, 2, 4, 3 so the outline runs around the
                // quadrilateral, then it is closed back to the first corner.
                Poly p = NewPoly(scene, colour, e);
                p.Pts.Add(proj.To2D(xf.Apply(solid.FirstCorner)));
                p.Pts.Add(proj.To2D(xf.Apply(solid.SecondCorner)));
                p.Pts.Add(proj.To2D(xf.Apply(solid.FourthCorner)));
                p.Pts.Add(proj.To2D(xf.Apply(solid.ThirdCorner)));
                p.Pts.Add(p.Pts[0]);
            } else if (e is Face3D face) {
                // A 3D face uses its corners in stored order, closed back to the first.
                Poly p = NewPoly(scene, colour, e);
                p.Pts.Add(proj.To2D(xf.Apply(face.FirstCorner)));
                p.Pts.Add(proj.To2D(xf.Apply(face.SecondCorner)));
                p.Pts.Add(proj.To2D(xf.Apply(face.ThirdCorner)));
                p.Pts.Add(proj.To2D(xf.Apply(face.FourthCorner)));
                p.Pts.Add(p.Pts[0]);
            } else if (e is ModelerGeometry solid3d) {
                // Solid3D, Region and Surface all derive from this. Only the cached wireframe and
                // silhouettes are drawn; the ACIS data itself is not decoded.
                int drawn = 0;
                if (solid3d.Wires != null) {
                    foreach (ModelerGeometry.Wire w in solid3d.Wires) drawn += AddWire(scene, proj, xf, colour, w);
                }
                if (solid3d.Silhouettes != null) {
                    foreach (ModelerGeometry.Silhouette s in solid3d.Silhouettes) {
                        if (s.Wires != null) foreach (ModelerGeometry.Wire w in s.Wires) drawn += AddWire(scene, proj, xf, colour, w);
                    }
                }
                if (drawn == 0) Miss(scene, e.GetType().Name + " (no cached wireframe)");
            } else if (e is PolyfaceMesh pfm) {
                // Copied to a list so face records can index vertices directly.
                List<VertexFaceMesh> meshVerts = pfm.Vertices.ToList();
                foreach (VertexFaceRecord fr in pfm.Faces) {
                    if (scene.Exhausted) { scene.Truncated = true; return; }
                    List<XY> pts = new List<XY>();
                    // Face indices are 1-based and 0 marks an unused slot, so a triangle has three
                    // non-zero entries; out-of-range indices are dropped.
                    foreach (int raw in new[] { fr.Index1, fr.Index2, fr.Index3, fr.Index4 }) {
                        if (raw == 0) continue;
                        int idx = Math.Abs(raw) - 1; // negative only means "invisible edge"
                        if (idx < 0 || idx >= meshVerts.Count) continue;
                        pts.Add(proj.To2D(xf.Apply(meshVerts[idx].Location)));
                    }
                    // A face with fewer than two usable vertices has no edge to draw.
                    if (pts.Count < 2) continue;
                    Poly p = NewPoly(scene, colour, e);
                    p.Pts.AddRange(pts);
                    // Closes the face outline back to its first vertex.
                    p.Pts.Add(pts[0]);
                }
            } else if (e is Mesh mesh) {
                if (mesh.Vertices == null || mesh.Faces == null) {
                    Miss(scene, "Mesh (empty)");
                    return;
                }
                // Mesh faces index vertices from zero; a face that is null or shorter than two
                // entries is skipped.
                foreach (int[] meshFace in mesh.Faces) {
                    if (scene.Exhausted) { scene.Truncated = true; return; }
                    if (meshFace == null || meshFace.Length < 2) continue;
                    Poly p = NewPoly(scene, colour, e);
                    foreach (int i in meshFace) {
                        if (i < 0 || i >= mesh.Vertices.Count) continue;
                        p.Pts.Add(proj.To2D(xf.Apply(mesh.Vertices[i])));
                    }
                    // A face that kept only one in-range vertex is left as a single point, which
                    // DrawPage will not stroke.
                    if (p.Pts.Count > 1) p.Pts.Add(p.Pts[0]);
                }
            } else if (e is Hatch hatch) {
                // One polyline per boundary loop; a solid hatch is also filled.
                bool filled = hatch.IsSolid;
                // Each boundary path becomes one Poly. Only line, polyline and arc edges add
                // points, and the outline is not explicitly closed; the fill polygon closes
                // implicitly.
                foreach (Hatch.BoundaryPath path in hatch.Paths) {
                    if (scene.Exhausted) { scene.Truncated = true; return; }
                    Poly p = NewPoly(scene, colour, e);
                    p.Filled = filled;
                    foreach (Hatch.BoundaryPath.Edge edge in path.Edges) {
                        if (edge is Hatch.BoundaryPath.Line hl) {
                            p.Pts.Add(proj.To2D(xf.Apply(new XYZ(hl.Start.X, hl.Start.Y, 0))));
                            p.Pts.Add(proj.To2D(xf.Apply(new XYZ(hl.End.X, hl.End.Y, 0))));
                        } else if (edge is Hatch.BoundaryPath.Polyline hpoly) {
                            // Only the X and Y of each boundary vertex are used; Z is replaced by
                            // 0.
                            foreach (XYZ v in hpoly.Vertices) p.Pts.Add(proj.To2D(xf.Apply(new XYZ(v.X, v.Y, 0))));
                        } else if (edge is Hatch.BoundaryPath.Arc ha) {
                            AddArc(p, proj, xf, new XYZ(ha.Center.X, ha.Center.Y, 0), ha.Radius, ha.StartAngle, ha.EndAngle);
                        }
                    }
                }
            } else if (e is Ole2Frame ole) {
                // The frame is drawn as the rectangle spanned by its two corners.
                XYZ a0 = ole.UpperLeftCorner, a1 = ole.LowerRightCorner;
                // Corners go upper-left, upper-right, lower-right, lower-left, then back to the
                // start.
                Poly p = NewPoly(scene, colour, e);
                p.Pts.Add(proj.To2D(xf.Apply(a0)));
                p.Pts.Add(proj.To2D(xf.Apply(new XYZ(a1.X, a0.Y, a0.Z))));
                p.Pts.Add(proj.To2D(xf.Apply(a1)));
                p.Pts.Add(proj.To2D(xf.Apply(new XYZ(a0.X, a1.Y, a1.Z))));
                p.Pts.Add(p.Pts[0]);
            } else if (e is TextEntity text) {
                // An empty value produces no label.
                if (!string.IsNullOrEmpty(text.Value)) {
                    PDFTextAlign align = AlignOf(text.HorizontalAlignment, text.VerticalAlignment);
                    // Plain left/baseline text is anchored at the insertion point; any other
                    // alignment is anchored at the alignment point.
                    XYZ anchor = align == PDFTextAlign.BottomLeft ? text.InsertPoint : text.AlignmentPoint;
                    // Height ends up in scene units. Example: 2.5 drawing units inside an insert
                    // scaled 10 and seen through a viewport at 0.05 gives 2.5 x 10 x 0.05 = 1.25.
                    // Line breaks become spaces because each label is drawn on one line.
                    scene.Texts.Add(new Txt {
                        At = proj.To2D(xf.Apply(anchor)),
                        Value = DecodeText(text.Value).Replace('\n', ' '),
                        Height = text.Height * xf.ScaleHint() * proj.PostScale,
                        Rotation = text.Rotation,
                        Colour = colour,
                        Align = align
                    });
                }
            } else if (e is MText mtext) {
                // The control codes are decoded first; PlainText is used only when that leaves
                // nothing.
                string raw = DecodeText(mtext.Value);
                if (string.IsNullOrEmpty(raw)) raw = mtext.PlainText;
                if (string.IsNullOrEmpty(raw)) return;
                // Scaled the same way as single-line text: insert scale times viewport scale.
                double height = mtext.Height * xf.ScaleHint() * proj.PostScale;
                PDFTextAlign mtextAlign = AlignOf(mtext.AttachmentPoint);
                XY anchor = proj.To2D(xf.Apply(mtext.InsertPoint));
                // Splitting on the line feeds that DecodeText produces for paragraph breaks.
                string[] lines = raw.Split('\n');
                if (lines.Length == 1) {
                    scene.Texts.Add(new Txt {
                        At = anchor, Value = raw, Height = height, Rotation = mtext.Rotation,
                        Colour = colour, Align = mtextAlign
                    });
                } else {
                    // DrawText is single-line, so lay each line down the ROTATION vector. 1.5 is the
                    // default MTEXT line spacing factor: 'height' is the cap height, not the cell.
                    double step = height * 1.5;
                    // With rotation 0, dx is 0 and dy is minus the step, so each line sits one
                    // step below the previous; with rotation π/2, each line shifts by one step
                    // along +X.
                    double dx = Math.Sin(mtext.Rotation) * step;
                    double dy = -Math.Cos(mtext.Rotation) * step;
                    // The anchor is the insertion point: Top* puts it on the first line, Middle*
                    // centres the block on it and Bottom* puts it on the last line.
                    double firstOffset = 0;
                    if (mtextAlign == PDFTextAlign.MiddleLeft || mtextAlign == PDFTextAlign.MiddleCenter ||
                        mtextAlign == PDFTextAlign.MiddleRight) {
                        // Example: three lines with MiddleCenter give firstOffset 1 and t = -1, 0,
                        // 1, so the first line sits one step above the anchor and the last one
                        // step below.
                        firstOffset = (lines.Length - 1) / 2.0;       // Middle*: centred on the anchor
                    } else if (mtextAlign == PDFTextAlign.BottomLeft || mtextAlign == PDFTextAlign.BottomCenter ||
                               mtextAlign == PDFTextAlign.BottomRight) {
                        firstOffset = lines.Length - 1;               // Bottom*: insertion point is last
                    }                                                  // Top*: insertion point is line 1
                    for (int j = 0; j < lines.Length; j++) {
                        string ln = lines[j];
                        // Blank lines are skipped but keep their slot, since t comes from j.
                        if (ln.Length == 0) continue;
                        if (scene.Exhausted) { scene.Truncated = true; return; }
                        // Example: Bottom alignment with four lines gives firstOffset 3, so t runs
                        // -3..0 and the last line lands on the anchor.
                        double t = j - firstOffset;
                        scene.Texts.Add(new Txt {
                            At = new XY(anchor.X + dx * t, anchor.Y + dy * t),
                            Value = ln, Height = height, Rotation = mtext.Rotation,
                            Colour = colour, Align = mtextAlign
                        });
                    }
                }
            } else if (e is Insert ins) {
                // An insert whose block cannot be resolved contributes nothing.
                if (ins.Block == null) return;
                // The composed transform is parent x translate x rotate x scale, so a child point
                // is scaled, rotated, moved and then placed by the parent. Example: (1,0,0) with
                // scale 2, rotation π/2 and insertion (10,0,0) becomes (2,0,0), then (0,2,0), then
                // (10,2,0).
                Xf step = Xf.Mul(xf, Xf.Translate(ins.InsertPoint));
                step = Xf.Mul(step, Xf.RotateZ(ins.Rotation));
                // A zero scale factor is replaced by 1 so the block does not collapse flat.
                step = Xf.Mul(step, Xf.Scale(NonZero(ins.XScale), NonZero(ins.YScale), NonZero(ins.ZScale)));
                // The projection is passed on unchanged, so blocks inserted in model space keep
                // the viewport's projection.
                foreach (Entity c in ins.Block.Entities) Walk(c, step, proj, scene, doc, depth + 1);
                // Attributes are walked with the same transform as the block's own entities.
                if (ins.Attributes != null) foreach (AttributeEntity a in ins.Attributes) Walk(a, step, proj, scene, doc, depth + 1);
            } else if (e is ACadSharp.Entities.Dimension dim) {
                // dim.Block is already in world space; descending gives measurement text + lines.
                if (dim.Block != null) {
                    // The transform is passed on unchanged, and the depth still grows so nested
                    // dimension blocks hit the same cap.
                    foreach (Entity c in dim.Block.Entities) Walk(c, xf, proj, scene, doc, depth + 1);
                } else Miss(scene, "Dimension (no block)");
            } else if (e is Leader leader) {
                // A Leader is drawn as its polyline.
                if (leader.Vertices != null && leader.Vertices.Count > 1) {
                    Poly poly = NewPoly(scene, colour, e);
                    foreach (XYZ v in leader.Vertices) poly.Pts.Add(proj.To2D(xf.Apply(v)));
                }
            } else {
                // Any entity type without a branch is only counted, under its runtime type name.
                Miss(scene, e.GetType().Name);
            }
        }

        /// <summary>
        /// Projects all of model space through one viewport onto paper, keeps only what lands
        /// inside the viewport rectangle, and marks that contribution so DrawPage can leave it out
        /// when framing the sheet.
        /// </summary>
        private static void DrawViewport(Viewport vp, Xf paperXf, Scene scene, CadDocument doc, int depth) {
            // Bounds viewport nesting more tightly than Walk's general cap of 12.
            if (depth > 4) return;
            if (vp.RepresentsPaper) return;                 // the outer viewport IS the paper area
            if (vp.Width <= 0 || vp.Height <= 0) return;
            // A zero or negative view height would make the scale below undefined or negative.
            if (vp.ViewHeight <= 0) return;
            if ((vp.Status & ViewportStatusFlags.ViewportOff) != 0) return; // switched off
            // Paper units per model unit. Example: a viewport 200 paper units tall whose view is
            // 4000 units high gives 0.05.
            double scale = vp.Height / vp.ViewHeight;
            if (double.IsNaN(scale) || double.IsInfinity(scale) || scale <= 0) return;
            // A fresh projection per viewport; the one passed into Walk is not reused here.
            Proj proj = Proj.FromDirection(vp.ViewDirection);
            // The target is projected with the same basis, so subtracting PreX and PreY below puts
            // the view centre at the origin.
            XY target = proj.To2D(vp.ViewTarget);
            // Fold in ViewCenter BEFORE scaling: it is in view units, not paper units.
            proj.PreX = target.X + vp.ViewCenter.X;
            proj.PreY = target.Y + vp.ViewCenter.Y;
            proj.PostScale = scale;
            // The twist angle is negated and applied as a rotation in To2D before scaling.
            proj.PostCos = Math.Cos(-vp.TwistAngle);
            proj.PostSin = Math.Sin(-vp.TwistAngle);
            // After scaling, the result is moved onto the viewport's centre on the paper.
            proj.PostX = vp.Center.X;
            proj.PostY = vp.Center.Y;

            // Layers frozen in this viewport only.
            HashSet<string> skip = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // These layers are hidden only in this viewport; matching is by name,
            // case-insensitively.
            if (vp.FrozenLayers != null) {
                foreach (Layer l in vp.FrozenLayers) {
                    if (l != null) skip.Add(l.Name);
                }
            }
            // Example: centre (100,80) with a size of 200 x 120 gives a clip from X 0..200 and Y
            // 20..140.
            double halfW = vp.Width / 2.0, halfH = vp.Height / 2.0;
            Clip clip = new Clip {
                MinX = vp.Center.X - halfW, MaxX = vp.Center.X + halfW,
                MinY = vp.Center.Y - halfH, MaxY = vp.Center.Y + halfH
            };
            // Only THIS viewport's contribution is moved or clipped.
            int pu0 = scene.Polys.Count, tx0 = scene.Texts.Count;
            // The whole of model space is walked again for each viewport, so two viewports produce
            // two projected copies.
            foreach (Entity child in doc.ModelSpace.Entities) {
                if (child.Layer != null && skip.Contains(child.Layer.Name)) continue;
                Walk(child, paperXf, proj, scene, doc, depth + 1);
            }
            // A viewport whose content lands almost entirely off its own rectangle is re-fitted
            // into it before clipping; correctly framed content is left alone.
            RescueViewport(scene, pu0, tx0, clip);
            ClipRange(scene, pu0, tx0, clip);
            // Mark the viewport's contribution so the paper-space frame can leave it out.
            for (int i = pu0; i < scene.Polys.Count; i++) scene.Polys[i].FromViewport = true;
        }

        /// <summary>
        /// Content-level check: a viewport whose window holds almost none of its own contribution
        /// is mis-framed (its ViewCenter/ViewTarget do not land on its content) and its content is
        /// re-fitted into the window. Judged on the contribution ALONE.
        /// </summary>
        private static void RescueViewport(Scene scene, int firstPoly, int firstText, Clip clip) {
            // The four accumulators hold min X, min Y, max X and max Y of the contribution's
            // finite polyline vertices; labels do not count toward the bounding box or the inside
            // ratio.
            double before = double.MaxValue, boy = double.MaxValue, bax = double.MinValue, bay = double.MinValue;
            int inside = 0, total = 0;
            for (int i = firstPoly; i < scene.Polys.Count; i++) {
                foreach (XY p in scene.Polys[i].Pts) {
                    if (double.IsNaN(p.X) || double.IsNaN(p.Y) || double.IsInfinity(p.X) || double.IsInfinity(p.Y)) continue;
                    total++;
                    if (clip.Contains(p)) inside++;
                    if (p.X < before) before = p.X; if (p.X > bax) bax = p.X;
                    if (p.Y < boy) boy = p.Y; if (p.Y > bay) bay = p.Y;
                }
            }
            // Nothing finite to measure means nothing to re-fit.
            if (total == 0 || before > bax) return;
            // Legitimate content keeps (almost) all of its vertices inside, so this
            // never fires for a correctly framed viewport.
            if (inside * 200 >= total) return;
            // A floor keeps a flat or single-point extent from dividing by zero.
            double w = Math.Max(bax - before, 1e-9), h = Math.Max(bay - boy, 1e-9);
            // Example: a 100 x 50 clip and a 2000 x 500 extent give min(0.05, 0.1) x 0.96 = 0.048,
            // leaving a small margin inside the window.
            double fit = Math.Min((clip.MaxX - clip.MinX) / w, (clip.MaxY - clip.MinY) / h) * 0.96;
            // The extent's centre is mapped onto the clip centre (mx, my).
            double cx = (before + bax) / 2.0, cy = (boy + bay) / 2.0;
            double mx = (clip.MinX + clip.MaxX) / 2.0, my = (clip.MinY + clip.MaxY) / 2.0;
            for (int i = firstPoly; i < scene.Polys.Count; i++) {
                List<XY> pts = scene.Polys[i].Pts;
                for (int k = 0; k < pts.Count; k++) {
                    pts[k] = new XY((pts[k].X - cx) * fit + mx, (pts[k].Y - cy) * fit + my);
                }
            }
            for (int j = firstText; j < scene.Texts.Count; j++) {
                Txt t = scene.Texts[j];
                t.At = new XY((t.At.X - cx) * fit + mx, (t.At.Y - cy) * fit + my);
                // Label heights shrink or grow by the same factor as the geometry.
                t.Height *= fit;
            }
        }
        /// <summary>
        /// Keeps a polyline whole when any vertex is inside the clip and drops it otherwise, so
        /// nothing is cut at the edge. It iterates backwards so RemoveAt never shifts an index not
        /// yet visited.
        /// </summary>
        private static void ClipRange(Scene scene, int firstPoly, int firstText, Clip clip) {
            for (int i = scene.Polys.Count - 1; i >= firstPoly; i--) {
                bool any = false;
                foreach (XY p in scene.Polys[i].Pts) {
                    if (clip.Contains(p)) { any = true; break; }
                }
                if (!any) scene.Polys.RemoveAt(i);
            }
            for (int i = scene.Texts.Count - 1; i >= firstText; i--) {
                // A label survives or goes on its anchor point alone.
                if (!clip.Contains(scene.Texts[i].At)) scene.Texts.RemoveAt(i);
            }
        }

        /// <summary>
        /// Produces a solid hairline with no weight or dashes; AddWire uses it for cached wireframe
        /// lines.
        /// </summary>
        private static Poly NewPoly(Scene s, Color colour) {
            Poly p = new Poly { Colour = colour };
            s.Polys.Add(p);
            return p;
        }

        private static Poly NewPoly(Scene s, Color colour, Entity e) {
            // Weight and dashes are resolved per entity; dashes depend on _documentLineTypeScale
            // having been set by TryRender.
            Poly p = new Poly { Colour = colour, WeightHundredthsMm = WeightOf(e), Dashes = DashesOf(e, _documentLineTypeScale) };
            s.Polys.Add(p);
            return p;
        }

        /// <summary>
        /// An entity-level weight wins; ByLayer/ByBlock/Default defer to the owning layer's.
        /// </summary>
        private static int WeightOf(Entity e) {
            try {
                LineWeightType w = e.LineWeight;
                // Negative values are the deferring cases, which fall back to the layer; a layer
                // value that is still negative gives 0.
                if (w < 0 && e.Layer != null) w = e.Layer.LineWeight;
                if (w < 0) return 0; // let the caller give the hairline
                return (int)w;      // already hundredths of a millimetre
            } catch {
                return 0;
            }
        }

        /// <summary>
        /// Case-insensitive match on the two names that defer to another owner's linetype.
        /// </summary>
        private static bool IsDeferringLineType(string name) {
            return string.Equals(name, "ByLayer", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(name, "ByBlock", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Segment lengths of the entity's linetype in DRAWING units, scaled by the document's
        /// linetype scale and the entity's own LinetypeScale - the caller maps units to PDF points.
        /// Null for solid lines.
        /// </summary>
        private static double[] DashesOf(Entity e, double documentLineTypeScale) {
            try {
                // A deferring LineType resolves to the layer's: resolve the entity first, then the layer.
                LineType lt = e.LineType;
                // An entity with no linetype, or a deferring one, takes the layer's linetype.
                if (lt == null || IsDeferringLineType(lt.Name)) lt = (e.Layer != null) ? e.Layer.LineType : null;
                // A linetype that still defers, or has no segment list, draws solid.
                if (lt == null || IsDeferringLineType(lt.Name) || lt.Segments == null) return null;
                List<LineType.Segment> segs = lt.Segments.ToList();
                // Fewer than two segments cannot alternate pen and gap, so the line is drawn
                // solid.
                if (segs.Count < 2) return null;
                double scale = documentLineTypeScale;
                // The entity's own scale multiplies the document scale only when it is finite and
                // positive.
                if (IsFinite(e.LineTypeScale) && e.LineTypeScale > 0) scale *= e.LineTypeScale;
                if (!IsFinite(scale) || scale <= 0) scale = 1.0;
                List<double> raw = new List<double>(segs.Count);
                foreach (LineType.Segment s in segs) {
                    // The sign is dropped; position in the array alone decides pen or gap.
                    double len = Math.Abs(s.Length) * scale;
                    if (!IsFinite(len)) return null;
                    if (len < 1e-9) {
                        // A dot still occupies the pattern: give it five per cent of the pattern length.
                        len = Math.Max(lt.PatternLength * scale, 1e-6) * 0.05;
                    }
                    raw.Add(len);
                }
                // Pen and gap must alternate, so an odd count is repeated once.
                if (raw.Count % 2 != 0) raw.AddRange(raw.ToArray());
                double total = 0;
                foreach (double v in raw) total += v;
                // An all-zero pattern gives null, so the line is drawn solid.
                return total > 0 ? raw.ToArray() : null;
            } catch {
                return null;
            }
        }

        private static void Miss(Scene s, string name) {
            // A name not yet present reads as 0, so its first miss stores 1.
            s.Unhandled.TryGetValue(name, out int c);
            s.Unhandled[name] = c + 1;
        }

        /// <summary>
        /// Used for insert scale factors only.
        /// </summary>
        private static double NonZero(double d) { return Math.Abs(d) < 1e-12 ? 1.0 : d; }

        // Centre covers Center, Middle, Aligned and Fit; Baseline and Bottom both map to Bottom*.
        private static PDFTextAlign AlignOf(TextHorizontalAlignment h, TextVerticalAlignmentType v) {
            // Left and any other horizontal value fall through to the *Left alignments.
            bool center = h == TextHorizontalAlignment.Center || h == TextHorizontalAlignment.Middle
                          || h == TextHorizontalAlignment.Aligned || h == TextHorizontalAlignment.Fit;
            bool right = h == TextHorizontalAlignment.Right;
            if (v == TextVerticalAlignmentType.Top) {
                return right ? PDFTextAlign.TopRight : (center ? PDFTextAlign.TopCenter : PDFTextAlign.TopLeft);
            }
            if (v == TextVerticalAlignmentType.Middle) {
                return right ? PDFTextAlign.MiddleRight : (center ? PDFTextAlign.MiddleCenter : PDFTextAlign.MiddleLeft);
            }
            // Bottom, baseline and any other vertical value map to the Bottom row.
            return right ? PDFTextAlign.BottomRight : (center ? PDFTextAlign.BottomCenter : PDFTextAlign.BottomLeft);
        }

        /// <summary>
        /// MTEXT is anchored by one of nine numbered positions (1-3 top, 4-6 middle, 7-9 bottom;
        /// left, centre and right within each row).
        /// </summary>
        private static PDFTextAlign AlignOf(AttachmentPointType a) {
            // BottomLeft and any value not listed share the default branch.
            switch (a) {
                case AttachmentPointType.TopLeft: return PDFTextAlign.TopLeft;
                case AttachmentPointType.TopCenter: return PDFTextAlign.TopCenter;
                case AttachmentPointType.TopRight: return PDFTextAlign.TopRight;
                case AttachmentPointType.MiddleLeft: return PDFTextAlign.MiddleLeft;
                case AttachmentPointType.MiddleCenter: return PDFTextAlign.MiddleCenter;
                case AttachmentPointType.MiddleRight: return PDFTextAlign.MiddleRight;
                case AttachmentPointType.BottomCenter: return PDFTextAlign.BottomCenter;
                case AttachmentPointType.BottomRight: return PDFTextAlign.BottomRight;
                default: return PDFTextAlign.BottomLeft;
            }
        }

        /// <summary>
        /// Draw one cached ModelerGeometry.Wire as a polyline. A Wire with ApplyTransformPresent
        /// carries its own XAxis/YAxis/ZAxis/Translation/Scale, applied inside the caller's transform.
        /// </summary>
        private static int AddWire(Scene scene, Proj proj, Xf xf, Color colour, ModelerGeometry.Wire w) {
            // A wire with fewer than two points has no segment and does not count as drawn.
            if (w.Points == null || w.Points.Count < 2) return 0;
            if (scene.Exhausted) { scene.Truncated = true; return 0; }
            Xf use = xf;
            if (w.ApplyTransformPresent) {
                double scale = w.Scale;
                if (Math.Abs(scale) < 1e-12) scale = 1.0;
                Xf own = Xf.Identity();
                // The wire's axes become the matrix columns, each multiplied by the wire's scale;
                // a near-zero scale is treated as 1.
                own.M[0] = w.XAxis.X * scale; own.M[1] = w.YAxis.X * scale; own.M[2] = w.ZAxis.X * scale;
                own.M[4] = w.XAxis.Y * scale; own.M[5] = w.YAxis.Y * scale; own.M[6] = w.ZAxis.Y * scale;
                own.M[8] = w.XAxis.Z * scale; own.M[9] = w.YAxis.Z * scale; own.M[10] = w.ZAxis.Z * scale;
                // The translation fills the fourth column, so it is applied after the axes.
                own.M[3] = w.Translation.X; own.M[7] = w.Translation.Y; own.M[11] = w.Translation.Z;
                // The wire's own transform is applied first, then the caller's.
                use = Xf.Mul(xf, own);
            }
            Poly p = NewPoly(scene, colour);
            foreach (XYZ v in w.Points) p.Pts.Add(proj.To2D(use.Apply(v)));
            // Returns 1 so the caller can count drawn wires.
            return 1;
        }

        private static void AddArc(Poly p, Proj proj, Xf xf, XYZ c, double r, double a0, double a1) {
            // Non-finite input or a non-positive radius adds no points.
            if (!IsFinite(r) || !IsFinite(a0) || !IsFinite(a1) || r <= 0) return;
            // Normalising keeps the sweep within (0, 2π], so an arc that crosses angle zero still
            // runs counter-clockwise.
            double sweep = NormalisedSweep(a1 - a0);
            // 72 segments per full turn with at least 8: a quarter arc gets 18 and a small sliver
            // gets 8.
            int n = Math.Max(8, (int)(sweep / (Math.PI * 2.0) * 72));
            for (int i = 0; i <= n; i++) {
                // Endpoints are included, so n segments give n + 1 points.
                double a = a0 + sweep * i / n;
                p.Pts.Add(proj.To2D(xf.Apply(new XYZ(c.X + r * Math.Cos(a), c.Y + r * Math.Sin(a), c.Z))));
            }
        }

        private static void AddBulgeArc(Poly p, Proj proj, Xf xf, XYZ from, XYZ to, double bulge) {
            // A non-finite or zero bulge leaves the segment straight.
            if (!IsFinite(bulge) || bulge == 0) return;
            double chord = Math.Sqrt(Math.Pow(to.X - from.X, 2) + Math.Pow(to.Y - from.Y, 2));
            if (chord < 1e-12) return;
            // Bulge is the tangent of a quarter of the included angle: a bulge of 1 gives θ = π, a
            // semicircle.
            double theta = 4.0 * Math.Atan(bulge);
            // Example: a chord of 2 with a bulge of 1 gives radius 2 / (2 x sin(π/2)) = 1.
            double radius = chord / (2.0 * Math.Sin(Math.Abs(theta) / 2.0));
            if (!IsFinite(radius) || radius <= 0) return;
            double mx = (from.X + to.X) / 2.0, my = (from.Y + to.Y) / 2.0;
            // Signed distance from the chord midpoint to the centre; it is 0 for a semicircle and
            // negative when the arc spans more than half a circle.
            double h = radius * Math.Cos(theta / 2.0);
            // The unit normal to the chord, on the left when walking from start to end.
            double ox = -(to.Y - from.Y) / chord, oy = (to.X - from.X) / chord;
            // A positive bulge puts the centre on the left normal, which yields a
            // counter-clockwise arc; a negative bulge mirrors it.
            double cx = mx + ox * h * Math.Sign(bulge), cy = my + oy * h * Math.Sign(bulge);
            double a0 = Math.Atan2(from.Y - cy, from.X - cx);
            // 64 segments per full turn with at least 4, so a semicircle gets 32.
            int n = Math.Max(4, (int)(Math.Abs(theta) / (Math.PI * 2.0) * 64));
            // Only interior points are added; the two vertices themselves come from the caller's
            // vertex loop.
            for (int i = 1; i < n; i++) {
                double a = a0 + theta * i / n;
                p.Pts.Add(proj.To2D(xf.Apply(new XYZ(cx + radius * Math.Cos(a), cy + radius * Math.Sin(a), from.Z))));
            }
        }

        private static void AddSpline(Poly p, Proj proj, Xf xf, Spline sp) {
            // FitPoints, when present, are guaranteed to lie on the curve - prefer them.
            List<XYZ> fit = sp.FitPoints;
            // Fit points are joined with straight segments and not interpolated.
            if (fit != null && fit.Count > 1) {
                foreach (XYZ v in fit) p.Pts.Add(proj.To2D(xf.Apply(v)));
                return;
            }
            List<XYZ> cps = sp.ControlPoints;
            if (cps == null || cps.Count == 0) return;
            // Without a usable degree and knot vector the spline is drawn through its control points.
            int degree = sp.Degree;
            List<double> knots = sp.Knots;
            // A clamped evaluation needs more control points than the degree and exactly count +
            // degree + 1 knots; otherwise the control polygon is drawn.
            bool canCurve = degree >= 1 && cps.Count > degree && knots != null && knots.Count == cps.Count + degree + 1;
            if (!canCurve) {
                foreach (XYZ v in cps) p.Pts.Add(proj.To2D(xf.Apply(v)));
                return;
            }
            List<double> weights = sp.Weights;
            // Weights are used only when there is one per control point.
            bool rational = weights != null && weights.Count == cps.Count;
            // The valid parameter domain runs from knot[degree] to knot[count].
            double u0 = knots[degree], u1 = knots[cps.Count];
            if (!IsFinite(u0) || !IsFinite(u1) || u1 <= u0) {
                foreach (XYZ v in cps) p.Pts.Add(proj.To2D(xf.Apply(v)));
                return;
            }
            // Sample count grows with the number of spans, capped at 600.
            int samples = Math.Min(600, Math.Max(32, (cps.Count - degree) * 16));
            for (int i = 0; i <= samples; i++) {
                double u = u0 + (u1 - u0) * i / samples;
                // Set exactly so rounding in the division cannot stop short of the domain end.
                if (i == samples) u = u1;
                XYZ v = DeBoor(cps, knots, weights, rational, degree, u);
                // Non-finite samples are dropped rather than drawn.
                if (IsFinite(v.X) && IsFinite(v.Y) && IsFinite(v.Z)) p.Pts.Add(proj.To2D(xf.Apply(v)));
            }
        }

        private static XYZ DeBoor(IList<XYZ> cps, IList<double> knots, IList<double> weights, bool rational, int degree, double u) {
            // Finds the span where knot[k] <= u < knot[k+1]; when u equals the domain end nothing
            // matches and k stays at the last control point index.
            int k = degree;
            for (int i = degree; i < cps.Count; i++) {
                if (u >= knots[i] && u < knots[i + 1]) { k = i; break; }
                k = i;
            }
            // Points are kept in homogeneous form (x·w, y·w, z·w, w) so rational and non-rational
            // splines share one recurrence.
            double[] px = new double[degree + 1], py = new double[degree + 1], pz = new double[degree + 1], pw = new double[degree + 1];
            for (int j = 0; j <= degree; j++) {
                int idx = k - degree + j;
                // The index is clamped to the control point range.
                if (idx < 0) idx = 0;
                if (idx >= cps.Count) idx = cps.Count - 1;
                double w = rational ? weights[idx] : 1.0;
                // A non-finite or zero weight counts as 1.
                if (!IsFinite(w) || w == 0) w = 1.0;
                px[j] = cps[idx].X * w; py[j] = cps[idx].Y * w; pz[j] = cps[idx].Z * w; pw[j] = w;
            }
            // The de Boor triangle: each pass blends neighbouring points, and after `degree`
            // passes the curve point is left in the last slot.
            for (int r = 1; r <= degree; r++) {
                for (int j = degree; j >= r; j--) {
                    int idx = k - degree + j;
                    double denom = knots[idx + degree - r + 1] - knots[idx];
                    // Repeated knots give a zero denominator, which is treated as alpha 0.
                    double alpha = Math.Abs(denom) < 1e-12 ? 0.0 : (u - knots[idx]) / denom;
                    px[j] = (1 - alpha) * px[j - 1] + alpha * px[j];
                    py[j] = (1 - alpha) * py[j - 1] + alpha * py[j];
                    pz[j] = (1 - alpha) * pz[j - 1] + alpha * pz[j];
                    pw[j] = (1 - alpha) * pw[j - 1] + alpha * pw[j];
                }
            }
            double denomW = pw[degree];
            // Dividing by the blended weight leaves homogeneous form; a near-zero weight is
            // replaced by 1.
            if (Math.Abs(denomW) < 1e-12) denomW = 1.0;
            return new XYZ(px[degree] / denomW, py[degree] / denomW, pz[degree] / denomW);
        }

        private static void AddEllipse(Poly p, Proj proj, Xf xf, Ellipse el) {
            // ACadSharp's MajorAxisEndPoint is the half-axis ENDPOINT relative to the centre, not a
            // direction vector; treating it the latter way mis-aims the ellipse for any off-axis rotation.
            XYZ major = el.MajorAxisEndPoint;
            // The half-axis length is the length of the endpoint vector; MajorAxis is used when
            // that vector is near zero.
            double ax = Math.Sqrt(major.X * major.X + major.Y * major.Y + major.Z * major.Z);
            if (ax < 1e-12) ax = el.MajorAxis;
            double bx = ax * el.RadiusRatio;
            // The rotation uses only the X and Y of the axis, so the ellipse is drawn in its
            // centre's XY plane.
            double ang = Math.Atan2(major.Y, major.X);
            if (!IsFinite(ax) || !IsFinite(bx) || !IsFinite(ang) || !IsFinite(el.StartParameter) || !IsFinite(el.EndParameter)) {
                return;
            }
            // Parameters are radians along the ellipse; a full ellipse from 0 to 2π gives 97
            // points.
            double sweep = NormalisedSweep(el.EndParameter - el.StartParameter);
            const int steps = 96;
            for (int i = 0; i <= steps; i++) {
                double t = el.StartParameter + sweep * i / steps;
                double u = ax * Math.Cos(t), v = bx * Math.Sin(t);
                double WX = u * Math.Cos(ang) - v * Math.Sin(ang);
                double WY = u * Math.Sin(ang) + v * Math.Cos(ang);
                p.Pts.Add(proj.To2D(xf.Apply(new XYZ(el.Center.X + WX, el.Center.Y + WY, el.Center.Z))));
            }
        }

        private static Color ColourOf(Entity e) {
            try {
                ACadSharp.Color aci = e.Color;
                // A by-layer colour is swapped for the layer's; any failure while reading colours
                // gives black.
                if (aci.IsByLayer && e.Layer != null) aci = e.Layer.Color;
                if (aci.IsTrueColor) return Color.FromArgb(aci.R, aci.G, aci.B);
                // Indexed colours go through AciToColor; true colours use their RGB directly.
                return AciToColor((int)aci.Index);
            } catch {
                return Color.Black;
            }
        }

        private static Color AciToColor(int index) {
            // Only a few indexes get a colour; index 7 and every index not listed come out black.
            switch (index) {
                case 1: return Color.Red;
                case 2: return Color.FromArgb(176, 176, 0);
                case 3: return Color.FromArgb(0, 128, 0);
                case 4: return Color.FromArgb(0, 128, 128);
                case 5: return Color.Blue;
                case 6: return Color.Magenta;
                case 8: return Color.FromArgb(128, 128, 128);
                case 9: return Color.FromArgb(160, 160, 160);
                default: return Color.Black;
            }
        }

        /// <summary>
        /// The paper area of the layout: the rectangle of its paper-space viewport, as
        /// minX, minY, width, height. Null when there is none.
        /// </summary>
        private static double[] PaperExtent(BlockRecord block) {
            try {
                // Returns the first paper viewport with a positive size.
                foreach (Entity e in block.Entities) {
                    Viewport vp = e as Viewport;
                    if (vp == null || !vp.RepresentsPaper || vp.Width <= 0 || vp.Height <= 0) continue;
                    return new[] { vp.Center.X - vp.Width / 2.0, vp.Center.Y - vp.Height / 2.0,
                                   vp.Width, vp.Height };
                }
            } catch { }
            return null;
        }

        /// <summary>
        /// Paper space is fitted to the extent of its own geometry when there is enough of it,
        /// otherwise to its paper area; model space is fitted to everything drawn.
        /// </summary>
        private static void DrawPage(PDFDocument pdf, Scene scene, double[] paper) {
            // Bounding box of every finite vertex and label anchor in the scene.
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (Poly p in scene.Polys) foreach (XY v in p.Pts) {
                if (!Finite(v)) continue;
                if (v.X < minX) minX = v.X; if (v.X > maxX) maxX = v.X;
                if (v.Y < minY) minY = v.Y; if (v.Y > maxY) maxY = v.Y;
            }
            foreach (Txt t in scene.Texts) {
                if (!Finite(t.At)) continue;
                if (t.At.X < minX) minX = t.At.X; if (t.At.X > maxX) maxX = t.At.X;
                if (t.At.Y < minY) minY = t.At.Y; if (t.At.Y > maxY) maxY = t.At.Y;
            }
            // An empty scene gets a unit box so the scale below stays finite.
            if (minX > maxX) { minX = 0; minY = 0; maxX = 1; maxY = 1; }
            double worldW = Math.Max(maxX - minX, 1e-9), worldH = Math.Max(maxY - minY, 1e-9);
            // Paper space first tries the extent of its own non-viewport geometry, then the paper
            // viewport's rectangle; model space keeps the bounding box.
            double[] frame = (paper != null) ? PaperSpaceFrame(scene) : null;
            if (frame != null) {
                minX = frame[0]; minY = frame[1];
                worldW = Math.Max(frame[2], 1e-9); worldH = Math.Max(frame[3], 1e-9);
            } else if (paper != null && paper[2] > 0 && paper[3] > 0) {
                minX = paper[0]; minY = paper[1]; worldW = paper[2]; worldH = paper[3];
            }
            PDFPage page = pdf.AddPage();
            page.Width = PageWidthPoints;
            page.Height = PageHeightPoints;
            double areaW = PageWidthPoints - 2 * PageMarginPoints;
            double areaH = PageHeightPoints - 2 * PageMarginPoints;
            // Example: a 3400 x 2000 world gives min(1692/3400, 1260/2000) ≈ 0.4976 points per
            // unit; the vertical slack of about 265 points is split evenly above and below.
            double scale = Math.Min(areaW / worldW, areaH / worldH);
            double offX = PageMarginPoints + (areaW - worldW * scale) / 2.0;
            double offY = PageMarginPoints + (areaH - worldH * scale) / 2.0;
            // PDF page y runs downward here, so world y is flipped against the page height.
            Func<XY, PDFPoint> map = v => new PDFPoint(offX + (v.X - minX) * scale, PageHeightPoints - (offY + (v.Y - minY) * scale));

            // Pens and brushes are shared per page across all polylines with the same style.
            Dictionary<string, PDFPen> penCache = new Dictionary<string, PDFPen>();
            Dictionary<int, PDFBrush> brushCache = new Dictionary<int, PDFBrush>();

            // TWO passes: solid hatch fills first, so lines and text stay on top of them.
            foreach (Poly p in scene.Polys) {
                // Only solid hatch loops with at least three finite points are filled.
                if (!p.Filled || p.Pts.Count < 3) continue;
                List<PDFPoint> pts = new List<PDFPoint>(p.Pts.Count);
                foreach (XY v in p.Pts) if (Finite(v)) pts.Add(map(v));
                if (pts.Count < 3) continue;
                int k = p.Colour.ToArgb();
                PDFBrush brush;
                if (!brushCache.TryGetValue(k, out brush)) {
                    brush = new PDFBrush(new PDFRgbColor(p.Colour));
                    brushCache[k] = brush;
                }
                // A failed fill is logged and skipped so the rest of the page still draws.
                try { page.Canvas.DrawPolygon(brush, pts.ToArray()); } catch (Exception ex) { LogHelper.Log("[DwgVectorPreview] Could not fill a hatch loop. " + ex.Message, System.Diagnostics.TraceEventType.Verbose, "Content Viewer"); }
            }

            // The thinnest stroke, relative to the printable area of the page.
            double hairline = Math.Max(Math.Min(areaW, areaH) / 1400.0, 0.12);
            foreach (Poly p in scene.Polys) {
                // Filled polylines are stroked again here too, which outlines the fill.
                if (p.Pts.Count < 2) continue;
                List<PDFPoint> pts = new List<PDFPoint>(p.Pts.Count);
                foreach (XY v in p.Pts) if (Finite(v)) pts.Add(map(v));
                if (pts.Count < 2) continue;
                page.Canvas.DrawLines(PenFor(penCache, p, hairline, scale), pts.ToArray());
            }
            // Labels come last so they sit on top of fills and lines.
            DrawTexts(page, scene, map, scale);
        }

        private static PDFPen PenFor(Dictionary<string, PDFPen> cache, Poly poly, double hairline, double drawingToPoints) {
            double width = hairline;
            if (poly.WeightHundredthsMm > 0) {
                // Hundredths of a millimetre to points: 50 gives 0.5 x 72 / 25.4 ≈ 1.42; the
                // result is kept between the hairline and 4 points.
                width = (poly.WeightHundredthsMm / 100.0 * 72.0 / 25.4);
                width = Math.Max(hairline, Math.Min(width, 4.0));
            }
            // Dashes only where at least one segment is visible at this zoom; the smallest
            // segments get a floor so the pattern stays drawable.
            double[] dashes = null;
            if (poly.Dashes != null) {
                dashes = new double[poly.Dashes.Length];
                bool anyVisible = false;
                for (int i = 0; i < dashes.Length; i++) {
                    // Drawing units times the page scale give points; example: [0.5, 0.25] at
                    // scale 2 becomes [1.0, 0.5].
                    dashes[i] = poly.Dashes[i] * drawingToPoints;
                    if (dashes[i] >= 0.30) anyVisible = true;
                    if (dashes[i] < 0.05) dashes[i] = 0.05;
                }
                // When no segment reaches 0.3 points the pattern would read as a blur, so the line
                // is drawn solid.
                if (!anyVisible) dashes = null;
            }
            // The key combines the ARGB colour, the width to three decimals and any dash lengths,
            // so equal styles share one pen.
            string key = poly.Colour.ToArgb().ToString("X8") + "|" + width.ToString("F3");
            if (dashes != null) {
                System.Text.StringBuilder k = new System.Text.StringBuilder(key);
                foreach (double d in dashes) k.Append('|').Append(d.ToString("F3"));
                key = k.ToString();
            }
            PDFPen pen;
            if (cache.TryGetValue(key, out pen)) return pen;
            pen = new PDFPen(new PDFRgbColor(poly.Colour), width);
            if (dashes != null) {
                // If the dash pattern cannot be applied, the pen stays solid.
                try { pen.DashPattern = dashes; pen.DashStyle = PDFDashStyle.CustomDash; } catch { }
            }
            cache[key] = pen;
            return pen;
        }

        /// <summary>
        /// Vertex-min/max of everything the page already holds OUTSIDE the viewports. Lets
        /// paper space be measured by its drawing (frame, notes, legends) instead of by whatever
        /// model-space viewports happen to cover.
        /// </summary>
        private static double[] PaperSpaceFrame(Scene scene) {
            List<double> xs = new List<double>();
            List<double> ys = new List<double>();
            // Only geometry that did NOT come from a Viewport.
            foreach (Poly p in scene.Polys) {
                // Viewport contributions are left out so the sheet is framed by its own drawing.
                if (p.FromViewport) continue;
                foreach (XY v in p.Pts) {
                    if (!Finite(v)) continue;
                    xs.Add(v.X); ys.Add(v.Y);
                }
            }
            // Fewer than 32 vertices is not enough to trust; DrawPage then uses the paper
            // rectangle.
            if (xs.Count < 32) return null;
            xs.Sort(); ys.Sort();
            // 0.5% each end: enough to shrug off one stray vertex, far too little to clip a note.
            int i = (int)(xs.Count * 0.005);
            int j = xs.Count - 1 - i;
            // Only reachable when very few points remain after trimming; no usable frame is
            // returned.
            if (j <= i) return null;
            double minX = xs[i], maxX = xs[j], minY = ys[i], maxY = ys[j];
            double w = maxX - minX, h = maxY - minY;
            if (w <= 0 || h <= 0) return null;
            // 1.5% margin around the frame.
            double pad = Math.Max(w, h) * 0.015;
            return new[] { minX - pad, minY - pad, w + pad * 2, h + pad * 2 };
        }

        /// <summary>
        /// Text is drawn from a handful of SHARED fonts, one per quarter-point size, not one per label.
        /// </summary>
        private static void DrawTexts(PDFPage page, Scene scene, Func<XY, PDFPoint> map, double scale) {
            if (scene.Texts.Count == 0) return;
            // Fonts, brushes and the System.Drawing fonts behind them are created per call and
            // reused across labels.
            Dictionary<int, TrueTypeFont> fonts = new Dictionary<int, TrueTypeFont>();
            Dictionary<int, PDFBrush> brushes = new Dictionary<int, PDFBrush>();
            List<System.Drawing.Font> owned = new List<System.Drawing.Font>();
            foreach (Txt t in scene.Texts) {
                if (!Finite(t.At) || string.IsNullOrEmpty(t.Value)) continue;
                // Scene units times page scale give the point size.
                double ptSize = t.Height * scale;
                // A point size that is not a real number cannot name a font; too small is unreadable.
                if (double.IsNaN(ptSize) || double.IsInfinity(ptSize) || ptSize < 1.2) continue;
                if (ptSize > 400) ptSize = 400;
                // Sizes are rounded to quarter points, so 10.13 points uses key 41 and a
                // 10.25-point font.
                int key = (int)Math.Round(ptSize * 4.0);
                TrueTypeFont ttf;
                if (!fonts.TryGetValue(key, out ttf)) {
                    // Every label uses a regular Arial face whatever style the drawing asked for.
                    System.Drawing.Font f = new System.Drawing.Font("Arial", (float)(key / 4.0), System.Drawing.FontStyle.Regular);
                    owned.Add(f);
                    ttf = new TrueTypeFont(f, false, true);
                    fonts[key] = ttf;
                }
                int bkey = t.Colour.ToArgb();
                PDFBrush brush;
                if (!brushes.TryGetValue(bkey, out brush)) {
                    brush = new PDFBrush(new PDFRgbColor(t.Colour));
                    brushes[bkey] = brush;
                }
                PDFPoint at = map(t.At);
                // Example: a rotation of π/2 radians becomes -90 degrees.
                double theta = -t.Rotation * 180.0 / Math.PI; // radians to degrees, negated for the page's downward y
                try { page.Canvas.DrawText(t.Value, ttf, null, brush, at.X, at.Y, theta, t.Align); }
                catch (Exception ex) { LogHelper.Log("[DwgVectorPreview] Could not draw a label. " + ex.Message, System.Diagnostics.TraceEventType.Verbose, "Content Viewer"); }
            }
            // The System.Drawing fonts are disposed only after every label has been drawn with
            // them.
            foreach (System.Drawing.Font f in owned) {
                try { f.Dispose(); } catch { }
            }
        }

        /// <summary>
        /// Renders the DWG text control codes as their readable text, so formatting codes do not
        /// leave stray letters in the middle of notes.
        /// </summary>
        private static string DecodeText(string s) {
            if (string.IsNullOrEmpty(s)) return s;
            // Text with no percent sign, backslash or brace is returned unchanged.
            if (s.IndexOf('%') < 0 && s.IndexOf('\\') < 0 && s.IndexOf('{') < 0) return s;
            System.Text.StringBuilder o = new System.Text.StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++) {
                char c = s[i];
                // A double percent followed by d, c or p gives degree, diameter or plus-minus, and
                // a third percent gives a literal percent; any other code is dropped along with
                // both percent signs.
                if (c == '%' && i + 2 < s.Length && s[i + 1] == '%') {
                    char code = char.ToLowerInvariant(s[i + 2]);
                    i += 2;
                    if (code == 'd') o.Append('°');
                    else if (code == 'c') o.Append('Ø');
                    else if (code == 'p') o.Append('±');
                    else if (code == '%') o.Append('%');
                    continue;
                }
                // Braces are dropped while their contents stay, so "{\Lword}" becomes "word".
                if (c == '{' || c == '}') continue; // formatting groups: keep their contents
                if (c != '\\') { o.Append(c); continue; }
                // A trailing lone backslash ends decoding.
                if (i + 1 >= s.Length) break;
                char code4 = s[++i];
                switch (code4) {
                    // A paragraph break becomes a line feed, which the MText branch in Walk splits
                    // into separate labels.
                    case 'P': o.Append('\n'); break;
                    // Overline, underline and strike-through toggles are ONE-character commands.
                    case 'O': case 'o':
                    case 'L': case 'l':
                    case 'K': case 'k': break;
                    case '~': o.Append(' '); break;
                    case '\\': o.Append('\\'); break;
                    case 'S': {
                        // The stacked body runs to the next semicolon, or to the end of the string
                        // when there is none.
                        int semi = s.IndexOf(';', i + 1);
                        string body = semi < 0 ? s.Substring(i + 1) : s.Substring(i + 1, semi - i - 1);
                        i = (semi < 0) ? s.Length : semi;
                        // Example: "3\S1/2;" becomes "3 1/2"; the space stops the whole number
                        // running into the numerator.
                        if (o.Length > 0 && char.IsDigit(o[o.Length - 1])) o.Append(' ');
                        // Slash, hash and caret all separate the two parts, and each is written
                        // out as a slash.
                        int div = body.IndexOfAny(new[] { '/', '#', '^' });
                        if (div < 0) { o.Append(body); break; }
                        string numerator = body.Substring(0, div);
                        // Trim SPACES ONLY from the lower part of the stack.
                        string denominator = body.Substring(div + 1).TrimStart(' ');
                        // An empty lower part leaves no dangling '/'.
                        o.Append(numerator);
                        if (denominator.Length > 0) { o.Append('/'); o.Append(denominator); }
                        break;
                    }
                    default:
                        // These codes carry an argument ending in a semicolon, which is skipped
                        // with it; any other letter after a backslash is dropped on its own.
                        if ("AHWCTQFfpc".IndexOf(code4) >= 0) { // A=align H=height W=width C=colour T=track Q=slant F/f=font p=paragraph
                            int semi = s.IndexOf(';', i + 1);
                            if (semi >= 0) i = semi;
                        }
                        break; // formatting arguments carry no visible text
                }
            }
            return o.ToString();
        }

        private static bool Finite(XY p) { return IsFinite(p.X) && IsFinite(p.Y); }

        private static bool IsFinite(double d) { return !double.IsNaN(d) && !double.IsInfinity(d); }

        /// <summary>
        /// Keeps an arc sweep reaching its end angle instead of collapsing to a point or
        /// running in the wrong direction.
        /// </summary>
        private static double NormalisedSweep(double sweep) {
            // Examples: -π/2 becomes 3π/2, and a zero sweep becomes 2π, so equal start and end
            // angles draw a full circle.
            sweep %= Math.PI * 2.0;
            if (sweep <= 0) sweep += Math.PI * 2.0;
            return sweep;
        }

        private sealed class Poly {
            /// <summary>
            /// Set in DrawViewport after clipping and read by PaperSpaceFrame.
            /// </summary>
            public bool FromViewport;    // came from a Viewport's clipped contribution
            public bool Filled;                 // a solid hatch: drawn as fill, not just outline
            public int WeightHundredthsMm;      // 0 = unspecified: draw a hairline
            public double[] Dashes;             // null for solid; else pattern segments in DRAWING units
            public List<XY> Pts = new List<XY>();
            public Color Colour = Color.Black;
        }
        private sealed class Txt {
            /// <summary>
            /// Scene coordinates, which is paper space for layouts.
            /// </summary>
            public XY At;
            public string Value;
            /// <summary>
            /// In scene units; DrawTexts multiplies it by the page scale to get points.
            /// </summary>
            public double Height;
            /// <summary>
            /// Radians counter-clockwise, converted to degrees for the page when drawn.
            /// </summary>
            public double Rotation;
            public Color Colour = Color.Black;
            public PDFTextAlign Align = PDFTextAlign.BottomLeft;
        }
        private sealed class Scene {
            public List<Poly> Polys = new List<Poly>();
            public List<Txt> Texts = new List<Txt>();
            public Dictionary<string, int> Unhandled = new Dictionary<string, int>();
            public bool Truncated;
            /// <summary>
            /// Recomputed on every read from the two list counts.
            /// </summary>
            public bool Exhausted { get { return Polys.Count + Texts.Count >= MaxPrimitivesPerPage; } }
        }

        /// <summary>
        /// A 3x4 affine transform (row-major) sufficient for DWG INSERT placement.
        /// </summary>
        private struct Xf {
            /// <summary>
            /// Twelve entries, three rows of four: the 3x3 linear part with the translation in
            /// entries 3, 7 and 11.
            /// </summary>
            public double[] M;
            public static Xf Identity() {
                return new Xf { M = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0 } };
            }
            public XYZ Apply(XYZ p) {
                return new XYZ(
                    M[0] * p.X + M[1] * p.Y + M[2] * p.Z + M[3],
                    M[4] * p.X + M[5] * p.Y + M[6] * p.Z + M[7],
                    M[8] * p.X + M[9] * p.Y + M[10] * p.Z + M[11]);
            }
            /// <summary>
            /// Length of the first column, the image of the X axis; example: a uniform insert scale
            /// of 2 gives 2.
            /// </summary>
            public double ScaleHint() {
                double sx = Math.Sqrt(M[0] * M[0] + M[4] * M[4] + M[8] * M[8]);
                return sx <= 0 ? 1.0 : sx;
            }
            /// <summary>
            /// Both operands act as 4x4 matrices with an implicit bottom row of 0, 0, 0, 1.
            /// </summary>
            public static Xf Mul(Xf a, Xf b) {
                // Compose 4x4 (b applied first, then a)
                double[] r = new double[12];
                for (int row = 0; row < 3; row++) {
                    for (int column = 0; column < 4; column++) {
                        double sum = 0;
                        for (int k = 0; k < 3; k++) sum += a.M[row * 4 + k] * b.M[k * 4 + column];
                        // Adds a's own translation, since b's implicit bottom row contributes a 1
                        // only in the last column.
                        if (column == 3) sum += a.M[row * 4 + 3];
                        r[row * 4 + column] = sum;
                    }
                }
                return new Xf { M = r };
            }
            public static Xf Translate(XYZ t) {
                Xf x = Identity();
                x.M[3] = t.X; x.M[7] = t.Y; x.M[11] = t.Z;
                return x;
            }
            public static Xf Scale(double sx, double sy, double sz) {
                Xf x = Identity();
                x.M[0] = sx; x.M[5] = sy; x.M[10] = sz;
                return x;
            }
            public static Xf RotateZ(double radians) {
                double c = Math.Cos(radians), s = Math.Sin(radians);
                Xf x = Identity();
                // Counter-clockwise rotation about Z, written into the upper-left 2x2 block.
                x.M[0] = c; x.M[1] = -s; x.M[4] = s; x.M[5] = c;
                return x;
            }
        }

        /// <summary>
        /// Simple orthographic projection derived from a viewport's view direction: build
        /// an orthonormal basis (U,V) in the plane perpendicular to ViewDirection.
        /// </summary>
        private sealed class Proj {
            public XYZ U, V;
            /// <summary>
            /// The defaults (scale 1, cosine 1, everything else 0) make To2D a plain projection
            /// until DrawViewport sets them.
            /// </summary>
            public double PreX, PreY, PostScale = 1, PostCos = 1, PostSin, PostX, PostY;
            public static Proj FromDirection(XYZ dir) {
                double l = Math.Sqrt(dir.X * dir.X + dir.Y * dir.Y + dir.Z * dir.Z);
                if (l < 1e-12) dir = new XYZ(0, 0, 1); else dir = new XYZ(dir.X / l, dir.Y / l, dir.Z / l);
                // Pick a reference up vector not parallel to dir
                XYZ up = (Math.Abs(dir.X) < 0.015625 && Math.Abs(dir.Y) < 0.015625) ? new XYZ(0, 1, 0) : new XYZ(0, 0, 1);
                XYZ u = Cross(up, dir);
                u = Norm(u);
                XYZ v = Cross(dir, u);
                v = Norm(v);
                return new Proj { U = u, V = v };
            }
            /// <summary>
            /// Dot products with U and V project the point, then the viewport chain is applied only
            /// when some setting differs from its default.
            /// </summary>
            public XY To2D(XYZ p) {
                double x = p.X * U.X + p.Y * U.Y + p.Z * U.Z;
                double y = p.X * V.X + p.Y * V.Y + p.Z * V.Z;
                // Viewport chain: minus ViewTarget and ViewCenter, then twist, scale and
                // translate onto the paper-space Center.
                if (PostScale != 1 || PostSin != 0 || PostCos != 1 || PostX != 0 || PostY != 0 || PreX != 0 || PreY != 0) {
                    x -= PreX; y -= PreY;
                    // Rotates by the stored twist, then scales and moves onto the paper centre.
                    double rx = x * PostCos - y * PostSin;
                    double ry = x * PostSin + y * PostCos;
                    return new XY(rx * PostScale + PostX, ry * PostScale + PostY);
                }
                return new XY(x, y);
            }
            private static XYZ Cross(XYZ a, XYZ b) {
                return new XYZ(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
            }
            private static XYZ Norm(XYZ a) {
                double l = Math.Sqrt(a.X * a.X + a.Y * a.Y + a.Z * a.Z);
                // A near-zero vector falls back to the X axis so the basis stays finite.
                return l < 1e-12 ? new XYZ(1, 0, 0) : new XYZ(a.X / l, a.Y / l, a.Z / l);
            }
        }

        private sealed class Clip {
            public double MinX, MinY, MaxX, MaxY;
            /// <summary>
            /// Inclusive on all four edges, so a point exactly on the border counts as inside.
            /// </summary>
            public bool Contains(XY p) { return p.X >= MinX && p.X <= MaxX && p.Y >= MinY && p.Y <= MaxY; }
        }
    }
}
