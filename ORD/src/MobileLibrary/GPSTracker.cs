using Android.App;
using Android.Content;
using Android.OS;
using Android.Locations;
using Android.Views;
using Android.Content.PM;


namespace MobileLibrary
{
	/// <summary>
	/// The listener callbacks do nothing, so the stored location changes only when GetLocation
	/// runs.
	/// </summary>
	public class GPSTracker : Service, ILocationListener
	{
		public void OnLocationChanged(Location location)
		{
		}

		public void OnProviderDisabled(string provider)
		{
		}

		public void OnProviderEnabled(string provider)
		{
		}

		public void OnStatusChanged(string provider, Availability status, Bundle extras)
		{
		}

		public override IBinder OnBind(Intent intent)
		{
			return null;
		}

		#region Fields

		// context  
		private Context mContext { get; set; }
		// flag for GPS status  
		private bool IsGPSEnabled { get; set; }
		// flag for network status  
		private bool IsNetworkEnabled { get; set; }
		// flag for GPS status  
		public bool CanGetLocation { get; set; }

		private Location location { get; set; }

		// latitude  
		private double _latitude { get; set; }
		/// <summary>
		/// Falls back to the last cached value. It is 0 when no fix was ever obtained.
		/// </summary>
		public decimal Latitude { get { if (location != null) { _latitude = location.Latitude; } return _latitude.ToDecimal(); } }

		// longitude  
		private double _longitude { get; set; }
		public decimal Longitude { get { if (location != null) { _longitude = location.Longitude; } return _longitude.ToDecimal(); } }

		// Declaring a Location Manager  
		protected LocationManager locationManager { get; set; }

		#endregion

		// The minimum distance to change Updates in meters  
		private static long MIN_DISTANCE_CHANGE_FOR_UPDATES = 10; // 10 meters  

		// The minimum time between updates in milliseconds  
		private static long MIN_TIME_BW_UPDATES = 1000 * 60; // 1 minute  

		// Constructor
		private GPSTracker() { }

		/// <summary>
		/// Tries to fetch a position right away, so a new tracker already holds whatever last-known
		/// location exists.
		/// </summary>
		public GPSTracker(Context context)
		{
			this.mContext = context;
			GetLocation();
		}

		/// <summary>
		/// Returns the location  
		/// </summary>
		/// <returns></returns>
		public Location GetLocation()
		{
            // Any exception is swallowed, and the location held before the call is returned.
            try
            {
                locationManager = (LocationManager)mContext.GetSystemService(Context.LocationService);
                // getting GPS status  
                IsGPSEnabled = locationManager.IsProviderEnabled(LocationManager.GpsProvider);

                // getting network status  
                IsNetworkEnabled = locationManager.IsProviderEnabled(LocationManager.NetworkProvider);
                // Providers are consulted when either one is enabled. With both off,
                // CanGetLocation is left as it was and no updates are requested.
                if (IsGPSEnabled || IsNetworkEnabled)
                {
                    // GetLocation only ever sets this to true.
                    CanGetLocation = true;
                    if (IsNetworkEnabled)
                    {
                        // Updates are requested at most every 60000 ms and every 10 m.
                        locationManager.RequestLocationUpdates(LocationManager.NetworkProvider, MIN_TIME_BW_UPDATES, MIN_DISTANCE_CHANGE_FOR_UPDATES, this);

                        if (locationManager != null)
                        {
                            location = locationManager.GetLastKnownLocation(LocationManager.NetworkProvider);

                            if (location != null)
                            {
                                _latitude = location.Latitude;
                                _longitude = location.Longitude;
                            }
                        }
                    }

                    // if GPS Enabled get lat/long using GPS Services  
                    if (IsGPSEnabled)
                    {
                        // GPS is asked only when the network provider gave no last-known fix, so a
                        // network fix takes priority.
                        if (location == null)
                        {
                            locationManager.RequestLocationUpdates(LocationManager.GpsProvider, MIN_TIME_BW_UPDATES, MIN_DISTANCE_CHANGE_FOR_UPDATES, this);

                            if (locationManager != null)
                            {
                                location = locationManager.GetLastKnownLocation(LocationManager.GpsProvider);

                                if (location != null)
                                {
                                    _latitude = location.Latitude;
                                    _longitude = location.Longitude;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
			return location;
		}

		/// <summary>
		/// Stop using GPS listener  
		/// Calling this function will stop using GPS in your app  
		/// </summary>
		public void StopUsingGPS()
		{
			if (locationManager != null)
			{
				// Both providers were registered with this same listener, so one call removes
				// both.
				locationManager.RemoveUpdates(this);
			}
		}

		/// <summary>
		/// Function to show settings alert dialog  
		/// On pressing Settings button will lauch Settings Options  
		/// </summary>
		public void ShowSettingAlert()
		{
			using (AlertDialog alert = new AlertDialog.Builder(mContext)
				.SetTitle("GPS settings")
				.SetMessage("GPS is not enabled. Do you want to go to settings menu?")
				.SetPositiveButton("Settings", (s, e) =>
				{
					// Opens the system location-source settings screen.
					mContext.StartActivity(new Intent(Android.Provider.Settings.ActionLocationSourceSettings));
					(s as AlertDialog).DisposeDialog();
				})
				.SetNegativeButton("Cancel", (s, e) =>
				{
					(s as AlertDialog).DisposeDialog();
				})
				.Create())
			{
				alert.Show();
			}
		}


	}
}
