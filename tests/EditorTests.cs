/*
 * Checks the editor tooling that rewrites the Android manifest and the Unity project settings for
 * a build target. One test calls replace directly on a single line. The other builds a temporary
 * project tree, runs the host's manifest command for cn with the working directory inside that
 * tree, and compares every line of both files afterwards.
 */
using Xunit;

public class EditorTests
{
    [Fact]
    public void ReplaceSwapsOnlyTheValueBetweenTheQuotesAfterTheMarker()
    {
        string line = "<meta x=\"1\" android:value=\"old\" y=\"2\"/>";
        // Only the text between the quotes after android:value changes; x and y, quoted the same
        // way, stay as they were.
        Assert.Equal("<meta x=\"1\" android:value=\"new\" y=\"2\"/>", new AndroidMainfestScript().replace(line, "android:value", "\"", "\"", "new"));
    }

    [Fact]
    public void J29_TheMenuRewritesTheManifestAndTheProjectSettings()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        string manifest = Path.Combine(dir, "Assets", "Plugins", "Android", "AndroidManifest.xml");
        string settings = Path.Combine(dir, "ProjectSettings", "ProjectSettings.asset");
        Directory.CreateDirectory(Path.GetDirectoryName(manifest));
        Directory.CreateDirectory(Path.GetDirectoryName(settings));
        File.WriteAllLines(manifest, new[]
        {
            "<activity android:name=\"Main\" android:screenOrientation=\"landscape\">",
            "<meta-data android:name=\"Package_Name\" android:value=\"old.pkg\"/>",
            "<meta-data android:name=\"UMENG_APPKEY\" android:value=\"oldkey\"/>"
        });
        File.WriteAllLines(settings, new[] { "  companyName: OldCo", "  productName: OldGame", "  applicationIdentifier:", "    Android: old.pkg", "  scriptingBackend:", "    Android: 1", "  bundleVersion: 3.2", "  AndroidBundleVersionCode: 7" });
        string cwd = Environment.CurrentDirectory;
        // The tool finds Assets and ProjectSettings relative to the working directory, and the
        // finally block restores that directory even if Main throws, so later tests keep their own
        // paths.
        Environment.CurrentDirectory = dir;
        try
        {
            Host.Main(new[] { "manifest", "cn" });
        }
        finally
        {
            Environment.CurrentDirectory = cwd;
        }
        Assert.Equal(new[]
        {
            "<activity android:name=\"Main\" android:screenOrientation=\"portrait\">",
            "<meta-data android:name=\"Package_Name\" android:value=\"com.ttt.ttt\"/>",
            "<meta-data android:name=\"UMENG_APPKEY\" android:value=\"aaaaaaaaaaa\"/>"
        }, File.ReadAllLines(manifest));
        // Company, product and package take the cn values, scriptingBackend stays 1, and the two
        // version fields reset to 1.0 and 1.
        Assert.Equal(new[] { "  companyName: aaaaaaaaaaa", "  productName: aaaaaaaaaaa", "  applicationIdentifier:", "    Android: com.ttt.ttt", "  scriptingBackend:", "    Android: 1", "  bundleVersion: 1.0", "  AndroidBundleVersionCode: 1" }, File.ReadAllLines(settings));
        Directory.Delete(dir, true);
    }
}
