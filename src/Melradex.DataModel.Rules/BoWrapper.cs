/*
 * Exposes a COM-visible object through which unmanaged callers read and write item properties and
 * run rules. Most methods join their parameters into a '!'-separated argument string, send it with
 * an operation name through Global.Instance.Proxy against Global.objMainInterface, and convert the
 * reply string to the caller's type. Exceptions are caught, logged and mostly turned into E_FAIL
 * (-1), the text "E_FAIL" or false. The rule methods instead work on a RuleAnalyze instance that
 * OpenSession or OpenRuleSession must create first. CheckGUIRules and CheckItemRules repoint
 * Global.objMainInterface, which changes the target of every later proxy call.
 */
using Melradex.Communication.Proxy;
using Melradex.Core.Initialize;
using System;
using System.Runtime.InteropServices;

namespace Melradex.DataModel.Rules
{
    /// <summary>
    /// Registered for COM with no generated class interface, so callers reach its members through
    /// IBoWrapper. IBoWrapper is also named as the COM event source interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IBoWrapper))]
    [Guid("D31D213E-0525-4A26-B73D-B53EE9C03E06")]
    [ComVisible(true)]
    public class BoWrapper : IBoWrapper
    {
        /// <summary>
        /// Rule engine shared by every rule method. It stays null until OpenSession or
        /// OpenRuleSession creates it, and later calls reuse the same instance.
        /// </summary>
        private RuleAnalyze CRule;

        /// <summary>
        /// Success code returned by ReteriveRelatedItems. Its value is 1, not the usual COM zero,
        /// so callers must compare against 1.
        /// </summary>
        private const long S_OK = 1L;

        /// <summary>
        /// Failure code returned by most long-returning methods. Callers must tell -1 apart from
        /// real values returned by the proxy.
        /// </summary>
        private const long E_FAIL = -1L;

        /// <summary>
        /// Reads a numeric property through the proxy. Any exception, including a reply that cannot
        /// be parsed as a 64-bit integer, yields E_FAIL.
        /// </summary>
        public long GetValueNumber([MarshalAs(UnmanagedType.BStr)] string sProperty, long index)
        {
            var text = "GetValueNumber";
            long result;
            try
            {
                Global.Writelog(text, 0L);
                var text2 = "";
                // Unlike GetValue, the index comes first here: ("price", 3) is sent as "3!price".
                text2 = Convert.ToString(index) + "!" + sProperty;
                // A null reply converts to 0 through Convert.ToInt64, so 0 does not show the value
                // was present.
                var num = Convert.ToInt64(Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("getvaluenumber", text2, "SLS",
                    Global.objMainInterface));
                Global.Writelog(text, 9L);
                result = num;
            }
            catch (Exception ex)
            {
                text = text + " " + ex.Message;
                Global.Writelog(text, 9L);
                result = E_FAIL;
            }

            return result;
        }

        /// <summary>
        /// The session argument is ignored. The call only records this instance as
        /// Global.BoInterface so other code can reach it, and always returns 1.
        /// </summary>
        public int getSPISession([MarshalAs(UnmanagedType.IUnknown)] object Seesion)
        {
            Global.BoInterface = this;
            return 1;
        }

        /// <summary>
        /// Opens the rule engine's database connection from separate connection parts. There is no
        /// try/catch, so exceptions from DbConnect reach the COM caller.
        /// </summary>
        public int OpenSession([MarshalAs(UnmanagedType.BStr)] string servername,
            [MarshalAs(UnmanagedType.BStr)] string dataBase, [MarshalAs(UnmanagedType.BStr)] string passName,
            [MarshalAs(UnmanagedType.BStr)] string logName, int DataBaseType)
        {
            // Lazy creation means a second call reuses the same engine and reconnects it rather
            // than building a new one.
            if (CRule == null)
            {
                CRule = new RuleAnalyze();
            }

            // The long result is narrowed with an unchecked cast, so values beyond the int range
            // wrap.
            var result = (int) CRule.DbConnect(servername, dataBase, passName, logName, DataBaseType);
            // Any code of 100 or more is reported as 0. For example, 150 returns 0, while 5 and -1
            // pass through unchanged.
            if (result >= 100)
            {
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Connects the rule engine with a single connection string. The log text says
        /// "OpenSession", so log lines from this method and OpenSession look alike.
        /// </summary>
        public long OpenRuleSession([MarshalAs(UnmanagedType.BStr)] string sConnString)
        {
            long result = 0;
            var text = "OpenSession";
            try
            {
                Global.Writelog(text, 0L);
                if (CRule == null)
                {
                    CRule = new RuleAnalyze();
                }

                // The DbConnect result is returned unmapped, with no folding of values of 100 or
                // more as OpenSession does.
                result = CRule.DbConnect(sConnString);
            }
            catch (Exception ex)
            {
                text = text + " " + ex.Message;
                result = E_FAIL;
            }

            // The closing log line is written on both paths; after an exception it also carries
            // the message.
            Global.Writelog(text, 9L);
            return result;
        }

        /// <summary>
        /// Fetches an item's name, lower-cased, so "Order" becomes "order". A null reply or an
        /// exception falls through to the shared "E_FAIL" return below.
        /// </summary>
        public string ItemTag(long Index)
        {
            var result = "";
            var text = "ItemTag";
            try
            {
                Global.Writelog(text, 0L);
                result = Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("itemname", Convert.ToString(Index), "SL",
                    Global.objMainInterface);
                if (result != null)
                {
                    Global.Writelog(text, 9L);
                    return result.ToLower();
                }
            }
            catch (Exception ex)
            {
                text = text + " " + ex.Message;
            }

            Global.Writelog(text, 9L);
            return "E_FAIL";
        }

        /// <summary>
        /// Reads the value of the property named by ItemTag for the same index. This costs two
        /// proxy calls, and a failure in ItemTag stops the second call.
        /// </summary>
        public string ItemTagValue(long Index)
        {
            var result = "";
            var text = "ItemTagValue";
            try
            {
                Global.Writelog(text, 0L);
                var text2 = ItemTag(Index);
                // An empty tag is possible when the proxy returns "", and it is treated as failure
                // alongside the "E_FAIL" sentinel.
                if (!string.IsNullOrEmpty(text2))
                {
                    if (text2 != "E_FAIL")
                    {
                        // With tag "order" and index 2, the argument sent is "order!2".
                        result = Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("getvalue", text2 + "!" + Convert.ToString(Index),
                            "SSL", Global.objMainInterface);
                    }
                    else
                    {
                        result = "E_FAIL";
                    }
                }
                else
                {
                    result = "E_FAIL";
                }

                // The value is appended straight onto the method name in the log with no
                // separator.
                text += result;
                Global.Writelog(text, 9L);
                return result;
            }
            catch (Exception ex)
            {
                text += ex.Message;
                Global.Writelog(text, 9L);
                return "E_FAIL";
            }
        }

        /// <summary>
        /// Returns the proxy's reply as is, which may be null. Only an exception yields "E_FAIL".
        /// PrimaryColumn2 and PrimaryColumn3 differ only in the operation name sent.
        /// </summary>
        public string PrimaryColumn1(long Index)
        {
            var text = "PrimaryColumn1";
            string result;
            try
            {
                Global.Writelog(text, 0L);
                var text2 = Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("primarycolumn1", Convert.ToString(Index), "SL",
                    Global.objMainInterface);
                Global.Writelog(text, 9L);
                result = text2;
            }
            catch (Exception ex)
            {
                Global.Writelog(text + " " + ex.Message, 9L);
                result = "E_FAIL";
            }

            return result;
        }

        public string PrimaryColumn2(long Index)
        {
            var text = "PrimaryColumn2";
            string result;
            try
            {
                Global.Writelog(text, 0L);
                var text2 = Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("primarycolumn2", Convert.ToString(Index), "SL",
                    Global.objMainInterface);
                Global.Writelog(text, 9L);
                result = text2;
            }
            catch (Exception ex)
            {
                Global.Writelog(text + " " + ex.Message, 9L);
                result = "E_FAIL";
            }

            return result;
        }

        public string PrimaryColumn3(long Index)
        {
            var text = "PrimaryColumn3";
            string result;
            try
            {
                Global.Writelog(text, 0L);
                var text2 = Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("primarycolumn3", Convert.ToString(Index), "SL",
                    Global.objMainInterface);
                Global.Writelog(text, 9L);
                result = text2;
            }
            catch (Exception ex)
            {
                Global.Writelog(text + " " + ex.Message, 9L);
                result = "E_FAIL";
            }

            return result;
        }

        /// <summary>
        /// Writes one property value. The argument is property, value and index joined by '!', so
        /// ("qty", "5", 2) becomes "qty!5!2".
        /// </summary>
        public long SetValue([MarshalAs(UnmanagedType.BStr)] string sProperty, [MarshalAs(UnmanagedType.BStr)] string sValue,
            long Index)
        {
            var text = "";
            var text2 = "SetValue";
            long result;
            try
            {
                Global.Writelog(text2, 0L);
                // Null or empty property names are rejected with E_FAIL before any proxy call. The
                // inner comparison with "" can never fail once this check passes.
                if (!string.IsNullOrEmpty(sProperty))
                {
                    if (sProperty != "")
                    {
                        // Both the name and the value are logged, so any data passed here ends up
                        // in the log.
                        Global.Writelog("Attribute name = " + sProperty, 0L);
                        Global.Writelog("Attribute value = " + sValue, 9L);
                        text = Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("setvalue",
                            sProperty + "!" + sValue + "!" + Convert.ToString(Index), "LSSL",
                            Global.objMainInterface);
                    }
                    else
                    {
                        Global.Writelog(text2 + " E_FAIL", 9L);
                        result = E_FAIL;
                        return result;
                    }
                }
                else
                {
                    Global.Writelog(text2 + " E_FAIL", 9L);
                    result = E_FAIL;
                    return result;
                }

                Global.Writelog(text2, 9L);
                // The reply is parsed as int. A null reply converts to 0, and non-numeric text
                // throws and is caught as E_FAIL.
                result = Convert.ToInt32(text);
            }
            catch (Exception ex)
            {
                Global.Writelog(text2 + " " + ex.Message, 9L);
                result = E_FAIL;
            }

            return result;
        }

        /// <summary>
        /// Reads a property value as text. The result starts as "E_FAIL", so a null or empty
        /// property name returns that sentinel without calling the proxy.
        /// </summary>
        public string GetValue([MarshalAs(UnmanagedType.BStr)] string sProperty, long index)
        {
            var text = "E_FAIL";
            var text2 = "GetValue";
            string result;
            try
            {
                Global.Writelog(text2, 0L);
                if (!string.IsNullOrEmpty(sProperty) && sProperty != "")
                {
                    Global.Writelog("Attribute name = " + sProperty, 0L);
                    // The argument is property first, then index: ("qty", 2) becomes "qty!2". The
                    // outer Convert.ToString leaves the joined string as it is.
                    text = Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("getvalue",
                        Convert.ToString(sProperty + "!" + Convert.ToString(index)), "SSL", Global.objMainInterface);
                }

                Global.Writelog(text2 + " Attribute value = " + text, 9L);
                Global.Writelog(text2, 9L);
                result = text;
            }
            catch (Exception ex)
            {
                Global.Writelog(text2 + " " + ex.Message, 9L);
                result = "E_FAIL";
            }

            return result;
        }

        /// <summary>
        /// Fetches an item's type name, lower-cased. A null reply and an exception both yield
        /// "E_FAIL". The type name is the key that the rule checks pass to RuleAnalyze.
        /// </summary>
        public string ItemType(long Index)
        {
            var result = "";
            var text = "ItemType";
            string result2;
            try
            {
                Global.Writelog(text, 0L);
                result = Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("itemtype", Convert.ToString(Index), "SL",
                    Global.objMainInterface);
                if (result != null)
                {
                    Global.Writelog(text, 9L);
                    result2 = result.ToLower();
                }
                else
                {
                    result2 = "E_FAIL";
                }
            }
            catch (Exception ex)
            {
                Global.Writelog(text + " " + ex.Message, 9L);
                result2 = "E_FAIL";
            }

            return result2;
        }

        /// <summary>
        /// Disconnects the rule engine if it exists. CRule is not cleared, so a later OpenSession
        /// reuses the same object.
        /// </summary>
        public void CloseRuleBase()
        {
            var text = "CloseRuleBase";
            try
            {
                Global.Writelog(text, 0L);
                if (CRule != null)
                {
                    CRule.DBDisconnect();
                }

                Global.Writelog(text, 9L);
            }
            catch (Exception ex)
            {
                Global.Writelog(text + " " + ex.Message, 9L);
            }
        }

        /// <summary>
        /// Opens the rule base. If neither session method ran, CRule is null and the call throws,
        /// which the catch turns into E_FAIL.
        /// </summary>
        public long OpenRuleService()
        {
            long result;
            var text = "OpenRuleService";
            try
            {
                // The error text that OpenRuleBase writes back is not used or logged.
                var sError = "";
                Global.Writelog(text, 0L);
                result = CRule.OpenRuleBase(ref sError);
                Global.Writelog(text, 9L);
            }
            catch (Exception ex)
            {
                Global.Writelog(text + " " + ex.Message, 9L);
                result = E_FAIL;
            }

            return result;
        }

        /// <summary>
        /// Returns false both when the engine reports false and when the call throws, including
        /// when CRule is still null.
        /// </summary>
        public bool ViewBuffer()
        {
            var result = false;
            var text = "ViewBuffer";
            try
            {
                Global.Writelog(text, 0L);
                result = CRule.ViewRuleBuffer();
                Global.Writelog(text, 9L);
            }
            catch (Exception ex)
            {
                Global.Writelog(text + " " + ex.Message, 9L);
            }

            return result;
        }

        /// <summary>
        /// Does nothing, apart from logging, when no session has created the engine yet.
        /// </summary>
        public void OpenRuleBuffer()
        {
            var text = "OpenRuleBuffer";
            try
            {
                Global.Writelog(text, 0L);
                if (CRule != null)
                {
                    CRule.OpenRuleBuffer();
                }

                Global.Writelog(text, 9L);
            }
            catch (Exception ex)
            {
                Global.Writelog(text + " " + ex.Message, 9L);
            }
        }

        /// <summary>
        /// Passes the system-rules-only flag to the engine when it exists and otherwise ignores the
        /// call.
        /// </summary>
        public void RuleSystemLevelMode(bool bSystemRuleOnly)
        {
            var text = "RuleSystemLevelMode";
            try
            {
                Global.Writelog(text, 0L);
                if (CRule != null)
                {
                    CRule.SystemRuleOnly(bSystemRuleOnly);
                }

                Global.Writelog(text, 9L);
            }
            catch (Exception ex)
            {
                Global.Writelog(text + " " + ex.Message, 9L);
            }
        }

        /// <summary>
        /// The mode is narrowed to short. A value outside -32768..32767 throws OverflowException,
        /// which is logged, and the engine is not updated.
        /// </summary>
        public void BatchModeParm(bool bMode, long Mode)
        {
            var text = "BatchModeParm";
            try
            {
                Global.Writelog(text, 0L);
                if (CRule != null)
                {
                    CRule.BatchMode(bMode, Convert.ToInt16(Mode));
                }

                Global.Writelog(text, 9L);
            }
            catch (Exception ex)
            {
                Global.Writelog(text + " " + ex.Message, 9L);
            }
        }

        /// <summary>
        /// Runs the GUI rules for the interface at InterfaceIndex and returns the engine's answer
        /// text, or "E_FAIL".
        /// </summary>
        public string CheckGUIRules(long InterfaceIndex)
        {
            var text = "";
            var text2 = "";
            var text3 = "CheckGUIRules";
            string result;
            try
            {
                Global.Writelog(text3, 0L);
                // This replaces the shared main interface and leaves it replaced afterwards, so
                // later proxy calls from every method target this interface. An index beyond the
                // int range throws before the replacement.
                Global.objMainInterface =
                    new ProxyObject(Convert.ToInt32(InterfaceIndex), Melradex.Core.Initialize.Global.Instance.Proxy);
                // The interface's own ProxyID serves as the item index, so the type looked up is
                // that of the interface item itself.
                var text4 = ItemType(Global.objMainInterface.ProxyID);
                // ItemType already lower-cases, so this only matters for the "E_FAIL" sentinel,
                // which becomes "e_fail" and is passed to the rule engine as a type.
                text = text4.ToLower();
                text2 = CRule.CheckGUIRule(text);
                Global.Writelog(text3, 9L);
                if (text2 != null)
                {
                    result = text2;
                }
                else
                {
                    result = "E_FAIL";
                }
            }
            catch (Exception ex)
            {
                Global.Writelog(text3 + " " + ex.Message, 9L);
                result = "E_FAIL";
            }

            return result;
        }

        /// <summary>
        /// Runs one rule type against the item at ItemIndex while temporarily pointing the shared
        /// main interface at InterfaceIndex, then puts back the interface that was current before.
        /// </summary>
        public long CheckItemRules(long RuleType, bool bPropertyChanged, long InterfaceIndex, long ItemIndex)
        {
            ProxyObject proxyObject = default;
            var text = "";
            var text2 = "CheckItemRules";
            long result;
            try
            {
                // This initial proxy is what gets restored later when no main interface was set
                // beforehand.
                proxyObject = new ProxyObject(Convert.ToInt32(InterfaceIndex), Melradex.Core.Initialize.Global.Instance.Proxy);
                Global.Writelog(text2, 0L);
                // Remembers the interface that was current before the call so it can be restored
                // after the check.
                if (Global.objMainInterface != null && Global.objMainInterface != proxyObject)
                {
                    proxyObject = Global.objMainInterface;
                }

                // A fresh proxy is built here. ItemType and the rule engine's own proxy calls
                // during CheckRule then run against InterfaceIndex.
                Global.objMainInterface =
                    new ProxyObject(Convert.ToInt32(InterfaceIndex), Melradex.Core.Initialize.Global.Instance.Proxy);
                text = ItemType(ItemIndex);
                // RuleType must fit in a short, or the conversion throws and the call returns
                // E_FAIL.
                var result2 = CRule.CheckRule(Convert.ToInt16(RuleType), text, bPropertyChanged, ItemIndex);
                // If CheckRule throws, this restore is skipped and Global.objMainInterface remains
                // pointed at InterfaceIndex.
                if (proxyObject != null && Global.objMainInterface != proxyObject)
                {
                    Global.objMainInterface = proxyObject;
                }

                Global.Writelog(text2, 9L);
                result = result2;
            }
            catch (Exception ex)
            {
                Global.Writelog(text2 + " " + ex.Message, 9L);
                result = E_FAIL;
            }

            return result;
        }

        /// <summary>
        /// Asks the proxy to create an object of the given type and returns the new index parsed as
        /// int. Null, empty or unparsable input yields E_FAIL.
        /// </summary>
        public long CreateBo([MarshalAs(UnmanagedType.BStr)] string ItemType)
        {
            var text = "";
            var text2 = "CreateBo";
            long result;
            try
            {
                Global.Writelog(text2, 0L);
                if (ItemType != null)
                {
                    if (!string.IsNullOrEmpty(ItemType))
                    {
                        text = Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("createbo", ItemType, "LS",
                            Global.objMainInterface);
                        if (text != null)
                        {
                            Global.Writelog(text2 + "=" + text, 9L);
                            // Non-numeric reply text throws FormatException here, which the catch
                            // reports as E_FAIL.
                            result = Convert.ToInt32(text);
                            return result;
                        }

                        Global.Writelog(text2 + " InvokeFunction return null ", 9L);
                        result = E_FAIL;
                    }
                    else
                    {
                        Global.Writelog(text2 + " ItemType == '' ", 9L);
                        result = E_FAIL;
                    }
                }
                else
                {
                    Global.Writelog(text2 + " ItemType is null ", 9L);
                    result = E_FAIL;
                }
            }
            catch (Exception ex)
            {
                Global.Writelog(text2 + " " + ex.Message, 9L);
                result = E_FAIL;
            }

            return result;
        }

        /// <summary>
        /// Commits the item at Index and returns the proxy's numeric reply. A null reply and an
        /// exception both end at the shared E_FAIL return below.
        /// </summary>
        public long CommitItem(long Index)
        {
            var text = "";
            var text2 = "CommitItem";
            try
            {
                Global.Writelog(text2, 0L);
                text = Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("commititem", Convert.ToString(Index), "LL",
                    Global.objMainInterface);
                if (text != null)
                {
                    Global.Writelog(text2, 9L);
                    return Convert.ToInt32(text);
                }

                Global.Writelog(text2 + " InvokeFunction return null ", 9L);
            }
            catch (Exception ex)
            {
                // The message is appended with no separator, so the log reads "CommitItem"
                // followed directly by the message text.
                text2 += ex.Message;
            }

            Global.Writelog(text2, 9L);
            return E_FAIL;
        }

        /// <summary>
        /// Same pattern as CommitItem with the "createitem" operation, except the null-reply path
        /// writes no extra log line.
        /// </summary>
        public long CreateItem(long Index)
        {
            var text = "";
            var text2 = "CreateItem";
            try
            {
                Global.Writelog(text2, 0L);
                text = Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("createitem", Convert.ToString(Index), "LL",
                    Global.objMainInterface);
                if (text != null)
                {
                    Global.Writelog(text2, 9L);
                    return Convert.ToInt32(text);
                }
            }
            catch (Exception ex)
            {
                text2 = text2 + " " + ex.Message;
            }

            Global.Writelog(text2, 9L);
            return E_FAIL;
        }

        /// <summary>
        /// Looks up an item by three IDs. They are joined by '|' and the index by '!', so IDs 1, 2,
        /// 3 with index 5 become "1|2|3!5".
        /// </summary>
        public long GetItem(long ID1, long ID2, long ID3, long Index)
        {
            var text = "";
            var text2 = "";
            var text3 = "GetItem";
            Global.Writelog(text3, 0L);
            long result;
            try
            {
                text = Convert.ToString(ID1) + "|" + Convert.ToString(ID2) + "|" + Convert.ToString(ID3);
                text2 = Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("getitem", text + "!" + Convert.ToString(Index), "LSL",
                    Global.objMainInterface);
                if (text2 != null)
                {
                    Global.Writelog(text3, 9L);
                    result = Convert.ToInt32(text2);
                }
                else
                {
                    Global.Writelog(text3, 9L);
                    // A null reply returns 1 rather than E_FAIL, which is the same value as S_OK.
                    result = 1L;
                }
            }
            catch (Exception ex)
            {
                Global.Writelog(text3 + " " + ex.Message, 9L);
                result = E_FAIL;
            }

            return result;
        }

        /// <summary>
        /// Destroys the item at Index. As in GetItem, a null reply returns 1 and only an exception
        /// returns E_FAIL.
        /// </summary>
        public long DestroyItem(long Index)
        {
            var text = "";
            var text2 = "DestroyItem";
            Global.Writelog(text2, 0L);
            long result;
            try
            {
                text = Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("destroyitem", Convert.ToString(Index), "LL",
                    Global.objMainInterface);
                if (text != null)
                {
                    Global.Writelog(text2, 9L);
                    result = Convert.ToInt32(text);
                }
                else
                {
                    Global.Writelog(text2, 9L);
                    result = 1L;
                }
            }
            catch (Exception ex)
            {
                Global.Writelog(text2 + " " + ex.Message, 9L);
                result = E_FAIL;
            }

            return result;
        }

        /// <summary>
        /// Reports whether a property of the item at index has changed. Only the exact reply "1"
        /// counts as true; any other reply, a missing name or an exception gives false.
        /// </summary>
        public bool IsModified([MarshalAs(UnmanagedType.BStr)] string sPropName, long index)
        {
            var text = "IsModified";
            Global.Writelog(text, 0L);
            bool result;
            try
            {
                if (!string.IsNullOrEmpty(sPropName))
                {
                    if (sPropName != "")
                    {
                        if (Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("ismodified",
                            sPropName + "!" + Convert.ToString(index), "LSL", Global.objMainInterface) == "1")
                        {
                            Global.Writelog(text + " True", 9L);
                            result = true;
                        }
                        else
                        {
                            Global.Writelog(text + " False", 9L);
                            result = false;
                        }
                    }
                    else
                    {
                        Global.Writelog(text + " False", 9L);
                        result = false;
                    }
                }
                else
                {
                    Global.Writelog(text + " False", 9L);
                    result = false;
                }
            }
            catch (Exception ex)
            {
                Global.Writelog(text + " " + ex.Message, 9L);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Finds the range of items related to the one at Index through lRelationID and returns it
        /// in StartIndex and ItemCount.
        /// </summary>
        public long ReteriveRelatedItems(long lRelationID, ref long StartIndex, ref long ItemCount, long Index)
        {
            var text = "";
            var text2 = "ReteriveRelatedItems";
            Global.Writelog(text2, 0L);
            long result;
            try
            {
                // The outputs are zeroed first, so the caller sees 0 and 0 on every failure path.
                StartIndex = 0L;
                ItemCount = 0L;
                text = Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("reteriverelateditems",
                    Convert.ToString(Index) + "!" + Convert.ToString(lRelationID), "SLL",
                    Global.objMainInterface);
                if (text != null)
                {
                    // A reply of "10,4" sets StartIndex to 10 and ItemCount to 4. A reply without
                    // exactly two parts leaves both at 0 but still returns S_OK.
                    var array = text.Split(',');
                    if (array.Length == 2)
                    {
                        StartIndex = Convert.ToInt32(array[0]);
                        ItemCount = Convert.ToInt32(array[1]);
                    }

                    Global.Writelog(text2, 9L);
                    result = S_OK;
                }
                else
                {
                    Global.Writelog(text2 + " E_FAIL", 9L);
                    result = E_FAIL;
                }
            }
            catch (Exception ex)
            {
                Global.Writelog(text2 + " " + ex.Message, 9L);
                result = E_FAIL;
            }

            return result;
        }

        /// <summary>
        /// Returns the field type text for a property of the item at Index. A null or empty name, a
        /// null reply and an exception all give "E_FAIL".
        /// </summary>
        public string getFieldType([MarshalAs(UnmanagedType.BStr)] string sProperty, long Index)
        {
            var text = "";
            var text2 = "getFieldType";
            Global.Writelog(text2, 0L);
            string result;
            try
            {
                if (!string.IsNullOrEmpty(sProperty))
                {
                    if (sProperty != "")
                    {
                        text = Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("getfieldtype",
                            sProperty + "!" + Convert.ToString(Index), "SSL", Global.objMainInterface);
                        if (text != null)
                        {
                            Global.Writelog(text2, 9L);
                            result = text;
                        }
                        else
                        {
                            Global.Writelog(text2 + " E_FAIL", 9L);
                            result = "E_FAIL";
                        }
                    }
                    else
                    {
                        Global.Writelog(text2 + " E_FAIL", 9L);
                        result = "E_FAIL";
                    }
                }
                else
                {
                    Global.Writelog(text2 + " E_FAIL", 9L);
                    result = "E_FAIL";
                }
            }
            catch (Exception ex)
            {
                Global.Writelog(text2 + " " + ex.Message, 9L);
                result = "E_FAIL";
            }

            return result;
        }

        /// <summary>
        /// Returns the property's original value as text. It follows the same argument format and
        /// failure rules as getFieldType with the "getorignvalue" operation.
        /// </summary>
        public string getOrignValue([MarshalAs(UnmanagedType.BStr)] string sProperty, long Index)
        {
            var text = "";
            var text2 = "getOrignValue";
            Global.Writelog(text2, 0L);
            string result;
            try
            {
                if (!string.IsNullOrEmpty(sProperty))
                {
                    if (sProperty != "")
                    {
                        text = Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("getorignvalue",
                            sProperty + "!" + Convert.ToString(Index), "SSL", Global.objMainInterface);
                        if (text != null)
                        {
                            Global.Writelog(text2, 9L);
                            result = text;
                        }
                        else
                        {
                            Global.Writelog(text2 + " E_FAIL", 9L);
                            result = "E_FAIL";
                        }
                    }
                    else
                    {
                        Global.Writelog(text2 + " E_FAIL", 9L);
                        result = "E_FAIL";
                    }
                }
                else
                {
                    Global.Writelog(text2 + " E_FAIL", 9L);
                    result = "E_FAIL";
                }
            }
            catch (Exception ex)
            {
                Global.Writelog(text2 + " " + ex.Message, 9L);
                result = "E_FAIL";
            }

            return result;
        }

        /// <summary>
        /// True only when the proxy replies exactly "1". Any other reply, including null, and any
        /// exception give false.
        /// </summary>
        public bool getIsNewItem(long Index)
        {
            var text = "getIsNewItem";
            Global.Writelog(text, 0L);
            bool result;
            try
            {
                if (Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("is_new_item", Convert.ToString(Index), "LL",
                    Global.objMainInterface) == "1")
                {
                    Global.Writelog(text + " True", 9L);
                    result = true;
                }
                else
                {
                    Global.Writelog(text + " False", 9L);
                    result = false;
                }
            }
            catch (Exception ex)
            {
                Global.Writelog(text + " " + ex.Message, 9L);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Takes no item or property; it sends an empty argument and relies on whatever state the
        /// proxy holds. Any nonzero numeric reply is true, null converts to 0 and so false, and
        /// non-numeric text throws and gives false.
        /// </summary>
        public bool IsValueNull()
        {
            var result = false;
            var text = "IsValueNull";
            try
            {
                Global.Writelog(text, 0L);
                result = Convert.ToBoolean(Convert.ToInt32(Melradex.Core.Initialize.Global.Instance.Proxy.InvokeFunction("isvaluenull", "", "B",
                    Global.objMainInterface)));
                Global.Writelog(text, 9L);
            }
            catch (Exception ex)
            {
                Global.Writelog(text + " " + ex.Message, 9L);
                result = false;
            }

            return result;
        }
    }
}
