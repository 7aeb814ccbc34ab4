using System;
using System.Collections.Generic;
using System.Linq;

namespace Dordevel
{
    public class DordevelRewardedWrapper
    {
        private Action<bool> callback;
        private bool? result;

        private IEnumerable<INetworkRewarded> Networks
        {
            get { return NetworkSingleton.Queue.OfType<INetworkRewarded>().Where(network => network.IsRewardedEnabled()); }
        }

        public bool IsLoaded
        {
            get { return Networks.Any(network => network.IsRewardedReady()); }
        }

        /// <summary>
        /// True from Show until its result has reached the callback.
        /// </summary>
        public bool IsShowing
        {
            get { return callback != null; }
        }

        /// <summary>
        /// Called at App Start
        /// </summary>
        public void Load()
        {
            foreach (var network in Networks)
            {
                // A network may answer off the main thread, so the result waits for OnUpdate.
                network.OnInitRewarded(rewarded => result = rewarded);
                network.OnBeginLoadRewarded();
            }
        }

        public void Show(Action<bool> callback)
        {
            var network = Networks.FirstOrDefault(n => n.IsRewardedReady());
            if (network != null)
            {
                this.callback = callback;
                network.ShowRewarded();
            }
        }

        /// <summary>
        /// On the main thread: hands the result to the callback, then loads the next video.
        /// </summary>
        public void OnUpdate()
        {
            if (!result.HasValue || callback == null)
            {
                return;
            }
            Action<bool> done = callback;
            bool rewarded = result.Value;
            callback = null;
            result = null;
            done(rewarded);

            foreach (var network in Networks)
            {
                network.OnBeginLoadRewarded();
            }
        }
    }
}
