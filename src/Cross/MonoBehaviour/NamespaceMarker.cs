// SaveData imports this namespace; nothing in it is called yet.
namespace Cross.MonoBehaviour
{
	static class NamespaceMarker
	{
	}
}
