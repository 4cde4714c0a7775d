/*
 * Feeds a RecyclerView with one row per IAddTaskPayload, each showing the payload's title, a
 * product-category subtitle and a thumbnail chosen from its model type. OnCreateViewHolder
 * inflates the row and wires its click to the supplied command. OnBindViewHolder fills the row and
 * stores the payload on the holder so that the click handler can pass it on. The adapter keeps a
 * reference to the caller's list, so ItemCount and binding follow that list's current contents.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using WellbeingMobile.Core.ViewModels.Tasks;
using WellbeingMobile.Droid.Code.Common.Services;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Models;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm.Api;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Droid.Code.Common.Helpers;

namespace WellbeingMobile.Droid.Code.UI.Task
{
    public class AddTaskAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {
        #region Fields
        private RelayCommand<IAddTaskPayload> _addTaskCommand;
        #endregion

        #region Properties
        public List<IAddTaskPayload> Items;
        /// <summary>
        /// Resolved anew on every access and cast to the Droid implementation; the explicit cast
        /// throws if the resolver returns a different ILanguageService type.
        /// </summary>
        public Common.Services.LanguageService LanguageService => (Common.Services.LanguageService)Resolver.Resolve<ILanguageService>();
        public override int ItemCount => Items.Count;
        #endregion

        #region Constructors
        public AddTaskAdapter(List<IAddTaskPayload> items, RelayCommand<IAddTaskPayload> addTaskCommand)
        {
            Items = items;
            _addTaskCommand = addTaskCommand;
        }
        #endregion

        #region Methods
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_add_task, parent, false);
            var viewHolder = new AddTaskViewHolder(itemView);
            // Attached once per holder, not once per bind; the lambda reads viewHolder.Item when
            // clicked, so a recycled holder runs the command with whatever payload it was last
            // bound to.
            viewHolder.Root.Click += (sender, e) => _addTaskCommand.Execute(viewHolder.Item);

            return viewHolder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is AddTaskViewHolder taskHolder)
            {
                var currentItem = Items[position];
                taskHolder.Title.Text = currentItem.Title;

                // Only the A9, A5, A7 and I9 models set the subtitle and image here; any other
                // model type keeps the values from the holder's previous binding.
                switch (currentItem.ModelType)
                {
                    case ApplianceModel.PureA9:
                    case ApplianceModel.PureA5:
                    case ApplianceModel.PureA7:
                        taskHolder.SubTitle.Text = LanguageService.GetResourceString(StringKey.SelectProductAirPurifier);
                        taskHolder.ImageAppliance.SetImageResource(PurifierHelper.GetPurifierThumbnailResource(currentItem.ApplianceInformation, currentItem.ModelType));
                        break;
                    case ApplianceModel.PureI9:
                        taskHolder.SubTitle.Text = LanguageService.GetResourceString(StringKey.SelectProductVacCleaner);
                        taskHolder.ImageAppliance.SetImageResource(RobotHelper.GetRobotThumbnailResource(currentItem.ApplianceInformation));
                        break;
                }

                // Stored after the views are filled, so the click handler from OnCreateViewHolder
                // sends the payload now on screen.
                taskHolder.Item = currentItem;
            }
        }
        #endregion

        internal class AddTaskViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
        {
            #region Constructor
            public AddTaskViewHolder(View itemView) : base(itemView)
            {
                Root = itemView.FindViewById<View>(Resource.Id.rootView);
                Title = itemView.FindViewById<TextView>(Resource.Id.lblTitle);
                SubTitle = itemView.FindViewById<TextView>(Resource.Id.lblSubTitle);
                ImageAppliance = itemView.FindViewById<ImageView>(Resource.Id.imageAppliance);
            }
            #endregion

            #region Properties
            public View Root { get; set; }
            public TextView Title { get; set; }
            public TextView SubTitle { get; set; }
            public ImageView ImageAppliance { get; set; }
            public IAddTaskPayload Item { get; set; }
            #endregion
        }
    }
}
