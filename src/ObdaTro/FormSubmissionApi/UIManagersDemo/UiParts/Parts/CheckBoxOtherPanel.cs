/*
 * Shows one multi-select question with an optional free-text entry. Setup turns each answer with
 * text into a selectable button and each blank answer into an input panel, then adds a next
 * button. Button clicks toggle an answer in and out of the selection through AddAwnser. When the
 * next button is pressed, SendAwnsers adds the typed text of every ticked input panel as an
 * "other" answer, then copies the whole selection into the shared survey data for this question.
 * The child components read answer text from UIManager.Instance.currentData, so _data should be
 * that same object.
 */
using System.Collections.Generic;
using ObdaTro.FormSubmissionApi.GoogleSurvey;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaTro.FormSubmissionApi.UIManagersDemo.UiParts.Parts
{
    public class CheckBoxOtherPanel : UiPanelBase
    {
        [SerializeField] private GameObject nextButton;
        [SerializeField] private GameObject buttonPrefab;
        [SerializeField] private GameObject inputPrefab;
        [SerializeField] private Transform awnserParent;
        [SerializeField] private Text text;

        /// <summary>
        /// Holds the selected answers in click order; because AddAwnser toggles, each text appears
        /// at most once.
        /// </summary>
        List<SurveyAwnser> currentAwnsers = new List<SurveyAwnser>();
        /// <summary>
        /// Input panels created for blank answers; SendAwnsers reads their toggle state and text.
        /// </summary>
        private List<InputPanel> currentInputPanels= new List<InputPanel>();
        private int currentIndex;

        public override void Setup(SurveyData _data, int _questionIndex)
        {
            base.Setup(_data, _questionIndex);
            currentIndex = _questionIndex;
            text.text = _data.Questions[_questionIndex].Question;
            for (int i = 0; i < _data.Questions[_questionIndex].Awnsers.Count; i++)
            {
                // A blank answer text marks the free-text slot, so it gets an input panel instead
                // of a button.
                if (_data.Questions[_questionIndex].Awnsers[i].Awnser != string.Empty)
                {
                    Instantiate(buttonPrefab, awnserParent).GetComponent<SelectAwnserButton>()
                        .SetUp(i, _questionIndex, this);
                }
                else
                {
                    var input = Instantiate(inputPrefab, awnserParent);
                    input.GetComponent<InputPanel>().SetUp(i, _questionIndex, this);
                    currentInputPanels.Add(input.GetComponent<InputPanel>());
                }
            }
            
            // Created after the answer entries under the same parent, so it comes after them in
            // the child order.
            Instantiate(nextButton, awnserParent).GetComponent<NextButton>().SetUp(this);
            currentAwnsers.Clear();
        }

        /// <summary>
        /// Ticked inputs go through AddAwnser with isOther true before the copy, so typed text is
        /// sent with the chosen buttons; for example, selection [A] plus a ticked input "xyz"
        /// appends A then xyz to FilledAwnser.
        /// </summary>
        public override void SendAwnsers()
        {
            for (int i = 0; i < currentInputPanels.Count; i++)
            {
                if (currentInputPanels[i].IsToggled)
                {
                    AddAwnser(currentInputPanels[i].TextField.text, true);
                }
            }
            foreach (var q in currentAwnsers)
            {
                UIManager.Instance.currentData.Questions[currentIndex].FilledAwnser.Add(q);
            }
        }

        /// <summary>
        /// Acts as a toggle: a matching text is removed, otherwise a new answer is added. For
        /// example, clicks A, B, A leave [B].
        /// </summary>
        public override void AddAwnser(string awnser, bool _isOther)
        {
            int foundIndex = -1;
            for (int i = 0; i < currentAwnsers.Count; i++)
            {
                if (currentAwnsers[i].Awnser == awnser)
                {
                    foundIndex = i;
                }
            }

            if (foundIndex != -1)
            {
                currentAwnsers.RemoveAt(foundIndex);
                return;
            }

            currentAwnsers.Add(new SurveyAwnser(awnser, _isOther));
        }
    }
}
