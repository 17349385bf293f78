/*
 * Declares an empty public class with no members.
 */
namespace ObdaTro.FormSubmissionApi.ToolWindow.SurveyData
{
    public class SurveyDataEditor
    {
        
    }
}
