/*
 * Holds a parsed form as a Unity asset: the submission URL and a list of questions. Each question
 * carries its entry name, text, type, the options read from the page and the answers to submit.
 * SurveyDataManager builds these objects, and WebRequestHandler reads Url, Entree and FilledAwnser
 * when posting.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObdaTro.FormSubmissionApi.GoogleSurvey
{
    [CreateAssetMenu(fileName = "SurveyData", menuName = "ScriptableObjects/GoogleSurveyTool/Data", order = 1)]

    public class SurveyData : ScriptableObject
    {
        [SerializeField]
        private string url;
        public string Url { get { return url; } }
        [SerializeField]
        private List<SurveyQuestion> questions = new List<SurveyQuestion>();
        public List<SurveyQuestion> Questions { get { return questions; } }

        public void SetURL(string _url)
        {
            url = _url;
        }
    }

    [System.Serializable]
    public class SurveyQuestion
    {
        /// <summary>
        /// Unlike the other fields this has no SerializeField, so Unity does not save it with the
        /// asset. It exists only in memory once SetQuestionType has run.
        /// </summary>
        private QuestionTypes type;
        [SerializeField]
        private string question;
        [SerializeField]
        private string entree;
        [SerializeField]
        private string entreeNumber;
        [SerializeField]
        private List<SurveyAwnser> awnsers;
        /// <summary>
        /// SendGoogleDocData adds one form field per entry, so several entries post repeated fields
        /// under the same entry name.
        /// </summary>
        [SerializeField]
        private List<SurveyAwnser> filledAwnser;

        public QuestionTypes Type { get { return type; } }
        public string Question { get { return question; } }
        public string Entree { get { return entree; } }
        public string EntreeNumber { get { return entreeNumber; } }
        public List<SurveyAwnser> Awnsers { get { return awnsers; } }
        public List<SurveyAwnser> FilledAwnser { get { return filledAwnser; } }

        public SurveyQuestion(string _entree)
        {
            awnsers = new List<SurveyAwnser>();
            filledAwnser = new List<SurveyAwnser>();
            entree = _entree;
            // TrimStart removes any leading run of the characters e, n, t, r, y and '.', so
            // "entry.123456" becomes "123456".
            entreeNumber = _entree.TrimStart("entry.".ToCharArray());
            
        }

        public void SetQuestionType(QuestionTypes _type)
        {
            type = _type;
        }
        public void SetQuestion(string _question)
        {
            question = _question;
        }
    }

    [System.Serializable]
    public class SurveyAwnser
    {
        [SerializeField]
        private string anwser;
        /// <summary>
        /// When this is true, the answer text is posted under a separate other-option field.
        /// </summary>
        [SerializeField]
        private bool isOther;

        public SurveyAwnser(string _awnser, bool _isOther)
        {
            anwser = _awnser;
            isOther = _isOther;
        }

        public string Awnser { get { return anwser; } }
        public bool IsOther { get { return isOther; } }

        public void SetAwnser(string _awnser)
        {
            anwser = _awnser;
        }

        public void SetIsOther(bool _value)
        {
            isOther = _value;
        }
    }
}
