// Stand-in for the Melradex application, which hosts the rules engine and is not part of this
// repository. It answers the business object verbs that BoWrapper sends through
// Melradex.Core.Initialize.Global.Instance.Proxy from a store of its own; a BO's properties and
// field types come from the data dictionary.
using System;
using System.Collections.Generic;
using System.Linq;
using Melradex.Communication.Proxy;
using Melradex.DataModel.DataDictionary.DataCoordinator;

namespace Melradex.Host
{
    public class HostProxy : IProxy
    {
        private class BusinessObject
        {
            public string ItemType;
            public string NameProperty;
            public bool IsNew;
            public int Commits;
            public Dictionary<string, string> FieldTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, string> Originals = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public HashSet<string> Modified = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<long, List<long>> Related = new Dictionary<long, List<long>>();
        }

        private const string NoSuchProperty = "-999";
        private readonly List<BusinessObject> m_Objects = new List<BusinessObject>();
        private bool m_bLastValueNull;

        /// <summary>
        /// Loads an existing BO: its values are its original values. Returns its index.
        /// </summary>
        public long LoadBo(string sItemType, IDictionary<string, string> values)
        {
            BusinessObject objBo = Create(sItemType, false);
            foreach (KeyValuePair<string, string> value in values)
            {
                objBo.Values[value.Key] = value.Value;
                objBo.Originals[value.Key] = value.Value;
            }
            return m_Objects.Count;
        }

        /// <summary>
        /// Relates a BO to another through a relation; the BOs related to one BO through one relation
        /// are to be loaded in consecutive indices.
        /// </summary>
        public void Relate(long nIndex, long nRelationID, long nRelatedIndex)
        {
            BusinessObject objBo = Bo(nIndex);
            if (!objBo.Related.ContainsKey(nRelationID))
            {
                objBo.Related[nRelationID] = new List<long>();
            }
            objBo.Related[nRelationID].Add(nRelatedIndex);
        }

        /// <summary>
        /// How often the BO was committed.
        /// </summary>
        public int Commits(long nIndex)
        {
            return Bo(nIndex).Commits;
        }

        /// <summary>
        /// The BO's properties and their current values.
        /// </summary>
        public IDictionary<string, string> Values(long nIndex)
        {
            BusinessObject objBo = Bo(nIndex);
            return objBo.FieldTypes.Keys.ToDictionary(sProperty => sProperty, sProperty => Read(objBo, sProperty, false));
        }

        public string InvokeFunction(string sFunction, string sArguments, string sSignature, ProxyObject objTarget)
        {
            string[] args = sArguments.Split('!');
            switch (sFunction)
            {
                case "createbo":
                    Create(args[0], true);
                    return m_Objects.Count.ToString();
                case "itemtype":
                    return Bo(args[0]).ItemType;
                case "itemname":
                case "primarycolumn1":
                    return Bo(args[0]).NameProperty;
                case "primarycolumn2":
                case "primarycolumn3":
                    return "";
                case "getvalue":
                    return Read(Bo(args[1]), args[0], false);
                case "getvaluenumber":
                    return Read(Bo(args[0]), args[1], true);
                case "isvaluenull":
                    return m_bLastValueNull ? "1" : "0";
                case "setvalue":
                    return Write(args[0], string.Join("!", args, 1, args.Length - 2), args[args.Length - 1]);
                case "ismodified":
                    return Bo(args[1]).Modified.Contains(args[0]) ? "1" : "0";
                case "getorignvalue":
                    return Original(Bo(args[1]), args[0]);
                case "getfieldtype":
                    return Bo(args[1]).FieldTypes.TryGetValue(args[0], out string sFieldType) ? sFieldType : "";
                case "is_new_item":
                    return Bo(args[0]).IsNew ? "1" : "0";
                case "commititem":
                    Commit(Bo(args[0]));
                    return "0";
                case "reteriverelateditems":
                    return RelatedItems(Bo(args[0]), Convert.ToInt64(args[1]));
                default:
                    throw new NotSupportedException("The host does not answer '" + sFunction + "'.");
            }
        }

        private BusinessObject Create(string sItemType, bool bNew)
        {
            SpiDataCoordinator objDictionary = new SpiDataCoordinator();
            string[] sNames = null;
            string[] sDisplayNames = null;
            int[] nIDs = null;
            BusinessObject objBo = new BusinessObject();
            objBo.ItemType = sItemType;
            objBo.IsNew = bNew;
            objBo.NameProperty = objDictionary.GetEntityDataByName(objDictionary.GetItemData(sItemType, "BaseTable", false), "NAMECOLUMN");
            objDictionary.GetItemAttrListEX(sItemType, ref sNames, ref sDisplayNames, ref nIDs);
            for (int i = 0; i < nIDs.Length; i++)
            {
                if (objDictionary.GetAttrDataByID(nIDs[i], "ReferenceToAttr", false) == "")
                {
                    objBo.FieldTypes[sNames[i]] = objDictionary.GetAttrDataByID(nIDs[i], "DataType", false);
                }
            }
            m_Objects.Add(objBo);
            return objBo;
        }

        private BusinessObject Bo(string sIndex)
        {
            return Bo(Convert.ToInt64(sIndex));
        }

        private BusinessObject Bo(long nIndex)
        {
            if (nIndex < 1 || nIndex > m_Objects.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(nIndex), "No business object " + nIndex);
            }
            return m_Objects[(int)nIndex - 1];
        }

        /// <summary>
        /// The value of a property: "" for a null, 0 for a null number, -999 when the BO has no such property.
        /// </summary>
        private string Read(BusinessObject objBo, string sProperty, bool bNumber)
        {
            if (!objBo.FieldTypes.ContainsKey(sProperty))
            {
                m_bLastValueNull = false;
                return NoSuchProperty;
            }
            objBo.Values.TryGetValue(sProperty, out string sValue);
            m_bLastValueNull = string.IsNullOrEmpty(sValue);
            if (m_bLastValueNull)
            {
                return bNumber ? "0" : "";
            }
            return sValue;
        }

        private string Original(BusinessObject objBo, string sProperty)
        {
            return objBo.Originals.TryGetValue(sProperty, out string sValue) ? sValue ?? "" : "";
        }

        private string Write(string sProperty, string sValue, string sIndex)
        {
            long nIndex = Convert.ToInt64(sIndex);
            if (nIndex < 1 || nIndex > m_Objects.Count)
            {
                return "-1";
            }
            BusinessObject objBo = Bo(nIndex);
            if (!objBo.FieldTypes.ContainsKey(sProperty))
            {
                return NoSuchProperty;
            }
            objBo.Values[sProperty] = sValue;
            objBo.Modified.Add(sProperty);
            return "0";
        }

        private void Commit(BusinessObject objBo)
        {
            objBo.Originals = new Dictionary<string, string>(objBo.Values, StringComparer.OrdinalIgnoreCase);
            objBo.Modified.Clear();
            objBo.IsNew = false;
            objBo.Commits++;
        }

        /// <returns>start,count of the BOs related through the relation; 0,0 when none</returns>
        private string RelatedItems(BusinessObject objBo, long nRelationID)
        {
            if (!objBo.Related.TryGetValue(nRelationID, out List<long> nIndexes) || nIndexes.Count == 0)
            {
                return "0,0";
            }
            return nIndexes.Min() + "," + nIndexes.Count;
        }
    }
}
