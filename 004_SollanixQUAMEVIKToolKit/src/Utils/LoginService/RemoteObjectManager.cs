/*
 * Builds remoting proxies for three login-service objects: a broadcast service reached over TCP,
 * and an encryption library and a message transmitter reached over IPC. Each proxy URI is a scheme
 * prefix followed by the type's short name, and the matching channel is registered before the
 * proxy is created. RemoteObjectManagerNew resolves all three once in its constructor and keeps
 * them, with prefixes adjustable through SetServiceUri; RemoteObjectManager uses fixed prefixes
 * and creates a new proxy on every Get call. Any failure yields null instead of an exception, so
 * callers must check the results.
 */
using System;
using System.Runtime.CompilerServices;
using Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.Broadcast;
using Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.Cipher;
using Sollanix.QUAMEVIK.ToolKit.Utils.LoginService.Message;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.LoginService
{
    public class RemoteObjectManagerNew
    {
        #region Fields

        // 静态初始化构造函数里再进行赋值
        private static string ipcRemotingUriPrefix;
        /// <summary>
        /// Read only while a constructor runs, so changing it afterwards through SetServiceUri does
        /// not affect an existing instance.
        /// </summary>
        private static string tcpRemotingUriPrefix;

        /// <summary>
        /// Cache behind NewInstance; once assigned, it is never replaced.
        /// </summary>
        private static RemoteObjectManagerNew instance;

        /// <summary>
        /// May be null when the proxy could not be created or had the wrong type; the same holds
        /// for the other two fields.
        /// </summary>
        private readonly IBroadcast broadcastService;
        private readonly HyCryptionLib hycryptionService;
        private readonly IMessageTransmitter messageService;

        #endregion

        #region Properties

        public IBroadcast BroadcastService => broadcastService;

        public HyCryptionLib HycryptionService => hycryptionService;

        public IMessageTransmitter MessageService => messageService;

        #endregion

        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        static RemoteObjectManagerNew()
        {
            ipcRemotingUriPrefix = "ipc://HBFTKIpcChannel/";
            tcpRemotingUriPrefix = "tcp://localhost:8000/";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RemoteObjectManagerNew()
        {
            // Each call registers its own channel and builds an independent proxy, so one failing
            // lookup leaves the others unaffected.
            broadcastService = GetBroadcastService();
            hycryptionService = GetHyCryptionService();
            messageService = GetMessageTransmitService();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The first access constructs the instance and fixes its three proxies; later calls to
        /// SetServiceUri leave them unchanged.
        /// </summary>
        public static RemoteObjectManagerNew NewInstance => instance ?? (instance = new RemoteObjectManagerNew());

        /// <summary>
        /// IPC方式获取远程对象
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object GetIpcObjByType(Type objType)
        {
            try
            {
                ChannelManager.RegisterIpcChannel("HBFTKIpcChannel"); //注册通道
                return Activator.GetObject(objType, ipcRemotingUriPrefix + objType.Name);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// TCP方式获取远程对象
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object GetTcpObjByType(Type objType)
        {
            try
            {
                // Broadcast traffic uses TCP rather than IPC, so it relies on the TCP channel with
                // its local-only settings.
                ChannelManager.RegisterTcpChannel("HBFTKTcpChannel");         //注册通道
                return Activator.GetObject(objType, tcpRemotingUriPrefix + objType.Name);
            }
            catch (Exception)
            {
                return null;
            }
        }

        // 设置基础服务的URI --- 静态,应在构造函数前调用
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetServiceUri(string tcpUri, string icpUri)
        {
            tcpRemotingUriPrefix = tcpUri;
            ipcRemotingUriPrefix = icpUri;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IBroadcast GetBroadcastService()
        {
            IBroadcast broadcast = null;
            var tmp = GetTcpObjByType(typeof(IBroadcast));
            // The type check turns both a null from a failed lookup and an object of another type
            // into null.
            if (tmp is IBroadcast)
            {
                broadcast = tmp as IBroadcast;
            }
            return broadcast;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static HyCryptionLib GetHyCryptionService()
        {
            HyCryptionLib hycryption = null;
            var tmp = GetIpcObjByType(typeof(HyCryptionLib));
            if (tmp is HyCryptionLib)
            {
                hycryption = tmp as HyCryptionLib;
            }
            return hycryption;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IMessageTransmitter GetMessageTransmitService()
        {
            IMessageTransmitter messageTransmitter = null;
            var tmp = GetIpcObjByType(typeof(IMessageTransmitter));
            if (tmp is IMessageTransmitter)
            {
                messageTransmitter = tmp as IMessageTransmitter;
            }
            return messageTransmitter;
        }

        #endregion
    }

    /// <summary>
    /// Lazily created singleton whose URIs are hard-coded and ignore SetServiceUri; unlike
    /// RemoteObjectManagerNew it caches nothing from its Get methods, each of which builds a fresh
    /// proxy.
    /// </summary>
    public class RemoteObjectManager
    {
        // 定义一个静态变量来保存类的实例  
        private static RemoteObjectManager instance;

        public EventWrapper BroadcaseEventWrapper;  //监送session的远程对象
        public IBroadcast BroadcastWatcher;         //监送session的远程接口

        // 定义公有方法提供一个全局访问点,同时你也可以定义公有属性来提供全局访问点  
        public static RemoteObjectManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The static field is written only here, so the first instance lasts for the life
                // of the process.
                if (instance == null)
                {
                    instance = new RemoteObjectManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// IPC方式获取远程对象
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetIpcRemoteObjectByType(Type remoteObjectType)
        {
            try
            {
                ChannelManager.RegisterIpcChannel("HBFTKIpcChannel"); //注册通道
                // Same URI form as RemoteObjectManagerNew with its default prefix, but this prefix
                // cannot be changed.
                return Activator.GetObject(remoteObjectType, "ipc://HBFTKIpcChannel/" + remoteObjectType.Name);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// TCP方式获取远程对象
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetTcpRemoteObjectByType(Type remoteObjectType)
        {
            try
            {
                ChannelManager.RegisterTcpChannel("HBFTKTcpChannel"); //注册通道
                return Activator.GetObject(remoteObjectType, "tcp://localhost:8000/" + remoteObjectType.Name);
            }
            catch (Exception)
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IBroadcast GetBroadcastInterface()
        {
            IBroadcast broadcast = null;
            // Each call checks or registers the channel and returns a new proxy, so a caller
            // wanting one shared proxy has to keep the result.
            object tmp = GetTcpRemoteObjectByType(typeof(IBroadcast));
            if (tmp is IBroadcast)
            {
                broadcast = tmp as IBroadcast;
            }
            return broadcast;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyCryptionLib GetCryptionLib()
        {
            HyCryptionLib cryption = null;
            object tmp = GetIpcRemoteObjectByType(typeof(HyCryptionLib));
            if (tmp is HyCryptionLib)
            {
                cryption = tmp as HyCryptionLib;
            }
            return cryption;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IMessageTransmitter GetMessageTransmitterInterface()
        {
            IMessageTransmitter messageTransmitter = null;
            object tmp = GetIpcRemoteObjectByType(typeof(IMessageTransmitter));
            if (tmp is IMessageTransmitter)
            {
                messageTransmitter = tmp as IMessageTransmitter;
            }
            return messageTransmitter;
        }
    }
}
