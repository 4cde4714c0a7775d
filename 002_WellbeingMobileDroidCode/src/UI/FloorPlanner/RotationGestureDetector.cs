/*
 * Tracks a two-finger twist from raw MotionEvents and reports its angle step and focus point. The
 * first pointer id comes from Down and the second from PointerDown, where both starting positions
 * are stored. Each Move with both ids set computes the turn since the previous event and the
 * midpoint of the previous positions, calls the listener, then stores the new positions as the
 * next baseline. Up, PointerUp and Cancel clear ids, and an exception while reading pointers
 * clears both.
 */
using Android.Views;
using System;

namespace WellbeingMobile.Droid.Code.UI.FloorPlanner
{
    public class RotationGestureDetector
    {
        /// <summary>
        /// Android pointer ids are never negative, so -1 marks a slot with no pointer.
        /// </summary>
        private static readonly int InvalidPointerId = -1;
        /// <summary>
        /// A full turn in radians, used to wrap angle differences.
        /// </summary>
        private static readonly float PI2 = (float)(2f * Math.PI);

        /// <summary>
        /// OnPointerDown is called when a second finger is captured, and OnRotation for each move
        /// while both are down.
        /// </summary>
        public abstract class OnRotationGestureListener
        {
            public abstract void OnPointerDown(RotationGestureDetector detector);
            public abstract void OnRotation(RotationGestureDetector detector);
        }

        /// <summary>
        /// Radians turned since the previous move, between -π and π; not a running total.
        /// </summary>
        public float Angle { get; private set; }
        public float FocusX { get; private set; }
        public float FocusY { get; private set; }

        /// <summary>
        /// Last known positions: sX and sY hold the first pointer, fX and fY the second.
        /// </summary>
        private float fX;
        private float fY;
        private float sX;
        private float sY;
        private int ptrId1;
        private int ptrId2;
        private readonly OnRotationGestureListener listener;

        public RotationGestureDetector(OnRotationGestureListener listener)
        {
            this.ptrId1 = InvalidPointerId;
            this.ptrId2 = InvalidPointerId;
            this.listener = listener;
        }

        /// <summary>
        /// Must receive every event of the gesture in order; it always returns true, null events
        /// included.
        /// </summary>
        public bool OnTouchEvent(MotionEvent motionEvent)
        {
            if (motionEvent != null)
            {
                switch (motionEvent.ActionMasked)
                {
                    case MotionEventActions.Down:
                        {
                            try
                            {
                                ptrId1 = motionEvent.GetPointerId(motionEvent.ActionIndex);
                            }
                            catch (Exception)
                            {
                                ptrId1 = InvalidPointerId;
                            }

                            break;
                        }
                    case MotionEventActions.PointerDown:
                        {
                            if (ptrId1 != InvalidPointerId)
                            {
                                try
                                {
                                    ptrId2 = motionEvent.GetPointerId(motionEvent.ActionIndex);
                                    // Starting positions of both pointers; the listener is told
                                    // only after all four values are read.
                                    sX = motionEvent.GetX(motionEvent.FindPointerIndex(this.ptrId1));
                                    sY = motionEvent.GetY(motionEvent.FindPointerIndex(this.ptrId1));
                                    fX = motionEvent.GetX(motionEvent.FindPointerIndex(this.ptrId2));
                                    fY = motionEvent.GetY(motionEvent.FindPointerIndex(this.ptrId2));
                                    this.listener?.OnPointerDown(this);
                                }
                                catch (Exception)
                                {
                                    ptrId1 = InvalidPointerId;
                                    ptrId2 = InvalidPointerId;
                                }
                            }

                            break;
                        }
                    case MotionEventActions.Move:
                        {
                            if (ptrId1 != InvalidPointerId && ptrId2 != InvalidPointerId)
                            {
                                try
                                {
                                    var nfX = motionEvent.GetX(motionEvent.FindPointerIndex(this.ptrId1));
                                    var nfY = motionEvent.GetY(motionEvent.FindPointerIndex(this.ptrId1));
                                    var nsX = motionEvent.GetX(motionEvent.FindPointerIndex(this.ptrId2));
                                    var nsY = motionEvent.GetY(motionEvent.FindPointerIndex(this.ptrId2));
                                    // The arguments pass the previous and the new positions so
                                    // that both lines run from the first pointer to the second.
                                    Angle = this.AngleBetweenLines(fX, fY, sX, sY, nsX, nsY, nfX, nfY);
                                    // The focus is the midpoint of the previous positions, read
                                    // before they are replaced below.
                                    FocusX = this.MiddleBetweenCoordinates(fX, sX);
                                    FocusY = this.MiddleBetweenCoordinates(fY, sY);
                                    this.listener?.OnRotation(this);
                                    // The new positions become the baseline, so the next Angle is
                                    // the turn since this event.
                                    this.sX = nfX;
                                    this.sY = nfY;
                                    this.fX = nsX;
                                    this.fY = nsY;
                                }
                                catch (Exception)
                                {
                                    ptrId1 = InvalidPointerId;
                                    ptrId2 = InvalidPointerId;
                                }
                            }

                            break;
                        }
                    case MotionEventActions.Up:
                        {
                            this.ptrId1 = InvalidPointerId;
                            break;
                        }
                    // Any pointer lifting while others stay down clears the second id, so rotation
                    // stops until another PointerDown.
                    case MotionEventActions.PointerUp:
                        {
                            this.ptrId2 = InvalidPointerId;
                            break;
                        }
                    case MotionEventActions.Cancel:
                        {
                            this.ptrId1 = InvalidPointerId;
                            this.ptrId2 = InvalidPointerId;
                            break;
                        }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the signed change in direction from the line s→f to the line ns→nf. The raw
        /// difference can fall outside -π..π, so it is wrapped: going from 170° to -170° gives
        /// -340°, which is below -π and becomes +20°. C# % keeps the sign of the dividend, so both
        /// checks are needed.
        /// </summary>
        private float AngleBetweenLines(float fX, float fY, float sX, float sY, float nfX, float nfY, float nsX, float nsY)
        {
            var angle1 = MathF.Atan2(fY - sY, fX - sX);
            var angle2 = MathF.Atan2(nfY - nsY, nfX - nsX);

            var angle = (angle2 - angle1) % PI2;

            if (angle < -1 * Math.PI)
            {
                angle += PI2;
            }

            if (angle > Math.PI)
            {
                angle -= PI2;
            }

            return angle;
        }

        private float MiddleBetweenCoordinates(float f, float s)
        {
            return (f + s) / 2;
        }
    }
}
