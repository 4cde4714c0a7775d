/*
 * Holds one grid cell's on flag and its four-bit marching-squares case.
 */
namespace WellbeingMobile.Core.Common
{
    public class MarchingSquareInfo
    {
        public bool IsOn { get; set; }
        public short IsoCaseId { get; set; }
    }
}
