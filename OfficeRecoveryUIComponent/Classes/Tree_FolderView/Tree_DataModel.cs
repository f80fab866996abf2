using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using PrinoVex.Office.IOffice;

namespace OfficeRecoveryUIComponent.Classes.Tree_FolderView
{
    /// <summary>
    /// This class stores the Tree view datas and its scan parent string.
    /// </summary>
    public class Tree_DataModel : DependencyObject, IParentNode<object>
    {
        private string m_strScanParentFolder;

        private readonly ObservableCollection<TreeItem> m_listTreeItems;

        private OfficeFolder m_OfficeFolder;

        /// <summary>
        /// Gets or sets the Parent folder name.
        /// </summary>
        public string ParentFolderName
        {
            get { return this.m_strScanParentFolder; }
            set { this.m_strScanParentFolder = value; }
        }

        /// <summary>
        /// Gets the item list.
        /// </summary>
        /// <value>
        /// The item list.
        /// </value>
        public ObservableCollection<TreeItem> ItemList
        {
            get { return this.m_listTreeItems; }
        }

        /// <summary>
        /// Get and Set the FolderInfo
        /// </summary>
        /// <value>
        /// The FolderInfo.
        /// </value>
        public OfficeFolder FolderInfo
        {
            get { return this.m_OfficeFolder; }
            set { this.m_OfficeFolder = value; }
        }

        /// <summary>
        /// Override the GetChildrenNodes() interface.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<object> GetChildrenNodes()
        {
            // Returns the live collection, so items added later are included in the next check
            // cascade.
            return this.ItemList;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Tree_DataModel" /> class.
        /// </summary>
        public Tree_DataModel()
        {
            this.m_strScanParentFolder = string.Empty;
            // Created once and readonly; callers add to and clear this instance instead of
            // replacing it, so bindings stay attached.
            this.m_listTreeItems = new ObservableCollection<TreeItem>();
            this.m_OfficeFolder = null;
        }
    }
}
