using System;
using System.Linq;
using CartoonLocalizationIcons;
using ObdaTro.FormSubmissionApi.UIManagersDemo;
using ObdaTro.FormSubmissionApi.UIManagersDemo.UiParts.Parts;
using Photon.Realtime;
using RenveLor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes
{
    /// <summary>
    /// Builds in C# the objects each Unity scene would hold, wired as the inspector would wire them,
    /// with blank placeholder art, and loads them into the player loop.
    /// </summary>
    public static class SceneBuilder
    {
        /// <summary>
        /// One flag Image driven by FlagController, with Left and Right arrows that share that
        /// controller.
        /// </summary>
        public static void Flags()
        {
            var canvas = new GameObject("Canvas");
            GameObject flag = Child(canvas, "Flag", typeof(Image), typeof(FlagController));
            // The screen prints an Image by its sprite's name, so blank sprites named by country
            // make the flag readable.
            Sprite[] sprites = new[] { "France", "Germany", "Italy", "Japan", "Brazil" }.Select(n => new Sprite(n)).ToArray();
            Inspector.Set(flag.GetComponent<FlagController>(), "sprites", sprites);
            foreach (string direction in new[] { "Left", "Right" })
            {
                // The object's name is the direction, so "click Left" or "click Right" finds the
                // arrow by name.
                Arrow arrow = Child(canvas, direction, typeof(Arrow)).GetComponent<Arrow>();
                Inspector.Set(arrow, "flagController", flag.GetComponent<FlagController>());
                Inspector.Set(arrow, "arrowType", direction);
            }
            PlayerLoop.Load(canvas);
        }

        public static void Survey(string url)
        {
            var canvas = new GameObject("Canvas");
            // UIManager and UISpawner sit on one object; the spawner's panels go under the Panels
            // child made below.
            GameObject survey = Child(canvas, "Survey", typeof(UIManager), typeof(UISpawner));
            Inspector.Set(survey.GetComponent<UIManager>(), "url", url);

            GameObject answerButton = Prefab("AnswerButton", typeof(Button), typeof(ButtonManager));
            Inspector.Set(answerButton.GetComponent<ButtonManager>(), "text", Child(answerButton, "Label", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>());
            Inspector.Set(answerButton.GetComponent<ButtonManager>(), "interactionButton", answerButton.GetComponent<Button>());

            GameObject selectButton = Prefab("SelectButton", typeof(Button), typeof(SelectAwnserButton));
            Inspector.Set(selectButton.GetComponent<SelectAwnserButton>(), "text", Child(selectButton, "Label", typeof(Text)).GetComponent<Text>());
            Inspector.Set(selectButton.GetComponent<SelectAwnserButton>(), "interactionButton", selectButton.GetComponent<Button>());

            GameObject nextButton = Prefab("NextButton", typeof(Button), typeof(NextButton));
            Inspector.Set(nextButton.GetComponent<NextButton>(), "buttonTitel", "Next");
            Inspector.Set(nextButton.GetComponent<NextButton>(), "text", Child(nextButton, "Label", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>());
            Inspector.Set(nextButton.GetComponent<NextButton>(), "interactionButton", nextButton.GetComponent<Button>());

            GameObject otherInput = Prefab("OtherInput", typeof(InputPanel));
            var inputPanel = otherInput.GetComponent<InputPanel>();
            Toggle toggle = Child(otherInput, "Other", typeof(Toggle)).GetComponent<Toggle>();
            Inspector.Set(inputPanel, "togle", toggle);
            Inspector.Set(inputPanel, "TextField", Child(otherInput, "TextField", typeof(Text)).GetComponent<Text>());
            // Wired on the prefab itself: when a panel is copied, its events are copied with
            // references into the copied tree remapped, so each copy's toggle reaches its own
            // InputPanel.
            Inspector.Wire(toggle.onValueChanged, inputPanel, nameof(InputPanel.OnToggleChance), toggle);

            var spawner = survey.GetComponent<UISpawner>();
            // The plain multiple-choice panel has no next button or input, so Panel leaves those
            // fields unset.
            Inspector.Set(spawner, "multipleChoicePrefab", Panel("MultipleChoicePanel", typeof(SingleQuestionPanel), answerButton, null, null));
            Inspector.Set(spawner, "multipleChoiceOtherPrefab", Panel("MultipleChoiceOtherPanel", typeof(OtherMultipleChosePanel), selectButton, nextButton, otherInput));
            Inspector.Set(spawner, "checkBoxesPrefab", Panel("CheckBoxesPanel", typeof(CheckBoxPanel), selectButton, nextButton, null));
            Inspector.Set(spawner, "checkBoxesOtherPrefab", Panel("CheckBoxesOtherPanel", typeof(CheckBoxOtherPanel), selectButton, nextButton, otherInput));
            Inspector.Set(spawner, "rootSpawn", Child(canvas, "Panels").transform);
            PlayerLoop.Load(canvas);
        }

        /// <summary>A question panel: its Question text, its Answers parent and the prefabs its script names.</summary>
        static GameObject Panel(string name, Type script, GameObject buttonPrefab, GameObject nextButton, GameObject inputPrefab)
        {
            GameObject panel = Prefab(name, script);
            // The panel holds only its Transform and the script, so the first MonoBehaviour is
            // that script.
            MonoBehaviour component = panel.GetComponent<MonoBehaviour>();
            Inspector.Set(component, "text", Child(panel, "Question", typeof(Text)).GetComponent<Text>());
            Inspector.Set(component, "awnserParent", Child(panel, "Answers").transform);
            Inspector.Set(component, "buttonPrefab", buttonPrefab);
            if (nextButton != null)
            {
                Inspector.Set(component, "nextButton", nextButton);
            }
            if (inputPrefab != null)
            {
                Inspector.Set(component, "inputPrefab", inputPrefab);
            }
            return panel;
        }

        public static void Chat()
        {
            // Must come before Load, which wakes the ChatManager at once through Awake.
            PhotonCloud.Reset();
            var canvas = new GameObject("Canvas");
            var chat = Child(canvas, "Chat", typeof(ChatManager)).GetComponent<ChatManager>();
            Inspector.Set(chat, "PlayerNameText", Child(canvas, "PlayerName", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>());
            Inspector.Set(chat, "PlayerNameInputField", Child(canvas, "NameInput", typeof(TMP_InputField)).GetComponent<TMP_InputField>());
            Inspector.Wire(Child(canvas, "Connect", typeof(Button)).GetComponent<Button>().onClick, chat, nameof(ChatManager.SetPlayerName));
            GameObject connecting = Child(canvas, "ConnectText", typeof(TextMeshProUGUI));
            connecting.GetComponent<TMP_Text>().text = "Connecting...";
            // Inactive, it and anything under it stay off the screen and get no Start or Update.
            connecting.SetActive(false);
            Inspector.Set(chat, "ConnectText", connecting);
            Inspector.Set(chat, "RoomText", Child(canvas, "Room", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>());
            Inspector.Set(chat, "_ContentNameTransfo", Child(canvas, "Players").transform);
            Inspector.Set(chat, "chatDisplayMessage", Child(canvas, "Messages", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>());
            Inspector.Set(chat, "ChatInputField", Child(canvas, "MessageInput", typeof(TMP_InputField)).GetComponent<TMP_InputField>());
            Inspector.Wire(Child(canvas, "Send", typeof(Button)).GetComponent<Button>().onClick, chat, nameof(ChatManager.SendChatMesagge));

            GameObject item = Prefab("PlayerListItem", typeof(Button), typeof(PlayerListName));
            Child(item, "Number", typeof(TextMeshProUGUI));
            Child(item, "Name", typeof(TextMeshProUGUI));
            Inspector.Set(chat, "PlayerListItemPrefab", item);
            // Load clears PlayerLoop.Commands, so the chat commands below must be added after it.
            PlayerLoop.Load(canvas);

            // The host's commands: the other players on the cloud.
            PlayerLoop.Commands["open"] = rest =>
            {
                // "open r1 Ann Bob" opens room r1 with ["Ann", "Bob"]; with no words, words[0]
                // throws and the command prints the exception.
                string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                PhotonCloud.OpenRoom(words[0], "customLobby", words.Skip(1).ToArray());
            };
            PlayerLoop.Commands["enter"] = PhotonCloud.Enter;
            PlayerLoop.Commands["leave"] = PhotonCloud.Leave;
            // "say Ann hi there" gives ("Ann", "hi there"); a line with one word throws on [1],
            // and the command's Safe prints it.
            PlayerLoop.Commands["say"] = rest => PhotonCloud.Say(rest.Split(' ', 2)[0], rest.Split(' ', 2)[1]);
            PlayerLoop.Commands["whisper"] = rest => PhotonCloud.Whisper(rest.Split(' ', 2)[0], rest.Split(' ', 2)[1]);
            PlayerLoop.Commands["drop"] = rest => PhotonCloud.DropChat();
        }

        /// <summary>An asset outside the scene: never shown, never woken.</summary>
        static GameObject Prefab(string name, params Type[] components) => new GameObject(name, components);

        /// <summary>
        /// Only parents the object; nothing wakes until Load adds the root and walks down to it.
        /// </summary>
        static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var child = new GameObject(name, components);
            child.transform.SetParent(parent.transform);
            return child;
        }
    }
}
