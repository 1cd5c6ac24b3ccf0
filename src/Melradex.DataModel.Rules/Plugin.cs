/*
 * Pairs a loaded Assembly with a name through two settable properties, which start as null and an
 * empty string.
 */
using System.Reflection;

namespace Melradex.DataModel.Rules
{
    public class Plugin
    {
        // define class member variable(s)
        #region Class member variable(s)

        // define class member variable(s)
        private Assembly _myInstance;
        private string _myAssemblyName;

        #endregion

        #region Public member method(s)

        //constructor
        public Plugin()
        {
            _myInstance = null;
            _myAssemblyName = "";
        }
        /// <summary>
        /// The two properties are set independently; nothing here loads an assembly from
        /// AssemblyName or checks that the two match.
        /// </summary>
        public Assembly Instance
        {
            set
            {
                _myInstance = value;
            }

            get
            {
                return _myInstance;
            }
        }

        public string AssemblyName
        {
            set
            {
                _myAssemblyName = value;
            }

            get
            {
                return _myAssemblyName;
            }
        }


        #endregion
    }
}
