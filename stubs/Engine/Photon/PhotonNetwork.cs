// Stand-in for Photon PUN and Realtime: an in-process stand-in for Photon's cloud (a game's server,
// which can't be reached here). Connecting, lobbies and rooms are kept in this process, and the
// callbacks reach every active MonoBehaviourPunCallbacks on a later frame, from the engine's update.
using System;
using System.Collections.Generic;
using System.Linq;
using Photon.Realtime;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol { Udp }
    public enum DebugLevel { ERROR }
}

namespace Photon.Realtime
{
    public enum LobbyType { Default }

    public class TypedLobby
    {
        public string Name { get; }

        public TypedLobby(string name, LobbyType type)
        {
            Name = name;
        }
    }

    public class RoomOptions
    {
        public int MaxPlayers { get; set; }
        public bool PublishUserId { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsOpen { get; set; } = true;
    }

    public class Room
    {
        internal readonly RoomOptions options;
        internal readonly string lobbyName;
        internal readonly List<Player> players = new List<Player>();
        private int lastActorNumber;
        public string Name { get; }

        internal Room(string name, RoomOptions options, TypedLobby lobby)
        {
            Name = name;
            this.options = options;
            lobbyName = lobby?.Name;
        }

        internal bool CanJoin(TypedLobby lobby) => lobbyName == lobby?.Name && options.IsOpen && options.IsVisible
            && (options.MaxPlayers == 0 || players.Count < options.MaxPlayers);

        internal void Add(Player player)
        {
            player.ActorNumber = ++lastActorNumber;
            player.room = this;
            players.Add(player);
        }
    }

    public class Player
    {
        internal string userId = Guid.NewGuid().ToString();
        internal Room room;
        internal bool isLocal;
        public string NickName { get; set; } = "";
        public int ActorNumber { get; internal set; }

        /// <summary>Others see it only when the room publishes user ids.</summary>
        public string UserId => isLocal || room == null || room.options.PublishUserId ? userId : null;
    }

    public class AppSettings
    {
        /// <summary>A setting only: no address is dialled.</summary>
        public string AppIdChat { get; set; } = "";
    }
}

namespace Photon.Pun
{
    public class ServerSettings
    {
        public AppSettings AppSettings { get; } = new AppSettings();
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
    }

    public static class PhotonNetwork
    {
        static readonly List<(int frame, Action answer)> answers = new List<(int, Action)>();
        internal static readonly List<Room> rooms = new List<Room>();

        public static ServerSettings PhotonServerSettings { get; } = new ServerSettings();
        /// <summary>
        /// Stored only in this stub; PUN keeps clients of different game versions apart.
        /// </summary>
        public static string GameVersion { get; set; }
        /// <summary>
        /// Has no effect in this stub; in PUN it makes clients load the master client's scene.
        /// </summary>
        public static bool AutomaticallySyncScene { get; set; }
        public static Player LocalPlayer { get; private set; }
        public static bool IsConnected { get; private set; }
        public static bool IsConnectedAndReady { get; private set; }
        public static TypedLobby CurrentLobby { get; private set; }
        public static bool InLobby => CurrentLobby != null;
        public static Room CurrentRoom => LocalPlayer.room;
        public static bool InRoom => CurrentRoom != null;
        public static Player[] PlayerList => InRoom ? CurrentRoom.players.OrderBy(p => p.ActorNumber).ToArray() : new Player[0];
        public static Player[] PlayerListOthers => PlayerList.Where(p => p != LocalPlayer).ToArray();

        public static string NickName
        {
            get => LocalPlayer.NickName;
            set => LocalPlayer.NickName = value;
        }

        static PhotonNetwork()
        {
            Reset();
            PlayerLoop.Systems.Add(Dispatch);
        }

        /// <summary>A fresh, unconnected client on an empty cloud.</summary>
        internal static void Reset()
        {
            answers.Clear();
            rooms.Clear();
            LocalPlayer = new Player { isLocal = true };
            IsConnected = IsConnectedAndReady = false;
            CurrentLobby = null;
        }

        public static bool ConnectUsingSettings()
        {
            IsConnected = true;
            Answer(() =>
            {
                IsConnectedAndReady = true;
                Callback(c => c.OnConnectedToMaster());
            });
            return true;
        }

        public static bool JoinLobby(TypedLobby lobby)
        {
            Answer(() =>
            {
                CurrentLobby = lobby;
                Callback(c => c.OnJoinedLobby());
            });
            return true;
        }

        public static bool JoinRandomRoom()
        {
            Answer(() =>
            {
                Room room = rooms.FirstOrDefault(r => r.CanJoin(CurrentLobby));
                if (room == null)
                {
                    Callback(c => c.OnJoinRandomFailed(32760, "No match found"));
                }
                else
                {
                    Join(room);
                }
            });
            return true;
        }

        /// <summary>
        /// This stub adds a room even when the name is taken; PUN refuses it and calls
        /// OnCreateRoomFailed.
        /// </summary>
        public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
        {
            Answer(() =>
            {
                var room = new Room(roomName, roomOptions, typedLobby);
                rooms.Add(room);
                Join(room);
            });
            return true;
        }

        static void Join(Room room)
        {
            room.Add(LocalPlayer);
            CurrentLobby = null;
            Callback(c => c.OnJoinedRoom());
        }

        /// <summary>What the server answers reaches the client on a later frame.</summary>
        internal static void Answer(Action answer) => answers.Add((PlayerLoop.frameCount, answer));

        internal static void Callback(Action<MonoBehaviourPunCallbacks> callback)
        {
            foreach (MonoBehaviourPunCallbacks target in UnityEngine.Object.FindObjectsOfType<MonoBehaviourPunCallbacks>())
            {
                PlayerLoop.Safe(() => callback(target));
            }
        }

        static void Dispatch()
        {
            foreach (var answer in answers.Where(a => a.frame < PlayerLoop.frameCount).ToList())
            {
                answers.Remove(answer);
                answer.answer();
            }
        }
    }
}
