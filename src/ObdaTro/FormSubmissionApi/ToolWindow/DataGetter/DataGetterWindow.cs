/*
 * Declares an empty public class with no members.
 */
namespace ObdaTro.FormSubmissionApi.ToolWindow.DataGetter
{
    
    public class DataGetterWindow
    {
        
    }
}
