using System.Collections.Generic;
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmMobile.Core.Mvvm.Api;
using SkiaSharp.Views.Android;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.FloorPlanner
{
    /// <summary>
    /// The robot's maps, one row each with the map drawn in it; a tap runs ShowMapCommand, which
    /// opens a saved map in the map viewer and an unsaved one in the mapping-completed screen.
    /// With no maps a short explanation is shown instead of the list.
    /// </summary>
    public class MapListFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IMapListViewModel>
    {
        #region Private Fields

        /// <summary>
        /// Pixels per dp, passed to the drawing code.
        /// </summary>
        private float pxPerDp = Android.App.Application.Context.Resources.DisplayMetrics.Density;
        private RecyclerView _rclMaps;
        private MapListAdapter _adapter;
        private View _layoutNoMaps;

        /// <summary>
        /// Drawings already loaded, by persistent map id; kept across list refreshes so a map is
        /// fetched once per screen.
        /// </summary>
        private readonly Dictionary<string, IMarchingSquareMapsHolder> _mapDrawings = new Dictionary<string, IMarchingSquareMapsHolder>();
        private readonly HashSet<string> _mapDrawingsRequested = new HashSet<string>();

        #endregion

        #region Life Cycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.fragment_map_list, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetupUI();
        }

        #endregion

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(ViewModel.Maps):
                    ShowMaps();
                    break;
            }
        }

        #region Methods

        void SetupUI()
        {
            if (View == null)
                return;

            InitCommonUIElements(LanguageService.GetResourceString(StringKey.MenuItemMaps));

            _layoutNoMaps = View.FindViewById<View>(Resource.Id.layoutNoMaps);
            View.FindViewById<TextView>(Resource.Id.lblNoMapsHeader).Text = LanguageService.GetResourceString(StringKey.MapsNoMapsHeader);
            View.FindViewById<TextView>(Resource.Id.lblNoMapsBody).Text = LanguageService.GetResourceString(StringKey.MapsNoMapsBody);

            _rclMaps = View.FindViewById<RecyclerView>(Resource.Id.rclMaps);
            _rclMaps.SetLayoutManager(new LinearLayoutManager(Activity) { Orientation = LinearLayoutManager.Vertical });
            _adapter = new MapListAdapter(DrawMap, mapItem => ViewModel?.ShowMapCommand?.Execute(mapItem));
            _rclMaps.SetAdapter(_adapter);

            ShowMaps();
        }

        /// <summary>
        /// The list starts empty and is replaced once the maps have been read, so the explanation
        /// shows only when a loaded list has no maps.
        /// </summary>
        void ShowMaps()
        {
            if (_adapter == null || ViewModel?.Maps == null)
                return;

            var maps = ViewModel.Maps;
            _layoutNoMaps.Visibility = maps.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
            _rclMaps.Visibility = maps.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            _adapter.Update(maps);

            LoadMapDrawings(maps);
        }

        /// <summary>
        /// Fetches each map's drawing in turn and redraws its row when it arrives; a failed fetch
        /// leaves that row without a drawing and is not retried.
        /// </summary>
        async void LoadMapDrawings(List<MapItem> maps)
        {
            var mapsHandler = Resolver.Resolve<IMapsHandler>();

            foreach (var mapItem in maps)
            {
                if (mapItem?.PersistentMapId == null || !_mapDrawingsRequested.Add(mapItem.PersistentMapId))
                    continue;

                var persistentMap = await mapsHandler.SetFloorPlannerMap(mapItem.ApplianceId, mapItem.PersistentMapId, mapItem.SequenceNumber);
                if (persistentMap == null)
                    continue;

                // A holder of its own per row, so the rows do not share bounds.
                var mapDrawing = new MarchingSquareMapsHolder();
                mapDrawing[RvcMapType.PersistentMap] = persistentMap;
                mapDrawing.Zones = mapItem.InteractiveMap?.Zones;
                mapDrawing.NormalizedRotation = mapItem.InteractiveMap?.Rotation;
                _mapDrawings[mapItem.PersistentMapId] = mapDrawing;

                _adapter?.Redraw(mapItem);
            }
        }

        /// <summary>
        /// Draws with the robot's own colours, as its historical maps are drawn; false when the
        /// drawing or the robot is not there yet.
        /// </summary>
        bool DrawMap(MapItem mapItem, SKPaintSurfaceEventArgs e)
        {
            if (mapItem?.PersistentMapId == null || e == null)
                return false;

            if (!_mapDrawings.TryGetValue(mapItem.PersistentMapId, out var mapDrawing))
                return false;

            var robot = Resolver.Resolve<IApplianceStateService>().GetAppliance<IRobotViewModel>(mapItem.ApplianceId);
            if (robot == null)
                return false;

            robot.DrawHistoricalMap(mapDrawing, e.Surface.Canvas, e.Info.Width, e.Info.Height, pxPerDp, Util.GetColorInHexString(Context, Resource.Color.sea_grey));
            return true;
        }

        #endregion
    }
}
