/*
 * Lists the agent's messages from HHT.Message.RetrieveAgentMessages, mapping each to a
 * SimpleListViewItem with its id and text. When there are none, a notification is shown instead,
 * and dismissing it closes the activity.
 */
using MobileLibrary;

using System;
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.Text.Method;

namespace iSalesDroid
{
    [Activity(Label = "Messages", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard | ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.StateHidden)]
    public class Messages : Activity
    {
        #region Views

        private ListView lvwMain { get; set; }

        #endregion

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            this.Title = this.Resources.GetString(Resource.String.messages);
            this.SetContentView(Resource.Layout.Messages);

            this.lvwMain = this.FindViewById<ListView>(Resource.Id.messagesListView);

            StartUp();
        }

        private void StartUp()
        {
            var messages = HHT.Message.RetrieveAgentMessages();

            // IdMessage.Value throws if any returned message has no id.
            if (messages.Any())
                lvwMain.Adapter = new SimpleListViewAdapter(this, messages.Select(k => new SimpleListViewItem { IdItem = k.IdMessage.Value, DsItem = k.DsMessage }).ToList());
            else
                Utils.NotificationShow(this, Resource.String.messagesNoMessages, Resource.String.alertDialogExitMessage, () => Finish());
        }
    }
}
