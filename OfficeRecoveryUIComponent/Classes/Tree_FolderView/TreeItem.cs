using System.Windows;
using PrinoVex.Office.IOffice;

namespace OfficeRecoveryUIComponent.Classes.Tree_FolderView
{
    /// <summary>
    /// This class hold the class variable for the tree item parent
    /// </summary>
    public class TreeItem : DependencyObject
    {
        private string m_strName;

        private OfficeFile m_OfficeFile;

        /// <summary>
        /// Plain field without change notification, so the UI only picks up changes when it
        /// re-reads the property.
        /// </summary>
        private Visibility m_ShowPreviewSpinner;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is spinner visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is spinner visible; otherwise, <c>false</c>.
        /// </value>
        public Visibility IsSpinnerVisible
        {
            get { return this.m_ShowPreviewSpinner; }
            set
            {
                if (this.m_ShowPreviewSpinner != value)
                {
                    this.m_ShowPreviewSpinner = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets FileInfo.
        /// </summary>
        public OfficeFile FileInfo
        {
            get { return this.m_OfficeFile; }
            set { this.m_OfficeFile = value; }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get { return this.m_strName; }
            set { this.m_strName = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeItem" /> class.
        /// </summary>
        public TreeItem()
        {
            this.m_strName = string.Empty;
            this.m_OfficeFile = null;
            // Hidden rather than Collapsed, so the spinner keeps its layout space while it is not
            // shown.
            this.m_ShowPreviewSpinner = Visibility.Hidden;
        }
    }
}
