/*
 * Holds the row data for a file grid: a file's path and size plus two checkbox flags. Setting
 * either flag raises PropertyChanged so bound views refresh. Path and Size raise no notification,
 * so a later change to them is not pushed to the view.
 */
using System;
using System.ComponentModel;

namespace OfficeRecoveryUIComponent.Classes.GridView
{
   class FileInfoDataModel:INotifyPropertyChanged
    {
       

        #region CTORS

        /// <summary>
        /// Both flags start true, so every new row begins selected and master-checked.
        /// </summary>
        public FileInfoDataModel()
        {
            m_boolSelect = true;
            m_boolIsMasterChecked = true;
        }

        #endregion //CTORS
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
        #region Properties
        #region PropertyChanged Delegate
        protected void OnPropertyChanged(string p_strPropertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(p_strPropertyName));
        }
        #endregion

        private bool m_boolSelect;
        public bool Select
        {
            get
            {
                return m_boolSelect;
            }
            set
            {
                // The event is raised on every set, even when the value is unchanged.
                m_boolSelect = value;
                this.OnPropertyChanged("Select");
            }
        }

        private bool m_boolIsMasterChecked;
        public bool IsMasterChecked
        {
            get
            {
                return m_boolIsMasterChecked;
            }
            set
            {
                m_boolIsMasterChecked = value;
                this.OnPropertyChanged("IsMasterChecked");
            }
        }

        /// <summary>
        /// An auto-property with no change notification, unlike Select and IsMasterChecked.
        /// </summary>
        public string Path { get; set; }


        public long Size { get; set; }



        #endregion

       
    }
}
