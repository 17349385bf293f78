namespace ObdaTro.FormSubmissionApi.GoogleSurvey
{
    public enum QuestionTypes
    {
        /// <summary>
        /// none is zero, so an unset QuestionTypes reads as none.
        /// </summary>
        none,
        multipleChoice,
        multipleChoiceOther,
        checkBoxes,
        checkBoxesOther
    }
}
