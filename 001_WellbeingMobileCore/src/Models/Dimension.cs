/*
 * Mutable integer width and height pair; setters accept any int value.
 */
namespace WellbeingMobile.Core.Models
{
    public class Dimension
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
