using System;
using System.Collections.Generic;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Navigation.Args;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.FAQ;

namespace WellbeingMobile.Core.Navigation
{
    public class WellbeingNavigationBase 
    {
        /// <summary>
        /// A fixed key, so each new batch replaces the previous one in the shared payload store.
        /// </summary>
        public const string BatchNavigationPayloadId = "062c056a-94d1-4276-98d5-ca4a4e252cbe";

        /// <summary>
        /// Queues the FAQ sections screen and then the list for one section. The list item carries
        /// the section ID, so the user lands in that section.
        /// </summary>
        public virtual void NavigateToFaq(int sectionId, bool executeFirstStep)
        {
            BatchNavigationPayload navigationPayload = new BatchNavigationPayload
            {
                NavigationQueue = new Queue<NavigationQueueItem>()
            };

            navigationPayload.NavigationQueue.Enqueue(new NavigationQueueItem
            {
                WellbeingBaseViewModelType = typeof(IFaqSectionsViewModel)
            });

            navigationPayload.NavigationQueue.Enqueue(new NavigationQueueItem
            {
                WellbeingBaseViewModelType = typeof(IFaqListViewModel),
                Payload = new FaqSectionsViewModelSectionPayload {SectionId = sectionId}
            });

            StartNavigationQueue(navigationPayload, executeFirstStep);
        }

        /// <summary>
        /// Starts a usually has done via navigationService.NavigateToBatch
        /// In case the first navigation needs to be done above BaseViewModel
        /// Or with a custom navigationService
        /// </summary>
        public static void StartNavigationQueue(BatchNavigationPayload payload, bool executeFirstStep = true)
        {
            InitBatchNavigation(payload, executeFirstStep);
        }

        private static void InitBatchNavigation(BatchNavigationPayload payload, bool executeFirstStep)
        {
            // Don't start if there is nothing to navigate.
            if (payload?.NavigationQueue == null || payload.NavigationQueue.Count == 0)
            {
                return;
            }
            
            // With executeFirstStep off, the whole queue is stored and nothing is navigated here.
            var isLastOne = false;
            NavigationQueueItem firstOrder = null;
            if (executeFirstStep)
            {
                // Counted before the dequeue: true when the first step is also the only one.
                isLastOne = payload.NavigationQueue.Count == 1;
                firstOrder = payload.NavigationQueue.Dequeue();
            }

            var payloads = Resolver.Resolve<MvvmMobile.Core.ViewModel.IPayloads>();

            var id = new Guid(BatchNavigationPayloadId);
            // Clears any earlier batch under the same key before adding, so Add does not meet an
            // existing entry.
            payloads.Remove(id);

            // NavigationManager is always only on the top of Navigation Stack, that's why this navigation must be pushed above the stack.
            payloads.Add(id, payload);
            
            if (executeFirstStep)
            {
                // The first step leaves the stored queue, and later steps are taken from the
                // payload under the fixed key.
                Resolver.Resolve<IWellbeingNavigation>()?.NavigateTo(firstOrder.WellbeingBaseViewModelType,
                    firstOrder.Payload, null, animated: false, isLastOne: isLastOne); // Don't animate to not move the screen weirdly
            }
        }
    }
}
