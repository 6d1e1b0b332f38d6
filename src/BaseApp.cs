using ApServerProvider;

namespace Com.Garravik.MES.App
{
    /// <summary>
    /// Base of the data-access classes: holds the proxy they send their SQL through and the table they work on.
    /// </summary>
    public class BaseApp
    {
        protected RemotingProxy _remotingProxy;
        protected string TABLE_NAME;
        protected string PK_NAME;

        public BaseApp(RemotingProxy remotingProxy)
        {
            _remotingProxy = remotingProxy;
        }
    }
}
