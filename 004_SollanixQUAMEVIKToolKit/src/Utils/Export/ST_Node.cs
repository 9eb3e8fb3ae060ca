/*
 * Builds an exportable tree over arbitrary objects by reflection and can write that tree's shape
 * as XML. An ST_Node wraps one object. It reads its Name and UniqueID from named properties, and
 * stores property values found through dotted paths. AddObjects walks a collection member and
 * wraps each element in a child node, one level deeper, built by GenReflectNode for the element's
 * runtime type. HierarchySerializer walks the finished tree depth-first into ST_Node_Serializer
 * records that hold only type names and keys. Resolved getters and methods are kept in a static
 * cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Export
{
    public class ST_Node<T> : INode where T : class
    {
        #region Fields

        /// <summary>
        /// Because this is a static field of a generic class, each closed type ST_Node&lt;X&gt; has
        /// its own dictionary.
        /// </summary>
        private static Dictionary<string, MethodInfo> methodsCachePrimary;
        /// <summary>
        /// The wrapped object; every property path read by this node starts from it.
        /// </summary>
        private T m_O;

        #endregion
        #region Constructeur

        static ST_Node()
        {
            methodsCachePrimary = new Dictionary<string, MethodInfo>();
        }
        /// <summary>
        /// NameProp and DefaultID name instance properties of any visibility. For example, for type
        /// My.Item with an id property equal to 7, UniqueID becomes "My.Item_7". Passing null for
        /// either one leaves Name or UniqueID null.
        /// </summary>
        public ST_Node(T o, string NameProp, string DefaultID)
        {
            Level = 1;

            Properties = new  HashTableAddRecursiveProperties();
            SubNodes = new  HashTableAddRecursiveCollection();

            m_O = o;
            // oType is the type argument T. GenReflectNode builds T from the element's runtime
            // type, so in nodes it creates the two match.
            oType = typeof(T);

            if (NameProp != null)
            {
                PropertyInfo prop = oType.GetProperty(NameProp, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Name = prop.GetGetMethod().Invoke(o, null).ToString();                
            }
            if (DefaultID != null)
            {
                PropertyInfo prop = oType.GetProperty(DefaultID, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                UniqueID = oType.FullName + "_" +  prop.GetGetMethod().Invoke(o, null).ToString();
            }
        }

        #endregion
       
        #region Propriétés

        public bool ExistProperties
        {
            get
            {
                return Properties.Count > 0;
            }
        }
        public bool ExistSubNodes
        {
            get
            {
                return SubNodes.Count > 0;
            }
        }
        /// <summary>
        /// Reports whether the node holds any content, either stored properties or child groups.
        /// </summary>
        public bool ExistSubNodesOrProperties
        {
            get
            {
                return ExistSubNodes || ExistProperties;
            }
        }

        #endregion
      
        public int Level { get; set; }
        public string Name { get; set; }
        public Type oType { get; internal set; }
        public HashTableAddRecursiveProperties Properties { get; private set; }
        public HashTableAddRecursiveCollection SubNodes { get; private set; }
        public string UniqueID { get; set; }
        
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each group name can be registered only once
        /// per node.
        /// </summary>
        public void AddObject(string Key, HashTableAddRecursiveObjects val)
        {
            SubNodes.Add(Key, val);
        }

        public HashTableAddRecursiveObjects AddObjects(string NamePropObject, string DisplayName, string Key)
        {
            return AddObjects(NamePropObject, DisplayName, Key, c => false);
        }
        /// <summary>
        /// The NamePropObject path is evaluated on the wrapped object and its result enumerated.
        /// Each element that Exclude does not reject becomes a child node, named through
        /// DisplayName and identified through Key. It is stored in the group under its Key value's
        /// ToString(), so two elements with the same key value throw.
        /// </summary>
        public HashTableAddRecursiveObjects AddObjects(string NamePropObject, string DisplayName, string Key, Func<object, bool> Exclude)
        {
            HashTableAddRecursiveObjects h = new HashTableAddRecursiveObjects();

            IEnumerable ietor = PropertyMethodValueRecurse(NamePropObject, m_O) as IEnumerable;
            int Levelpplus = Level + 1;
            foreach (object o_loop in ietor)
            {
                if (Exclude != null && Exclude(o_loop)) continue;

                // This lookup finds only public properties, unlike the constructor's, so here Key
                // must be public on every element.
                PropertyInfo pi = o_loop.GetType().GetProperty(Key);

                var inode =  GenReflectNode.CreateExporter(o_loop, DisplayName, Key);
                inode.Level = Levelpplus;
                h.Add(pi.GetGetMethod().Invoke(o_loop, null).ToString(), inode);

            }
            // A method path such as "GetLines()" is registered under "GetLines".
            AddObject(NamePropObject.Replace("()", string.Empty), h);
            return h;
        }
        /// <summary>
        /// The value is computed once, when this is called, so later changes to the object are not
        /// seen. A repeated key throws.
        /// </summary>
        public void AddProperty(string Key)
        {
            Properties.Add(Key, PropertyValue(Key));
        }
        public virtual object PropertyValue(string Key)
        {
            return PropertyMethodValueRecurse(Key, m_O);
        }
        public override string ToString()
        {
            return Name +"("+UniqueID+")";
        }

        #region Internal

        /// <summary>
        /// The key is split at its first dot. The Primary part is resolved on o and invoked, and
        /// the rest of the key is resolved recursively on the result. For example,
        /// "Customer.Address.City" reads Customer, then Address, then City. A key starting with a
        /// dot is not split.
        /// </summary>
        internal object PropertyMethodValueRecurse(string Key, object o)
        {
            MethodInfo methodinfo = null;

            string Primary = Key;
            string Secondary = null;
            if (Key.IndexOf(".") > 0)
            {
                Primary = Key.Substring(0, Key.IndexOf("."));
                Secondary = Key.Substring(Key.IndexOf(".") + 1);
            }

            // The method cache is static and keyed by the object's type and the member name, shared
            // by every ST_Node<T>, so a member is resolved once per type and then reused.
            string cacheKey = o.GetType().AssemblyQualifiedName + "|" + Primary;
            if (methodsCachePrimary.ContainsKey(cacheKey))
            {
                methodinfo = methodsCachePrimary[cacheKey];
            }
            else
            {
                // "()" is only recognised after at least one character, so the member is called as
                // a parameterless method.
                if (Primary.IndexOf("()") > 0)
                {
                    Key = Primary.Replace("()", string.Empty);
                    // Without binding flags this finds only a public overload that takes no
                    // parameters.
                    methodinfo = o.GetType().GetMethod(Key, new Type[] { });                    
                }
                else
                {
                    PropertyInfo prop = o.GetType().GetProperty(Primary, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    // GetGetMethod() returns only a public getter. A property found through
                    // NonPublic still ends up here unless its getter is public.
                    if (prop.GetGetMethod() == null)
                    {
                        throw new NotImplementedException("Exception Bizzare, Property: " + Primary + " manquant ou accès indisponible");
                    }
                    methodinfo = prop.GetGetMethod();
                }
                methodsCachePrimary.Add(cacheKey, methodinfo);
            }
            // Each intermediate value must be non-null, since the recursive call begins with
            // o.GetType().
            object o2 = methodinfo.Invoke(o, null);
            if (Secondary != null)
            {
                return PropertyMethodValueRecurse(Secondary, o2);
            }
            return o2;

        }
        #endregion
    }
    #region HashtableGeneric

    /// <summary>
    /// Indexes nodes by UniqueID. Hashtable.Add throws on a duplicate key or a null one, which is
    /// the case when a node was built without DefaultID.
    /// </summary>
    public class ST_Hash<T, U> : Hashtable where T : ST_Node<U> where U : class
    {
        public ST_Hash(IEnumerable<T> i)
        {
            foreach (T t in i)
            {
                Add(t.UniqueID, t);
            }
        }
    }
    /// <summary>
    /// UTF-8 conversions between strings and bytes, used by both serializers to go between strings
    /// and memory streams.
    /// </summary>
    internal class utilitiesString
    {
        public static byte[] StringToUTF8ByteArray(string chars)
        {
            UTF8Encoding textConverter = new UTF8Encoding();
            byte[] utf8Bytes = textConverter.GetBytes(chars);

            return utf8Bytes;
        }

        public static string UTF8ByteArrayToString(byte[] bytes)
        {
            // Get the UTF-8 characters from the encoded bytes and convert them to a String. 
            UTF8Encoding enc = new UTF8Encoding();
            return enc.GetString(bytes);
        }
    }
    public class HashTableAddRecursiveCollection : HashTableAddRecursive<HashTableAddRecursiveObjects>
    {

    }
    public class HashTableAddRecursiveObjects : HashTableAddRecursive<INode>
    {
        /// <summary>
        /// Adds the same property path to every child node in the group, and each child evaluates
        /// it against its own object.
        /// </summary>
        public void AddPropertyToValues(string Name)
        {
            foreach (INode i in Values)
            {
                i.AddProperty(Name);
            }
        }
    }
    public class HashTableAddRecursiveProperties : HashTableAddRecursive<object>
    {

    }
    /// <summary>
    /// The implicit conversion copies the entries into a new Hashtable, so later changes to either
    /// collection are not reflected in the other.
    /// </summary>
    public abstract class HashTableAddRecursive<T> : Dictionary<string, T> where T : class
    {
        public static implicit operator Hashtable(HashTableAddRecursive<T> t)
        {
            Hashtable h = new Hashtable();
            foreach (string Key in t.Keys)
            {
                h.Add(Key, t[Key]);
            }
            return h;
        }
    }


    #endregion

    #region Serializer
    /// <summary>
    /// Flattens a node tree into a list of ST_Node_Serializer records that XmlSerializer writes
    /// through the Nodes property.
    /// </summary>
    public class HierarchySerializer<T> where T:class
    {

        #region Serialisation

        /// <summary>
        /// Created lazily on first use. Being static in a generic class, there is one instance per
        /// closed type.
        /// </summary>
        static XmlSerializer _xs;

        #endregion

        #region Fields

        List<object> nodesList;
        #endregion

        #region Constructeur

        public HierarchySerializer()
        {
            nodesList = new List<object>();
        }
        public HierarchySerializer(ST_Node<T> initial)
            : this()
        {
            AddRecursive(initial);
        }

        #endregion

        /// <summary>
        /// The getter returns a new array copy each time. Deserialization fills the list through
        /// the setter, which replaces all its contents.
        /// </summary>
        [XmlArray(ElementName = "Nodes")]
        public object[] Nodes
        {
            get
            {
                nodesList.TrimExcess();
                return nodesList.ToArray();
            }
            set
            {
                nodesList.Clear();
                nodesList.AddRange(value);
            }
        }
        #region Serialisation

        static XmlSerializer xmls
        {
            get
            {
                if (_xs == null)
                {
                    // ST_Node_Serializer is passed as an extra type because Nodes is declared as
                    // object[], so the serializer could not otherwise handle its elements.
                    _xs = new XmlSerializer(typeof(HierarchySerializer<T>), new Type[] { typeof(ST_Node_Serializer) });
                }
                return _xs;
            }
        }
        public static HierarchySerializer<T> DeserializeObject(string XML)
        {
            MemoryStream ms = new MemoryStream(utilitiesString.StringToUTF8ByteArray(XML));
            XmlTextWriter xtw = new XmlTextWriter(ms, Encoding.UTF8);

            return xmls.Deserialize(ms) as HierarchySerializer<T>;
        }
        /// <summary>
        /// Serializes into a memory stream through a UTF-8 XmlTextWriter, then decodes the stream's
        /// bytes back into a string.
        /// </summary>
        public string Serialize()
        {
            MemoryStream ms = new MemoryStream();
            XmlTextWriter xtw = new XmlTextWriter(ms, Encoding.UTF8);
            xmls.Serialize(xtw, this);

            return utilitiesString.UTF8ByteArrayToString(((MemoryStream)xtw.BaseStream).ToArray());
        }

        #endregion

        /// <summary>
        /// The walk is depth-first with the parent recorded first. Within each group only the first
        /// node the copied Hashtable yields is visited, and Hashtable order follows hashing, not
        /// insertion.
        /// </summary>
        private void AddRecursive(INode i)
        {
            ST_Node_Serializer s = new ST_Node_Serializer(i);
            nodesList.Add(s);

            foreach (HashTableAddRecursiveObjects values in i.SubNodes.Values)
            {
                foreach (INode i2 in ((Hashtable)values).Values)
                {
                    AddRecursive(i2);
                    break;
                }
            }

        }
    }
    /// <summary>
    /// Records a node's type full name and its property and group keys as lists of
    /// semicolon-terminated entries.
    /// </summary>
    [Serializable]
    public class ST_Node_Serializer
    {
        #region Serialisation

        static XmlSerializer _xs;

        #endregion
        #region Fields
      
        private string nt;
        private string op;
        private string pr;
        #endregion
        #region Constructeur

        /// <summary>
        /// Ce constructeur est obligatoire pour sérialiser
        /// </summary>
        public ST_Node_Serializer()
        { 
        }
        /// <summary>
        /// For example, properties "Name" and "Total" give Properties "Name;Total;". A node with no
        /// properties or no groups leaves that string null, not empty.
        /// </summary>
        public ST_Node_Serializer(INode initial)
            : this()
        {
            NodeType = initial.GetType().FullName;

            foreach (string Key in initial.Properties.Keys)
            {
                Properties += Key+";";
            }
            
            foreach (string Key in initial.SubNodes.Keys)
            {
                ObjectsProps += Key + ";";
            }
        }
        #endregion

        #region Propriétés
        public string NodeType
        {
            get
            {
                return nt;
            }
            set
            {
                nt = value;
            }
        }
        public string ObjectsProps
        {
            get
            {
                return op;
            }
            set
            {
                op = value;
            }
        }
        public string Properties
        {
            get
            {
                return pr;
            }
            set
            {
                pr = value;
            }
        }

        #endregion

        #region Serialisation

        static XmlSerializer xmls
        {
            get
            {
                if (_xs == null)
                {
                    // When a record is serialized on its own, its root element is named ST_Node.
                    _xs = new XmlSerializer(typeof(ST_Node_Serializer), new XmlRootAttribute("ST_Node"));
                }
                return _xs;
            }
        }
        /// <summary>
        /// Reads XML text back through its UTF-8 bytes into a single record.
        /// </summary>
        public  static ST_Node_Serializer DeserializeObject(string XML)
        {
            MemoryStream ms = new MemoryStream(utilitiesString.StringToUTF8ByteArray(XML));
            XmlTextWriter xtw = new XmlTextWriter(ms, Encoding.UTF8);

            return xmls.Deserialize(ms) as ST_Node_Serializer;
        }
        public string Serialize()
        {
            MemoryStream ms = new MemoryStream();
            XmlTextWriter xtw = new XmlTextWriter(ms, Encoding.UTF8);
            xmls.Serialize(xtw, this);

            return utilitiesString.UTF8ByteArrayToString(((MemoryStream)xtw.BaseStream).ToArray());
        }

        #endregion
    }
    #endregion

    #region Reflection Node 
    public class GenReflectNode
    {
        /// <summary>
        /// Closes the generic ST_Node over oLoop's runtime type, found by its unqualified name, and
        /// calls its three-argument constructor. Because of the class constraint, a value-type
        /// element makes MakeGenericType throw.
        /// </summary>
        public static INode CreateExporter(object oLoop, string NameProp, string DefaultID)
        {
            return Activator.CreateInstance(Type.GetType("Sollanix.QUAMEVIK.ToolKit.Utils.Export.ST_Node`1").MakeGenericType(new Type[] { oLoop.GetType() }), new object[] { oLoop, NameProp, DefaultID }) as INode;
        }
    }
    #endregion


}
