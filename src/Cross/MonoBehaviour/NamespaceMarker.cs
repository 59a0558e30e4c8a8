// SaveData imports this namespace; nothing in it is called.
namespace Cross.MonoBehaviour
{
	static class NamespaceMarker
	{
	}
}
