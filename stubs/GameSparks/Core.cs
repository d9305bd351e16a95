// Stand-in for the GameSparks client API: GSData, GSRequestData and the base of the requests and responses.
// A request goes to the stand-in server (GameServer), whose reply comes back on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;

namespace GameSparks.Core
{
    public class GSData
    {
        protected readonly IDictionary<string, object> mData;

        public GSData() : this(new Dictionary<string, object>()) { }
        public GSData(IDictionary<string, object> data) { mData = data; }

        public IDictionary<string, object> BaseData { get { return mData; } }
        public string JSON { get { return Json.Serialize(Plain(this)); } }

        public string GetString(string key) { return Get(key) as string; }
        public GSData GetGSData(string key)
        {
            object value = Get(key);
            var dict = value as IDictionary<string, object>;
            return dict != null ? new GSData(dict) : value as GSData;
        }

        private object Get(string key) { object value; return mData.TryGetValue(key, out value) ? value : null; }

        /// <summary>The data as plain dictionaries, lists and values, as it goes over the wire.</summary>
        private static object Plain(object value)
        {
            if (value is GSData data) value = data.mData;
            if (value is IDictionary<string, object> dict) return dict.ToDictionary(kv => kv.Key, kv => Plain(kv.Value));
            return value;
        }
    }

    public class GSRequestData : GSData
    {
        public GSRequestData() { }
        public GSRequestData(IDictionary<string, object> data) : base(data) { }
    }

    public abstract class GSTypedRequest<TRequest, TResponse>
        where TRequest : GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse, new()
    {
        protected readonly GSRequestData mData = new GSRequestData();

        protected TRequest Set(string key, object value)
        {
            mData.BaseData[key] = value;
            return (TRequest)this;
        }

        protected virtual string EventKey { get { return null; } }

        /// <summary>Sends the request; the callback gets the reply on a later frame.</summary>
        public void Send(Action<TResponse> callback)
        {
            GameServer.Receive(GetType().Name, EventKey, mData, typeof(TResponse).Name, json =>
            {
                if (callback != null) callback(new TResponse { JSONString = json });
            });
        }
    }

    public abstract class GSTypedResponse
    {
        private GSData mData;

        public string JSONString { get; internal set; }
        public GSData BaseData { get { return mData ?? (mData = new GSData((IDictionary<string, object>)Json.Deserialize(JSONString))); } }
        /// <summary>True when the reply holds an "error" object.</summary>
        public bool HasErrors { get { return Errors != null; } }
        public GSData Errors { get { return BaseData.GetGSData("error"); } }
    }
}
