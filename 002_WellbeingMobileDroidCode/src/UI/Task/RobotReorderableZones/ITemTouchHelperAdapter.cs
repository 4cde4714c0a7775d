namespace WellbeingMobile.Droid.Code.UI.Task.RobotReorderableZones
{
    /// <summary>
    /// An adapter whose items the ItemTouchHelper callback can move by dragging.
    /// </summary>
    public interface ITemTouchHelperAdapter
    {
        bool OnItemMove(int fromPosition, int toPosition);
    }
}
