/*
 * Each test builds a fresh chat scene in the constructor and drives it as a user would, passing
 * typed command lines to Play.Do. Besides click, type and wait, the tests use the scene's own
 * commands, such as enter, leave, say, whisper, open and drop. The checks read the text screen
 * from PlayerLoop.Screen, the log in Play.Log and PhotonNetwork state. Players and Messages turn
 * that screen text back into short strings with regular expressions.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Photon.Pun;
using Scenes;
using UnityEngine;
using Xunit;

namespace UnityScripts.Tests
{
    public class ChatTests
    {
        public ChatTests()
        {
            // xUnit creates a new instance for each test, so every Fact starts from a newly built
            // and started scene.
            SceneBuilder.Chat();
            Play.Start();
        }

        /// <summary>
        /// Types the name into NameInput and clicks Connect; the name defaults to Ann.
        /// </summary>
        static void Connect(string name = "Ann") => Play.Do("type NameInput " + name, "click Connect");

        /// <summary>The numbered list as shown, for example "1. Bob, 2. Ann".</summary>
        static string Players()
        {
            string screen = PlayerLoop.Screen();
            // Each shown line is one object, and the dot in the pattern stops at the line end, so
            // this captures the full text of each Number label.
            var numbers = Regex.Matches(screen, "Number \"(.*)\"").Select(m => m.Groups[1].Value);
            // The two spaces keep the PlayerName label from matching. The capture stops before the
            // closing colour tag, so a row shows the bare name.
            var names = Regex.Matches(screen, "  Name \"(.*)</color>\"").Select(m => m.Groups[1].Value);
            // Zip pairs the labels in screen order and stops at the shorter list, so "1." and
            // "Ann" give "1. Ann".
            return string.Join(", ", numbers.Zip(names, (number, name) => number + " " + name));
        }

        /// <summary>The chat text as shown, its lines unindented.</summary>
        static string Messages => Regex.Replace(Regex.Match(PlayerLoop.Screen(), "Messages \"(.*)\"\n.*MessageInput", RegexOptions.Singleline).Groups[1].Value, "\n +", "\n");

        [Fact]
        public void AnEmptyNameIsRefusedAndANameConnectsWithAColouredNickname()
        {
            // With no name typed, Connect logs a refusal and no connection is made.
            Play.Do("click Connect");
            Assert.Contains("ImputField is Empty.", Play.Log.ToString());
            Assert.False(PhotonNetwork.IsConnected);

            Play.Do("type NameInput Ann");
            // Here the click is applied alone through PlayerLoop.Command, so the Connecting...
            // state is checked before the following wait.
            PlayerLoop.Command("click Connect");
            Assert.Equal("PlayerName \"Ann\"", Play.Line("PlayerName"));
            Assert.Equal("ConnectText \"Connecting...\"", Play.Line("ConnectText"));
            // "wait 0" runs no frames of its own, because its end time has already passed when it
            // starts.
            Play.Do("wait 0");
            // The nickname is the typed name wrapped in one of three colour tags.
            Assert.Matches("^<color=#(00A6FF|00FF00|FF0000)>Ann</color>$", PhotonNetwork.NickName);
            Assert.Contains("Conected to photon server.\ncustomLobby\n", Play.Log.ToString());
            Assert.False(Play.Shows("Connecting..."));

            // A second Connect while connected keeps the first name, only clears the input, and
            // logs that the player is connected.
            Play.Do("type NameInput Zed", "click Connect");
            Assert.Equal("PlayerName \"Ann\"", Play.Line("PlayerName"));
            Assert.Equal("NameInput []", Play.Line("NameInput"));
            Assert.Contains("Player is connected.", Play.Log.ToString());
        }

        [Fact]
        public void ARoomIsCreatedWhenNoneIsOpenAndAnOpenOneIsJoined()
        {
            Connect();
            Assert.Matches("^Room \"Room \\d+\"$", Play.Line("Room"));
            Assert.Equal("1. Ann", Players());

            // The scene is rebuilt so that the open command can set up a room named Hall with Bob
            // and Cid before anyone connects. Dan then joins that room instead of creating one and
            // is numbered third.
            SceneBuilder.Chat();
            Play.Start();
            Play.Do("open Hall Bob Cid");
            Connect("Dan");
            Assert.Equal("Room \"Hall\"", Play.Line("Room"));
            Assert.Equal("1. Bob, 2. Cid, 3. Dan", Players());
        }

        [Fact]
        public void PlayersEnteringAreNumberedAndTheListIsRenumberedWhenOneLeaves()
        {
            Connect();
            Play.Do("enter Bob", "enter Cid");
            Assert.Equal("1. Ann, 2. Bob, 3. Cid", Players());
            // The renumbered list is checked only after frames have run for 0.2 seconds.
            Play.Do("leave Bob", "wait 0.2");
            Assert.Equal("1. Ann, 2. Cid", Players());
        }

        [Fact]
        public void RoomMessagesAreSentAndShownAndAnEmptyOneIsRefused()
        {
            Connect();
            Play.Do("enter Bob", "type MessageInput Hello all", "click Send", "say Bob Hi Ann");
            Assert.Matches("Ann</color> : Hello all\n\n<color=#\\w+>Bob</color> : Hi Ann$", Messages);
            Assert.Equal("MessageInput []", Play.Line("MessageInput"));
            Play.Do("click Send");
            Assert.Contains("No message to send\n", Play.Log.ToString());
        }

        [Fact]
        public void AClickedPlayerGetsTheNextMessagePrivately()
        {
            Connect();
            // Clicking one's own name sets no private target, so the chat stays empty.
            Play.Do("enter Bob", "click Ann</color>");
            Assert.Equal("", Messages);
            Play.Do("click Bob</color>");
            Assert.EndsWith("\n<b>" + BobNickname() + ": </b>", Messages);
            Play.Do("type MessageInput psst", "click Send");
            Assert.Contains(BobNickname() + " receives privately from " + PhotonNetwork.NickName + ": psst", Play.Log.ToString());
            Assert.EndsWith(": </b><b>psst</b>", Messages);

            Play.Do("whisper Bob secret");
            Assert.EndsWith("\n<b>" + BobNickname() + " : secret</b>", Messages);

            // A message that arrives while a target is pending keeps its sender and the target.
            Play.Do("click Bob</color>", "whisper Bob wait", "type MessageInput ok", "click Send");
            Assert.Contains(": </b>\n\n<b>" + BobNickname() + " : wait</b><b>ok</b>", Messages);
            Assert.Contains(BobNickname() + " receives privately from " + PhotonNetwork.NickName + ": ok", Play.Log.ToString());

            // Sending empty text cancels the target, so the next message goes to the room.
            Play.Do("click Bob</color>", "click Send", "type MessageInput again", "click Send");
            Assert.Contains("No message to send private", Play.Log.ToString());
            Assert.EndsWith("\n" + PhotonNetwork.NickName + " : again", Messages);
        }

        /// <summary>
        /// Single throws unless exactly one other player is in the room.
        /// </summary>
        static string BobNickname() => PhotonNetwork.PlayerListOthers.Single().NickName;

        [Fact]
        public void ADroppedChatLeavesTheChannelAndIsNoLongerServiced()
        {
            Connect();
            // After drop, neither an incoming say nor a sent message changes the chat text.
            Play.Do("enter Bob", "drop");
            Assert.Contains("Chat Disconnected", Play.Log.ToString());
            string before = Messages;
            Play.Do("say Bob anyone?", "type MessageInput hello", "click Send");
            Assert.Equal(before, Messages);
        }
    }
}
