/*
 * Pulls form structure out of the raw HTML of a Google Forms page with regular expressions. It
 * finds the submission link, the entry codes, each question's text, its option labels and a
 * numeric type code. The methods are static and keep no state. SurveyDataManager calls them once
 * per question, and ExtractQuestionType must run after that question's options are added, because
 * it reads them back from the SurveyData.
 */
using ObdaTro.FormSubmissionApi.SubmissionApi;
using System.Text.RegularExpressions;
using UnityEngine;
using System;
using System.Threading.Tasks;

namespace ObdaTro.FormSubmissionApi.GoogleSurvey
{
    public class PaternChecker
    {
        /// <summary>
        /// Keeps the last content="http..." link that contains both "viewform" and "facebook",
        /// downloads that page and returns the last URL in it containing "formResponse", with
        /// trailing whitespace trimmed. It returns null when no such content link exists, and an
        /// empty string when the downloaded page has no formResponse link.
        /// </summary>
        public static async Task<string> GetGoogleLink(string _htmlContent)
        {
            string chosenString = "";

            string[] contentLinks = StringUtility.CheckKeys(_htmlContent, @"content\s*=\s*""(https?://\S+)""");
            foreach (string link in contentLinks)
            {
                if (link.Contains("viewform") && link.Contains("facebook"))
                {
                    chosenString = link;
                }
            }

            string[] formLinks = StringUtility.CheckKeys(chosenString, @"https?://\S+");

            if (formLinks.Length == 0)
            {
                Debug.LogError("Failed to retrieve the Google Forms link. Please try again or check the provided link.");
                return null;
            }

            string structureSource = await WebRequestHandler.DownloadWebPage(formLinks[0]);
            string[] stringStructureSource = StringUtility.CheckKeys(structureSource, @"https?://\S+");

            string matchingLink = "";

            foreach (string link in stringStructureSource)
            {
                if (link.Contains("formResponse"))
                {
                    matchingLink = link;
                }
            }

            return matchingLink.TrimEnd();
        }

        /// <summary>
        /// Returns the text of every &amp;quot;...&amp;quot;,null pair, in order. The lazy group
        /// stops at the first closing &amp;quot;, so an empty pair yields an empty string, which
        /// callers treat as the "other" option.
        /// </summary>
        public static string[] ExtractAnswers(string input)
        {
            string pattern = @"&quot;(.*?)&quot;,null";

            MatchCollection matches = Regex.Matches(input, pattern);
            string[] values = new string[matches.Count];
            for (int i = 0; i < matches.Count; i++)
            {
                values[i] = matches[i].Groups[1].Value;
            }

            return values;
        }

        /// <summary>
        /// Reads the digits after the first "null,": "2" maps to multiple choice and "4" to
        /// checkboxes. Each becomes its Other variant if any option already stored for question
        /// questionId is empty. Any other code, or no match, gives QuestionTypes.none.
        /// </summary>
        public static QuestionTypes ExtractQuestionType(string extractedElement, SurveyData data, int questionId)
        {
            string pattern = @"null,(\d+)";
            Match match = Regex.Match(extractedElement, pattern);

            if (match.Success)
            {
                string extractedValue = match.Value.Split(',')[1].Trim();

                switch (extractedValue)
                {
                    case "2":
                        foreach (var item in data.Questions[questionId].Awnsers)
                        {
                            if (item.Awnser == string.Empty)
                            {
                                return QuestionTypes.multipleChoiceOther;
                            }
                        }
                        return QuestionTypes.multipleChoice;
                    case "4":
                        foreach (var item in data.Questions[questionId].Awnsers)
                        {
                            if (item.Awnser == string.Empty)
                            {
                                return QuestionTypes.checkBoxesOther;
                            }
                        }
                        return QuestionTypes.checkBoxes;
                }
            }
            else
            {
                Debug.LogError("Pattern not found in the input string.");
            }

            return QuestionTypes.none;
        }

        public static string ExtractQuestions(string input, string entreeNumber)
        {
            // Captures the first quoted text that is later followed by the entry number. When
            // nothing matches, the method returns "Empty".
            string pattern = @"&quot;([^""]+?)&quot;.*?" + entreeNumber;

            Match match = Regex.Match(input, pattern);
            if (match.Success)
            {
                return match.Groups[1].Value;
            }
            else
            {
                Debug.Log("No question text found in the input string.");
            }

            return "Empty";
        }

        public static string ExtractTextBetweenDoubleBrackets(string input)
        {
            // The lazy group stops at the first "]]", so only the first bracketed block is
            // returned.
            string pattern = @"\[\[(.*?)\]\]";
            Match match = Regex.Match(input, pattern);
            if (match.Success)
            {
                return match.Groups[1].Value;
            }
            else
            {
                Debug.Log("No text between double brackets found in the input string.");
            }
            return string.Empty;
        }

        public static string[] ExtractEntryCodes(string _htmlContent)
        {
            // Returns every "entry.<digits>" occurrence in document order, repeats included.
            return StringUtility.CheckKeys(_htmlContent, @"entry\.\d+");
        }
    }
}
