using System.Globalization;
using System.Threading;
using Xunit;

public class TextParserTests
{
    // Project strings (flat configuration, furnishings, garden, area gizmo) are read back through
    // TextParser: quoted names stay one token, numbers use the invariant culture.
    [Fact]
    public void ReadsQuotedNamesIntsAndFloats()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        TextParser tp = new TextParser();
        tp.LoadFromBuffer("// comment line\n)AreaGizmo Gate \"Car gate 2\" 3 1.25 (AreaGizmo\n");
        Assert.True(tp.ForwardTo(")AreaGizmo"));
        Assert.True(tp.Next());
        Assert.True(tp.IsToken("Gate"));
        tp.Next();
        Assert.Equal("Car gate 2", tp.GetToken());
        tp.Next();
        Assert.Equal(3, tp.GetInt());
        tp.Next();
        Assert.Equal(1.25f, tp.GetFloat());
        tp.Next();
        Assert.True(tp.IsToken("(AreaGizmo"));
        Assert.False(tp.Next());
    }

    // A buffer may end right after its last token.
    [Fact]
    public void KeepsTheLastTokenWithoutATrailingSplitter()
    {
        TextParser tp = new TextParser();
        tp.LoadFromBuffer("Gate \"Car gate 2\" 3");
        Assert.True(tp.ForwardTo("Gate"));
        tp.Next();
        tp.Next();
        Assert.Equal(3, tp.GetInt());
    }
}
