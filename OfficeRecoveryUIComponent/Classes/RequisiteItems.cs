/*
 * Plain data holder pairing a task item text with two boolean flags.
 */
namespace OfficeRecoveryUIComponent.Classes
{
    class RequisiteItems
    {
        public RequisiteItems()
        {
        }

        public string TaskItem { get; set; }

        public bool Status { get; set; }

        public bool Description { get; set; }
    }
}
