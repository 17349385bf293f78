/*
 * A single answer button. SetUp shows the text of one answer and wires a click to record that
 * answer into the shared SurveyData and move on to the next panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaTro.FormSubmissionApi.UIManagersDemo.UiParts.Parts
{
    public class ButtonManager : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text text;
        [SerializeField]
        private Button interactionButton;

        public void SetUp(int _awnserIndex, int _questionIndex)
        {
            // The indexes are captured by the lambda, so each click refers to the answer this
            // button was set up with.
            interactionButton.onClick.AddListener(() => ButtonClicked(_awnserIndex, _questionIndex));

            text.text = UIManager.Instance.currentData.Questions[_questionIndex].Awnsers[_awnserIndex].Awnser;
        }

        private void ButtonClicked(int _awnserIndex, int _questionIndex)
        {
            // Adds the chosen answer text with the other flag false, then advances. One entry is
            // added per click.
            UIManager.Instance.currentData.Questions[_questionIndex].FilledAwnser.Add(new GoogleSurvey.SurveyAwnser(UIManager.Instance.currentData.Questions[_questionIndex].Awnsers[_awnserIndex].Awnser, false));
            UIManager.Instance.NextQuestion();
        }
    }
}
