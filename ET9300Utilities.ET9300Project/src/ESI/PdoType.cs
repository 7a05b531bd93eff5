using System.Linq;

namespace ET9300Utilities.ET9300Project.ESI
{


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PdoType
    {

        private PdoTypeIndex indexField;

        private NameType[] nameField;

        private PdoTypeExclude[] excludeField;

        private PdoTypeEntry[] entryField;

        private int[] excludedSmField;

        private bool fixedField;

        private bool fixedFieldSpecified;

        private bool mandatoryField;

        private bool mandatoryFieldSpecified;

        private bool virtualField;

        private bool virtualFieldSpecified;

        private int smField;

        private bool smFieldSpecified;

        private int suField;

        private bool suFieldSpecified;

        private int pdoOrderField;

        private bool pdoOrderFieldSpecified;

        private int oSFacField;

        private bool oSFacFieldSpecified;

        private int oSMinField;

        private bool oSMinFieldSpecified;

        private int oSMaxField;

        private bool oSMaxFieldSpecified;

        private int oSIndexIncField;

        private bool oSIndexIncFieldSpecified;

        private bool overwrittenByModuleField;

        private bool overwrittenByModuleFieldSpecified;

        private bool sRA_ParameterField;

        private bool sRA_ParameterFieldSpecified;

        /// <remarks/>
        public PdoTypeIndex Index
        {
            get
            {
                return this.indexField;
            }
            set
            {
                this.indexField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Name")]
        public NameType[] Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Exclude")]
        public PdoTypeExclude[] Exclude
        {
            get
            {
                return this.excludeField;
            }
            set
            {
                this.excludeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Entry")]
        public PdoTypeEntry[] Entry
        {
            get
            {
                return this.entryField;
            }
            set
            {
                this.entryField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ExcludedSm")]
        public int[] ExcludedSm
        {
            get
            {
                return this.excludedSmField;
            }
            set
            {
                this.excludedSmField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Fixed
        {
            get
            {
                return this.fixedField;
            }
            set
            {
                this.fixedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FixedSpecified
        {
            get
            {
                return this.fixedFieldSpecified;
            }
            set
            {
                this.fixedFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Mandatory
        {
            get
            {
                return this.mandatoryField;
            }
            set
            {
                this.mandatoryField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MandatorySpecified
        {
            get
            {
                return this.mandatoryFieldSpecified;
            }
            set
            {
                this.mandatoryFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Virtual
        {
            get
            {
                return this.virtualField;
            }
            set
            {
                this.virtualField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VirtualSpecified
        {
            get
            {
                return this.virtualFieldSpecified;
            }
            set
            {
                this.virtualFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Sm
        {
            get
            {
                return this.smField;
            }
            set
            {
                this.smField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SmSpecified
        {
            get
            {
                return this.smFieldSpecified;
            }
            set
            {
                this.smFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Su
        {
            get
            {
                return this.suField;
            }
            set
            {
                this.suField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SuSpecified
        {
            get
            {
                return this.suFieldSpecified;
            }
            set
            {
                this.suFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int PdoOrder
        {
            get
            {
                return this.pdoOrderField;
            }
            set
            {
                this.pdoOrderField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PdoOrderSpecified
        {
            get
            {
                return this.pdoOrderFieldSpecified;
            }
            set
            {
                this.pdoOrderFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int OSFac
        {
            get
            {
                return this.oSFacField;
            }
            set
            {
                this.oSFacField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OSFacSpecified
        {
            get
            {
                return this.oSFacFieldSpecified;
            }
            set
            {
                this.oSFacFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int OSMin
        {
            get
            {
                return this.oSMinField;
            }
            set
            {
                this.oSMinField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OSMinSpecified
        {
            get
            {
                return this.oSMinFieldSpecified;
            }
            set
            {
                this.oSMinFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int OSMax
        {
            get
            {
                return this.oSMaxField;
            }
            set
            {
                this.oSMaxField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OSMaxSpecified
        {
            get
            {
                return this.oSMaxFieldSpecified;
            }
            set
            {
                this.oSMaxFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int OSIndexInc
        {
            get
            {
                return this.oSIndexIncField;
            }
            set
            {
                this.oSIndexIncField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OSIndexIncSpecified
        {
            get
            {
                return this.oSIndexIncFieldSpecified;
            }
            set
            {
                this.oSIndexIncFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool OverwrittenByModule
        {
            get
            {
                return this.overwrittenByModuleField;
            }
            set
            {
                this.overwrittenByModuleField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OverwrittenByModuleSpecified
        {
            get
            {
                return this.overwrittenByModuleFieldSpecified;
            }
            set
            {
                this.overwrittenByModuleFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool SRA_Parameter
        {
            get
            {
                return this.sRA_ParameterField;
            }
            set
            {
                this.sRA_ParameterField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SRA_ParameterSpecified
        {
            get
            {
                return this.sRA_ParameterFieldSpecified;
            }
            set
            {
                this.sRA_ParameterFieldSpecified = value;
            }
        }

        /// <summary>
        /// Builds a list of pdoTypes from a given objectlist.
        /// The objectlist has to contain at least RxPdos (0x1600 - 0x17ff) or
        /// TxPdos (0x1A00 - 0x1bff)
        /// </summary>
        /// <param name="objectlist">ObjectInfoCollection containing the RxPdo or TxPdo items</param>
        /// <param name="rxtxPdo">Has to be "RxPdo" or "TxPdo" to define what type of pdoObject is listet in the objectlist</param>
        public static System.Collections.Generic.List<PdoType> CreatePdoElements(ApplicationHandler.ObjectInfoCollection objectlist, string rxtxPdo)
        {
            System.Collections.Generic.List<PdoType> pdolist = new System.Collections.Generic.List<PdoType>();
            int minIdx = 0;
            int maxIdx = 0;

            if (rxtxPdo == "RxPdo")
            {
                minIdx = 0x1600;
                maxIdx = minIdx + 0x1ff;
            }
            else if (rxtxPdo == "TxPdo")
            {
                minIdx = 0x1A00;
                maxIdx = minIdx + 0x1ff;
            }
            else {
                return pdolist;
            }


            foreach (ApplicationHandler.ObjectInfo info in objectlist.Where(x => x.Index >= minIdx && x.Index <= maxIdx).ToArray())
            {
                ApplicationHandler.EntryInfo entry = null;
                PdoType pdoElement = new PdoType();

                int assignedSm = GetAssignedSm(info.Index, objectlist);
                if (assignedSm >= 0)
                {
                    pdoElement.Sm = assignedSm;
                    pdoElement.SmSpecified = true;
                }
                pdoElement.Mandatory = true;
                pdoElement.MandatorySpecified = true;
                pdoElement.Fixed = true;
                pdoElement.FixedSpecified = true;

                if (info.Entries.Count > 0)
                {
                    entry = info.Entries.First();
                    pdoElement.Mandatory = ((entry.Subindex != 0) || (entry.Required != ApplicationHandler.EntryRequired.o));
                    pdoElement.Fixed =  !info.Si0Flags.HasFlag(ApplicationHandler.EntryFlags.NonVariableSubIndex);
                }

                //build Index element
                pdoElement.Index = new PdoTypeIndex();
                pdoElement.Index.Value = string.Format("#x{0:X}", info.Index);

                if (!string.IsNullOrEmpty(info.Name))
                    pdoElement.Name = NameType.CreateBasicName(info.Name);
                else
                    pdoElement.Name = NameType.CreateBasicName(string.Format("0x{0:X}", info.Index));

                //fill pdoEntries
                System.Collections.Generic.List<PdoTypeEntry> pdoEntries = new System.Collections.Generic.List<PdoTypeEntry>();
                foreach (ApplicationHandler.EntryInfo pdoEntry in info.Entries)
                {
                    if (pdoEntry.Subindex != 0)
                    {
                        PdoTypeEntry pdoElementEntry = new PdoTypeEntry();

                        uint tmpRef = 0;
                        if (!string.IsNullOrEmpty(pdoEntry.DefaultData))
                        {
                            var strVal = ApplicationHandler.BaseDataTypeHandler.GetDataSscSyntax(pdoEntry.DataTypeId, pdoEntry.DefaultData);
                            if (strVal.StartsWith("0x"))
                                tmpRef = uint.Parse(strVal.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier);
                            else
                                tmpRef = uint.Parse(strVal);
                        }

                        ushort refIndex = 0, refSubIndex = 0, refBitLen = 0;
                        string refName = string.Empty;
                        string refDataTypeName = string.Empty;
                        if (tmpRef != 0)
                        {
                            refIndex = (ushort)(tmpRef >> 16);
                            refSubIndex = (ushort)((tmpRef >> 8) & 0xFF);
                            refBitLen = (ushort)(tmpRef & 0xFF);

                            if (refIndex != 0)
                                if(objectlist.Contains(refIndex)){
                                    ApplicationHandler.ObjectInfo refObject = objectlist[refIndex];
                                    if (refObject.Entries.Contains(refSubIndex))
                                    {
                                        entry = refObject.Entries[refSubIndex];
                                        if (entry.DataTypeId > 0)
                                        {
                                            //take Objectname instead of Entryname
                                            if (!entry.IsNameDefined && (refSubIndex == 0) && refObject.IsNameDefined)
                                                refName = refObject.Name;
                                            else refName = entry.Name;
                                            refDataTypeName = ApplicationHandler.BaseDataTypeHandler.CreateESISyntax(entry);
                                        }
                                        else
                                        {
                                            refIndex = 0; refSubIndex = 0;
                                            refName = string.Empty;
                                            refDataTypeName = string.Empty;
                                        }
                                    }
                                }
                        }

                        //build Index element of PDO entry
                        pdoElementEntry.Index = new EntryTypeIndex();
                        pdoElementEntry.Index.Value = string.Format("#x{0:X}", refIndex);
                        pdoElementEntry.SubIndex = refSubIndex.ToString();

                        //add Bitlength
                        pdoElementEntry.BitLen = refBitLen;

                        if (!string.IsNullOrEmpty(refName))
                            pdoElementEntry.Name = NameType.CreateBasicName(refName);

                        if (!string.IsNullOrEmpty(refDataTypeName))
                        {
                            pdoElementEntry.DataType = new EntryTypeDataType();
                            pdoElementEntry.DataType.Value = refDataTypeName;
                        }
                        pdoEntries.Add(pdoElementEntry);
                    }
                }

                pdoElement.Entry = pdoEntries.ToArray();
                pdolist.Add(pdoElement);
            }

            return pdolist;
        }

        private static int GetAssignedSm(ushort PdoIdx, ApplicationHandler.ObjectInfoCollection od)
        {
            foreach (ApplicationHandler.ObjectInfo info in od.Where(x => x.Index >= 0x1C10 && x.Index <= (0x1C10 + 15)).ToArray())
            {
                foreach (ApplicationHandler.EntryInfo entry in info.Entries.Where(x => !string.IsNullOrEmpty(x.DefaultData)).ToArray())
                {
                    ushort refPdo = 0;
                    try
                    {
                        var strVal = ApplicationHandler.BaseDataTypeHandler.GetDataSscSyntax(entry.DataTypeId, entry.DefaultData);
                        if (strVal.StartsWith("0x"))
                            refPdo = ushort.Parse(strVal.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier);
                        else
                            refPdo = ushort.Parse(strVal, System.Globalization.NumberStyles.AllowHexSpecifier);
                    }
                    catch { }

                    if (refPdo == PdoIdx)
                        return info.Index - 0x1C10;
                }
            }
            return -1;
        }

    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class PdoTypeIndex
    {

        private bool dependOnSlotField;

        private bool dependOnSlotFieldSpecified;

        private bool dependOnSlotGroupField;

        private bool dependOnSlotGroupFieldSpecified;

        private string valueField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool DependOnSlot
        {
            get
            {
                return this.dependOnSlotField;
            }
            set
            {
                this.dependOnSlotField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DependOnSlotSpecified
        {
            get
            {
                return this.dependOnSlotFieldSpecified;
            }
            set
            {
                this.dependOnSlotFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool DependOnSlotGroup
        {
            get
            {
                return this.dependOnSlotGroupField;
            }
            set
            {
                this.dependOnSlotGroupField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DependOnSlotGroupSpecified
        {
            get
            {
                return this.dependOnSlotGroupFieldSpecified;
            }
            set
            {
                this.dependOnSlotGroupFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class PdoTypeExclude
    {

        private bool dependOnSlotField;

        private bool dependOnSlotFieldSpecified;

        private bool dependOnSlotGroupField;

        private bool dependOnSlotGroupFieldSpecified;

        private string valueField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool DependOnSlot
        {
            get
            {
                return this.dependOnSlotField;
            }
            set
            {
                this.dependOnSlotField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DependOnSlotSpecified
        {
            get
            {
                return this.dependOnSlotFieldSpecified;
            }
            set
            {
                this.dependOnSlotFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool DependOnSlotGroup
        {
            get
            {
                return this.dependOnSlotGroupField;
            }
            set
            {
                this.dependOnSlotGroupField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DependOnSlotGroupSpecified
        {
            get
            {
                return this.dependOnSlotGroupFieldSpecified;
            }
            set
            {
                this.dependOnSlotGroupFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class PdoTypeEntry : EntryType
    {

        private bool fixedField;

        private bool fixedFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Fixed
        {
            get
            {
                return this.fixedField;
            }
            set
            {
                this.fixedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FixedSpecified
        {
            get
            {
                return this.fixedFieldSpecified;
            }
            set
            {
                this.fixedFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class EntryType
    {

        private EntryTypeIndex indexField;

        private string subIndexField;

        private int bitLenField;

        private NameType[] nameField;

        private string commentField;

        private EntryTypeDataType dataTypeField;

        /// <remarks/>
        public EntryTypeIndex Index
        {
            get
            {
                return this.indexField;
            }
            set
            {
                this.indexField = value;
            }
        }

        /// <remarks/>
        public string SubIndex
        {
            get
            {
                return this.subIndexField;
            }
            set
            {
                this.subIndexField = value;
            }
        }

        /// <remarks/>
        public int BitLen
        {
            get
            {
                return this.bitLenField;
            }
            set
            {
                this.bitLenField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Name")]
        public NameType[] Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <remarks/>
        public string Comment
        {
            get
            {
                return this.commentField;
            }
            set
            {
                this.commentField = value;
            }
        }

        /// <remarks/>
        public EntryTypeDataType DataType
        {
            get
            {
                return this.dataTypeField;
            }
            set
            {
                this.dataTypeField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class EntryTypeIndex
    {

        private bool dependOnSlotField;

        private bool dependOnSlotFieldSpecified;

        private bool dependOnSlotGroupField;

        private bool dependOnSlotGroupFieldSpecified;

        private string valueField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool DependOnSlot
        {
            get
            {
                return this.dependOnSlotField;
            }
            set
            {
                this.dependOnSlotField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DependOnSlotSpecified
        {
            get
            {
                return this.dependOnSlotFieldSpecified;
            }
            set
            {
                this.dependOnSlotFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool DependOnSlotGroup
        {
            get
            {
                return this.dependOnSlotGroupField;
            }
            set
            {
                this.dependOnSlotGroupField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DependOnSlotGroupSpecified
        {
            get
            {
                return this.dependOnSlotGroupFieldSpecified;
            }
            set
            {
                this.dependOnSlotGroupFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class EntryTypeDataType
    {

        private EntryTypeDataTypeDScale dScaleField;

        private bool dScaleFieldSpecified;

        private EntryTypeDataTypeSwapData swapDataField;

        private bool swapDataFieldSpecified;

        private string valueField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public EntryTypeDataTypeDScale DScale
        {
            get
            {
                return this.dScaleField;
            }
            set
            {
                this.dScaleField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DScaleSpecified
        {
            get
            {
                return this.dScaleFieldSpecified;
            }
            set
            {
                this.dScaleFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public EntryTypeDataTypeSwapData SwapData
        {
            get
            {
                return this.swapDataField;
            }
            set
            {
                this.swapDataField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SwapDataSpecified
        {
            get
            {
                return this.swapDataFieldSpecified;
            }
            set
            {
                this.swapDataFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class ModuleTypeMailbox
    {

        private ModuleTypeMailboxCoE coEField;

        /// <remarks/>
        public ModuleTypeMailboxCoE CoE
        {
            get
            {
                return this.coEField;
            }
            set
            {
                this.coEField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class ModuleTypeMailboxCoE
    {

        private ModuleTypeMailboxCoEInitCmd[] initCmdField;

        private bool sdoInfoField;

        private bool sdoInfoFieldSpecified;

        private bool pdoAssignField;

        private bool pdoAssignFieldSpecified;

        private bool pdoConfigField;

        private bool pdoConfigFieldSpecified;

        private bool pdoUploadField;

        private bool pdoUploadFieldSpecified;

        private bool completeAccessField;

        private bool completeAccessFieldSpecified;

        private string edsFileField;

        private bool segmentedSdoField;

        private bool segmentedSdoFieldSpecified;

        private bool moduleODField;

        private bool moduleODFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("InitCmd")]
        public ModuleTypeMailboxCoEInitCmd[] InitCmd
        {
            get
            {
                return this.initCmdField;
            }
            set
            {
                this.initCmdField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool SdoInfo
        {
            get
            {
                return this.sdoInfoField;
            }
            set
            {
                this.sdoInfoField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SdoInfoSpecified
        {
            get
            {
                return this.sdoInfoFieldSpecified;
            }
            set
            {
                this.sdoInfoFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool PdoAssign
        {
            get
            {
                return this.pdoAssignField;
            }
            set
            {
                this.pdoAssignField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PdoAssignSpecified
        {
            get
            {
                return this.pdoAssignFieldSpecified;
            }
            set
            {
                this.pdoAssignFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool PdoConfig
        {
            get
            {
                return this.pdoConfigField;
            }
            set
            {
                this.pdoConfigField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PdoConfigSpecified
        {
            get
            {
                return this.pdoConfigFieldSpecified;
            }
            set
            {
                this.pdoConfigFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool PdoUpload
        {
            get
            {
                return this.pdoUploadField;
            }
            set
            {
                this.pdoUploadField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PdoUploadSpecified
        {
            get
            {
                return this.pdoUploadFieldSpecified;
            }
            set
            {
                this.pdoUploadFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool CompleteAccess
        {
            get
            {
                return this.completeAccessField;
            }
            set
            {
                this.completeAccessField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CompleteAccessSpecified
        {
            get
            {
                return this.completeAccessFieldSpecified;
            }
            set
            {
                this.completeAccessFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string EdsFile
        {
            get
            {
                return this.edsFileField;
            }
            set
            {
                this.edsFileField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool SegmentedSdo
        {
            get
            {
                return this.segmentedSdoField;
            }
            set
            {
                this.segmentedSdoField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SegmentedSdoSpecified
        {
            get
            {
                return this.segmentedSdoFieldSpecified;
            }
            set
            {
                this.segmentedSdoFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ModuleOD
        {
            get
            {
                return this.moduleODField;
            }
            set
            {
                this.moduleODField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ModuleODSpecified
        {
            get
            {
                return this.moduleODFieldSpecified;
            }
            set
            {
                this.moduleODFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class ModuleTypeMailboxCoEInitCmd
    {

        private ModuleTypeMailboxCoEInitCmdTransition[] transitionField;

        private ModuleTypeMailboxCoEInitCmdIndex indexField;

        private string subIndexField;

        private ModuleTypeMailboxCoEInitCmdData dataField;

        private string commentField;

        private bool fixedField;

        private bool fixedFieldSpecified;

        private bool completeAccessField;

        private bool completeAccessFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Transition")]
        public ModuleTypeMailboxCoEInitCmdTransition[] Transition
        {
            get
            {
                return this.transitionField;
            }
            set
            {
                this.transitionField = value;
            }
        }

        /// <remarks/>
        public ModuleTypeMailboxCoEInitCmdIndex Index
        {
            get
            {
                return this.indexField;
            }
            set
            {
                this.indexField = value;
            }
        }

        /// <remarks/>
        public string SubIndex
        {
            get
            {
                return this.subIndexField;
            }
            set
            {
                this.subIndexField = value;
            }
        }

        /// <remarks/>
        public ModuleTypeMailboxCoEInitCmdData Data
        {
            get
            {
                return this.dataField;
            }
            set
            {
                this.dataField = value;
            }
        }

        /// <remarks/>
        public string Comment
        {
            get
            {
                return this.commentField;
            }
            set
            {
                this.commentField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Fixed
        {
            get
            {
                return this.fixedField;
            }
            set
            {
                this.fixedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FixedSpecified
        {
            get
            {
                return this.fixedFieldSpecified;
            }
            set
            {
                this.fixedFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool CompleteAccess
        {
            get
            {
                return this.completeAccessField;
            }
            set
            {
                this.completeAccessField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CompleteAccessSpecified
        {
            get
            {
                return this.completeAccessFieldSpecified;
            }
            set
            {
                this.completeAccessFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class ModuleTypeMailboxCoEInitCmdIndex
    {

        private bool dependOnSlotField;

        private bool dependOnSlotFieldSpecified;

        private bool dependOnSlotGroupField;

        private bool dependOnSlotGroupFieldSpecified;

        private string valueField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool DependOnSlot
        {
            get
            {
                return this.dependOnSlotField;
            }
            set
            {
                this.dependOnSlotField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DependOnSlotSpecified
        {
            get
            {
                return this.dependOnSlotFieldSpecified;
            }
            set
            {
                this.dependOnSlotFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool DependOnSlotGroup
        {
            get
            {
                return this.dependOnSlotGroupField;
            }
            set
            {
                this.dependOnSlotGroupField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DependOnSlotGroupSpecified
        {
            get
            {
                return this.dependOnSlotGroupFieldSpecified;
            }
            set
            {
                this.dependOnSlotGroupFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }


}
