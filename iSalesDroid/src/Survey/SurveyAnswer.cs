/*
 * Lets the user answer one customer survey, one question per horizontal pager screen, followed by
 * a last screen that holds the save button. CreatePages builds a page for each question and binds
 * its controls so that each click or text change writes straight into the SUR.Answer objects of
 * SelectedSurvey. The seek bar and the pager mirror each other: moving either one moves the other,
 * and each forward move warns if the question just left is unanswered. Saving asks for
 * confirmation, validates every question through Check, stores the survey for the visit's customer
 * and returns an Ok result to the caller.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Android.OS;
using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Content.PM;

using MobileLibrary;


using iSalesDroid.Adapters;

namespace iSalesDroid.Survey
{
    /// <summary>
    /// SurveyAnswer class, class which represents Survey Answer view of the application
    /// </summary>
    [Activity (Label = "Survey", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.Keyboard, WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustPan)]
    public class SurveyAnswer : Activity, SeekBar.IOnSeekBarChangeListener
	{
		#region Properties
		
		/// <summary>
		/// Messages collected by Check, one for each unanswered required question; SaveSurvey_Click
		/// replaces the list before each validation.
		/// </summary>
		private List<string> ErrorMessages 
		{ 
			get;
			set;
		}

		private LinearLayout PagerContainer 
		{ 
			get;
			set;
		}
		
		private SeekBar QuestionBar 
		{ 
			get;
			set;
		}
		
		private iSalesHorizontalPager QuestionPager 
		{
			get;
			set;
		}

		private Button SaveSurvey 
		{ 
			get;
			set;
		}

		private SUR.Survey SelectedSurvey 
		{ 
			get;
			set;
		}

		#endregion

		#region Inherited Events
		
		/// <summary>
		/// On screen record creation method
		/// </summary>
		/// <param name="bundle">Last View State</param>
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			this.Title = Resources.GetString(Resource.String.Survey);

			// A missing extra gives 0, and First throws when no customer survey has the requested
			// id.
			var IdSurvey = this.Intent.GetIntExtra("IdSurvey", 0);
			this.SelectedSurvey = UIFacade.CustomerSurveys.Where(e => e.IdSurvey == IdSurvey).First();

			//Load Form
			this.SetContentView (Resource.Layout.SurveyAnswer);

			//Init Controls	
			this.QuestionPager 			       = new iSalesHorizontalPager(this, this.WindowManager.DefaultDisplay);
			this.QuestionPager.ScreenChanged  += new ScreenChangedEventHandler(this.questionPager_ScreenChanged);
			this.QuestionBar 			       = FindViewById<SeekBar>(Resource.Id.pbSurveyQuestion);
			// The pager holds one screen per question plus the save screen, so a Max of
			// Questions.Count gives one position per screen: with 3 questions the seek bar runs 0
			// to 3, and 3 is the save page.
			this.QuestionBar.Max 		       = this.SelectedSurvey.Questions.Count;
			this.QuestionBar.SetOnSeekBarChangeListener(this);

			//Creates Survey Questions
			this.CreatePages ();

			this.PagerContainer = FindViewById<LinearLayout>(Resource.Id.pagerContainer);
			this.PagerContainer.AddView(this.QuestionPager);
			this.ErrorMessages  = new List<string>();
		}

		/// <summary>
		/// On Destroy mehtod, if You execute this method all Screen Controls will be removed from memory
		/// </summary>
        protected override void OnDestroy()
        {
			if (this.QuestionPager != null)
			{
				this.QuestionPager.Dispose ();
				this.QuestionPager = null;
			}

            base.OnDestroy();
        }

        #endregion

        /// <summary>
        /// Runs when the pager settles on a screen. It syncs the seek bar, then moves focus or
        /// hides the keyboard, then checks the question the user moved away from.
        /// </summary>
        private void questionPager_ScreenChanged(object sender, EventArgs e)
        {
			// The old value is kept to know which question was left. Setting Progress here also
			// raises OnProgressChanged, which asks the pager for the same screen.
			var LastValue         = QuestionBar.Progress;
			QuestionBar.Progress  = ((iSalesHorizontalPager)sender).CurrentScreen;

			if (QuestionBar.Progress < this.SelectedSurvey.Questions.Count)
			{
				var CurrentQuestion = this.SelectedSurvey.Questions [QuestionBar.Progress];

				// Text answers get focus on their EditText, found through the page tag set in
				// CreatePages. Other answer types and the save page close the soft keyboard.
				if (CurrentQuestion.IdAnswerType == SUR.AnswerTypes.Alpha || CurrentQuestion.IdAnswerType == SUR.AnswerTypes.Numeric)
				{
					var CurrentView = QuestionPager.FindViewWithTag (CurrentQuestion.IdQuestion);
					CurrentView.FindViewById<EditText> (Resource.Id.txtAnswer).RequestFocus ();
				}
				else
				{
					this.HideKeyboard (QuestionBar.ApplicationWindowToken);
				}
			}
			else
			{
				this.HideKeyboard(QuestionBar.ApplicationWindowToken);
			}

			// Only forward moves are checked, and only the screen at LastValue. Going from screen
			// 1 to 2 checks Questions[1], while jumping from 0 to 3 with the seek bar checks
			// Questions[0] alone. The second condition holds for every pager screen, since the
			// last index is Questions.Count.
			if (LastValue < QuestionBar.Progress && QuestionBar.Progress < this.SelectedSurvey.Questions.Count + 1)
			{
				var Item = this.SelectedSurvey.Questions [LastValue];

				if (Item.IdAnswerType == SUR.AnswerTypes.Radio)
				{
					// A failed check only shows a notification and the pager stays on the new
					// screen; Check repeats these tests for all questions before saving.
					if (!Item.Answers.Where (k => k.Selected).Any ())
					{
						Utils.NotificationShow (this, string.Format (Resources.GetString (Resource.String.SurveyNeedsQA), Item.DsQuestion), Resource.String.Registration);
						return;
					}
				}
				else if (Item.IdAnswerType == SUR.AnswerTypes.Alpha)
				{
					// Alpha answers made only of spaces count as empty, while the numeric test
					// below does not trim.
					if (string.IsNullOrEmpty (Item.Answers[0].DsAnswer.Trim()))
					{
						Utils.NotificationShow (this, string.Format (Resources.GetString (Resource.String.SurveyNeedsQA), Item.DsQuestion), Resource.String.Registration);
						return;
					}
				}
				else if (Item.IdAnswerType == SUR.AnswerTypes.Numeric)
				{
					if (string.IsNullOrEmpty (Item.Answers[0].DsAnswer))
					{
						Utils.NotificationShow (this, string.Format (Resources.GetString (Resource.String.SurveyNeedsQA), Item.DsQuestion), Resource.String.Registration);
						return;
					}
				}
			}
        }

		/// <summary>
		/// Builds the pages in the order of SelectedSurvey.Questions, so a screen index equals its
		/// question index, then appends the save page as the last screen. Each page's Tag holds the
		/// question id, which screen changes use to find its EditText.
		/// </summary>
		private void CreatePages()
		{
			foreach (var Item in this.SelectedSurvey.Questions)
			{

				var Page  = (LinearLayout) LayoutInflater.Inflate(Resource.Layout.SurveyAnswerContainer, null);
				var Inner = Page.FindViewById<LinearLayout>(Resource.Id.AnswerContainer);

				Page.FindViewById<TextView>(Resource.Id.txtQuestion).Text = Item.DsQuestion;
				Page.Tag = Item.IdQuestion.Value;

				switch (Item.IdAnswerType)
				{
					case SUR.AnswerTypes.Check:
						var lvwCheck = (ListView)LayoutInflater.Inflate (Resource.Layout.SurveyAnswerCheck, null);
						// Looks the question up again through the list's Tag and sets the clicked
						// answer's Selected from the row's check state, so a click changes only
						// that answer. Because e.Id is compared with IdAnswer, the adapter's item
						// ids must be the answer ids.
						lvwCheck.ItemClick += delegate(object sender, AdapterView.ItemClickEventArgs e) {
							
							var Selected = this.SelectedSurvey.Questions.Where(k => k.IdQuestion == lvwCheck.Tag.ToInt32()).First();
							foreach (SUR.Answer Answer in Selected.Answers)
							{
								if (Answer.IdAnswer == e.Id.ToInt32())
								{
									Answer.Selected = e.View.FindViewById<CheckedTextView>(Resource.Id.text1).Checked;
								}
							}
						
						};

						var lvwCheckSource = Item.Answers.Select(e => new GenericListEntry
						{
							IdEntry = e.IdAnswer,
							DsEntry = e.DsAnswer
						}).ToList();
							
						lvwCheck.Adapter = new SurveyAnswerAdapter(this, ChoiceMode.Multiple, lvwCheckSource);
						lvwCheck.Tag     = Item.IdQuestion.Value;
					
						Inner.AddView(lvwCheck);
						break;
					
					case SUR.AnswerTypes.Radio:
						var lvwRadio = (ListView)LayoutInflater.Inflate (Resource.Layout.SurveyAnswerRadio, null);
						// Single choice: the clicked answer becomes selected and every other
						// answer of the question is cleared, so at most one stays Selected.
						lvwRadio.ItemClick += delegate(object sender, AdapterView.ItemClickEventArgs e) {
							
							var Selected = this.SelectedSurvey.Questions.Where (k => k.IdQuestion == lvwRadio.Tag.ToInt32()).First ();
							foreach (SUR.Answer Answer in Selected.Answers)
							{
								if (Answer.IdAnswer == e.Id.ToInt32())
								{
									Answer.Selected = true;
								}
								else
								{
									Answer.Selected = false;
								}
							}

						};

						var lvwRadioSource = Item.Answers.Select(e => new GenericListEntry
						{
							IdEntry = e.IdAnswer,
							DsEntry = e.DsAnswer
						}).ToList();
							
						lvwRadio.Adapter = new SurveyAnswerAdapter(this, ChoiceMode.Single, lvwRadioSource);
						lvwRadio.Tag = Item.IdQuestion.Value;
						
						Inner.AddView(lvwRadio);
						break;
						
					case SUR.AnswerTypes.Numeric:
						var numeric = (EditText)LayoutInflater.Inflate (Resource.Layout.SurveyAnswerNumeric, null);
						numeric.Tag = Item.IdQuestion.Value;
						// Adds an answer object to hold the typed text. The TextChanged handler,
						// Check and the screen-change check all read Answers[0], which is this
						// object when the question had no answers before.
						Item.Answers.Add (SUR.Answer.GetInstance ());

						if (Item.MtLength.HasValue)
							numeric.SetFilters(new IInputFilter[]{ new InputFilterLengthFilter((int)Item.MtLength.Value) });

						// Each change copies the whole field text into the answer, so after every
						// edit the answer holds the field's current text.
						numeric.TextChanged += delegate 
						{
							this.SelectedSurvey.Questions.Where(k => k.IdQuestion == numeric.Tag.ToInt32()).First().Answers[0].DsAnswer = numeric.Text;
						};
						
						Inner.AddView(numeric);
						break;

					case SUR.AnswerTypes.Alpha:
						var alphaNumeric = (EditText)LayoutInflater.Inflate (Resource.Layout.SurveyAnswerAlpha, null);
						alphaNumeric.Tag = Item.IdQuestion.Value;
						
						if (Item.MtLength.HasValue)
							alphaNumeric.SetFilters(new IInputFilter[]{ new InputFilterLengthFilter((int)Item.MtLength.Value) });

						Item.Answers.Add (SUR.Answer.GetInstance ());
						alphaNumeric.TextChanged += delegate 
						{
							this.SelectedSurvey.Questions.Where(k => k.IdQuestion == alphaNumeric.Tag.ToInt32()).First().Answers[0].DsAnswer = alphaNumeric.Text;
						};
						
						Inner.AddView(alphaNumeric);
						break;
				}

				this.QuestionPager.AddView (Page);
			}

			//Save button creation
			this.SaveSurvey       = (Button) LayoutInflater.Inflate(Resource.Layout.Button, null);
			this.SaveSurvey.Click += new EventHandler (this.SaveSurvey_Click);

			var PageSave = (LinearLayout) LayoutInflater.Inflate(Resource.Layout.SurveyAnswerContainer, null);
			var InnerPageSave = PageSave.FindViewById<LinearLayout>(Resource.Id.AnswerContainer);
			InnerPageSave.AddView (this.SaveSurvey);

			this.QuestionPager.AddView (PageSave);

		}
		
		/// <summary>
		/// Validation and saving run only after the user confirms. ErrorMessages is emptied first
		/// so that messages from an earlier attempt are not shown again.
		/// </summary>
		private void SaveSurvey_Click(object sender, EventArgs e)
		{
			this.ErrorMessages = new List<string>();

			Utils.ConfirmShow(this, Resource.String.ConfirmRegistration, () => {
				if (this.Check()) 
				{
					this.Save();
				}
				else
				{
					Utils.NotificationShow(this, string.Join("\n", this.ErrorMessages), Resource.String.Registration);
				}
			});
		}

		/// <summary>
		/// Checks every question, not just the one left on a screen change, and collects one
		/// message per failure instead of stopping at the first. Check-type questions are never
		/// required, so they can be left with nothing selected.
		/// </summary>
		private bool Check()
		{
			var Result = true;

			foreach (var Item in this.SelectedSurvey.Questions)
			{
				if (Item.IdAnswerType == SUR.AnswerTypes.Radio && !Item.Answers.Where(e => e.Selected).Any())
				{
					this.ErrorMessages.Add(string.Format(Resources.GetString(Resource.String.SurveyNeedsAnswers), Item.DsQuestion));
					Result = false;
				}
				else if (Item.IdAnswerType == SUR.AnswerTypes.Alpha && string.IsNullOrEmpty (Item.Answers[0].DsAnswer.Trim()))
				{
					this.ErrorMessages.Add(string.Format(Resources.GetString(Resource.String.SurveyNeedsAnswers), Item.DsQuestion));
					Result = false;
				}
				else if (Item.IdAnswerType == SUR.AnswerTypes.Numeric && string.IsNullOrEmpty (Item.Answers[0].DsAnswer))
				{
					this.ErrorMessages.Add(string.Format(Resources.GetString(Resource.String.SurveyNeedsAnswers), Item.DsQuestion));
					Result = false;;
				}
			}
			
			return Result;
		}

		/// <summary>
		/// Ties the survey to the visit's customer before storing it. On success, the Ok result
		/// with ReturnData true lets the calling list mark the survey as answered; on failure, the
		/// survey's Errors are shown joined by commas.
		/// </summary>
		private void Save()
		{
			this.SelectedSurvey.IdCustomer = UIFacade.Visit.IdCustomer.Value;

			if (CUS.Functions.SurveySave (this.SelectedSurvey, UIFacade.Visit.SelectedCustomer))
			{
				Utils.NotificationShow(this, Resource.String.RegistrationSuccess, Resource.String.Registration2, () => {
					this.SetResult(Result.Ok, new Intent().PutExtra("ReturnData", true));
					this.Finish ();
				});
			}
			else
			{
				Utils.NotificationShow (this, string.Join(", ", this.SelectedSurvey.Errors), Resource.String.Registration);
			}
		}

		#region SeeBarListener Methods
		/// <summary>
		/// Moves the pager to the seek bar position, both for user drags and for the programmatic
		/// changes made in questionPager_ScreenChanged.
		/// </summary>
		public void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser)
		{
			this.QuestionPager.SetCurrentScreen (seekBar.Progress, true);
		}

		public void OnStartTrackingTouch(SeekBar seekBar)
		{
			//Do Nothing
		}

		public void OnStopTrackingTouch(SeekBar seekBar)
		{
			//Do Nothing
		}
		#endregion
	}
}
