/*
 * Builds and runs one parameterised SQL UPDATE through a SqlExecuter session. Update resolves the
 * table name once and creates the command. Column fills the column values, and Where adds key =
 * value filters parsed from expression trees. Execute turns both into SQL with numbered parameters
 * and reports failure through LastException instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Melradex.Shared.DataConnection;

namespace Melradex.DataModel.EntitiesFramework.Core
{
    public static class OrmCommandUpdateHelper
    {
        public static OrmUpdateCommand Update(SqlExecuter objSession, Func<SqlExecuter, string> fnTable)
        {
            // fnTable runs now, so a table name computed from changing state is fixed at this
            // point.
            return new OrmUpdateCommand(objSession, fnTable(objSession));
        }
    }

    /// <summary>
    /// One parameterised UPDATE of a table: the columns it sets and the key = value pairs that select its rows.
    /// </summary>
    public class OrmUpdateCommand : IDisposable
    {
        private readonly SqlExecuter m_Session;
        private readonly string m_sTable;
        private readonly Dictionary<string, object> m_Columns = new Dictionary<string, object>();
        private readonly List<KeyValuePair<string, object>> m_Filter = new List<KeyValuePair<string, object>>();

        public OrmUpdateCommand(SqlExecuter objSession, string sTable)
        {
            m_Session = objSession;
            m_sTable = sTable;
        }

        public Exception LastException { get; private set; }

        public OrmUpdateCommand Column(Action<Dictionary<string, object>> fnSet)
        {
            // Setting the same key twice keeps the last value.
            fnSet(m_Columns);
            return this;
        }

        /// <summary>
        /// Reads a condition of the form x => x(key) == value.
        /// </summary>
        public OrmUpdateCommand Where(Expression<Func<Func<string, object>, bool>> exCondition)
        {
            // Any other expression shape fails here or on the next line with InvalidCastException.
            // For x => x("id") == v, the left invocation's argument gives "id", and the right
            // side, compiled and run now, gives v's current value.
            BinaryExpression exEqual = (BinaryExpression)exCondition.Body;
            InvocationExpression exKey = (InvocationExpression)exEqual.Left;
            m_Filter.Add(new KeyValuePair<string, object>((string)Evaluate(exKey.Arguments[0]), Evaluate(exEqual.Right)));
            return this;
        }

        /// <returns>the number of rows updated; -1 when it failed (LastException says why)</returns>
        public int Execute()
        {
            try
            {
                List<object> args = new List<object>();
                // string.Join enumerates at once, so SET parameters are numbered before WHERE
                // ones. Columns {a: 1} and filter (id, 5) give "set a = @p0 where id = @p1" with
                // args [1, 5].
                string sSet = string.Join(", ", m_Columns.Select(column => column.Key + " = @p" + Add(args, column.Value)));
                string sWhere = string.Join(" and ", m_Filter.Select(key => key.Key + " = @p" + Add(args, key.Value)));
                return m_Session.InsertOrUpdate("update " + m_sTable + " set " + sSet + " where " + sWhere, args.ToArray());
            }
            catch (Exception ex)
            {
                LastException = ex;
                return -1;
            }
        }

        public void Dispose()
        {
            m_Columns.Clear();
            m_Filter.Clear();
        }

        private static int Add(List<object> args, object objValue)
        {
            args.Add(objValue);
            // Returns the index just filled, which becomes that parameter's number.
            return args.Count - 1;
        }

        private static object Evaluate(Expression exValue)
        {
            return Expression.Lambda(exValue).Compile().DynamicInvoke();
        }
    }
}
