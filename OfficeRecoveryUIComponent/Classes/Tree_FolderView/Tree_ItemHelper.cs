using System;
using System.Linq;
using System.Windows;

namespace OfficeRecoveryUIComponent.Classes.Tree_FolderView
{
    /// <summary>
    ///     Helper class for checkbox easy acess
    ///     1) IsChecked property: to easily check the states of the checkbox.
    ///     2) ScanParent property: to easily associate with scan parent.
    /// </summary>
    class Tree_ItemHelper : DependencyObject
    {
        private static string s_IsCheckedString;

        private static string s_ScanParentString;

        #region IsChecked

        /// <summary>
        /// 1) IsChecked property: to easily check the states of the checkbox.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty;

        public static void OnIsCheckedPropertyChanged(DependencyObject p_dependencyObject,
            DependencyPropertyChangedEventArgs p_PropertyArgs)
        {
            try
            {
                // Only nodes that implement IParentNode push their state down; a plain TreeItem
                // only reports upward.
                var a_ScanTreeParent = p_dependencyObject as IParentNode<object>;
                var a_ScanTreeNode = p_dependencyObject;
                // Check all the child node based on your current node
                if (a_ScanTreeParent != null)
                {
                    // Continue only when the new value is not null
                    var a_result = (bool?) p_PropertyArgs.NewValue;
                    // A null (mixed) state is never pushed to children, otherwise recomputing a
                    // parent would wipe out its children's choices.
                    if (a_result != null)
                    {
                        // Set the IsChecked state to all its children node
                        foreach (DependencyObject a_Node in a_ScanTreeParent.GetChildrenNodes())
                        {
                            // Each child set here raises this handler again, which recurses down
                            // its own subtree and then recomputes this node from below.
                            SetIsChecked(a_Node, (bool?) p_PropertyArgs.NewValue);
                        }
                    }
                }

                // check whether the ScanParent.ChildrensNodes are all true then true, else all false then false, or else null.
                if (a_ScanTreeNode != null)
                {
                    // ScanParent must be set to an object that is both an IParentNode and a
                    // DependencyObject for the upward update to work.
                    var a_parentView = a_ScanTreeNode.GetValue(ScanParentProperty) as IParentNode<object>;
                    var a_ViewParentNode =
                        a_ScanTreeNode.GetValue(ScanParentProperty) as DependencyObject;
                    // check the number of nodes in the parent which is true.
                    var trueNodes = a_parentView?.GetChildrenNodes()?.Where(x =>
                    {
                        bool? isChecked = (GetIsChecked(x as DependencyObject));
                        return isChecked == true;
                    }).Count() ?? 0;
                    // check the number of nodes in the parent which is false.
                    var falseNodes = a_parentView?.GetChildrenNodes()?.Where(x =>
                    {
                        bool? isChecked = (GetIsChecked(x as DependencyObject));
                        return isChecked == false;
                    }).Count() ?? 0;
                    // for mixed state, we will need to consider both the true and false states.
                    if (trueNodes > 0 && falseNodes > 0)
                    {
                        // Setting the parent to null does not cascade down, which prevents a loop
                        // between parent and child updates.
                        SetIsChecked(a_ViewParentNode, null);
                    }
                    // if all the nodes are true, then the parent node is also true
                    // if the falsenode is 0, then only TRUE will be the status of parent node.
                    else if (trueNodes > 0)
                    {
                        SetIsChecked(a_ViewParentNode, true);
                    }
                    // if all the nodes are false, then the parent node is also false.
                    // if the truenode is 0, then only FALSE will be the status of the parent node.
                    else
                    {
                        // A node with no ScanParent counts 0 and 0 and lands here, but
                        // SetIsChecked ignores a null target.
                        SetIsChecked(a_ViewParentNode, false);
                    }
                }
            }
            catch (Exception ex)
            {
                Common.LogFile.Error(ex.Message);
                Common.LogFile.Error(ex.StackTrace);
            }
        }

        public static void SetIsChecked(DependencyObject p_dependencyObject, bool? p_IsChecked)
        {
            // Null-conditional: a missing node is skipped silently.
            p_dependencyObject?.SetValue(IsCheckedProperty, p_IsChecked);
        }

        public static bool? GetIsChecked(DependencyObject p_dependencyObject)
        {
            return (bool?) p_dependencyObject?.GetValue(IsCheckedProperty);
        }

        #endregion

        #region ScanTree parent node: to set and get the ScanParent.

        /// <summary>
        /// 2) ScanParent property: to easily associate with scan parent.
        /// </summary>
        public static readonly DependencyProperty ScanParentProperty;

        /// <summary>
        /// Sets the parent. In case of the ScanParent class, we will pass the TreeViewItem as the parent.
        /// </summary>
        /// <param name="p_DependencyObject">The p_dependency object.</param>
        /// <param name="p_objParent">The p_obj parent.</param>
        public static void SetParent(DependencyObject p_DependencyObject, object p_objParent)
        {
            p_DependencyObject?.SetValue(ScanParentProperty, p_objParent);
        }

        public static object GetParent(DependencyObject p_DependencyObject)
        {
            return p_DependencyObject?.GetValue(ScanParentProperty);
        }

        #endregion

        /// <summary>
        ///     Initializes a new instance of the <see cref="Tree_ItemHelper" /> class.
        /// </summary>
        public Tree_ItemHelper()
        {
        }

        /// <summary>
        ///     Initializes the <see cref="Tree_ItemHelper" /> class.
        /// </summary>
        static Tree_ItemHelper()
        {
            s_IsCheckedString = "IsChecked";
            s_ScanParentString = "ScanParent";

            // Defaults to false, so an item starts unchecked; the callback fires only when the
            // value really changes, which ends the parent-child recursion.
            IsCheckedProperty = DependencyProperty.RegisterAttached(s_IsCheckedString, typeof (bool?),
                typeof (Tree_ItemHelper),
                new PropertyMetadata(false, OnIsCheckedPropertyChanged));
            ScanParentProperty = DependencyProperty.RegisterAttached(s_ScanParentString, typeof (object),
                typeof (Tree_ItemHelper));
        }
    }
}
