// Stand-in for UnityEngine (Global): a plain replacement written from its callers in src/.

public static class CurrentBundleVersion
{
    public static int versionCode { get; set; }
}
