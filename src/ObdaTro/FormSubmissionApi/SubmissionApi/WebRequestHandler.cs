/*
 * Sends HTTP requests with UnityWebRequest. A GET returns the text of a page. A POST submits a
 * SurveyData's filled answers as form fields to its URL.
 */
using System.Threading.Tasks;
using ObdaTro.FormSubmissionApi.GoogleSurvey;
using UnityEngine;
using UnityEngine.Networking;

namespace ObdaTro.FormSubmissionApi.SubmissionApi
{
    public class WebRequestHandler : MonoBehaviour
    {
        private const string entreeAdonOther = ".other_option_response";
        private const string awnserAdonOther = "__other_option__";

        /// <summary>
        /// Returns the response body on success. On any failure it logs the error and returns null.
        /// </summary>
        public static async Task<string> DownloadWebPage(string _url)
        {
            using (UnityWebRequest webRequest = UnityWebRequest.Get(_url))
            {
                await webRequest.SendWebRequest();

                if (webRequest.result == UnityWebRequest.Result.Success)
                {
                    return webRequest.downloadHandler.text;
                }
                else
                {
                    Debug.LogError("Failed to download the web page: " + webRequest.error);
                    return null;
                }
            }
        }

        public static async Task SendGoogleDocData(SurveyData _data)
        {
            WWWForm form = new WWWForm();

            for (int i = 0; i < _data.Questions.Count; i++)
            {
                // A null answer list stops the whole submission before anything is posted, while
                // an empty list simply adds no fields.
                if(_data.Questions[i].FilledAwnser == null)
                {
                    Debug.LogError("Question:" + _data.Questions[i].Question + " \n Is not filled please try to answer this and check the data if filled.");
                    return;
                }

                for (int j = 0; j < _data.Questions[i].FilledAwnser.Count; j++)
                {
                    // An other answer sends two fields. For Entree "entry.42" and the text "Blue",
                    // it posts entry.42.other_option_response=Blue and entry.42=__other_option__.
                    if (_data.Questions[i].FilledAwnser[j].IsOther)
                    {
                        form.AddField(_data.Questions[i].Entree + entreeAdonOther, _data.Questions[i].FilledAwnser[j].Awnser);
                        form.AddField(_data.Questions[i].Entree, awnserAdonOther);
                    }
                    else
                    {
                        form.AddField(_data.Questions[i].Entree, _data.Questions[i].FilledAwnser[j].Awnser);
                    }
                }
            }

            // The response is awaited but not inspected, and the using block disposes the request
            // afterward.
            using (UnityWebRequest webRequest = UnityWebRequest.Post(_data.Url, form))
            {
                await webRequest.SendWebRequest();
            }
        }
    }
}
