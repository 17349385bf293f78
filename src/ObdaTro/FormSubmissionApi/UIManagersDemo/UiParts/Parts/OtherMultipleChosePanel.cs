/*
 * Shows one single-choice question whose answer list may include free-text slots. Answers with
 * text become buttons, and blank answers become input panels. Picking a button replaces the
 * selection and clears every input toggle. Ticking an input clears the button selection through
 * InputAwnserd, so at most one source is active at a time. SendAwnsers then writes at most one
 * answer to the shared survey data.
 */
using System.Collections.Generic;
using ObdaTro.FormSubmissionApi.GoogleSurvey;
using ObdaTro.FormSubmissionApi.UIManagersDemo.UiParts;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaTro.FormSubmissionApi.UIManagersDemo.UiParts.Parts
{
    public class OtherMultipleChosePanel : UiPanelBase
    {
        [SerializeField] private GameObject nextButton;
        [SerializeField] private GameObject buttonPrefab;
        [SerializeField] private GameObject inputPrefab;
        [SerializeField] private Transform awnserParent;
        [SerializeField] private Text text;

        List<SurveyAwnser> currentAwnsers = new List<SurveyAwnser>();
        private List<InputPanel> currentInputPanels= new List<InputPanel>();
        private int currentIndex;
        public override void Setup(SurveyData _data, int _questionIndex)
        {
            base.Setup(_data, _questionIndex);
            currentIndex = _questionIndex;
            text.text = _data.Questions[_questionIndex].Question;
            for (int i = 0; i < _data.Questions[_questionIndex].Awnsers.Count; i++)
            {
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
            
            Instantiate(nextButton, awnserParent).GetComponent<NextButton>().SetUp(this);
            currentAwnsers.Clear();
        }

        public override void SendAwnsers()
        {
            
            // The first ticked input's AddAwnser call clears every toggle, so later inputs read
            // IsToggled false and only that first typed text is kept.
            for (int i = 0; i < currentInputPanels.Count; i++)
            {
                if (currentInputPanels[i].IsToggled)
                {
                    AddAwnser(currentInputPanels[i].TextField.text, true);
                }
            }
            // Nothing is written when no answer is selected; otherwise only the single selected
            // answer is written.
            if(currentAwnsers.Count > 0)
                UIManager.Instance.currentData.Questions[currentIndex].FilledAwnser.Add(currentAwnsers[0]);
        }

        /// <summary>
        /// Order matters here: DisableToggle fires InputAwnserd, which clears currentAwnsers again,
        /// so the new answer must be added after the toggles are reset or it would be lost.
        /// </summary>
        public override void AddAwnser(string awnser, bool _isOther)
        {
            if (currentAwnsers.Count > 0)
            {
                currentAwnsers.Clear();
            }
            
            
            for (int i = 0; i < currentInputPanels.Count; i++)
            {
                currentInputPanels[i].DisableToggle();
            }

            currentAwnsers.Add(new SurveyAwnser(awnser, _isOther));
            
        }

        /// <summary>
        /// Called when an input toggle changes, so typing an "other" answer drops any previously
        /// picked button.
        /// </summary>
        public override void InputAwnserd()
        {
            currentAwnsers.Clear();
        }
    }
}
