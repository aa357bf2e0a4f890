using System.Collections.Generic;
using Brameren;
using Xunit;

/// <summary>
/// The backend client: the reader of the server's replies.
/// </summary>
public class BackendTests
{
	static ParseToken[] Tokens(object list)
	{
		return ((List<ParseNode>)list).ConvertAll(n => n.token).ToArray();
	}

	[Fact]
	public void ParseTreeGivesTheNestedNodesAndAMalformedTextNone()
	{
		string text = "{\"a\":1, \"b\":[\"x\\\"y\",2.5,{\"c\":true}]}abcd1234";
		List<ParseNode> tree = Parse.Tree(text, 0);

		Assert.Single(tree);
		Assert.Equal(ParseToken.Brace, tree[0].token);
		List<ParseNode> members = (List<ParseNode>)tree[0].value;
		Assert.Equal(new[] { ParseToken.Let, ParseToken.Int, ParseToken.Comma, ParseToken.Let, ParseToken.Bracket }, Tokens(members));
		Assert.Equal("a", members[0].value);
		Assert.Equal(1L, members[1].value);
		Assert.Equal("b", members[3].value);
		List<ParseNode> array = (List<ParseNode>)members[4].value;
		Assert.Equal(new[] { ParseToken.Str, ParseToken.Comma, ParseToken.Float, ParseToken.Comma, ParseToken.Brace }, Tokens(array));
		Assert.Equal("x\"y", array[0].value);
		Assert.Equal(2.5, array[2].value);
		Assert.Equal(new[] { ParseToken.Let, ParseToken.Word }, Tokens(array[4].value));
		// from an offset the value there is read
		Assert.Equal(ParseToken.Bracket, Parse.Tree(text, text.IndexOf('['))[0].token);

		// a malformed text gives no node, which the callers check for
		Assert.Empty(Parse.Tree("{\"a\":}", 0));
		Assert.Empty(Parse.Tree("{\"a\":[1,2}", 0));
		Assert.Empty(Parse.Tree("{\"a\":\"x", 0));
	}
}
