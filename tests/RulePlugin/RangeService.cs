// The plug-in the sample rules 'Steam range' (Custom Validation) and 'Water range' (Custom Update) name,
// the Custom Update on loops that the tests add, and RangeTable, a class that is no service.
using System;
using SPIExternalService;

namespace RulePlugin
{
    public class RangeService : spiExtendedService
    {
        private string m_sErrDesc = "";
        private int m_nErrCode;

        public bool CustomValidation(string sAttribute, string sValue, bool bModified, string sItemType, string sPrimaryAttribute, string sPrimaryValue, int nUnitId)
        {
            if (sAttribute == "RANGE_MAX" && Convert.ToDouble(sValue) > 400)
            {
                m_sErrDesc = sPrimaryValue + ": a steam range ends at 400";
                m_nErrCode = -1;
                return false;
            }
            return true;
        }

        public CalcReturnInfo CustomCalculation(ParmInfo objParm)
        {
            CalcReturnInfo objResult = new CalcReturnInfo();
            objResult.bRet = true;
            if (objParm.ItemType == "loop")
            {
                // A loop's service records whether its name, the last attribute handed in, was modified.
                objResult.AttrName = new[] { "loop_service" };
                objResult.AttrValue = new[] { objParm.AttrName[objParm.AttrName.Length - 1] + " modified: " + objParm.IsModified[objParm.IsModified.Length - 1] };
                return objResult;
            }
            // Every item type other than loop gets the range 0 to 100.
            objResult.AttrName = new[] { "range_min", "range_max" };
            objResult.AttrValue = new[] { "0", "100" };
            return objResult;
        }

        public string ErrDesc()
        {
            return m_sErrDesc;
        }

        public int ErrCode()
        {
            return m_nErrCode;
        }
    }

    public class RangeTable
    {
    }
}
