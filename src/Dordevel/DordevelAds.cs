using UnityEngine;

namespace Dordevel
{
    public class DordevelAds : MonoBehaviour
    {
        /// <summary>
        /// One Amplitude event, named by the parts joined with ".".
        /// </summary>
        public void SendEvent(params string[] parts)
        {
            Amplitude.Instance.logEvent(string.Join(".", parts));
        }
    }
}
