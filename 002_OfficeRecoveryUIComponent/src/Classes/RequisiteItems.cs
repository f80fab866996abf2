using System.Runtime.CompilerServices;

namespace OfficeRecoveryUIComponent.Classes
{
    /// <summary>
    /// Plain data holder for a requirement list row; it raises no change notifications, so bindings
    /// do not see later updates.
    /// </summary>
    class RequisiteItems
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RequisiteItems()
        {
        }

        public string TaskItem { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool Status { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Description is a bool, not text, despite the name.
        /// </summary>
        public bool Description { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }
}
