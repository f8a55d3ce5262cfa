/*
 * Login screen that checks the entered agent id and password against stored parameters and opens
 * Main. It also offers clearing the stored user data. Each control property finds its view on
 * first access and caches it. When the database was just created, login skips the check entirely.
 * Clearing runs ClearUserInfoTask in the background and passes its result to ClearUserInfo, which
 * empties the form and sets the just-created flag, so the next login goes straight through.
 */
using System;
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using iSalesDroid.Adapters;
using MobileLibrary;
using ZXing.Mobile;

namespace iSalesDroid
{
	[Activity (Label = "iSalesDroid", Icon = "@drawable/iSales",
		ConfigurationChanges=Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.StateHidden)]
	public class Login : Activity
	{
		#region Controls
        /// <summary>
        /// Backing field for a lazily found view. Reads must happen after SetContentView, or
        /// FindViewById has no layout to search.
        /// </summary>
        EditText _txtPassword;
		private EditText txtPassword {
            get
            {
                if (_txtPassword == null) { _txtPassword = FindViewById<EditText>(Resource.Id.txtPassword); }
                return _txtPassword;
            }
        }

        EditText _txtUsername;
		private EditText txtUsername {
            get
            {
                if (_txtUsername == null) { _txtUsername = FindViewById<EditText>(Resource.Id.txtUsername); }
                return _txtUsername;
            }
        }

        Button _btnLogin;
		private Button btnLogin {
            get
            {
                if (_btnLogin == null) { _btnLogin = FindViewById<Button>(Resource.Id.btnLogin); }
                return _btnLogin;
            }
        }

        TextView _lblClearUserInfo;
		private TextView lblClearUserInfo {
            get
            {
                if (_lblClearUserInfo == null) { _lblClearUserInfo = FindViewById<TextView>(Resource.Id.lblClearUserInfo); }
                return _lblClearUserInfo;
            }
        }

        TextView _lblInformation;
		private TextView lblInformation {
            get
            {
                if (_lblInformation == null) { _lblInformation = FindViewById<TextView>(Resource.Id.lblInformation); }
                return _lblInformation;
            }
        }

        TableRow _trDelete;
		private TableRow trDelete {
            get
            {
                if (_trDelete == null) { _trDelete = FindViewById<TableRow>(Resource.Id.trDelete); }
                return _trDelete;
            }
        }
		#endregion

        protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

            // Create your application here
 			this.RequestWindowFeature(WindowFeatures.LeftIcon);  
        	this.SetContentView(Resource.Layout.Login);
        	this.Window.SetFeatureDrawableResource(WindowFeatures.LeftIcon, Resource.Drawable.iSales);

            StartUp();
		}

        /// <summary>
        /// Back runs the default behaviour and then exits the whole application.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            this.ExitApplication();
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            int idAgent;
            // A non-numeric username leaves Utils.SfaAgentId at its previous value, so the check
            // below compares that earlier id.
            if (int.TryParse(txtUsername.Text.Trim(), out idAgent))
            {
                Utils.SfaAgentId = txtUsername.Text.Trim().ToInt32();
            }
            Utils.SfaAgentPassword = txtPassword.Text;
            if (!UIFacade.DbJustCreated)
            {
                // Both values must match: the id against ID_AGENT's numeric value, and the
                // password exactly, case included, against DS_PASSWORD's text.
                if (Utils.SfaAgentId == APP.Parameter.GetInstance("ID_AGENT").MtValue.Value && Utils.SfaAgentPassword.Equals(APP.Parameter.GetInstance("DS_PASSWORD").DsValue))
                {
                    // Finishing first removes Login from the back stack, so Back in Main does not
                    // return here.
                    Finish();
                    StartActivity(new Intent(this, typeof(Main)));
                }
                else
                {
                    Utils.NotificationShow(this, Resource.String.msgLoginFail, Resource.Drawable.notification_error);
                }
            }
            else
            {
                // A freshly created database has no stored credentials to compare against, so any
                // input proceeds.
                Finish();
                StartActivity(new Intent(this, typeof(Main)));
            }
        }

        #region Privates
        private void StartUp()
        {
            this.lblInformation.Text = "Cyrivex Ltd, 2013\nVersion {0}".With(Utils.GetAppVersion(this));
            this.btnLogin.Click += btnLogin_Click;
			// The confirmation comes first. Only on confirm is a new task created and run, with
			// its result routed to ClearUserInfo.
			this.lblClearUserInfo.Click += (sender, e) => Utils.ConfirmShow(this, Resource.String.msgConfirmClearUserInfo, () => new ClearUserInfoTask(this, result => ClearUserInfo(result)).Execute(this));
            if (!UIFacade.DbJustCreated)
            {
                // With a debugger attached, both stored id and password are prefilled; otherwise
                // only the id is.
                if (Debugger.IsAttached)
                {
                    txtUsername.Text = APP.Parameter.GetInstance("ID_AGENT").MtValue.ToString();
                    txtPassword.Text = APP.Parameter.GetInstance("DS_PASSWORD").DsValue.ToString();
                }
                else
                {
                    txtUsername.Text = APP.Parameter.GetInstance("ID_AGENT").MtValue.ToString();
                }
            }
            // This reads APP.Parameter.IsDbJustCreated, which is a different flag from the
            // UIFacade.DbJustCreated checked above.
            this.trDelete.Visibility = APP.Parameter.IsDbJustCreated ? ViewStates.Gone : ViewStates.Visible;
        }

        private void ClearUserInfo(bool result)
        {
            if (result)
            {
                Utils.NotificationShow(this, Resource.String.msgClearUserInfoSuccessfuly, Resource.Drawable.notification_done);
                this.trDelete.Visibility = ViewStates.Gone;
                this.txtUsername.Text = string.Empty;
                this.txtPassword.Text = string.Empty;
				// This flag makes the next login skip the credential comparison.
				UIFacade.DbJustCreated = true;
            }
            else
            {
                this.trDelete.Visibility = ViewStates.Visible;
                // The error text from SfaDbCreator is filled into the resource string's format.
                Utils.NotificationShow(this, Resources.GetString(Resource.String.msgErrorClearingDatabase).With(SfaDbCreator.ErrorMessage), Resource.Drawable.notification_error);
            }
        }

		/// <summary>
		/// OnPreExecute and OnPostExecute run on the UI thread and RunInBackground on a worker
		/// thread. The activity is kept only to host the loading indicator.
		/// </summary>
		private class ClearUserInfoTask : AsyncTask<Context, int, bool>
		{
			private Activity Context { get; set; }
			private Action<bool> CallBack { get; set; }

			public ClearUserInfoTask(Activity _context, Action<bool> _callBack)
			{
				Context = _context;
				CallBack = _callBack;
			}

			protected override bool RunInBackground (params Context[] @params)
			{
				// The passed contexts are not used. The result is whatever the clearing reports.
				return SfaDbCreator.ClearExistingDatabase();
			}

			protected override void OnPreExecute ()
			{
				base.OnPreExecute ();

				Utils.LoadingShow(Context, Resource.String.msgClearingDatabase);
			}

			protected override void OnPostExecute (bool result)
			{
				base.OnPostExecute (result);

				Utils.LoadingHide();

				// A null callback is skipped, so the task also works without a listener.
				if (CallBack != null)
				{
					CallBack(result);
				}
			}
		}
		#endregion
	}
}
