/*
 * Shows one multi-select question with one button per answer and a next button. Each button click
 * toggles its answer in the local selection through AddAwnser. When next is pressed, SendAwnsers
 * appends every selected answer to the shared survey data for this question, in the order they
 * were picked. Clearing the selection at the end of Setup means each question starts with nothing
 * chosen.
 */
using System.Collections.Generic;
using ObdaTro.FormSubmissionApi.GoogleSurvey;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaTro.FormSubmissionApi.UIManagersDemo.UiParts.Parts
{
    public class CheckBoxPanel : UiPanelBase
    {
        [SerializeField] private GameObject nextButton;
        [SerializeField] private GameObject buttonPrefab;
        [SerializeField] private Transform awnserParent;
        [SerializeField] private Text text;

        /// <summary>
        /// Selected answers; AddAwnser toggling keeps each text at most once.
        /// </summary>
        List<SurveyAwnser> currentAwnsers = new List<SurveyAwnser>();
        private int currentIndex;

        public override void Setup(SurveyData _data, int _questionIndex)
        {
            base.Setup(_data, _questionIndex);
            currentIndex = _questionIndex;
            text.text = _data.Questions[_questionIndex].Question;
            for (int i = 0; i < _data.Questions[_questionIndex].Awnsers.Count; i++)
            {
                Instantiate(buttonPrefab, awnserParent).GetComponent<SelectAwnserButton>()
                    .SetUp(i, _questionIndex, this);
            }
            Instantiate(nextButton, awnserParent).GetComponent<NextButton>().SetUp(this);
            currentAwnsers.Clear();
        }

        /// <summary>
        /// Appends the selection to the shared data and does not clear it; an empty selection adds
        /// nothing.
        /// </summary>
        public override void SendAwnsers()
        {
            foreach (var q in currentAwnsers)
            {
                UIManager.Instance.currentData.Questions[currentIndex].FilledAwnser.Add(q);
            }
        }

        /// <summary>
        /// Removes a matching text or adds a new one, so clicking A, then B, then A again leaves
        /// only B selected.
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
