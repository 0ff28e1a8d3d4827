// Stand-in of the host (GH_IO), not the host: the persistence interfaces and one in-memory chunk.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GH_IO
{
    public interface GH_ISerializable
    {
        bool Write(Serialization.GH_IWriter writer);
        bool Read(Serialization.GH_IReader reader);
    }
}

namespace GH_IO.Types
{
    public enum GH_Types
    {
        gh_bool,
        gh_int32,
        gh_double,
        gh_string,
    }
}

namespace GH_IO.Serialization
{
    public interface GH_IWriter
    {
        void SetBoolean(string itemName, bool itemValue);
        void SetInt32(string itemName, int itemValue);
        void SetDouble(string itemName, double itemValue);
        void SetString(string itemName, string itemValue);
        void SetDrawingColor(string itemName, Color itemValue);
        void SetByteArray(string itemName, byte[] itemValue);
        GH_IWriter CreateChunk(string chunkName);
    }

    public interface GH_IReader
    {
        bool ItemExists(string itemName);
        bool TryGetBoolean(string itemName, ref bool value);
        bool TryGetInt32(string itemName, ref int value);
        bool TryGetDouble(string itemName, ref double value);
        bool TryGetString(string itemName, ref string value);
        bool TryGetDrawingColor(string itemName, ref Color value);
        int GetInt32(string itemName);
        string GetString(string itemName);
        byte[] GetByteArray(string itemName);
        /// <summary>The child chunk of that name, or null when there is none.</summary>
        GH_IReader FindChunk(string chunkName);
    }

    /// <summary>
    /// HOST PART: one in-memory chunk that is written and read back, standing in for a saved document.
    /// Items are kept by name with their type; a Get of a missing item throws, a TryGet returns false.
    /// </summary>
    public class GH_MemoryChunk : GH_IWriter, GH_IReader
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();
        private readonly Dictionary<string, GH_MemoryChunk> chunks = new Dictionary<string, GH_MemoryChunk>();

        public GH_MemoryChunk(string name = "Root")
        {
            Name = name;
        }

        public string Name { get; }

        public void SetBoolean(string itemName, bool itemValue) => items[itemName] = itemValue;
        public void SetInt32(string itemName, int itemValue) => items[itemName] = itemValue;
        public void SetDouble(string itemName, double itemValue) => items[itemName] = itemValue;
        public void SetString(string itemName, string itemValue) => items[itemName] = itemValue;
        public void SetDrawingColor(string itemName, Color itemValue) => items[itemName] = itemValue;
        public void SetByteArray(string itemName, byte[] itemValue) => items[itemName] = itemValue?.Clone();

        public GH_IWriter CreateChunk(string chunkName) => chunks[chunkName] = new GH_MemoryChunk(chunkName);

        public GH_IReader FindChunk(string chunkName) => chunks.TryGetValue(chunkName, out var chunk) ? chunk : null;

        public bool ItemExists(string itemName) => items.ContainsKey(itemName);

        public bool TryGetBoolean(string itemName, ref bool value) => TryGet(itemName, ref value);
        public bool TryGetInt32(string itemName, ref int value) => TryGet(itemName, ref value);
        public bool TryGetDouble(string itemName, ref double value) => TryGet(itemName, ref value);
        public bool TryGetString(string itemName, ref string value) => TryGet(itemName, ref value);
        public bool TryGetDrawingColor(string itemName, ref Color value) => TryGet(itemName, ref value);

        public int GetInt32(string itemName) => Get<int>(itemName);
        public string GetString(string itemName) => Get<string>(itemName);
        public byte[] GetByteArray(string itemName) => (byte[])Get<byte[]>(itemName)?.Clone();

        private bool TryGet<T>(string itemName, ref T value)
        {
            if (!items.TryGetValue(itemName, out var stored) || !(stored is T || stored == null && default(T) == null))
                return false;
            value = stored == null ? default : (T)stored;
            return true;
        }

        private T Get<T>(string itemName)
        {
            T value = default;
            if (!TryGet(itemName, ref value))
                throw new KeyNotFoundException($"No {typeof(T).Name} item named \"{itemName}\" in chunk \"{Name}\".");
            return value;
        }
    }
}
