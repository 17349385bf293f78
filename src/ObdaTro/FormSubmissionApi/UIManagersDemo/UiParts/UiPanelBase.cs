/*
 * Base for question panels. Every member is an empty virtual hook, and UISpawner calls Setup on
 * each panel it spawns.
 */
using ObdaTro.FormSubmissionApi.GoogleSurvey;
using UnityEngine;

namespace ObdaTro.FormSubmissionApi.UIManagersDemo.UiParts
{
    public class UiPanelBase : MonoBehaviour
    {
        public virtual void Setup(SurveyData _data, int _questionIndex)
        {

        }

        public virtual void AddAwnser(string awnser, bool _isOther)
        {

        }

        public virtual void SendAwnsers()
        {
            
        }

		public virtual void InputAwnserd()
		{
			
		}
	}
}
