/*
 * Tests check the data helpers on their own: QuickList's growth, removal and release, GetData
 * lookups on two resource tables, Function's command-line values and its folder copy and empty,
 * and SingletonAsComponent's one-instance rule. Only the singleton test needs a scene; the others
 * work on plain objects or temporary folders.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class DataTests
{
    class Solo : SingletonAsComponent<Solo> { }

    [Fact]
    public void QuickListAddsGrowsRemovesAndReleases()
    {
        var list = new QuickList<string>();
        for (int i = 0; i < 9; i++) list.Add("s" + i);
        // Nine adds leave a buffer of 32 slots, so capacity runs ahead of the count.
        Assert.Equal(32, list.m_buffer.Length);

        list.Remove("s1");
        list.RemoveAt(0);
        Assert.Equal(7, list.Count);
        Assert.Equal(new[] { "s2", "s3", "s4", "s5", "s6", "s7", "s8" }, list.ToArray());
        list.Add("s9");
        list.Remove("s2");
        // After a removal, the slot just past the last item is cleared to null.
        Assert.Null(list.m_buffer[list.Count]);
        list.RemoveAt(0);
        Assert.Null(list.m_buffer[list.Count]);

        list.Clear();
        Assert.Equal(0, list.Count);
        // An empty list gives null from ToArray, not an empty array.
        Assert.Null(list.ToArray());
        list.Add("again");
        list.Release();
        Assert.Null(list.m_buffer);
        // Add works again after Release has dropped the buffer.
        list.Add("after release");
        Assert.Equal("after release", list[0]);
    }

    [Fact]
    public void GetDataIsNullWhenAbsent()
    {
        var anim = new AnimControllerData();
        anim.m_aniControllerDatas["run"] = new AnimControllerResourceData { m_name = "run" };
        var particles = new ParticleItem();
        particles.mEffectDatas["fire"] = new ParticleResData { mName = "fire" };

        Assert.Equal("run", anim.GetData("run").m_name);
        Assert.Null(anim.GetData("walk"));
        Assert.Equal("fire", particles.GetData("fire").mName);
        Assert.Null(particles.GetData("ice"));
    }

    [Fact]
    public void FunctionReadsTheCommandLineAndCopiesAndEmptiesFolders()
    {
        Assert.Equal("test", Function.projectName);
        Assert.False(Function.isDebug);

        string source = Path.Combine(Path.GetTempPath(), "client-tests", System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(source, "a", "b"));
        File.WriteAllText(Path.Combine(source, "a", "b", "f.txt"), "deep");
        File.WriteAllText(Path.Combine(source, "top.txt"), "top");
        string copy = source + "-copy";
        Function.CopyDirectory(source, copy);
        Assert.Equal("deep", File.ReadAllText(Path.Combine(copy, "a", "b", "f.txt")));
        Assert.Equal("top", File.ReadAllText(Path.Combine(copy, "top.txt")));

        Function.DeleteFolder(source);
        // DeleteFolder empties the folder but leaves the folder itself in place.
        Assert.True(Directory.Exists(source));
        Assert.Empty(Directory.GetFileSystemEntries(source));
    }

    [Fact]
    public void SingletonAsComponentKeepsOneAndDestroysDuplicates()
    {
        Host.NewScene();
        Solo first = Solo.Instance;
        Assert.Same(first, Solo.Instance);
        Assert.Equal("Solo", first.name);

        Object.DestroyImmediate(first.gameObject);
        var a = new GameObject("A").AddComponent<Solo>();
        var b = new GameObject("B").AddComponent<Solo>();
        // Two duplicates exist when Instance is read. After one frame both are destroyed, and the
        // object Instance returned is the only Solo left.
        Solo fresh = Solo.Instance;
        EngineHost.RunFrame();
        Assert.True(a == null && b == null);
        Assert.NotNull(fresh);
        Assert.Single(Object.FindObjectsOfType(typeof(Solo)));
    }
}
