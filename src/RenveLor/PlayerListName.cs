/*
 * One clickable entry in the player list. It keeps the player's full nickname and, when clicked,
 * passes it to ChatManager to start a private message. The static instance always points at the
 * entry whose Awake ran last.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
namespace RenveLor
{
    public class PlayerListName : MonoBehaviour
    {
        public static PlayerListName instance;
        private int _index;
        public string PlayerName;
        private void Awake()
        {
            instance = this;
        }
        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(TaskOnClick);
        }

        /// <summary>
        /// Writes the entry's number followed by a period into child 0, for example 3 becomes "3.".
        /// </summary>
        public void SetUp(int EnterPlayer)
        {
            _index = EnterPlayer;
            transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = _index.ToString() + ".";
        }

        private void TaskOnClick()
        {
            ChatManager.Instance.GetClickPlayerName(PlayerName);
        }
    }
}
