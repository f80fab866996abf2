/*
 * Mutable holder made only of auto-properties, with no logic or checks; each property keeps its
 * type's default value until a caller sets it.
 */
using PrinoVex.Office.Params;

namespace OfficeRecoveryUIComponent.Reader.Manager
{
    internal class OfficeReaderParams
    {
        public string DllPath
        {
            get;
            set;
        }

        public string FactoryclassName
        {
            get;
            set;
        }

        public object[] Parameters
        {
            get;
            set;
        }

        public OfficeParams.RepairType RepairType
        {
            get;
            set;
        }

        public OfficeParams OfficeParams
        {
            get;
            set;
        }
    }
}
