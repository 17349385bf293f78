/*
 * Answer button that shows one answer's text and, when clicked, passes that text to the owning
 * panel as a non-"other" answer. The text is looked up by question and answer index in
 * UIManager.Instance.currentData.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObdaTro.FormSubmissionApi.UIManagersDemo.UiParts.Parts
{
    public class SelectAwnserButton : MonoBehaviour
    {
        [SerializeField] private Text text;
        [SerializeField] private Button interactionButton;
        
        public void SetUp(int _awnserIndex, int _questionIndex, UiPanelBase _parent)
        {
            // The listener captures the indices, not the text, so the text is read again at click
            // time.
            interactionButton.onClick.AddListener(()=>ButtonClicked(_awnserIndex,_questionIndex,_parent));
            text.text = UIManager.Instance.currentData.Questions[_questionIndex].Awnsers[_awnserIndex].Awnser;
        }

        void ButtonClicked(int _awnserIndex, int _questionIndex, UiPanelBase _parent)
        {
            _parent.AddAwnser(UIManager.Instance.currentData.Questions[_questionIndex].Awnsers[_awnserIndex].Awnser, false);
        }
    }
}
