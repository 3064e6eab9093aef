// Stand-in for the platform SDK's build configuration: the store package id and the T store page.
public static class SConfig
{
	public const string PACKAGE = "com.example.game";
	public const string TSTORE_URL = "http://tstore.example/game";
}
