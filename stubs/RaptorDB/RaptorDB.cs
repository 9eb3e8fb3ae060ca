// Stand-in for RaptorDB's RaptorDB: documents are kept as JSON in <folder>/Data/data.mgdat, keyed by their id;
// only read-write members (properties with a setter, public fields) not marked [XmlIgnore] are kept.
// Views run their mapper over the stored documents of their type when queried.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace RaptorDB
{
    public class RaptorDB
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ContractResolver = new DocumentContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        private readonly string dataFile;
        private readonly Dictionary<string, Func<List<object>>> views = new Dictionary<string, Func<List<object>>>();

        private RaptorDB(string folder)
        {
            string dataFolder = Path.Combine(folder, "Data");
            Directory.CreateDirectory(dataFolder);
            dataFile = Path.Combine(dataFolder, "data.mgdat");
        }

        public static RaptorDB Open(string folder)
        {
            return new RaptorDB(folder);
        }

        public void RegisterView<T>(View<T> view)
        {
            // The mapper runs over every stored document each time the view is queried, whereas
            // RaptorDB indexes a view's rows as documents are saved.
            views[view.Name] = () =>
            {
                var emitter = new Emitter(view.Schema);
                foreach (KeyValuePair<Guid, object> doc in Load())
                {
                    if (doc.Value is T typed) view.Mapper(emitter, doc.Key, typed);
                }
                return emitter.Rows;
            };
        }

        /// <summary>Null when no view of that name is registered.</summary>
        public Result Query(string viewName)
        {
            return views.TryGetValue(viewName, out Func<List<object>> run) ? new Result(run()) : null;
        }

        /// <summary>The stored document, or the default when there is none with that id.</summary>
        public T Fetch<T>(Guid docID)
        {
            return Load().TryGetValue(docID, out object doc) ? (T)doc : default(T);
        }

        public bool Save<T>(Guid docID, T document)
        {
            Dictionary<Guid, object> docs = Load();
            docs[docID] = document;
            File.WriteAllText(dataFile, JsonConvert.SerializeObject(docs, Settings));
            return true;
        }

        public void Shutdown()
        {
            // This only forgets the registered views, while RaptorDB closes its storage on
            // shutdown; there is nothing to flush here because each save has already written the
            // whole file.
            views.Clear();
        }

        private Dictionary<Guid, object> Load()
        {
            if (!File.Exists(dataFile)) return new Dictionary<Guid, object>();
            return JsonConvert.DeserializeObject<Dictionary<Guid, object>>(File.ReadAllText(dataFile), Settings);
        }

        private sealed class Emitter : IMapAPI
        {
            private readonly Type schema;
            public readonly List<object> Rows = new List<object>();

            public Emitter(Type schema)
            {
                this.schema = schema;
            }

            public void EmitObject<T>(Guid docid, T doc)
            {
                object row = Activator.CreateInstance(schema);
                foreach (FieldInfo field in schema.GetFields())
                {
                    MemberInfo source = (MemberInfo)doc.GetType().GetProperty(field.Name) ?? doc.GetType().GetField(field.Name);
                    if (source is PropertyInfo p) field.SetValue(row, p.GetValue(doc));
                    else if (source is FieldInfo f) field.SetValue(row, f.GetValue(doc));
                }
                ((RDBSchema)row).docid = docid;
                Rows.Add(row);
            }
        }

        /// <summary>Classes outside the framework are kept as objects (even when they are lists), by their read-write members.</summary>
        private sealed class DocumentContractResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType)
            {
                bool framework = objectType.Assembly == typeof(object).Assembly || objectType.Assembly.GetName().Name.StartsWith("System");
                return framework || !objectType.IsClass ? base.CreateContract(objectType) : CreateObjectContract(objectType);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                bool writable = member is FieldInfo || (member is PropertyInfo p && p.GetSetMethod() != null);
                if (!writable || member.IsDefined(typeof(XmlIgnoreAttribute), true)) property.Ignored = true;
                return property;
            }
        }
    }
}
