/*
 * Collects query items and their attribute ids, then describes them from the data dictionary.
 * QueryFactory hands out QueryManager instances. Callers add items with AddItemByName and
 * attribute ids on each returned QueryItem. GenerateIdefinition then looks up each attribute's
 * base table, entity number and data type through SpiDataCoordinator and returns one QueryToken
 * per item, in the order the items were added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melradex.DataModel.DataDictionary.DataCoordinator;
using Spi.Services.Contracts.Query;

namespace SP.QueryEngine
{
    public class QueryFactory
    {
        private static readonly QueryFactory m_Default = new QueryFactory();

        public static QueryFactory Default
        {
            get { return m_Default; }
        }

        public QueryManager MakeQueryManager(DefinitionType eType)
        {
            // Each call returns a new, empty manager.
            return new QueryManager();
        }
    }

    /// <summary>
    /// An item of a query and the ids of the attributes it reads.
    /// </summary>
    public class QueryItem
    {
        public readonly string ItemName;
        public readonly List<long> AttributeIds = new List<long>();

        public QueryItem(string sItemName)
        {
            ItemName = sItemName;
        }

        public QueryItem AddAttributeById(string sAttributeId, string sAlias)
        {
            // Only the id is kept, and a non-numeric id throws FormatException here.
            AttributeIds.Add(Convert.ToInt64(sAttributeId));
            return this;
        }
    }

    /// <summary>
    /// Collects the items and attributes of a query and describes them from the data dictionary.
    /// </summary>
    public class QueryManager : IDisposable
    {
        private readonly List<QueryItem> m_Items = new List<QueryItem>();

        public QueryItem AddItemByName(string sItemName, bool bDistinct, bool bOuterJoin)
        {
            // Adding the same name twice gives two separate items, and so two tokens.
            QueryItem objItem = new QueryItem(sItemName);
            m_Items.Add(objItem);
            return objItem;
        }

        public IDefinition GenerateIdefinition(RetrieveMode eMode)
        {
            SpiDataCoordinator objDictionary = new SpiDataCoordinator();
            List<QueryToken> objTokens = new List<QueryToken>();
            foreach (QueryItem objItem in m_Items)
            {
                QueryToken objToken = new QueryToken();
                objToken.ItemName = objItem.ItemName;
                foreach (long nAttributeId in objItem.AttributeIds)
                {
                    // Each attribute costs four dictionary queries: base table, column name, meta
                    // data type and entity number.
                    string sTable = objDictionary.GetAttrDataByID((int)nAttributeId, "BaseTable", false);
                    string sDataType = objDictionary.GetMetaAttributeDataByName(objDictionary.GetAttrDataByID((int)nAttributeId, "ColumnName", false), "DATATYPE");
                    QueryTokenAttribute objAttribute = new QueryTokenAttribute();
                    objAttribute.AttributionId = nAttributeId;
                    objAttribute.UniqueAttributeId = nAttributeId;
                    // Prefixing "0" turns a missing entity ("") into 0, while "20" still converts
                    // to 20 as "020".
                    objAttribute.EntityId = Convert.ToInt64("0" + objDictionary.GetEntityDataByName(sTable, "EntityNumber"));
                    // A DATATYPE such as "L5" gives lookup table 5; any other data type gives 0.
                    objAttribute.LookupTableNumber = sDataType.StartsWith("L") ? Convert.ToInt64(sDataType.Substring(1)) : 0;
                    objToken.Attributes.Add(objAttribute);
                }
                objTokens.Add(objToken);
            }
            return new Definition(objTokens);
        }

        public void Dispose()
        {
            m_Items.Clear();
        }

        private class Definition : IDefinition
        {
            private readonly List<QueryToken> m_Tokens;

            public Definition(List<QueryToken> objTokens)
            {
                m_Tokens = objTokens;
            }

            public IEnumerable<QueryToken> QueryTokens
            {
                get { return m_Tokens; }
            }
        }
    }
}
