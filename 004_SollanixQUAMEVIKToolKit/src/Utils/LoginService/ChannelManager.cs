/*
 * Finds and registers .NET Remoting channels for the login service's clients. Both Register
 * methods first look up the requested name with GetChannel and return early when a channel of the
 * expected type already carries that name. Registration problems surface as RemotingException,
 * which is handed to ConsoleLog instead of being thrown to the caller.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.LoginService
{
    public static class ChannelManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IChannel GetChannel(string channelName)
        {
            // The loop does not stop at the first hit, so if several channels share the name, the
            // last one in RegisteredChannels is returned; null means none matched. Equals here is
            // a case-sensitive ordinal comparison.
            IChannel channel = null;
            foreach (var objChannel in ChannelServices.RegisteredChannels)
            {
                if (objChannel.ChannelName.Equals(channelName))
                    channel = objChannel;
            }
            return channel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterIpcChannel(string channelName)
        {
            try
            {
                // A channel registered under this name but of another type does not count, and
                // registration goes ahead.
                if (GetChannel(channelName) is IpcChannel) return;
                ChannelServices.RegisterChannel(new IpcChannel(), false);
            }
            catch (global::System.Runtime.Remoting.RemotingException ex)
            {
                ConsoleLog(ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterTcpChannel(string channelName)
        {
            try
            {
                if (GetChannel(channelName) is TcpChannel) return;
                BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
                BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
                // Full type filtering lets callers pass object references and delegates, such as
                // event callbacks, to this process's server side.
                serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
                IDictionary props = new Hashtable();
                // Port 0 lets the system pick a free port for the server side of the channel.
                props["port"] = 0;
                // Only requests coming from the local machine are accepted.
                props["rejectRemoteRequests"] = true;
                ChannelServices.RegisterChannel(new TcpChannel(props, clientProvider, serverProvider), false);
            }
            catch (global::System.Runtime.Remoting.RemotingException ex)
            {
                ConsoleLog(ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ConsoleLog(string msg)
        {
        }
    }
}
