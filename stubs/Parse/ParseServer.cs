// Stand-in for the Parse server behind the Parse Unity SDK: an in-memory store of saved objects by
// class name that queries run over, plus the host's controls (add, list, clear). Written for this
// project; not the SDK's or the server's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Parse
{
    public static class ParseServer
    {
        internal class Record
        {
            public string ClassName;
            public string ObjectId;
            public Type Type;
            public DateTime CreatedAt;
            public DateTime UpdatedAt;
            public Dictionary<string, object> Data;
        }

        // How a saved object refers to another one.
        internal class Pointer
        {
            public string ClassName;
            public string ObjectId;
        }

        private const string IdChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        private static readonly List<Record> s_records = new List<Record>();
        private static readonly Random s_random = new Random();

        // Host/tests: clears every object, the cloud functions and their calls, and CurrentUser.
        public static void Reset()
        {
            s_records.Clear();
            ParseCloud.Reset();
            ParseUser.CurrentUser = null;
        }

        // Host/tests: puts obj on the server as SaveAsync would (keeping an ObjectId already set,
        // else giving one) and returns it.
        public static T Add<T>(T obj) where T : ParseObject
        {
            Save(obj);
            return obj;
        }

        // Host/tests: fresh copies of the objects of a class, in the order they were first saved.
        public static List<ParseObject> GetObjects(string className)
        {
            List<ParseObject> result = new List<ParseObject>();
            Dictionary<string, ParseObject> loaded = new Dictionary<string, ParseObject>();
            foreach (Record record in FindAll(className))
            {
                result.Add(Materialise(record, null, loaded));
            }
            return result;
        }

        public static int Count(string className)
        {
            return FindAll(className).Count;
        }

        public static bool Remove(string className, string objectId)
        {
            Record record = Find(className, objectId);
            return record != null && s_records.Remove(record);
        }

        internal static void Save(ParseObject obj)
        {
            SaveDeep(obj, new HashSet<ParseObject>());
        }

        internal static void Delete(ParseObject obj)
        {
            Record record = Find(obj.ClassName, obj.ObjectId);
            if (record != null)
            {
                s_records.Remove(record);
            }
        }

        internal static bool Fetch(ParseObject obj)
        {
            Record record = Find(obj.ClassName, obj.ObjectId);
            if (record == null)
            {
                return false;
            }
            Dictionary<string, ParseObject> loaded = new Dictionary<string, ParseObject>();
            loaded[Key(record.ClassName, record.ObjectId)] = obj;
            obj.SetServerState(record.ClassName, record.ObjectId, record.CreatedAt, record.UpdatedAt, LoadData(record.Data, loaded));
            return true;
        }

        internal static List<Record> FindAll(string className)
        {
            return s_records.FindAll(r => r.ClassName == className);
        }

        internal static Record Find(string className, string objectId)
        {
            if (objectId == null)
            {
                return null;
            }
            return s_records.Find(r => r.ClassName == className && r.ObjectId == objectId);
        }

        // A new instance holding record's data; pointers to other saved objects come back as whole
        // objects (as if included), loaded once per call through `loaded`.
        internal static ParseObject Materialise(Record record, Type wanted, Dictionary<string, ParseObject> loaded)
        {
            string key = Key(record.ClassName, record.ObjectId);
            ParseObject obj;
            if (loaded.TryGetValue(key, out obj))
            {
                return obj;
            }
            Type type = record.Type;
            if (wanted != null && !wanted.IsAssignableFrom(type))
            {
                type = wanted;
            }
            obj = ParseObject.NewInstance(record.ClassName, type);
            loaded[key] = obj;
            obj.SetServerState(record.ClassName, record.ObjectId, record.CreatedAt, record.UpdatedAt, LoadData(record.Data, loaded));
            return obj;
        }

        internal static object StoredValue(Record record, string key, out bool exists)
        {
            exists = true;
            switch (key)
            {
                case "objectId":
                    return record.ObjectId;
                case "createdAt":
                    return record.CreatedAt;
                case "updatedAt":
                    return record.UpdatedAt;
            }
            object value;
            exists = record.Data.TryGetValue(key, out value);
            return value;
        }

        private static void SaveDeep(ParseObject obj, HashSet<ParseObject> saving)
        {
            if (!saving.Add(obj))
            {
                return;
            }
            if (string.IsNullOrEmpty(obj.ObjectId))
            {
                obj.ObjectId = NewObjectId();
            }
            // Objects it points to that were never saved are saved with it.
            foreach (object value in obj.Data.Values)
            {
                SaveChildren(value, saving);
            }
            DateTime now = DateTime.UtcNow;
            Record record = Find(obj.ClassName, obj.ObjectId);
            if (record == null)
            {
                record = new Record { ClassName = obj.ClassName, ObjectId = obj.ObjectId, CreatedAt = obj.CreatedAt ?? now };
                s_records.Add(record);
            }
            record.Type = obj.GetType();
            record.UpdatedAt = now;
            record.Data = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> pair in obj.Data)
            {
                record.Data[pair.Key] = StoreValue(pair.Value);
            }
            obj.CreatedAt = record.CreatedAt;
            obj.UpdatedAt = record.UpdatedAt;
        }

        private static void SaveChildren(object value, HashSet<ParseObject> saving)
        {
            ParseObject child = value as ParseObject;
            if (child != null)
            {
                if (Find(child.ClassName, child.ObjectId) == null)
                {
                    SaveDeep(child, saving);
                }
                return;
            }
            if (value is string)
            {
                return;
            }
            IDictionary dictionary = value as IDictionary;
            if (dictionary != null)
            {
                foreach (object item in dictionary.Values)
                {
                    SaveChildren(item, saving);
                }
                return;
            }
            IEnumerable items = value as IEnumerable;
            if (items != null)
            {
                foreach (object item in items)
                {
                    SaveChildren(item, saving);
                }
            }
        }

        // The server's copy of a value: objects become pointers, lists and dictionaries are copied.
        private static object StoreValue(object value)
        {
            ParseObject obj = value as ParseObject;
            if (obj != null)
            {
                return new Pointer { ClassName = obj.ClassName, ObjectId = obj.ObjectId };
            }
            if (value == null || value is string || value is byte[])
            {
                return value;
            }
            IDictionary dictionary = value as IDictionary;
            if (dictionary != null)
            {
                Dictionary<string, object> copy = new Dictionary<string, object>();
                foreach (DictionaryEntry entry in dictionary)
                {
                    copy[Convert.ToString(entry.Key)] = StoreValue(entry.Value);
                }
                return copy;
            }
            IEnumerable items = value as IEnumerable;
            if (items != null)
            {
                List<object> copy = new List<object>();
                foreach (object item in items)
                {
                    copy.Add(StoreValue(item));
                }
                return copy;
            }
            return value;
        }

        private static Dictionary<string, object> LoadData(Dictionary<string, object> data, Dictionary<string, ParseObject> loaded)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> pair in data)
            {
                result[pair.Key] = LoadValue(pair.Value, loaded);
            }
            return result;
        }

        private static object LoadValue(object value, Dictionary<string, ParseObject> loaded)
        {
            Pointer pointer = value as Pointer;
            if (pointer != null)
            {
                Record record = Find(pointer.ClassName, pointer.ObjectId);
                if (record != null)
                {
                    return Materialise(record, null, loaded);
                }
                return ParseObject.CreateWithoutData(pointer.ClassName, pointer.ObjectId);
            }
            Dictionary<string, object> dictionary = value as Dictionary<string, object>;
            if (dictionary != null)
            {
                return LoadData(dictionary, loaded);
            }
            List<object> list = value as List<object>;
            if (list != null)
            {
                return list.ConvertAll(item => LoadValue(item, loaded));
            }
            return value;
        }

        private static string NewObjectId()
        {
            while (true)
            {
                char[] id = new char[10];
                for (int i = 0; i < id.Length; i++)
                {
                    id[i] = IdChars[s_random.Next(IdChars.Length)];
                }
                string objectId = new string(id);
                if (!s_records.Exists(r => r.ObjectId == objectId))
                {
                    return objectId;
                }
            }
        }

        private static string Key(string className, string objectId)
        {
            return className + "/" + objectId;
        }
    }
}
