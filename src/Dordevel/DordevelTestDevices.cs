namespace Dordevel
{
    public class DordevelTestDevices
    {
        // AdMob device ids that get test ads; none by default.
        public static string[] AdmobTestDevices = null;
    }
}
