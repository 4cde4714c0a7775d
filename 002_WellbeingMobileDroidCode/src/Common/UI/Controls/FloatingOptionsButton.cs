/*
 * Shows a floating action button that, when tapped, expands into a vertical stack of labelled
 * option rows over a dimmed backdrop. It collapses again on a second tap, a backdrop tap or an
 * option tap. ShowOptions inflates one row per entry in Options, adds a blocker view to the parent
 * layout and runs fade, rotation and bottom-margin animations; each show end action marks the
 * control as pressed. HideOptions reverses those animations and hands off to Cleanup, which
 * removes the rows and the blocker and then runs an optional callback, so an option's Action only
 * runs after the menu has closed. The views created on show are kept in _optionItems, _blockerView
 * and _parent between the two calls.
 */
using System;
using System.Collections.Generic;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.ConstraintLayout.Widget;
using Google.Android.Material.FloatingActionButton;
using AndroidX.CardView.Widget;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Droid.Code.Common.Helpers;
using Math = Java.Lang.Math;
using Object = Java.Lang.Object;
using Runnable = Java.Lang.Runnable;
using Debug = System.Diagnostics.Debug;

namespace WellbeingMobile.Droid.Code.Common.UI.Controls
{
    public class FloatingOptionsButton : RelativeLayout
    {
        /// <summary>
        /// One entry of the expanded menu; Options is read each time the menu opens, so changes
        /// take effect from the next ShowOptions.
        /// </summary>
        public class Option
        {
            public string                               Title { get; set; }
            public int                              DrawableId { get; set; }
            /// <summary>
            /// Runs from the Cleanup callback after the hide animation of a row tap; a null Action
            /// is skipped.
            /// </summary>
            public Action                               Action { get; set; }
        }

        #region Variables

        /// <summary>
        /// Every option row's Above rule refers to this id, so the rows stack over the main button.
        /// </summary>
        private const int               MainButtonId = 7000001;
        /// <summary>
        /// Duration in milliseconds shared by every show and hide animation, so their end actions
        /// fire at about the same time.
        /// </summary>
        private const int                AnimationDuration = 400;
        
        private Context                 _context;

        private LayoutInflater          _inflater;
        /// <summary>
        /// Captured on each show; the blocker is added to and removed from this view, not from the
        /// button itself.
        /// </summary>
        private ViewGroup               _parent;

        /// <summary>
        /// Full-size dimming layer placed in the parent while the menu is open; null when closed.
        /// </summary>
        private BlockerView             _blockerView;
        /// <summary>
        /// Inflated rows of the open menu, in Options order; null after Cleanup.
        /// </summary>
        private List<LinearLayout>      _optionItems;

        #endregion
        
        #region Constructors

        public FloatingOptionsButton(Context context) : base(context)
        {
            Init(context);
        }

        public FloatingOptionsButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public FloatingOptionsButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init(context);
        }

        #endregion

        #region Properties

        public FloatingActionButton     MainButton { get; set; }

        /// <summary>
        /// Becomes true only when a show animation ends, and false after any Cleanup. ToggleButton
        /// reads it to choose between hiding and showing, so a tap during the show animation runs
        /// ShowOptions again.
        /// </summary>
        public bool                     IsPressed { get; set; }

        public List<Option>             Options { get; set; }

        private int _drawableId;

        public int                      DrawableId
        {
            get => _drawableId;
            // Applies the image to MainButton at once; the cast and null-conditional skip the call
            // while MainButton is not set.
            set
            {
                _drawableId = value;

                (MainButton as ImageView)?.SetImageResource(DrawableId);
            }
        }

        #endregion

        private void Init(Context context)
        {
            _context = context;

            IsPressed = false;

            // Clipping is turned off so children drawn or moved beyond this layout's bounds during
            // animation stay visible.
            SetClipChildren(false);
            SetClipToPadding(false);

            Options = new List<Option>();

            _inflater = (LayoutInflater)_context.GetSystemService(Context.LayoutInflaterService);
            
            // The main button is aligned to the bottom-right, so this padding moves it 24dp in
            // from the right and 56dp up from the bottom.
            SetPadding(0, 0, 24.DpToPx(), 56.DpToPx());

            SetClipChildren(false);
            SetClipToPadding(false);

            // Inflated without a root, so the LayoutParams set below are the ones used.
            MainButton = _inflater.Inflate(Resource.Layout.floating_button, null) as FloatingActionButton;

            MainButton.Id = MainButtonId;
            MainButton.Click += ToggleButton;

            var layoutParams = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

            layoutParams.AddRule(LayoutRules.AlignParentRight);
            layoutParams.AddRule(LayoutRules.AlignParentBottom);

            MainButton.LayoutParameters = layoutParams;

            AddView(MainButton);
        }

        /// <summary>
        /// Click handler of MainButton; the pressed flag decides whether the menu collapses with
        /// animation or opens.
        /// </summary>
        private void ToggleButton(object sender, EventArgs e)
        {
            if (IsPressed)
            {
                HideOptions(true);
            }
            else
            {
                ShowOptions();
            }
        }

        private void ShowOptions()
        {
            // Re-read on every show so the blocker goes into the current parent.
            _parent = Parent as ViewGroup;

            // Runs Cleanup without animation first, removing any rows and blocker left from an
            // earlier show so they are not duplicated; this also resets IsPressed to false.
            HideOptions(false);

            // A tap on the blocker collapses the menu with animation; it starts transparent and
            // fades in further down.
            _blockerView = new BlockerView(_context, () =>
                                                     {
                                                         HideOptions(true);
                                                     }) { Alpha = 0f };

            // Only ConstraintLayout and RelativeLayout parents are handled. In a ConstraintLayout,
            // zero sizes pinned to all four sides of the parent (id 0) make the blocker fill it;
            // in a RelativeLayout, MatchParent does the same.
            if (_parent is ConstraintLayout)
            {
                _blockerView.LayoutParameters = new ConstraintLayout.LayoutParams(0, 0)
                                                { 
                                                    LeftToLeft = 0,
                                                    TopToTop = 0,
                                                    RightToRight = 0,
                                                    BottomToBottom = 0
                                                };
            }
            else if (_parent is RelativeLayout)
            {
                _blockerView.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
            }
            else
            {
                // Any other parent type ends the show with an exception before the blocker is
                // added.
                throw new Exception("FloatingOptionsButton can't be used inside a layout of type: " + _parent.GetType().Name);
            }

            _parent.AddView(_blockerView);

            _optionItems = new List<LinearLayout>();

            int optionsIndex = 0;

            foreach (var option in Options)
            {
                var layout = _inflater.Inflate(Resource.Layout.floating_button_item, null) as LinearLayout;

                // Rows start invisible and fade in with the animations at the end of this method.
                layout.Alpha = 0f;

                // Tapping a row closes the menu with animation and only then runs the option's
                // Action, through the Cleanup callback.
                layout.Click += (s, e) =>
                                {
                                    HideOptions(true, () =>
                                                      {
                                                          option.Action?.Invoke();
                                                      });
                                };

                // Tag stores the row's final bottom margin in pixels: 24dp plus 64dp per earlier
                // row. The first row ends 24dp above the main button, the third (index 2) 24 + 128
                // = 152dp above it; the show animation reads it back as an int.
                layout.Tag = (24 + optionsIndex * 64).DpToPx();

                var layoutParams = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

                layoutParams.AddRule(LayoutRules.AlignParentRight);
                // Rows start with zero margin directly above the main button and are pushed up by
                // animating BottomMargin.
                layoutParams.AddRule(LayoutRules.Above, MainButtonId);
                layoutParams.SetMargins(0, 0, 0, 0);

                layout.LayoutParameters = layoutParams;

                AddView(layout);

                _optionItems.Add(layout);

                // The row layout must contain views with the ids Button and Text, which take the
                // Option's image and title.
                var button = layout.FindViewById<FloatingActionButton>(Resource.Id.Button);

                button.SetImageResource(option.DrawableId);

                var text = layout.FindViewById<TextView>(Resource.Id.Text);

                text.Text = option.Title;

                optionsIndex++;
            }

            // Moves this control above the blocker just added to the same parent, so the main
            // button and rows are drawn over the dim layer.
            _parent?.BringChildToFront(this);
            
            // Every show animation's end action sets IsPressed, so the flag turns true as soon as
            // the first of them ends.
            _blockerView.Animate()
                        .Alpha(1f)
                        .SetDuration(AnimationDuration)
                        .WithEndAction(new Runnable(() =>
                                                    {
                                                        PressToggleButton();
                                                    }))
                        .Start();

            // Turns the main button 135 degrees to mark the open state; HideOptions turns it back
            // to 0.
            MainButton.Animate()
                      .Rotation(135)
                      .WithEndAction(new Runnable(() =>
                                                    {
                                                        PressToggleButton();
                                                    }))
                      .SetDuration(AnimationDuration)
                      .Start();

            _optionItems.ProcessItem(i =>
                                     {
                                         i.Animate()
                                          .Alpha(1f)
                                          .SetDuration(AnimationDuration)
                                          .WithEndAction(new Runnable(() =>
                                                                      {
                                                                          PressToggleButton();
                                                                      }))
                                          .Start();

                                         // Animates BottomMargin from 0 to the pixel value in Tag,
                                         // reassigning LayoutParameters on each frame so a new
                                         // layout pass runs and the row slides up.
                                         ValueAnimator valueAnimator = ValueAnimator.OfInt(0, (int) i.Tag);

                                         valueAnimator.SetDuration(AnimationDuration);

                                         valueAnimator.Update += (sender, e) =>
                                                                 {
                                                                     var layoutParams = i.LayoutParameters as LayoutParams;

                                                                     layoutParams.BottomMargin = (int)e.Animation.AnimatedValue;

                                                                     i.LayoutParameters = layoutParams;
                                                                 };

                                         valueAnimator.Start();
                                     });
        }

        /// <summary>
        /// When animate is false, or there is nothing to animate, cleanup runs at once. With
        /// animation, done runs once, from the first end action that finishes.
        /// </summary>
        private void HideOptions(bool animate, Action done = null)
        {
            // Without a blocker or main button there is nothing to animate, so the immediate
            // cleanup path is taken.
            if (_blockerView == null || MainButton == null)
            {
                animate = false;
            }

            if (animate)
            {
                // Held per call so only the first finish passes the caller's callback; every later
                // finish passes null to Cleanup.
                var pendingDone = done;
                Action finish = () =>
                                {
                                    var callback = pendingDone;
                                    pendingDone = null;
                                    Cleanup(callback);
                                };

                _blockerView.Animate()
                            .Alpha(0f)
                            .SetDuration(AnimationDuration)
                            .WithEndAction(new Runnable(() =>
                                                        {
                                                            // Cleanup runs from every end action, but only the
                                                            // first call clears the views and invokes done.
                                                            // Later calls only reset IsPressed.
                                                            finish();
                                                        }))
                            .Start();

                // Returns the button to 0 degrees; its end action also goes through finish.
                MainButton.Animate()
                          .Rotation(0f)
                          .SetDuration(AnimationDuration)
                          .WithEndAction(new Runnable(() =>
                                                      {
                                                          finish();
                                                      }))
                          .Start();

                // Each row fades out while its BottomMargin animates from its current value to 0,
                // so a hide started mid-show retracts from wherever the row is.
                _optionItems.ProcessItem(i =>
                                         {
                                             i.Animate()
                                              .Alpha(0f)
                                              .SetDuration(AnimationDuration)
                                              .WithEndAction(new Runnable(() =>
                                                                          {
                                                                              finish();
                                                                          }))
                                              .Start();

                                             var layoutParams = i.LayoutParameters as LayoutParams;

                                             ValueAnimator valueAnimator = ValueAnimator.OfInt(layoutParams.BottomMargin, 0);

                                             valueAnimator.SetDuration(AnimationDuration);

                                             valueAnimator.Update += (sender, e) =>
                                                                     {
                                                                         var itemLayoutParams = i.LayoutParameters as LayoutParams;

                                                                         itemLayoutParams.BottomMargin = (int)e.Animation.AnimatedValue;

                                                                         i.LayoutParameters = itemLayoutParams;
                                                                     };

                                             valueAnimator.Start();
                                         });
            }
            else
            {
                Cleanup(done);
            }
        }

        /// <summary>
        /// Undoes everything ShowOptions added and restores the closed state. Each step checks for
        /// null, so after the first call a repeat only resets rotation and IsPressed and runs the
        /// callback it is given.
        /// </summary>
        private void Cleanup(Action done)
        {
            if (MainButton != null)
            {
                MainButton.Rotation = 0;
            }

            if (_optionItems != null)
            {
                // Rows are removed from this control, while the blocker below is removed from the
                // parent it was added to.
                foreach (var item in _optionItems.RemoveNulls())
                {
                    RemoveView(item);
                }

                _optionItems = null;
            }

            if (_blockerView != null)
            {
                _parent?.RemoveView(_blockerView);
                _blockerView = null;
            }
            
            // Reset before done runs, so an option Action that reads IsPressed sees the closed
            // state.
            IsPressed = false;

            done?.Invoke();
        }

        /// <summary>
        /// Called only from show end actions; see IsPressed.
        /// </summary>
        private void PressToggleButton()
        {
            IsPressed = true;
        }

        #region Nested types

        /// <summary>
        /// Dim overlay that forwards any tap to the given callback; because it has a click handler
        /// it takes the taps meant for views under it in the parent.
        /// </summary>
        private class BlockerView : View
        {
            public BlockerView(Context context, Action done) : base(context)
            {
                Init(done);
            }

            public BlockerView(Context context, IAttributeSet attrs, Action done) : base(context, attrs)
            {
                Init(done);
            }

            public BlockerView(Context context, IAttributeSet attrs, int defStyle, Action done) : base(context, attrs, defStyle)
            {
                Init(done);
            }

            private void Init(Action done)
            {
                // Black at alpha 102 of 255, about 40% opacity; the view's own Alpha is faded
                // separately by the show and hide animations.
                SetBackgroundColor(new Color(0, 0, 0, 102));

                Click += (s, e) =>
                         {
                             done?.Invoke();
                         };
            }
        }

        #endregion
    }
}
