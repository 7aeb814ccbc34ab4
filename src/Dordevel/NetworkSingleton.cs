using System.Collections.Generic;

namespace Dordevel
{
    /// <summary>
    /// Base of every ad network. Each network is made once; the wrappers walk the queue in order.
    /// </summary>
    public abstract class NetworkSingleton
    {
        private static List<NetworkSingleton> queue;

        public static List<NetworkSingleton> Queue
        {
            get
            {
                if (queue == null)
                {
                    queue = new List<NetworkSingleton> { new AdmobNetwork(), new DummyNetwork() };
                }
                return queue;
            }
        }
    }
}
