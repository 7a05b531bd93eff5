using System;
using System.Collections.Generic;
using System.Linq;
using ET9300Utilities.ApplicationHandler;

namespace ET9300Utilities.ET9300Project.ESI {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class DeviceTypeProfile : ProfileType
    {
        private int channelField;
        private bool channelFieldSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Channel
        {
            get { return this.channelField; }
            set { this.channelField = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChannelSpecified
        {
            get { return this.channelFieldSpecified; }
            set { this.channelFieldSpecified = value; }
        }

        public static DeviceTypeProfile CreateProfileElement(ObjectInfoCollection od, uint Obj0x1000Value)
        {
            DeviceTypeProfile profileElement = new DeviceTypeProfile();
            ushort profileNo = (ushort)(Obj0x1000Value & 0x0FFFF);
            ushort addInfoKeyMask = (ushort)((Obj0x1000Value >> 16) & 0x0FFFF);
            ObjectInfo profileObjectRef = od != null ? od.FirstOrDefault(x => x.Index == 0xF010) : null;
            if(profileNo == 0) {
                return(null);
            }

            List<ProfileTypeChannelInfo> entryList = new List<ProfileTypeChannelInfo>();

            if (profileObjectRef == null || od == null || od.PdoAssignRequired || od.PdoConfigRequired) {
                ProfileTypeChannelInfo profileInfo = new ProfileTypeChannelInfo();
                profileInfo.ProfileNo = profileNo;
                if(addInfoKeyMask > 0) {
                    profileInfo.AddInfo = addInfoKeyMask;
                    profileInfo.AddInfoSpecified = true;
                }
                entryList.Add(profileInfo);
            }
            else if(profileObjectRef != null) {
                if(addInfoKeyMask == 0) {
                    for(int i = 0; i < profileObjectRef.Entries.Count; i++) {
                        if(profileObjectRef.Entries[i].Subindex == 0 || string.IsNullOrEmpty(profileObjectRef.Entries[i].DefaultData)){
                            continue;
                        }
                        string profileAddInfoKey = BaseDataTypeHandler.GetDataSscSyntax(profileObjectRef.Entries[i].DataTypeId, profileObjectRef.Entries[i].DefaultData);
                        uint profileAddInfo;
                        if(profileAddInfoKey.StartsWith("0x")) {
                            profileAddInfo = uint.Parse(profileAddInfoKey.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier);
                        }
                        else {
                            profileAddInfo = uint.Parse(profileAddInfoKey);
                        }
                        profileAddInfo = (ushort)(profileAddInfo & 0xFFFF);
                        ProfileTypeChannelInfo profileInfo = new ProfileTypeChannelInfo();
                        profileInfo.ProfileNo = profileNo;
                        if(profileAddInfo > 0) {
                            profileInfo.AddInfo = Convert.ToInt32(profileAddInfo);
                            profileInfo.AddInfoSpecified = true;
                        }
                        entryList.Add(profileInfo);
                    }
                }
                else {
                    for(int i = 0; i < profileObjectRef.Entries.NumEntries; i++) {
                        ProfileTypeChannelInfo profileInfo = new ProfileTypeChannelInfo();
                        profileInfo.ProfileNo = profileNo;
                        if(addInfoKeyMask > 0) {
                            profileInfo.AddInfo = addInfoKeyMask;
                            profileInfo.AddInfoSpecified = true;
                        }
                        entryList.Add(profileInfo);
                    }
                }
            }

            if(entryList.Count == 0) {
                return(null);
            }
            else if(entryList.Count == 1 && !entryList[0].AddInfoSpecified) {
                profileElement.ProfileNo = entryList[0].ProfileNo;
                profileElement.ProfileNoSpecified = true;
            }
            else {
                profileElement.ChannelInfo = entryList.ToArray();
            }
            return(profileElement);
        }
    }
}
