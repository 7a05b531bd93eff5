using System;
using System.Collections.Generic;
using ET9300Utilities.ApplicationHandler.Tests;

namespace ET9300Utilities.ApplicationHandler
{
    /// <summary>
    /// One sub-index entry of a CoE object.
    /// </summary>
    public class EntryInfo
    {
        private string _Name;

        /// <summary>
        /// Creates an empty entry of the given object.
        /// </summary>
        public EntryInfo(ObjectInfo parent)
        {
            Object = parent;
        }

        public EntryInfo(ObjectInfo parent, byte subindex, string datatype, EntryFlags flags)
            : this(parent, subindex, null, datatype, flags, null)
        {
        }

        public EntryInfo(ObjectInfo parent, byte subindex, string datatype, EntryFlags flags, string defaultdata)
            : this(parent, subindex, null, datatype, flags, defaultdata)
        {
        }

        /// <summary>
        /// Creates an entry; the data type id and bit length are taken from the data type name.
        /// A type without a fixed length gets its length from the default data.
        /// </summary>
        public EntryInfo(ObjectInfo parent, byte subindex, string name, string datatype, EntryFlags flags, string defaultdata)
        {
            Object = parent;
            Subindex = subindex;
            _Name = name;
            Flags = flags;
            DefaultData = defaultdata;
            DataTypeId = BaseDataTypeHandler.GetDataTypeID(datatype);
            Bitlength = BaseDataTypeHandler.GetBitLength(datatype);
            if (Bitlength < 0 || (Bitlength == 0 && DataTypeId != 0))
            {
                Bitlength = BaseDataTypeHandler.GetBitLength(this);
            }
        }

        /// <summary>
        /// Creates a padding entry (data type 0) of the given bit length.
        /// </summary>
        public static EntryInfo CreatePadding(ObjectInfo parent, byte subindex, int bitlength)
        {
            EntryInfo padding = new EntryInfo(parent);
            padding.Subindex = subindex;
            padding.Bitlength = bitlength;
            return padding;
        }

        public ObjectInfo Object { get; internal set; }

        public ushort Subindex { get; set; }

        /// <summary>
        /// The entry's name; an unnamed entry reads as "SubIndex NNN".
        /// </summary>
        public string Name
        {
            get
            {
                if (String.IsNullOrEmpty(_Name))
                {
                    return "SubIndex " + Subindex.ToString("D3");
                }
                return _Name;
            }
            set { _Name = value; }
        }

        public bool IsNameDefined
        {
            get { return !String.IsNullOrEmpty(_Name); }
        }

        public List<string> AlternativeNames { get; set; }

        public ushort DataTypeId { get; set; }

        public int Bitlength { get; set; }

        public EntryFlags Flags { get; set; }

        public TestFlags TestFlags { get; set; }

        public string DefaultData { get; set; }

        public string MinData { get; set; }

        public string MaxData { get; set; }

        public string Comment { get; set; }

        public EntryRequired Required { get; set; }

        /// <summary>
        /// Index increment of the entry's object per module (0: not a module object).
        /// </summary>
        public int ModuleInc { get; set; }

        /// <summary>
        /// Copies the entry; adding the copy to an object makes it that object's entry.
        /// </summary>
        public EntryInfo Copy()
        {
            EntryInfo copy = (EntryInfo)MemberwiseClone();
            if (AlternativeNames != null)
            {
                copy.AlternativeNames = new List<string>(AlternativeNames);
            }
            return copy;
        }
    }
}
