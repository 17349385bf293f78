/*
 * Free-text entry row with a toggle, used for blank ("other") answers. It shows the answer text on
 * setup, records whether its toggle is on, and notifies the owning panel through InputAwnserd
 * whenever that state changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObdaTro.FormSubmissionApi.UIManagersDemo.UiParts.Parts
{
    public class InputPanel : MonoBehaviour
    {
        public Text TextField;
        public bool IsToggled { get; private set; }
        [SerializeField] private Toggle togle;
        private UiPanelBase parentPanel;

        /// <summary>
        /// Stores the owning panel so that toggle changes can be reported to it.
        /// </summary>
        public void SetUp(int _awnserIndex, int _questionIndex, UiPanelBase _parent)
        {
            parentPanel = _parent;
            TextField.text = UIManager.Instance.currentData.Questions[_questionIndex].Awnsers[_awnserIndex].Awnser;
        }

        /// <summary>
        /// Before SetUp runs there is no parent, so only IsToggled is updated.
        /// </summary>
        public void OnToggleChance(Toggle _toggle)
        {
            IsToggled = _toggle.isOn;
            if (parentPanel != null)
            {
                parentPanel.InputAwnserd();
            }
        }

        /// <summary>
        /// Calls the handler directly after clearing the toggle, so IsToggled becomes false and the
        /// parent is notified.
        /// </summary>
        public void DisableToggle()
        {
            togle.isOn = false;
            OnToggleChance(togle);
        }
    }
}
