/*
 * Two one-way WPF value converters supply display values for bindings. The first turns a boolean
 * into a resource path for a tick image (true) or a cross image (false), and the component part of
 * that path is picked by which keyword appears in the configured product name. The second turns a
 * file object into its path for a grid tooltip. Both catch any exception, log its message and
 * stack trace, and return an empty string instead.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Windows.Data;
using Common;
using PrinoVex.Office.IOffice;

namespace OfficeRecoveryUIComponent.Classes.Converters
{
    #region Common Converters

    /// <summary>
    /// BooleanToString OVERRIDE from IValue converter
    /// </summary>
    class BooleanToString : System.Windows.Data.IValueConverter
    {
        #region Methods.
        /// <summary>
        /// Converter
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Stays empty when the product name matches none of the keywords or when anything
            // below throws, so the binding then receives an empty path.
            string str = string.Empty;
            try
            {
                // Unboxing needs a boxed bool; a null or a value of any other type throws here and
                // ends in the catch below.
                bool val = (bool)value;
                // The name is read on every conversion. The keyword checks below run in a fixed
                // order, so a name containing several keywords gets the path of the first one
                // matched.
                string ProductName = ConfigurationSettings.GetProductName();
                // Both branches test the same keywords in the same order and differ only in the
                // image file: the tick GIF for true, the cross PNG for false.
                if (val)
                {
                    if (ProductName.Contains("Word"))
                    {
                        str = "/PrinoVex Word Recovery;component/Images/Tick.gif";
                    }
                    else if (ProductName.Contains("Excel"))
                    {
                        str = "/PrinoVex Excel Recovery;component/Images/Tick.gif";
                    }
                    else if (ProductName.Contains("PowerPoint"))
                    {
                        str = "/PrinoVex Powerpoint Recovery;component/Images/Tick.gif";
                    }
                    else if (ProductName.Contains("DOCX"))
                    {
                        str = "/PrinoVex DOCX Viewer;component/Images/Tick.gif";
                    }
                    else if (ProductName.Contains("XLSX"))
                    {
                        str = "/PrinoVex XLSX Viewer;component/Images/Tick.gif";
                    }
                    else if (ProductName.Contains("PPTX"))
                    {
                        str = "/PrinoVex PPTX Viewer;component/Images/Tick.gif";
                    }
                }
                else
                {
                    if (ProductName.Contains("Word"))
                    {
                        str = "/PrinoVex Word Recovery;component/Images/Cross.png";
                    }
                    else if (ProductName.Contains("Excel"))
                    {
                        str = "/PrinoVex Excel Recovery;component/Images/Cross.png";
                    }
                    else if (ProductName.Contains("PowerPoint"))
                    {
                        str = "/PrinoVex Powerpoint Recovery;component/Images/Cross.png";
                    }
                    else if (ProductName.Contains("DOCX"))
                    {
                        str = "/PrinoVex DOCX Viewer;component/Images/Cross.png";
                    }
                    else if (ProductName.Contains("XLSX"))
                    {
                        str = "/PrinoVex XLSX Viewer;component/Images/Cross.png";
                    }
                    else if (ProductName.Contains("PPTX"))
                    {
                        str = "/PrinoVex PPTX Viewer;component/Images/Cross.png";
                    }
                }
            }
            catch (Exception _ex)
            {
                // The message and the stack trace go to the log as two separate entries, and the
                // exception is not rethrown.
                LogFile.Error(_ex.Message);
                LogFile.Error(_ex.StackTrace);
            }
            return str;
        }
        /// <summary>
        /// ConvertBack Not Due To One Way Converrsion
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings can use this converter, because any binding that pushes a
            // value back reaches this throw.
            throw new NotImplementedException();
        }
        #endregion //End Of Methods.
    }

    /// <summary>
    /// TOOL TIP OF FILE NAME IN GRID
    /// </summary>
    class FileToToolTip : System.Windows.Data.IValueConverter
    {
        #region Methods.

        /// <summary>
        /// Converter
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string str = string.Empty;
            try
            {
                // A value of another type fails this cast and lands in the catch, so the tooltip
                // then gets an empty string.
                OfficeFile file = (OfficeFile)value;
                // A null file yields null rather than the empty string that the error path
                // returns.
                str = file != null ? file.FilePath : null;
            }
            catch (Exception _ex)
            {
                LogFile.Error(_ex.Message);
                LogFile.Error(_ex.StackTrace);
            }
            return str;
        }
        /// <summary>
        /// ConvertBack Not Due To One Way Converrsion
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion //End Of Methods.
    }
    #endregion //End of Common Converters
}
