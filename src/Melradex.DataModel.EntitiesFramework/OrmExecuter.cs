using Melradex.Shared.DataConnection;

namespace Melradex.DataModel.EntitiesFramework
{
    /// <summary>
    /// Gives ORM commands their session: the connection the engine has open.
    /// </summary>
    public class OrmExecuter
    {
        public SqlExecuter Session
        {
            get { return SqlExecuter.Instance; }
        }
    }
}
