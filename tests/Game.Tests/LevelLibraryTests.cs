using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests;

using PlatformFramework;
using PlatformFramework.Core;
using PlatformFramework.Xml;
using PlatformGameFramework.PlatformFramework.Core;

public class LevelLibraryTests
{
    static T[,] M<T>(int w, int h, Func<int, int, T> f)
    {
        var a = new T[w, h];
        for (int x = 0; x < w; x++) for (int y = 0; y < h; y++) a[x, y] = f(x, y);
        return a;
    }
    static string[,] A(string s)
    {
        var r = s.Split('|').Select(l => l.Split(',')).ToArray();
        return M(r[0].Length, r.Length, (x, y) => r[y][x] == "~" ? null : r[y][x]);
    }
    static string G(string[,] a) => string.Join("|", Enumerable.Range(0, a.GetLength(1))
        .Select(y => string.Join(",", Enumerable.Range(0, a.GetLength(0)).Select(x => a[x, y] ?? "~"))));
    static Level L(string s)
    {
        var a = A(s);
        return new Level(a.GetLength(0), a.GetLength(1), M(a.GetLength(0), a.GetLength(1), (x, y) => new Cell(a[x, y] == "_" ? "Normal Cells" : a[x, y])));
    }
    static string S(Level l) => G(M(l.Width, l.Height, (x, y) => l.Cells[x, y].Name == "Normal Cells" ? "_" : l.Cells[x, y].Name));
    static string Tmp() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
    static string Logged(Action a)
    {
        var f = Path.Combine(Tmp(), "t.log");
        var old = LogManager.FileName;
        LogManager.FileName = f;
        LogManager.Enabled = false;
        try { LogManager.Init(); a(); LogManager.CloseLog(); }
        finally { LogManager.Enabled = false; LogManager.FileName = old; }
        return File.ReadAllText(f);
    }

    [Fact] // 19: file round trip keeps sizes, names, params and code; LoadFromString reads cells
    public void XmlLevel_SaveLoadRoundTrip()
    {
        var l = L("a,b,c|d,_,f");
        l.Cells[2, 1].Params = "req=Key";
        l.ConfirmationCode = "XYZ";
        var f = Path.Combine(Tmp(), "l.plat");
        XMLLevel.SaveToXML(l, f);
        var r = XMLLevel.LoadFromXML(f);
        Assert.True(l.Equals(r));
        r = XMLLevel.LoadFromString("<PlatformLevel Width=\"2\" Height=\"1\" Code=\"Q\"><Cell X=\"1\" Y=\"0\" Name=\"W\" Params=\"p\" /></PlatformLevel>");
        Assert.Equal((",W", "p", "Q"), (S(r), r.Cells[1, 0].Params, r.ConfirmationCode));
    }

    [Fact] // 19: code is 20 letters A-Z, stable, ignores the Code attribute, changes with a cell
    public void Level_GenerateCode()
    {
        var old = Directory.GetCurrentDirectory();
        var d = Tmp();
        try
        {
            Directory.SetCurrentDirectory(d);
            var l = L("a,b|c,d");
            var c = l.GenerateCode();
            Assert.True(File.Exists(Path.Combine(d, "temp.plat")));
            l.ConfirmationCode = c;
            Assert.Equal(c, l.GenerateCode());
            l.Cells[1, 1].Name = "e";
            Assert.Matches("^[A-Z]{20}$", l.GenerateCode());
            Assert.NotEqual(c, l.GenerateCode());
        }
        finally { Directory.SetCurrentDirectory(old); }
    }

    [Fact] // 20: deep clone, sub-level, trimmed clone with its origin, and the three mirrors
    public void Level_CloneTrimAndMirror()
    {
        var l = L("a,b,c|d,e,f");
        l.Cells[0, 0].Params = "p";
        var c = (Level)l.Clone();
        Assert.True(l.Equals(c));
        c.Cells[0, 0].Name = "z";
        Assert.Equal("a,b,c|d,e,f", S(l));
        Assert.Equal("b,c|e,f", S(l.CloneSubLevel(1, 0, 2, 2)));
        var t = L("_,x,_|_,y,y|_,_,_").CloneTrimmedLevel(out int x, out int y);
        Assert.Equal(("x,_|y,y", 1, 0), (S(t), x, y));
        l.MirrorX();
        Assert.Equal(("c,b,a|f,e,d", "p"), (S(l), l.Cells[2, 0].Params));
        l.MirrorY();
        Assert.Equal("f,e,d|c,b,a", S(l));
        l.Mirror();
        Assert.Equal("a,b,c|d,e,f", S(l));
    }

    [Fact] // 20: AddSubLevel copies, FindCellName scans columns first, forbidden cells, Equals, ClearLevel
    public void Level_EditAndQuery()
    {
        var l = L("a,b|b,a");
        l.FindCellName("b", out int x, out int y);
        Assert.Equal((0, 1), (x, y));
        l.FindCellName("q", out x, out y);
        Assert.Equal((-1, -1), (x, y));
        var ch = L("X");
        ch.Cells[0, 0].Params = "req=Gold";
        l.AddSubLevel(ch, 1, 0);
        l.AddSubLevel(ch, 0, 1);
        Assert.Equal("a,X|X,a", S(l));
        Assert.NotSame(ch.Cells[0, 0], l.Cells[1, 0]);
        Assert.Equal("C0_1 C1_0 ", l.GetForbidenCells("Gold Key"));
        Assert.Equal("", l.GetForbidenCells("Silver"));
        var o = l.CloneLevel();
        Assert.True(l.Equals(o));
        o.Cells[1, 1].Params = "x";
        Assert.False(l.Equals(o));
        Assert.False(l.Equals(new Level(l) { ConfirmationCode = "c" }));
        Assert.False(l.Equals(L("a,X")));
        l.ClearLevel("n");
        Assert.Equal(("n,n|n,n", "req=Gold"), (S(l), l.Cells[1, 0].Params));
    }

    [Theory] // CanOverlap: the chunk must fit fully and each name must start with the name below
    [InlineData("FloorA,Floor|Floor,Wall2", 0, 0, true)]
    [InlineData("Floor|Wall", 0, 0, false)]
    [InlineData("Floor,Floor", 1, 0, false)]
    [InlineData("Floor|Floor", 0, 1, false)]
    [InlineData("Floor", -1, 0, false)]
    public void Level_CanOverlap(string chunk, int x, int y, bool ok) =>
        Assert.Equal(ok, L("Floor,Floor|Floor,Wall").CanOverlap(L(chunk), x, y));

    [Theory] // AddSubLevel skips "Normal Cells" and drops parts past the right or bottom edge
    [InlineData(2, 0, "a,b,c|d,e,Y")]
    [InlineData(1, 1, "a,b,c|d,e,X")]
    public void Level_AddSubLevel_SkipsAndClips(int x, int y, string expected)
    {
        var l = L("a,b,c|d,e,f");
        l.AddSubLevel(L("_,X|Y,Z"), x, y);
        Assert.Equal(expected, S(l));
    }

    [Fact] // 21: anchor text parses to Anchors and back; Invert mirrors blocks and anchor X
    public void Chunk_AnchorsAndInvert()
    {
        var c = new Chunk(5, 1) { AnchorsText = "Door, 1, 0\nExit, 4, 0" };
        c.UpdateAnchorList();
        Assert.Equal("Door 1 0|Exit 4 0", string.Join("|", c.Anchors));
        c.Anchors.Add(new Anchor { Type = "Key", X = 2, Y = 0 });
        c.UpdateAnchorsText();
        Assert.Equal("Door, 1, 0\r\nExit, 4, 0\r\nKey, 2, 0\r\n", c.AnchorsText);
        c.Blocks = A("a,b,c,d,e");
        c.Invert();
        Assert.Equal("e,d,c,b,a", G(c.Blocks));
        Assert.Equal("Door, 3, 0\r\nExit, 0, 0\r\nKey, 2, 0\r\n", c.AnchorsText);
    }

    [Fact] // a line without three comma parts is skipped and logged; "\r\n" line ends parse
    public void Chunk_UpdateAnchorList_SkipsBadLines()
    {
        var c = new Chunk(2, 2) { AnchorsText = "Door, 1, 0\r\nbroken\r\nA,1,2,3\r\nExit,0,1\r\n" };
        var log = Logged(c.UpdateAnchorList);
        Assert.Equal("Door 1 0|Exit 0 1", string.Join("|", c.Anchors));
        Assert.Equal(3, log.Split("Invalid anchor").Length);
    }

    [Fact] // 21: dynamic sizes round trip; InvertX mirrors rows; Resize keeps the top-left, new cells null
    public void Group_SizesInvertResize()
    {
        var g = new Group(3, 2) { Blocks = A("a,b,c|d,~,~") };
        Assert.Equal("-1, -1, -1, -1", g.GetDynamicSizes());
        g.SetDynamicSizes("1, 2, 3, 4");
        Assert.Equal((1, 2, 3, 4), (g.MinWidth, g.MaxWidth, g.MinHeight, g.MaxHeight));
        Assert.Equal("1, 2, 3, 4", g.GetDynamicSizes());
        g.InvertX();
        Assert.Equal("c,b,a|~,~,d", G(g.Blocks));
        Assert.True(g.Resize(2, 3));
        Assert.Equal(("c,b|~,~|~,~", 2, 3), (G(g.Blocks), g.Width, g.Height));
    }

    [Theory] // bad dynamic sizes: fields before the first bad token change, the rest keep old values
    [InlineData("5, x, 7, 8", "5, 2, 3, 4")]
    [InlineData("5, 6", "5, 6, 3, 4")]
    [InlineData(null, "1, 2, 3, 4")]
    public void Group_SetDynamicSizes_BadInput(string s, string expected)
    {
        var g = new Group(1, 1);
        g.SetDynamicSizes("1, 2, 3, 4");
        g.SetDynamicSizes(s);
        Assert.Equal(expected, g.GetDynamicSizes());
    }

    [Theory] // Group and PatternRule Resize refuse a width or height below 1 and keep the content
    [InlineData(0, 2)]
    [InlineData(2, 0)]
    public void Resize_RefusesSizeBelowOne(int w, int h)
    {
        var g = new Group(1, 1) { Blocks = A("a") };
        var p = new PatternRule(1, 1) { Pattern = A("a") };
        Assert.False(g.Resize(w, h));
        Assert.False(p.Resize(w, h));
        Assert.Equal((1, 1, "a"), (g.Width, g.Height, G(g.Blocks)));
        Assert.Equal((1, 1, "a"), (p.Width, p.Height, G(p.Pattern)));
    }

    [Fact] // 21: InvertX mirrors the pattern and graph x values; Resize keeps content, new cells ""
    public void PatternRule_InvertAndResize()
    {
        var p = new PatternRule(3, 1) { Pattern = A("a,b,c"), GraphEntries = "0, 1, 2, 3, 4" };
        p.InvertX();
        Assert.Equal(("c,b,a", "2, 1, 0, 3, 4\r\n"), (G(p.Pattern), p.GraphEntries));
        Assert.True(p.Resize(2, 2));
        Assert.Equal(("c,b|,", 2, 2), (G(p.Pattern), p.Width, p.Height));
    }

    [Theory] // graph entries: groups of five over "\r\n" or "\n" lines, numbers 0 and 2 mirrored, non-numbers dropped
    [InlineData("1,0,3,1,7\r\n0, 2, 1, 2, 9\n3,3,3,3,3", "2, 0, 0, 1, 7\r\n3, 2, 2, 2, 9\r\n0, 3, 0, 3, 3\r\n")]
    [InlineData("x,1,0,3,1,7,bad", "2, 0, 0, 1, 7\r\n")]
    public void PatternRule_InvertX_GraphEntries(string entries, string expected)
    {
        var p = new PatternRule(4, 1) { GraphEntries = entries };
        p.InvertX();
        Assert.Equal(expected, p.GraphEntries);
    }

    [Fact] // 22: crawler moves and states, independent copies; coordinate maths; anchor text round trip
    public void Crawler_Coordinate_Anchor()
    {
        var c = new Crawler("A");
        Assert.Equal(("A", ""), (c.CurrentState, c.LastState));
        c.Move("B");
        Assert.Equal(("B", "A", true), (c.CurrentState, c.LastState, c.Alive));
        var k = new Crawler(c);
        k.Move("C");
        Assert.Equal(("A B ", "A B C ", "B"), (c.ToString(), k.ToString(), k.LastState));
        var p = new Coordinate(5, 3);
        var q = new Coordinate(2, 1);
        Assert.Equal("(7 ,4)(3 ,2)(10 ,6)", $"{p + q}{p - q}{p * 2}");
        var r = new Coordinate(q);
        p.Add(q);
        p.Add(1, 1);
        p.Substract(r);
        Assert.Equal("(6 ,4)(2 ,1)", $"{p}{r}");
        var a = new Anchor();
        a.FromString("Door 4 7");
        Assert.Equal(("Door", 4, 7, "Door 4 7"), (a.Type, a.X, a.Y, a.ToString()));
    }

    [Fact] // revisiting any earlier state kills the crawler without growing its path
    public void Crawler_DiesOnRepeat()
    {
        var c = new Crawler("A");
        c.Move("B");
        c.Move("A");
        Assert.Equal((false, "A B "), (c.Alive, c.ToString()));
    }

    [Fact] // GeneralizedComparer sorts but never reports equal, so duplicate keys are kept
    public void GeneralizedComparer_KeepsDuplicates()
    {
        IComparer<int> cmp = new GeneralizedComparer<int>();
        var s = new SortedList<int, string>(cmp) { { 3, "a" }, { 1, "b" }, { 3, "c" }, { 2, "d" } };
        Assert.Equal("1,2,3,3", string.Join(",", s.Keys));
        Assert.Equal((1, -1), (cmp.Compare(2, 2), Math.Sign(cmp.Compare(1, 2))));
    }

    [Fact] // 22: Init writes nothing itself; later messages and the closing line are written
    public void LogManager_WritesAfterInit()
    {
        var t = Logged(() => LogManager.LogMessage((object)42));
        Assert.Matches(@"^\S.* 42\r?\n\S.* Closing Log\.\r?\n$", t);
    }

    [Fact] // 22: block path and depth; mission text with and without a goal; goal and quest links
    public void Block_Mission_Goal_Quest()
    {
        var a = new Block { Name = "A" };
        var c = new Block { Name = "C", Parent = new Block { Name = "B", Parent = a } };
        Assert.Equal(("A\\B\\C", 2, 0), (c.FullPath, c.Depth, a.Depth));
        var q = new Quest("Q");
        var m = new Mission("M");
        Assert.Equal("M(No Goal)", m.ToString());
        m.Goal = new Goal("G", q);
        Assert.Equal(("M(G)", "G", "Q"), (m.ToString(), m.Goal.ToString(), m.Goal.Parent.ToString()));
    }

    [Theory] // optional root attributes: missing ones leave properties null and Code ""
    [InlineData("", null, null, null, "")]
    [InlineData(" timestamp=\"T\" levelid=\"7\" questvariant=\"V\" Code=\"C\"", "T", "7", "V", "C")]
    public void XmlLevel_OptionalAttributes(string attrs, string ts, string id, string qv, string code)
    {
        var l = XMLLevel.LoadFromString("<PlatformLevel Width=\"1\" Height=\"1\"" + attrs + " />");
        Assert.Equal((ts, id, qv, code), (l.TimeStamp, l.LevelId, l.QuestVariant, l.ConfirmationCode));
    }

    [Fact] // DES: same key round-trips with a fresh IV; a wrong key never gives back the plain text
    public void DES_RoundTripOnlyWithRightKey()
    {
        var d = new DESEncryption();
        const string t = "Level ü 42";
        var e = d.Encrypt(t, "pw");
        Assert.NotEqual(e, d.Encrypt(t, "pw"));
        Assert.True(d.TryDecrypt(e, "pw", out var p));
        Assert.Equal(t, p);
        Assert.False(d.TryDecrypt(e, "other", out p) && p == t);
    }

    [Fact] // DES: Encrypt throws on null text or empty password; TryDecrypt fails on empty, null or bad input
    public void DES_BadInputs()
    {
        var d = new DESEncryption();
        Assert.Equal("plainText", Assert.Throws<ArgumentNullException>(() => d.Encrypt(null, "pw")).ParamName);
        Assert.Equal("password", Assert.Throws<ArgumentNullException>(() => d.Encrypt("x", "")).ParamName);
        Assert.False(d.TryDecrypt("", "pw", out var p));
        Assert.Equal("", p);
        Assert.False(d.TryDecrypt(d.Encrypt("x", "pw"), null, out p));
        Assert.False(d.TryDecrypt("!not base64", "pw", out p));
        Assert.Equal("", p);
    }
}
