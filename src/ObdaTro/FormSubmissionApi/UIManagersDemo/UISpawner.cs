/*
 * Builds one panel per supported question in a SurveyData and registers each panel with UIManager.
 * GetPrefab maps each question type to a prefab set in the inspector. Types with no prefab are
 * skipped. Each panel is created under rootSpawn and given the data plus its question index. When
 * at least one panel exists, the first one is shown. DeleteCurrentUI clears rootSpawn before
 * UIManager asks for a new set.
 */
using ObdaTro.FormSubmissionApi.GoogleSurvey;
using UnityEngine;

namespace ObdaTro.FormSubmissionApi.UIManagersDemo
{
    public class UISpawner : MonoBehaviour
    {
        [SerializeField]
        private GameObject multipleChoicePrefab;
        [SerializeField]
        private GameObject multipleChoiceOtherPrefab;

        [SerializeField]
        private GameObject checkBoxesPrefab;
        [SerializeField]
        private GameObject checkBoxesOtherPrefab;

        [SerializeField]
        private Transform rootSpawn;

        public static UISpawner Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        public void SpawnUI(SurveyData currentData)
        {
            // Setup receives the question index i, not the panel's position in the list. For
            // example, questions [multipleChoice, none, checkBoxes] give panels for questions 0
            // and 2, stored at list positions 0 and 1.
            for (int i = 0; i < currentData.Questions.Count; i++)
            {
                GameObject prefab = GetPrefab(currentData.Questions[i].Type);
                if (prefab == null)
                {
                    continue;
                }
                GameObject _instantiatePrefab = Instantiate(prefab, rootSpawn);
                // Every prefab returned by GetPrefab must carry a UiPanelBase component, or this
                // throws.
                _instantiatePrefab.GetComponent<UiParts.UiPanelBase>().Setup(currentData, i);
                UIManager.Instance.UiPanels.Add(_instantiatePrefab);
            }
            // With no panel there is nothing to answer, so nothing is submitted.
            if (UIManager.Instance.UiPanels.Count > 0)
            {
                UIManager.Instance.EnableQuestion(0);
            }
        }

        public void DeleteCurrentUI()
        {
            // Destroy is deferred until the end of the frame, so childCount stays the same during
            // the loop and every child is reached.
            for (int i = 0; i < rootSpawn.childCount; i++)
            {
                Destroy(rootSpawn.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Returns null for none and for any unlisted type, and SpawnUI skips those questions.
        /// </summary>
        public GameObject GetPrefab(QuestionTypes _questionTypes)
        {
            switch (_questionTypes)
            {
                case QuestionTypes.none:
                    return null;
                case QuestionTypes.multipleChoice:
                    return multipleChoicePrefab;
                case QuestionTypes.multipleChoiceOther:
                    return multipleChoiceOtherPrefab;
                case QuestionTypes.checkBoxes:
                    return checkBoxesPrefab;
                case QuestionTypes.checkBoxesOther:
                    return checkBoxesOtherPrefab;
                default:
                    return null;
            }
        }
    }
}
