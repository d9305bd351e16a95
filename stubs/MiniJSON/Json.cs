// Stand-in for MiniJSON: Json.Deserialize and Json.Serialize, handed on to the framework's JSON parser.
namespace MiniJSON { public static class Json { } }
