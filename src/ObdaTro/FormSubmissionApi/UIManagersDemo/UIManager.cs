/*
 * Loads a web form and shows its questions one panel at a time, then submits the answers and
 * starts over. Awake downloads the page, pulls the response link out of the HTML with
 * PaternChecker, builds SurveyData and hands it to UISpawner, which fills uiPanels and shows the
 * first panel. Answer buttons call NextQuestion. Moving past the last panel sends the collected
 * data and rebuilds the panels from the HTML kept in htmlContent. UISpawner.Instance must already
 * be set when the awaited downloads finish.
 */
using Cysharp.Threading.Tasks;
using ObdaTro.FormSubmissionApi.GoogleSurvey;
using ObdaTro.FormSubmissionApi.SubmissionApi;
using System.Collections.Generic;
using UnityEngine;

namespace ObdaTro.FormSubmissionApi.UIManagersDemo
{
    public class UIManager : MonoBehaviour
    {
        [SerializeField]
        private string url = "https://docs.google.com/forms/d/e/EXAMPLE_FORM_ID/viewform?usp=sf_link";

        /// <summary>
        /// Read-only access for UISpawner, which adds each spawned panel here. List order is
        /// display order, not question index, because skipped question types get no panel.
        /// </summary>
        public List<GameObject> UiPanels => uiPanels;
        private List<GameObject> uiPanels = new List<GameObject>();
        public static UIManager Instance { get; private set; }

        public SurveyData currentData { get; private set; }

        /// <summary>
        /// Kept from Awake so CallFunctie can rebuild the survey without downloading the page
        /// again.
        /// </summary>
        string htmlContent;
        string googleRespondsURL;

        private async void Awake()
        {
            Instance = this;

            htmlContent = await WebRequestHandler.DownloadWebPage(url);
            googleRespondsURL = await PaternChecker.GetGoogleLink(htmlContent);
            currentData = await SurveyDataManager.FillInData(htmlContent, googleRespondsURL);

            UISpawner.Instance.SpawnUI(currentData);
        }

        /// <summary>
        /// Finds the first active panel and shows the next one. If no panel is active, nothing
        /// happens.
        /// </summary>
        public void NextQuestion()
        {
            for (int i = 0; i < uiPanels.Count; i++)
            {
                if (uiPanels[i].activeInHierarchy)
                {
                    EnableQuestion(i + 1);
                    break;
                }
            }
        }

        public void EnableQuestion(int index)
        {
            for (int i = 0; i < uiPanels.Count; i++)
            {
                uiPanels[i].SetActive(false);
            }

            // An index past the end means the last question was answered. For example, with 3
            // panels, answering panel 2 calls EnableQuestion(3), which submits. All panels are
            // already hidden at this point.
            if (index >= UiPanels.Count)
            {
                CallFunctie();
                return;
            }

            uiPanels[index].SetActive(true);
        }

        public async void CallFunctie()
        {
            // SpawnUI appends to this list, so the old panels must be removed first. Otherwise the
            // indexes used by NextQuestion would point at panels that are being destroyed.
            uiPanels.Clear();
            WebRequestHandler.SendGoogleDocData(currentData);

            // Builds a fresh SurveyData from the stored HTML, so the next round does not reuse the
            // answers just sent.
            currentData = await SurveyDataManager.FillInData(htmlContent, googleRespondsURL);
            UISpawner.Instance.DeleteCurrentUI();
            UISpawner.Instance.SpawnUI(currentData);
        }
    }
}
