using System;

namespace Dordevel
{
    public interface INetworkRewarded
    {
        /// <summary>
        /// onComplete gets each show's result: true when the viewer was rewarded.
        /// </summary>
        void OnInitRewarded(Action<bool> onComplete);
        void OnBeginLoadRewarded();
        bool IsRewardedReady();
        void ShowRewarded();
        bool IsRewardedEnabled();
    }
}
