// Stand-in for the CAD host's core API (namespace NXOpen): the session, the open drawing, undo
// marks, updates, selection and message boxes, on an in-memory drawing. It is not the host.
using System;
using System.Collections.Generic;
using NXOpen.Annotations;

namespace NXOpen
{
    public enum Tag : uint
    {
        Null = 0
    }

    public struct Point3d
    {
        public double X;
        public double Y;
        public double Z;

        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public class TaggedObject
    {
        private static uint lastTag;

        public Tag Tag { get; } = (Tag)(++lastTag);
    }

    public class NXObject : TaggedObject
    {
        public string Name { get; private set; } = "";

        public void SetName(string name)
        {
            Name = name;
        }
    }

    public class View : NXObject
    {
    }

    public class ViewCollection
    {
        public View WorkView { get; } = new View();
    }

    public class Part
    {
        /// <summary>
        /// What the drawing holds, in the order it was put in.
        /// </summary>
        public List<NXObject> Objects { get; } = new List<NXObject>();
        public ViewCollection Views { get; } = new ViewCollection();
        public AnnotationManager Annotations => new AnnotationManager(this);
        public DimensionCollection Dimensions => new DimensionCollection(this);
        public ObjectCollection<Gdt> Gdts => new ObjectCollection<Gdt>(this);
        public NoteCollection Notes => new NoteCollection(this);
    }

    public class PartCollection
    {
        // One drawing is open, and it is both the work and the displayed part.
        public Part Work { get; } = new Part();
        public Part Display => Work;
    }

    public class Session
    {
        private static readonly Session theSession = new Session();
        private readonly HashSet<UndoMarkId> undoMarks = new HashSet<UndoMarkId>();
        private int lastMarkId;

        public enum MarkVisibility
        {
            Invisible,
            Visible
        }

        public enum UndoMarkId
        {
        }

        public static Session GetSession()
        {
            return theSession;
        }

        public PartCollection Parts { get; } = new PartCollection();
        public Update UpdateManager { get; } = new Update();

        public UndoMarkId SetUndoMark(MarkVisibility markVisibility, string name)
        {
            var markId = (UndoMarkId)(++lastMarkId);
            undoMarks.Add(markId);
            return markId;
        }

        public void DeleteUndoMark(UndoMarkId markId, string name)
        {
            undoMarks.Remove(markId);
        }
    }

    public class Update
    {
        private readonly List<TaggedObject> deleteList = new List<TaggedObject>();

        public void AddToDeleteList(TaggedObject taggedObject)
        {
            deleteList.Add(taggedObject);
        }

        public void AddObjectsToDeleteList(TaggedObject[] taggedObjects)
        {
            deleteList.AddRange(taggedObjects);
        }

        public void ClearDeleteList()
        {
            deleteList.Clear();
        }

        /// <summary>
        /// Removes the listed objects from the drawing and empties the list.
        /// </summary>
        public void DoUpdate(Session.UndoMarkId markId)
        {
            Session.GetSession().Parts.Work.Objects.RemoveAll(deleteList.Contains);
            deleteList.Clear();
        }
    }

    public class UI
    {
        private static readonly UI theUI = new UI();

        public static UI GetUI()
        {
            return theUI;
        }

        public Selection SelectionManager { get; } = new Selection();
        public NXMessageBox NXMessageBox { get; } = new NXMessageBox();
    }

    public class Selection
    {
        /// <summary>
        /// The global selection.
        /// </summary>
        public List<TaggedObject> Selected { get; } = new List<TaggedObject>();

        public void ClearGlobalSelectionList()
        {
            Selected.Clear();
        }

        public void RequestSelections(TaggedObject[] taggedObjects)
        {
            Selected.Clear();
            Selected.AddRange(taggedObjects);
        }
    }

    public class NXMessageBox
    {
        public enum DialogType
        {
            Error,
            Warning,
            Information
        }

        /// <summary>
        /// Writes the box on the console instead of showing it.
        /// </summary>
        public void Show(string title, DialogType type, string message)
        {
            Console.WriteLine(title + " (" + type + "): " + message);
        }
    }
}
