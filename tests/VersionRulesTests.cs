/*
 * Pins down the version helpers: ini parsing, version comparison, typed lookups with defaults,
 * server choice and the shipped language table.
 */
using System.Collections.Generic;
using Xunit;

public class VersionRulesTests
{
    [Fact]
    public void ParseIniDataSkipsCommentsAndBlanksSplitsOnTheFirstEqualsAndKeepsTheLaterKey()
    {
        // The "//" line and the blank line are skipped, "=lead" and "noequals" give nothing, "a =
        // b=c\r" splits at its first '=' into "a " and " b=c" with the spaces kept and \r dropped,
        // and k keeps its later value, 2.
        Dictionary<string, string> data = ClientVersionData.ParseIniData("// base=x\n\n=lead\nnoequals\na = b=c\r\nk=1\nk=2\n");

        Assert.Equal(2, data.Count);
        Assert.Equal(" b=c", data["a "]);
        Assert.Equal("2", data["k"]);
    }

    [Fact]
    public void VersionsCompareByTheirNumberedParts()
    {
        // True when the first version is at least the second; "1.1" counts below "1.1.0", and an
        // empty first gives true.
        Assert.False(InitializeUtil.CompartVersion("1.0.9", "1.1.0"));
        Assert.True(InitializeUtil.CompartVersion("1.2.0", "1.1.9"));
        Assert.True(InitializeUtil.CompartVersion("1.1.0", "1.1.0"));
        Assert.False(InitializeUtil.CompartVersion("1.1", "1.1.0"));
        Assert.True(InitializeUtil.CompartVersion("", "1.1.0"));
        Assert.True(InitializeUtil.GetServerVersion("2.0.0") > InitializeUtil.GetServerVersion("1.10.0"));
    }

    [Fact]
    public void GetIntAndGetBoolFallBackToTheirDefaults()
    {
        var data = new ClientVersionData();
        data.SetVersionData(VersionDataEnum.Server, "n=12\nx=abc\nb=True\nbad=yes");

        Assert.Equal(12, data.GetInt("n", 5));
        Assert.Equal(5, data.GetInt("x", 5));
        Assert.Equal(7, data.GetInt("missing", 7));
        Assert.True(data.GetBool("b"));
        Assert.False(data.GetBool("bad"));
        Assert.False(data.GetBool("missing", VersionDataEnum.Local));
    }

    [Fact]
    public void GetServerAdressReachesEveryServer()
    {
        var seen = new HashSet<string>();
        // Between them, 200 calls must return every entry, trimmed of spaces; an empty array gives
        // the empty string.
        for (int i = 0; i < 200; i++) seen.Add(InitializeUtil.GetServerAdress(new[] { "a", " b", "c " }));

        Assert.Equal(new HashSet<string> { "a", "b", "c" }, seen);
        Assert.Equal(string.Empty, InitializeUtil.GetServerAdress(new string[0]));
    }

    [Fact]
    public void GameLanguageFindsTheShippedLanguagesOnly()
    {
        Host.NewScene();
        var language = new GameLanguage();

        Assert.True(language.EnterGameLanguage());
        Assert.Equal("Network connection failed, retrying...", language.GetLanguage("English").message);
        Assert.Null(language.GetLanguage("Klingon"));
    }
}
