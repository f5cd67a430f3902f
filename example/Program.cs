// Plays the host's part for the drafting library: opens a drawing from a text file into the
// stand-in's session, runs one drafting call on it and writes the drawing back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NXOpen;
using NXOpen.Annotations;
using UGmeetsCATIA;

namespace Example
{
    /// <summary>
    /// Lines that are empty or only spaces are skipped; the rest are added in file order, which is
    /// the order Part.Objects keeps and Write later saves.
    /// </summary>
    public static class Program
    {
        // The words that name each kind of object in a drawing file.
        private static readonly Dictionary<string, Type> kinds = new Dictionary<string, Type>
        {
            { "Dimension", typeof(Dimension) },
            { "SurfaceFinish", typeof(DraftingSurfaceFinish) },
            { "Gdt", typeof(Gdt) },
            { "Weld", typeof(Weld) },
            { "IdSymbol", typeof(IdSymbol) },
            { "Note", typeof(Note) }
        };

        [STAThread]
        public static int Main(string[] args)
        {
            // Three arguments are the least any call needs: the drawing file, the call's name and
            // its first argument; exit code 2 marks a usage error here and for an unknown call.
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: Example.exe DRAWING CALL ARGUMENTS...");
                return 2;
            }
            Part part = Session.GetSession().Parts.Work;
            foreach (string line in File.ReadAllLines(args[0]).Where(l => l.Trim() != ""))
            {
                part.Objects.Add(Read(line.Split(' ')));
            }

            // The call's own arguments: "Example.exe d.txt auto B Circle 5" gives a = { B, Circle,
            // 5 }.
            string[] a = args.Skip(2).ToArray();
            List<string> numbers, duplicates, missing;
            int count, highest;
            switch (args[1])
            {
                case "select":
                    DraftingCommon.SelectAllPreNameId(a[0], out numbers);
                    Console.WriteLine("Numbers: " + string.Join(", ", numbers));
                    // Prints the names of what the call left in the global selection, read from
                    // the selection rather than from the returned list.
                    Console.WriteLine("Selected: " + string.Join(", ", UI.GetUI().SelectionManager.Selected.Cast<NXObject>().Select(o => o.Name)));
                    break;
                case "delete":
                    DraftingCommon.DelAllPreNameId(a[0]);
                    break;
                case "auto":
                    DraftingCommon.AutoNumbering(a[0], a[1], int.Parse(a[2]));
                    break;
                case "manual":
                    // a[1] is the first number: with 7 the first balloon is B7 with text 7.
                    DraftingCommon.ManualNumbering(a[0], int.Parse(a[1]), a[2], int.Parse(a[3]));
                    break;
                case "check":
                    numbers = DraftingCommon.GetNumberInfoList(a[0], out duplicates, out missing, out count, out highest);
                    Console.WriteLine("List: " + string.Join("; ", numbers));
                    Console.WriteLine("Duplicates: " + string.Join(", ", duplicates));
                    Console.WriteLine("Missing: " + string.Join(", ", missing));
                    Console.WriteLine("Count: " + count + ", highest: " + highest);
                    break;
                case "sort":
                    DraftingCommon.Sort(a[0]);
                    break;
                case "note":
                    // Every word after the note's name becomes one line of its text.
                    DraftingCommon.AddNoteOnScreenPoint(a[0], a.Skip(1).ToArray());
                    break;
                case "setnote":
                    DraftingCommon.ModifyOrCreateDimDesNote(a[0], a.Skip(1).ToArray());
                    break;
                case "delnote":
                    DraftingCommon.DeleteDimDesNote(a[0]);
                    break;
                case "update":
                    DraftingCommon.UpdateDimDesNote(a[0], a[1]);
                    break;
                default:
                    Console.Error.WriteLine("unknown call: " + args[1]);
                    return 2;
            }

            // Saves every object the drawing holds after the call, so balloons and notes it added
            // are written and deleted ones dropped; the cast expects each object to be an
            // Annotation.
            string[] drawing = part.Objects.Select(o => Write((Annotation)o)).ToArray();
            File.WriteAllLines(args[0], drawing);
            Console.WriteLine(string.Join(Environment.NewLine, drawing));
            return 0;
        }

        /// <summary>
        /// Parses "IdSymbol NAME TEXT X Y", "Note NAME X Y LINES" with lines parted by '|', or
        /// "KIND X Y" for the other kinds; a kind not in kinds throws KeyNotFoundException, and Z
        /// is always 0.
        /// </summary>
        private static Annotation Read(string[] words)
        {
            var annotation = (Annotation)Activator.CreateInstance(kinds[words[0]]);
            // at is the index of X: "IdSymbol B1 3 10 5" gives at = 3 and origin (10, 5).
            int at = words[0] == "IdSymbol" ? 3 : words[0] == "Note" ? 2 : 1;
            annotation.AnnotationOrigin = new Point3d(double.Parse(words[at], CultureInfo.InvariantCulture), double.Parse(words[at + 1], CultureInfo.InvariantCulture), 0);
            // Only balloons and notes carry a name in the file.
            if (at > 1)
            {
                annotation.SetName(words[1]);
            }
            var idSymbol = annotation as IdSymbol;
            if (idSymbol != null)
            {
                idSymbol.UpperText = words[2];
            }
            var note = annotation as Note;
            if (note != null)
            {
                // Words from index 4 on are joined back with spaces before the split, so "Note N 0
                // 0 a b|c" gives the lines "a b" and "c".
                note.SetText(string.Join(" ", words.Skip(4)).Split('|'));
            }
            return annotation;
        }

        private static string Write(Annotation annotation)
        {
            // Reverse lookup by exact type gives the word Read takes back; numbers use the
            // invariant culture for the same reason.
            string kind = kinds.First(k => k.Value == annotation.GetType()).Key;
            string at = annotation.AnnotationOrigin.X.ToString(CultureInfo.InvariantCulture) + " " + annotation.AnnotationOrigin.Y.ToString(CultureInfo.InvariantCulture);
            var idSymbol = annotation as IdSymbol;
            if (idSymbol != null)
            {
                return kind + " " + idSymbol.Name + " " + idSymbol.UpperText + " " + at;
            }
            var note = annotation as Note;
            if (note != null)
            {
                return kind + " " + note.Name + " " + at + " " + string.Join("|", note.Text);
            }
            // Dimensions, finishes, GDTs and welds keep only kind and origin, so a name set on
            // them is not saved.
            return kind + " " + at;
        }
    }
}
