using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NXOpen;
using NXOpen.Annotations;
using UGmeetsCATIA;
using Xunit;

namespace DraftingCommonTests
{
    // The host's session is shared, so every test lives in this class and they run one at a time.
    public class DraftingCommonTests
    {
        /// <summary>
        /// Session is a static singleton, so every test instance gets the same work part and must
        /// reset it.
        /// </summary>
        private readonly Part part = Session.GetSession().Parts.Work;
        private readonly StringWriter output = new StringWriter();

        public DraftingCommonTests()
        {
            part.Objects.Clear();
            UI.GetUI().SelectionManager.ClearGlobalSelectionList();
            // Output is captured for the stub message box and circle text; empty input makes any
            // pick read end of input and cancel instead of waiting.
            Console.SetOut(output);
            Console.SetIn(new StringReader(""));
        }

        /// <summary>
        /// Appends in call order, which is the order the part's collections enumerate.
        /// </summary>
        private T Put<T>(T annotation, double x, double y, string name = "") where T : Annotation
        {
            annotation.AnnotationOrigin = new Point3d(x, y, 0);
            annotation.SetName(name);
            part.Objects.Add(annotation);
            return annotation;
        }

        private IdSymbol Balloon(string name, string text, double x = 0, double y = 0)
        {
            return Put(new IdSymbol { UpperText = text }, x, y, name);
        }

        private Note AddNote(string name, double x, params string[] lines)
        {
            Note note = Put(new Note(), x, 0, name);
            note.SetText(lines);
            return note;
        }

        /// <summary>
        /// Each balloon as "name:text@x,y", e.g. "B1:1@17,5".
        /// </summary>
        private string[] Balloons()
        {
            return part.Annotations.IdSymbols.Select(b => b.Name + ":" + b.UpperText + "@" + b.AnnotationOrigin.X + "," + b.AnnotationOrigin.Y).ToArray();
        }

        private string[] Notes()
        {
            return part.Notes.Select(n => n.Name + "@" + n.AnnotationOrigin.X + "," + n.AnnotationOrigin.Y + ":" + string.Join("|", n.Text)).ToArray();
        }

        /// <summary>
        /// Runs the call while a timer clicks the given buttons, one a message box, and returns
        /// the boxes' captions.
        /// </summary>
        private static List<string> Answering(Action call, params string[] buttons)
        {
            var captions = new List<string>();
            var answers = new Queue<string>(buttons);
            // A Windows Forms timer ticks on this thread's message loop, so it runs only while
            // call() pumps messages, as a modal box does. On each tick the last visible form is
            // answered only if it has a button whose text is the next expected answer; otherwise
            // nothing is clicked, and a box without such a button stays open.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                    Button button = box?.Controls.OfType<Button>().FirstOrDefault(b => answers.Count > 0 && b.Text == answers.Peek());
                    if (button != null)
                    {
                        captions.Add(box.Text);
                        answers.Dequeue();
                        button.PerformClick();
                    }
                };
                timer.Start();
                call();
            }
            // Every expected answer must have been used, so a box that never appeared fails the
            // test.
            Assert.Empty(answers);
            return captions;
        }

        [Fact]
        public void SelectAllPreNameIdReturnsAndSelectsThePrefixBalloons()
        {
            IdSymbol first = Balloon("B1", "1");
            IdSymbol second = Balloon("B2", "2");
            Balloon("C1", "7");

            List<string> numbers;
            List<TaggedObject> found = DraftingCommon.SelectAllPreNameId("B", out numbers);

            // C1 has another prefix, so only B1 and B2 are returned, and the numbers are their
            // upper texts.
            Assert.Equal(new TaggedObject[] { first, second }, found);
            Assert.Equal(new[] { "1", "2" }, numbers);
            Assert.Equal(found, UI.GetUI().SelectionManager.Selected);
        }

        [Fact]
        public void DelAllPreNameIdDeletesOnlyThePrefixBalloons()
        {
            Balloon("B1", "1");
            Balloon("B2", "2");
            IdSymbol other = Balloon("C1", "1");

            DraftingCommon.DelAllPreNameId("B");

            Assert.Equal(new[] { other }, part.Annotations.IdSymbols);
        }

        [Fact]
        public void AutoNumberingPutsOneBalloonBesideEachAnnotationInOrder()
        {
            // B9 is gone afterwards, so the prefix's old balloons are removed; the new ones come
            // in dimension, surface finish, GDT, weld order, not insertion order, each 7 to the
            // right of its annotation: (10, 5) gives B1 at (17, 5).
            Balloon("B9", "9");
            Put(new Weld(), 40, 0);
            Put(new Gdt(), 30, 0);
            Put(new DraftingSurfaceFinish(), 20, 0);
            Put(new Dimension(), 10, 5);

            List<string> captions = Answering(() => DraftingCommon.AutoNumbering("B", "Square", 5), "Yes", "OK");

            Assert.Equal(new[] { "Confirm", "Finished" }, captions);
            Assert.Equal(new[] { "B1:1@17,5", "B2:2@27,0", "B3:3@37,0", "B4:4@47,0" }, Balloons());
            Assert.All(part.Annotations.IdSymbols, b => Assert.Equal(IdSymbolBuilder.SymbolTypes.Square, b.Type));
            Assert.All(part.Annotations.IdSymbols, b => Assert.Equal(5, b.Size));
        }

        [Fact]
        public void AutoNumberingStopsOnNoAndReportsAnUnknownSymbolType()
        {
            Balloon("B1", "1");
            Put(new Dimension(), 0, 0);

            // Answering No to Confirm leaves B1 as it was.
            Answering(() => DraftingCommon.AutoNumbering("B", "Circle", 5), "No");
            Assert.Equal(new[] { "B1:1@0,0" }, Balloons());

            // With the unknown type "Cloud", B1 is still deleted after Yes, an error box is shown,
            // and no balloon is made.
            List<string> captions = Answering(() => DraftingCommon.AutoNumbering("B", "Cloud", 5), "Yes", "OK", "OK");
            Assert.Equal(new[] { "Confirm", "Sorry, something went wrong", "Finished" }, captions);
            Assert.Empty(part.Annotations.IdSymbols);
        }

        [Fact]
        public void ManualNumberingPlacesABalloonAtEachPickUntilCancelled()
        {
            // Picks (1, 2) and (3, 4, 0), then the empty line cancels, so "5 6" is never read.
            Console.SetIn(new StringReader("1 2\n3 4 0\n\n5 6\n"));

            DraftingCommon.ManualNumbering("B", 7, "Circle", 3);

            Assert.Equal(new[] { "B7:7@1,2", "B8:8@3,4" }, Balloons());
            Assert.Contains("Circle at 3 4 0, radius 3", output.ToString());
        }

        [Fact]
        public void GetNumberInfoListListsDuplicatesAndMissingNumbers()
        {
            Balloon("B1", "3");
            Balloon("B2", "1");
            Balloon("B3", "3");

            List<string> duplicates, missing;
            int count, highest;
            List<string> list = DraftingCommon.GetNumberInfoList("B", out duplicates, out missing, out count, out highest);

            // Texts 3, 1, 3: each number from 1 to the highest once, with "2, 0 times" after the
            // missing 2 and "3, 1 times" for the one extra 3; count is the 3 balloons.
            Assert.Equal(new[] { "1", "2, 0 times", "3", "3, 1 times" }, list);
            Assert.Equal(new[] { "3" }, duplicates);
            Assert.Equal(new[] { "2" }, missing);
            Assert.Equal(3, count);
            Assert.Equal(3, highest);
            // Unlike SelectAllPreNameId, this call leaves the selection empty.
            Assert.Empty(UI.GetUI().SelectionManager.Selected);
        }

        [Fact]
        public void GetNumberInfoListWithoutBalloonsGivesZero()
        {
            Balloon("C1", "4");

            List<string> duplicates, missing;
            int count, highest;
            List<string> list = DraftingCommon.GetNumberInfoList("B", out duplicates, out missing, out count, out highest);

            Assert.Empty(list);
            Assert.Equal(0, count);
            Assert.Equal(0, highest);
        }

        [Fact]
        public void SortRenumbersFromTheNearestToTheLastOne()
        {
            Balloon("B1", "1", 100, 0);
            Balloon("B2", "2", 0, 900);
            Balloon("B3", "3", 0, 500);

            // Only texts change: B2 at (0, 900) gets 1, B3 at (0, 500) gets 2 and B1 at (100, 0)
            // gets 3; B3 lies 400 from B2, B1 about 906.
            DraftingCommon.Sort("B");

            Assert.Equal(new[] { "B1:3@100,0", "B2:1@0,900", "B3:2@0,500" }, Balloons());
        }

        [Fact]
        public void AddNoteOnScreenPointPlacesANamedNoteAtThePickOrNoneWhenCancelled()
        {
            // The constructor's empty input cancels the pick, so no note is made.
            DraftingCommon.AddNoteOnScreenPoint("N", new[] { "a" });
            Assert.Empty(part.Objects);

            Console.SetIn(new StringReader("5 6\n"));
            DraftingCommon.AddNoteOnScreenPoint("N", new[] { "a", "b" });
            Assert.Equal(new[] { "N@5,6:a|b" }, Notes());
        }

        [Fact]
        public void ModifyOrCreateDimDesNoteRewritesEveryNoteOfTheNameOrPlacesOne()
        {
            AddNote("N", 0, "old");
            AddNote("M", 1, "other");
            AddNote("N", 2, "old");

            List<string> captions = Answering(() => DraftingCommon.ModifyOrCreateDimDesNote("N", new[] { "new" }), "OK");
            // Rewriting existing notes shows one Notification box for both and leaves M untouched.
            Assert.Equal(new[] { "Notification" }, captions);
            Assert.Equal(new[] { "N@0,0:new", "M@1,0:other", "N@2,0:new" }, Notes());

            Console.SetIn(new StringReader("7 8\n"));
            // No note named P exists, so the picked point (7, 8) places a new one.
            DraftingCommon.ModifyOrCreateDimDesNote("P", new[] { "placed" });
            Assert.Equal("P@7,8:placed", Notes().Last());
        }

        [Fact]
        public void DeleteDimDesNoteDeletesEveryNoteOfTheName()
        {
            AddNote("N", 0, "a");
            AddNote("M", 1, "b");
            AddNote("N", 2, "c");

            DraftingCommon.DeleteDimDesNote("N");

            Assert.Equal(new[] { "M@1,0:b" }, Notes());
        }

        [Fact]
        public void UpdateDimDesNoteWritesTheCountTheHighestAndTheMissingNumbers()
        {
            Balloon("B1", "1");
            Balloon("B2", "4");
            Balloon("B3", "2");
            AddNote("N", 0, "old");

            DraftingCommon.UpdateDimDesNote("B", "N");

            // Numbers 1, 4, 2: count 3, highest 4, and one missing number, 3, listed after the
            // count of missing ones; the note gets two lines.
            Assert.Equal(new[] { "N@0,0:Updated on 3 balloons, highest number 4.|Missing count: 1, 3, " }, Notes());
        }

        [Fact]
        public void UpdateDimDesNoteKeepsTheNoteOnDuplicatesAndDeletesItWithoutBalloons()
        {
            Balloon("B1", "1");
            Balloon("B2", "1");
            AddNote("N", 0, "old");

            DraftingCommon.UpdateDimDesNote("B", "N");
            Assert.Equal(new[] { "N@0,0:old" }, Notes());
            // Duplicate numbers keep the old note; the error goes through the stub message box,
            // which writes to the console.
            Assert.Contains("Balloon numbering error (Error)", output.ToString());

            DraftingCommon.DelAllPreNameId("B");
            DraftingCommon.UpdateDimDesNote("B", "N");
            // With no balloons left, the update deletes the note.
            Assert.Empty(Notes());
        }

        [Fact]
        public void UpdateDimDesNoteListsFifteenMissingNumbersThenTheSuffix()
        {
            Balloon("B1", "20");
            AddNote("N", 0, "old");

            DraftingCommon.UpdateDimDesNote("B", "N");

            // The only number is 20, so 19 are missing; the first fifteen are listed, then "and
            // more".
            Assert.EndsWith("Missing count: 19, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, and more", Notes().Single());
        }
    }
}
