using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Security.Cryptography;

namespace ET9300Utilities.ET9300Project
{
    /// <summary>
    /// One conditional choice: Value is used when Expression evaluates to true, or when Expression
    /// is empty.
    /// </summary>
    public class DefineValue
    {
        /// <summary>
        /// Member for the property <see cref="Expression">Expression</see>.
        /// </summary>
        private string _Expression;

        internal string Expression
        {
            get { return _Expression; }
            set
            {
                if (_Expression != value)
                {
                    _Expression = value;
                }
            }
        }

        /// <summary>
        /// Member for the property <see cref="Value">Value</see>.
        /// </summary>
        private string _Value;

        internal string Value
        {
            get { return _Value; }
            set
            {
                if (_Value != value)
                {
                    _Value = value;
                }
            }
        }

        private DefineValue()
        {
            _Expression = string.Empty;
            _Value = string.Empty;
        }

        internal DefineValue(string expression, string value)
        {
            _Expression = expression;
            _Value = value;
        }
    }

    /// <summary>
    /// Items are keyed by Expression, so two entries with the same expression cannot both be added,
    /// and a null expression cannot be used as a key.
    /// </summary>
    public class DefineValueCollection : KeyedCollection<string, DefineValue>
    {
        /// <summary>
        /// Represents the method that will handle the events of the class <see cref="DefineValueCollection">DefineValueCollection</see>.
        /// </summary>
        /// <param name="sender">The instance of the class that throws the event. </param>
        /// <param name="e">Event arguments, see <see cref="System.EventArgs">EventArgs</see> for more information.</param>
        private event EventHandler ItemsChanged;


        internal DefineValueCollection()
            : base()
        { }

        /// <summary>
        /// Raises the ItemsChanged event.
        /// </summary>
        internal virtual void OnItemsChanged()
        {
            // No handler is ever attached in the code shown, so raising the event currently has no
            // effect.
            if (ItemsChanged != null)
                ItemsChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// This method is provided for subclass implementation. <see cref="System.Collections.ObjectModel.Collection&lt;DefaultValue&gt;.ClearItems ()">ClearItems</see> is called by all the public methods that remove items from the collection.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            OnItemsChanged();
        }

        /// <summary>
        /// This method is provided for subclass implementation. <see cref="System.Collections.ObjectModel.Collection&lt;DefaultValue&gt;.RemoveItem (int)">RemoveItem</see> is called by all the public methods that remove items from the collection.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            OnItemsChanged();
        }

        protected override string GetKeyForItem(DefineValue item)
        {
            // The key is read once, when the item is added; changing Expression afterwards leaves
            // the item under its old key.
            return item.Expression;
        } 
    }

    /// <summary>
    /// This class implements the behaviour needed to generate different outputs values, depended on if an expression match the <see cref="SlaveProject">project</see>.
    /// </summary>
    public class Define : AdminInstanceCheck
    {
        #region Define members

        #region Property Name

        /// <summary>
        /// Member for the property <see cref="Name">Name</see>.
        /// </summary>
        private string _Name;

        /// <summary>
        /// Defines the Name of the Define.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                }
            }
        }
        #endregion

        #region Property DefaultValues

        /// <summary>
        /// Member for the property <see cref="DefaultValues">DefaultValues</see>.
        /// </summary>
        private DefineValueCollection _DefaultValues;

        /// <summary>
        /// This property provides a list of <see cref="DefaultValue">DefaultValue</see>s.
        /// Each item in this list is used to check which value to select depended on which property expression that gives a positive result.
        /// The DefaultValue item with an empty expression property will be selected if no other alternative appears.
        /// </summary>
        protected internal DefineValueCollection DefaultValues
        {
            get { return _DefaultValues; }
        }
        #endregion

        #region Property Value

        /// <summary>
        /// Member for the property <see cref="Value">Value</see>.
        /// </summary>
        private string _Value;

        /// <summary>
        /// The Value gives the current Value for this specific <see cref="Define">define</see>.
        /// If no value is stored an empty string is returned.
        /// </summary>
        public virtual string Value
        {
            get
            {
                // A value that was never set reads back as an empty string, never null, so
                // ToString always appends " - ".
                if (_Value != null)
                    return _Value;

                return string.Empty;
            }
            set
            {
                if (_Value != value)
                {
                    _Value = value;
                }
            }
        }
        #endregion
        #endregion
        #region Define constructors
        internal Define(string name)
        {
            _Name = name;
            _DefaultValues = new DefineValueCollection();
            _Value = null;
        }

        internal Define(string name, string value)
        {
            _Name = name;
            _DefaultValues = new DefineValueCollection();
            _Value = value;
        }
        #endregion

        #region Overrides
        public override string ToString()
        {
            if (Value != null)
                return _Name + " - " + Value;
            return _Name;
        }

        /// <summary>
        /// Defines with the same Name compare equal and give the same hash code.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Define)
                return (this.Name == ((Define)obj).Name);
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return (Name ?? string.Empty).GetHashCode();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// This method calculates the value of the current <see cref="Define">define</see> depended on the passed <see cref="DefineCollection">DefineCollection</see>.
        /// </summary>
        /// <param name="defines">The <see cref="DefineCollection">DefineCollection</see> to use.</param>
        /// <returns>Calculated value</returns>
        private string CalculateValue(DefineCollection defines)
        {
            return CalculateValue(null, defines, false);
        }

        #endregion
        #region Internal methods

        /// <summary>
        /// This method calculates the value of the current <see cref="Define">Define</see> element depended of the passed <see cref="DefineCollection">DefineCollection</see>.
        /// Optionally the contained <see cref="Value">Value</see> property is updated.
        /// </summary>
        /// <param name="defines">The <see cref="DefineCollection">DefineCollection</see> to use.</param>
        /// <param name="updateValue">if true then contained <see cref="Value">Value</see> property is updated.</param>
        /// <returns>Calculated value</returns>
        internal string CalculateValue(Define TriggerDefine, DefineCollection defines, bool updateValue)
        {
            // Returns the stored value unchanged when no candidate matches; with no DefaultValues
            // at all, the stored value is returned as is.
            string value = this.Value;

            if (this.DefaultValues != null)
            {
                // When there is exactly one candidate, its expression is not evaluated and its
                // value is always taken.
                if (this.DefaultValues.Count == 1)
                {
                    value = ValueExpression.GetValue(this.DefaultValues[0].Value, defines, false);
                }
                else if (this.DefaultValues.Count > 0)
                {
                    // The first match in list order wins, so an entry with an empty expression
                    // placed early hides every entry after it.
                    for (int i = 0; i < this.DefaultValues.Count; i++)
                    {
                        if ((string.IsNullOrEmpty(this.DefaultValues[i].Expression)) || (CodeGenerator.EvaluateBooleanExpression(TriggerDefine, this.DefaultValues[i].Expression, defines)))
                        {
                            value = ValueExpression.GetValue(this.DefaultValues[i].Value, defines, false);
                            break;
                        }
                    }
                }
            }

            // The Value property is written only when updateValue is set and the result differs
            // from the current value.
            if (updateValue)
            {
                if (value != Value)//Update value only for changes
                    Value = value;
            }

            return value;
        }

        /// <summary>
        /// Same selection rules as the DefineCollection overload, but expressions and values are
        /// resolved against the slave settings.
        /// </summary>
        public string CalculateValue(Define TriggerDefine, SlaveSettingCollection settings, bool updateValue)
        {
            string value = this.Value;

            if (this.DefaultValues != null)
            {
                if (this.DefaultValues.Count == 1)
                {
                    value = ValueExpression.GetValue(this.DefaultValues[0].Value, settings, false);
                }
                else if (this.DefaultValues.Count > 0)
                {
                    for (int i = 0; i < this.DefaultValues.Count; i++)
                    {
                        if ((string.IsNullOrEmpty(this.DefaultValues[i].Expression)) || (CodeGenerator.EvaluateBooleanExpression(TriggerDefine, this.DefaultValues[i].Expression, settings)))
                        {
                            value = ValueExpression.GetValue(this.DefaultValues[i].Value, settings, false);
                            break;
                        }
                    }
                }
            }

            if (updateValue)
            {
                if (value != Value)//Update value only for changes
                    Value = value;
            }

            return value;
        }
        #endregion

        #region Public methods
        public void ClearDefaultValueList()
        {
            if (_DefaultValues != null)
                _DefaultValues.Clear();
        }
        #endregion
    }

    /// <summary>
    /// This class implements a list of <see cref="Define">Define</see> items.
    /// </summary>
    internal class DefineCollection : KeyedCollection<string, Define>
    {
        /// <summary>
        /// Represents the method that will handle the events of the class <see cref="DefineCollection">DefineCollection</see>.
        /// </summary>
        /// <param name="sender">The instance of the class that throws the event. </param>
        /// <param name="e">Event arguments, see <see cref="System.EventArgs">EventArgs</see> for more information.</param>
        private event EventHandler ItemsChanged;
        /// <summary>
        ///  This internal method adds a list of <see cref="Define">Define</see> items to this <see cref="DefineCollection">DefineCollection</see>.
        /// </summary>
        /// <param name="defines">The <see cref="Define">Define</see> items to add.</param>
		private void AddRange(Define[] defines)
        {
            // A null array is rejected; each Define is copied by name and value only, so the
            // DefaultValues of the source are not carried over.
            if (defines == null)
            {
                throw new ArgumentNullException("defines shall not be null");
            }

            for (int i = 0; i < defines.Length; i++)
            {
                // Adding two Defines with the same Name throws, because Name is the key.
                this.Add(new Define(defines[i].Name, defines[i].Value));
            }
        }


        internal DefineCollection()
            : base()
        { }

        /// <summary>
        /// Raises the ItemsChanged event.
        /// </summary>
        internal virtual void OnItemsChanged()
        {
            if (ItemsChanged != null)
                ItemsChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// This method is provided for subclass implementation. <see cref="System.Collections.ObjectModel.Collection&lt;DefaultValue&gt;.ClearItems ()">ClearItems</see> is called by all the public methods that remove items from the collection.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            OnItemsChanged();
        }

        /// <summary>
        /// This method is provided for subclass implementation. <see cref="System.Collections.ObjectModel.Collection&lt;DefaultValue&gt;.RemoveItem (int)">RemoveItem</see> is called by all the public methods that remove items from the collection.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            OnItemsChanged();
        }

        protected override string GetKeyForItem(Define item)
        {
            return item.Name;
        }

        /// <summary>
        /// The same Define instances are added rather than copies, and a duplicate Name in the list
        /// throws from Add.
        /// </summary>
        public static DefineCollection Convert(List<Define> definelist)
        {
            if (definelist == null)
            {
                return null;
            }

            DefineCollection collection = new DefineCollection();
            for (int i = 0; i < definelist.Count; i++)
            {
                collection.Add(definelist[i]);
            }
            return collection;
        }
    }

    /// <summary>
    /// Maps readable names to the setting identifiers that are used as keys in the project's
    /// settings.
    /// </summary>
    public class SettingNames
    {
        public static string VendorName { get { return "VENDOR_NAME"; } }
        public static string VendorImage { get { return "VENDOR_IMAGE"; } }

        public static string GroupName { get { return "GROUP_NAME"; } }
        public static string GroupImage { get { return "GROUP_IMAGE"; } }

        public static string DeviceName { get { return "DEVICE_NAME"; } }
        public static string DeviceNameLength { get { return "DEVICE_NAME_LEN"; } }
        public static string DeviceImage { get { return "DEVICE_IMAGE"; } }
        public static string VendorID { get { return "VENDOR_ID"; } }
        public static string ProductCode { get { return "PRODUCT_CODE"; } }
        public static string RevisionNumber { get { return "REVISION_NUMBER"; } }
        public static string SerialNumber { get { return "SERIAL_NUMBER"; } }
        public static string HardwareVersion { get { return "DEVICE_HW_VERSION"; } }
        public static string SoftwareVersion { get { return "DEVICE_SW_VERSION"; } }
        public static string PreopTimeout { get { return "PREOPTIMEOUT"; } }
        public static string SafeopOpTimeout { get { return "SAFEOP2OPTIMEOUT"; } }
        public static string ExplicitDeviceId { get { return "EXPLICIT_DEVICE_ID"; } }
        public static string BootStateSupported { get { return "BOOTSTRAPMODE_SUPPORTED"; } }
        public static string DeviceProfile0x1000 { get { return "DEVICE_PROFILE_TYPE"; } }

        public static string PIC24uController { get { return "_PIC24"; } }
        public static string PIC18uController { get { return "_PIC18"; } }
        public static string FC1100_HW_WIN32 { get { return "FC1100_HW"; } }
        public static string EL9800_HW { get { return "EL9800_HW"; } }

        public static string EscConfigData { get { return "ESC_CONFIG_DATA"; } }
        public static string CreateEepromContent { get { return "CREATE_EEPROM_CONTENT"; } }
        public static string EepromSize { get { return "ESC_EEPROM_SIZE"; } }
        public static string TestApplication { get { return "TEST_APPLICATION"; } }
        public static string El9800Application { get { return "EL9800_APPLICATION"; } }
        public static string Cia402Device { get { return "CiA402_DEVICE"; } }
        public static string SampleApplication { get { return "SAMPLE_APPLICATION"; } }
        public static string SampleApplicationInterface { get { return "SAMPLE_APPLICATION_INTERFACE"; } }
        public static string ApplicationFile { get { return "APPLICATION_FILE"; } }

        public static string MaxPdOutSize { get { return "MAX_PD_OUTPUT_SIZE"; } }
        public static string OutPdSmAddress { get { return "DEF_PD_WRITE_ADDRESS"; } }
        public static string MaxPdInSize { get { return "MAX_PD_INPUT_SIZE"; } }
        public static string InPdSmAddress { get { return "DEF_PD_READ_ADDRESS"; } }


        public static string CoeSupported { get { return "COE_SUPPORTED"; } }
        public static string CoeCompleteAccessSupported { get { return "COMPLETE_ACCESS_SUPPORTED"; } }
        public static string CoeSegmentedSupported { get { return "SEGMENTED_SDO_SUPPORTED"; } }
        public static string AoeSupported { get { return "AOE_SUPPORTED"; } }
        public static string VoeSupported { get { return "VOE_SUPPORTED"; } }
        public static string SoeSupported { get { return "SOE_SUPPORTED"; } }
        public static string EoeSupported { get { return "EOE_SUPPORTED"; } }
        public static string FoeSupported { get { return "FOE_SUPPORTED"; } }
        public static string MailboxSupported { get { return "MAILBOX_SUPPORTED"; } }
        public static string DiagnosisSupported { get { return "DIAGNOSIS_SUPPORTED"; } }
        public static string MaxDiagMessages { get { return "MAX_DIAG_MSG"; } }
        public static string BackupSupported { get { return "BACKUP_PARAMETER_SUPPORTED"; } }

        public static string MinMbxSize { get { return "MIN_MBX_SIZE"; } }
        public static string DefMbxSize { get { return "DEF_MBX_SIZE"; } }
        public static string MaxMbxSize { get { return "MAX_MBX_SIZE"; } }
        public static string MinMbxWriteAddress { get { return "MIN_MBX_WRITE_ADDRESS"; } }
        public static string DefMbxWriteAddress { get { return "DEF_MBX_WRITE_ADDRESS"; } }
        public static string MaxMbxWriteAddress { get { return "MAX_MBX_WRITE_ADDRESS"; } }
        public static string MinMbxReadAddress { get { return "MIN_MBX_READ_ADDRESS"; } }
        public static string DefMbxReadAddress { get { return "DEF_MBX_READ_ADDRESS"; } }
        public static string MaxMbxReadAddress { get { return "MAX_MBX_READ_ADDRESS"; } }

        public static string MailboxQueue { get { return "MAILBOX_QUEUE"; } }
        public static string EmergencySupported { get { return "EMERGENCY_SUPPORTED"; } }
        public static string AlEventEnabled { get { return "AL_EVENT_ENABLED"; } }
        public static string DcSupported { get { return "DC_SUPPORTED"; } }
        public static string OutputDelayTime { get { return "PD_OUTPUT_DELAY_TIME"; } }
        public static string OutputCalcAndCopyTime { get { return "PD_OUTPUT_CALC_AND_COPY_TIME"; } }
        public static string InputCalcAndCopyTime { get { return "PD_INPUT_CALC_AND_COPY_TIME"; } }
        public static string InputDelayTime { get { return "PD_INPUT_DELAY_TIME"; } }
        public static string MinPdCycleTime { get { return "MIN_PD_CYCLE_TIME"; } }
    }
}
