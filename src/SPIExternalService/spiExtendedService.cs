/*
 * Declares what a plug-in implements to check one attribute value or to calculate attribute values
 * for an item, with error text and code read back through ErrDesc and ErrCode. ParmInfo carries
 * the item's input to the calculation, and CalcReturnInfo carries its result.
 */
namespace SPIExternalService
{
    /// <summary>
    /// Implemented by a Custom Validation / Custom Update plug-in assembly in the application folder.
    /// </summary>
    public interface spiExtendedService
    {
        bool CustomValidation(string sAttribute, string sValue, bool bModified, string sItemType, string sPrimaryAttribute, string sPrimaryValue, int nUnitId);

        CalcReturnInfo CustomCalculation(ParmInfo objParm);

        string ErrDesc();

        int ErrCode();
    }

    public class CalcReturnInfo
    {
        public bool bRet;
        public string[] AttrName;
        public string[] AttrValue;
    }

    public struct ParmInfo
    {
        public bool ItemNew;
        public string[] AttrName;
        public string[] AttrValue;
        public string[] IsModified;
        public string ItemType;
        public int LowerPBSID;
        public string PrimaryAttr;
        public string PrimaryValue;
    }
}
