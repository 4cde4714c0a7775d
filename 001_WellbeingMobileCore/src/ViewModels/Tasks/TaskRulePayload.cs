/*
 * Holds a rule payload's identifier, its payload type and a tag, all settable.
 */
using System;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    public class TaskRulePayload
    {
        public Guid Id { get; set; }

        public TaskRulePayloadTypes Type { get; set; }

        public string Tag { get; set; }
    }
}
