/*
 * Drives the survey screens during a visit to customer 2001 and also calls
 * CUS.Functions.SurveySave directly with answers set in code by Answered. Each test first calls
 * Visiting or Downloaded, so the customer and its one seeded survey are in the database before
 * anything is opened or saved. Results are read back through Stored, which flattens the valid,
 * unsent answer rows into one comparable string, and through direct queries on SUR_SURVEY_DATA and
 * CUS_CUSTOMER.
 */
using System.Linq;
using Android.Host;
using Android.Views;
using Android.Widget;
using Xunit;

namespace iSalesDroid.Tests
{
	/// <summary>
	/// J21: the visit customer's surveys answered on the survey screens, saved, and sent with the upload.
	/// </summary>
	public class SurveyTests : DeviceTest
	{
		/// <summary>From Main during a visit to 2001: the seeded survey opened on its first question.</summary>
		static void OpenSurvey()
		{
			// Tile 3 is the Survey tile in the visit menu; the survey list's first row opens the
			// seeded survey.
			Device.Item("GrdMain", 3);
			Device.Item("lvwSurvey", 0);
		}

		/// <summary>The seeded survey's answers as the screen would set them: Fizz and Crunch, No, the number, the text.</summary>
		static SUR.Survey Answered(CUS.Customer customer, string number, string text)
		{
			// Single throws unless the customer has exactly one survey, which holds for 2001 but
			// not for 2002, which has none.
			var survey = customer.Surveys.Single();
			// Stored and the upload check only look at rows for customer 2001, so the survey
			// carries that id.
			survey.IdCustomer = customer.IdCustomer;
			var q = survey.Questions;
			// Choices 0 and 2 of the first question become "1:1" and "1:3" in Stored, and choice 1
			// of the second becomes "2:5".
			q[0].Answers[0].Selected = q[0].Answers[2].Selected = true;
			q[1].Answers[1].Selected = true;
			// The number and text questions start with no answer rows, so one is added to hold the
			// typed value. The number lands in the third field ("3::7:") and the text in the
			// fourth ("4:::first").
			q[2].Answers.Add(SUR.Answer.GetInstance());
			q[2].Answers[0].DsAnswer = number;
			q[3].Answers.Add(SUR.Answer.GetInstance());
			q[3].Answers[0].DsAnswer = text;
			return survey;
		}

		/// <summary>
		/// ifnull keeps every row at four colon-separated fields, and group_concat joins the rows
		/// with spaces in the form question:answer:number:text.
		/// </summary>
		static string Stored => (string)Scalar("select group_concat(ID_QUESTION || ':' || ifnull(ID_ANSWER, '') || ':' || ifnull(MT_ANSWER, '') || ':' || ifnull(DS_ANSWER, ''), ' ') from SUR_SURVEY_DATA where VALID = 1 and VR_FL_SENT = 0 and ID_CUSTOMER = 2001");

		[Fact]
		public void AnsweringEachKindSavesTheSurveyAndTicksIt()
		{
			Visiting(2001);

			OpenSurvey();
			Device.Item("lvwAnswers", 0);
			Device.Item("lvwAnswers", 2);
			Device.Seek("pbSurveyQuestion", 1);
			Device.Item("lvwAnswers", 1);
			Device.Seek("pbSurveyQuestion", 2);
			// The number field keeps only three of the five typed digits, and 123 is also what is
			// stored.
			Device.TypeText("txtAnswer", "12345");
			Assert.Contains("txtAnswer EditText \"123\"", Shown);
			Device.Seek("pbSurveyQuestion", 3);
			Device.TypeText("txtAnswer", "Clean");
			Device.Seek("pbSurveyQuestion", 4);
			Device.Tap("Button");
			Device.DialogAction("positive");
			Assert.Contains("The record is saved.", Shown);
			Device.DialogAction("positive");

			Assert.Equal("SurveyList", Screen);
			var list = Device.FindView<ListView>("lvwSurvey");
			// The row's image is the tick shown once the survey is answered.
			Assert.Equal(ViewStates.Visible, Device.Ui(() => list.Adapter.GetView(0, null, list).FindViewById(Resource.Id.mainItemImage).Visibility));
			Assert.Equal("1:1:: 1:3:: 2:5:: 3::123: 4:::Clean", Stored);
			Assert.Equal("1", Scalar("select DS_ANSWERED_SURVEY from CUS_CUSTOMER where ID_CUSTOMER = 2001"));

			// With the survey answered, the Visit tile now reports only the audit, not the
			// unanswered surveys as well.
			Device.Back();
			Device.Item("GrdMain", 0);
			Assert.Contains("message: \"The equipment audit is required.\"", Shown);
		}

		[Fact]
		public void SavingWithUnansweredQuestionsNamesThemAndStoresNothing()
		{
			Visiting(2001);
			OpenSurvey();
			Device.Seek("pbSurveyQuestion", 3);
			// Blank spaces count as no answer, so the remarks question is named along with the
			// others.
			Device.TypeText("txtAnswer", "   ");
			Device.Seek("pbSurveyQuestion", 4);

			Device.Tap("Button");
			Device.DialogAction("positive");
			Assert.Contains("message: \"Answer the question \"Is the cooler clean?\".\\nAnswer the question \"How many Fizz facings are there?\".\\nAnswer the question \"Remarks on the display\".\"", Shown);
			// The check fails before anything is written.
			Assert.Equal(0L, Scalar("select count(*) from SUR_SURVEY_DATA"));
		}

		[Fact]
		public void ACustomerWithoutSurveysIsToldSo()
		{
			Visiting(2002);

			Device.Item("GrdMain", 3);
			Assert.Contains("No survey is found for this customer.", Shown);
			Device.DialogAction("positive");

			Assert.Equal("Main", Screen);
		}

		[Fact]
		public void SavingAgainRetiresTheEarlierAnswersAndTheSurveyLeavesTheCustomersList()
		{
			Downloaded();
			var customer = CUS.Customer.GetInstance(2001);

			// The first save writes five rows: two for the first question and one for each of the
			// other three.
			var survey = Answered(customer, "7", "first");
			Assert.True(CUS.Functions.SurveySave(survey, customer));
			survey.Questions[2].Answers[0].DsAnswer = "8";
			survey.Questions[3].Answers[0].DsAnswer = "second";
			Assert.True(CUS.Functions.SurveySave(survey, customer));

			Assert.Equal("1:1:: 1:3:: 2:5:: 3::8: 4:::second", Stored);
			// The second save retires those five earlier rows by clearing VALID and setting
			// VR_FL_SENT. Only the second set stays valid and unsent.
			Assert.Equal(5L, Scalar("select count(*) from SUR_SURVEY_DATA where VALID = 0 and VR_FL_SENT = 1"));
			Assert.Empty(customer.Surveys);
			// Once saved, the survey is gone both from the customer object passed in and from a
			// fresh load.
			Assert.Empty(CUS.Customer.GetInstance(2001).Surveys);
		}

		[Fact]
		public void ANumericAnswerThatIsNoNumberRollsTheSaveBack()
		{
			Downloaded();
			var customer = CUS.Customer.GetInstance(2001);
			var survey = Answered(customer, "7a", "text");

			// "7a" is not a number, so the save fails. No row is left, not even for the other
			// questions.
			Assert.False(CUS.Functions.SurveySave(survey, customer));

			Assert.NotEmpty(survey.Errors);
			Assert.Equal(0L, Scalar("select count(*) from SUR_SURVEY_DATA"));
			Assert.Single(CUS.Customer.GetInstance(2001).Surveys);
		}

		[Fact]
		public void TheUploadSendsTheAnswersAndMarksThemSent()
		{
			Downloaded();
			var customer = CUS.Customer.GetInstance(2001);
			CUS.Functions.SurveySave(Answered(customer, "7", "text"), customer);

			Upload();

			Assert.Equal(0L, Scalar("select count(*) from SUR_SURVEY_DATA where VR_FL_SENT = 0"));
			// The back office receives the five rows tagged SUR, with the customer id as a
			// tilde-separated field.
			Assert.Equal(5L, BackOffice.Scalar("select count(*) from SRV_UPLOAD where DS_TAG = 'SUR' and DS_VALUES like '%~2001~%'"));
		}
	}
}
