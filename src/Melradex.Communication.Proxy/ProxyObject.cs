namespace Melradex.Communication.Proxy
{
    /// <summary>
    /// The host application's side of the business object calls: it answers each verb the rules engine sends.
    /// </summary>
    public interface IProxy
    {
        string InvokeFunction(string sFunction, string sArguments, string sSignature, ProxyObject objTarget);
    }

    /// <summary>
    /// The host interface a call is addressed to.
    /// </summary>
    public class ProxyObject
    {
        private readonly int m_nProxyID;

        public ProxyObject(int nProxyID, IProxy objProxy)
        {
            m_nProxyID = nProxyID;
        }

        public int ProxyID
        {
            get { return m_nProxyID; }
        }
    }
}
