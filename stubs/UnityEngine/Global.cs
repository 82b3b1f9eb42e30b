// Stand-in for the build number Unity's build step writes (CurrentBundleVersion).

public static class CurrentBundleVersion
{
    public static int versionCode { get; set; }
}
