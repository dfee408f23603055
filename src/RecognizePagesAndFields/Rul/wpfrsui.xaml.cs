/*
 * Lets a user edit page and field recognition settings for a ruleset, one setup node (document,
 * page or field) at a time. BindSettingsToControls pairs each control with a settings key, a
 * default and a DCO level. ReadSettings loads the ruleset into those controls, and savedata writes
 * them back. SetCurrentSetupDCO writes back the node being left and then reads the node being
 * entered. Save, Restore and OnCanCloseRS manage restore points and the dialog result. Control
 * handlers keep dependent controls enabled in step and fire the ruleset's "Updated" event once per
 * round of edits, gated by bChangeSentToFastDoc.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using WF = System.Windows.Forms;

using TDCOLib;

using RecognizePagesAndFields.Rul.Properties;

#endregion

namespace RecognizePagesAndFields.Rul
{
	/// <summary>
	/// Interaction logic for wpfrsui.xaml
	/// </summary>
    public partial class wpfRSUI : System.Windows.Controls.UserControl
    {
    	private const int NUM_DISPLAYED_BARCODE_TYPES = 10;

    	/// <summary>
    	/// Ends every entry built by SettingsToString and ControlsToString, including the last one.
    	/// </summary>
    	private const string SettingsSeparator = ";<|>";
    	/// <summary>
    	/// Null until the Ruleset setter runs; ReadSettings and savedata do nothing while it is
    	/// null.
    	/// </summary>
    	private Ruleset RS;
    	private WpfSettingsControl[] SettingsControls;
    	/// <summary>
    	/// Stays false until the first ReadSettings finishes and again while each one runs. While
    	/// false, OnChange, SendChangedEventToFastDoc and FieldRadioSelChanged ignore the events
    	/// raised by controls being filled.
    	/// </summary>
    	private bool RSUILoaded = false;
    	/// <summary>
    	/// While true, SendChangedEventToFastDoc fires nothing, so "Updated" goes out at most once
    	/// until something sets this back to false.
    	/// </summary>
    	private bool bChangeSentToFastDoc = false;

    	private IDCOSetupNode oCurrentSetupDCO;		// current dco being shown in property page. should be a document/section/page/field
    	private IDCOSetup _oDCOSetup;				// DCO setup control tree... rules access through RS
    	/// <summary>
    	/// Null until the first type is added; both lists hold trimmed, unique, non-blank names.
    	/// </summary>
    	private List<string> pageTypes;
    	private List<string> fieldTypes;
    	/// <summary>
    	/// Set by the two barcode list Loaded handlers, and only true once item containers exist
    	/// and the list has items.
    	/// </summary>
    	private bool barcodeTypesLoaded;
		/// <summary>
		/// Filled lazily by BarcodeTypes and then kept for the life of the control.
		/// </summary>
		public List<string> _barcodeTypes;
		public List<string> _OMRBackgroundTypes;
    	/// <summary>
    	/// True only while OMRTypes_Loaded assigns the combo's items, so the selection change that
    	/// raises is not reported.
    	/// </summary>
    	private bool bOMRLoading = false;

    	/// <summary>
    	/// The level a WpfSettingsControl writes to: dcoSetup for ruleset-wide keys, otherwise the
    	/// DCO level whose current node name suffixes the key.
    	/// </summary>
    	internal enum DCOLevels {
    		dcoSetup = -1,
    		dcoPage = (int)DCOType.DCO_Page,
    		dcoField = (int)DCOType.DCO_Field,
    	}

		/// <summary>
		/// Must run after InitializeComponent, because the XAML controls it references are null
		/// before that. Check boxes and radios default to false and the lists to null. ReadSettings
		/// and savedata walk these 14 entries in this order.
		/// </summary>
		private void BindSettingsToControls() {
    		SettingsControls =
    			new WpfSettingsControl[] {
    				new WpfSettingsControl(this, chkReadZones, "ReadZones", false, (int)DCOType.DCO_Page, ""),
    				new WpfSettingsControl(this, chkPageEnabled, "RecogPage", false, (int)DCOType.DCO_Page, ""),
    				new WpfSettingsControl(this, chkDoOCRS, "OCRSPage", false, (int)DCOType.DCO_Page, ""),
    				new WpfSettingsControl(this, chkDoOCRA, "OCRAPage", false, (int)DCOType.DCO_Page, ""),
    				new WpfSettingsControl(this, chkSaveTxt, "SaveOCRText", false, (int)DCOType.DCO_Page, ""),
    				new WpfSettingsControl(this, chkBarcodePage, "BarcodesPage", false, (int)DCOType.DCO_Page, ""),
    				new WpfSettingsControl(this, lbBarcodePage, "BarcodePageSel", null, (int)DCOType.DCO_Page, ""),
    				new WpfSettingsControl(this, chkFieldEnabled, "RecogField", false, (int)DCOType.DCO_Field, ""),
    				new WpfSettingsControl(this, rSnapZone, "FieldSnapZone", false, (int)DCOType.DCO_Field, ""),
    				new WpfSettingsControl(this, rICRZone, "FieldICRZone", false, (int)DCOType.DCO_Field, ""),
    				new WpfSettingsControl(this, rBarcodeZone, "FieldBarcodeZone", false, (int)DCOType.DCO_Field, ""),
    				new WpfSettingsControl(this, lbBarcodeZone, "BarcodeZoneSel", null, (int)DCOType.DCO_Field, ""),
    				new WpfSettingsControl(this, rOMRZone, "FieldOMRZone", false, (int)DCOType.DCO_Field, ""),
    				new WpfSettingsControl(this, cbOMRBackground, "FieldOMRBackground", null, (int)DCOType.DCO_Field, ""),
    			};
    	}

    	/// <summary>
    	/// Both the panel the ruleset creates and the one in its dialog (Frame) are given their
    	/// ruleset here. ReadSettings runs first, so the controls hold the ruleset values before
    	/// the restore point is taken; a later Restore returns to this state.
    	/// </summary>
    	internal Ruleset Ruleset {
    		get { return RS; }
    		set {
    			RS = value;
    			ReadSettings(true);
    			RS.CreateRestorePoint();
    			// The page and field type lists are rebuilt from the ruleset's application strings
    			// each time a ruleset is assigned.
    			ReadDCOTypeLists();
    		}
    	}

    	/// <summary>
    	/// Display all DCO sections or not.
    	/// </summary>
    	private int[] TaskStatuses = new int[]{ 0, 1, 2, 4, 8 };
    	/// <summary>
    	/// When false, ExpandBasedOnLevel hides the expander that does not match the current node's
    	/// level.
    	/// </summary>
    	private bool bShowAllSections = true;

    	/// <summary>
    	/// The flag is held true during setup so that nothing here counts as a user edit; it is
    	/// cleared so the first real edit fires "Updated".
    	/// </summary>
    	public wpfRSUI()
    	{
    		bChangeSentToFastDoc = true;
    		InitializeComponent();
    		BindSettingsToControls();
    		bChangeSentToFastDoc = false;
    	}
    	public wpfRSUI(Ruleset ruleset) {
    		bChangeSentToFastDoc = true;
    		InitializeComponent();
    		BindSettingsToControls();
			
    		Ruleset = ruleset;
    		bChangeSentToFastDoc = false;
    	}
    	/// <summary>
    	/// Only drops references; it releases nothing else.
    	/// </summary>
    	~wpfRSUI()
    	{
    		RS = null;
    		SettingsControls = null;
    		oCurrentSetupDCO = null;
    		_oDCOSetup = null;
    		pageTypes = null;
    		fieldTypes = null;
    	}

    	/// <summary>
    	/// Clears the existing lists first, so types from an earlier ruleset do not carry over.
    	/// Entries are trimmed, and blanks and duplicates are skipped: " A, B,,A" yields A and B.
    	/// </summary>
    	private void ReadDCOTypeLists() {
    		if (pageTypes != null) { pageTypes.Clear(); }
    		if (fieldTypes != null) { fieldTypes.Clear(); }

    		string[] arrss = null;
    		string ss = null;

    		ss = RS.AppString("PageTypes");
    		arrss = ss.Split(new char[] {','});
    		foreach (string s in arrss) { AddPageType(s); }

    		ss = RS.AppString("FieldTypes");
    		arrss = ss.Split(new char[] {','});
    		foreach (string s in arrss) { AddFieldType(s); }
    	}

    	/// <summary>
    	/// Creates the list when it is null, so callers must keep the returned reference. The match
    	/// is case-sensitive, so "a" and "A" are both kept, while " A " is stored as "A" and a
    	/// later "A" is ignored.
    	/// </summary>
    	public List<string> AddTypeUnique(List<string> theList, string newType) {
    		if (theList == null) { theList = new List<string>(); }
    		if (newType == null || newType.Trim().Length == 0) { return theList; }

    		foreach (string s in theList) { if (s == newType.Trim()) { return theList; } }
    		theList.Add(newType.Trim());

    		return theList;
    	}
    	public void AddPageType(string newType) {
    		pageTypes = AddTypeUnique(pageTypes, newType);
    	}
    	public void AddFieldType(string newType) {
    		fieldTypes = AddTypeUnique(fieldTypes, newType);
    	}
    	/// <summary>
    	/// Joins with bare commas and returns "" for null or empty input; for example, A and B give
    	/// "A,B", the same form ReadDCOTypeLists splits.
    	/// </summary>
    	private static string GetCSVFromList(List<string> theList) {
    		if (theList == null) { return ""; }

    		string sCSV = "";
    		foreach (string s in theList) { if (sCSV.Length == 0) { sCSV = s; } else { sCSV = sCSV + "," + s; } }
    		return sCSV;
    	}
    	public string GetPageTypeCSV() { return GetCSVFromList(pageTypes); }
    	public string GetFieldTypeCSV() { return GetCSVFromList(fieldTypes); }

    	protected override void OnRender(DrawingContext drawingContext)
    	{
    		base.OnRender(drawingContext);
    	}
    	private void UserControl_Unloaded(object sender, RoutedEventArgs e) {
    	}
    	/// <summary>
    	/// RSUILoaded is cleared while each control reads its value, so handlers fired by those
    	/// value changes neither write back nor notify.
    	/// </summary>
    	private void ReadSettings(bool savePreviousSettings) {
    		if (RS == null || SettingsControls == null) { return; }

    		RSUILoaded = false;

    		foreach (var ctrl in SettingsControls) { ctrl.Read(RS); }

    		// When the ruleset sets no zone kind, Snap zone becomes the default. RSUILoaded is
    		// still false here, so FieldRadioSelChanged ignores the change.
    		if (rSnapZone.IsChecked == false && rICRZone.IsChecked == false && rBarcodeZone.IsChecked == false && rOMRZone.IsChecked == false) { rSnapZone.IsChecked = true; }

    		RSUILoaded = true;
    	}
    	/// <summary>
    	/// Returns false when there is no ruleset or no bindings, which makes Save stop before it
    	/// touches the restore point.
    	/// </summary>
    	private bool savedata() {
    		if (RS == null || SettingsControls == null) { return false; }
    		foreach (var ctrl in SettingsControls) { ctrl.Write(RS); }
    		return true;
    	}
    	/// <summary>
    	/// The restore point is taken after writing, so a later Restore returns to this saved
    	/// state. Exceptions are shown in a message box and are not rethrown.
    	/// </summary>
    	private void Save() {
    		try {
    			if (!savedata()) { return; }
    			RS.CreateRestorePoint();
    			RS.Result = WF.DialogResult.OK;
    			RS.FireEvent("Save", WF.DialogResult.OK);
    		} catch (Exception e) {
    			MessageBox.Show(string.Format(Properties.Resources.msgGeneralException, e.Message), Properties.Resources.titleGeneralException, MessageBoxButton.OK);
    		}
    	}
    	/// <summary>
    	/// Rolls back to the last restore point, which the Ruleset setter or Save creates, and
    	/// reloads the controls from it. The flag is cleared afterwards, so the next edit reports
    	/// "Updated" again.
    	/// </summary>
    	private void Restore() {
    		if (RS == null) { return; }
    		bChangeSentToFastDoc = true;
    		RS.RestorePreviousConfig();
    		RS.Result = WF.DialogResult.Cancel;
    		ReadSettings(false);
    		bChangeSentToFastDoc = false;
    	}
    	/// <summary>
    	/// Concatenates each binding's ReadToString result, each followed by the separator, so 14
    	/// bindings produce 14 separators.
    	/// </summary>
    	private string SettingsToString() {
    		string s = "";
    		foreach (var ctrl in SettingsControls) { s = s + ctrl.ReadToString(RS) + SettingsSeparator; }
    		return s;
    	}
    	/// <summary>
    	/// Built the same way as SettingsToString, but from each binding's WriteToString result.
    	/// </summary>
    	private string ControlsToString() {
    		string s = "";
    		foreach (var ctrl in SettingsControls) { s = s + ctrl.WriteToString(RS) + SettingsSeparator; }
    		return s;
    	}

    	internal void SetSetupDCO(IDCOSetup oDCO)
    	{
    		_oDCOSetup = oDCO;
    	}

    	internal static void SetDCO(string strDCO)
    	{
    	}

    	/// <summary>
    	/// Returns "" when no node is selected.
    	/// </summary>
    	public string GetCurrentSetupDCOName() {
    		if (oCurrentSetupDCO != null){ return oCurrentSetupDCO.Name; }
    			return "";
    	}

    	/// <summary>
    	/// Compares the node's ObjectType with a DCOType value such as (int)DCOType.DCO_Field, and
    	/// returns false when no node is selected.
    	/// </summary>
    	public bool IsCurrentDCOLevel(int dcoLevel) {
    		return oCurrentSetupDCO != null && oCurrentSetupDCO.ObjectType == dcoLevel;
    	}

    	/// <summary>
    	/// Page controls are usable only at page level, and each also follows its parent check box.
    	/// For example, with Recognize page checked and full page OCR unchecked, OCR/A and Save OCR
    	/// text stay disabled.
    	/// </summary>
    	private void EnablePageSettingsBasedOnLevel() {
    		bool bEnabled = true;
    		if (oCurrentSetupDCO == null){ return; }
    		switch (oCurrentSetupDCO.ObjectType) {
    		case ((int)DCOType.DCO_Page):
    			bEnabled = true;
    			break;
    		default:
    			bEnabled = false;
    			break;
    		}

    		chkPageEnabled.IsEnabled = bEnabled;
    		chkReadZones.IsEnabled = (bEnabled && chkPageEnabled.IsChecked.Value);
    		chkDoOCRS.IsEnabled = (bEnabled && chkPageEnabled.IsChecked.Value);
    		chkDoOCRA.IsEnabled = (bEnabled && chkDoOCRS.IsChecked.Value && chkPageEnabled.IsChecked.Value);
    		chkSaveTxt.IsEnabled = (bEnabled && chkDoOCRS.IsChecked.Value && chkPageEnabled.IsChecked.Value);
    		chkBarcodePage.IsEnabled = (bEnabled && chkPageEnabled.IsChecked.Value);
    		lbBarcodePage.IsEnabled = (bEnabled && chkBarcodePage.IsChecked.Value && chkPageEnabled.IsChecked.Value);
    	}

    	/// <summary>
    	/// The zone radios follow Recognize field at field level. rOMRZone.IsEnabled already
    	/// includes both of those conditions, so the OMR list needs only that and its own radio.
    	/// </summary>
    	private void EnableFieldSettingsBasedOnLevel() {
    		bool bEnabled = true;
    		if (oCurrentSetupDCO == null){ return; }
    		switch (oCurrentSetupDCO.ObjectType) {
    		case ((int)DCOType.DCO_Field):
    			bEnabled = true;
    			break;
    		default:
    			bEnabled = false;
    			break;
    		}

    		chkFieldEnabled.IsEnabled = bEnabled;
    		rSnapZone.IsEnabled = (bEnabled && chkFieldEnabled.IsChecked.Value);
    		rICRZone.IsEnabled = (bEnabled && chkFieldEnabled.IsChecked.Value);
    		rBarcodeZone.IsEnabled = (bEnabled && chkFieldEnabled.IsChecked.Value);
    		rOMRZone.IsEnabled = (bEnabled && chkFieldEnabled.IsChecked.Value);
    		lbBarcodeZone.IsEnabled = (bEnabled && rBarcodeZone.IsChecked == true && chkFieldEnabled.IsChecked.Value);
    		cbOMRBackground.IsEnabled = (bEnabled && rOMRZone.IsEnabled && rOMRZone.IsChecked == true);
    	}

    	private void EmptyControlValues() {
    	}

    	/// <summary>
    	/// At document level only visibility changes, and the expanded state is left as it was. At
    	/// page or field level the matching expander is opened and always shown, and the other is
    	/// closed.
    	/// </summary>
    	private void ExpandBasedOnLevel() {
    		if (oCurrentSetupDCO == null){ return; }
    		switch (oCurrentSetupDCO.ObjectType) {
    		case ((int)DCOType.DCO_Document): //document is root level
    			PageExpander.Visibility = bShowAllSections ? Visibility.Visible : Visibility.Collapsed;
    			FieldExpander.Visibility = bShowAllSections ? Visibility.Visible : Visibility.Collapsed;
    			break;
    		case ((int)DCOType.DCO_Page):
    			PageExpander.IsExpanded = true;
    			FieldExpander.IsExpanded = false;
    			PageExpander.Visibility = Visibility.Visible;
    			FieldExpander.Visibility = bShowAllSections ? Visibility.Visible : Visibility.Collapsed;
       			break;
    		case ((int)DCOType.DCO_Field):
    			PageExpander.IsExpanded = false;
    			FieldExpander.IsExpanded = true;
    			PageExpander.Visibility = bShowAllSections ? Visibility.Visible : Visibility.Collapsed;
    			FieldExpander.Visibility = Visibility.Visible;
    			break;
    		default:
    			PageExpander.IsExpanded = false;
    			FieldExpander.IsExpanded = false;
    			PageExpander.Visibility = bShowAllSections ? Visibility.Visible : Visibility.Collapsed;
    			FieldExpander.Visibility = bShowAllSections ? Visibility.Visible : Visibility.Collapsed;
    			break;
    		}
    	}

    	private void SetDynamicInfoBasedOnLevel() {
    		if (oCurrentSetupDCO == null){ return; }
    		switch (oCurrentSetupDCO.ObjectType) {
    		case ((int)DCOType.DCO_Page):
    			break;
    		case ((int)DCOType.DCO_Field):
    			break;
    		}
    	}

    	/// <summary>
    	/// When leaving a page or field whose Recognize box is unchecked, its name is dropped from
    	/// the type list. Exceptions are swallowed so the node switch still goes ahead.
    	/// </summary>
    	private void PreDCOChangeCheck() {
    		if (oCurrentSetupDCO == null) { return; }

    		if (oCurrentSetupDCO == null) { return; }
    		try {
    			if (oCurrentSetupDCO.ObjectType == ((int)DCOType.DCO_Page)) {
    				if (chkPageEnabled.IsChecked == false) { RemovePageSettings(oCurrentSetupDCO.Name, false); }
    			} else if (oCurrentSetupDCO.ObjectType == ((int)DCOType.DCO_Field)) {
    				if (chkFieldEnabled.IsChecked == false) { RemoveFieldSettings(oCurrentSetupDCO.Name, false); }
    			}
    		} catch { }
    	}
    	/// <summary>
    	/// List.Remove drops only the first match and does nothing if the name is absent. The
    	/// remaining names are written back under the same "PageTypes" key that ReadDCOTypeLists
    	/// reads; for example, removing P1 from P1,P2 stores "P2".
    	/// </summary>
    	private void RemovePageSettings(string sDCOName, bool callOnChange) {
    		EmptyControlValues();
    		pageTypes.Remove(sDCOName);
    		RS.AppData<string>("PageTypes", GetPageTypeCSV());
    		if (callOnChange) { OnChange(true); }
    		SetDynamicInfoBasedOnLevel();
    	}
    	/// <summary>
    	/// Same as RemovePageSettings, but for the field list under the "FieldTypes" key.
    	/// </summary>
    	private void RemoveFieldSettings(string sDCOName, bool callOnChange) {
    		EmptyControlValues();
    		fieldTypes.Remove(sDCOName);
    		RS.AppData<string>("FieldTypes", GetFieldTypeCSV());
    		if (callOnChange) { OnChange(true); }
    		SetDynamicInfoBasedOnLevel();
    	}

    	internal void DiscardChanges()
    	{
    		Restore();
    	}

    	internal void ShowAllDCOSections(bool bAllDCOSections)
    	{
    		bShowAllSections = bAllDCOSections;
    		// Reapplies visibility at once for the current node.
    		ExpandBasedOnLevel();
    	}

    	internal void SetCurrentSetupDCO(IDCOSetupNode paramCurrentSetupDCO)
    	{
    		// The flag's earlier value is kept and put back so that switching DCOs neither fires
    		// "Updated" nor resets a pending notification. OnChange and PreDCOChangeCheck run
    		// before oCurrentSetupDCO changes, so the controls are written back, and a type with
    		// recognition off is dropped, for the DCO being left, not the one being entered.
    		bool bTemp = bChangeSentToFastDoc;
    		bChangeSentToFastDoc = true;
    		OnChange(true);
    		PreDCOChangeCheck();
    		EmptyControlValues();
    		oCurrentSetupDCO = paramCurrentSetupDCO;
    		ReadSettings(false);
    		SetDynamicInfoBasedOnLevel();
    		ExpandBasedOnLevel();
    		// Runs after ReadSettings so that enablement reflects the check box values just loaded
    		// for the new node.
    		EnablePageSettingsBasedOnLevel();
    		EnableFieldSettingsBasedOnLevel();
    		bChangeSentToFastDoc=bTemp;
    	}

    	internal static void SetCurrentDCO(string strCurrentDCO)
    	{
    	}

    	internal static void SetApplicationName(string strAppName)
    	{
    	}

    	internal bool CheckForMinimumSettings()
    	{
    		return true;
    	}

    	/// <summary>
    	/// A control with no parent closes without prompting. OnChange(false) writes pending edits
    	/// into the ruleset without firing "Updated", so SettingsHaveChanged sees them. Yes saves,
    	/// No restores, and Cancel keeps the control open. An exception still lets it close, and
    	/// closing drops the node references.
    	/// </summary>
    	internal bool OnCanCloseRS()
    	{
    		if (this.Parent == null) { return true; }

    		bool bCloseMe = true;

    		try {
    			OnChange(false);
    			if (!CheckForMinimumSettings()){ return false; }
    			if (RS.SettingsHaveChanged()) {
    				MessageBoxResult saveData = MessageBox.Show(Properties.Resources.msgSaveChanges, Properties.Resources.titleUnsavedChanges, MessageBoxButton.YesNoCancel);
    				if (saveData == MessageBoxResult.Yes) { Save(); }
    				else if (saveData == MessageBoxResult.No) { Restore(); }
    				bCloseMe = saveData != MessageBoxResult.Cancel;
    			}
    		} catch (Exception e) {
    			MessageBox.Show(string.Format(Properties.Resources.msgGeneralException, e.Message), Properties.Resources.titleGeneralException, MessageBoxButton.OK);
    			bCloseMe = true;
    		}

    		if (bCloseMe) {
    			oCurrentSetupDCO = null;
    			_oDCOSetup = null;
    		}
    		return bCloseMe;
    	}

    	internal bool CanCloseRS()
    	{
    		return OnCanCloseRS();
    	}

    	/// <summary>
    	/// Clearing the flag after saving lets the next edit fire "Updated" again.
    	/// </summary>
    	internal void OnSaveRS()
    	{
    		Save();
    		bChangeSentToFastDoc = false;
    	}

    	private void btnDCOUpdate_Click(object sender, System.Windows.RoutedEventArgs e) {
    	}

    	private void Control_ValueChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
    		SendChangedEventToFastDoc();
    	}
    	private void Control_CheckChanged(object sender, System.Windows.RoutedEventArgs e) {
    		SendChangedEventToFastDoc();
    	}

    	/// <summary>
    	/// Does nothing until settings have loaded. Otherwise it writes every control into the
    	/// ruleset, and only then, if asked, sends the notification.
    	/// </summary>
    	private void OnChange(bool sendDSEvent = true) {
    		if (!RSUILoaded) { return; }
    		savedata();
    		if (sendDSEvent) { SendChangedEventToFastDoc(); }
    	}
    	/// <summary>
    	/// Fires at most once until bChangeSentToFastDoc is cleared by the constructor's end,
    	/// Restore, OnSaveRS or SetCurrentSetupDCO's restore of an earlier false.
    	/// </summary>
    	private void SendChangedEventToFastDoc() {
    		if (!RSUILoaded) { return; }
    		if (RS != null && !bChangeSentToFastDoc) {
    			RS.FireEvent("Updated", null);
    			bChangeSentToFastDoc = true;
    		}
    	}

    	private void chkReadZones_Checked(object sender, RoutedEventArgs e) {
    		SendChangedEventToFastDoc();
    	}
    	private void chkReadZones_Unchecked(object sender, RoutedEventArgs e) {
    		SendChangedEventToFastDoc();
    	}

    	/// <summary>
    	/// Unchecking clears the dependent boxes, which raises their own handlers; "Updated" still
    	/// fires only once because of the flag.
    	/// </summary>
    	private void chkPageEnabledChanged(object sender, RoutedEventArgs e) {
    		if (chkPageEnabled.IsChecked.Value) {
    			chkReadZones.IsEnabled = true;
    			chkDoOCRS.IsEnabled = true;
    			// OCR/A and Save OCR text still depend on full page OCR.
    			chkDoOCRA.IsEnabled = chkDoOCRS.IsChecked.Value;
    			chkSaveTxt.IsEnabled = chkDoOCRS.IsChecked.Value;
    			chkBarcodePage.IsEnabled = true;
    		} else {
    			chkReadZones.IsEnabled = false;
    			chkDoOCRS.IsChecked = false;
    			chkDoOCRA.IsChecked = false;
    			chkSaveTxt.IsChecked = false;
    			chkBarcodePage.IsChecked = false;
    			chkDoOCRS.IsEnabled = false;
    			chkDoOCRA.IsEnabled = false;
    			chkSaveTxt.IsEnabled = false;
    			chkBarcodePage.IsEnabled = false;
    		}
    		SendChangedEventToFastDoc();
    	}

    	private void chkDoOCRAChanged(object sender, RoutedEventArgs e) {
    		SendChangedEventToFastDoc();
    	}
    	private void chkSaveTxtChanged(object sender, RoutedEventArgs e) {
    		SendChangedEventToFastDoc();
    	}

    	private void chkFieldEnabledChanged(object sender, RoutedEventArgs e) {
    		// The zone radios follow Recognize field; the barcode type list and the OMR background
    		// list are enabled only when the Barcode zone or OMR zone radio is also checked.
    		bool bTemp = chkFieldEnabled.IsChecked.Value;
    		rSnapZone.IsEnabled = bTemp;
    		rICRZone.IsEnabled = bTemp;
    		rBarcodeZone.IsEnabled = bTemp;
    		rOMRZone.IsEnabled = bTemp;
    		lbBarcodeZone.IsEnabled = (rBarcodeZone.IsChecked == true ? chkFieldEnabled.IsChecked.Value : false);
    		cbOMRBackground.IsEnabled = (rOMRZone.IsChecked == true ? chkFieldEnabled.IsChecked.Value : false);
    		SendChangedEventToFastDoc();
    	}

    	/// <summary>
    	/// Tests the current state, so the same handler covers both checking and unchecking.
    	/// Unchecking also clears OCR/A and Save OCR text.
    	/// </summary>
    	private void chkDoOCRS_Checked(object sender, RoutedEventArgs e) {
    		if (chkDoOCRS.IsChecked.Value) {
    			chkDoOCRA.IsEnabled = true;
    			chkSaveTxt.IsEnabled = true;
    		} else {
    			chkDoOCRA.IsChecked = false;
    			chkSaveTxt.IsChecked = false;
    			chkDoOCRA.IsEnabled = false;
    			chkSaveTxt.IsEnabled = false;
    		}
    		SendChangedEventToFastDoc();
    	}

    	private void FieldRadioSelChanged(object sender, RoutedEventArgs e) {
			// Returns early before the lists exist, as during XAML initialization, or while
			// settings load.
			if (lbBarcodeZone == null || cbOMRBackground == null || RSUILoaded == false) { return; }
			// Snap and ICR zones use neither list, so both are disabled.
			if (rSnapZone.IsChecked == true) { lbBarcodeZone.IsEnabled = false; cbOMRBackground.IsEnabled = false; }
			else if (rICRZone.IsChecked == true) { lbBarcodeZone.IsEnabled = false; cbOMRBackground.IsEnabled = false; }
			else if (rBarcodeZone.IsChecked == true) { lbBarcodeZone.IsEnabled = true; cbOMRBackground.IsEnabled = false; }
			else if (rOMRZone.IsChecked == true) { lbBarcodeZone.IsEnabled = false; cbOMRBackground.IsEnabled = true; }
			SendChangedEventToFastDoc();
    	}

		/// <summary>
		/// Returns an alphabetically sorted list of identifiers that identifies each barcode type.
		/// </summary>
		public List<string> BarcodeTypes {
			// Split from a resource string, trimmed, sorted and cached. Empty entries are kept, so
			// "a,,b" includes "". Both barcode list boxes get this same list instance.
			get {
				if (_barcodeTypes != null) { return _barcodeTypes; }
				
				_barcodeTypes = new List<string>();
				string[] arrss = Properties.Resources.uiBarcodeTypes.Split(new char[] {','});
				for (int n = 0; n < arrss.Length; n++)
				{
					_barcodeTypes.Add(arrss[n].Trim());
				}
				_barcodeTypes.Sort();
				
				return _barcodeTypes;
			}
		}

		public int OMRBackgroundTypeIndex(string sBackgroundType) {
			int nID = -1;
			bool bGood = false;

			if (bGood == false) { return -1; }
			return nID;
		}

		/// <summary>
		/// Built like BarcodeTypes but not sorted, so the resource order is kept.
		/// </summary>
		public List<string> OMRBackgroundTypes {
			get {
				if (_OMRBackgroundTypes != null) { return _OMRBackgroundTypes; }

				_OMRBackgroundTypes = new List<string>();
				string[] arrss = Properties.Resources.uiOMRBackgroundTypes.Split(new char[] {','});
				for (int n = 0; n < arrss.Length; n++)
				{
					_OMRBackgroundTypes.Add(arrss[n].Trim());
				}

				return _OMRBackgroundTypes;
			}
		}

    	/// <summary>
    	/// Both barcode list boxes share barcodeTypesLoaded, so whichever loads last decides its
    	/// value.
    	/// </summary>
    	private void BarcodeTypes_Loaded(object sender, RoutedEventArgs e) {
    		ListBox lb = (ListBox)sender;
    		lb.ItemsSource = BarcodeTypes;
    		barcodeTypesLoaded = false;
    		if (lb.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated) { return; }
    		if (!lb.HasItems) { return; }
    		barcodeTypesLoaded = true;
    	}
    	private void BarcodeTypes_SelectionChanged(object sender, SelectionChangedEventArgs e) {
    		SendChangedEventToFastDoc();
    		if (!barcodeTypesLoaded) { return; }
    	}

    	private void BarcodeZoneTypes_Loaded(object sender, RoutedEventArgs e) {
    		ListBox lb = (ListBox)sender;
    		lb.ItemsSource = BarcodeTypes;
    		barcodeTypesLoaded = false;
    		if (lb.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated) { return; }
    		if (!lb.HasItems) { return; }
    		barcodeTypesLoaded = true;
    	}

    	/// <summary>
    	/// The loading flag brackets the ItemsSource assignment, so OMRTypes_SelectionChanged skips
    	/// the notification this raises.
    	/// </summary>
    	private void OMRTypes_Loaded(object sender, RoutedEventArgs e) {
    		bOMRLoading = true;
    		ComboBox cmb = (ComboBox)sender;
    		cmb.ItemsSource = OMRBackgroundTypes;
    		bOMRLoading = false;
    	}
    	private void OMRTypes_SelectionChanged(object sender, SelectionChangedEventArgs e) {
    		if (bOMRLoading) { return; }
    		SendChangedEventToFastDoc();
		}

    	private void BarcodeZoneTypes_SelectionChanged(object sender, SelectionChangedEventArgs e) {
    		SendChangedEventToFastDoc();
    		if (!barcodeTypesLoaded) { return; }
    	}

    	/// <summary>
    	/// Enabling the page barcode list clears its selection, so no types are selected when the
    	/// list is turned on. Disabling it keeps the selection.
    	/// </summary>
    	private void chkBarcodePage_Checked(object sender, RoutedEventArgs e) {
    		lbBarcodePage.IsEnabled = chkBarcodePage.IsChecked.Value;
    		if (lbBarcodePage.IsEnabled) { lbBarcodePage.SelectedIndex = -1; }
    		SendChangedEventToFastDoc();
    	}
    }
}
