/*
 * Builds a card-styled bar that splits its width equally among buttons added at run time.
 * AddButton turns each ToolbarButton into either an image view or a text button and wraps it in a
 * weighted section of a horizontal container. It also records the native view under the button's
 * Id. SetButtonEnabled later finds both the model and the view by that Id and updates them
 * together.
 */
using System;
using Android.Content;
using Android.Util;
using AndroidX.CardView.Widget;
using Android.Widget;
using Android.Views;
using System.Collections.Generic;
using System.Linq;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Droid.Code.Common.Helpers;
using Android.Graphics.Drawables;
using Android.Graphics;

namespace WellbeingMobile.Droid.Code.Common.UI.Controls
{
    public class Toolbar : CardView
    {
        /// <summary>
        /// One toolbar entry; a DrawableId above 0 selects an image button, otherwise Title is
        /// shown as text. Enabled is applied when the button is added and afterwards only through
        /// SetButtonEnabled.
        /// </summary>
        public class ToolbarButton
        {
            public string                   Id { get; set; }
            public string                   Title { get; set; }
            public int                      DrawableId { get; set; }
            public Action                   Action { get; set; }
            public bool                     Enabled { get; set; }
        }

        #region Variables

        private Context                         _context;
        private LayoutInflater                  _inflater;

        private LinearLayout                    _container;

        /// <summary>
        /// Native view per ToolbarButton Id, used by SetButtonEnabled; ids must be unique and
        /// non-null because Dictionary.Add throws otherwise.
        /// </summary>
        private Dictionary<string, View>        _nativeViews;

        #endregion

        #region Constructors

        public Toolbar(Context context) : base(context)
        {
            Init(context);
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public Toolbar(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init(context);
        }

        #endregion

        #region Properties

        public List<ToolbarButton>              Buttons { get; private set; }

        #endregion

        private void Init(Context context)
        {
            _context = context;

            SetBackgroundResource(Resource.Drawable.bg_toolbar);

            Buttons = new List<ToolbarButton>();

            _nativeViews = new Dictionary<string, View>();

            _inflater = (LayoutInflater)(_context.GetSystemService(Context.LayoutInflaterService));

            // Horizontal container filling the card; every section created by AddButton goes into
            // it.
            _container = new LinearLayout(_context)
                         {
                             Orientation = Orientation.Horizontal,
                             LayoutParameters = new FrameLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent)
                         };

            AddView(_container);
        }

        public void AddButton(ToolbarButton button)
        {
            if (button.DrawableId > 0)
            {
                // Width 0 with weight 1 gives every section an equal share: with four buttons,
                // each takes a quarter of the container.
                var section = new RelativeLayout(_context)
                              {
                                  LayoutParameters = new LinearLayout.LayoutParams(0, LayoutParams.MatchParent)
                                                     {
                                                         Weight = 1f
                                                     }
                              };

                var imageView = _inflater.Inflate(Resource.Layout.action_button_image, null) as ImageView;

                imageView.Enabled = button.Enabled;

                // The image is fixed at 42 by 21 dp and centred in its section.
                var imageLayout = new RelativeLayout.LayoutParams(42.DpToPx(), 21.DpToPx());

                imageLayout.AddRule(LayoutRules.CenterInParent);

                imageView.LayoutParameters = imageLayout;

                imageView.SetImageResource(button.DrawableId);

                imageView.Click += (s, e) =>
                                   {
                                       button.Action?.Invoke();
                                   };

                // Registered before the section is added to the container, so a duplicate Id
                // throws here and leaves the bar unchanged.
                _nativeViews.Add(button.Id, imageView);

                section.AddView(imageView);

                _container.AddView(section);
            }
            else
            {
                var section = new RelativeLayout(_context)
                              {
                                  LayoutParameters = new LinearLayout.LayoutParams(0, LayoutParams.MatchParent)
                                                     {
                                                         Weight = 1f
                                                     }
                              };

                var button1 = _inflater.Inflate(Resource.Layout.action_button_text, null) as Button;

                // Text buttons get 12dp of horizontal padding and a fixed 24dp height, and wrap
                // their width to the label.
                button1.SetPadding(12.DpToPx(), 0, 12.DpToPx(), 0);

                button1.Click += (s, e) =>
                                 {
                                     button.Action?.Invoke();
                                 };

                button1.Enabled = button.Enabled;
                
                button1.Text = button.Title;
                
                var imageLayout = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, 24.DpToPx());

                imageLayout.AddRule(LayoutRules.CenterInParent);

                button1.LayoutParameters = imageLayout;

                _nativeViews.Add(button.Id, button1);

                section.AddView(button1);

                _container.AddView(section);
            }

            // Added after the native view is registered, so every id in Buttons also has an entry
            // in _nativeViews.
            Buttons.Add(button);
        }

        public void SetButtonEnabled(string id, bool enabled)
        {
            // Ids are matched by string equality; an unknown id returns without any change.
            var foundButton = Buttons?.FirstOrDefault(b => b.Id == id);

            if (foundButton == null)
            {
                return;
            }

            foundButton.Enabled = enabled;

            // FirstOrDefault here yields a nullable pair that is null only when _nativeViews is
            // null. A missing key gives a default pair with a null Value, so neither type check
            // below matches.
            var foundNativeView = _nativeViews?.FirstOrDefault(n => n.Key == id);

            if (foundNativeView == null)
            {
                return;
            }

            // Image views are checked first; text buttons fall through to the Button check.
            if (foundNativeView.Value.Value as ImageView is ImageView imageView)
            {
                imageView.Enabled = enabled;
                return;
            }

            if (foundNativeView.Value.Value as Button is Button button)
            {
                button.Enabled = enabled;
            }
        }
    }
}
