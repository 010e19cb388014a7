using System;
using System.Reflection;

namespace DorvaDex.Data
{
    /// <summary>
    /// Base of the data read from server replies. Map reads a JSON value into the object; Create makes
    /// a new object of the same class from a JSON value (JSONObject.ToJSONList and FieldValue make
    /// their items through it).
    /// </summary>
    public class ServiceData : DataObject
    {
        /// <summary>
        /// Achievement kinds as the server numbers them (the values of the ServiceAchievementData
        /// constants: PvP = BATTLE_TYPE, UpgradeTransport = HELI_UPGRADE_TYPE, CardLevel =
        /// UNIT_UPGRADE_TYPE, Kong, Fusion, Mission, Store). Collect has no such constant; it takes 1.
        /// </summary>
        public enum ACHIEVEMENT_TYPE
        {
            Collect = 1,
            PvP = 2,
            UpgradeTransport = 3,
            CardLevel = 5,
            Kong = 6,
            Fusion = 8,
            Mission = 10,
            Store = 15
        }

        private const BindingFlags ConstructorFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public ServiceData()
        {
        }

        public ServiceData(JSONObject json)
        {
            RawData = json;
        }

        /// <summary>
        /// The JSON value this object was read from.
        /// </summary>
        public JSONObject RawData { get; private set; }

        public virtual void Map(JSONObject json)
        {
            RawData = json;
        }

        /// <summary>
        /// A new object of this class read from json: through its JSONObject constructor when it has
        /// one, otherwise through its parameterless constructor and Map.
        /// </summary>
        public virtual ServiceData Create(JSONObject json)
        {
            return Construct(GetType(), json);
        }

        public static implicit operator bool(ServiceData data)
        {
            return (object)data != null;
        }

        /// <summary>
        /// An object of the given class read from json: a class that declares its own Create makes it
        /// (through an instance made with the parameterless constructor); any other class is built
        /// directly, so an inherited Create does not make an object of the base class.
        /// </summary>
        internal static ServiceData CreateFrom(Type type, JSONObject json)
        {
            ConstructorInfo empty = type.GetConstructor(ConstructorFlags, null, Type.EmptyTypes, null);
            MethodInfo create = type.GetMethod("Create", new Type[] { typeof(JSONObject) });
            if (empty != null && !type.IsAbstract && create.DeclaringType == type)
            {
                return ((ServiceData)empty.Invoke(null)).Create(json);
            }
            return Construct(type, json);
        }

        private static ServiceData Construct(Type type, JSONObject json)
        {
            ConstructorInfo withJson = type.GetConstructor(ConstructorFlags, null, new Type[] { typeof(JSONObject) }, null);
            if (withJson != null)
            {
                return (ServiceData)withJson.Invoke(new object[] { json });
            }
            ServiceData data = (ServiceData)Activator.CreateInstance(type, true);
            data.Map(json);
            return data;
        }
    }
}
