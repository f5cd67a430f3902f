/*
 * Static helpers for NX drafting that place, find, renumber and delete ID-symbol balloons marked
 * by a name prefix, and keep a summary note about them. AutoNumbering clears old balloons through
 * DelAllPreNameId, which finds them with SelectAllPreNameId, then places one balloon per
 * dimension, surface finish symbol, GDT and weld through Numbering. ManualNumbering feeds points
 * picked with SelectScreenPoint into NumberingAtPoint until the user stops picking.
 * GetNumberInfoList turns balloon texts into counts, duplicates and gaps, and UpdateDimDesNote
 * writes that summary into the named note. Each method fetches the session and work part itself,
 * so calls share only the part's objects and the global selection list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using NXOpen;
using NXOpen.Annotations;
using NXOpen.UF;


namespace UGmeetsCATIA
{
    public static class DraftingCommon
    {
/// <summary>
/// Returns every ID symbol in the work part whose name contains _preName as a substring, not only
/// as a prefix, and fills numberList with their upper texts in the same order, so numberList[k]
/// belongs to the k-th returned symbol. The matched symbols are left selected on screen. Any
/// exception shows a message and yields two empty lists, which callers see as a count of zero.
/// </summary>
public static List<TaggedObject> SelectAllPreNameId(string _preName, out List<string> numberList)
        {
            try
            {
                NXOpen.Session mySession = NXOpen.Session.GetSession();
                UFSession theUFSession = UFSession.GetUFSession();
                NXOpen.UI theUI = NXOpen.UI.GetUI();
                NXOpen.Part workPart = mySession.Parts.Work;

                // The selection is cleared first so that only the symbols matched below end up
                // selected.
                theUI.SelectionManager.ClearGlobalSelectionList();

                List<NXOpen.TaggedObject> myList = new List<NXOpen.TaggedObject>();

                IdSymbolCollection idSymbols1 = workPart.Annotations.IdSymbols;

                numberList = new List<string>();
                foreach (NXOpen.Annotations.IdSymbol idSymbol1 in idSymbols1)
                {
                    if (idSymbol1.Name.Contains(_preName))
                    {
                        myList.Add(idSymbol1);

                        // The builder is opened on the existing symbol only to read its upper
                        // text, and it is destroyed without a commit, so the symbol is not
                        // changed.
                        NXOpen.Annotations.IdSymbolBuilder idSymbolBuilder1 = workPart.Annotations.IdSymbols.CreateIdSymbolBuilder(idSymbol1);

                        numberList.Add(idSymbolBuilder1.UpperText);

                        idSymbolBuilder1.Destroy();
                    }
                }
                // This highlights the matches for the user; GetNumberInfoList and Sort clear the
                // selection again because they only need the list.
                theUI.SelectionManager.RequestSelections(myList.ToArray());

                return myList;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), UGmeetsCATIA.Properties.Resources.sorry);
                numberList = new List<string>();
                return new List<NXOpen.TaggedObject>();
            }
        }
        /// <summary>
        /// Deletes all ID symbols matched by SelectAllPreNameId in a single update. Errors are
        /// shown in a message box and are not passed to the caller.
        /// </summary>
        public static void DelAllPreNameId(string _preName)
        {
            try
            {
                NXOpen.Session mySession = NXOpen.Session.GetSession();
                UFSession theUFSession = UFSession.GetUFSession();
                NXOpen.UI theUI = NXOpen.UI.GetUI();
                NXOpen.Part workPart = mySession.Parts.Work;

                theUI.SelectionManager.ClearGlobalSelectionList();

                List<string> numberList;
                List<NXOpen.TaggedObject> myList = SelectAllPreNameId(_preName, out numberList);

                NXOpen.Update myUpdate = mySession.UpdateManager;
                // DoUpdate needs an undo mark; the mark is removed again once the deletion has
                // been applied.
                NXOpen.Session.UndoMarkId markId1 = mySession.SetUndoMark(NXOpen.Session.MarkVisibility.Visible, "Delete All");

                myUpdate.AddObjectsToDeleteList(myList.ToArray());
                myUpdate.DoUpdate(markId1);

                mySession.DeleteUndoMark(markId1, null);

                numberList.Clear();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), UGmeetsCATIA.Properties.Resources.sorry);
            }
        }

        /// <summary>
        /// Asks for confirmation, then replaces all prefix-matched balloons with a fresh set
        /// numbered from 1. The counter i runs on across all four collections, so numbers are
        /// unique across types: three dimensions and two welds give 1, 2, 3 and then 4, 5. The
        /// final message reports i, which is the number of annotations visited; a balloon that
        /// Numbering fails to create is still counted, because Numbering handles its own errors.
        /// </summary>
        public static void AutoNumbering(string _preName, string idType, int idSize)
        {
            var userMessage = UGmeetsCATIA.Properties.Resources.auto_numbering;
            if (MessageBox.Show(userMessage, UGmeetsCATIA.Properties.Resources.confirm, MessageBoxButtons.YesNo) ==
                DialogResult.No)
            {
                return;
            }

            NXOpen.Session mySession = NXOpen.Session.GetSession();
            UFSession theUFSession = UFSession.GetUFSession();
            NXOpen.UI theUI = NXOpen.UI.GetUI();
            NXOpen.Part workPart = mySession.Parts.Work;

            // Deleting first keeps reruns from stacking balloons, but it also removes any manually
            // placed balloon whose name contains the same prefix.
            DelAllPreNameId(_preName);

            // Dim Numbering:
            DimensionCollection dimensions1 = workPart.Dimensions;

            int i = 0;
            foreach (NXOpen.Annotations.Dimension dimension1 in dimensions1)
            {
                i = i + 1;
                Numbering(_preName, dimension1, i, idType, idSize);
            }

            foreach (NXOpen.Annotations.DraftingSurfaceFinish dr1 in workPart.Annotations.DraftingSurfaceFinishSymbols)
            {
                i = i + 1;
                Numbering(_preName, dr1, i, idType, idSize);
            }

            foreach (NXOpen.Annotations.Gdt gdt1 in workPart.Gdts)
            {
                i = i + 1;
                Numbering(_preName, gdt1, i, idType, idSize);
            }

            foreach (NXOpen.Annotations.Weld we1 in workPart.Annotations.Welds)
            {
                i = i + 1;
                Numbering(_preName, we1, i, idType, idSize);
            }

            MessageBox.Show(UGmeetsCATIA.Properties.Resources.succeeded + i.ToString() + UGmeetsCATIA.Properties.Resources.times, UGmeetsCATIA.Properties.Resources.finished, MessageBoxButtons.OK);
        }
        
        /// <summary>
        /// Places balloons at user-picked points, starting at number i and going up by one for each
        /// accepted pick. The loop ends only through the return when SelectScreenPoint yields null,
        /// because the while test is always true after a successful pick.
        /// </summary>
        public static void ManualNumbering(string _preName, int i, string idType,int idSize)
        {
            NXOpen.Session mySession = NXOpen.Session.GetSession();
            UFSession theUFSession = UFSession.GetUFSession();
            NXOpen.UI theUI = NXOpen.UI.GetUI();
            NXOpen.Part workPart = mySession.Parts.Work;

            double[] interestPoint;
            do
            {
                interestPoint = SelectScreenPoint();
                if (interestPoint == null)
                {
                    return;
                }

                NXOpen.Point3d orig = new NXOpen.Point3d(interestPoint[0], interestPoint[1], interestPoint[2]);
                NumberingAtPoint(_preName, orig, i, idType, idSize);
                i = i + 1;
            } while (interestPoint != null);
        }
        
        /// <summary>
        /// Creates one new balloon tied to myAnnotation; passing a null symbol to
        /// CreateIdSymbolBuilder makes the builder create a new object instead of editing one. The
        /// balloon is named _preName plus its number, which is how SelectAllPreNameId finds it
        /// again. Any failure shows a message and leaves no named balloon.
        /// </summary>
        private static void Numbering(string _preName, Annotation myAnnotation, int i, string idType, int idSize)
        {
            try
            {
                NXOpen.Session mySession = NXOpen.Session.GetSession();
                UFSession theUFSession = UFSession.GetUFSession();
                NXOpen.UI theUI = NXOpen.UI.GetUI();
                NXOpen.Part workPart = mySession.Parts.Work;

                // ----------------------------------------------
                //   Menu: Insert->Annotation->Id Symbol...
                // ----------------------------------------------
                NXOpen.Annotations.IdSymbol idSymbol = null;
                
                NXOpen.Annotations.IdSymbolBuilder idSymbolBuilder1;
                idSymbolBuilder1 = workPart.Annotations.IdSymbols.CreateIdSymbolBuilder(idSymbol);

                idSymbolBuilder1.Origin.SetInferRelativeToGeometry(true);

                // Enum.Parse matches idType to a symbol type name case-sensitively and throws for
                // an unknown name, which lands in the catch block before anything is committed.
                idSymbolBuilder1.Type = (NXOpen.Annotations.IdSymbolBuilder.SymbolTypes)System.Enum.Parse(typeof(NXOpen.Annotations.IdSymbolBuilder.SymbolTypes), idType);
                idSymbolBuilder1.Origin.Anchor = NXOpen.Annotations.OriginBuilder.AlignmentPosition.MidCenter;
                idSymbolBuilder1.Size = idSize; // size
                idSymbolBuilder1.UpperText = i.ToString(); // label
                idSymbolBuilder1.Origin.Plane.PlaneMethod = NXOpen.Annotations.PlaneBuilder.PlaneMethodType.XyPlane;

                // The associative origin aligns the balloon horizontally with the annotation's
                // mid-center and stacks it above, so the balloon follows the annotation when it
                // moves.
                NXOpen.Annotations.Annotation.AssociativeOriginData assocOriginData1 = new NXOpen.Annotations.Annotation.AssociativeOriginData();
                assocOriginData1.OriginType = NXOpen.Annotations.AssociativeOriginType.HorizontallyAligned;
                assocOriginData1.HorizAnnotation = myAnnotation;
                assocOriginData1.HorizAlignmentPosition = NXOpen.Annotations.AlignmentPosition.MidCenter;
                assocOriginData1.DimensionLine = 0;
                assocOriginData1.OffsetAlignmentPosition = NXOpen.Annotations.AlignmentPosition.TopLeft;
                assocOriginData1.XOffsetFactor = 0.0; // Decrease to move ID Symbol left, increase to move right, can be negative
                assocOriginData1.YOffsetFactor = 0.0; // Decrease to move ID Symbol up, increase to move down, can be negative
                assocOriginData1.StackAlignmentPosition = NXOpen.Annotations.StackAlignmentPosition.Above;
                idSymbolBuilder1.Origin.SetAssociativeOrigin(assocOriginData1);

                NXOpen.Point3d myPoint = myAnnotation.AnnotationOrigin;
                // The base point is the annotation origin shifted along X by 2 plus the symbol
                // size; an origin X of 50 with idSize 5 gives 57.
                myPoint.X = myPoint.X + 2.0 + idSize;
                idSymbolBuilder1.Origin.Origin.SetValue(null, null, myPoint);

                idSymbol = (NXOpen.Annotations.IdSymbol)idSymbolBuilder1.Commit();

                // Destroying the builder after the commit frees the builder only; the committed
                // symbol stays in the part.
                idSymbolBuilder1.Destroy();

                // The name is set only after a successful commit, so a failed commit leaves no
                // object carrying the prefix.
                idSymbol.SetName(_preName + i.ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), UGmeetsCATIA.Properties.Resources.sorry);
            }
        }
        /// <summary>
        /// Works like Numbering but puts the balloon at a fixed model point with no associative
        /// origin, so it is not tied to any annotation.
        /// </summary>
        private static void NumberingAtPoint(string _preName, NXOpen.Point3d point1, int i, string idType, int idSize)
        {
            try
            {
                NXOpen.Session mySession = NXOpen.Session.GetSession();
                UFSession theUFSession = UFSession.GetUFSession();
                NXOpen.UI theUI = NXOpen.UI.GetUI();
                NXOpen.Part workPart = mySession.Parts.Work;

                // Menu: Insert->Annotation->Id Symbol...
                NXOpen.Annotations.IdSymbol idSymbol = null;

                NXOpen.Annotations.IdSymbolBuilder idSymbolBuilder1;
                idSymbolBuilder1 = workPart.Annotations.IdSymbols.CreateIdSymbolBuilder(idSymbol);

                idSymbolBuilder1.Type = (NXOpen.Annotations.IdSymbolBuilder.SymbolTypes)System.Enum.Parse(typeof(NXOpen.Annotations.IdSymbolBuilder.SymbolTypes), idType);
                idSymbolBuilder1.Origin.Anchor = NXOpen.Annotations.OriginBuilder.AlignmentPosition.MidCenter;
                idSymbolBuilder1.Size = idSize;
                idSymbolBuilder1.UpperText = i.ToString();
                idSymbolBuilder1.Origin.Plane.PlaneMethod = NXOpen.Annotations.PlaneBuilder.PlaneMethodType.XyPlane;

                idSymbolBuilder1.Origin.Origin.SetValue(null, null, point1); //even if not associative, must set basic point.

                idSymbol = (NXOpen.Annotations.IdSymbol)idSymbolBuilder1.Commit();

                idSymbolBuilder1.Destroy();

                idSymbol.SetName(_preName + i.ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), UGmeetsCATIA.Properties.Resources.sorry);
            }
        }
        /// <summary>
        /// Asks the user for a screen position and returns its three coordinates, or null when the
        /// dialog ends with any response other than a pick. While the cursor moves, MotionCallback
        /// draws a preview circle.
        /// </summary>
        public static double[] SelectScreenPoint()
        {
            NXOpen.Session mySession = NXOpen.Session.GetSession();
            UFSession theUFSession = UFSession.GetUFSession();
            NXOpen.UI theUI = NXOpen.UI.GetUI();
            NXOpen.Part workPart = mySession.Parts.Work;

            double[] pos = new double[3];


            // tag1 starts as the work view tag but is overwritten by the out argument of
            // SpecifyScreenPosition.
            Tag tag1 = mySession.Parts.Display.Views.WorkView.Tag;

            // The lock and unlock calls bracket the interactive call in the order shown.
            theUFSession.Ui.LockUgAccess(1);
            int response1;
            theUFSession.Ui.SpecifyScreenPosition("Select an Object", MotionCallback, System.IntPtr.Zero, pos, out tag1, out response1);
            theUFSession.Ui.UnlockUgAccess(1);

            // Only the pick response is treated as an accepted point; every other response returns
            // null and ends the caller's loop.
            if (response1 == UFConstants.UF_UI_PICK_RESPONSE)
            {
                return pos;
            }

            return null;
        }
        /// <summary>
        /// Called repeatedly while the position dialog is open; it draws a temporary circle of size
        /// 3 at the cursor in the work view. The nine values form an identity orientation matrix,
        /// so the circle lies in the XY plane.
        /// </summary>
        private static void MotionCallback(double[] pos, ref UFUi.MotionCbData motion_cb_data, System.IntPtr client_data)
        {
            NXOpen.Session mySession = NXOpen.Session.GetSession();
            
            double[] ogpfaxis = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
            UFSession theUFSession = UFSession.GetUFSession();
            theUFSession.Disp.DisplayOgpCircle(mySession.Parts.Display.Views.WorkView.Tag, ogpfaxis, pos, 3);
        }
        /// <summary>
        /// Builds a per-number report for balloons matched by _preName. Texts are parsed as
        /// integers; a non-numeric text makes int.Parse throw, and that exception is not caught
        /// here. For each number from 1 to the maximum, the first occurrence adds the plain number,
        /// each further occurrence adds the number with its running repeat count and goes into
        /// duplicateList, and an absent number adds a zero-count entry and goes into missingList.
        /// With texts 3, 1, 3 this gives maxNumber 3, numberQty 3, missingList [2] and
        /// duplicateList [3]. Values of zero or below fall outside the 1..max range and are never
        /// reported.
        /// </summary>
        public static List<string> GetNumberInfoList(string _preName, out List<string> duplicateList, out List<string> missingList, out int numberQty, out int maxNumber)
        {
            List<NXOpen.TaggedObject> myList;
            List<string> numberList;
            numberQty = 0;
            maxNumber = 0;
            duplicateList = new List<string>();
            missingList = new List<string>();

            myList = SelectAllPreNameId(_preName, out numberList);
            NXOpen.UI theUI = NXOpen.UI.GetUI();
            // Clears the highlight left by SelectAllPreNameId, because this method only reads.
            theUI.SelectionManager.ClearGlobalSelectionList();
            if (myList.Count == 0)
            {
                return new List<string>();
            }

            int[] sortedNumberList = Array.ConvertAll(numberList.ToArray(), int.Parse);
            Array.Sort(sortedNumberList);

            // numberList is reused as the returned report once its texts are in sortedNumberList.
            numberList.Clear();

            numberQty = myList.Count;
            // After the ascending sort, the last element is the largest number.
            maxNumber = sortedNumberList[sortedNumberList.Length - 1];

            for (int i = 1; i <= maxNumber; i++)
            {
                int depth = 0;
                // depth counts how often i has appeared so far in the sorted texts.
                foreach (var x in sortedNumberList)
                {
                    if (depth == 0)
                    {
                        if (i == x)
                        {
                            numberList.Add(i.ToString());
                            depth++;
                        }
                    }
                    else
                    {
                        if (i == x)
                        {
                            numberList.Add(i.ToString() + UGmeetsCATIA.Properties.Resources._comma_space + depth.ToString() + UGmeetsCATIA.Properties.Resources.subtimes);
                            duplicateList.Add(i.ToString());
                            depth++;
                        }
                    }
                }
                if (depth == 0)
                {
                    numberList.Add(i.ToString() + UGmeetsCATIA.Properties.Resources._comma_0subtimes);
                    missingList.Add(i.ToString());
                }
            }
            return numberList;
        }
        /// <summary>
        /// Renumbers the matched balloons along a nearest-neighbour path that starts at (0, 1000,
        /// 0). The balloon closest to the current point gets the next number, its origin becomes
        /// the new point, and it is removed from the list. Origins at (0,950), (0,900) and (0,0)
        /// get 1, 2 and 3 in that order. Only upper texts change; names stay as they were.
        /// </summary>
        public static void Sort(string _preName)
        {
            NXOpen.Session mySession = NXOpen.Session.GetSession();
            UFSession theUFSession = UFSession.GetUFSession();
            NXOpen.UI theUI = NXOpen.UI.GetUI();
            NXOpen.Part workPart = mySession.Parts.Work;
            List<string> numberList;
            List<NXOpen.TaggedObject> myList = SelectAllPreNameId(_preName, out numberList);
            if (myList.Count == 0)
            {
                return;
            }
            theUI.SelectionManager.ClearGlobalSelectionList();

            NXOpen.Point3d targetPoint = new NXOpen.Point3d(0, 1000, 0);
            NXOpen.Annotations.IdSymbol originID = (NXOpen.Annotations.IdSymbol)myList.First();


            int Value = 1;
            do
            {
                // Only distances below this bound can be chosen; because the test is strict, the
                // first of two equally distant balloons in list order wins.
                double maxVal = 10000000;
                foreach (NXOpen.Annotations.IdSymbol ID in myList)
                {
                    double distance1 = Distance2P(targetPoint, ID.AnnotationOrigin);
                    if (distance1 < maxVal)
                    {
                        originID = ID;
                        maxVal = distance1;
                    }
                }

                // A builder opened on an existing symbol edits it, so this commit rewrites that
                // balloon's text in place.
                NXOpen.Annotations.IdSymbolBuilder idSymbolBuilder1 = workPart.Annotations.IdSymbols.CreateIdSymbolBuilder(originID);

                idSymbolBuilder1.UpperText = Value.ToString();
                idSymbolBuilder1.Commit();
                idSymbolBuilder1.Destroy();

                Value = Value + 1;
                // The origin is read before the symbol leaves the list, and removing it guarantees
                // the loop ends after one pass per balloon.
                targetPoint = originID.AnnotationOrigin;
                myList.Remove(originID);
            } while (myList.Count != 0);
        }

        /// <summary>
        /// Euclidean distance in 3D; (0,0,0) and (3,4,0) give 5.
        /// </summary>
        public static double Distance2P(NXOpen.Point3d p1, NXOpen.Point3d p2)
        {
            return
            Math.Pow(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2) + Math.Pow(p1.Z - p2.Z, 2), 0.5);
        }
        
        /// <summary>
        /// Creates a note from the given text lines at a point the user picks, and does nothing if
        /// the pick is cancelled. The note is named exactly _preName, which is the name the note
        /// methods below compare for equality.
        /// </summary>
        public static void AddNoteOnScreenPoint(string _preName, string[] myNote)
        {
            NXOpen.Session mySession = NXOpen.Session.GetSession();
            UFSession theUFSession = UFSession.GetUFSession();
            NXOpen.UI theUI = NXOpen.UI.GetUI();
            NXOpen.Part workPart = mySession.Parts.Work;

            double[] interestPoint = SelectScreenPoint();
            if (interestPoint == null)
            {
                return;
            }
            NXOpen.Point3d orig = new NXOpen.Point3d(interestPoint[0],interestPoint[1],interestPoint[2]);

            // ----------------------------------------------
            //   Menu: Insert->Annotation->Note...
            // ----------------------------------------------
            NXOpen.Annotations.Note nullAnnotations_Note = null;

            NXOpen.Annotations.DraftingNoteBuilder draftingNoteBuilder1;
            draftingNoteBuilder1 = workPart.Annotations.CreateDraftingNoteBuilder(nullAnnotations_Note);

            draftingNoteBuilder1.Origin.Anchor = NXOpen.Annotations.OriginBuilder.AlignmentPosition.TopLeft;
            // Turning off geometry inference keeps the note at the picked point instead of
            // snapping it to nearby objects.
            draftingNoteBuilder1.Origin.SetInferRelativeToGeometry(false);

            draftingNoteBuilder1.Text.TextBlock.SetText(myNote);

            draftingNoteBuilder1.Origin.Plane.PlaneMethod = NXOpen.Annotations.PlaneBuilder.PlaneMethodType.XyPlane;

            draftingNoteBuilder1.Origin.Origin.SetValue(null, null, orig);

            NXOpen.NXObject nXObject2;
            nXObject2 = draftingNoteBuilder1.Commit();

            nXObject2.SetName(_preName);

            draftingNoteBuilder1.Destroy();
        }
        /// <summary>
        /// Replaces the text of every note whose name equals _preName, each under its own undo
        /// mark. If there is no such note, one is created at a picked point instead. The update
        /// message appears only when existing notes were changed.
        /// </summary>
        public static void ModifyOrCreateDimDesNote(string _preName, string[] myNote)
        {
            NXOpen.Session mySession = NXOpen.Session.GetSession();
            UFSession theUFSession = UFSession.GetUFSession();
            NXOpen.UI theUI = NXOpen.UI.GetUI();
            NXOpen.Part workPart = mySession.Parts.Work;
            bool Note_Exist = false;
            foreach (NXOpen.Annotations.Note note1 in workPart.Notes)
            {
                if (note1.Name == _preName)
                {
                    Note_Exist = true;
                    // Start of Undo-able operation
                    NXOpen.Session.UndoMarkId markId1 = mySession.SetUndoMark(NXOpen.Session.MarkVisibility.Visible, "Product Info");

                    mySession.UpdateManager.ClearDeleteList();

                    note1.SetText(myNote);

                    mySession.UpdateManager.DoUpdate(markId1);
                    // End of Undo-able operation
                }
            }

            if (Note_Exist == false)
            {
                AddNoteOnScreenPoint(_preName, myNote);
            }
            else
            {
                MessageBox.Show(UGmeetsCATIA.Properties.Resources.someAreUpdated, UGmeetsCATIA.Properties.Resources.notification);
            }
        }
        /// <summary>
        /// Queues every note named exactly _preName and deletes them all in one update under a
        /// single visible undo mark, so one undo brings them all back. When nothing matches, the
        /// update runs with an empty delete list.
        /// </summary>
        public static void DeleteDimDesNote(string _preName)
        {
            NXOpen.Session mySession = NXOpen.Session.GetSession();
            UFSession theUFSession = UFSession.GetUFSession();
            NXOpen.UI theUI = NXOpen.UI.GetUI();

            NoteCollection notes1 = mySession.Parts.Work.Notes;
            // Start of Undo-able operation
            NXOpen.Session.UndoMarkId markId1 = mySession.SetUndoMark(NXOpen.Session.MarkVisibility.Visible, "Delete Update Dimension Notes");

            // The delete list is emptied first so that only the notes queued below are removed by
            // this update.
            mySession.UpdateManager.ClearDeleteList();

            foreach (NXOpen.Annotations.Note note1 in notes1)
            {
                if (note1.Name == _preName)
                {
                    mySession.UpdateManager.AddToDeleteList(note1);
                }
            }

            mySession.UpdateManager.DoUpdate(markId1);


            // End of Undo-able operation
        }
        /// <summary>
        /// Writes the balloon summary for _preNameDim into each existing note named _preNameDim's
        /// partner, _preNameNote. No note is created here. Balloons are matched by substring, but
        /// the note is matched by its exact name. With no balloons, the notes are deleted. If there
        /// are duplicate numbers, an error is shown and no note is changed.
        /// </summary>
        public static void UpdateDimDesNote(string _preNameDim, string _preNameNote)
        {
            NXOpen.Session mySession = NXOpen.Session.GetSession();
            UFSession theUFSession = UFSession.GetUFSession();
            NXOpen.UI theUI = NXOpen.UI.GetUI();
            NXOpen.Part workPart = mySession.Parts.Work;

            List<string> numberList;
            List<string> duplicateList;
            List<string> missingList;
            int numberQty;
            int maxNumber;

            numberList = GetNumberInfoList(_preNameDim, out duplicateList, out missingList, out numberQty, out maxNumber);

            // numberQty is zero when nothing matched or when SelectAllPreNameId hit an error.
            if (numberQty == 0)
            {
                DeleteDimDesNote(_preNameNote);
                return;
            }

            foreach (NXOpen.Annotations.Note note1 in workPart.Notes)
            {
                if (note1.Name == _preNameNote)
                {
                    string line2 = "";
                    string line3 = "";

                    // Returning at the first matching note leaves every summary note unchanged
                    // while duplicate numbers exist.
                    if (duplicateList.Count != 0)
                    {
                        theUI.NXMessageBox.Show(UGmeetsCATIA.Properties.Resources.dim_ballon_error, NXOpen.NXMessageBox.DialogType.Error, UGmeetsCATIA.Properties.Resources.tryAgain);
                        return;
                    }

                    if (numberQty != 0)
                    {
                        line2 = UGmeetsCATIA.Properties.Resources.updatedOn + numberQty.ToString() + UGmeetsCATIA.Properties.Resources.items + maxNumber.ToString() + UGmeetsCATIA.Properties.Resources.times;
                    }

                    NXOpen.Session.UndoMarkId markId1;
                    string missingstr = "";
                    // At most 15 missing numbers are listed, each followed by a comma and a space;
                    // with 20 missing, numbers 1 through 15 of missingList are listed and the
                    // more-missing text is appended.
                    int iMax = 15;
                    if (missingList.Count <= iMax)
                    {
                        iMax = missingList.Count;
                    }
                    for (int i = 0; i < iMax; i++)
                    {
                        string num = missingList.ElementAt(i);
                        missingstr = missingstr + num + ", ";
                    }
                    if (missingList.Count > iMax)
                    {
                        missingstr = missingstr + UGmeetsCATIA.Properties.Resources.andMoreMissing;
                    }

                    // The second line always gives the full missing count, even when the list of
                    // numbers is cut short.
                    line3 = UGmeetsCATIA.Properties.Resources.missingQty + missingList.Count.ToString() + UGmeetsCATIA.Properties.Resources._comma + missingstr;


                    // Start of Undo-able operation
                    markId1 = mySession.SetUndoMark(NXOpen.Session.MarkVisibility.Visible, "Product Info");

                    mySession.UpdateManager.ClearDeleteList();

                    note1.SetText(new string[] { line2, line3 });

                    mySession.UpdateManager.DoUpdate(markId1);
                    // End of Undo-able operation
                }
            }
        }
	}
}
