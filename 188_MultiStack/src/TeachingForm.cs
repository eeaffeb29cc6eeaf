/*
 * Runs a modal wizard that teaches the plate transfer position between a stacker and a multimode
 * reader, driving both devices from page events and checkbox ticks. The chosen layout loads a
 * start position from config. The step buttons then move the reader transport, and xpos/ypos hold
 * the positions the reader reports back. Each page has a CanDisplay flag that is cleared as the
 * user advances, so earlier pages drop out of navigation, and CanChange handlers allow a forward
 * move only after its confirmation checkbox is ticked. On Finish the taught position plus an
 * offset is written to config, and on close both devices are disconnected.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using MultiStack.Properties;

namespace MultiStack
{
	public partial class TeachingForm : Form
	{
		/// <summary>
		/// Device handles are passed in by the caller; this form disconnects both of them when it
		/// closes.
		/// </summary>
		private MultimodeReader reader;
		private StakMax stacker;

		/// <summary>
		/// Initial value only; the layout radio handler replaces it with the layout's start X
		/// before any page uses it.
		/// </summary>
		private int xposManualFeed = 2900;
		private int xpos;
		private int ypos;
		/// <summary>
		/// Set only once the stacker-plate removal step on the final page has run; it decides which
		/// shutdown path FormClosed takes.
		/// </summary>
		private bool _deckCleared;
		private RuntimeConfig config;

		/// <summary>
		/// The designer leaves both layout radios unchecked, so setting IntegrationLayout here
		/// checks one of them and raises radioIntegrationLayout_CheckedChanged, which loads the
		/// start position and manual-feed X from config.
		/// </summary>
		public TeachingForm (MultimodeReader mr, StakMax scr, RuntimeConfig config)
		{
			InitializeComponent ();
			reader = mr;
			stacker = scr;
			this.config = config;

			if (!mr.SupportsInARowLayout)
			{
				IntegrationLayout = IntegrationLayout.SideBySide;
				radioInARowLayout.Enabled = false;
			}
			else {
				IntegrationLayout = config.Stacker.IntegrationLayout;
			}
		}

		/// <summary>
		/// Called from the radio handler, so the start X/Y are reloaded each time the layout
		/// changes.
		/// </summary>
		void GetConfigurationSettings()
		{
			if (IntegrationLayout == IntegrationLayout.InARow)
			{
				XPos = config.Reader.StartTeachingPosXInARow;
				YPos = config.Reader.StartTeachingPosYInARow;
			}
			else {
				XPos = config.Reader.StartTeachingPosXSideBySide;
				YPos = config.Reader.StartTeachingPosYSideBySide;
			}
		}

        public int XPos
		{
			get {
				return xpos;
			}
			set {
				xpos = value;
			}
		}

		public int YPos
		{
			get { return ypos; }
			set { ypos = value; }
		}

		/// <summary>
		/// Not stored anywhere: the value is read from the radio buttons, and any state other than
		/// side-by-side checked reads as InARow.
		/// </summary>
		public IntegrationLayout IntegrationLayout
		{
			get
			{
				return radioSideBySideLayout.Checked ? IntegrationLayout.SideBySide : IntegrationLayout.InARow;
			}
			set
			{
				if (value == IntegrationLayout.SideBySide)
					radioSideBySideLayout.Checked = true;
				else
					radioInARowLayout.Checked = true;
			}
		}
		/// <summary>
		/// Up lowers Y by the step size; for example ypos 500 with a step of 10 requests 490, and
		/// ypos becomes whatever position the reader returns. A busy reader makes the click a
		/// silent no-op.
		/// </summary>
		void btUp_Click (object sender, EventArgs e)
		{
			try {
				Trace.WriteLine ("Move Instrument transport back");
				if (reader.IsBusy)
				{
					return;
				}
				ypos = reader.MoveUpDownPlate (ypos - Increment);
				tbPosY.Text = ypos.ToString ();
			}
			catch (Exception ex) {
				MessageBox.Show (this, ex.Message);
			}
		}

		/// <summary>
		/// Down raises Y by the step size and stores the position the reader reports.
		/// </summary>
		void btDown_Click (object sender, EventArgs e)
		{
			try {
				Trace.WriteLine ("Move Instrument transport fort");
				if (reader.IsBusy)
				{
					return;
				}
				ypos = reader.MoveUpDownPlate (ypos + Increment);
				tbPosY.Text = ypos.ToString ();
			}
			catch (Exception ex) {
				MessageBox.Show (this, ex.Message);
			}
		}

		/// <summary>
		/// Left adds the step to X and Right subtracts it, so X grows toward the left. With xpos
		/// 1200 and a step of 5, Left requests 1205.
		/// </summary>
		void btLeft_Click (object sender, EventArgs e)
		{
			try {
				Trace.WriteLine ("Move Instrument transport left");
				if (reader.IsBusy)
				{
					return;
				}
				xpos = reader.MoveLeftRightPlate (xpos + Increment);
				tbPosX.Text = xpos.ToString ();
			}
			catch (Exception ex) {
				MessageBox.Show (this, ex.Message);
			}
		}

		void btRight_Click (object sender, EventArgs e)
		{
			try {
				Trace.WriteLine ("Move Instrument transport right");
				if (reader.IsBusy)
				{
					return;
				}
				xpos = reader.MoveLeftRightPlate (xpos - Increment);
				tbPosX.Text = xpos.ToString ();
			}
			catch (Exception ex) {
				MessageBox.Show (this, ex.Message);
			}
		}

		/// <summary>
		/// If the deck was cleared, the devices are only disconnected. Otherwise the user is told
		/// they will be initialised, and each device is reset before it is disconnected.
		/// </summary>
		void TeachingForm_FormClosed (object sender, FormClosedEventArgs e)
		{
			if (_deckCleared)
			{
				// disconnect stacker
				stacker.Disconnect ();

				// lock cartridge transport and disconnect reader
				reader.LockCartridgeTransport ();
				reader.Disconnect ();
			}
			else {
				MessageBox.Show (this, Resource.TectForm_StackeradnReaderInitialized);

				InitAndDisconnectStacker ();
				InitAndDisconnectReader ();
			}

		}

		/// <summary>
		/// The finally block disconnects the reader even when loading or locking throws; the error
		/// is only shown.
		/// </summary>
		private void InitAndDisconnectReader ()
		{
			try {
				reader.LoadPlate ();
				reader.LockCartridgeTransport ();
			}
			catch  (Exception ex)
			{
				MessageBox.Show (this, ex.Message);
			}
			finally {
				reader.Disconnect ();
			}

		}

		/// <summary>
		/// The stacker is disconnected in finally, whether or not Init succeeds.
		/// </summary>
		private void InitAndDisconnectStacker ()
		{
			try {
				stacker.Init ();
			}
			catch (Exception ex) {
				MessageBox.Show (this, ex.Message);
			}
			finally {
				stacker.Disconnect ();
			}
		}

		/// <summary>
		/// The track bar's range is 1 to 100, so each move is between 1 and 100 units.
		/// </summary>
		int Increment
		{
			get { return trackBarSteps.Value; }
		}

		void btnOK_Click (object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close ();
		}

		/// <summary>
		/// Keeps the label in step with the slider value via the formatted resource string.
		/// </summary>
		void trackBarSteps_Scroll (object sender, EventArgs e)
		{
			lbStepsMove.Text = string.Format (Resource.Teachingform_Movement, trackBarSteps.Value);
		}

		/// <summary>
		/// The preparation page is hidden before the stacker moves, so it cannot be revisited. The
		/// button is disabled and the confirmation checkbox shown only when the move succeeds,
		/// which leaves a failed move open to retry.
		/// </summary>
		void btnMoveStackerArm_Click (object sender, EventArgs e)
		{
			SetCursor (true);

			wpPreparationCanDisplay = false;

			try {
				stacker.GetPlateAndMoveToTransferPosition ();
				btnMoveStackerArm.Enabled = false;

				checkBoxArmHeightOK.Visible = true;
			}
			catch (Exception ex) {
				MessageBox.Show (ex.Message);
			}
			finally {
				SetCursor (false);
			}
		}

		/// <summary>
		/// EjectReader handles its own errors, so the button is disabled and the checkbox revealed
		/// even if the eject failed.
		/// </summary>
		void btReaderEject_Click (object sender, EventArgs e)
		{
			wpStackerArmCanDisplay = false;
			EjectReader (false, true);
			btReaderEject.Enabled = false;
			checkBoxReaderPlatePlaced.Visible = true;

		}

		/// <summary>
		/// In manual-feed mode X comes from a local copy of xposManualFeed, so xpos keeps its
		/// value, but ypos is passed by reference and may be updated. Otherwise both taught
		/// coordinates are updated by the reader and shown.
		/// </summary>
		void EjectReader (bool locked, bool manualFeedPos)
		{
			SetCursor (true);
			try {
				if (manualFeedPos)
				{
					int x = xposManualFeed; // set transport in a save position.
					reader.EjectPlate (ref x, ref ypos, locked);
				}
				else {
					reader.EjectPlate (ref xpos, ref ypos, locked);
					tbPosX.Text = xpos.ToString ();
					tbPosY.Text = ypos.ToString ();
				}

			}
			catch (Exception ex) {
				MessageBox.Show (this, ex.Message);
			}
			finally {
				SetCursor (false);
			}
		}

		/// <summary>
		/// Going back follows the Back button state. A forward move is accepted only when
		/// e.CurrentPage is the stacker-arm page and both preparation boxes are ticked.
		/// </summary>
		bool wpPreparation_CanChange (object sender, Nordanix.Controls.PageChangeEventArgs e)
		{
			if (e.GoingBack)
			{
				return multiWizard1.BackEnabled;
			}

			if (e.CurrentPage != wpStackerArm)
			{
				return false;
			}

			if (checkBoxTeachPlateAvail.Checked && checkBoxStackerClear.Checked)
				return true;

			MessageBox.Show (this, Resource.Teachingform_CheckBeforeMoveToNextpage);
			return false;
		}

		/// <summary>
		/// No backward moves; a forward move needs e.CurrentPage to be the positioning page and the
		/// plate-placed box ticked.
		/// </summary>
		bool wpReaderEject_CanChange (object sender, Nordanix.Controls.PageChangeEventArgs e)
		{
			if (e.GoingBack)
			{
				return false;
			}

			if (e.CurrentPage != wpReaderPos)
			{
				return false;
			}

			if (checkBoxReaderPlatePlaced.Checked)
				return true;

			MessageBox.Show (this, Resource.Teachingform_CheckBeforeMoveToNextpage);
			return false;
		}

		void wpReaderEject_CanDisplay (object sender, Nordanix.Controls.CanDisplayEventArgs e)
		{
			e.CanDisplay = wpReaderEjectCanDisplay;
		}

		void wpStackerArm_CanDisplay (object sender, Nordanix.Controls.CanDisplayEventArgs e)
		{
			e.CanDisplay = wpStackerArmCanDisplay;
		}

		/// <summary>
		/// The checkbox is disabled and repainted before the blocking device calls, so it cannot be
		/// toggled again. The plate is loaded, then ejected locked at the taught X/Y, and Next is
		/// enabled only if neither call throws.
		/// </summary>
		void checkBoxReaderPlatePlaced_CheckedChanged (object sender, EventArgs e)
		{
			if (checkBoxReaderPlatePlaced.Checked)
			{
				checkBoxReaderPlatePlaced.Enabled = false;
				checkBoxReaderPlatePlaced.Refresh ();
				SetCursor (true);
				try {
					reader.LoadPlate ();
					EjectReader (true, false);
					multiWizard1.NextEnabled = true;
				}
				catch (Exception ex) {
					MessageBox.Show (this, ex.Message);
				}
				finally {
					SetCursor (false);
				}
			}
		}

		void wpReaderPos_CanDisplay (object sender, Nordanix.Controls.CanDisplayEventArgs e)
		{
			e.CanDisplay = wpReaderPosCanDisplay;
		}

		/// <summary>
		/// The final page may be shown from the transfer-test page once the test is done, or while
		/// it is already the active page.
		/// </summary>
		void wpDone_CanDisplay (object sender, Nordanix.Controls.CanDisplayEventArgs e)
		{
			if ((multiWizard1.ActivePage == wpTransferTest && testTransferDone) || multiWizard1.ActivePage == wpDone)
			{
				e.CanDisplay = true;
			}
			else {
				e.CanDisplay = false;
			}

		}

		/// <summary>
		/// Stacker Init runs only when the box is ticked; on success Next is enabled and the layout
		/// page is removed from navigation. A failed Init leaves Next disabled.
		/// </summary>
		void checkBoxStackerClear_CheckedChanged (object sender, EventArgs e)
		{
			if (checkBoxStackerClear.Checked)
			{
				checkBoxStackerClear.Refresh ();
				try {
					SetCursor (true);

					stacker.Init ();

					multiWizard1.NextEnabled = true;
					multiWizard1.BackEnabled = false;
					wpDeckLayoutCanDisplay = false;

				}
				catch (Exception ex) {
					MessageBox.Show (this, ex.Message);
				}
				finally {
					SetCursor (false);
				}
			}
		}

		void SetCursor (bool busy)
		{
			Cursor = busy ? Cursors.WaitCursor : Cursors.Default;
		}

		/// <summary>
		/// Closes with Cancel only after the user confirms with Yes.
		/// </summary>
		void multiWizard1_CancelClick (object sender, EventArgs e)
		{
			if (MessageBox.Show (
				this,
				Resource.Teachingform_AreYouSureToCancel, "", MessageBoxButtons.YesNo
			) == DialogResult.Yes)
			{
				this.DialogResult = DialogResult.Cancel;
				this.Close ();
			}
		}

		/// <summary>
		/// Like the flags below, starts true and is only ever set to false, so a page, once hidden,
		/// stays hidden for the life of the form.
		/// </summary>
		private bool wpDeckLayoutCanDisplay = true;

		void wpPreparation_CanDisplay (object sender, Nordanix.Controls.CanDisplayEventArgs e)
		{
			e.CanDisplay = wpPreparationCanDisplay;
		}

		private bool wpPreparationCanDisplay = true;
		private bool wpStackerArmCanDisplay = true;
		private bool wpReaderEjectCanDisplay = true;
		private bool wpReaderPosCanDisplay = true;
		private bool wpTransferTestCanDisplay = true;
		/// <summary>
		/// Set after the try block in checkBoxTransferTestDone_CheckedChanged, so it becomes true
		/// even when the safe-position move throws.
		/// </summary>
		private bool testTransferDone;

		/// <summary>
		/// Every wizard button is disabled here; Next comes back only through the cartridge-lock
		/// checkbox.
		/// </summary>
		void wpDone_PageDisplayed (object sender, EventArgs e)
		{
			multiWizard1.BackEnabled = false;
			multiWizard1.NextEnabled = false;
			multiWizard1.CancelEnabled = false;
			wpTransferTestCanDisplay = false;
		}

		/// <summary>
		/// Focus goes to a button on the page so its key handling applies. Hiding the eject page
		/// stops a return to it.
		/// </summary>
		void wpReaderPos_PageDisplayed (object sender, EventArgs e)
		{
			btLeft.Focus ();
			multiWizard1.BackEnabled = false;
			multiWizard1.NextEnabled = true;
			wpReaderEjectCanDisplay = false;
		}

		/// <summary>
		/// Stores the reported position plus the offset for the layout and transport type, e.g.
		/// XPos 1200 with offset 15 gives TransferPosX 1215.
		/// </summary>
		void multiWizard1_Finish (object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			int xOffset, yOffset;
			GetTransportOffsets (out xOffset, out yOffset);
			StoreConfigSettings (xOffset, yOffset);
			Close ();
		}

		/// <summary>
		/// Both offsets start at 0, so if reading the transport type throws, the error is shown and
		/// the taught position is stored unchanged.
		/// </summary>
		private void GetTransportOffsets (out int xoff, out int yoff)
		{
			xoff = yoff = 0;
			try {

				if (reader.IsNewTransport)
				{
					if (IntegrationLayout == IntegrationLayout.SideBySide)
					{
						xoff = config.Reader.TransPosOffsetXSideBySideNew;
						yoff = config.Reader.TransPosOffsetYSideBySideNew;
					}
					else {
						xoff = config.Reader.TransPosOffsetXInARowNew;
						yoff = config.Reader.TransPosOffsetYInARowNew;
					}
				}
				else if (IntegrationLayout == IntegrationLayout.SideBySide)
				{
					xoff = config.Reader.TransPosOffsetXSideBySideOld;
					yoff = config.Reader.TransPosOffsetYSideBySideOld;
				}
				else {
					xoff = config.Reader.TransPosOffsetXInARowOld;
					yoff = config.Reader.TransPosOffsetYInARowOld;
				}

			}
			catch (Exception ex) {
				MessageBox.Show (this, ex.Message, Resource.Teachingform_CheckingTransport);
			}
		}

		void StoreConfigSettings (int xOffset, int yOffset)
		{
			config.Reader.TransferPosX = XPos + xOffset;
			config.Reader.TransferPosY = YPos + yOffset;
			config.Reader.HasBeenTeached = true;
			config.Stacker.IntegrationLayout = IntegrationLayout;
		}

		/// <summary>
		/// Two separate try blocks let stacker Init and Disconnect run even when the reader load
		/// fails. _deckCleared is set in every case, so FormClosed then only disconnects the
		/// devices.
		/// </summary>
		void chkRemoveStackerPlate_CheckedChanged (object sender, EventArgs e)
		{
			if (!chkRemoveStackerPlate.Checked)
				return;

			chkRemoveInstrumentPlate.Enabled = false;
			SetCursor (true);
			try {
				Trace.WriteLine ("Reader LoadPlate and disconnect");
				reader.LoadPlate ();
				chkRemoveStackerPlate.Enabled = false;
			}
			catch (Exception ex) {
				MessageBox.Show (this, ex.Message);
			}
			try {
				Trace.WriteLine ("Stacker Init");
				stacker.Init ();
				stacker.Disconnect ();
			}
			catch (Exception ex1) {
				MessageBox.Show (this, ex1.Message);

			}
			finally {
				SetCursor (false);
			}

			chkInformAboutCartridgeLocks.Visible = true;
			_deckCleared = true;
		}

		/// <summary>
		/// Loads the plate and then ejects at the taught X/Y. The drop button appears even if these
		/// calls failed, though the box stays enabled then.
		/// </summary>
		void chkRemoveInstrumentPlate_CheckedChanged (object sender, EventArgs e)
		{
			if (!chkRemoveInstrumentPlate.Checked)
				return;

			SetCursor (true);
			try {
				reader.LoadPlate ();
				EjectReader (false, false);
				chkRemoveInstrumentPlate.Enabled = false;

			}
			catch (Exception ex) {
				MessageBox.Show (this, ex.Message);
			}
			finally {
				SetCursor (false);
			}
			btnDropPlate.Visible = true;
		}

		/// <summary>
		/// The page has KeyPreview set, so these four characters reach the page and each calls the
		/// matching step handler with null event args.
		/// </summary>
		void wpReaderPos_KeyPress (object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '%')
			{
				btLeft_Click (btLeft, null);
			}
			if (e.KeyChar == '\'')
			{
				btRight_Click (btRight, null);
			}
			if (e.KeyChar == '&')
			{
				btUp_Click (btUp, null);
			}
			if (e.KeyChar == '(')
			{
				btDown_Click (btDown, null);
			}

		}

		/// <summary>
		/// Forward only, to the reader-eject page, and only once the arm height has been confirmed.
		/// </summary>
		bool wpStackerArm_CanChange (object sender, Nordanix.Controls.PageChangeEventArgs e)
		{
			if (e.GoingBack)
			{
				return false;
			}

			if (e.CurrentPage != wpReaderEject)
			{
				return false;
			}

			if (checkBoxArmHeightOK.Checked)
				return true;

			MessageBox.Show (this, Resource.Teachingform_MakeSureAllActionsBeforeProceed);
			return false;
		}

		/// <summary>
		/// DoEvents lets the form repaint after the message box closes, before the blocking stacker
		/// call.
		/// </summary>
		void btnDropPlate_Click (object sender, EventArgs e)
		{
			MessageBox.Show (this, Resource.TeachingForm_StackerPositionedProperly);
			Application.DoEvents ();

			SetCursor (true);
			try {
				stacker.PlacePlateFromTransferPositionToReader ();
				btnDropPlate.Enabled = false;
				checkBoxTransferTestDone.Visible = true;
			}
			catch (Exception ex) {
				MessageBox.Show (this, ex.Message);
			}
			finally {
				SetCursor (false);
			}
		}

		void wpTransferTest_CanDisplay (object sender, Nordanix.Controls.CanDisplayEventArgs e)
		{
			e.CanDisplay = wpTransferTestCanDisplay;
		}

		/// <summary>
		/// Hides the positioning page, reloads the plate and ejects it at the manual-feed X so the
		/// stacker can reach it. Back is turned off only on success.
		/// </summary>
		void checkBoxReaderUnlockPlate_CheckedChanged (object sender, EventArgs e)
		{
			if (!checkBoxReaderUnlockPlate.Checked)
				return;

			wpReaderPosCanDisplay = false;
			SetCursor (true);
			try {
				reader.LoadPlate ();
				EjectReader (false, true);
				checkBoxReaderUnlockPlate.Enabled = false;
				chkRemoveInstrumentPlate.Visible = true;
				multiWizard1.BackEnabled = false;

			}
			catch (Exception ex) {
				MessageBox.Show (this, ex.Message);
			}
			finally {
				SetCursor (false);
			}

		}

        /// <summary>
        /// Only X is moved, to the manual-feed position; Next is enabled only if that move
        /// succeeds.
        /// </summary>
        void checkBoxTransferTestDone_CheckedChanged (object sender, EventArgs e)
		{
			if (!checkBoxTransferTestDone.Checked)
				return;

			SetCursor (true);

			try {
				Trace.WriteLine ("Move Instrument transport to the safe pos");
				reader.MoveLeftRightPlate (xposManualFeed); // set transport in a save position.
				checkBoxTransferTestDone.Enabled = false;
				multiWizard1.NextEnabled = true;
			}

			catch (Exception ex) {
				MessageBox.Show (this, ex.Message);
			}
			finally {
				SetCursor (false);
			}

			testTransferDone = true;
		}

		void chkInformAboutCartridgeLocks_CheckedChanged (object sender, EventArgs e)
		{
			multiWizard1.NextEnabled = chkInformAboutCartridgeLocks.Checked;
		}

		/// <summary>
		/// Both radios share this handler, and each switch raises it for both. The one being
		/// unchecked returns early, so the reload runs once per change.
		/// </summary>
		void radioIntegrationLayout_CheckedChanged (object sender, EventArgs e)
		{
			RadioButton radio = sender as RadioButton;
			if (!radio.Checked)
				return;
			GetConfigurationSettings ();
			if (radioInARowLayout.Checked)
			{
				xposManualFeed = config.Reader.StartTeachingPosXInARow;
			}
			else {
				xposManualFeed = config.Reader.StartTeachingPosXSideBySide;
			}
			lbEjectPlateDrawerHeader.Text = string.Format (
				Resource.TeachingForm_ButtonAdjustmentplateMessage,
				radioInARowLayout.Checked ? Resource.Teachingform_Potrait : Resource.Teachingform_Landscape
			);
		}

		void wpPreparation_PageDisplayed (object sender, EventArgs e)
		{
			multiWizard1.NextEnabled = false;
			multiWizard1.BackEnabled = true;
		}

		void wpStackerArm_PageDisplayed (object sender, EventArgs e)
		{
			multiWizard1.NextEnabled = false;
			multiWizard1.BackEnabled = false;
		}

        void checkBoxArmHeightOK_CheckedChanged (object sender, EventArgs e)
		{
			multiWizard1.NextEnabled = true;
		}
		void wpReaderEject_PageDisplayed (object sender, EventArgs e)
		{
			multiWizard1.NextEnabled = false;
			multiWizard1.BackEnabled = false;
		}

		void wpDeckLayout_PageDisplayed (object sender, EventArgs e)
		{
			multiWizard1.NextEnabled = true;
		}

		void wpTransferTest_PageDisplayed (object sender, EventArgs e)
		{
			multiWizard1.BackEnabled = true;
			multiWizard1.NextEnabled = false;
		}

		/// <summary>
		/// From the positioning page only a forward move, to the transfer-test page, is allowed.
		/// </summary>
		bool wpReaderPos_CanChange (object sender, Nordanix.Controls.PageChangeEventArgs e)
		{
			if (e.GoingBack)
			{
				return false;
			}

			if (e.CurrentPage != wpTransferTest)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Navigation from the transfer test mirrors the current Back/Next button states.
		/// </summary>
		bool wpTransferTest_CanChange (object sender, Nordanix.Controls.PageChangeEventArgs e)
		{
			if (e.GoingBack)
			{
				return multiWizard1.BackEnabled;
			}
			return multiWizard1.NextEnabled;
		}

		bool wpDone_CanChange (object sender, Nordanix.Controls.PageChangeEventArgs e)
		{
			return !e.GoingBack;
		}

		void wpDeckLayout_CanDisplay (object sender, Nordanix.Controls.CanDisplayEventArgs e)
		{
			e.CanDisplay = wpDeckLayoutCanDisplay;
		}

		/// <summary>
		/// The layout page can be left only when e.CurrentPage is the preparation page.
		/// </summary>
		bool wpDeckLayout_CanChange (object sender, Nordanix.Controls.PageChangeEventArgs e)
		{
			return e.CurrentPage == wpPreparation;
		}

	}
}
