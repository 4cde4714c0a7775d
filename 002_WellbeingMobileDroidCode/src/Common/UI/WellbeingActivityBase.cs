/*
 * Non-generic AppCompat activity base with no view model. It shares several parts with the generic
 * base: the analytics, platform and language accessors, the status bar colour set on resume, and
 * per-view context menu callbacks. It also adds a switch that can block the back button. Unlike
 * the generic version, RegisterForContextMenu here only stores the callback. The caller must also
 * register the view with Android for a menu to appear.
 */
using System;
using System.Collections.Concurrent;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using CoreR = WellbeingMobile.Core.Resource;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Droid.Code.Common.Helpers;
using Android.Runtime;
using WellbeingMobile.Droid.Code.Common.Services;
using R = WellbeingMobile.Droid.Resource;

namespace WellbeingMobile.Droid.Code.Common.UI
{
    public class WellbeingActivityBase : AppCompatActivity
    {
        private ConcurrentDictionary<View, Action<IContextMenu, View, IContextMenuContextMenuInfo>> _contextMenues;
        
        /// <summary>
        /// Set to true in OnCreate. While it is false, OnBackPressed ignores the back press.
        /// </summary>
        protected bool BackButtonEnabled { get; set; }
        
        protected IAnalyticsService AnalyticsService => Resolver.Resolve<IAnalyticsService>();
        
        public IPlatformService PlatformService => Resolver.Resolve<IPlatformService>();

        /// <summary>
        /// The cast throws if the resolved ILanguageService is not a LanguageService.
        /// </summary>
        public LanguageService LanguageService => (LanguageService)Resolver.Resolve<ILanguageService>();
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            BackButtonEnabled = true;
            // Must be created before any RegisterForContextMenu call, because that method locks on
            // this dictionary.
            _contextMenues = new ConcurrentDictionary<View, Action<IContextMenu, View, IContextMenuContextMenuInfo>>();
        }
        
        public override void OnBackPressed()
        {
            if (!BackButtonEnabled)
            {
                return;
            }
            
            base.OnBackPressed();
        }
        
        protected override void OnResume()
        {
            base.OnResume();
            
            Helpers.Util.SetStatusBarColor(this, Helpers.Util.GetColor(this, R.Color.black_bg));
        }
        
        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            // A view with no registered callback gets the default context menu handling.
            if (_contextMenues != null && _contextMenues.ContainsKey(v))
            {
                _contextMenues?[v]?.Invoke(menu, v, menuInfo);
            }
            else
            {
                base.OnCreateContextMenu(menu, v, menuInfo);
            }
        }

        public void RegisterForContextMenu(View view, Action<IContextMenu, View, IContextMenuContextMenuInfo> createMenuListener)
        {
            lock (_contextMenues)
            {
                // A repeat registration for the same view is ignored, so the first callback is
                // kept.
                if (_contextMenues.ContainsKey(view))
                {
                    return;
                }
                
                _contextMenues.TryAdd(view, createMenuListener);
            }
        }
    }
}
