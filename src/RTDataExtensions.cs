/*
 * Extension methods that store Unity Vector2, Vector3 and Vector4 values in an RTData slot as an
 * RTVector and read them back as nullable vectors. Setters return the same RTData so calls can be
 * chained. Getters return null when the slot holds no vector or lacks a component the requested
 * type needs.
 */
using UnityEngine;
using GameSparks.RT;

public static class RTDataExtensions
{
    public static RTData SetVector2(this RTData data, uint index, Vector2 vector2)
    {
        data.SetRTVector(index, new RTVector(vector2.x, vector2.y));
        return data;
    }

    public static Vector2? GetVector2(this RTData data, uint index)
    {
        if (data.GetRTVector(index).HasValue)
        {
            RTVector rtVector = data.GetRTVector(index).Value;
            return new Vector2(rtVector.x.Value, rtVector.y.Value);
        }
        else
            return default(Vector2?);
    }

    public static RTData SetVector3(this RTData data,uint index, Vector3 vector3)
    {
        data.SetRTVector(index, new RTVector(vector3.x, vector3.y,vector3.z));
        return data;
    }

    public static Vector3? GetVector3(this RTData data, uint index)
    {
        if (data.GetRTVector(index).HasValue)
        {
            RTVector rtVector = data.GetRTVector(index).Value;
            // A vector written with two components has no z, so reading it as a Vector3 gives null
            // rather than a zero z.
            if(!rtVector.z.HasValue)
                return default(Vector3?);
            return new Vector3(rtVector.x.Value, rtVector.y.Value,rtVector.z.Value);
        }
        else
            return default(Vector3?);
    }

    public static RTData SetVector4(this RTData data, uint index, Vector4 vector4)
    {
        data.SetRTVector(index, new RTVector(vector4.x, vector4.y, vector4.z, vector4.w));
        return data;
    }

    public static Vector4? GetVector4(this RTData data, uint index)
    {
        if (data.GetRTVector(index).HasValue)
        {
            RTVector rtVector = data.GetRTVector(index).Value;
            // Only w is checked here, so a vector stored by SetVector3 has no w and yields null.
            if (!rtVector.w.HasValue)
                return default(Vector4?);
            return new Vector4(rtVector.x.Value, rtVector.y.Value, rtVector.z.Value, rtVector.w.Value);
        }
        else
            return default(Vector4?);
    }
}
