/*
 * Shows a question and creates one ButtonManager per answer, passing the answer and question
 * indices. Unlike the other panels, it passes no panel reference, creates no next button, and does
 * not override the answer methods.
 */
using ObdaTro.FormSubmissionApi.GoogleSurvey;
using ObdaTro.FormSubmissionApi.UIManagersDemo.UiParts;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaTro.FormSubmissionApi.UIManagersDemo.UiParts.Parts
{
    public class SingleQuestionPanel : UiPanelBase
    {
        [SerializeField] private GameObject buttonPrefab;
        [SerializeField] private Transform awnserParent;
        [SerializeField] private Text text;
        
        public override void Setup(SurveyData _data, int _questionIndex)
        {
            base.Setup(_data, _questionIndex);
            text.text = _data.Questions[_questionIndex].Question;
            for (int i = 0; i < _data.Questions[_questionIndex].Awnsers.Count; i++)
            {
                Instantiate(buttonPrefab, awnserParent).GetComponent<ButtonManager>()
                    .SetUp(i, _questionIndex);
            }
        }
    }
}
