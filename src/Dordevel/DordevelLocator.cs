using UnityEngine;

namespace Dordevel
{
    public class DordevelLocator
    {
        /// <summary>
        /// Null when no plugin object is in the scene.
        /// </summary>
        public static IDordevel getPlugin()
        {
            GameObject plugin = GameObject.Find("UnityDordevelSDKPlugin");
            if (plugin == null)
            {
                return null;
            }
            return plugin.GetComponent<IDordevel>();
        }
    }
}
