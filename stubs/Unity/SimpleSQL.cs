// Stand-in for the SimpleSQL plug-in: a component that copies its database asset to a working
// file and hands every call on to sqlite-net (sqlite-net-pcl).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;
using UnityEngine;

namespace SimpleSQL
{
    public class SimpleSQLManager : MonoBehaviour
    {
        // The schemas carry no attributes: their Id property is the auto-increment key.
        const CreateFlags Flags = CreateFlags.ImplicitPK | CreateFlags.AutoIncPK;

        public TextAsset databaseFile;
        SQLiteConnection db;

        void Awake()
        {
            var path = Path.Combine(Application.persistentDataPath, databaseFile.name);
            if (!File.Exists(path)) File.WriteAllBytes(path, databaseFile.bytes);
            db = new SQLiteConnection(path);
        }

        SQLiteConnection Map(System.Type type)
        {
            db.GetMapping(type, Flags);
            return db;
        }

        public void Insert(object obj, out long rowId)
        {
            Map(obj.GetType()).Insert(obj);
            rowId = SQLite3.LastInsertRowid(db.Handle);
        }

        /// <summary>A Query&lt;object&gt; has no row type to map: it only runs the statement.</summary>
        public List<T> Query<T>(string sql, params object[] args) where T : new()
        {
            if (typeof(T) == typeof(object))
            {
                db.Execute(sql, args);
                return new List<T>();
            }
            return Map(typeof(T)).Query<T>(sql, args);
        }

        public T QueryFirstRecord<T>(out bool recordExists, string sql, params object[] args) where T : new()
        {
            var record = Query<T>(sql, args).FirstOrDefault();
            recordExists = record != null;
            return record;
        }

        public int Execute(string sql, params object[] args) => db.Execute(sql, args);
        public int Delete(object obj) => Map(obj.GetType()).Delete(obj);
        public int UpdateTable(object obj) => Map(obj.GetType()).Update(obj);
        public void CreateTable<T>() => db.CreateTable(typeof(T), Flags);
        public void Close() => db.Close();
        public void Dispose() => db.Dispose();
    }
}
