using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Widget;
using System.Collections.Generic;
using Android.Bluetooth;
using System.Diagnostics;
using Android.Content.PM;
using Android.Views;
using MobileLibrary;

namespace iSalesDroid
{
    /// <summary>
    /// Defines the printer settings screen
    /// </summary>
    [Activity(Label = "Printer Settings", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustPan, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation)]
    public class PrinterSettings : Activity
    {
        /// <summary>
        /// Defines the spinner for Invoice Printer
        /// </summary>
        private Spinner spnInvoicePrinter;

        /// <summary>
        /// Defines the spinner for Waybill Printer
        /// </summary>
        private Spinner spnWaybillPrinter;

        /// <summary>
        /// Defines the spinner for Report Printer
        /// </summary>
        private Spinner spnReportPrinter;

        /// <summary>
        /// Defines the spinner for Test Printer
        /// </summary>
        private Spinner spnTestPrinter;

        /// <summary>
        /// Defines the Label for Invoice Printer
        /// </summary>
        private TextView lblInvoicePrinter;

        /// <summary>
        /// Defines the Label for Waybill Printer
        /// </summary>
        private TextView lblWaybillPrinter;

        /// <summary>
        /// Defines the Label for Report Printer
        /// </summary>
        private TextView lblReportPrinter;

        /// <summary>
        /// Defines the Refresh Button
        /// </summary>
        private Button btnRefresh;

        /// <summary>
        /// Defines the Test Button
        /// </summary>
        private Button btnTestPrinter;

        /// <summary>
        /// Defines the Save Button
        /// </summary>
        private Button btnSave;

        /// <summary>
        /// Defines the BT device list
        /// </summary>
        private List<BluetoothDevice> PairedDeviceList;
        
        /// <summary>
        /// Called when [create].
        /// </summary>
        /// <param name="bundle">The bundle.</param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The layout must be set before InitializeControls, because FindViewById looks up
            // views in it.
            this.SetContentView(Resource.Layout.PrinterSettings);

            //Initialize and Subscribe controls
            InitializeControls();

            //Refresh paired device list and associate numerals with Spinners
            RefreshPairedDeviceList();
        }

        /// <summary>
        /// Initializes the controls on UI and subscribes to events.
        /// </summary>
        private void InitializeControls()
        {
            lblInvoicePrinter = FindViewById<TextView>(Resource.Id.PrinterSettings_lblInvoicePrinter);
            lblWaybillPrinter = FindViewById<TextView>(Resource.Id.PrinterSettings_lblWaybillPrinter);
            lblReportPrinter = FindViewById<TextView>(Resource.Id.PrinterSettings_lblReportPrinter);

            spnInvoicePrinter = FindViewById<Spinner>(Resource.Id.PrinterSettings_spnInvoicePrinter);
            spnWaybillPrinter = FindViewById<Spinner>(Resource.Id.PrinterSettings_spnWaybillPrinter);
            spnReportPrinter = FindViewById<Spinner>(Resource.Id.PrinterSettings_spnReportPrinter);
            spnTestPrinter = FindViewById<Spinner>(Resource.Id.PrinterSettings_spnTestPrinter);

            btnRefresh = FindViewById<Button>(Resource.Id.PrinterSettings_btnRefresh);
            btnSave = FindViewById<Button>(Resource.Id.iSales_btnSave);
            btnTestPrinter = FindViewById<Button>(Resource.Id.PrinterSettings_btnTestPrinter);

            //Assign event handler
            btnRefresh.Click += btnRefresh_Click;
            // Each handler only delegates, so the same logic can also run from OnCreate without a
            // click.
            btnTestPrinter.Click += btnTestPrinter_Click;
            btnSave.Click += btnSave_Click;

            // Each spinner's prompt reuses its label's text, so the selection dialog title matches
            // the label on screen.
            spnInvoicePrinter.Prompt = lblInvoicePrinter.Text;
            spnWaybillPrinter.Prompt = lblWaybillPrinter.Text;
            spnReportPrinter.Prompt = lblReportPrinter.Text;
            spnTestPrinter.Prompt = "Select printer for current test";
        }
        
        /// <summary>
        /// Handles the Click event of the btnTestPrinter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        void btnTestPrinter_Click(object sender, EventArgs e)
        {
            //Queue Test Data to selected Printer in Test Printer Selector
            TestPrinter();
        }

        /// <summary>
        /// Handles the Click event of the btnSave control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        void btnSave_Click(object sender, EventArgs e)
        {
            //Save Selected Printers to Associated Document Types
            Save();
        }

        /// <summary>
        /// Handles the Click event of the btnRefresh control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        void btnRefresh_Click(object sender, EventArgs e)
        {
            //Refresh BT Paired Device List and Associate to the Printer Selectors
            RefreshPairedDeviceList();
        }
        
        /// <summary>
        /// Refreshes the paired device list.
        /// </summary>
        private void RefreshPairedDeviceList()
        {
            try
            {
                //Get paired BT Device List
                PairedDeviceList = Utils.GetPairedDeviceList(this);

                GenericSpinnerAdapter listPrinterNameAdapter = null;

                // Index 0 becomes a null "[Not Set]" entry, so each spinner position maps directly
                // to the same index in PairedDeviceList. Save and TestPrinter rely on this and
                // read PairedDeviceList[SelectedItemPosition].
                if (PairedDeviceList != null && PairedDeviceList.Any())
                {
                    //Enable Save Button
                    btnSave.Enabled = true;

                    //Insert NoSelection item
                    PairedDeviceList.Insert(0, null);

                    //Get the Bluetooth name list 
                    listPrinterNameAdapter = new GenericSpinnerAdapter(this, PairedDeviceList.Select(d => (d == null) ? "[Not Set]" : d.Name).ToList());
                }
                else
                {
                    //Disable Save Button
                    btnSave.Enabled = false;

                    // With no adapter the spinners are empty, and Save stays disabled so no
                    // position is ever read from an empty list.
                    listPrinterNameAdapter = null;

                    Utils.NotificationShow(this, "Eşleşmiş bluetooth cihazı bulunamadı", Resource.Drawable.alert);
                }

                //Adapt the Bluetooth names to the Printer Selector Spinners
                spnInvoicePrinter.Adapter = listPrinterNameAdapter;
                // All four spinners share one adapter built from the same list, so position i
                // means the same device in every spinner.
                spnWaybillPrinter.Adapter = listPrinterNameAdapter;
                spnReportPrinter.Adapter = listPrinterNameAdapter;
                spnTestPrinter.Adapter = listPrinterNameAdapter;

                //Get Associated Printers from Database
                string selectedInvoicePrinterMacAddress = APP.Parameter.GetInstance("PRINTER_PORT_INVOICE").DsValue;
                string selectedWaybillPrinterMacAddress = APP.Parameter.GetInstance("PRINTER_PORT_WAYBILL").DsValue;
                string selectedReportPrinterMacAddress = APP.Parameter.GetInstance("PRINTER_PORT_REPORT").DsValue;

                //Select and Assign associated printers from database to the associated printer selectors
                for (int i = 0; i < PairedDeviceList.Count; i++)
                {
                    // Index 0 holds the null entry and is never matched, so a spinner is only
                    // moved off "[Not Set]" when a stored address matches a paired device.
                    BluetoothDevice device = PairedDeviceList[i];

                    //Check if the device is set to printer selectors
                    if (device != null)
                    {
                        // Addresses are compared ignoring case, and a blank or whitespace setting
                        // is skipped. That spinner then keeps its default position 0, the "[Not
                        // Set]" entry. If two paired devices share the stored address, the later
                        // index is selected.
                        if (!string.IsNullOrWhiteSpace(selectedInvoicePrinterMacAddress)
                            && selectedInvoicePrinterMacAddress.Equals(device.Address, StringComparison.InvariantCultureIgnoreCase))
                        {
                            spnInvoicePrinter.SetSelection(i);
                        }

                        if (!string.IsNullOrWhiteSpace(selectedWaybillPrinterMacAddress)
                            && selectedWaybillPrinterMacAddress.Equals(device.Address, StringComparison.InvariantCultureIgnoreCase))
                        {
                            spnWaybillPrinter.SetSelection(i);
                        }

                        if (!string.IsNullOrWhiteSpace(selectedReportPrinterMacAddress)
                            && selectedReportPrinterMacAddress.Equals(device.Address, StringComparison.InvariantCultureIgnoreCase))
                        {
                            spnReportPrinter.SetSelection(i);
                        }
                    }
                }

                //Update the Spinner UI
                if (listPrinterNameAdapter != null)
                {
                    // Refreshes the spinner views after the selections above have been applied to
                    // the new adapter.
                    listPrinterNameAdapter.NotifyDataSetChanged();
                }
            }
            catch (Exception ex)
            {
                // Clearing the list and disabling Save keeps stale devices from being matched
                // against spinner positions after a failed refresh.
                PairedDeviceList = null;

                btnSave.Enabled = false;

                Utils.NotificationShow(this, string.Format("An error occured while getting the bluetooth devices: {0}", ex.Message), Resource.Drawable.remove);
            }
        }
        
        /// <summary>
        /// Saves this instance.
        /// </summary>
        private void Save()
        {
            // Positions index PairedDeviceList because the shared adapter was built from it in the
            // same order. Position 0 yields null, meaning no printer for that document type.
            BluetoothDevice InvoiceDevice = PairedDeviceList[spnInvoicePrinter.SelectedItemPosition];
            BluetoothDevice WaybillDevice = PairedDeviceList[spnWaybillPrinter.SelectedItemPosition];
            BluetoothDevice ReportDevice = PairedDeviceList[spnReportPrinter.SelectedItemPosition];

            //Define Save Action
            Action SaveParameterAction = new Action(() => 
            {
                List<string> errors = new List<string>();

                APP.Parameter invoicePrinterParameter = APP.Parameter.GetInstance("PRINTER_PORT_INVOICE");
                // A null device is stored as an empty string, which RefreshPairedDeviceList treats
                // as not set.
                invoicePrinterParameter.DsValue = (InvoiceDevice == null) ? string.Empty : InvoiceDevice.Address;
                    // A failed save does not stop the remaining parameters from being saved. Its
                    // errors are collected and shown together afterwards.
                    if (!invoicePrinterParameter.Save()) errors.AddRange(invoicePrinterParameter.Errors); 

                APP.Parameter waybillPrinterParameter = APP.Parameter.GetInstance("PRINTER_PORT_WAYBILL");
                waybillPrinterParameter.DsValue = (WaybillDevice == null) ? string.Empty : WaybillDevice.Address;
                    if (!waybillPrinterParameter.Save()) errors.AddRange(waybillPrinterParameter.Errors); 

                APP.Parameter reportPrinterParameter = APP.Parameter.GetInstance("PRINTER_PORT_REPORT");
                reportPrinterParameter.DsValue = (ReportDevice == null) ? string.Empty : ReportDevice.Address;
                    if (!reportPrinterParameter.Save()) errors.AddRange(reportPrinterParameter.Errors);

                // A single notification reports either every collected error joined by commas or
                // the success message.
                if (errors.Any())
                {
                    Utils.NotificationShow(this, string.Format("Some errors occured while saving printers: {0}", string.Join(", ", errors)), Resource.Drawable.remove);
                }
                else
                {
                    Utils.NotificationShow(this, "Printers Saved", Resource.Drawable.information);
                }
            });

            //Ask for saving implicitly when document types are not associated to a printer
            if (InvoiceDevice == null || WaybillDevice == null || ReportDevice == null)
            {
                // Saving only runs if the user confirms. Declining leaves all three stored
                // printers unchanged, including those that were set.
                Utils.ConfirmShow(this, "Some document types not associated to any printer. Do you want to continue?", Resource.Drawable.alert, new Action(() => SaveParameterAction()));
            }
            else
            {
                // Every document type has a printer, so the values are saved without asking.
                SaveParameterAction();
            }
        }

        /// <summary>
        /// Tests the printer.
        /// </summary>
        private void TestPrinter()
        {
            //Check if a printer is selected to test
            if (spnTestPrinter.SelectedItemPosition == 0)
            {
                Utils.NotificationShow(this, "Please select the test printer", Resource.Drawable.alert);

                return;
            }

            // The loading indicator is shown before queuing. The finally block below hides it
            // whether printing succeeds or throws.
            Extension.LoadingShow(this, "Selected printer is being tested. Please wait...");

            //Queue the printer test
            Extension.InvoikeInQueue(this, (t) =>
            {
                Extension.InvokeWithinThread(this, new Action(() =>
                {
                    // The test spinner position is read when the queued action runs, not when the
                    // button was clicked.
                    try
                    {
                        //Print Test Data to the Selected Printer
                        BluetoothDevice selectedPrinter = PairedDeviceList[spnTestPrinter.SelectedItemPosition];

                        Utils.PrintTestData(selectedPrinter);
                    }
                    catch (Exception ex)
                    {
                        // Print failures are reported to the user instead of propagating out of
                        // the queued action.
                        Utils.NotificationShow(this, string.Format("An error occured while printing: {0}", ex.Message), Resource.Drawable.remove);
                    }
                    finally
                    {
                        Extension.LoadingHide(this);
                    }
                }));
            });
        }
    }
}
