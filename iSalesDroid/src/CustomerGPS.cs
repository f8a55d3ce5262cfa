using MobileLibrary;

using System;

using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;

namespace iSalesDroid
{
    /// <summary>
    /// Shows the coordinates recorded for the visit customer beside the position the device
    /// reports. Receive GPS takes the current position and, once confirmed, saves it as the
    /// customer's coordinates.
    /// </summary>
    [Activity(Label = "Customer GPS", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard | ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.StateHidden)]
    public class CustomerGPS : Activity
    {
        #region Views

        private TextView lblValue1 { get; set; }
        private TextView lblValue2 { get; set; }
        private Button btnReceiveGps { get; set; }

        #endregion

        private GPSTracker Tracker { get; set; }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            this.Title = this.Resources.GetString(Resource.String.CustomerGPS_Title);
            this.SetContentView(Resource.Layout.CustomerGPS);

            // lblValue1 holds the recorded coordinates, lblValue2 the ones received via satellite.
            this.lblValue1 = this.FindViewById<TextView>(Resource.Id.lblValue1);
            this.lblValue2 = this.FindViewById<TextView>(Resource.Id.lblValue2);
            this.btnReceiveGps = this.FindViewById<Button>(Resource.Id.btnReceiveGps);
            this.btnReceiveGps.Click += (sender, e) => ReceiveGps();

            this.Tracker = new GPSTracker(this);

            var customer = UIFacade.Visit.SelectedCustomer;
            this.lblValue1.Text = Coordinates(customer.MtLatitude, customer.MtLongitude);
            this.lblValue2.Text = this.Tracker.CanGetLocation ? Coordinates(this.Tracker.Latitude, this.Tracker.Longitude) : Coordinates(null, null);
        }

        protected override void OnDestroy()
        {
            this.Tracker.StopUsingGPS();
            base.OnDestroy();
        }

        /// <summary>
        /// With location off the user is sent to the settings; without a fix nothing is offered
        /// for saving, so a customer never gets 0/0 coordinates.
        /// </summary>
        private void ReceiveGps()
        {
            var location = this.Tracker.GetLocation();
            if (!this.Tracker.CanGetLocation)
            {
                this.Tracker.ShowSettingAlert();
                return;
            }
            if (location == null)
            {
                Utils.NotificationShow(this, Resource.String.Common_NoGpsConnection, Resource.String.Common_Warning);
                return;
            }

            var latitude = this.Tracker.Latitude;
            var longitude = this.Tracker.Longitude;
            this.lblValue2.Text = Coordinates(latitude, longitude);

            Utils.ConfirmShow(this, Resource.String.CustomerGPS_SaveConfirm, Resource.String.CustomerGPS_Title, () =>
            {
                var customer = UIFacade.Visit.SelectedCustomer;
                customer["MtLatitude"] = latitude;
                customer["MtLongitude"] = longitude;

                if (customer.Save())
                {
                    this.lblValue1.Text = Coordinates(latitude, longitude);
                    Utils.NotificationShow(this, Resource.String.CustomerGPS_Saved, Resource.String.CustomerGPS_Title, () => Finish());
                }
                else
                {
                    Utils.NotificationShow(this, customer.GetErrorText(), Resource.String.Common_Error);
                }
            });
        }

        /// <summary>
        /// Latitude first, e.g. "41.0082 / 28.9784"; "-" when there are none.
        /// </summary>
        private static string Coordinates(decimal? latitude, decimal? longitude)
        {
            if (!latitude.HasValue || !longitude.HasValue)
                return "-";

            return "{0} / {1}".With(latitude.Value, longitude.Value);
        }
    }
}
