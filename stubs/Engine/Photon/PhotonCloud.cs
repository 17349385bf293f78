// Stand-in for the other players on Photon's cloud (the host's part): a scene's host code opens rooms
// with players in them, and has players enter, leave, talk and whisper, or drops the chat connection.
using System;
using System.Linq;
using Photon.Chat;
using Photon.Pun;

namespace Photon.Realtime
{
    public static class PhotonCloud
    {
        static readonly string[] colourTags = { "<color=#00A6FF>", "<color=#00FF00>", "<color=#FF0000>" };

        /// <summary>An empty cloud and a fresh, unconnected local client.</summary>
        public static void Reset()
        {
            PhotonNetwork.Reset();
            ChatClient.online.Clear();
            ChatClient.channels.Clear();
        }

        /// <summary>An open, visible room in the lobby, with these players already in it.</summary>
        public static void OpenRoom(string roomName, string lobbyName, params string[] names)
        {
            var options = new RoomOptions { MaxPlayers = 10, PublishUserId = true };
            var room = new Room(roomName, options, new TypedLobby(lobbyName, LobbyType.Default));
            foreach (string name in names)
            {
                room.Add(NewPlayer(name));
            }
            PhotonNetwork.rooms.Add(room);
        }

        public static void Enter(string name)
        {
            Player player = NewPlayer(name);
            LocalRoom().Add(player);
            PhotonNetwork.Answer(() => PhotonNetwork.Callback(c => c.OnPlayerEnteredRoom(player)));
        }

        public static void Leave(string name)
        {
            Player player = Find(name);
            LocalRoom().players.Remove(player);
            player.room = null;
            PhotonNetwork.Answer(() => PhotonNetwork.Callback(c => c.OnPlayerLeftRoom(player)));
        }

        /// <summary>A message from the player on the room's channel.</summary>
        public static void Say(string name, string text) => ChatClient.Publish(Find(name).NickName, LocalRoom().Name, text);

        /// <summary>A private message from the player to the local player.</summary>
        public static void Whisper(string name, string text) => ChatClient.SendPrivate(Find(name).NickName, PhotonNetwork.NickName, text);

        public static void DropChat()
        {
            if (ChatClient.online.TryGetValue(PhotonNetwork.NickName, out ChatClient client))
            {
                client.Drop();
            }
        }

        /// <summary>Nicknames as ChatManager gives them: one of its colour tags around the name.</summary>
        static Player NewPlayer(string name) =>
            new Player { NickName = colourTags[UnityEngine.Random.Range(0, colourTags.Length)] + name + "</color>" };

        static Room LocalRoom() => PhotonNetwork.CurrentRoom ?? throw new InvalidOperationException("the local player is in no room");

        static Player Find(string name) =>
            LocalRoom().players.FirstOrDefault(p => p.NickName.EndsWith(">" + name + "</color>"))
            ?? throw new ArgumentException("no player " + name + " in the room");
    }
}
