using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel
{
    public class DordevelNativeWrapper
    {
        private readonly int minimalShowRate;
        private float lastShowTime = -1;

        private IEnumerable<INetworkNative> Networks
        {
            get { return NetworkSingleton.Queue.OfType<INetworkNative>().Where(network => network.IsSupported()); }
        }

        /// <summary>
        /// Inits and loads every network that supports native ads.
        /// </summary>
        public DordevelNativeWrapper(int minimalShowRate)
        {
            this.minimalShowRate = minimalShowRate;
            foreach (var network in Networks)
            {
                network.OnInitNative();
                network.LoadNative();
            }
        }

        /// <summary>
        /// The click of the first network with an ad loaded, else null.
        /// </summary>
        public Action Show(Image icon, Text label)
        {
            var network = Networks.FirstOrDefault(n => n.IsNativeLoaded());
            if (network == null)
            {
                return null;
            }
            lastShowTime = Time.time;
            return network.ShowNative(icon, label);
        }

        /// <summary>
        /// A fresh ad is loaded once minimalShowRate seconds have passed since the last show.
        /// </summary>
        public void OnUpdate()
        {
            foreach (var network in Networks)
            {
                network.OnUpdateNative();
            }

            if (lastShowTime >= 0 && Time.time - lastShowTime >= minimalShowRate)
            {
                lastShowTime = -1;
                foreach (var network in Networks)
                {
                    network.LoadNative();
                }
            }
        }
    }
}
