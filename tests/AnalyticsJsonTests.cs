using UnityEngine.Cloud.Analytics;
using Xunit;

/// <summary>003's JSONHelper.CompareJSON over its Json reader.</summary>
public class AnalyticsJsonTests
{
    [Fact]
    public void SameValuesInAnotherKeyOrderCompareEqual()
    {
        Assert.Equal("", JSONHelper.CompareJSON("{\"a\":1,\"b\":[true,\"x\",2.5,null],\"c\":{\"d\":\"e\"}}",
                                                "{\"c\":{\"d\":\"e\"},\"b\":[true,\"x\",2.5,null],\"a\":1}"));
    }

    [Theory]
    [InlineData("{\"a\":1}", "{\"b\":1}", "DICTIONARY_KEY_MISMATCH")]
    [InlineData("{\"a\":1}", "{\"a\":1,\"b\":2}", "DICTIONARY_KEY_MISMATCH")]
    [InlineData("[1,2]", "[2,1]", "LONG_MISMATCH")]
    [InlineData("[1,2]", "[1,2,3]", "LIST_MISMATCH")]
    [InlineData("{\"a\":\"x\"}", "{\"a\":\"y\"}", "STRING_MISMATCH")]
    [InlineData("{\"a\":true}", "{\"a\":false}", "BOOL_MISMATCH")]
    [InlineData("{\"a\":1.5}", "{\"a\":1.25}", "DOUBLE_MISMATCH")]
    [InlineData("{\"a\":1}", "{\"a\":1.0}", "TYPE_MISMATCH_LONG")]
    [InlineData("{\"a\":{}}", "{\"a\":[]}", "TYPE_MISMATCH_DICTIONARY")]
    [InlineData("{\"a\":\"1\"}", "{\"a\":1}", "TYPE_MISMATCH_STRING")]
    public void TheFirstDifferenceIsReportedUnderItsTitle(string left, string right, string title)
    {
        var msg = JSONHelper.CompareJSON(left, right);
        Assert.StartsWith(System.Environment.NewLine + title + ": ", msg);
    }

    [Theory]
    [InlineData("{\"a\":")]
    [InlineData("not json")]
    [InlineData("null")]
    public void TextThatIsNotJsonOrReadsAsNullIsRefused(string text)
    {
        Assert.Throws<InvalidJSONException>(() => JSONHelper.CompareJSON(text, "{}"));
    }
}
