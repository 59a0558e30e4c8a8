// Stand-in for the JsonFx library: Deserialize hands on to Newtonsoft.Json, which NuGet serves.
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public static class JsonReader
	{
		public static T Deserialize<T>(string value) { return JsonConvert.DeserializeObject<T>(value); }
	}
}
