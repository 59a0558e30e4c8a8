// EventWindow imports these two namespaces; nothing in them is called.
namespace OrganizedSource
{
	static class NamespaceMarker
	{
	}
}

namespace OrganizedSource.MonoBehaviourOperation
{
	static class NamespaceMarker
	{
	}
}
