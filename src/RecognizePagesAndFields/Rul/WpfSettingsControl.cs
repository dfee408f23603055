/*
 * Binds one WPF control to a named setting in a Ruleset and copies its value in both directions.
 * Read loads the stored value into the control, and Write stores the control's state back.
 * ReadToString, WriteToString and WriteStringValue move the same values as plain strings under the
 * bare key. For settings aimed below setup level, Read and Write append the currently selected
 * setup element's name to the key, and Write may then register that element as a page or field
 * type. Editable combo boxes and list boxes are turned into pipe-separated strings by the private
 * helpers at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;

namespace RecognizePagesAndFields.Rul {
    class WpfSettingsControl {


        private object TheControl;
        private string KeyName;
        /// <summary>
        /// Alt is either a bool, where true inverts check-box and radio-button values, or an int[]
        /// that maps combo-box positions to stored numbers.
        /// </summary>
        private object Alt;

        /// <summary>
        /// Compared against wpfRSUI.DCOLevels values; dcoSetup means the key is used as given, and
        /// any other level makes the key element-specific.
        /// </summary>
        private int targetLevel;
        private wpfRSUI rulesetGUI;

        /// <summary>
        /// A text, editable-combo or list-box value equal to this is not counted as user data in
        /// Write, so it does not register a page or field type.
        /// </summary>
        private string defaultValue = "";


        /// <summary>
        /// Without the optional arguments, the setting is a setup-level one whose default value is
        /// the empty string.
        /// </summary>
        internal WpfSettingsControl(wpfRSUI rGUI, object oControl, string strKeyName, object oAlt = null, int paramTargetLevel = (int)wpfRSUI.DCOLevels.dcoSetup, string paramDefaultValue = "") {
            rulesetGUI = rGUI;
            TheControl = oControl;
            KeyName = strKeyName;
            Alt = oAlt;

            targetLevel = paramTargetLevel;
            defaultValue = paramDefaultValue;
        }//WpfSettingsControl


        ~WpfSettingsControl() {
            TheControl = null;
            KeyName = null;
            Alt = null;

            rulesetGUI = null;
        }//Destructor


        /// <summary>
        /// Returns without touching the control when the control, key or ruleset is missing, and
        /// does nothing for Grid controls.
        /// </summary>
        internal void Read(Ruleset RS) {
            if (TheControl is null || KeyName is null || RS is null) { return; }

            string strKeyName = KeyName;

            // Element-specific keys are built as KeyName plus a dot plus the current element name,
            // e.g. "PageDescriminator" with element "Invoice" gives "PageDescriminator.Invoice".
            if (targetLevel != (int)wpfRSUI.DCOLevels.dcoSetup) {
                strKeyName = KeyName + "." + rulesetGUI.GetCurrentSetupDCOName();
            }

            if (TheControl is TextBox) {

                ((TextBox)TheControl).Text = RS.AppString(strKeyName);
            }
            else if (TheControl is CheckBox) {

                ((CheckBox)TheControl).IsChecked = Alt != null && Alt is bool && false != (bool)Alt ? (RS.AppBool(strKeyName) == false ? true : false) : RS.AppBool(strKeyName);
            }
            else if (TheControl is RadioButton) {

                // As for checkboxes, a true bool Alt inverts the stored value.
                if (RS.AppBool(strKeyName) != (Alt != null && Alt is bool && false != (bool)Alt)) {
                    ((RadioButton)TheControl).IsChecked = true;
                }
                else {
                    ((RadioButton)TheControl).IsChecked = false;
                }
            }
            else if (TheControl is ComboBox) {
                ComboBox cb = TheControl as ComboBox;

                System.Diagnostics.Debugger.Log(1, "Read CB", strKeyName);

                // Editable combos hold a pipe-separated text-plus-history string, while fixed-list
                // combos hold a number.
                if (cb.IsEditable) {
                    CmbFromString(cb, RS.AppString(strKeyName));
                }
                else {
                    int iV = RS.AppInt(strKeyName);
                    // Turns a stored value back into a position, e.g. Alt {5, 10, 20} with stored
                    // 10 selects index 1; a value not in the array is kept and used as the index
                    // itself.
                    if (Alt != null && Alt is int[]) {
                        int[] tmpArrI = (int[])Alt;
                        for (int kk = 0; kk < tmpArrI.Length; kk++) {
                            if (tmpArrI[kk] == iV) {
                                iV = kk;
                                break;
                            }//if tmp value
                        }//for each value

                    }//if array

                    // A negative stored value selects the first item.
                    if (iV < 0) { iV = 0; }

                    if (-1 < iV) {
                        cb.SelectedIndex = iV;
                    }//if valid list selection

                }//if fixed items

            }
            else if (TheControl is ListBox) {
                ListBox lb = TheControl as ListBox;

                System.Diagnostics.Debugger.Log(1, "Read LB", strKeyName);
                // Only names that also appear in the barcode-type resource list get selected; see
                // LbFromString.
                LbFromString(lb, RS.AppString(strKeyName));
            }
            else if (TheControl is Grid) {
                //nothing to do
            }
            else {
                System.Diagnostics.Debugger.Break(); //we're missing a GUI control type
            }
        }//Read


        /// <summary>
        /// Returns early when the control, key or ruleset is missing; otherwise stores the
        /// control's value and tracks whether it counts as user data.
        /// </summary>
        internal void Write(Ruleset RS) {
            if (TheControl is null || KeyName is null || RS is null) { return; }

            string strKeyName = KeyName;
            bool bIsUserData = false;

            if (targetLevel != (int)wpfRSUI.DCOLevels.dcoSetup) {
                //We capture the data only when the write is to a specific level..."PageName", "PageDescriminator", or "FieldName"
                //firstly lets make sure that the currently selected level is the same as the data we're overwriting
                if (!rulesetGUI.IsCurrentDCOLevel(targetLevel)) { return; }

                // Uses the same element-specific key form as Read, so a value written here is read
                // back for the same selected element.
                strKeyName = KeyName + "." + rulesetGUI.GetCurrentSetupDCOName();
            }

            if (TheControl is TextBox) {
                string strValue = ((TextBox)TheControl).Text;

                RS.AppData<string>(strKeyName, strValue);

                // Text counts as user data only when it is non-empty and differs from
                // defaultValue.
                bIsUserData = strValue.Length != 0 && strValue != defaultValue;

            }
            else if (TheControl is CheckBox) {
                CheckBox checkBox = (System.Windows.Controls.CheckBox)TheControl;
                // An inverted checkbox stores the opposite of its check state. An indeterminate
                // (null) state is passed on as null either way, which AppData stores as "".
                RS.AppData<bool?>(strKeyName, Alt != null && Alt is bool && false != (bool)Alt ? (checkBox.IsChecked == null ? null : (bool?)!checkBox.IsChecked.GetValueOrDefault()) : checkBox.IsChecked);

                bool? bChecked = checkBox.IsChecked;
                // Uses the on-screen state, not the inverted stored value: a checked or
                // indeterminate box counts as user data, an unchecked one does not.
                bIsUserData = bChecked.GetValueOrDefault() || (bChecked == null); //include checkbox when it's checked
            }
            else if (TheControl is RadioButton) {
                RadioButton radioButton = (System.Windows.Controls.RadioButton)TheControl;
                RS.AppData<bool?>(strKeyName, Alt != null && Alt is bool && false != (bool)Alt ? (radioButton.IsChecked == null ? null : (bool?)!radioButton.IsChecked.GetValueOrDefault()) : radioButton.IsChecked);

                bool? bChecked = radioButton.IsChecked;
                bIsUserData = bChecked.GetValueOrDefault() || (bChecked == null); //include radios when they are checked
            }
            else if (TheControl is ComboBox) {
                ComboBox cmb = TheControl as ComboBox;

                if (cmb.IsEditable) {
                    RS.AppData<string>(strKeyName, cmb.Text);
                    bIsUserData = cmb.Text.Length != 0 && cmb.Text != defaultValue;
                }
                else {
                    // The selected index is stored as text; with an int[] Alt, the value at that
                    // position is stored instead, which Read maps back to the position.
                    int iV = cmb.SelectedIndex;
                    // With no selection (-1) or a position past the end of Alt, the raw index is
                    // stored. Fixed-list combos never set bIsUserData, so they never register a
                    // page or field type below.
                    if (Alt is int[] && -1 < iV && iV < ((int[])Alt).Length) { iV = ((int[])Alt)[iV]; }
                    RS.AppData<string>(strKeyName, iV.ToString());
                }

            }
            else if (TheControl is ListBox) {
                ListBox lb = TheControl as ListBox;
                // An empty selection gives "", which is not counted as user data.
                string strValue = LbToString(lb);

                System.Diagnostics.Debugger.Log(1, "Listbox Write", strValue);
                RS.AppData<string>(strKeyName, strValue);
                bIsUserData = strValue.Length != 0 && strValue != defaultValue;
            }
            else if (TheControl is Grid) {
                //nothing to to here
            }
            else {
                //we're missing a GUI control type
                System.Diagnostics.Debugger.Break();
            }


            // A page-level setting adds the current element to the page types and stores the
            // updated list under "PageTypes" only while the page level is selected; field-level
            // settings do the same for "FieldTypes".
            if (targetLevel != (int)wpfRSUI.DCOLevels.dcoSetup) {
                if (bIsUserData) { //don't add it if it's containing the default value or is empty
                    if (rulesetGUI.IsCurrentDCOLevel((int)wpfRSUI.DCOLevels.dcoPage) && targetLevel == (int)wpfRSUI.DCOLevels.dcoPage) {
                        rulesetGUI.AddPageType(rulesetGUI.GetCurrentSetupDCOName());
                        RS.AppData<string>("PageTypes", rulesetGUI.GetPageTypeCSV());
                        System.Diagnostics.Debugger.Log(1, "Add Page", rulesetGUI.GetCurrentSetupDCOName());
                    }
                    if (rulesetGUI.IsCurrentDCOLevel((int)wpfRSUI.DCOLevels.dcoField) && targetLevel == (int)wpfRSUI.DCOLevels.dcoField) {
                        rulesetGUI.AddFieldType(rulesetGUI.GetCurrentSetupDCOName());
                        RS.AppData<string>("FieldTypes", rulesetGUI.GetFieldTypeCSV());
                        System.Diagnostics.Debugger.Log(1, "Add Field", rulesetGUI.GetCurrentSetupDCOName());

                    }
                }
            }
        }


        /// <summary>
        /// Stores a string under the bare KeyName with no element suffix. Radio buttons and grids
        /// are ignored.
        /// </summary>
        internal void WriteStringValue(Ruleset RS, string strValue) {
            if (TheControl is null || KeyName is null || RS is null) { return; }

            if (TheControl is TextBox) {
                RS.AppData<string>(KeyName, strValue);

            }
            else if (TheControl is CheckBox) {
                bool bValue = false;
                // Text that does not parse as a bool, such as "yes" or "", is stored as false.
                if (!Boolean.TryParse(strValue, out bValue)) {
                    bValue = false;
                };
                RS.AppData<bool>(KeyName, bValue);

            }
            else if (TheControl is ComboBox) {
                ComboBox cmb = TheControl as ComboBox;

                if (cmb.IsEditable) {
                    RS.AppData<string>(KeyName, strValue);

                }
                else {
                    int iValue = -1;
                    // Text that is not an integer is stored as -1, which Read later turns into the
                    // first item.
                    if (!int.TryParse(strValue, out iValue)) {
                        iValue = -1;

                    }
                    RS.AppData<int>(KeyName, iValue);

                }

            }
            else if (TheControl is ListBox) {

                RS.AppData<string>(KeyName, strValue);
                System.Diagnostics.Debugger.Log(1, "Write String LB", strValue);
            }
        }//WriteStringValue


        /// <summary>
        /// Returns the stored value under the bare KeyName as text, or "" when the control, key or
        /// ruleset is missing or the control is a radio button or grid.
        /// </summary>
        internal string ReadToString(Ruleset RS) {
            if (TheControl is null || KeyName is null || RS is null) { return ""; }
            string strValue = "";

            if (TheControl is TextBox) {

                strValue = RS.AppString(KeyName);

            }
            else if (TheControl is CheckBox) {

                // Gives "True" or "False"; Alt is not applied here.
                strValue = RS.AppBool(KeyName).ToString();

            }
            else if (TheControl is ComboBox) {
                ComboBox cmb = TheControl as ComboBox;

                if (cmb.IsEditable) {
                    strValue = RS.AppString(KeyName);

                }
                else {
                    strValue = (RS.AppInt(KeyName)).ToString();

                }
                System.Diagnostics.Debugger.Log(1, "Read CB String", strValue);

            }
            else if (TheControl is ListBox) {

                strValue = RS.AppString(KeyName);
                System.Diagnostics.Debugger.Log(1, "Read LB String", strValue);

            }

            return strValue;
        }//ReadToString


        /// <summary>
        /// Only the control is checked for null; the returned text comes from the control's current
        /// state.
        /// </summary>
        internal string WriteToString(Ruleset RS) {
            if (TheControl is null) { return ""; }

            string strValue = "";

            if (TheControl is TextBox) {

                strValue = ((TextBox)TheControl).Text;

            }
            else if (TheControl is CheckBox) {
                CheckBox checkBox = (System.Windows.Controls.CheckBox)TheControl;
                // Applies the Alt inversion; an indeterminate box yields "", because a bool? with
                // no value formats as an empty string.
                strValue = (Alt != null && Alt is bool && false != (bool)Alt ? (checkBox.IsChecked == null ? null : (bool?)!checkBox.IsChecked.GetValueOrDefault()) : checkBox.IsChecked).ToString();

            }
            else if (TheControl is ComboBox) {
                ComboBox cmb = TheControl as ComboBox;

                if (cmb.IsEditable) {
                    // Unlike Write, this returns the text followed by up to ten history entries,
                    // and may insert the text into the item list.
                    strValue = CmbToString(cmb);

                }
                else {
                    int iValue = cmb.SelectedIndex;
                    if (Alt != null && Alt is int[]) {
                        int[] tmpArrI = (int[])Alt;
                        // Maps the position through Alt, e.g. Alt {5, 10, 20} and index 1 gives
                        // "10"; no selection or an out-of-range index gives "0".
                        iValue = (0 > iValue || iValue >= tmpArrI.Length) ? 0 : tmpArrI[iValue];
                    }
                    strValue = iValue.ToString();

                }

            }
            else if (TheControl is ListBox) {
                ListBox lb = TheControl as ListBox;
                strValue = LbToString(lb);
                System.Diagnostics.Debugger.Log(1, "Write LB String", strValue);

            }

            return strValue;
        }//WriteToString


        /// <summary>
        /// Builds the current text followed by "|" and up to the first ten items. If the text is
        /// not yet an item, it is inserted at the front first. For example, text "c" with items
        /// ["a"] becomes items ["c", "a"] and returns "c|c|a".
        /// </summary>
        private string CmbToString(ComboBox cmb) {

            string strRtnValue = cmb.Text;

            bool bAdd = true;
            for (int ndx = 0; bAdd && ndx < cmb.Items.Count; ndx++) {
                if (strRtnValue == (string)cmb.Items[ndx]) {
                    bAdd = false;
                }
            }

            if (bAdd) {
                cmb.Items.Insert(0, strRtnValue);

            }

            //we're inserting the ComboInput in the first slot of the lookahead list
            for (int ndx = 0, iTotal = System.Math.Min(10, cmb.Items.Count); ndx < iTotal; ndx++) {
                strRtnValue = strRtnValue + "|" + cmb.Items[ndx];
            }

            return strRtnValue;
        }//CmbToString


        /// <summary>
        /// Splits on "|" with empty pieces dropped; the first piece becomes the text, and the rest
        /// are appended to the existing items without clearing them. For example, "b|a|b" sets text
        /// "b" and adds "a" and "b". An empty string leaves the text empty and adds nothing.
        /// </summary>
        private void CmbFromString(ComboBox cmb, string strValues) {
            string[] arr_strsplit = strValues.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            string strVal = 0 < arr_strsplit.Length ? arr_strsplit[0] : "";
            int ndx;

            for (ndx = 1; ndx < arr_strsplit.Length; ndx++) {
                cmb.Items.Add(arr_strsplit[ndx]);

            }//for each value

            cmb.Text = strVal;

        }//CmbFromString


        /// <summary>
        /// Each selected item's text is followed by "|", so two selections give "A|B|", with a
        /// trailing separator that the split in LbFromString drops.
        /// </summary>
        private string LbToString(ListBox lb) {
            string strRtnValue = "";

            for (int ndx = 0; ndx < lb.SelectedItems.Count; ndx++) {
                strRtnValue += (lb.SelectedItems[ndx].ToString() + "|");
            }

            return strRtnValue;
        }//LbToString


        /// <summary>
        /// Clears the selection, then selects each stored name that exactly matches an entry of the
        /// comma-separated uiBarcodeTypes resource; names not in that list are skipped.
        /// </summary>
        private void LbFromString(ListBox lb, string strValues) {
            string[] arr_strsplit = strValues.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            string[] arrBarcodeFormats = Properties.Resources.uiBarcodeTypes.Split(',');
            int ndx, subndx;

            lb.SelectedItems.Clear();
            for (ndx = 0; ndx < arr_strsplit.Length; ndx++) {

                for (subndx = 0; subndx < arrBarcodeFormats.Length; subndx++) {
                    if (arrBarcodeFormats[subndx] == arr_strsplit[ndx]) {
                        lb.SelectedItems.Add(arr_strsplit[ndx]);
                        System.Diagnostics.Debugger.Log(1, "Add LB Sel", arr_strsplit[ndx]);
                    }
                }//for each barcode format

            }//for each format
        }//LbFromString


    }//WpfSettingsControl
}//namespace RecognizePagesAndFields.Rul
