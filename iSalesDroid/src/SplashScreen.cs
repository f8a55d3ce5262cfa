using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Android.OS;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;

using MobileLibrary;

namespace iSalesDroid
{
    /// <summary>
    /// SplashScreen class, class which occuppies the first main screen wich appears before Login
    /// </summary>
	[Activity (Label = "iSalesDroid", MainLauncher = true, Icon = "@drawable/iSales", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.Keyboard)]
    public class SplashScreen : Activity
    {
        #region Properties

        /// <summary>
        /// Progress Bar Control
        /// </summary>
        private ProgressBar _pbProcess;

        /// <summary>
        /// Simulated load timer
        /// </summary>
        private System.Timers.Timer _timer;

        /// <summary>
        /// Progress Bar working process
        /// </summary>
        private ProgressBar pbProcess
        {
            // The progress bar is looked up once, on first use, and cached; it is only valid after
            // SetContentView has run.
            get { return this._pbProcess ?? (this._pbProcess = FindViewById<ProgressBar>(Resource.Id.pbProcess)); }
        }

        #endregion

        #region Life Cycle

        /// <summary>
		/// On screen record creation method
		/// </summary>
		/// <param name="bundle">Last View State</param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Load Controls
            //
            this.RequestWindowFeature (WindowFeatures.IndeterminateProgress);
            // RequestWindowFeature must run before SetContentView, or Android throws when the
            // window feature is requested.
            this.SetContentView (Resource.Layout.Start);

            this.Window.SetFeatureDrawableResource(WindowFeatures.IndeterminateProgress, Resource.Drawable.ProgressBar);

            // Set Simulated Load Time
            //
            var Timer = new System.Timers.Timer(250);
            this._timer = Timer;
            // Elapsed runs on a timer thread, not the UI thread, and the timer is only stopped
            // in OnDestroy: every 250 ms adds 2, so the bar gains 8 per second whatever the real start-up
            // progress is.
            Timer.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) => {
                this.pbProcess.Progress += 2;
            };
            Timer.Start();

            // The callback runs from OnPostExecute on the UI thread; true opens Login and closes
            // the splash, false shows the error and exits the app once it is acknowledged.
            new StartUpTask(this, (succeeded, message) => {
                if (succeeded)
                {
                    this.Finish();
					StartActivity(new Intent(this, typeof(Login)));
                }
                else
                {
                    // On failure, message holds the text that RunInBackground stored in Result.
                    Utils.NotificationShow(this, message, Resource.String.Registration, () => this.ExitApplication());
                }
            }).Execute(this);
        }

        /// <summary>
        /// Does the back operation and close the application
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // The base call only finishes this activity; ExitApplication is called after it so the
            // whole app closes.
            this.ExitApplication();
        }

        /// <summary>
        /// Releases the simulated load timer
        /// </summary>
        protected override void OnDestroy()
        {
            if (this._timer != null)
            {
                this._timer.Stop();
                this._timer.Dispose();
                this._timer = null;
            }
            base.OnDestroy();
        }

        #endregion

        #region StartUp Task

        /// <summary>
        /// StartUpTask class, class which occuppies a Task for Background Initialization
        /// </summary>
        private class StartUpTask : AsyncTask<Context, int, bool>
        {
            /// <summary>
            /// Activity Context
            /// </summary>
            private Context Context { get; set; }

            /// <summary>
            /// Call Back to work into the thread
            /// </summary>
            private Action<bool, string> callBack { get; set; }

            /// <summary>
            /// Final Result of Process
            /// </summary>
            private KeyValuePair<bool, string> Result { get; set; }

            /// <summary>
            /// New instace of StartUpTask class
            /// </summary>
            /// <param name="_context"></param>
            public StartUpTask(Context _context, Action<bool, string> _callBack)
                : base()
            {
                // Data Assign
                //
                this.Context  = _context;
				this.callBack = _callBack;
                // Result starts as success, so it only turns false when a step below fails.
                this.Result   = new KeyValuePair<bool, string>(true, string.Empty);
            }

            /// <summary>
            /// Do the Task
            /// </summary>
            /// <param name="params">Parameters of Task</param>
            /// <returns>Result</returns>
            protected override bool RunInBackground(params Context[] @params)
            {
                // The storage folder is created under external storage; Mkdirs returns false both
                // on failure and when nothing was created.
                Java.IO.File ExternalStorage = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "iSalesDroidFiles");

                if (!ExternalStorage.Exists())
                {
                    try
                    {
                        if (!ExternalStorage.Mkdirs())
                        {
                            this.Result = new KeyValuePair<bool, string>(false, this.Context.Resources.GetString(Resource.String.ExternalStorageFail));
                        }
                    }
                    catch (Exception Exc)
                    {
                        // Any exception is reported through the same resource string, with the
                        // exception message passed as its format argument.
                        this.Result = new KeyValuePair<bool, string>(false, string.Format(this.Context.Resources.GetString(Resource.String.ExternalStorageFail), Exc.Message));
                    }
                }

                // The database is only created when the folder step succeeded, so the first
                // failure is the one reported.
                if (this.Result.Key)
                {
                    if (!SfaDbCreator.CreateDatabase())
                    {
                        this.Result = new KeyValuePair<bool, string>(false, string.Format(this.Context.Resources.GetString(Resource.String.LocalDBException), SfaDbCreator.ErrorMessage));
                    }
                }

                return this.Result.Key;
            }

            /// <summary>
            /// Pre execution process to be submitted to the task
            /// </summary>
            protected override void OnPreExecute()
            {
                base.OnPreExecute ();                
            }

            /// <summary>
            /// Post exceution process for the task
            /// </summary>
            /// <param name="result">Task Result</param>
            protected override void OnPostExecute(bool result)
            {
                base.OnPostExecute (result);

                if (this.callBack != null)
                {
                    // The callback reads Result rather than the result parameter, so the error
                    // message reaches it too.
                    this.callBack(this.Result.Key, this.Result.Value);
                }
            }
        }

        #endregion
    }
}
