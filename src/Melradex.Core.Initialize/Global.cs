using Melradex.Communication.Proxy;

namespace Melradex.Core.Initialize
{
    /// <summary>
    /// What the host application hands to the engine when it loads it.
    /// </summary>
    public class Global
    {
        private static readonly Global m_Instance = new Global();

        public static Global Instance
        {
            get { return m_Instance; }
        }

        public IProxy Proxy { get; set; }
    }
}
