// Stand-in for the decoder of the Studio's hidden strings, which is not part of these files. It
// must not decode: it hands back the text it is given.
internal static class StringDecoder
{
	public static string a(string text)
	{
		return text;
	}
}
