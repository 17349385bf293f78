/*
 * Turns the HTML of a form page into a new SurveyData. It creates one question per entry code
 * found and sets the URL. Question text, options and type are then filled from the page's jsmodel
 * div tags. The class also wraps WebRequestHandler's download and submit calls for instance use.
 */
using ObdaTro.FormSubmissionApi.SubmissionApi;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;

namespace ObdaTro.FormSubmissionApi.GoogleSurvey
{
    public class SurveyDataManager
    {
        public static async Task<SurveyData> FillInData(string _htmlContent, string _url)
        {
            SurveyData data = ScriptableObject.CreateInstance<SurveyData>();

            string[] result = PaternChecker.ExtractEntryCodes(_htmlContent);

            foreach (var item in result)
            {
                data.Questions.Add(new SurveyQuestion(item));
            }

            // FillQuestions only updates questions already in the list, so the list must be built
            // first.
            data = SetDataURL(data, _url);
            data = FillQuestions(_htmlContent, data);

            return data;
        }

        public static SurveyData SetDataURL(SurveyData _data, string _url)
        {
            // Strips double quotes from both ends, so a quoted URL is stored bare.
            _url = _url.Trim('"');
            _data.SetURL(_url);
            return _data;
        }

        public static SurveyData FillQuestions(string _htmlContent, SurveyData data)
        {
            // With Singleline and the lazy .*?>, each match is only the opening div tag up to its
            // first '>', including the attribute values that carry the question data.
            string pattern = @"<div jsmodel=""(.*?)"".*?>";
            MatchCollection matches = Regex.Matches(_htmlContent, pattern, RegexOptions.Singleline);

            foreach (Match match in matches)
            {
                string element = match.Value;

                for (int i = 0; i < data.Questions.Count; i++)
                {
                    if (element.Contains(data.Questions[i].EntreeNumber))
                    {
                        data.Questions[i].SetQuestion(PaternChecker.ExtractQuestions(element, data.Questions[i].EntreeNumber));
                        string[] answers = PaternChecker.ExtractAnswers(PaternChecker.ExtractTextBetweenDoubleBrackets(element));

                        // Options are appended, so running this twice on the same data lists each
                        // option twice.
                        foreach (string answer in answers)
                        {
                            bool isOther = string.IsNullOrEmpty(answer);
                            data.Questions[i].Awnsers.Add(new SurveyAwnser(answer, isOther));
                        }

                        // This runs after the options are added because ExtractQuestionType
                        // inspects them.
                        data.Questions[i].SetQuestionType(PaternChecker.ExtractQuestionType(element, data, i));
                    }
                }
            }

            return data;
        }

        public async Task<string> GetHTMLContent(string _url)
        {
            return await WebRequestHandler.DownloadWebPage(_url);
        }

        public void SendFormData(SurveyData _currentData)
        {
            WebRequestHandler.SendGoogleDocData(_currentData);
        }
    }
}
