using System.Data;
using Melradex.Shared.DataConnection;

namespace Melradex.Services.Resources
{
    public class MelradexResourceServices
    {
        /// <summary>
        /// Reads a value of the preferences table; the default when it holds no such row.
        /// </summary>
        public string GetPrefrencesString(string sSection, string sName, string sDefault)
        {
            DataTable dtValue = SqlExecuter.Instance.Query("select value from preferences where section = @p0 and name = @p1", sSection, sName);
            if (dtValue.Rows.Count == 0)
            {
                return sDefault;
            }
            return dtValue.Rows[0][0].ToString();
        }
    }
}
