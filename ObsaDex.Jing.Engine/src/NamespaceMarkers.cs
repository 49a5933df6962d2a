/*
 * Namespaces that engine files name in using lines only; each marker makes its namespace exist.
 */
namespace ObsaDex.Jing.Publish
{
	internal static class NamespaceMarker
	{
	}
}

namespace ObsaDex.Hyde
{
	internal static class NamespaceMarker
	{
	}
}
