/*
 * Lists every known purifier and robot as a target for a new task and opens the matching task
 * editor for the chosen entry. InitWithPayload takes the proposed task name from the incoming
 * payload. Each activation rebuilds the list from the appliance state service and stamps that name
 * on every entry. The chosen entry itself becomes the editor's payload, and cancel navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Navigation;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
  public class AddTaskViewModel : WellbeingBaseViewModel, IAddTaskViewModel
  {
    #region Members

    #region Private
    private readonly IApplianceStateService _applianceStateService;
    private List<IAddTaskPayload> _items;
    #endregion

    #endregion

    #region Properties

    #region Public

    /// <summary>
    /// Stays null when no IPrepareAddTaskPayload is found, and every entry then carries a null
    /// Name.
    /// </summary>
    public string NextTaskName { get; private set; }

    public List<IAddTaskPayload> Items
    {
      get { return _items; }
      private set
      {
        _items = value;
        NotifyPropertyChanged("Items");
      }
    }

    public RelayCommand<IAddTaskPayload> AddTaskCommand { get; }

    public RelayCommand CancelCommand { get; }

    #endregion

    #endregion

    #region Constructor

    public AddTaskViewModel(IWellbeingNavigation aNavigation, IApplianceStateService anApplianceStateService) : base(aNavigation)
    {
			_applianceStateService = anApplianceStateService;

      // Starts empty so bindings have a list before the first activation fills it.
      Items = new List<IAddTaskPayload>();

      AddTaskCommand = new RelayCommand<IAddTaskPayload>((item) =>
      {
        // Only the three purifier models go to the purifier editor. Every other model type goes to
        // the robot editor, which here means the robot entries.
        if(item.ModelType == ApplianceModel.PureA5 || item.ModelType == ApplianceModel.PureA7 || item.ModelType == ApplianceModel.PureA9)
        {
          aNavigation.NavigateTo<IEditTaskPurifierViewModel>(item);
        }
        else
          aNavigation.NavigateTo<IEditTaskRobotViewModel>(item);
      });

      CancelCommand = new RelayCommand(() => aNavigation.NavigateBack());
    }

    #endregion

    #region WellbeingBaseViewModel
    public override void InitWithPayload(Guid payloadId)
    {
      base.InitWithPayload(payloadId);
      var args = LoadPayload<IPrepareAddTaskPayload>(payloadId);
      if(args != null)
      {
        NextTaskName = args.NextTaskName;
      }
    }

    public override void OnActivated()
    {
      base.OnActivated();

      // The full list is built first and assigned once, so the view gets one Items notification
      // per activation and appliances gone since the last activation drop out.
      var allItems = new List<IAddTaskPayload>();

      // Order is A9, A5 and A7 purifiers, then robots. Each group is sorted by name on its own, so
      // an A5 named "Attic" still follows an A9 named "Study".
      AddPurifiers(ref allItems);
      AddRobots(ref allItems);

      Items = allItems;
    }
    #endregion

    #region Private Methods

    private void AddPurifiers(ref List<IAddTaskPayload> allItems)
    {
      var purifiersA9 = _applianceStateService.GetAppliances<IPureA9ViewModel>().OrderBy(a => a.ApplianceName);
      foreach(var appliance in purifiersA9)
      {
        // ViewModelInterfaceType records which appliance view model type produced the entry, next
        // to the model enum.
        allItems.Add(new AddTaskPayload()
        {
          Name = NextTaskName,
          ApplianceID = appliance.ItemId,
          ModelType = ApplianceModel.PureA9,
          ViewModelInterfaceType = typeof(IPureA9ViewModel),

          Title = appliance.ApplianceName,
          ApplianceInformation = appliance.Information

        });
      }

      var purifiersA5 = _applianceStateService.GetAppliances<IPureA5ViewModel>().OrderBy(a => a.ApplianceName);
      foreach(var appliance in purifiersA5)
      {
        allItems.Add(new AddTaskPayload()
        {
          Name = NextTaskName,
          ApplianceID = appliance.ItemId,
          ModelType = ApplianceModel.PureA5,
          ViewModelInterfaceType = typeof(IPureA5ViewModel),

          Title = appliance.ApplianceName,
          ApplianceInformation = appliance.Information

        });
      }


      var purifiersA7 = _applianceStateService.GetAppliances<IPureA7ViewModel>().OrderBy(a => a.ApplianceName);
      foreach(var appliance in purifiersA7)
      {
        allItems.Add(new AddTaskPayload()
        {
          Name = NextTaskName,
          ApplianceID = appliance.ItemId,
          ModelType = ApplianceModel.PureA7,
          ViewModelInterfaceType = typeof(IPureA7ViewModel),

          Title = appliance.ApplianceName,
          ApplianceInformation = appliance.Information

        });
      }
    }

    private void AddRobots(ref List<IAddTaskPayload> allItems)
    {
      var robots = _applianceStateService.GetAppliances<IRobotViewModel>().OrderBy(a => a.ApplianceName);
      foreach(var appliance in robots)
      {
        allItems.Add(new AddTaskPayload()
        {
          Name = NextTaskName,
          ApplianceID = appliance.ItemId,
          ModelType = ApplianceModel.PureI9,
          ViewModelInterfaceType = typeof(IRobotViewModel),

          Title = appliance.ApplianceName,
          ApplianceInformation = appliance.Information
        });
      }
    }

    #endregion
  }
}
