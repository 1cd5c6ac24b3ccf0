using System;
using Melradex.DataModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Data;


namespace Melradex.DataModel.Rules
{
    /// <summary>
    /// Further Initialization for Rule System.
    /// </summary>
    [Guid("91CCB2B7-3733-48EF-859A-BFEFDE366868"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IBoWrapper
    {
        /// <summary>
        /// Opens the rule repository, sets the the connection string the dictionary is using
        /// </summary>
        /// <param name="sConnString"></param>
        /// <returns></returns>
        long OpenRuleSession([MarshalAs(UnmanagedType.BStr)] string sConnString);

        /// <summary>
        /// Unused
        /// </summary>
        /// <param name="Servername"></param>
        /// <param name="DataBase"></param>
        /// <param name="PassName"></param>
        /// <param name="LogName"></param>
        /// <param name="DataBaseType"></param>
        /// <returns></returns>
        int OpenSession(
            [MarshalAs(UnmanagedType.BStr)] string Servername,
            [MarshalAs(UnmanagedType.BStr)] string DataBase,
            [MarshalAs(UnmanagedType.BStr)] string PassName,
            [MarshalAs(UnmanagedType.BStr)] string LogName,
            int DataBaseType);

        /// <summary>
        /// This function is no longer used
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        string ItemTag(long Index);

        /// <summary>
        /// This function is no longer used
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        string ItemTagValue(long Index);

        /// <summary>
        /// Retrieves the Name field of the object
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        string PrimaryColumn1(long Index);

        /// <summary>
        /// Unused
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        string PrimaryColumn2(long Index);

        /// <summary>
        /// Unused
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        string PrimaryColumn3(long Index);   

        /// <summary>
        /// Sets the value of a specific Index passed in on a specific property passed in
        /// </summary>
        /// <param name="sProperty"></param>
        /// <param name="sValue"></param>
        /// <param name="Index"></param>
        /// <returns></returns>
        long SetValue([MarshalAs(UnmanagedType.BStr)] string sProperty, [MarshalAs(UnmanagedType.BStr)] string sValue, long Index);

        /// <summary>
        /// Gets the value of a specific item on a specific property
        /// </summary>
        /// <param name="sProperty"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        string GetValue([MarshalAs(UnmanagedType.BStr)] string sProperty, long index);

        /// <summary>
        /// Unused
        /// </summary>
        /// <param name="sProperty"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        long GetValueNumber([MarshalAs(UnmanagedType.BStr)] string sProperty, long index);


        /// <summary>
        /// Gets the type of the known item
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        string ItemType(long Index);

        /// <summary>
        /// Closing a rulebase which is no longer used
        /// </summary>
        void CloseRuleBase();


        /// <summary>
        /// Open the rule service.  Sets interface mode.
        /// </summary>
        /// <returns></returns>
        long OpenRuleService();

        /// <summary>
        /// View the inconsistent data in the rule buffer.
        /// </summary>
        /// <returns></returns>
        bool ViewBuffer();

        /// <summary>
        /// Open a rule buffer to hold inconsistent data as it is being evaluated
        /// </summary>
        void OpenRuleBuffer();

        /// <summary>
        /// Unused
        /// </summary>
        /// <param name="bSystemRuleOnly"></param>
        void RuleSystemLevelMode(bool bSystemRuleOnly);

        /// <summary>
        /// Sets the mode parameters for how the interface handles the inconsistent data
        /// </summary>
        /// <param name="bMode"></param>
        /// <param name="Mode"></param>
        void BatchModeParm(bool bMode, long Mode);


        /// <summary>
        /// Check GUI rules for inconsistencies
        /// </summary>
        /// <param name="InterfaceIndex"></param>
        /// <returns>string (names of failed rules)</returns>
        string CheckGUIRules(long InterfaceIndex);
        
        /// <summary>
        /// Check item rules for a specific item and a specific interface
        /// </summary>
        /// <param name="RuleType"></param>
        /// <param name="bPropertyChanged"></param>
        /// <param name="InterfaceIndex"></param>
        /// <param name="ItemIndex"></param>
        /// <returns></returns>
        long CheckItemRules(long RuleType, bool bPropertyChanged, long InterfaceIndex, long ItemIndex);
        
        /// <summary>
        /// Create a business object for use as an index.
        /// </summary>
        /// <param name="ItemType"></param>
        /// <returns></returns>
        long CreateBo([MarshalAs(UnmanagedType.BStr)] string ItemType);

        /// <summary>
        /// Commits a business object in the registry to its base dictionary
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        long CommitItem(long Index);

        /// <summary>
        /// This method is no longer used
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        long CreateItem(long Index);
        
        /// <summary>
        /// Gets an item by name based on parameters passed
        /// </summary>
        /// <param name="ID1"></param>
        /// <param name="ID2"></param>
        /// <param name="ID3"></param>
        /// <param name="Index"></param>
        /// <returns></returns>
        long GetItem(long ID1, long ID2, long ID3, long Index);

        /// <summary>
        /// This method is no longer used
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        long DestroyItem(long Index);

        /// <summary>
        /// Returns true or false determining if a property has been modified or not
        /// </summary>
        /// <param name="sPropName"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        bool IsModified([MarshalAs(UnmanagedType.BStr)] string sPropName, long index);

        /// <summary>
        /// Gets the list of items in a specific relation
        /// </summary>
        /// <param name="lRelationID"></param>
        /// <param name="StartIndex"></param>
        /// <param name="ItemCount"></param>
        /// <param name="Index"></param>
        /// <returns></returns>
        long ReteriveRelatedItems(long lRelationID, ref long StartIndex, ref long ItemCount, long Index);

        /// <summary>
        /// Returns the attribute/property type of a specific property on a specific item
        /// </summary>
        /// <param name="sProperty"></param>
        /// <param name="Index"></param>
        /// <returns></returns>
        string getFieldType([MarshalAs(UnmanagedType.BStr)] string sProperty, long Index);

        /// <summary>
        /// Gets the original value of an index/property pairing BEFORE changes were made
        /// </summary>
        /// <param name="sProperty"></param>
        /// <param name="Index"></param>
        /// <returns></returns>
        string getOrignValue([MarshalAs(UnmanagedType.BStr)] string sProperty, long Index);

        /// <summary>
        /// Returns whether or not an item is a new item or not
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        bool getIsNewItem(long Index);

        /// <summary>
        /// Passes the SPI session object and stores it for later use by the registry object
        /// </summary>
        /// <param name="Seesion"></param>
        /// <returns></returns>
        int getSPISession([MarshalAs(UnmanagedType.IUnknown)] object Seesion);

        /// <summary>
        /// Returns whether or not a value in a property for an object is null
        /// </summary>
        /// <returns></returns>

        bool IsValueNull();
    }
}
