/*
 * Builds the XML ruleset text for page and field recognition from application settings, and passes
 * the host's ruleset calls on to a WPF settings panel. GetRuleset resets the id counter and the
 * read-zones flag, then reads comma-separated page and field type lists into de-duplicated lists.
 * It emits one rule per enabled type through BuildPageRules and BuildFieldRules, adds
 * engine-release and read-zones setup rules when needed, and wraps the result in a ruleset
 * element. Rule ids come from the shared iUniqueID counter, so rules are numbered in the order
 * they are emitted, starting at 1. The panel reference rulesetGUI is shared by ShowRuleset,
 * GetRulesetControl, CanCloseRS and OnSet, which forward host notifications to whichever panel is
 * current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows;
using RecognizePagesAndFields.Rul.Properties;
using System.IO;

namespace RecognizePagesAndFields.Rul
{
    public class Ruleset : RulesetBase
    {
        /// <summary>
        /// Distinct page type names in first-seen order; rebuilt by every GetRuleset call and null
        /// until the first AddPageType.
        /// </summary>
        List<string> pageTypes;
        /// <summary>
        /// Distinct field type names in first-seen order, handled the same way as pageTypes.
        /// </summary>
        List<string> fieldTypes;
        /// <summary>
        /// Running rule id, reset to 0 by GetRuleset and incremented before each rule is written,
        /// so the first rule gets id 1.
        /// </summary>
        int iUniqueID = 0;
        /// <summary>
        /// Set by BuildPageRules when any enabled page type uses read zones; GetRuleset checks it
        /// to decide whether to add the batch-level read-zones setup rule.
        /// </summary>
        bool bReadZonesUsed = false;

        /// <summary>
        /// Drops the references to the type lists and the panel when the object is finalized.
        /// </summary>
        ~Ruleset()
        {
            pageTypes = null;
            fieldTypes = null;
            rulesetGUI = null;
        }

        /// <summary>
        /// Returns the list so the caller can store it back, because a null list is replaced by a
        /// new one. Null or empty names are ignored, and duplicates are matched case-sensitively,
        /// so 'Main' and 'main' are both kept. For example, adding 'Back' to [Main] gives [Main,
        /// Back], while adding 'Main' leaves the list unchanged.
        /// </summary>
        public List<string> AddTypeUnique(List<string> theList, string newType)
        {
            if (theList == null)
            {
                theList = new List<string>();
            }
            if (newType == null || newType.Length == 0)
            {
                return theList;
            }
            foreach (string type in theList)
            {
                if (type == newType)
                {
                    return theList; //nothing to do
                }
            }

            theList.Add(newType);
            return theList;
        }

        public void AddPageType(string newType)
        {
            // The result is assigned back because AddTypeUnique may have created the list.
            pageTypes = AddTypeUnique(pageTypes, newType);
        }

        public void AddFieldType(string newType)
        {
            fieldTypes = AddTypeUnique(fieldTypes, newType);
        }

        /// <summary>
        /// Returns the first non-empty entry of a '|'-separated list; for example, '|Code
        /// 39|EAN-13' gives 'Code 39', and an input with no entries gives an empty string.
        /// </summary>
        internal static string FirstValue(string strComboBoxValues)
        {
            char[] cSeparator = { '|' };
            string[] words = strComboBoxValues.Split(cSeparator,StringSplitOptions.RemoveEmptyEntries);
            if (0 < words.Length)
            {
                return words[0];
            }
            return "";
        }

        /// <summary>
        /// Emits one rule per page type whose RecogPage.&lt;type&gt; setting is on. Each rule opens
        /// on that page type and runs OCR/A, text-file and barcode actions, which are switched on
        /// or off through their disabled attributes. It also clears and then sets bReadZonesUsed,
        /// and appends a single OCR/A release rule after all pages when any page used OCR/A.
        /// </summary>
        private string BuildPageRules(List<string> theTypes)
        {
            bool OCRAPageFound = false;
            bReadZonesUsed = false;
            if (theTypes == null)
            {
                return "";
            }
            // Format slots: {1} rule name, {2} id, {3} open map, {4} optional OCR/S function, {8}
            // to {10} disabled flags for OCR/A, text file and barcodes, and {11} the barcode type
            // mask. The template leaves the rule open so that later functions can be appended
            // before the closing tag.
            string sRuleTemplate = "<rule name=\"{1}\" id=\"{2}\" dcomap.open=\"{3}\" qi=\"Recognize text on a page\"><func name=\"Recognize Page OCRA and Barcode\" disabled=\"false\" qi=\"Recognize page\"><a name=\"SetFingerprintRecogPriority\" ns=\"Recog_Shared\" disabled=\"false\"><p type=\"bInter\" name=\"bInter\"/><p type=\"bDebug\" name=\"bDebug\"/><p type=\"strParam\" v=\"true\" name=\"StrParam\"/></a><a name=\"RecognizePageOCR_A\" ns=\"ocr_a\" disabled=\"{8}\"><p type=\"bInter\" name=\"bInter\"/><p type=\"bDebug\" name=\"bDebug\"/></a><a name=\"CreateTextFile\" ns=\"Recog_Shared.rrx\" disabled=\"{9}\"><p type=\"bInter\" name=\"bInter\"/><p type=\"bDebug\" name=\"bDebug\"/></a><a name=\"rrSet\" ns=\"rrunner\" disabled=\"{10}\"><p name=\"varSource\" v=\"{11}\"/><p name=\"varTarget\" v=\"@P.bp_tp\"/></a><a name=\"GetAllBarcodesBP\" ns=\"Barcode_P\" disabled=\"{10}\"><p type=\"bInter\" name=\"bInter\"/><p type=\"bDebug\" name=\"bDebug\"/><p type=\"strParam\" v=\";\" name=\"StrParam\"/></a><a name=\"GoToNextFunction\" ns=\"rrunner.dll\" qi=\"\"/></func>{4}";
            // Of the arguments passed in, only {0} (the retry timeout in seconds) and {4} (the
            // disabled flag of the text-file action) appear in this template.
            string sOCRSFunc = "<func name=\"Recognize Page OCR_S\"><a name=\"RecogContinueOnFailure\" ns=\"Recog_Shared\"><p type=\"bInter\" name=\"bInter\" /><p type=\"bDebug\" name=\"bDebug\" /><p type=\"strParam\" v=\"TRUE\" name=\"StrParam\" /></a><a ns=\"Recog_Shared\" name=\"SetupAutomaticRetry\" qi=\"Ensure auto retry is enabled.\"><p name=\"retryCount\" v=\"1\"/><p name=\"timeout\" v=\"{0}\"/></a><a name=\"RecognizePageOCR_S\" ns=\"com:Datacap.Libraries.ScansoftR.Actions\"></a><a name=\"CreateTextFile\" ns=\"Recog_Shared.rrx\" disabled=\"{4}\"><p type=\"bInter\" name=\"bInter\"/><p type=\"bDebug\" name=\"bDebug\"/></a><a name=\"NormalizeCCO\" ns=\"cco2cco\" disabled=\"false\"><p type=\"bInter\" name=\"bInter\"/><p type=\"bDebug\" name=\"bDebug\"/></a><a name=\"GoToNextFunction\" ns=\"rrunner.dll\" qi=\"\"/></func>";
            string sRuleSet = "";
            // Barcode mask written into {11}. It is replaced only when the current page has
            // barcodes enabled; otherwise the rrSet and barcode actions that would use it are
            // disabled.
            string sBCType = "0";
            foreach (string pageType in theTypes)
            {
                // Each setting key is the option name, a dot and the page type exactly as listed,
                // e.g. 'RecogPage.Invoice'.
                string sDoAnything = "RecogPage." + pageType;
                string sDoReadZones = "ReadZones." + pageType;
                string sDoOCRS = "OCRSPage." + pageType;
                string sDoOCRA = "OCRAPage." + pageType;
                string sDoSaveText = "SaveOCRText." + pageType;
                string sDoBarcodePage = "BarcodesPage." + pageType;
                string sBarTypePage = "BarcodePageSel." + pageType;
                if (true == AppBool(sDoAnything))
                {
                    if (true == AppBool(sDoBarcodePage))
                    {
                        sBCType = Str2BCType(AppString(sBarTypePage));
                    }
                    // Incremented before use, so ids run 1, 2, 3 in the order the enabled page
                    // types appear.
                    iUniqueID++;
                    string sFuncOCRS = "";
                    // OCR/S is added only when OCR/A is off for the page; with both switched on,
                    // only OCR/A runs.
                    if ((true == AppBool(sDoOCRS)) && (false == AppBool(sDoOCRA)))
                    {
                        // Negative settings fall back to defaults (180 seconds, and 5 for the
                        // difference); a value of zero is kept.
                        int iOCRTimeout = AppInt("OCRMaxTime");
                        if (iOCRTimeout < 0)
                        {
                            iOCRTimeout = 180;
                        }
                        int iOCRRetryTimeout = AppInt("OCRMaxTimeRetry");
                        if (iOCRRetryTimeout < 0)
                        {
                            iOCRRetryTimeout = 180;
                        }
                        int iDiff = AppInt("OCREngineTimeoutDiff");
                        if (iDiff < 0)
                        {
                            iDiff = 5;
                        }
                        // The difference is added on top of the engine timeout; for example,
                        // OCRMaxTime 180 and difference 5 put 185 into the SetupAutomaticRetry
                        // timeout.
                        int iTimeout = iOCRTimeout + iDiff;
                        string sTimeout = iTimeout.ToString();
                        int iRetryTimeout = iOCRRetryTimeout + iDiff;
                        string sRetryTimeout = iRetryTimeout.ToString();
                        // In this branch OCR/S is on, so the last argument reduces to 'not
                        // SaveOCRText'. Bools format as True or False in the disabled attributes.
                        sFuncOCRS = string.Format(sOCRSFunc, sTimeout, iOCRTimeout.ToString(), sRetryTimeout, iOCRRetryTimeout.ToString(), ((false == AppBool(sDoSaveText)) || (false == AppBool(sDoOCRS))));
                    }

                    // Slots 0, 5, 6 and 7 receive empty strings. The text-file action runs only
                    // when both OCR/A and save-text are on; for example, OCR/A on with save-text
                    // off gives disabled="True".
                    string sRule = string.Format(sRuleTemplate, "", "RecogPage " + pageType, iUniqueID.ToString(), string.Format("P:{0},P={0}", pageType), sFuncOCRS, "", "", "", ! AppBool(sDoOCRA), ! (AppBool(sDoSaveText) && AppBool(sDoOCRA)), !AppBool(sDoBarcodePage), sBCType);

                    if (AppBool(sDoReadZones) == true)
                    {
                        // Adds two functions. The first reads zones from the matched fingerprint
                        // and marks @P.ZoneRead as FPXML. The second runs the plain zone reader
                        // only when a fingerprint was found and the first function did not set
                        // ZoneRead to FPXML.
                        string sReadZonesRule = "<func name=\"ReadZones if FPX\"><a name=\"rrCompareNot\" ns=\"rrunner.dll\" qi=\"Continue in this function only if a fingerprint has been found.&#xA;\"><p name=\"object1\" v=\"@P.TemplateID\"/><p name=\"object2\" v=\"@EMPTY\"/></a><a name=\"ReadZonesFPX\" ns=\"FPXML\" qi=\"\"><p type=\"bInter\" name=\"bInter\"/><p type=\"bDebug\" name=\"bDebug\"/></a><a name=\"rrSet\" ns=\"rrunner\" qi=\"\"><p name=\"varSource\" v=\"FPXML\"/><p name=\"varTarget\" v=\"@P.ZoneRead\"/></a><a name=\"GoToNextFunction\" ns=\"rrunner.dll\" qi=\"\"/></func><func name=\"ReadZones if not FPX\"><a name=\"rrCompareNot\" ns=\"rrunner.dll\" qi=\"Continue in this function only if a fingerprint has been found.&#xA;\"><p name=\"object1\" v=\"@P.TemplateID\"/><p name=\"object2\" v=\"@EMPTY\"/></a><a name=\"rrCompareNot\" ns=\"rrunner\" qi=\"\"><p name=\"object1\" v=\"@P.ZoneRead\"/><p name=\"object2\" v=\"FPXML\"/></a><a name=\"ReadZones\" ns=\"Zones.dll\" qi=\"\"><p type=\"bInter\" name=\"bInter\"/><p type=\"bDebug\" name=\"bDebug\"/></a><a name=\"GoToNextFunction\" ns=\"rrunner.dll\"/></func>";
                        sRule += sReadZonesRule;
                    }

                    // Final function that sets the rule's return value to True.
                    string sPassRuleset = "<func name=\"Pass Ruleset\"><a name=\"SetReturnValue\" ns=\"rrunner.dll\" qi=\"Fields may not exist for creation, so ignore the error by returning true.&#xA;\"><p type=\"bInter\" name=\"bInter\"/> <p type=\"bDebug\" name=\"bDebug\"/>  <p type=\"strParam\" v=\"True\" name=\"StrParam\"/>   </a></func>";
                    sRule += sPassRuleset;
                    // Closes the rule that the template left open, after the optional read-zones
                    // functions and the pass function.
                    sRule += "</rule>";
                    sRuleSet += sRule;
                    if (AppBool(sDoOCRA))
                    {
                        OCRAPageFound = true;
                    }
                    if (AppBool(sDoReadZones))
                    {
                        bReadZonesUsed = true;
                    }
                }
            }
            // A single release rule follows all page rules; it takes the next id and closes on
            // 'B'.
            if (OCRAPageFound)
            {
                iUniqueID++;
                string sRelease = string.Format("<rule name=\"RecogRelease\" id=\"{0}\" dcomap.close=\"B\" qi=\"Release OCR/A Engine\"><func name=\"RecogRelFunc\" disabled=\"false\" qi=\"Release\"><a name=\"ReleaseEngineOCR_A\" ns=\"ocr_a\" disabled=\"false\"><p type=\"bInter\" name=\"bInter\"/><p type=\"bDebug\" name=\"bDebug\"/></a></func> </rule>", iUniqueID.ToString());
                sRuleSet += sRelease;
            }
            return sRuleSet;
        }

        /// <summary>
        /// Emits one rule per field type whose RecogField.&lt;type&gt; setting is on, opening on
        /// that field type. The snap, barcode, hand-print and OMR actions are switched through
        /// their disabled flags.
        /// </summary>
        private string BuildFieldRules(List<string> theTypes)
        {
            if (theTypes == null)
            {
                return "";
            }
            // Slots: {0} name, {1} id, {2} open map, {3} to {6} disabled flags for snap, barcode,
            // ICR and OMR, {7} barcode mask, {8} OMR background value. The OMR flag also governs
            // the rrSet action that stores the background type.
            string sRuleTemplate = "<rule name=\"{0}\" id=\"{1}\" dcomap.open=\"{2}\"><func name=\"Function1\"><a name=\"SnapCCOtoDCO\" ns=\"Recog_Shared\" disabled=\"{3}\" qi=\"Fill from page results\" ><p type=\"bInter\" name=\"bInter\"/><p type=\"bDebug\" name=\"bDebug\"/></a><a name=\"rrSet\" ns=\"rrunner\" disabled=\"{4}\"><p name=\"varSource\" v=\"{7}\"/><p name=\"varTarget\" v=\"@F.bp_tp\"/></a><a name=\"GetBarcodeBP\" ns=\"Barcode_P.rrx\" disabled=\"{4}\" qi=\"Barcode in field\" ><p type=\"bInter\" name=\"bInter\"/><p type=\"bDebug\" name=\"bDebug\"/></a><a name=\"RecognizeFieldICR_C\" ns=\"icr_c.rrx\" disabled=\"{5}\" qi=\"Hand print field\" ><p type=\"bInter\" name=\"bInter\"/><p type=\"bDebug\" name=\"bDebug\"/></a><a name=\"rrSet\" ns=\"rrunner\" disabled=\"{6}\" qi=\"Set OMR background type\" ><p name=\"varSource\" v=\"{8}\"/><p name=\"varTarget\" v=\"@F.OMRType\"/></a><a name=\"RecognizeFieldOCR_A\" ns=\"ocr_a\" disabled=\"{6}\" qi=\"Check box OMR field\" ><p type=\"bInter\" name=\"bInter\"/><p type=\"bDebug\" name=\"bDebug\"/></a></func></rule>";
            string sBCType = "";
            string sOMRBackgroundType = "";
            string sRuleSet = "";
            foreach (string fieldType in theTypes)
            {
                string sDoAnything = "RecogField." + fieldType;
                string sDoZoneOCRS = "FieldSnapZone." + fieldType;
                string sDoZoneICRC = "FieldICRZone." + fieldType;
                string sDoZoneOMR = "FieldOMRZone." + fieldType;
                string sDoZoneBarcode = "FieldBarcodeZone." + fieldType;
                string sDoLocateZones = "FieldLocateZone." + fieldType;
                string sBarTypeField = "BarcodeZoneSel." + fieldType;
                string sOMRBackgroundField = "FieldOMRBackground." + fieldType;
                // Reset for each field so that one field's barcode or OMR values are not carried
                // over to the next.
                sBCType = "";
                sOMRBackgroundType = "";
                if (true == AppBool(sDoAnything))
                {
                    if (true == AppBool(sDoZoneBarcode))
                    {
                        sBCType = Str2BCType(AppString(sBarTypeField));
                    }
                    if (true == AppBool(sDoZoneOMR))
                    {
                        // The background setting is inserted into the rule exactly as read.
                        sOMRBackgroundType = AppString(sOMRBackgroundField);
                    }
                    else
                    {
                        sOMRBackgroundType = "";
                    }

                    iUniqueID++;
                    // The rule name has no space between 'RecogField' and the type, e.g.
                    // 'RecogFieldTotal'. Ids continue on from the page rules.
                    string sRule = string.Format(sRuleTemplate, "RecogField" + fieldType, iUniqueID.ToString(), string.Format("F:{0},F={0}", fieldType), !AppBool(sDoZoneOCRS), !AppBool(sDoZoneBarcode), !AppBool(sDoZoneICRC), !AppBool(sDoZoneOMR), sBCType, sOMRBackgroundType);
                    sRuleSet += sRule;
                }
            }
            return sRuleSet;
        }

        /// <summary>
        /// Rebuilds the whole ruleset from the current settings on every call. For example,
        /// PageTypes 'Main,Main,Back' gives page types [Main, Back]; with only RecogPage.Main on,
        /// the result holds one page rule with id 1, and field rules start at id 2.
        /// </summary>
        public override string GetRuleset()
        {
            string ReturnValue = "";
            iUniqueID = 0;
            // BuildPageRules is skipped when no page types are listed, so the flag is reset here too.
            bReadZonesUsed = false;

            // The lists are cleared rather than replaced; AddTypeUnique creates them if they are
            // still null.
            if (pageTypes != null)
            {
                pageTypes.Clear();
            }

            if (fieldTypes != null)
            {
                fieldTypes.Clear();
            }

            string sList = null;
            string[] actions = null;
            sList = AppString("PageTypes");
            // Entries are not trimmed, so 'Main, Back' yields ' Back', which looks up keys such as
            // 'RecogPage. Back'. Empty entries from ',,' are dropped by AddTypeUnique.
            actions = sList.Split(',');
            foreach (string name in actions)
            {
                AddPageType(name);
            }
            // Page rules are built only for a non-empty list; otherwise ReturnValue stays empty at
            // this point.
            if ((actions != null) && (sList.Length > 0))
            {
                ReturnValue = BuildPageRules(pageTypes);
            }

            sList = AppString("FieldTypes");
            actions = sList.Split(',');
            foreach (string name in actions)
            {
                AddFieldType(name);
            }
            if ((actions != null) && (sList.Length > 0))
            {
                // Appended after the page rules, so ids keep rising across both sets.
                ReturnValue += BuildFieldRules(fieldTypes);
            }

            if (bReadZonesUsed)
            {
                // Added last with the next free id. It opens on 'B' and points SetDirectoryFPX at
                // the application's fingerprint path.
                string ReadZonesSetup = "<rule name=\"Recog Batch Rule Setup Read Zones\" id=\"" + ++iUniqueID + "\" dcomap.open=\"B\" qi=\"\"><func name=\"Setup FPX Directory\" ><a name=\"SetDirectoryFPX\" ns=\"FPXML\"><p type=\"bInter\" name=\"bInter\"/><p type=\"bDebug\" name=\"bDebug\"/><p type=\"strParam\" v=\"@APPPATH(fingerprint)\" name=\"StrParam\"/></a></func><func name=\"Pass Ruleset\" ><a name=\"SetReturnValue\" ns=\"rrunner.dll\" qi=\"Fields may not exist for creation, so ignore the error by returning true.&#xA;\"><p type=\"bInter\" name=\"bInter\"/><p type=\"bDebug\" name=\"bDebug\"/><p type=\"strParam\" v=\"True\" name=\"StrParam\"/></a></func></rule>";
                ReturnValue = ReturnValue + ReadZonesSetup;
            }
            // When no rule has been emitted, a placeholder rule with a disabled function is used
            // instead.
            if (ReturnValue == "")
            {
                ReturnValue += "<rule name=\"No Rule\" id=\"1\" dcomap.open=\"\" qi=\"\">";
                ReturnValue += "<func name=\"No Func\" disabled=\"true\" qi=\"\">";
                ReturnValue += "</func></rule>";
            }

            // The outer ruleset element always has id 1, with its name and description taken from
            // resources.
            string sWrapper = string.Format("<ruleset name=\"{0}\" id=\"1\" ver=\"1\" qi=\"{1}\">", Properties.Resources.uiRuleSetName, Properties.Resources.uiRuleSetDescription);
            ReturnValue = sWrapper + ReturnValue + "</ruleset>";

            return ReturnValue;
        }

        /// <summary>
        /// Shows the settings in a modal dialog and maps its nullable result: true gives OK, while
        /// false or null gives Cancel.
        /// </summary>
        public override int ShowRuleset()
        {
            Frame dlg = new Frame(this);
            // While the dialog is open its panel is the ruleset's panel, so Save, Close, CanClose
            // and the host's Set calls reach the panel the user sees.
            wpfRSUI previousGUI = rulesetGUI;
            // Swapped in for the lifetime of the dialog and restored afterwards, so a panel
            // created earlier by GetRulesetControl becomes current again once the dialog closes.
            rulesetGUI = dlg.rsui;
            var result = dlg.ShowDialog();
            rulesetGUI = previousGUI;
            if (result == true)
            {
                return (int)DialogResult.OK;
            }
            return (int)DialogResult.Cancel;
        }

        /// <summary>
        /// Current settings panel. It is null until GetRulesetControl creates one or a dialog is
        /// shown, and many OnSet cases do nothing while it is null.
        /// </summary>
        wpfRSUI rulesetGUI=null;
        /// <summary>
        /// Creates the panel once and returns the same instance on later calls.
        /// </summary>
        public override object GetRulesetControl()
        {
            if(rulesetGUI!=null)
            {
                return rulesetGUI;
            }
            rulesetGUI = new wpfRSUI(this);
            return rulesetGUI;
        }

        /// <summary>
        /// Returns whatever was last stored in Result, or null if nothing has been set.
        /// </summary>
        public override object GetUIResult()
        {
            return Result;
        }

        object UIResult;
        internal object Result
        {
            get
            {
                return UIResult;
            }
            set
            {
                UIResult = value;
            }
        }

        /// <summary>
        /// With no editor panel nothing is unsaved, so closing is allowed.
        /// </summary>
        public override bool CanCloseRS()
        {
            return rulesetGUI == null || rulesetGUI.CanCloseRS();
        }

        /// <summary>
        /// Only rule id '1' has its open map stored, under the 'RuleOpen' application value; other
        /// ids are ignored.
        /// </summary>
        public override void OnNewMapOnOpen(string strRuleID, string strNewMapOnOpen)
        {
            if ("1" == strRuleID)
            {
                AppData<string>("RuleOpen", strNewMapOnOpen);
            }
        }
        /// <summary>
        /// Stores the close map for rule '1' only, under 'RuleClose'.
        /// </summary>
        public override void OnNewMapOnClose(string strRuleID, string strNewMapOnClose)
        {
            if ("1" == strRuleID)
            {
                AppData<string>("RuleClose", strNewMapOnClose);
            }
        }
        /// <summary>
        /// Returns the stored open map for rule '1' and null for any other id.
        /// </summary>
        public override string GetRuleMapOnOpen(string strRuleID)
        {
            if ("1" == strRuleID)
            {
                return AppString("RuleOpen");
            }
            return null;
        }
        public override string GetRuleMapOnClose(string strRuleID)
        {
            if ("1" == strRuleID)
            {
                return AppString("RuleClose");
            }
            return null;
        }

        /// <summary>
        /// Lets the base class handle every name first, then forwards host notifications to the
        /// panel. Names not listed here, and the listed cases that do nothing, are handled by the
        /// base alone.
        /// </summary>
        public override void OnSet(string strName, object oValue)
        {
            base.OnSet(strName, oValue);
            switch (strName)
            {
                case "SetupDCO":
                    // Forwarded only when a panel exists; without one, the setup object is not
                    // kept here.
                    if(null!=oValue&& (oValue is TDCOLib.IDCOSetup)&& (null != rulesetGUI))
                    {
                        TDCOLib.IDCOSetup setupDCO = (oValue as TDCOLib.IDCOSetup);
                        rulesetGUI.SetSetupDCO(setupDCO);
                    }
                    break;
                case "DCO":
                    // Summarised into one line of id, type, status, options and text, and passed
                    // through the static wpfRSUI.SetDCO, so it works without a panel instance.
                    if (null != oValue && (oValue is TDCOLib.IDCO))
                    {
                        TDCOLib.IDCO DCO = (oValue as TDCOLib.IDCO);
                        string sDCO = string.Format("ID: \"{0}\" type: \"{1}\" status: \"{2}\" options: \"{3}\" text: \"{4}\"",
                            DCO.ID, DCO.Type,DCO.Status,DCO.Options,DCO.Text);
                        wpfRSUI.SetDCO(sDCO);
                    }
                    break;
                case "CurrentSetupDCO":
                    // Any exception from the panel is swallowed, so a failed update does not reach
                    // the host.
                    try
                    {
                        if (null != rulesetGUI)
                        {
                            // A null value, or a value of another type, clears the panel's current
                            // setup node.
                            if (null != oValue && oValue is TDCOLib.IDCOSetupNode)
                            {
                                TDCOLib.IDCOSetupNode DCO = (oValue as TDCOLib.IDCOSetupNode);
                                rulesetGUI.SetCurrentSetupDCO(DCO);
                            }
                            else
                            {
                                rulesetGUI.SetCurrentSetupDCO(null);
                            }
                        }
                    }
                    catch 
                    {

                    }
                    break;
                case "DCOLocking":
                    if (null != rulesetGUI)
                    {
                        // Locking clears the current setup node in the panel.
                        rulesetGUI.SetCurrentSetupDCO(null);
                    }
                    break;
                case "DCOUnlocking":
                    break;
                case "CurrentDCO":
                    if (null != oValue && (oValue is TDCOLib.IDCO))
                    {
                        TDCOLib.IDCO DCO = (oValue as TDCOLib.IDCO);
                        string sDCO = string.Format("ID: \"{0}\" type: \"{1}\" status: \"{2}\" options: \"{3}\" text: \"{4}\"",
                            DCO.ID, DCO.Type, DCO.Status, DCO.Options, DCO.Text);
                        wpfRSUI.SetCurrentDCO(sDCO);
                    }
                    break;
                case "DCOLocked":
                    break;
                case "DCOUnlocked":
                    break;
                case "Application":
                    if (null != oValue && (oValue is DCAppleLib.IDCAppInfo))
                    {
                        // Only the application name is passed on.
                        DCAppleLib.IDCAppInfo appInfo = (oValue as DCAppleLib.IDCAppInfo);
                        wpfRSUI.SetApplicationName(appInfo.Name);
                    }
                    break;
                case "RRState":
                    break;
                case "Save":
                    // Saving is delegated to the panel and is ignored when there is none.
                    if (null != rulesetGUI)
                    {
                        rulesetGUI.OnSaveRS();
                    }
                    break;
                case "ShowAll":
                    // Ignored unless the value is a bool and a panel exists.
                    if (null != oValue && (oValue is bool)&&(null != rulesetGUI))
                    {
                        bool bShow = (bool)(oValue);
                        rulesetGUI.ShowAllDCOSections(bShow);
                    }
                    break;
                case "Close":
                    // Closing discards the panel's pending changes.
                    if (null != rulesetGUI)
                    {
                        rulesetGUI.DiscardChanges();
                    }
                    break;
                default:
                    break;
            }
        }

        public override object OnGet(string strName)
        {
            return base.OnGet(strName);
        }

        /// <summary>
        /// Turns a '|'-separated list of barcode names into a decimal bit mask. The name at table
        /// position i (counting from 1, so UNKNOWN is skipped) adds 2 to the power i-1, and names
        /// are matched case-insensitively. Example: 'CODE 39|ean-13' gives 256 + 4096 = '4352'; no
        /// match, or an empty list, gives '0'.
        /// </summary>
        public string Str2BCType(string sBCTypeNamesList)
        {
            string sBCType = "";
            int iResult = 0;

            string[] BCTypeNameArr = "UNKNOWN,INDUSTRY 2 OF 5,INTERLEAVED 2 OF 5,IATA 2 OF 5,DATALOGIC 2 OF 5,INVERT 2 OF 5,BCD MATRIX,MATRIX 2 OF 5,CODE 32,CODE 39,CODABAR 2,CODE 93,CODE 128,EAN-13,EAN-8,UPC-A,UPC-E,ADD 5,ADD 2,UCC128/EAN-128,Patch Code,PostNet,PDF417,DataMatrix,Code 39 Extended,Code 93 Extended,QR Code,IntelligentMail,Royal Mail (RM4SCC),Australian Post 4-State Code,Aztec".Split(',');
            string[] TypesList = sBCTypeNamesList.Split('|');
            // The loop starts at 1 so UNKNOWN never contributes. With 30 names after it, the
            // largest bit is 2^29, which fits in an int.
            for(int i=1;i< BCTypeNameArr.Length;i++)
            {
                for (int j = 0; j < TypesList.Length; j++)
                {
                    // Every matching entry adds its value, so a name listed twice is counted
                    // twice; for example, 'CODE 39|Code 39' gives 512.
                    if (BCTypeNameArr[i].ToUpper() == TypesList[j].ToUpper())
                    {
                        // Writes the match to an attached debugger's log.
                        System.Diagnostics.Debugger.Log((int)TraceLevel.Error, "barcode type", "selected: " + TypesList[j]+ "val "+ (Math.Pow(2,i-1)).ToString());
                        iResult += (int)(Math.Pow(2, i-1));
                    }
                }
            }
            sBCType = iResult.ToString();
            System.Diagnostics.Debugger.Log((int)TraceLevel.Error, "barcode type", "barcode type value " +sBCType);
            return sBCType;
        }
    }
}
