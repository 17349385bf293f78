/*
 * Runs the survey scene against a local FormsServer and checks the form it reads, the panels it
 * shows and what it posts. The fixture builds the scene from the server's view link, starts play
 * and waits for the first question to appear. Tests then send commands through Play and read the
 * parsed form and picked answers from the UIManager singleton. The server records each post, and
 * the last test checks those records. NoChoiceQuestionTests writes its own form definition.
 * PaternCheckerTests call the parsing helpers directly with no scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FormsStandIn;
using ObdaTro.FormSubmissionApi.GoogleSurvey;
using ObdaTro.FormSubmissionApi.UIManagersDemo;
using Scenes;
using Xunit;

namespace UnityScripts.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own server and freshly
    /// built scene, and Dispose stops that server afterwards.
    /// </summary>
    public class SurveyTests : IDisposable
    {
        private readonly FormsServer server = new FormsServer("sample-form.json", 0);

        public SurveyTests()
        {
            SceneBuilder.Survey(server.ViewFormUrl);
            Play.Start();
            // Waiting for the first question text means the form has been fetched and parsed
            // before any test reads Questions.
            Play.Until(() => Play.Shows("Favourite colour?"));
        }

        public void Dispose() => server.Dispose();

        static List<SurveyQuestion> Questions => UIManager.Instance.currentData.Questions;

        /// <summary>
        /// Joins the picked answers in order and marks typed ones, as in "Magazine (other)".
        /// </summary>
        static string Filled(int question) => string.Join(", ", Questions[question].FilledAwnser.Select(a => a.Awnser + (a.IsOther ? " (other)" : "")));

        /// <summary>Multiple choice; Other multiple choice; checkboxes, with Fish clicked twice; checkboxes with Other.</summary>
        static readonly string[] answers =
        {
            "click Green",
            "click Friend", "click Other", "type TextField Magazine", "click Next",
            "click Cat", "click Dog", "click Fish", "click Fish", "click Next",
            "click Dutch", "click Other", "type TextField Frisian",
        };

        [Fact]
        public void TheFormIsReadIntoOneQuestionPerEntry()
        {
            Assert.Equal(server.BaseAddress + "/forms/d/e/sample/formResponse", UIManager.Instance.currentData.Url);
            Assert.Equal(new[] { "Favourite colour?", "How did you find us?", "Which pets do you keep?", "Which languages do you speak?", "Your name?" },
                Questions.Select(q => q.Question));
            Assert.Equal(new[] { QuestionTypes.multipleChoice, QuestionTypes.multipleChoiceOther, QuestionTypes.checkBoxes, QuestionTypes.checkBoxesOther, QuestionTypes.none },
                Questions.Select(q => q.Type));
            // The Other choice is read as an option with empty text, so "Friend|Web|" holds three
            // options and only the third is flagged as Other.
            Assert.Equal(new[] { "Red|Green|Blue", "Friend|Web|", "Cat|Dog|Fish", "English|Dutch|", "" },
                Questions.Select(q => string.Join("|", q.Awnsers.Select(a => a.Awnser))));
            Assert.Equal(new[] { false, false, true }, Questions[1].Awnsers.Select(a => a.IsOther));
            Assert.StartsWith("entry.", Questions[0].Entree);
        }

        [Fact]
        public void EachKindOfPanelIsAnsweredOnScreenOneAtATime()
        {
            Play.Do(answers.Take(1).ToArray());
            Assert.Equal("Green", Filled(0));
            // Each panel replaces the one before it, so after the first answer the first question
            // is no longer shown.
            Assert.True(Play.Shows("How did you find us?") && !Play.Shows("Favourite colour?"));

            // A typed Other answer drops the option clicked before it.
            Play.Do(answers.Skip(1).Take(4).ToArray());
            Assert.Equal("Magazine (other)", Filled(1));

            // A second click on a checkbox answer removes the pick.
            Play.Do(answers.Skip(5).Take(5).ToArray());
            // Fish is clicked twice and ends unpicked, leaving Cat and Dog.
            Assert.Equal("Cat, Dog", Filled(2));
            Assert.True(Play.Shows("Which languages do you speak?"));
        }

        [Fact]
        public void AnOptionClickedAfterTheOtherAnswerUnticksIt()
        {
            Play.Do("click Green", "click Other", "type TextField Magazine", "click Web");
            // Clicking Web after typing an Other answer turns the Other toggle off, so only Web is
            // kept.
            Assert.Equal("Other (off)", Play.Line("Other"));
            Play.Do("click Next");
            Assert.Equal("Web", Filled(1));
        }

        [Fact]
        public void AfterTheLastPanelTheAnswersArePostedAndAFreshFormIsShown()
        {
            Play.Do(answers);
            // The answer list stops on the last panel, so this extra Next sends the post.
            Play.Do("click Next");
            Play.Until(() => server.Responses.Count == 1);
            string[] entries = Questions.Select(q => q.Entree).ToArray();
            // For an Other pick the typed text, keyed with .other_option_response, comes before
            // the __other_option__ marker. Checkbox picks repeat the same entry key once per pick.
            Assert.Equal(new[]
            {
                entries[0] + "=Green",
                entries[1] + ".other_option_response=Magazine", entries[1] + "=__other_option__",
                entries[2] + "=Cat", entries[2] + "=Dog",
                entries[3] + "=Dutch", entries[3] + ".other_option_response=Frisian", entries[3] + "=__other_option__",
            }, server.Responses[0].Select(f => f.Key + "=" + f.Value));
            Assert.True(Play.Shows("Favourite colour?") && !Play.Shows("Which languages do you speak?"));
            // After the post the form starts over, so every question's picked answers are cleared.
            Assert.All(Questions, q => Assert.Empty(q.FilledAwnser));
        }
    }

    public class NoChoiceQuestionTests
    {
        [Fact]
        public void AFormWithNoChoiceQuestionShowsNoPanelAndPostsNothing()
        {
            // The form holds only a short-answer question, which has no choice type.
            string definition = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(definition, "{ \"id\": \"short\", \"questions\": [ { \"text\": \"Your name?\", \"kind\": \"shortAnswer\" } ] }");
            using var server = new FormsServer(definition, 0);
            SceneBuilder.Survey(server.ViewFormUrl);
            Play.Start();
            Play.Until(() => UIManager.Instance.currentData != null);
            // Half a second of frames gives a post time to arrive before the test checks that none
            // did.
            Play.Do("wait 0.5");
            Assert.Empty(server.Responses);
            // With no choice question, no panel is made.
            Assert.Empty(UIManager.Instance.UiPanels);
        }
    }

    public class PaternCheckerTests
    {
        [Fact]
        public async Task NoResponseAddressWithoutAViewformLinkForFacebook()
        {
            // Neither a viewform link alone nor a Facebook embed link alone yields a response
            // address.
            Assert.Null(await PaternChecker.GetGoogleLink("<meta content=\"https://example.test/forms/viewform?usp=sf_link\">"));
            Assert.Null(await PaternChecker.GetGoogleLink("<meta content=\"https://example.test/embed_facebook\">"));
        }

        /// <summary>
        /// The code after the quoted title chooses multiple choice (2) or checkboxes (4). An empty
        /// second option turns either into its Other kind, and code 0 or a missing code gives none.
        /// </summary>
        [Theory]
        [InlineData("null,2", "a", QuestionTypes.multipleChoice)]
        [InlineData("null,2", "", QuestionTypes.multipleChoiceOther)]
        [InlineData("null,4", "a", QuestionTypes.checkBoxes)]
        [InlineData("null,4", "", QuestionTypes.checkBoxesOther)]
        [InlineData("null,0", "", QuestionTypes.none)]
        [InlineData("no code", "a", QuestionTypes.none)]
        public void TheTypeCodeAndAnEmptyOptionGiveTheQuestionType(string element, string secondOption, QuestionTypes expected)
        {
            SurveyData data = UnityEngine.ScriptableObject.CreateInstance<SurveyData>();
            data.Questions.Add(new SurveyQuestion("entry.1"));
            data.Questions[0].Awnsers.Add(new SurveyAwnser("b", false));
            // The second option is flagged as Other only when its text is empty.
            data.Questions[0].Awnsers.Add(new SurveyAwnser(secondOption, secondOption == ""));
            Assert.Equal(expected, PaternChecker.ExtractQuestionType("&quot;Q&quot;," + element, data, 0));
        }
    }
}
