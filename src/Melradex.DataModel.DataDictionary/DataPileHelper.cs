/*
 * Builds SPRelation objects from dd_relation rows. Each end's comma-separated list of attribute
 * ids becomes a list of attribute names, found by asking SpiDataCoordinator for each id's Name.
 * Relations are found either by relation id or by source entity, destination entity and one source
 * attribute id, and both paths hand the matching row to MakeRelation. All queries run on the
 * shared SqlExecuter session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Melradex.DataModel.DataDictionary.DataCoordinator;
using Melradex.Shared.DataConnection;

namespace Melradex.DataModel.DataDictionary
{
    /// <summary>
    /// A relation of the dictionary; each end lists the ids of its corresponding attributes.
    /// </summary>
    public class SPRelation
    {
        public string DEST_CORATT;
        public string[] SOURCE_CORATT_NAMES;
        public string[] DEST_CORATT_NAMES;
    }

    /// <summary>
    /// Reads the relations of the dictionary.
    /// </summary>
    public class DataPileHelper
    {
        private static readonly DataPileHelper m_Instance = new DataPileHelper();

        public static DataPileHelper Instance
        {
            get { return m_Instance; }
        }

        public SPRelation GetRelationByID(int nRelationID)
        {
            DataTable dtRelation = SqlExecuter.Instance.Query("select * from dd_relation where relationid = @p0", nRelationID);
            return (dtRelation.Rows.Count == 0) ? null : MakeRelation(dtRelation.Rows[0]);
        }

        /// <returns>the names of the attributes listed, comma-separated</returns>
        public string GetAttrNameByCorAtt(string sCorAtt)
        {
            SpiDataCoordinator objDictionary = new SpiDataCoordinator();
            List<string> sNames = new List<string>();
            // Empty entries are skipped, so "12,,15" gives ids 12 and 15. A non-numeric entry
            // throws FormatException, and an id with no dictionary row adds an empty name.
            foreach (string sAttrID in sCorAtt.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                sNames.Add(objDictionary.GetAttrDataByID(Convert.ToInt32(sAttrID), "Name", false));
            }
            return string.Join(",", sNames);
        }

        /// <summary>
        /// The relation from the entity to the lookup table through the attribute; null when there is none.
        /// </summary>
        public SPRelation GetLookupTableRelationObj(long nUniqueAttributeId, long nEntityId, long nLookupTableNumber)
        {
            DataTable dtRelations = SqlExecuter.Instance.Query("select * from dd_relation where sourceentity = @p0 and destentity = @p1", nEntityId, nLookupTableNumber);
            foreach (DataRow row in dtRelations.Rows)
            {
                // Matches the id only as a whole entry of the list, so id 5 matches "5,12" but not
                // "15"; the first matching row wins.
                if (row["sourcecoratt"].ToString().Split(',').Contains(nUniqueAttributeId.ToString()))
                {
                    return MakeRelation(row);
                }
            }
            return null;
        }

        private SPRelation MakeRelation(DataRow row)
        {
            SPRelation objRelation = new SPRelation();
            objRelation.DEST_CORATT = row["destcoratt"].ToString();
            // An empty id list joins to "" and splits back into one empty string, not into an
            // empty array.
            objRelation.SOURCE_CORATT_NAMES = GetAttrNameByCorAtt(row["sourcecoratt"].ToString()).Split(',');
            objRelation.DEST_CORATT_NAMES = GetAttrNameByCorAtt(objRelation.DEST_CORATT).Split(',');
            return objRelation;
        }
    }
}
