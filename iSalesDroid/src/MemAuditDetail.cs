/*
 * Runs the equipment audit screen for one piece of equipment. It collects a barcode, serial, logo,
 * model, problem, comment and remark flags and hands them back through static properties. StartUp
 * fills the model and logo lookups, then picks a setup path from IsRetrieveAudit, IdMem,
 * ReAuditing and DsBarcode. That path decides which problem choices exist and whether the serial
 * is typed or picked from assigned equipment. Each spinner shows a snapshot of a dictionary's
 * values, and a selected position is turned back into a key with ElementAt, so dictionary order
 * and list order must match. AddAuditDetail validates, writes the static outputs and finishes with
 * Result.Ok, while the back button marks the audit as cancelled.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MEM;
using MobileLibrary;

namespace iSalesDroid
{
	/// <summary>
	/// Listing orientation and keyboard changes keeps Android from recreating the activity on
	/// rotation, so OnCreate, StartUp and its event subscriptions run once per opening.
	/// </summary>
	[Activity(Label = "Equipment Audit", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard, WindowSoftInputMode = SoftInput.StateHidden)]
	public class MemAuditDetail : Activity
	{
		/// <summary>
		/// Each view property looks its view up on first use and caches it, so none may be read
		/// before SetContentView in OnCreate has inflated the layout.
		/// </summary>
		private EditText txtComment { get { return _txtComment ?? (_txtComment = FindViewById<EditText>(Resource.Id.tAuditDetail_dsComment)); } }
		private EditText _txtComment;

		private EditText txtBarcode { get { return _txtBarcode ?? (_txtBarcode = FindViewById<EditText>(Resource.Id.tAuditDetail_dsBarcode)); } }
		private EditText _txtBarcode;

		private EditText txtSerial { get { return _txtSerial ?? (_txtSerial = FindViewById<EditText>(Resource.Id.tAuditDetail_dsSerial)); } }
		private EditText _txtSerial;

		private LinearLayout llProblem { get { return _llProblem ?? (_llProblem = FindViewById<LinearLayout>(Resource.Id.llAuditDetail_idProblem)); } }
		private LinearLayout _llProblem;

		/// <summary>
		/// Maps problem ids to display text; key 0 is the blank choice, so a spinner position of 0
		/// means no problem was picked.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, string> Problems { get { return _problems ?? (_problems = new System.Collections.Generic.Dictionary<int, string>()); } }
		private System.Collections.Generic.Dictionary<int, string> _problems;

		/// <summary>
		/// The adapter copies the dictionary's values when first read, so later additions to
		/// Problems never reach the spinner; the serial, model and logo adapters behave the same
		/// way.
		/// </summary>
		private GenericSpinnerAdapter ProblemAdapter { get { return _problemAdapter ?? (_problemAdapter = new GenericSpinnerAdapter(this, Problems.Values.ToList())); } }
		private GenericSpinnerAdapter _problemAdapter;

		private Spinner spnProblem { get { return _spnProblem ?? (_spnProblem = FindViewById<Spinner>(Resource.Id.spnAuditDetail_idProblem)); } }
		private Spinner _spnProblem;

		/// <summary>
		/// Keys are IdMem values of assigned equipment, plus 0 for the blank choice and -1 for the
		/// entry that switches to typing a serial by hand.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, string> Serials { get { return _serials ?? (_serials = new System.Collections.Generic.Dictionary<int, string>()); } }
		private System.Collections.Generic.Dictionary<int, string> _serials;

		private GenericSpinnerAdapter SerialAdapter { get { return _serialAdapter ?? (_serialAdapter = new GenericSpinnerAdapter(this, Serials.Values.ToList())); } }
		private GenericSpinnerAdapter _serialAdapter;

		private Spinner spnSerial
		{
			get
			{
				// The ItemSelected handler is attached only once, when the spinner is first looked
				// up.
				if (_spnSerial == null)
				{
					_spnSerial = FindViewById<Spinner>(Resource.Id.spnAuditDetail_dsSerial);
					_spnSerial.ItemSelected += (sender, e) =>
					{
						txtSerial.Text = String.Empty;
						if (e.Position > -1)
						{
							// The key at the selected position decides the case: -1 hides the
							// spinner and shows the text box for a hand-typed serial, and 0
							// (blank) leaves the text empty. Any other key loads that equipment's
							// IdMem, logo and model and copies its serial into the text box, which
							// AddAuditDetail later matches against the inventory.
							var id = Serials.Keys.ElementAt(spnSerial.SelectedItemPosition);
							if (id == -1)
							{
								IdMem = null;
								spnSerial.Visibility = ViewStates.Gone;
								txtSerial.Visibility = ViewStates.Visible;
								txtSerial.Text = String.Empty;
								return;
							}
							if (id != 0)
							{
								// The item is found by serial text rather than by key, and First
								// throws if no inventory entry has that serial.
								var item = CustomerInventory.First(k => k.DsSerial == Serials[Serials.Keys.ElementAt(spnSerial.SelectedItemPosition)]);
								IdMem = item.IdMem;

								spnLogo.SetSelection(Logos.Keys.ToList().IndexOf(item.IdLogoType));
								spnModel.SetSelection(Models.Keys.ToList().IndexOf(item.IdModel));
								txtSerial.Text = item.DsSerial;
							}
						}
						else
							IdMem = null;
					};
				}
				return _spnSerial;
			}
		}
		private Spinner _spnSerial;

		private System.Collections.Generic.Dictionary<int, string> Models { get { return _models ?? (_models = new System.Collections.Generic.Dictionary<int, string>()); } }
		private System.Collections.Generic.Dictionary<int, string> _models;

		private GenericSpinnerAdapter ModelAdapter { get { return _modelAdapter ?? (_modelAdapter = new GenericSpinnerAdapter(this, Models.Values.ToList())); } }
		private GenericSpinnerAdapter _modelAdapter;

		private Spinner spnModel { get { return _spnModel ?? (_spnModel = FindViewById<Spinner>(Resource.Id.spnAuditDetail_idModel)); } }
		private Spinner _spnModel;

		private System.Collections.Generic.Dictionary<int, string> Logos { get { return _logos ?? (_logos = new System.Collections.Generic.Dictionary<int, string>()); } }
		private System.Collections.Generic.Dictionary<int, string> _logos;

		private GenericSpinnerAdapter LogoAdapter { get { return _logoAdapter ?? (_logoAdapter = new GenericSpinnerAdapter(this, Logos.Values.ToList())); } }
		private GenericSpinnerAdapter _logoAdapter;

		private Spinner spnLogo { get { return _spnLogo ?? (_spnLogo = FindViewById<Spinner>(Resource.Id.spnAuditDetail_idLogo)); } }
		private Spinner _spnLogo;

		private CheckBox chkRepairRequired { get { return _chkRepairRequired ?? (_chkRepairRequired = FindViewById<CheckBox>(Resource.Id.chkAuditDetail_isRepairRequired)); } }
		private CheckBox _chkRepairRequired;

		private CheckBox chkRoundoutRequired { get { return _chkRoundoutRequired ?? (_chkRoundoutRequired = FindViewById<CheckBox>(Resource.Id.chkAuditDetail_isRoundoutRequired)); } }
		private CheckBox _chkRoundoutRequired;

		private Button btnAddEquipment { get { return _btnAddEquipment ?? (_btnAddEquipment = FindViewById<Button>(Resource.Id.btnAuditDetail_addEquipment)); } }
		private Button _btnAddEquipment;

		/// <summary>
		/// Positions applied to the spinners at the end of StartUp; each setup path sets the ones
		/// it knows, and IndexOf yields -1 for a key missing from its dictionary.
		/// </summary>
		private int indexOfProblem { get; set; }

		private int indexOfSerial { get; set; }

		private int indexOfModel { get; set; }

		private int indexOfLogo { get; set; }

		private System.Collections.Generic.List<Model> allModels { get; set; }

		private System.Collections.Generic.List<LogoType> allLogos { get; set; }

		private System.Collections.Generic.List<AuditProblem> allProblems { get; set; }

		/// <summary>
		/// The static state from here on is read by StartUp and written by AddAuditDetail and the
		/// serial handler, so it outlives the activity instance and must be filled before the
		/// activity is created.
		/// </summary>
		public static System.Collections.Generic.List<MEM.CustomerInventory> CustomerInventory { get; set; }

		public static AuditDetail RetrievedAuditDetail { get; set; }

		#region Output from this Activity

		/// <summary>
		/// OperationDistCheckS5.DsBarcode
		/// </summary>
		public static string DsBarcode { get; set; }

		/// <summary>
		/// OperationDistCheckS5.DsSerial
		/// </summary>
		public static string DsSerial { get; set; }

		/// <summary>
		/// OperationDistCheckS5.DsComment
		/// </summary>
		public static string DsComment { get; set; }

		/// <summary>
		/// Both input and output: a non-null value on entry selects the swap/replacement setup for
		/// assigned equipment, and it is rewritten when a serial is matched to inventory.
		/// </summary>
		public static int? IdMem { get; set; }

		/// <summary>
		/// OperationDistCheckS5.IdProblem
		/// </summary>
		public static AuditProblems? IdProblem { get; set; }

		/// <summary>
		/// OperationDistCheckS5.IdLogoType
		/// </summary>
		public static short? IdLogoType { get; set; }

		/// <summary>
		/// OperationDistCheckS5.IdModel
		/// </summary>
		public static short? IdModel { get; set; }

		/// <summary>
		/// OperationDistCheckS5.MtRemark
		/// </summary>
		public static short? MtRemark { get; set; }

		/// <summary>
		/// True after the back button; AddAuditDetail sets it false before returning Result.Ok.
		/// </summary>
		public static bool IsCanceledByUser { get; set; }

		public static bool IsRetrieveAudit { get; set; }

		/// <summary>
		/// Set true by RetrieveAuditDetail and reset only by Clear; while true, AddAuditDetail
		/// skips problem and swap validation.
		/// </summary>
		public static bool ReAuditing { get; set; }

		#endregion Output from this Activity

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// Any exception from setup, such as First finding no matching lookup or inventory row,
			// is shown to the user with Finish passed as the callback.
			try
			{
				Title = Resources.GetString(Resource.String.MemAuditTitle);
				SetContentView(Resource.Layout.WELRERIO_MEM_AuditDetail);

				StartUp();
			}
			catch (Exception ex)
			{
				this.NotificationShow(ex.Message, Resource.Drawable.Failed, () => Finish());
			}
		}

		public override void OnBackPressed()
		{
			// Back returns without SetResult being called here, so this flag is what marks the
			// audit as abandoned.
			IsCanceledByUser = true;
			base.OnBackPressed();
		}

		/// <summary>
		/// Model and logo dictionaries are filled before the setup branches because those branches
		/// turn inventory ids into positions with IndexOf; Models.Add and Logos.Add throw on a
		/// duplicate id.
		/// </summary>
		private void StartUp()
		{
			indexOfProblem = 0;
			txtBarcode.Text = DsBarcode;

			allModels = Model.RetrieveAll();
			allLogos = LogoType.RetrieveAll();
			allProblems = AuditProblem.RetrieveAll();

			foreach (var item in allModels)
			{
				Models.Add(item.IdModel, item.DsModel);
			}

			foreach (var item in allLogos)
			{
				Logos.Add(item.IdLogoType, item.DsLogoType);
			}

			// A stored audit is shown for review. With no IdMem and no re-audit, a barcode leads
			// to inventory lookup and an empty barcode forces CodeNotFound. With IdMem set, the
			// swap/replacement problems are offered. With no IdMem while ReAuditing, no branch
			// runs and the problem list stays empty.
			if (IsRetrieveAudit)
				//initializes for retrieved mem audit
				RetrieveAuditDetail();
			else
				if (IdMem == null)
				{
					if (!ReAuditing)
						if (!String.IsNullOrEmpty(DsBarcode))
							//initializes for non-assigned equipment
							RetrieveEquipment();
						else
						{
							// Empty barcode: the only real choice is CodeNotFound at position 1,
							// and the spinner is disabled so it cannot be moved back to the blank
							// entry.
							Problems.Clear();
							Problems.Add(0, string.Empty);
							var codeNotFound = allProblems.First(e => e.IdProblem == MEM.AuditProblems.CodeNotFound.ToInt16());
							Problems.Add(codeNotFound.IdProblem, codeNotFound.DsProblem);
							indexOfProblem = 1;
							spnProblem.Enabled = false;
						}
				}
				else
					if (IdMem != null)
					{
						// First throws if IdMem is not in CustomerInventory, and OnCreate catches
						// that.
						var customerInventory = CustomerInventory.First(e => e.IdMem == IdMem.Value);
						indexOfLogo = Logos.Keys.ToList().IndexOf(customerInventory.IdLogoType);
						indexOfModel = Models.Keys.ToList().IndexOf(customerInventory.IdModel);
						txtSerial.Text = customerInventory.DsSerial;
						txtSerial.Visibility = ViewStates.Visible;
						spnSerial.Visibility = ViewStates.Gone;

						//initializes for swap/replacement for assigned equipment
						Problems.Clear();
						Problems.Add(0, string.Empty);
						Problems.Add(AuditProblems.BadSerial.ToInt16(), allProblems.First(e => e.IdProblem == AuditProblems.BadSerial.ToInt16()).DsProblem);
						Problems.Add(AuditProblems.BadLogo.ToInt16(), allProblems.First(e => e.IdProblem == AuditProblems.BadLogo.ToInt16()).DsProblem);
						Problems.Add(AuditProblems.MisMatch.ToInt16(), allProblems.First(e => e.IdProblem == AuditProblems.MisMatch.ToInt16()).DsProblem);
						llProblem.Visibility = ViewStates.Visible;
					}

			// Adapters are bound only here, after every branch has filled its dictionaries, since
			// each adapter snapshots its values when first read.
			spnProblem.Adapter = ProblemAdapter;
			spnSerial.Adapter = SerialAdapter;
			spnModel.Adapter = ModelAdapter;
			spnLogo.Adapter = LogoAdapter;

			spnProblem.SetSelection(indexOfProblem);
			spnLogo.SetSelection(indexOfLogo);
			spnModel.SetSelection(indexOfModel);
			spnSerial.SetSelection(indexOfSerial);

			btnAddEquipment.Click += (sender, e) => AddAuditDetail();
		}

		/// <summary>
		/// Builds the problem choices for a scanned barcode. For example, a barcode missing from
		/// inventory gives Problems = {0: blank, BarcodeNotFound, Swapped} with default Swapped at
		/// position 2. A barcode found in inventory leaves Problems empty, so no problem can be
		/// chosen and IdProblem comes back null.
		/// </summary>
		private void RetrieveEquipment()
		{
			var problems = new System.Collections.Generic.List<AuditProblem>();
			AuditProblems? defaultProblem = null;
			if (!String.IsNullOrEmpty(txtBarcode.Text.Trim()))
			{
				//barcode is not empty, check from customer inventory if barcode exists
				var inventoryItem = CustomerInventory.FirstOrDefault(e => e.DsBarcode == txtBarcode.Text.Trim());
				// Known barcode: model, logo, serial and IdMem come from the inventory row and no
				// problem is offered.
				if (inventoryItem != null)
				{
					//barcode exist, set out the setting for non problematic equipment					
					indexOfModel = Models.Keys.ToList().IndexOf(inventoryItem.IdModel);
					indexOfLogo = Logos.Keys.ToList().IndexOf(inventoryItem.IdLogoType);
					txtSerial.Text = inventoryItem.DsSerial;
					IdMem = inventoryItem.IdMem;
				}
				else //barcode does not exist in the customer inventory
				{
					llProblem.Visibility = ViewStates.Gone;
					problems.Add(allProblems.First(e => e.IdProblem == AuditProblems.BarcodeNotFound.ToInt16()));
					defaultProblem = AuditProblems.BarcodeNotFound;

					//retrieve equipment serials for future swapping
					FillAssignedEquipmentsSerials();
					if (Serials.Any())
					{
						//equipment serial are retrieved, where this serials can be use to swap
						problems.Add(allProblems.First(e => e.IdProblem == AuditProblems.Swapped.ToInt16()));
						// The -1 entry is added after the assigned serials so it appears last;
						// choosing it hands serial entry over to the text box.
						Serials.Add(-1, Resources.GetString(Resource.String.MemAuditOtherSerial));
						defaultProblem = AuditProblems.Swapped;

						txtSerial.Visibility = ViewStates.Gone;
						spnSerial.Visibility = ViewStates.Visible;
					}
				}
			}
			else
			{
				//barcode is empty, so default problem flag is CODE_NOT_FOUND
				llProblem.Visibility = ViewStates.Gone;
				problems.Add(allProblems.First(e => e.IdProblem == AuditProblems.CodeNotFound.ToInt16()));
				defaultProblem = AuditProblems.CodeNotFound;
			}

			Problems.Clear();
			//if problems is not empty, then add default empty problem
			if (problems.Any())
				Problems.Add(0, string.Empty);

			//fill problem list box
			foreach (var problem in problems)
				Problems.Add(problem.IdProblem, problem.DsProblem);

			//show/hide the problem box
			if (llProblem.Visibility == ViewStates.Visible)
				llProblem.Visibility = problems.Any() ? ViewStates.Visible : ViewStates.Gone;

			if (llProblem.Visibility == ViewStates.Visible && defaultProblem != null)
				indexOfProblem = Problems.Keys.ToList().IndexOf(((AuditProblems)defaultProblem).ToInt16());

			// The index is taken whenever a default exists, whatever the panel's visibility; with
			// no default it stays at the 0 set in StartUp.
			if (defaultProblem != null)
				indexOfProblem = Problems.Keys.ToList().IndexOf(((AuditProblems)defaultProblem).ToInt16());
		}

		/// <summary>
		/// Lists equipment with a non-zero IdRoute as swap candidates keyed by IdMem, after adding
		/// the blank entry at key 0; Add throws if an IdMem repeats or equals 0.
		/// </summary>
		private void FillAssignedEquipmentsSerials()
		{
			Serials.Clear();

			var serials = CustomerInventory.Where(e => e.IdRoute != 0).ToList();
			//add default empty serial
			Serials.Add(0, string.Empty);
			//fill list box
			foreach (var serial in serials)
				Serials.Add(serial.IdMem, serial.DsSerial);
		}

		/// <summary>
		/// Resets every static input and output except CustomerInventory, including ReAuditing,
		/// which nothing else clears; IdProblem becomes NotApplicable rather than null.
		/// </summary>
		public static void Clear()
		{
			DsBarcode = string.Empty;
			DsSerial = string.Empty;
			DsComment = string.Empty;
			IdMem = null;
			IdProblem = AuditProblems.NotApplicable;
			IdLogoType = null;
			IdModel = null;
			MtRemark = null;
			IsRetrieveAudit = false;
			RetrievedAuditDetail = null;
			ReAuditing = false;
			IsCanceledByUser = false;
		}

		/// <summary>
		/// This will initialize the stored audit detail
		/// </summary>
		private void RetrieveAuditDetail()
		{
			// Marking ReAuditing makes AddAuditDetail skip validation for this stored detail, and
			// it keeps StartUp's new-equipment branches from running on later openings until
			// Clear.
			ReAuditing = true;
			txtComment.Text = RetrievedAuditDetail.DsComment;
			txtBarcode.Text = RetrievedAuditDetail.DsBarcodeActual;
			txtSerial.Text = RetrievedAuditDetail.DsSerialActual;
			txtSerial.Enabled = false;
			txtSerial.Visibility = ViewStates.Visible;
			spnSerial.Visibility = ViewStates.Gone;

			if (RetrievedAuditDetail.IdLogoTypeActual != null)
				indexOfLogo = Logos.Keys.ToList().IndexOf(RetrievedAuditDetail.IdLogoTypeActual.Value);

			if (RetrievedAuditDetail.IdModelActual != null)
				indexOfModel = Models.Keys.ToList().IndexOf(RetrievedAuditDetail.IdModelActual.Value);

			if (RetrievedAuditDetail.IdProblem != null)
			{
				// Problems is still empty on this path, so the stored problem becomes its only
				// entry, at position 0; the id must exist in allProblems or First throws.
				if (!Problems.ContainsKey(RetrievedAuditDetail.IdProblem.Value))
				{
					var problem = allProblems.First(e => e.IdProblem == RetrievedAuditDetail.IdProblem.Value);
					Problems.Add(problem.IdProblem, problem.DsProblem);
				}

				indexOfProblem = Problems.Keys.ToList().IndexOf(RetrievedAuditDetail.IdProblem.Value);
			}

			if (RetrievedAuditDetail.MtRemark != null)
			{
				// Each checkbox reads one flag with a bitwise AND, so a remark holding
				// RepairRequired plus RoundOutRequired checks both; this decodes the sum
				// AddAuditDetail builds.
				chkRepairRequired.Checked = (RetrievedAuditDetail.MtRemark.Value & AuditRemarks.RepairRequired.ToInt16()) == (int)AuditRemarks.RepairRequired;
				chkRoundoutRequired.Checked = (RetrievedAuditDetail.MtRemark.Value & AuditRemarks.RoundOutRequired.ToInt16()) == (int)AuditRemarks.RoundOutRequired;
			}

			llProblem.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// Validates only when not re-auditing, then copies the screen into the static outputs; if
		/// any validation message exists, the activity stays open and shows them joined by
		/// newlines.
		/// </summary>
		private void AddAuditDetail()
		{
			var validation = new System.Collections.Generic.List<string>();
			bool forceClose = false;
			if (!ReAuditing)
			{
				// Swapped needs a real serial choice, and position 0 is the blank entry.
				if (Problems.Any())
					if (Problems.ElementAt(spnProblem.SelectedItemPosition).Key.ObjectToEnum<AuditProblems>() == AuditProblems.Swapped)
						//equipment swap, need to at least selection one equipment serial to be swapped
						if (spnSerial.SelectedItemPosition == 0)
							validation.Add(Resources.GetString(Resource.String.MemAuditSerialsError));

				//problem is required for list selection
				if (Problems.Any())
					if (Problems.ElementAt(spnProblem.SelectedItemPosition).Key == 0)
						validation.Add(Resources.GetString(Resource.String.MemAuditProblemRequired));

				if (!validation.Any())
					if (Problems.Any() && Problems.ElementAt(spnProblem.SelectedItemPosition).Key.ObjectToEnum<AuditProblems>() == AuditProblems.Swapped)
					{
						// txtSerial holds the serial copied in by the serial spinner or typed by
						// hand; only equipment with IdRoute above 0 may be swapped in.
						var inventory = CustomerInventory.Where(e => e.DsSerial == txtSerial.Text).ToList();
						if (inventory.Any())
						{
							if (inventory[0].IdRoute > 0)
							{
								IdMem = inventory[0].IdMem;
							}
							else
								validation.Add(Resources.GetString(Resource.String.MemAuditCodeSerialMismatch));
						}
						else
						{
							// No inventory match turns the audit into BarcodeNotFound, and the new
							// selection is what is read below when IdProblem is set.
							spnProblem.SetSelection(Problems.Keys.ToList().IndexOf(AuditProblems.BarcodeNotFound.ToInt32()));
						}
					}
			}

			if (!validation.Any())
			{
				// Position 0 in these spinners maps to null, and an empty problem list gives
				// position -1, which also maps to null.
				if (spnProblem.SelectedItemPosition > 0)
					IdProblem = Problems.ElementAt(spnProblem.SelectedItemPosition).Key.ObjectToEnum<AuditProblems>();
				else
					IdProblem = null;

				if (spnLogo.SelectedItemPosition > 0)
					IdLogoType = Logos.ElementAt(spnLogo.SelectedItemPosition).Key.ToInt16();
				else
					IdLogoType = null;

				if (spnModel.SelectedItemPosition > 0)
					IdModel = Models.ElementAt(spnModel.SelectedItemPosition).Key.ToInt16();
				else
					IdModel = null;

				// With the serial spinner shown, DsSerial is written only for a non-blank choice
				// and otherwise keeps its earlier value.
				if (spnSerial.Visibility == ViewStates.Visible)
				{
					if (spnSerial.SelectedItemPosition > 0)
						DsSerial = Serials[Serials.Keys.ElementAt(spnSerial.SelectedItemPosition)];
				}
				else
					DsSerial = txtSerial.Text;
				DsBarcode = txtBarcode.Text;
				DsComment = txtComment.Text;


				// Remark flags are summed, so checking both boxes gives RepairRequired +
				// RoundOutRequired; MtRemark is set only when the sum is positive, so two
				// unchecked boxes leave it as it was.
				var remarks = (short)0;
				if (chkRepairRequired.Checked)
					remarks += AuditRemarks.RepairRequired.ToInt16();

				if (chkRoundoutRequired.Checked)
					remarks += AuditRemarks.RoundOutRequired.ToInt16();

				if (remarks > 0)
					MtRemark = remarks;

				IsCanceledByUser = false;
				SetResult(Result.Ok);
				Finish();
			}
			else
				this.NotificationShow(String.Join("\n", validation), Resource.Drawable.Failed, () =>
				{
					if (forceClose)
					{
						IsCanceledByUser = true;
						SetResult(Result.Ok);
						Finish();
					}
				});
		}
	}
}
