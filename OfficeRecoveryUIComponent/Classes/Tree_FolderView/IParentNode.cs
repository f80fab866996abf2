using System.Collections.Generic;

namespace OfficeRecoveryUIComponent.Classes.Tree_FolderView
{
    /// <summary>
    /// A tree node with children, whose check state Tree_ItemHelper passes down and gathers up.
    /// </summary>
    public interface IParentNode<T>
    {
        IEnumerable<T> GetChildrenNodes();
    }
}
