using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Linq;


namespace TaldeTo
{
    /// <summary>
    /// Dictionary object supporting case insensative lookup, list of allowed or forbidden keys and persists allowed/forbidden key sets to xml file.
    /// </summary>
    public class ValidatedDictionary
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="allowedkeyfactory">The function to create the list of allowed keys.</param>
        /// <param name="forbiddenkeyfactory">The function to create the list of forbidden keys.</param>
        /// <param name="allowunforbiddenkeys"><b><u>True</u></b> allows keys that are not specified to be allowed or forbiden.<br /><b><u>False</u></b> requires specifying all keys to be stored.</param>
        public ValidatedDictionary(delKeyNameFactory allowedkeyfactory = null, delKeyNameFactory forbiddenkeyfactory = null, bool allowunforbiddenkeys = false)
        {
            this.AllowUnforbiddenKeys = allowunforbiddenkeys;
            this.delSavedAllowedKeyFactory = allowedkeyfactory;
            this.delSavedForbiddenKeyFactory = forbiddenkeyfactory;
            
            this.Values = new Dictionary<string, string>();
            this.Errors = new List<string>();
            this.RefreshRules(); 
        }


        /// <summary>
        /// Keys Factory Delegate types.
        /// </summary>
        /// <returns>
        /// The keys produced by this function define what keys are allowed or forbidden.
        /// </returns>
        private delKeyNameFactory delSavedAllowedKeyFactory;
        private delKeyNameFactory delSavedForbiddenKeyFactory;
        /// <summary>
        /// <b><u>True</u></b> allows keys that are not specified to be allowed or forbiden.<br />
        /// <b><u>False</u></b> requires specifying all keys to be stored.
        /// </summary>
        private bool AllowUnforbiddenKeys;

        /// <summary>
        /// Optional. A list of keys that if specified in the OpenCD object will be passed to the gateway.
        /// Leave empty if using a forbidden keys only and allowunforbiddenkeys is False.
        /// </summary>
        protected List<string> AllowedKeys;
        /// <summary>
        /// Optional. A list of keys that if specified in the OpenCD object will not be passed to the gateway.
        /// </summary>
        protected List<string> ForbiddenKeys;
       
        /// <summary>
        /// Dictionary of Lists of keys & values
        /// </summary>
        public Dictionary<string, string> Values;
        /// <summary>
        /// The list of compiled errors that may have occurred during communication and interpretation of messages between the client and gateway.
        /// </summary>
        public List<string> Errors;


        /// <summary>
        /// Determines the expected persistant data file path.
        /// </summary>
        /// <returns>
        /// Returns the full expected persistant data file path.
        /// </returns>
        public static string FieldList_FileName() 
        {
            // The file sits beside the executing assembly, not in the working directory, so every
            // program that uses this assembly from the same folder shares one file.
            string path = Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location));
            return path + "\\FieldDefinitions.cfg";
        }
        /// <summary>
        /// Load a set of persotent rules from disk if they exist.
        /// </summary>
        /// <param name="allowed">Load the allowed list <b>(<u>True</u></b>) or forbidden list <b>(<u>False</u></b>).</param>
        /// <returns>
        /// Returns True if the load found rule data.<br/>Returns False if the file or data was not found.
        /// </returns>
        public bool Load(bool allowed)
        {
            bool _return = false;

            // The list being loaded is emptied even when the file or section is missing, so a
            // failed load leaves it empty.
            if (allowed)
            { AllowedKeys.Clear(); }
            else
            { ForbiddenKeys.Clear(); }

            // Get file name and path
            string FileName = FieldList_FileName();
            // The section name combines the runtime type name with the list kind, so each subclass
            // keeps its own allowed and forbidden sections in the shared file.
            string _subfieldname = this.GetType().Name + (allowed ? "_Allowed" : "_Forbidden");
            string _fieldroot = "FieldDefinitions";

            if (File.Exists(FileName))
            {   // Load Data
                XmlDocument xmlSaved = new XmlDocument();
                xmlSaved.Load(FileName);

                if (xmlSaved.GetElementsByTagName(_fieldroot).Count > 0)
                {
                    XmlNode xmlroot = xmlSaved.SelectSingleNode(_fieldroot);
                    if (xmlroot != null)
                    {
                        XmlNode rulenode = xmlroot.SelectSingleNode(_subfieldname);
                        if (rulenode != null)
                        {
                            // The method returns true as soon as the section exists, even if it
                            // holds no entries.
                            _return = true;
                            XmlNodeList nodes = rulenode.SelectNodes("Fields/field");
                            foreach (XmlNode node in nodes)
                            {
                                if (allowed)
                                { AllowedKeys.Add(node.InnerText); }
                                else
                                { ForbiddenKeys.Add(node.InnerText); }
                            }
                        }
                    }
                }
            }

            return _return;
        }
        /// <summary>
        /// Save a set of persistant rules to disk.
        /// </summary>
        /// <param name="allowed">Save to the allowed list <b>(<u>True</u></b>) or forbidden list <b>(<u>False</u></b>).</param>
        /// <param name="fields">The list of rules to be saved.</param>
        public void Save(bool allowed, List<string> fields)
        {
            // Get file name and path
            string FileName = FieldList_FileName();
            string _feildroot = "FieldDefinitions";
            string _fieldname = this.GetType().Name + (allowed ? "_Allowed" : "_Forbidden");

            XmlDocument xmlSaved = new XmlDocument();

            // The existing file is loaded so that sections for other types and for the other list
            // kind are kept. Only this type's section of the chosen kind is removed, then written
            // again.
            if (File.Exists(FileName))
            {   // Load Data
                xmlSaved.Load(FileName);
                if (xmlSaved.GetElementsByTagName(_feildroot).Count > 0)
                {
                    XmlNode xmlroot = xmlSaved.SelectSingleNode(_feildroot);
                    if (xmlroot != null)
                    {
                        XmlNode node = xmlroot.SelectSingleNode(_fieldname);
                        if (node != null)
                        { xmlroot.RemoveChild(node); }
                    }
                }
            }
            // Add XML version and encoding if new file
            if (xmlSaved.DocumentElement == null)
            {
                XmlNode declarNode = xmlSaved.CreateNode(XmlNodeType.XmlDeclaration, "", "");
                xmlSaved.AppendChild(declarNode);
            }
            // Add root element
            if (xmlSaved.GetElementsByTagName(_feildroot).Count == 0)
            {
                XmlNode rootNode = xmlSaved.CreateNode(XmlNodeType.Element, _feildroot, "");
                xmlSaved.AppendChild(rootNode);
            }
            // Get root element
            XmlNode root = xmlSaved.SelectSingleNode(_feildroot);
            if (root != null)
            {
                // The layout is FieldDefinitions, then the section element, then Fields, then one
                // field element for each entry.
                XmlNode node = xmlSaved.CreateElement(_fieldname);

                XmlElement fieldarr = xmlSaved.CreateElement("Fields");
                string fld = "field";
                foreach (string value in fields)
                {
                    XmlElement sub = xmlSaved.CreateElement(fld);
                    sub.InnerText = value;
                    fieldarr.AppendChild(sub);
                }

                node.AppendChild(fieldarr);
                root.AppendChild(node);
            }
            // Save the file
            xmlSaved.Save(FileName);
        }

        /// <summary>
        /// Create a new factory with values and reload the persistant file values into the rules.
        /// </summary>
        /// <param name="allowedkeyfactory">The function to create the list of allowed keys.</param>
        /// <param name="forbiddenkeyfactory">The function to create the list of forbidden keys.</param>
        /// <param name="allowunforbiddenkeys">
        /// Determines if keys that are not in the allowed or forbidden list should be allowed or forbidden.
        /// <br /><b><u>True</u></b> allows keys that are not in the allowed or forbidden lists.
        /// <br /><b><u>False</u></b> will force appending all keys passed to this.Add() to one of the Keys lists.</param>
        public void SetRules(delKeyNameFactory allowedkeyfactory, delKeyNameFactory forbiddenkeyfactory = null, bool allowunforbiddenkeys = false)
        {
            this.AllowUnforbiddenKeys = allowunforbiddenkeys;
            this.delSavedAllowedKeyFactory = allowedkeyfactory;
            this.delSavedForbiddenKeyFactory = forbiddenkeyfactory;

            this.RefreshRules();
        }
        /// <summary>
        /// Rebuild the rules.
        /// </summary>
        public void RefreshRules()
        {
            // The old lists are emptied before being replaced, so any code still holding a
            // reference to a previous list sees it empty after a refresh.
            if (AllowedKeys != null) { AllowedKeys.Clear(); }
            if (ForbiddenKeys != null) { ForbiddenKeys.Clear(); }

            // Each factory is called here and again on every later RefreshRules or SetRules, so a
            // factory that reads or writes the configuration file does so each time the rules are
            // rebuilt.
            AllowedKeys = (delSavedAllowedKeyFactory != null) ? delSavedAllowedKeyFactory() : new List<string>();
            ForbiddenKeys = (delSavedForbiddenKeyFactory != null) ? delSavedForbiddenKeyFactory() : new List<string>();

            // Stored values are discarded whenever the rules change, because entries accepted
            // under the old lists might not pass the new ones.
            this.Clear();
        }
        /// <summary>
        /// Load a dictionary of values into this objects Keys and Values Dictionary.
        /// </summary>
        /// <param name="values">The dictionary of values to be loaded.</param>
        /// <param name="suppress_exceptions">
        /// Determines whether exception is thrown or silently ignored.
        /// <br /><b><u>True</u></b> will silently ignore exceptions.
        /// <br /><b><u>False</u></b> will throw and exception containing the first error encountered is thrown.</param>
        /// <returns>
        /// Returns True in all keys and values were loaded into this objects Keys and Values Dictionary successfully.<br />
        /// Returns False if one or more exceptions occured and suppress_exceptions is set.
        /// </returns>
        public bool Load(Dictionary<string, string> values, bool suppress_exceptions = false)
        {
            bool _return = false;

            // Errors from earlier calls are cleared first, so afterwards the list reflects only
            // this load.
            Errors.Clear();
            if (values != null)
            {
                _return = true;
                foreach (string key in values.Keys)
                {
                    // Every key is tried even after a failure, so Errors collects one message for
                    // each rejected key, not just the first.
                    if (!this.Add(key, values[key], true))
                    { _return = false; }
                }
            }
            else
            {
                Errors.Add("Error During Load() : provided values list is null");
            }

            // Only the first collected error becomes the exception message. The values that were
            // accepted stay stored even when this throws.
            if (!_return && !suppress_exceptions)
            { throw new Exception(Errors.FirstOrDefault()); }

            return _return;
        }
        /// <summary>
        /// Attempt to add the provided key and value pair to this objects Keys and Values Dictionary/
        /// </summary>
        /// <param name="key">The key value to be added.</param>
        /// <param name="value">The value to be assigned to the key.</param>
        /// <param name="suppress_exceptions">
        /// Determines whether exception is thrown or silently ignored.
        /// <br /><b><u>True</u></b> will silently ignore exceptions.
        /// <br /><b><u>False</u></b> will throw and exception.</param>
        /// <returns>
        /// Returns True if the Key and Value were added or updated sucessfully.<br />
        /// Returns False if the Key/Value pair were not saved due to validation restraints.
        /// </returns>
        public bool Add(string key, string value, bool suppress_exceptions = false)
        {
            bool _return = false;

            // A null key is treated as an empty string. The key is changed to the spelling stored
            // in the rule lists, so "AUDITNO" is saved as "auditno" and repeated adds with
            // different casing update one entry.
            string newkey = FixKeyCase(key ?? "");

            if (ValidateKey(newkey))
            {
                _return = true;

                // An existing key has its value overwritten instead of being added again, which
                // would throw on a duplicate key.
                if (Values.Keys.Contains(newkey))
                {
                    Values[newkey] = value;
                }
                else
                {
                    Values.Add(newkey, value);
                }
            }
            else
            {
                // The rejected key is reported in its corrected form, which is empty when it
                // matched no list.
                string newerr = "Error During Add(" + newkey + ", " + value + ") : Invalid Key";
                Errors.Add(newerr);
                if (!suppress_exceptions)
                { throw new Exception(newerr); }
            }
            return _return;
        }
        /// <summary>
        /// Clear the Values list and Errors list.
        /// </summary>
        public void Clear()
        {
            Values.Clear();
            Errors.Clear();
        }
        /// <summary>
        /// Perform a case insensative lookup of corsponding value from this objects Keys and Values Dictionary.
        /// </summary>
        /// <param name="key">The key to search.</param>
        /// <returns>
        /// Case insensative lookup of corsponding value from this objects Keys and Values Dictionary.
        /// </returns>
        public string CaseInsensativeFind(string key)
        {
            string _return = "";

            foreach (string _key in Values.Keys)
            {
                // The loop does not stop at the first match, so if several stored keys differ only
                // in case or spacing, the last one enumerated is returned. An empty string is
                // returned when nothing matches, so it cannot be told apart from a stored empty
                // value.
                if (_key.Trim().ToUpper() == key.Trim().ToUpper())
                { _return = Values[_key]; }
            }

            return _return;
        }
        /// <summary>
        /// Perform a case insensative lookup of correct exact key case from the list of allowed and forbidden keys.
        /// </summary>
        /// <param name="key">The key to search.</param>
        /// <returns>
        /// Return Case Exact key from the list of allowed or forbidden keys.
        /// </returns>
        private string FixKeyCase(string key)
        {
            string _return = "";

            if (AllowedKeys != null)
            {
                foreach (string _key in AllowedKeys)
                {
                    // Comparison trims and upper-cases both sides, so " AUDITNO" matches
                    // "auditno". If several list entries match, the last one wins.
                    if (_key.Trim().ToUpper() == key.Trim().ToUpper())
                    { _return = _key; }
                }
            }

            // The allowed list is searched before the forbidden list, so a name on both lists
            // takes the spelling from the allowed list.
            if (_return == "" && ForbiddenKeys != null)
            {
                foreach (string _key in ForbiddenKeys)
                {
                    if (_key.Trim().ToUpper() == key.Trim().ToUpper())
                    { _return = _key; }
                }
            }

            // An unlisted key keeps the caller's own spelling only when unforbidden keys are
            // allowed. Otherwise it becomes an empty string.
            if (_return == "" && AllowUnforbiddenKeys)
            {
                _return = key;
            }

            return _return;
        }
        /// <summary>
        /// Validates the key against the list of allowed keys and forbidden keys.
        /// </summary>
        /// <param name="key">The key to validate.</param>
        /// <returns>
        /// Returns True if the key was validated successfully.<br />
        /// Returns False if the key does not validate.
        /// </returns>
        private bool ValidateKey(string key)
        {
            // With AllowUnforbiddenKeys set, a key starts out valid even when it is on no list.
            // Otherwise it must match an allowed key to pass.
            bool _return = AllowUnforbiddenKeys;

            if (AllowedKeys != null)
            {
                foreach (string _key in AllowedKeys)
                {
                    if (_key.Trim().ToUpper() == key.Trim().ToUpper())
                    { _return = true; }
                }
            }

            // The forbidden list is checked only after a key has passed the first test, and a
            // match here rejects it even when it is also on the allowed list.
            if (_return && ForbiddenKeys != null)
            {
                foreach (string _key in ForbiddenKeys)
                {
                    if (_key.Trim().ToUpper() == key.Trim().ToUpper())
                    { _return = false; }
                }
            }

            return _return;
        }

        /// <summary>
        /// This command provides a method to use the provided Keys and Values from this object as construct a XML transmission format.
        /// </summary>
        /// <param name="Fields2Skip">List of keys to skip when building the Xml.</param>
        /// <returns>
        /// This command returns the string of the built Xml.
        /// </returns>
        public string AsXML(List<string> Fields2Skip = null)
        {
            string _return = "";
            if (Values.Keys.Count > 0)
            {
                bool add;

                foreach (string _key in Values.Keys)
                {
                    add = true;
                    if (Fields2Skip != null)
                    {
                        foreach (string SkipKey in Fields2Skip)
                        {
                            // The skip list is matched in the same trimmed, case-insensitive way
                            // as the rule lists.
                            if (_key.Trim().ToUpper() == SkipKey.Trim().ToUpper())
                            { add = false; }
                        }
                    }
                    // Null, empty or whitespace-only values are left out of the XML entirely.
                    if (add && !string.IsNullOrWhiteSpace(Values[_key]))
                    {
                        // Each value is URL-encoded before being wrapped, and the fragments are
                        // joined with no enclosing root element.
                        _return += Utility.optionalxml(_key, Utility.UrlEncode(Values[_key]));
                    }
                }
            }
            return _return;
        }
    }
    /// <summary>
    /// This ValidatedDictionary is used to ensure the Transaction values provided.
    /// </summary>
    public class ProcessTransactionDictionary : ValidatedDictionary
    {
        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ProcessTransactionDictionary()
            : base (null, null, false)
        { 
            // The base constructor has already run RefreshRules with no factories, so both lists
            // start empty; this call installs the derived factories and rebuilds the rules from
            // them.
            SetRules(new delKeyNameFactory(AllowedKeyFactory), new delKeyNameFactory(ForbiddenKeyFactory));    
        }

        #endregion
        /// <summary>
        /// A factory that returns the list of Keys that are allowed.
        /// </summary>
        /// <returns>
        /// List of keys that are allowed to passed to the ProcessTransaction function.
        /// </returns>
        protected List<string> AllowedKeyFactory()
        {
            List<string> _return = new List<string>();

            // Get From Disk
            if (!Load(true))
            { // Create sample
                Default_Keys(true, _return);
                Save(true, _return);
            }
            else
            { _return.AddRange(AllowedKeys); }

            return _return;
        }
        /// <summary>
        /// A factory that returns the list of Keys that are forbidden.
        /// </summary>
        /// <returns>
        /// List of keys that are not allowed to passed to the ProcessTransaction function.
        /// </returns>
        protected List<string> ForbiddenKeyFactory()
        {
            // This list stays empty unless Load fills it. Default_Keys adds no forbidden keys, so
            // the forbidden section is written with no entries.
            List<string> _return = new List<string>();

            // Get From Disk
            if (!Load(false))
            { // Create sample
                Default_Keys(false, _return);
                Save(false, _return);
            }
            else
            { _return.AddRange(ForbiddenKeys); }

            return _return;
        }
        /// <summary>
        /// Simple factory to build a list of default xml transmisson fields.
        /// Only needed if persistant data not yet created on disk.
        /// </summary>
        /// <param name="allowed">Build the allowed list <b>(<u>True</u></b>) or forbidden list <b>(<u>False</u></b>).</param>
        /// <param name="keys">The list the default keys are added to.</param>
        protected void Default_Keys(bool allowed, List<string> keys)
        {
            // These names become the allowed list only when the configuration file has no allowed
            // section for this type. After that the file takes precedence.
            if (allowed)
            {
                keys.Add("AmtClinic4W");
                keys.Add("AmtDental4X");
                keys.Add("AmtHealth4S");
                keys.Add("AmtPrescr4U");
                keys.Add("AmtVision4V");
                keys.Add("Auditadjust");
                keys.Add("auditno");
                keys.Add("chargetype");               
                keys.Add("checkindate");
                keys.Add("checkintime");
                keys.Add("checkoutdate");
                keys.Add("checkouttime");
                keys.Add("customercode");
                keys.Add("duplicates_window");
                keys.Add("ebt");
                keys.Add("ebt_transid");
                keys.Add("egoodsindicator");
                keys.Add("extracharge");
                keys.Add("feeusagetype");
                keys.Add("IIASindicator");
                keys.Add("IIASVerified");
                keys.Add("match_window");
                keys.Add("nonroomcharge");
                keys.Add("noshow");
                keys.Add("prestigiousind");
                keys.Add("quasicash");
                keys.Add("RentalAgrmntNbr");
                keys.Add("rentalcity");
                keys.Add("RentalClassID");
                keys.Add("rentaldate");
                keys.Add("rentaldistance");
                keys.Add("rentaldistanceunit");
                keys.Add("rentallocationdba");
                keys.Add("rentalreturndate");
                keys.Add("rentalreturntime");
                keys.Add("rentalstate");
                keys.Add("rentaltime");
                keys.Add("rentername");
                keys.Add("retrievalrefno");
                keys.Add("returncity");
                keys.Add("returnlocationid");
                keys.Add("returnstate");
                keys.Add("roomamount");
                keys.Add("roomnumber");
                keys.Add("roomrate");
                keys.Add("roomratetax");
                keys.Add("roomtax");
                keys.Add("shipdate");
                keys.Add("stayduration");
                keys.Add("use_pooled");
                keys.Add("vehicleclassid");
                keys.Add("voucherno");
            }
        }
    }
}
