// Stand-in for the CAD host's user-function API (namespace NXOpen.UF): the pick on screen, read
// from standard input, and the temporary circle, written on the console. It is not the host.
using System;
using System.Globalization;

namespace NXOpen.UF
{
    public class UFSession
    {
        private static readonly UFSession theUFSession = new UFSession();

        public static UFSession GetUFSession()
        {
            return theUFSession;
        }

        public UFUi Ui { get; } = new UFUi();
        public UFDisp Disp { get; } = new UFDisp();
    }

    public class UFUi
    {
        private int accessLocks;

        public struct MotionCbData
        {
        }

        public delegate void MotionFnT(double[] screenPos, ref MotionCbData motionCbData, IntPtr clientData);

        public void LockUgAccess(int mode)
        {
            accessLocks++;
        }

        public void UnlockUgAccess(int mode)
        {
            if (accessLocks == 0)
            {
                throw new InvalidOperationException("Access is not locked.");
            }
            accessLocks--;
        }

        /// <summary>
        /// Reads the picked point as one line "x y" or "x y z"; an empty line or the end of input
        /// cancels the pick. The pick response means a point was picked.
        /// </summary>
        public void SpecifyScreenPosition(string message, MotionFnT motionCb, IntPtr clientData, double[] screenPos, out Tag viewTag, out int response)
        {
            Console.WriteLine(message + ":");
            string[] words = (Console.In.ReadLine() ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            viewTag = Tag.Null;
            response = UFConstants.UF_UI_CANCEL;
            if (words.Length == 0)
            {
                return;
            }

            for (int i = 0; i < 3; i++)
            {
                screenPos[i] = i < words.Length ? double.Parse(words[i], CultureInfo.InvariantCulture) : 0.0;
            }
            var motionCbData = new MotionCbData();
            motionCb(screenPos, ref motionCbData, clientData);
            viewTag = Session.GetSession().Parts.Display.Views.WorkView.Tag;
            response = UFConstants.UF_UI_PICK_RESPONSE;
        }
    }

    public static class UFConstants
    {
        public const int UF_UI_CANCEL = 2;
        public const int UF_UI_PICK_RESPONSE = 5;
    }

    public class UFDisp
    {
        public void DisplayOgpCircle(Tag viewTag, double[] matrix, double[] center, double radius)
        {
            Console.WriteLine("Circle at " + string.Join(" ", center) + ", radius " + radius + ", in view " + (uint)viewTag);
        }
    }
}
