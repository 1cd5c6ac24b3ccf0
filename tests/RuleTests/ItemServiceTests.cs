/*
 * Checks what ItemService reports about the data dictionary in the sample database: items,
 * attributes, relations, codelists and reference SQL. OpenDictionary loads the sample by
 * constructing a Session, then calls OpenDD and GetDDItemList before any lookup.
 */
using System.Linq;
using Melradex.DataModel.Rules;
using Melradex.Shared.DataConnection;
using Xunit;

namespace RuleTests
{
    public class ItemServiceTests
    {
        private static ItemService OpenDictionary()
        {
            // The Session is built only for its side effect of loading the sample database and
            // opening the rule session that ItemService reads from.
            new Session();
            ItemService objItems = new ItemService();
            // OpenDD returns the empty string when it succeeds.
            Assert.Equal("", objItems.OpenDD());
            objItems.GetDDItemList();
            return objItems;
        }

        [Fact]
        public void ListsItemsAttributesAndRelations()
        {
            ItemService objItems = OpenDictionary();

            // The lists hold display names, while GetAttributeName2 and GetDataTypebyAttribute
            // work with the attribute name.
            Assert.Equal(new[] { "Instrument", "Loop" }, objItems.ItemsList.Select(row => row["DisplayName"]).ToArray());
            Assert.Equal(new[] { "Tag", "Loop", "Loop Tag", "Service", "Range Min", "Range Max", "Status", "Fluid", "Spec Sheet" }, objItems.GetAttributeList("Instrument", false));
            Assert.Equal(105, objItems.GetAttributeId("Instrument", "Service"));
            Assert.Equal("range_max", objItems.GetAttributeName2(107));
            Assert.Equal("float", objItems.GetDataTypebyAttribute("range_max"));
            Assert.True(objItems.IsLookupAttribute("fluid_id"));

            // GetRelatedItemList(1) fills RelationsList for item 1; here that is one row holding
            // the related item id 2, its name and relation id 1.
            objItems.GetRelatedItemList(1);
            Assert.Equal(new object[] { 2, "Loop", 1 }, objItems.RelationsList.Single().ItemArray);
            Assert.Equal("Loop", objItems.GetRelationName(1, 1));
            Assert.Equal(new[] { "Loop Name", "Service" }, objItems.GetAttributeList("Loop", true));
        }

        [Fact]
        public void ReadsCodelistsAndReferences()
        {
            ItemService objItems = OpenDictionary();

            // Codes count from 1: "2" gives Spare and Removed gives "3".
            Assert.Equal(new[] { "Active", "Spare", "Removed" }, objItems.GetEnumList(108));
            Assert.Equal("Spare", objItems.GetEnumText(108, "2"));
            Assert.Equal("3", objItems.GetEnumIndex(108, "Removed"));
            // Attribute 105, the Service, has no codelist, and GetEnumText returns "-1" as text.
            Assert.Equal("-1", objItems.GetEnumText(105, "2"));
            Assert.Equal("select loop_name from loops where loop_id = ?", objItems.GetReferenceSql(103));
            Assert.Equal("instrument_spec.spec_sheet", objItems.GetReferencedAttributeName("instrument", "spec_sheet"));
            Assert.Equal("instrument", objItems.GetTableNameforItem("instrument"));
        }

        [Fact]
        public void FindsHiddenQuotedAndHighNumberedAttributes()
        {
            ItemService objItems = OpenDictionary();
            // The doubled quote stores the display name Operator's Status, which the lookup below
            // passes with a single apostrophe.
            SqlExecuter.Instance.InsertOrUpdate("insert into dd_attribute (attributeid, itemid, name, displayname, columnname, basetable, datatype, isenum)"
                + " values (40000, 1, 'state', 'Operator''s Status', 'status', 'instrument', 'long', 'Y')");
            // The attribute lists are read again after the insert and before the lookups of
            // attribute 40000.
            objItems.GetAttributeList("Instrument", false);
            objItems.RetrieveAttributeListbyItemId(1);

            Assert.Equal("instrument_id", objItems.GetAttributeName2(101));
            Assert.Equal(40000, objItems.GetAttributeId("Instrument", "Operator's Status"));
            // The new row is flagged Y in isenum and maps to column status, and its code 2 reads
            // as Spare, as it does for attribute 108.
            Assert.Equal("Spare", objItems.GetEnumText(40000, "2"));
        }
    }
}
