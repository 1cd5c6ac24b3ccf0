using System.Collections.Generic;

namespace Spi.Services.Contracts.Query
{
    public enum DefinitionType
    {
        Query
    }

    public enum RetrieveMode
    {
        Data
    }

    /// <summary>
    /// A generated query: one token for each item it reads.
    /// </summary>
    public interface IDefinition
    {
        IEnumerable<QueryToken> QueryTokens { get; }
    }

    public class QueryToken
    {
        public string ItemName;
        public List<QueryTokenAttribute> Attributes = new List<QueryTokenAttribute>();
    }

    /// <summary>
    /// An attribute a token reads, as the dictionary describes it.
    /// </summary>
    public class QueryTokenAttribute
    {
        public long AttributionId;
        public long UniqueAttributeId;
        public long EntityId;
        public long LookupTableNumber;
    }
}
