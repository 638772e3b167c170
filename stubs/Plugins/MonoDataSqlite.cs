// Stand-in for the Mono.Data.Sqlite assembly: src/GlobalFunctions.cs names the namespace with a
// using directive but uses none of its types, so the namespace is all there is.
namespace Mono.Data.Sqlite
{
	// A namespace exists only through a type declared in it; this one is there so that
	// `using Mono.Data.Sqlite;` compiles. Nothing uses it.
	internal static class NamespacePlaceholder
	{
	}
}
