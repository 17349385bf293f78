/*
 * Runs a lobby, room and chat flow on Photon. Entering a name connects to Photon.
 * OnConnectedToMaster then joins a fixed typed lobby. OnJoinedLobby tags the nickname with one of
 * three color tags and joins a random room, creating a numbered room if none is available. Joining
 * the room builds the numbered player list and opens a Photon Chat client that subscribes to a
 * channel named after the room. Messages go either to that channel or privately to a player picked
 * by clicking their list entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;
using Photon.Chat;
using ExitGames.Client.Photon;
using AuthenticationValues = Photon.Chat.AuthenticationValues;
using System;

namespace RenveLor
{
    public class ChatManager : MonoBehaviourPunCallbacks, IChatClientListener
    {
        /// <summary>
        /// Used as the room's MaxPlayers and as the chat channel's MaxSubscribers at OnConnected.
        /// </summary>
        private readonly byte maxPlayersPerRoom = 10;
        /// <summary>
        /// The same lobby is used for joining and for room creation, so created rooms are findable
        /// by JoinRandomRoom.
        /// </summary>
        private readonly TypedLobby customLobby = new TypedLobby("customLobby", LobbyType.Default);

        [Header("Prefab")]
        [SerializeField] private GameObject PlayerListItemPrefab;

        [Header("Text")]
        [SerializeField] private TMP_Text PlayerNameText;
        [SerializeField] private TMP_InputField PlayerNameInputField;
        [SerializeField] private TMP_Text RoomText;
        [SerializeField] private TMP_InputField ChatInputField;
        [SerializeField] private TMP_Text chatDisplayMessage;
        [SerializeField] private GameObject ConnectText;
        [SerializeField] private Transform _ContentNameTransfo;
        public static ChatManager Instance;

        private string PlayerName;
        private string OtherPlayerName;
        ChatClient chatClient;
        /// <summary>
        /// Count of list entries created so far. It gives each new entry its number and is
        /// decremented when a player leaves.
        /// </summary>
        private int AddIndex;
        private int _indexReset;
        /// <summary>
        /// Set only after ChatConnect creates chatClient. It guards Update and OnDestroy against a
        /// null client.
        /// </summary>
        bool ActiveChat = false;

        void Awake()
        {
            Instance = this;
        }
        void Update()
        {
            if (ActiveChat)
            {
                // Photon Chat sends and receives only while Service is called, so it runs every
                // frame once chat is active.
                chatClient.Service();
            }
        }
        public void SetPlayerName()
        {
            if (string.IsNullOrEmpty(PlayerNameInputField.text))
            {
                Debug.Log("ImputField is Empty.");
                return;
            }

            // Only the first name entered while disconnected is used. Once connected, input is
            // cleared and ignored.
            if (!PhotonNetwork.IsConnected)
            {
                ConnectText.SetActive(true);
                PlayerName = PlayerNameInputField.text;
                PlayerNameText.text = PlayerName;
                PlayerNameInputField.text = "";
                ConnectToPhoton();
            }
            else
            {
                PlayerNameInputField.text = "";
                Debug.Log("Player is connected.");
            }
        }

        private void ConnectToPhoton()
        {
            PhotonNetwork.ConnectUsingSettings();
            PhotonNetwork.GameVersion = "1";
        }
        public override void OnConnectedToMaster()
        {
            if (PhotonNetwork.IsConnectedAndReady)
            {
                PhotonNetwork.JoinLobby(customLobby);
                Debug.Log("Conected to photon server.");
            }
        }

        public override void OnJoinedLobby()
        {
            if (PhotonNetwork.InLobby)
            {
                // Random.Range with int bounds excludes the maximum, so the value is 0, 1 or 2,
                // and exactly one tag is applied.
                int randomColor = UnityEngine.Random.Range(0, 3);
                if (randomColor == 0)
                {
                    PhotonNetwork.NickName = "<color=#00A6FF>" + PlayerName + "</color>";
                }
                if (randomColor == 1)
                {
                    PhotonNetwork.NickName = "<color=#00FF00>" + PlayerName + "</color>";
                }
                if (randomColor == 2)
                {
                    PhotonNetwork.NickName = "<color=#FF0000>" + PlayerName + "</color>";
                }
                PhotonNetwork.JoinRandomRoom();
                Debug.Log(PhotonNetwork.CurrentLobby.Name);
            }
        }

        public override void OnJoinedRoom()
        {
            RoomText.text = PhotonNetwork.CurrentRoom.Name;
            // Builds an entry for every player already in the room, including the local one.
            // Instantiate runs the new entry's Awake immediately, so PlayerListName.instance is
            // that entry when SetUp is called. For example, joining a room of 3 labels the entries
            // 1., 2. and 3.
            foreach (Player player in PhotonNetwork.PlayerList)
            {
                AddIndex++;
                GameObject PlayerListItemGameObject = Instantiate(PlayerListItemPrefab, _ContentNameTransfo.localPosition, Quaternion.identity, _ContentNameTransfo);
                PlayerListItemGameObject.GetComponent<PlayerListName>().PlayerName = player.NickName;
                // The actor number becomes the object name so OnPlayerLeftRoom can find and
                // destroy this entry.
                PlayerListItemGameObject.name = player.ActorNumber.ToString();
                PlayerListName.instance.SetUp(AddIndex);
                if (player.NickName.Contains("<color=#00A6FF>"))
                {
                    string playerName = player.NickName.Replace("<color=#00A6FF>", "");
                    // Child 1 holds the name text. Child 0 holds the number set by
                    // PlayerListName.SetUp.
                    PlayerListItemGameObject.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = playerName;
                }
                if (player.NickName.Contains("<color=#00FF00>"))
                {
                    string playerName = player.NickName.Replace("<color=#00FF00>", "");
                    PlayerListItemGameObject.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = playerName;
                }
                if (player.NickName.Contains("<color=#FF0000>"))
                {
                    string playerName = player.NickName.Replace("<color=#FF0000>", "");
                    PlayerListItemGameObject.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = playerName;
                }
            }
            // Chat is connected only once, on the first room join.
            if(!ActiveChat)
            {
              ChatConnect();
              ConnectText.SetActive(false);
            }
            PhotonNetwork.AutomaticallySyncScene = true;

            Debug.Log(PhotonNetwork.CurrentRoom.Name);
            Debug.Log(PhotonNetwork.LocalPlayer.UserId);
            Debug.Log(PhotonNetwork.NickName);
        }

        public override void OnJoinRandomFailed(short returnCode, string message)
        {
            // Random.Range(1, 800) yields room numbers 1 to 799. PublishUserId is needed for
            // OnPlayerEnteredRoom, which matches players by UserId.
            PhotonNetwork.CreateRoom("Room " + UnityEngine.Random.Range(1, 800).ToString(), new RoomOptions { MaxPlayers = maxPlayersPerRoom, PublishUserId = true, IsVisible = true, IsOpen = true }, customLobby);
            Debug.Log("Room is created " + message);
        }

        public override void OnPlayerEnteredRoom(Player otherPlayer)
        {
            // Finds the newcomer among the other players and builds one entry for them.
            foreach (Player p in PhotonNetwork.PlayerListOthers)
            {
                if (otherPlayer.UserId == p.UserId)
                {
                    AddIndex++;
                    GameObject PlayerListItemGameObject = Instantiate(PlayerListItemPrefab, _ContentNameTransfo.localPosition, Quaternion.identity, _ContentNameTransfo);
                    PlayerListItemGameObject.GetComponent<PlayerListName>().PlayerName = p.NickName;
                    PlayerListItemGameObject.name = otherPlayer.ActorNumber.ToString();

                    if (p.NickName.Contains("<color=#00A6FF>"))
                    {
                        string playerName = p.NickName.Replace("<color=#00A6FF>", "");
                        PlayerListItemGameObject.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = playerName;
                    }
                    if (p.NickName.Contains("<color=#00FF00>"))
                    {
                        string playerName = p.NickName.Replace("<color=#00FF00>", "");
                        PlayerListItemGameObject.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = playerName;
                    }
                    if (p.NickName.Contains("<color=#FF0000>"))
                    {
                        string playerName = p.NickName.Replace("<color=#FF0000>", "");
                        PlayerListItemGameObject.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = playerName;
                    }
                }
            }
            // Numbers the entry created last, which is the one whose Awake ran most recently.
            PlayerListName.instance.SetUp(AddIndex);
        }
        public override void OnPlayerLeftRoom(Player LeftPlayer)
        {

            AddIndex--;

            foreach (Transform child in _ContentNameTransfo)
            {

                if (child.name == LeftPlayer.ActorNumber.ToString())
                {
                    Destroy(child.gameObject);
                }

            }
            // The destroyed entry is still a child until the end of the frame, so renumbering
            // waits briefly before counting.
            StartCoroutine(LeftPlayerCount());


        }

        IEnumerator LeftPlayerCount()
        {
            yield return new WaitForSeconds(0.1f);
            _indexReset = 0;
            // Renumbers the remaining entries 1, 2, 3… in hierarchy order. For example, if entry 2
            // of 3 left, the former 3 becomes 2.
            foreach (Transform child in _ContentNameTransfo)
            {
                _indexReset++;
                child.GetChild(0).GetComponent<TextMeshProUGUI>().text = _indexReset.ToString() + ".";
            }
        }

        public void GetClickPlayerName(string playerName)
        {

            // Clicking your own entry does nothing. The comparison uses the full nickname, color
            // tag included.
            if (playerName != PhotonNetwork.NickName)
            {
                OtherPlayerName = playerName;

                SendPriviteMesagge();

            }
        }

        private void ChatConnect()
        {
            chatClient = new ChatClient(this, ConnectionProtocol.Udp)
            {
                ChatRegion = "EU"

            };
            // The color-tagged nickname is the chat user id, so sender names in messages carry the
            // same tag.
            chatClient.Connect(PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat, "1", new AuthenticationValues(PhotonNetwork.NickName));
            ActiveChat = true;
        }
        public void SendChatMesagge()
        {
            // With no pending private target, the text goes to the room channel. With a target but
            // empty text, the target is cleared, which cancels the private message.
            if (string.IsNullOrEmpty(OtherPlayerName))
            {
                if (string.IsNullOrEmpty(ChatInputField.text))
                {
                    Debug.Log("No message to send");
                    return;
                }
                else
                {
                    chatClient.PublishMessage(PhotonNetwork.CurrentRoom.Name, ChatInputField.text);
                    ChatInputField.text = "";
                }
            }
            else
            {
                if (string.IsNullOrEmpty(ChatInputField.text))
                {
                    OtherPlayerName = "";
                    Debug.Log("No message to send private");
                    return;
                }
                else
                {
                    chatClient.SendPrivateMessage(OtherPlayerName, ChatInputField.text);
                    ChatInputField.text = "";

                }

            }
        }

        private void SendPriviteMesagge()
        {
            if (string.IsNullOrEmpty(OtherPlayerName))
            {
                Debug.Log("No message to send private");
                return;
            }
            else
            {
                // Writes only the bold target header. The message body is appended when the echoed
                // private message reaches OnPrivateMessage.
                chatDisplayMessage.text += "\n\n <b>" + OtherPlayerName + ": </b>";
            }
        }

        /// <summary>
        /// Chat listener callback. It acts only while still in a Photon room: it leaves the room
        /// channel, stops servicing the client and disconnects.
        /// </summary>
        public void OnDisconnected()
        {

            if (PhotonNetwork.InRoom)
            {
                chatClient.Unsubscribe(new string[] { PhotonNetwork.CurrentRoom.Name });
                ActiveChat = false;
                chatClient.Disconnect(ChatDisconnectCause.DisconnectByClientLogic);
                Debug.Log("Chat Disconnected");
            }

        }

        void OnDestroy()
        {
            if (ActiveChat)
            {
                chatClient.Disconnect(ChatDisconnectCause.DisconnectByClientLogic);
            }
        }

        void IChatClientListener.OnConnected()
        {

            // Subscribes to a channel named after the current room, so everyone in the room shares
            // it. The subscriber limit matches the room's player limit.
            chatClient.Subscribe(PhotonNetwork.CurrentRoom.Name, 0, -1, new ChannelCreationOptions { MaxSubscribers = maxPlayersPerRoom, PublishSubscribers = true });

        }

        public void OnGetMessages(string channelName, string[] senders, object[] messages)
        {
            // senders and messages are parallel arrays, so each index pairs a sender with their
            // message.
            for (int i = 0; i < senders.Length; i++)
            {
                chatDisplayMessage.text += string.Format("\n\n {0} : {1}", senders[i], messages[i]);
            }
        }

        public void OnPrivateMessage(string sender, object message, string channelName)
        {
            // A message from another player, or any with no pending target, is printed with its
            // sender in bold. With a pending target, the "<b>name: </b>" header is already shown:
            // Photon Chat echoes a sent private message back to its sender, so the body is appended
            // and the target cleared.
            if (string.IsNullOrEmpty(OtherPlayerName) || sender != PhotonNetwork.NickName)
            {
                chatDisplayMessage.text += string.Format("\n\n {0} : {1}</b>", "<b>" + sender, message);
            }
            else
            {
                chatDisplayMessage.text += "<b>" + message?.ToString() + "</b>";
                OtherPlayerName = "";
            }

        }
        public void DebugReturn(DebugLevel level, string message) { }
        public void OnChatStateChange(ChatState state) { }
        public void OnSubscribed(string[] channels, bool[] results) { }
        public void OnUnsubscribed(string[] channels) { }
        public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { }
        public void OnUserSubscribed(string channel, string user) { }
        public void OnUserUnsubscribed(string channel, string user) { }
    }
}
