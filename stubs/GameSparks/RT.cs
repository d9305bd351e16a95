// Stand-in for the GameSparks real-time API: RTData slots holding RTVectors.
using System.Collections.Generic;

namespace GameSparks.RT
{
    public struct RTVector
    {
        public float? x { get; }
        public float? y { get; }
        public float? z { get; }
        public float? w { get; }

        public RTVector(float x, float y) : this() { this.x = x; this.y = y; }
        public RTVector(float x, float y, float z) : this(x, y) { this.z = z; }
        public RTVector(float x, float y, float z, float w) : this(x, y, z) { this.w = w; }
    }

    public class RTData
    {
        private readonly Dictionary<uint, RTVector> mVectors = new Dictionary<uint, RTVector>();

        public RTData SetRTVector(uint index, RTVector value)
        {
            mVectors[index] = value;
            return this;
        }

        public RTVector? GetRTVector(uint index)
        {
            RTVector value;
            return mVectors.TryGetValue(index, out value) ? value : (RTVector?)null;
        }
    }
}
