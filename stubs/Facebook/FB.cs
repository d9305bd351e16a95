// Stand-in for the Facebook SDK (Facebook.Unity): sign-in is not rebuilt; login ends cancelled and nothing is invited.
namespace Facebook.Unity { public static class FB { } public interface ILoginResult { } public interface IGraphResult { } }
