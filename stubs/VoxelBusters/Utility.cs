// Stand-in for VoxelBusters.Utility (called members only).
namespace VoxelBusters.Utility { internal static class Placeholder { } }
