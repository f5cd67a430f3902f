// Stand-in for the CAD host's annotation API (namespace NXOpen.Annotations): the drawing's
// collections, balloons, notes and their builders, on the in-memory drawing. It is not the host.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace NXOpen.Annotations
{
    public enum AlignmentPosition
    {
        TopLeft,
        MidCenter
    }

    public enum StackAlignmentPosition
    {
        Above
    }

    public enum AssociativeOriginType
    {
        HorizontallyAligned
    }

    public class Annotation : NXObject
    {
        public Point3d AnnotationOrigin { get; set; }

        public struct AssociativeOriginData
        {
            public AssociativeOriginType OriginType;
            public Annotation HorizAnnotation;
            public AlignmentPosition HorizAlignmentPosition;
            public int DimensionLine;
            public AlignmentPosition OffsetAlignmentPosition;
            public double XOffsetFactor;
            public double YOffsetFactor;
            public StackAlignmentPosition StackAlignmentPosition;
        }
    }

    public class Dimension : Annotation
    {
    }

    public class DraftingSurfaceFinish : Annotation
    {
    }

    public class Gdt : Annotation
    {
    }

    public class Weld : Annotation
    {
    }

    public class IdSymbol : Annotation
    {
        public IdSymbolBuilder.SymbolTypes Type { get; set; }
        public double Size { get; set; }
        public string UpperText { get; set; } = "";
    }

    public class Note : Annotation
    {
        public string[] Text { get; private set; } = new string[0];

        public void SetText(string[] lines)
        {
            Text = lines.ToArray();
        }
    }

    /// <summary>
    /// The drawing's objects of one kind. A copy is walked, so a caller may delete while it walks.
    /// </summary>
    public class ObjectCollection<T> : IEnumerable<T> where T : NXObject
    {
        protected readonly Part part;

        internal ObjectCollection(Part part)
        {
            this.part = part;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return part.Objects.OfType<T>().ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class DimensionCollection : ObjectCollection<Dimension>
    {
        internal DimensionCollection(Part part) : base(part)
        {
        }
    }

    public class NoteCollection : ObjectCollection<Note>
    {
        internal NoteCollection(Part part) : base(part)
        {
        }
    }

    public class IdSymbolCollection : ObjectCollection<IdSymbol>
    {
        internal IdSymbolCollection(Part part) : base(part)
        {
        }

        public IdSymbolBuilder CreateIdSymbolBuilder(IdSymbol idSymbol)
        {
            return new IdSymbolBuilder(part, idSymbol);
        }
    }

    public class AnnotationManager
    {
        private readonly Part part;

        internal AnnotationManager(Part part)
        {
            this.part = part;
        }

        public IdSymbolCollection IdSymbols => new IdSymbolCollection(part);
        public ObjectCollection<DraftingSurfaceFinish> DraftingSurfaceFinishSymbols => new ObjectCollection<DraftingSurfaceFinish>(part);
        public ObjectCollection<Weld> Welds => new ObjectCollection<Weld>(part);

        /// <summary>
        /// Only new notes are built here, so the note given is not read.
        /// </summary>
        public DraftingNoteBuilder CreateDraftingNoteBuilder(Note note)
        {
            // NX Open edits the given note when one is passed; this stub builds a new note even
            // then.
            return new DraftingNoteBuilder(part);
        }
    }

    public class PlaneBuilder
    {
        public enum PlaneMethodType
        {
            XyPlane
        }

        public PlaneMethodType PlaneMethod { get; set; }
    }

    public class OriginPoint
    {
        public Point3d Value { get; internal set; }

        public void SetValue(TaggedObject selection, View view, Point3d point)
        {
            Value = point;
        }
    }

    /// <summary>
    /// The stand-in puts an annotation at the point given to Origin.SetValue; inferred and
    /// associative origins are taken and not modelled.
    /// </summary>
    public class OriginBuilder
    {
        public enum AlignmentPosition
        {
            TopLeft,
            MidCenter
        }

        public AlignmentPosition Anchor { get; set; }
        public PlaneBuilder Plane { get; } = new PlaneBuilder();
        public OriginPoint Origin { get; } = new OriginPoint();

        public void SetInferRelativeToGeometry(bool infer)
        {
        }

        public void SetAssociativeOrigin(Annotation.AssociativeOriginData associativeOrigin)
        {
        }
    }

    public class IdSymbolBuilder
    {
        private readonly Part part;
        private readonly IdSymbol idSymbol;

        public enum SymbolTypes
        {
            Circle,
            Square,
            Triangle,
            Hexagon
        }

        /// <summary>
        /// On null the builder makes a new balloon; on a balloon it starts from that balloon's values.
        /// </summary>
        internal IdSymbolBuilder(Part part, IdSymbol idSymbol)
        {
            this.part = part;
            this.idSymbol = idSymbol;
            if (idSymbol != null)
            {
                Type = idSymbol.Type;
                Size = idSymbol.Size;
                UpperText = idSymbol.UpperText;
                Origin.Origin.Value = idSymbol.AnnotationOrigin;
            }
        }

        public SymbolTypes Type { get; set; }
        public double Size { get; set; }
        public string UpperText { get; set; } = "";
        public OriginBuilder Origin { get; } = new OriginBuilder();

        public NXObject Commit()
        {
            IdSymbol result = idSymbol ?? new IdSymbol();
            result.Type = Type;
            result.Size = Size;
            result.UpperText = UpperText;
            result.AnnotationOrigin = Origin.Origin.Value;
            if (idSymbol == null)
            {
                part.Objects.Add(result);
            }
            return result;
        }

        /// <summary>
        /// Empty in this stub; in NX Open, Destroy frees the builder, which must not be used
        /// afterward.
        /// </summary>
        public void Destroy()
        {
        }
    }

    public class TextBlock
    {
        internal string[] Lines = new string[0];

        public void SetText(string[] lines)
        {
            Lines = lines;
        }
    }

    public class TextBuilder
    {
        public TextBlock TextBlock { get; } = new TextBlock();
    }

    public class DraftingNoteBuilder
    {
        private readonly Part part;

        internal DraftingNoteBuilder(Part part)
        {
            this.part = part;
        }

        public OriginBuilder Origin { get; } = new OriginBuilder();
        public TextBuilder Text { get; } = new TextBuilder();

        public NXObject Commit()
        {
            var note = new Note { AnnotationOrigin = Origin.Origin.Value };
            note.SetText(Text.TextBlock.Lines);
            part.Objects.Add(note);
            return note;
        }

        public void Destroy()
        {
        }
    }
}
