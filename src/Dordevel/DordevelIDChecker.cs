/*
 * Holds the ad and analytics ids as editable static fields and maps each TokenType to one of them.
 * An empty id marks that service as unset for the code that asks.
 */
namespace Dordevel.IDChecker
{
    public enum TokenType
    {
        AdMob_Banner,
        AdMob_Interstitial,
        AdMob_Rewarded,
        AdMob_Native,
        AdMob_NativeTemplate,
        Amplitude
    }

    public class DordevelIDChecker
    {
        // AdMob's published sample ids, which always serve test ads.
        public static string admob_bannerID = "ca-app-pub-3940256099942544/6300978111";
        public static string admob_interstitialID = "ca-app-pub-3940256099942544/1033173712";
        public static string admob_rewardedID = "ca-app-pub-3940256099942544/5224354917";
        public static string admob_nativeID = "/6499/example/native";
        public static string admob_nativeTemplateID = "10104090";

        // Empty: the plugin then skips Amplitude.
        public static string amplitudeID = "";

        /// <summary>
        /// Reads the fields on each call, so an id changed at run time takes effect at the next
        /// lookup.
        /// </summary>
        public static string GetTokenByType(TokenType type)
        {
            switch (type) {
                case TokenType.AdMob_Banner:
                    return admob_bannerID;
                case TokenType.AdMob_Interstitial:
                    return admob_interstitialID;
                case TokenType.AdMob_Rewarded:
                    return admob_rewardedID;
                case TokenType.AdMob_Native:
                    return admob_nativeID;
                case TokenType.AdMob_NativeTemplate:
                    return admob_nativeTemplateID;
                default:
                    // Amplitude, and any value outside the enum, lands here.
                    return amplitudeID;
            }
        }
    }
}
