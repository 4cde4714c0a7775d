/*
 * Carries the FAQ section id that batch navigation resolves to a category.
 */
namespace WellbeingMobile.Core.ViewModels.FAQ
{
    using MvvmMobile.Core.ViewModel;

    public class FaqSectionsViewModelSectionPayload : IPayload
    {
		public int SectionId { get; set; }
    }
}
