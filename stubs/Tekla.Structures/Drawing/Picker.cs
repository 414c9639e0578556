// Stand-in for Tekla Structures' API (Tekla.Structures.Drawing.UI), written for this project:
// Tekla Structures is a CAD host that is not rebuilt here.
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Drawing
{
    /// <summary>
    /// Thrown when the user stops picking.
    /// </summary>
    public class PickerInterruptedException : System.Exception
    {
    }
}

namespace Tekla.Structures.Drawing.UI
{
    /// <summary>
    /// Asks the user to pick in the drawing. The stand-in answers from the queue of the user's clicks, shared by every DrawingHandler.
    /// </summary>
    public class Picker
    {
        /// <summary>
        /// The queued clicks: a picked DrawingObject or Point, with the view it was picked in.
        /// </summary>
        internal static readonly Queue<KeyValuePair<object, ViewBase>> Picks = new Queue<KeyValuePair<object, ViewBase>>();

        internal Picker()
        {
        }

        /// <summary>
        /// Stand-in only: queues a click on an object.
        /// </summary>
        public static void AddPick(DrawingObject pickedObject, ViewBase view)
        {
            Picks.Enqueue(new KeyValuePair<object, ViewBase>(pickedObject, view));
        }

        /// <summary>
        /// Stand-in only: queues a click on a point.
        /// </summary>
        public static void AddPick(Point pickedPoint, ViewBase view)
        {
            Picks.Enqueue(new KeyValuePair<object, ViewBase>(pickedPoint, view));
        }

        /// <summary>
        /// Takes the next click; it must be an object, else the picking is interrupted.
        /// </summary>
        public void PickObject(string prompt, out DrawingObject pickedObject, out ViewBase view)
        {
            KeyValuePair<object, ViewBase> pick = TakeNextPick();
            pickedObject = pick.Key as DrawingObject ?? throw new PickerInterruptedException();
            view = pick.Value;
        }

        /// <summary>
        /// Takes the next click; it must be a point, else the picking is interrupted.
        /// </summary>
        public void PickPoint(string prompt, out Point pickedPoint, out ViewBase view)
        {
            KeyValuePair<object, ViewBase> pick = TakeNextPick();
            pickedPoint = pick.Key as Point ?? throw new PickerInterruptedException();
            view = pick.Value;
        }

        private static KeyValuePair<object, ViewBase> TakeNextPick()
        {
            if (Picks.Count == 0)
            {
                throw new PickerInterruptedException();
            }
            return Picks.Dequeue();
        }
    }
}
