// Stand-in for Photon Chat: an in-process chat service. Users, channels and messages are kept in this
// process; every listener callback is raised from ChatClient.Service, as in Photon Chat. What a user
// with no ChatClient here (another player on the cloud) receives privately is printed on the console.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

namespace Photon.Chat
{
    public enum ChatState { Disconnected, ConnectedToFrontEnd }
    public enum ChatDisconnectCause { DisconnectByClientLogic }

    public class AuthenticationValues
    {
        public string UserId { get; set; }
        public AuthenticationValues(string userId) { UserId = userId; }
    }

    public class ChannelCreationOptions
    {
        public int MaxSubscribers { get; set; }
        public bool PublishSubscribers { get; set; }
    }

    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
        void OnUserSubscribed(string channel, string user);
        void OnUserUnsubscribed(string channel, string user);
    }

    public class ChatClient
    {
        internal static readonly Dictionary<string, ChatClient> online = new Dictionary<string, ChatClient>();
        internal static readonly Dictionary<string, HashSet<string>> channels = new Dictionary<string, HashSet<string>>();
        private readonly Queue<System.Action<IChatClientListener>> inbox = new Queue<System.Action<IChatClientListener>>();
        private readonly IChatClientListener listener;
        private string userId;

        public string ChatRegion { get; set; }

        /// <summary>
        /// The protocol is ignored in this stub; Photon Chat connects with it.
        /// </summary>
        public ChatClient(IChatClientListener listener, ConnectionProtocol protocol)
        {
            this.listener = listener;
        }

        /// <summary>
        /// appId and appVersion are ignored in this stub; Photon Chat needs a valid app id to
        /// connect.
        /// </summary>
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            userId = authValues.UserId;
            online[userId] = this;
            Deliver(l => l.OnChatStateChange(ChatState.ConnectedToFrontEnd));
            Deliver(l => l.OnConnected());
            return true;
        }

        public void Service()
        {
            while (inbox.Count > 0)
            {
                inbox.Dequeue()(listener);
            }
        }

        /// <summary>
        /// No history is kept in this stub, so messagesFromHistory is ignored; Photon Chat sends up
        /// to that many past messages on subscribe.
        /// </summary>
        public bool Subscribe(string channel, int lastMessageId, int messagesFromHistory, ChannelCreationOptions creationOptions)
        {
            if (!channels.TryGetValue(channel, out HashSet<string> subscribers))
            {
                channels[channel] = subscribers = new HashSet<string>();
            }
            bool joined = creationOptions == null || creationOptions.MaxSubscribers == 0 || subscribers.Count < creationOptions.MaxSubscribers;
            if (joined)
            {
                subscribers.Add(userId);
            }
            Deliver(l => l.OnSubscribed(new[] { channel }, new[] { joined }));
            return true;
        }

        public bool Unsubscribe(string[] channelNames)
        {
            foreach (string channel in channelNames.Where(channels.ContainsKey))
            {
                channels[channel].Remove(userId);
            }
            Deliver(l => l.OnUnsubscribed(channelNames));
            return true;
        }

        /// <summary>Every subscriber of the channel, the sender too, gets the message.</summary>
        public bool PublishMessage(string channelName, object message)
        {
            Publish(userId, channelName, message);
            return true;
        }

        /// <summary>The target gets the message, and the sender gets the same message back.</summary>
        public bool SendPrivateMessage(string target, object message)
        {
            SendPrivate(userId, target, message);
            Deliver(l => l.OnPrivateMessage(userId, message, userId + ":" + target));
            return true;
        }

        public void Disconnect(ChatDisconnectCause cause)
        {
            if (online.Remove(userId))
            {
                Deliver(l => l.OnChatStateChange(ChatState.Disconnected));
                Deliver(l => l.OnDisconnected());
            }
        }

        /// <summary>The connection is lost: the listener hears of it on the next Service.</summary>
        internal void Drop()
        {
            online.Remove(userId);
            Deliver(l => l.OnDisconnected());
        }

        internal static void Publish(string sender, string channelName, object message)
        {
            if (channels.TryGetValue(channelName, out HashSet<string> subscribers))
            {
                foreach (string subscriber in subscribers.Where(online.ContainsKey))
                {
                    online[subscriber].Deliver(l => l.OnGetMessages(channelName, new[] { sender }, new[] { message }));
                }
            }
        }

        internal static void SendPrivate(string sender, string target, object message)
        {
            if (online.TryGetValue(target, out ChatClient client))
            {
                client.Deliver(l => l.OnPrivateMessage(sender, message, sender + ":" + target));
            }
            else
            {
                Debug.Log(target + " receives privately from " + sender + ": " + message);
            }
        }

        void Deliver(System.Action<IChatClientListener> callback) => inbox.Enqueue(callback);
    }
}
