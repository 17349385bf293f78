/*
 * Button that ends the current question. SetUp gives it its title and a click listener bound to
 * the owning panel; on click it first records that panel's answers, then asks UIManager to move to
 * the next question.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaTro.FormSubmissionApi.UIManagersDemo.UiParts.Parts
{
    public class NextButton : MonoBehaviour
    {
        [SerializeField] private string buttonTitel;
        [SerializeField] private TMP_Text text;
        [SerializeField] private Button interactionButton;
        
        public void SetUp(UiPanelBase parent)
        {
            // Each SetUp call adds one more listener, and each listener captures its own parent.
            interactionButton.onClick.AddListener(()=>ButtonClicked(parent));
            text.text = buttonTitel;
        }

        void ButtonClicked(UiPanelBase parent)
        {
            // Answers are recorded before NextQuestion so that they belong to the question being
            // left.
            parent.SendAwnsers();
            UIManager.Instance.NextQuestion();
        }
    }
}
