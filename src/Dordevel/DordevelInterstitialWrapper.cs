using System.Collections.Generic;
using System.Linq;

namespace Dordevel
{
    public class DordevelInterstitialWrapper
    {
        private IEnumerable<INetworkInterstitial> Networks
        {
            get { return NetworkSingleton.Queue.OfType<INetworkInterstitial>().Where(network => network.IsInterstitialEnabled()); }
        }

        public bool IsLoaded
        {
            get { return Networks.Any(network => network.IsInterstitialReady()); }
        }

        /// <summary>
        /// Called at App Start
        /// </summary>
        public void Load()
        {
            foreach (var network in Networks)
            {
                network.OnInitInterstitial();
                network.OnBeginLoadInterstitial();
            }
        }

        /// <summary>
        /// Shows on the first network in the queue that has an interstitial ready.
        /// </summary>
        public void Show()
        {
            var network = Networks.FirstOrDefault(n => n.IsInterstitialReady());
            if (network != null)
            {
                network.ShowInterstitial();
            }
        }
    }
}
