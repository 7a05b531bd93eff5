/*
 * Models one object-dictionary object as a 16-bit index plus a list of subindex entries, and turns
 * it into XML description elements and C source text. When the entry collection raises its add or
 * remove events, the stored object code is re-derived from the index range and from the entries'
 * types, subindices and names; the ObjCode property then combines that result with the requested
 * code. CreateDataTypeNodes, CreateUnitTypeNode and CreateObjectNode build XML inside a caller's
 * XmlDocument. CreateObjectDefCode and CreateObjectDictionaryEntry emit C declarations and a
 * dictionary line whose identifiers refer to each other. The index range picks the path:
 * 0x400–0x4FF are units, 0x800–0xFFF are enums, and 0x1000 and up are objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using System.Xml;
using ET9300Utilities.ApplicationHandler.Tests;
using System.Reflection;

namespace ET9300Utilities.ApplicationHandler
{
  public class ObjectInfo
  {
    #region /==== MEMBERS ====/

    /// <summary>
    /// Object index. The default constructor sets it to ushort.MaxValue and every other constructor
    /// takes it from the caller. The index range decides the derived object code, the XML shape and
    /// which C generator runs.
    /// </summary>
    private ushort _Index;
    /// <summary>
    /// Explicit name. When it is empty, the Name getter falls back to a derived name and
    /// IsNameDefined reports false.
    /// </summary>
    private string _Name = string.Empty;
    /// <summary>
    /// Object code derived by OnEntryListChanged whenever an entry is added or removed. Read it
    /// through ObjCode, which can override it with the requested code.
    /// </summary>
    private ObjectCode _ObjCode;
    /// <summary>
    /// Access flags of subindex 0. It starts read-only and AddEntry overwrites it whenever a
    /// subindex-0 entry arrives. The subindex-0 XML subitem and the C entry description tables use
    /// it.
    /// </summary>
    private EntryFlags _Si0Flags = EntryFlags.ronly;
    /// <summary>
    /// Entries kept in ascending subindex order by AddEntry. Its add and remove events are hooked
    /// to OnEntryListChanged in every constructor.
    /// </summary>
    private EntryInfoCollection _Entries;
    private string _Comment;
    /// <summary>
    /// Object code the caller asked for. A requested Record forces ObjCode to Record, and a derived
    /// NotSet falls back to this value.
    /// </summary>
    private ObjectCode _ReqObjectCode;
    /// <summary>
    /// C function names written into the dictionary line, and into the XML object when enhanced
    /// information is requested. An empty name is written as NULL in C.
    /// </summary>
    private string _CoeReadCallback;
    private string _CoeWriteCallback;

    private TestFlags _TestFlags;

    #endregion /==== /MEMBERS ====/

    #region /==== PROPERTIES ====/

    /// <summary>
    /// Display and text conversion of the index is handed to ObjIndexTypeConverter.
    /// </summary>
    [TypeConverter(typeof(ObjIndexTypeConverter))]
    public ushort Index
    {
      get { return _Index; }
      set { _Index = value; }
    }
    
    public string Name
    {
      // The getter falls back in two steps when no explicit name is set. A Variable with at least
      // one entry borrows its first entry's name. Anything else gets Obj0x plus the index as four
      // uppercase hex digits, so an unnamed object at 0x1A00 reads Obj0x1A00. The setter only
      // stores the text and does not re-derive anything.
      get 
      {
        if (String.IsNullOrEmpty(_Name))
        {
          if (ObjCode == ObjectCode.Variable && _Entries.Count > 0)
            return _Entries.First().Name;
          return "Obj0x" + _Index.ToString("X4");
        }
        return _Name; 
      }
      set { _Name = value; }
    }

    /// <summary>
    /// Extra names for the object; Copy duplicates this list into a new one.
    /// </summary>
    public List<string> AlternativeNames { get; set; }

    /// <summary>
    /// Looks only at the stored name, so it stays false while Name shows a fallback.
    /// </summary>
    public bool IsNameDefined
    {
      get { return !String.IsNullOrEmpty(_Name); }
    }

    public ObjectCode ObjCode
    {
      // Precedence works as follows. A requested Record always wins; otherwise the derived code is
      // used, and the requested code shows only when derivation left NotSet. Example: a derived
      // Array with a requested Record reads Record, and a derived NotSet with a requested Variable
      // reads Variable.
      get 
      { 
        if ( ReqObjectCode == ObjectCode.Record )
          return ObjectCode.Record;
        if( _ObjCode == ObjectCode.NotSet )
          return ReqObjectCode;
        return _ObjCode; 
      }
    }

    public EntryFlags Si0Flags
    {
      get { return _Si0Flags; }
    }

    #region Entry children

    /// <summary>
    /// ExpandableObjectConverter lets a property grid unfold the entry collection.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public EntryInfoCollection Entries
    {
      get { return _Entries; }
    }

    #endregion Entry children

    public string Comment
    {
      get { return _Comment; }
    }

    public ObjectCode ReqObjectCode
    {
      get { return _ReqObjectCode; }
      set { _ReqObjectCode = value; }
    }

    /// <summary>
    /// True for the two windows 0x1600–0x17FF and 0x1A00–0x1BFF, which are the same windows that
    /// OnEntryListChanged forces to Record. Record code generation and the dictionary line treat
    /// these objects differently from other records.
    /// </summary>
    private bool IsPdoMappingObject
    {
      get 
      { 
        if( ( Index >= 0x1600 && Index <= 0x17FF )
            ||(Index >= 0x1A00 && Index <= 0x1BFF))
        {
          return true;
        }
        return false;
      }
    }

    public string CoeReadCallback
    {
      get { return _CoeReadCallback; }
      set { _CoeReadCallback = value; }
    }

    public string CoeWriteCallback
    {
      get { return _CoeWriteCallback; }
      set { _CoeWriteCallback = value; }
    }

    public TestFlags TestFlags
    {
      get { return _TestFlags; }
      set { _TestFlags = value; }
    }


    #endregion /==== /PROPERTIES ====/

    #region /==== OVERRIDE ====/

    /// <summary>
    /// Shows the index in hex without padding and adds the explicit name in parentheses only when
    /// one was set, for example 0x1C12 or 0x6000 (Inputs). Fallback names do not appear here.
    /// </summary>
    public override string ToString()
    {
      if (string.IsNullOrEmpty(_Name))
        return "0x" + _Index.ToString("X");
      return "0x" + _Index.ToString("X") + " (" + _Name + ")";
    }

    /// <summary>
    /// Equality rests on the index alone, so two objects with the same index but different names or
    /// entries compare equal. Arguments that are not ObjectInfo fall back to reference equality.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj is ObjectInfo)
        return this.Index == (obj as ObjectInfo).Index;

      return base.Equals(obj);
    }

    /// <summary>
    /// Returns the index widened to int, which keeps it consistent with Equals: equal indexes give
    /// equal hashes.
    /// </summary>
    public override int GetHashCode()
    {
      return _Index;
    }

    #endregion /==== /OVERRIDE ====/

    #region /==== METHODS ====/ 


    /// <summary>
    /// Default constructor
    /// </summary>
    public ObjectInfo()
    {
      // Starts with index ushort.MaxValue until a caller assigns one. The entry events are hooked
      // before any entry exists, so later entry changes reported by the collection re-derive the
      // object code.
      _Index = ushort.MaxValue;
      if (_Entries == null)
        _Entries = new EntryInfoCollection();
      _Entries.OnEntryAdded +=new EntryAddedHandler(_Entries_OnEntryAdded);
      _Entries.OnEntryRemoved +=new EntryRemovedHandler(_Entries_OnEntryRemoved);
    }

    /// <summary>
    /// Creates an object with a requested code. For an index that BaseDataTypeHandler reports as an
    /// enum type, it also adds a subindex-0 entry and takes that entry's bit length from the name.
    /// The name must match the data type's _ESIExpression, and a failed match throws. The events
    /// are hooked only after that first entry is added, so adding it does not run
    /// OnEntryListChanged.
    /// </summary>
    public ObjectInfo(ushort idx, string name, ObjectCode code)
    {
      _Index = idx;
      Name = name;
      ReqObjectCode = code;
      if (_Entries == null)
        _Entries = new EntryInfoCollection();
      if (BaseDataTypeHandler.IsEnumType(_Index))
      {
        AddEntry(new EntryInfo(this, 0, null, null, EntryFlags.none, null));
        BaseDataTypeInfo di = BaseDataTypeHandler.GetDataType(Index);
        Match m = Regex.Match(name, di._ESIExpression);
        if (m.Success)
        {
          int bitlen = 0;
          // The text of the regex group named num becomes the bit length. If it does not parse as
          // an int, bitlen ends up 0.
          int.TryParse(m.Groups["num"].Value, out bitlen);
          _Entries[0].Bitlength = bitlen;
        }
        else
        {
          throw new Exception("The Enum name shall be in the format \"DT[0-9a-fA-F]{4}EN[0-9]{2}\".");
        }
      }
      _Entries.OnEntryAdded += new EntryAddedHandler(_Entries_OnEntryAdded);
      _Entries.OnEntryRemoved += new EntryRemovedHandler(_Entries_OnEntryRemoved);
    }

    /// <summary>
    /// Creates a Variable whose single subindex-0 entry carries the name, type, flags and default
    /// value. The events are hooked before AddEntry, so the recomputation runs. At 0x1000 and up
    /// outside the fixed windows, a lone subindex-0 entry with a nonzero type id derives Variable.
    /// Below 0x1000 the requested Variable is copied.
    /// </summary>
    public ObjectInfo(ushort idx, string name, string datatype, EntryFlags flags, string defaultdata)
    {
      _Index = idx;
      Name = name;
      ReqObjectCode = ObjectCode.Variable;
      if (_Entries == null)
        _Entries = new EntryInfoCollection();
      _Entries.OnEntryAdded += new EntryAddedHandler(_Entries_OnEntryAdded);
      _Entries.OnEntryRemoved += new EntryRemovedHandler(_Entries_OnEntryRemoved);
      AddEntry(new EntryInfo(this, 0, name, datatype, flags, defaultdata));
    }

    /// <summary>
    /// Creates an Array with entries 1 to numentries, all sharing type, flags and default value. No
    /// subindex-0 entry is added, and numentries 0 leaves the list empty. i never exceeds 255, so
    /// Convert.ToByte cannot overflow.
    /// </summary>
    public ObjectInfo(ushort idx, string name, string datatype, byte numentries, EntryFlags flags, string defaultdata)
    {
      _Index = idx;
      Name = name;
      ReqObjectCode = ObjectCode.Array;
      if (_Entries == null)
        _Entries = new EntryInfoCollection();
      _Entries.OnEntryAdded += new EntryAddedHandler(_Entries_OnEntryAdded);
      _Entries.OnEntryRemoved += new EntryRemovedHandler(_Entries_OnEntryRemoved);
      for (int i = 1; i <= numentries; i++)
      {
        AddEntry(new EntryInfo(this, Convert.ToByte(i), null, datatype, flags, defaultdata));
      }
    }

    /// <summary>
    /// Both entry events funnel into the same recomputation, so adding and removing entries are
    /// judged by identical rules.
    /// </summary>
    void _Entries_OnEntryRemoved(EntryInfo ei)
    {
      OnEntryListChanged();
    }

    void _Entries_OnEntryAdded(EntryInfo ei)
    {
      OnEntryListChanged();
    }

    /// <summary>
    /// Re-derives _ObjCode from index windows first and entries second. 0x1C10–0x1C1F are always
    /// Array, the IsPdoMappingObject windows are always Record, indexes from 0x1000 up are judged
    /// by their entries, and anything lower copies the requested code. Because the index tests come
    /// first, the entries of the fixed windows never change their code.
    /// </summary>
    private void OnEntryListChanged()
    {
      if (_Index >= 0x1C10 && _Index <= 0x1C1F)
      {
        _ObjCode = ObjectCode.Array;
      }
      else if ((_Index >= 0x1600 && _Index <= 0x17FF)
               || (_Index >= 0x1A00 && _Index <= 0x1BFF))
      {
        _ObjCode = ObjectCode.Record;
      }
      else if (Index >= 0x1000)
      {
        // More than one entry, or a single entry above subindex 0, starts as Array and may be
        // demoted to Record by the checks below. An empty list or a lone subindex-0 entry goes to
        // the else branch.
        if (_Entries.Count > 1 || _Entries.Count == 1 && _Entries.First().Subindex > 0)
        {
          _ObjCode = ObjectCode.Array;
          if (_Entries.Count > 1)
          {
            // When the list has no subindex-0 entry, position idx should hold subindex idx+1
            // rather than idx. The offset used below shifts the expected value by one for that
            // case.
            bool isSubindex255First = false;
            if (_Entries.First().Subindex != 0)
            { 
              isSubindex255First = true;
            }
            // Compares neighbouring entries and skips any pair whose earlier entry is subindex 0,
            // since subindex 0 may differ in type and name. Example: subindex 0, then SI1 and SI2
            // of one type named SubIndex 001 and SubIndex 002, stays Array. Entries 0, 1, 3 fail
            // at position 2, because 3 is not 2, giving Record.
            for (int idx = 1; idx < _Entries.Count; idx++)
            {
              
              if (_Entries.ElementAt(idx - 1).Subindex != 0)
              {
                if (_Entries.ElementAt(idx - 1).DataTypeId != _Entries.ElementAt(idx).DataTypeId)
                {
                  _ObjCode = ObjectCode.Record;
                  break;
                }
                else if (_Entries.ElementAt(idx).Subindex != (idx + ((isSubindex255First) ? 1 : 0)))
                {
                  _ObjCode = ObjectCode.Record;
                  break;
                }
                else if (!_Entries.ElementAt(idx).Name.StartsWith("SubIndex ") && _Entries.ElementAt(idx - 1).Name != _Entries.ElementAt(idx).Name)
                {
                  _ObjCode = ObjectCode.Record;
                  break;
                }
              }
            }
          }
          else if (_Entries.First().ModuleInc > 0)
          {
            if (ReqObjectCode == ObjectCode.NotSet || ReqObjectCode == ObjectCode.Variable)
              _ObjCode = ObjectCode.Record;
          }
          // A requested Record overrides a derived Array, which keeps _ObjCode in line with what
          // the ObjCode property reports.
          if (_ObjCode == ObjectCode.Array && ReqObjectCode == ObjectCode.Record)
          {
            _ObjCode = ReqObjectCode;
          }
        }
        else
        {
          // An empty list, or a lone subindex-0 entry with type id 0, yields Record. A typed lone
          // subindex-0 entry yields Variable.
          if (_Entries.Count == 0 || _Entries.First().DataTypeId == 0)
          {
            _ObjCode = ObjectCode.Record;
          }
          else
          {
            _ObjCode = ObjectCode.Variable;
          }
        }
      }
      else
      {
        // Below 0x1000 nothing is derived from entries and the requested code is copied.
        _ObjCode = _ReqObjectCode;
      }
    }

    /// <summary>
    /// Copies the fields and deep-copies the entries. The callbacks and TestFlags are not copied,
    /// and the copied _ObjCode is recomputed from the copied _ReqObjectCode by each AddEntry on
    /// the copy.
    /// </summary>
    public ObjectInfo Copy()
    {
      // Builds on the default constructor, so the copy gets its own collection and event hooks.
      // AddEntry then points each copied entry's Object at the new instance. The copy equals the
      // original under Equals because both share the index.
      ObjectInfo oi = new ObjectInfo();
      oi._Index = _Index;
      oi._Name = _Name;
      oi._ObjCode = _ObjCode;
      oi._ReqObjectCode = _ReqObjectCode;
      oi._Si0Flags = _Si0Flags;
      oi._Comment = _Comment;
      // A null list stays null on the copy. Otherwise the copy gets a new list holding the same
      // strings, so adding to or removing from either list leaves the other alone.
      if (AlternativeNames != null)
      {
        oi.AlternativeNames = new List<string>();
        oi.AlternativeNames.AddRange(AlternativeNames.ToArray());
      }
      foreach (EntryInfo ei in _Entries)
      {
        oi.AddEntry(ei.Copy());
      }
      return oi;
    }

    /// <summary>
    /// Takes ownership of the entry by pointing its Object at this instance, then inserts it before
    /// the first entry with a higher subindex, so the list stays sorted. An entry with an existing
    /// subindex goes after that entry and both are kept. Example: adding 2 to the list 0, 1, 3
    /// inserts at position 2, giving 0, 1, 2, 3. Adding 4 finds no higher subindex and is appended.
    /// </summary>
    public void AddEntry(EntryInfo ei)
    {
      int insertIndex = -1;
      ei.Object = this;

      // The most recently added subindex-0 entry defines the subindex-0 access flags used by the
      // XML and C output.
      if (ei.Subindex == 0)
        _Si0Flags = ei.Flags;

      for (int i = 0; i < _Entries.Count; i++)
      {
        if (_Entries.ElementAt(i).Subindex > ei.Subindex)
        {
          insertIndex = i;
          break;
        }
      }
      if (insertIndex >= 0 && _Entries.Count > insertIndex)
      {
        _Entries.Insert(insertIndex, ei);
      }
      else
      {
        _Entries.Add(ei);
      }
    }

    /// <summary>
    /// Computes the value reported for subindex 0, used as the XML SubIndex 000 default and as the
    /// first value of the C initializers. It starts from NumEntries. Objects 0x1C10–0x1C1F drop to
    /// 0 when their first element's default holds only zero digits. Other objects use the subindex
    /// of the last entry with a nonzero type id.
    /// </summary>
    private int GetSi0DefaultValue()
    {
      int numberOfEntries = _Entries.NumEntries;
      if (Index >= 0x1C10 && Index <= 0x1C1F)
      {
        if (Entries.NumEntries > 0)
        {
          // Skips a leading subindex-0 entry to reach the first element. A default of "0000"
          // becomes empty once the zeros are removed and gives 0, while "1A00" keeps the
          // NumEntries count.
          int firstIdx = 0;
          if (Entries.ElementAt(0).Subindex == 0)
            firstIdx++;
          if (string.IsNullOrEmpty(Entries.ElementAt(firstIdx).DefaultData.Replace("0", "")))
            numberOfEntries = 0;
        }
      }
      else if (_Entries.Count > 0)
      {
        // Searches backwards so that trailing untyped entries do not count. Entries 0, 1 (UINT8),
        // 2 (UINT16) and 3 (type id 0) give 2. If every entry has type id 0, NumEntries stays.
        for (int idx = _Entries.Count - 1; idx >= 0; idx--)
        {
          if (_Entries.ElementAt(idx).DataTypeId != 0)
          {
            numberOfEntries = _Entries.ElementAt(idx).Subindex;
            break;
          }
        }
      }

      return numberOfEntries;
    }

    /// <summary>
    /// Returns the DataType elements the object needs, ordered so that base and element types come
    /// before the types using them, with the object's own type last. Variables yield their base
    /// type. Arrays yield an element type, a DT…ARR type, USINT and the DT&lt;index&gt; type.
    /// Records yield USINT, per-entry base types and DT&lt;index&gt;. Enums in 0x800–0xFFF yield a
    /// base type and the enum type. NotSet outside that window returns null instead of a list, and
    /// any other code throws.
    /// </summary>
    public List<XmlElement> CreateDataTypeNodes(XmlDocument xParentDoc)
    {
      // Element for the object's own type. The Variable branch replaces it; the Array, Record and
      // enum branches fill it in.
      XmlElement xDataType = xParentDoc.CreateElement("DataType");
      List<XmlElement> xmlCollection = new List<XmlElement>();

      if (ObjCode == ObjectCode.Variable)
      {
        EntryInfo ei = _Entries.First();
        // A Variable's own type is its first entry's base type node. That node is null for type id
        // 0, and then nothing is appended at the end.
        xDataType = CreateBaseDataTypeNode(xParentDoc, ei);
        if( BaseDataTypeHandler.IsArrayType(ei.DataTypeId) )
        {
          XmlElement xArrayType = xParentDoc.CreateElement("DataType");
          // For array base types, the element type is named after the last space-separated word of
          // the ESI syntax. Its bit size is chosen from the type id, and ids outside the three
          // listed pairs leave BitSize empty.
          string baseDataTypeName = BaseDataTypeHandler.CreateESISyntax(ei);
          int pos = baseDataTypeName.LastIndexOf(' ');
          if( pos > 0 )
          {
            xArrayType.AppendChild(xParentDoc.CreateElement("Name"));
            xArrayType.LastChild.InnerText = baseDataTypeName.Substring(pos+1);
            xArrayType.AppendChild(xParentDoc.CreateElement("BitSize"));
            if (ei.DataTypeId == 0xA || ei.DataTypeId == 0x261)
              xArrayType.LastChild.InnerText = "8";
            else if (ei.DataTypeId == 0xB || ei.DataTypeId == 0x260)
              xArrayType.LastChild.InnerText = "16";
            else if (ei.DataTypeId == 0x262 || ei.DataTypeId == 0x263)
              xArrayType.LastChild.InnerText = "32";
            xmlCollection.Add( xArrayType );
          }
        }
      }
      else if (ObjCode == ObjectCode.Array)
      {
        XmlElement xArrayDataType = xParentDoc.CreateElement("DataType");
        int nElements = 0;
        EntryInfo arrayEntry = null;
        // With no counted elements, a new entry is created to give the element type: UINT16 for
        // 0x1C10–0x1C20 and UINT8 otherwise. This way an empty array still gets a BaseType.
        if (Entries == null || Entries.NumEntries == 0)
        {
          if (Index >= 0x1C10 && Index <= 0x1C20 )
          {
            arrayEntry = new EntryInfo(this, 0, null, "UINT16", EntryFlags.ronly, null);
          }
          else
          {
            arrayEntry = new EntryInfo(this, 0, null, "UINT8", EntryFlags.ronly, null);
          }
        }
        else
        {
          // Otherwise the last entry defines the element type for every element.
          arrayEntry = _Entries.Last();
        }

        // Elements without a type id cannot form an array type, so this throws rather than writing
        // a type with no base.
        if (arrayEntry == null || (arrayEntry.DataTypeId == 0 && _Entries.NumEntries > 0) )
        {
          throw new Exception("0x" + Index.ToString("X") + " (ARRAY) has no defined DataType.");
        }

        XmlElement xEntryType = xParentDoc.CreateElement("Name");
        // The array type is named DT plus the index in hex plus ARR, for example DT1C12ARR. The
        // Elements subitem below refers to this name.
        xEntryType.InnerText = string.Format("DT{0:X}ARR", Index);

        
        xArrayDataType.AppendChild(xEntryType);

        xEntryType = xParentDoc.CreateElement("BaseType");
        try
        {
          xEntryType.InnerText = BaseDataTypeHandler.CreateESISyntax(arrayEntry);
        }
        catch (Exception ex)
        {
          throw new Exception("Failed to create ESI Syntax for 0x" + Index.ToString("X4") + "." + _Entries.Last().Subindex.ToString() + " | " + ex.Message);
        }
        xArrayDataType.AppendChild(xEntryType);

        xEntryType = xParentDoc.CreateElement("BitSize");
        if (Entries == null)
        {
          nElements = 0;
        }
        else
        {
          nElements = _Entries.NumEntries;
        }
        // Array bit size is the element count times the element bits; for example, 3 elements of
        // 16 bits give 48.
        xEntryType.InnerText = (nElements * arrayEntry.Bitlength).ToString();
        xArrayDataType.AppendChild(xEntryType);

        xEntryType = xParentDoc.CreateElement("ArrayInfo");
        // The array type counts from 1, so its first element lines up with subindex 1.
        XmlElement element = xParentDoc.CreateElement("LBound");
        element.InnerText = "1";
        xEntryType.AppendChild(element);
        element = xParentDoc.CreateElement("Elements");
        element.InnerText = nElements.ToString();
        xEntryType.AppendChild(element);
        xArrayDataType.AppendChild(xEntryType);

        XmlElement xEntryBaseDataType = CreateBaseDataTypeNode(xParentDoc, arrayEntry);
        if (xEntryBaseDataType != null)
          xmlCollection.Add(xEntryBaseDataType);
        xmlCollection.Add(xArrayDataType);

        XmlElement xSi0BaseDataType = xParentDoc.CreateElement("DataType");
        xSi0BaseDataType.AppendChild(xParentDoc.CreateElement("Name"));
        xSi0BaseDataType.LastChild.InnerText = "USINT";
        xSi0BaseDataType.AppendChild(xParentDoc.CreateElement("BitSize"));
        xSi0BaseDataType.LastChild.InnerText = "8";
        xmlCollection.Add(xSi0BaseDataType);

        xEntryType = xParentDoc.CreateElement("Name");
        xEntryType.InnerText = string.Format("DT{0:X}", Index);
        xDataType.AppendChild(xEntryType);

        xEntryType = xParentDoc.CreateElement("BitSize");
        // Adds 16 bits for the subindex-0 slot and rounds up to a whole byte. Five one-bit
        // elements give 5+16=21, padded to 24; three 16-bit elements give 64.
        int bitSize = nElements * arrayEntry.Bitlength + 16;

        if (bitSize % 8 > 0)
          bitSize += 8 - (bitSize % 8);

        xEntryType.InnerText = string.Format("{0}", bitSize);
        xDataType.AppendChild(xEntryType);

        // The subindex-0 subitem comes first, then a single Elements subitem at bit offset 16 that
        // spans the whole DT…ARR type.
        xDataType.AppendChild(CreateSi0DataTypeElement(xParentDoc));
        xEntryType = xParentDoc.CreateElement("SubItem");
        XmlElement xSubItemChild = xParentDoc.CreateElement("Name");
        xSubItemChild.InnerText = "Elements";
        xEntryType.AppendChild(xSubItemChild);
        xSubItemChild = xParentDoc.CreateElement("Type");
        xSubItemChild.InnerText = string.Format("DT{0:X}ARR", Index);
        xEntryType.AppendChild(xSubItemChild);
        xSubItemChild = xParentDoc.CreateElement("BitSize");
        xSubItemChild.InnerText = (nElements * arrayEntry.Bitlength).ToString();
        xEntryType.AppendChild(xSubItemChild);
        xSubItemChild = xParentDoc.CreateElement("BitOffs");
        xSubItemChild.InnerText = "16";
        xEntryType.AppendChild(xSubItemChild);
        xSubItemChild = xParentDoc.CreateElement("Flags");
        // Flags for all elements come from the same entry that defined the element type.
        XmlNode xAccess = CreateAccessElement(xParentDoc, arrayEntry.Flags);
        if (xAccess != null)
          xSubItemChild.AppendChild(xAccess);
        // The PdoMapping text is r, t or rt, depending on which mapping flags are set.
        if (arrayEntry.Flags.HasFlag(EntryFlags.mapRxPDO) || arrayEntry.Flags.HasFlag(EntryFlags.mapTxPDO))
        {
          xSubItemChild.AppendChild(xParentDoc.CreateElement("PdoMapping"));
          if (arrayEntry.Flags.HasFlag(EntryFlags.mapRxPDO))
            xSubItemChild.LastChild.InnerText = "r";
          if (arrayEntry.Flags.HasFlag(EntryFlags.mapTxPDO))
            xSubItemChild.LastChild.InnerText = string.Format("{0}t", xSubItemChild.LastChild.InnerText);
        }
        if (arrayEntry.Flags.HasFlag(EntryFlags.backup))
        { 
          xSubItemChild.AppendChild(xParentDoc.CreateElement("Backup"));
          xSubItemChild.LastChild.InnerText = "1";
        }
        if (arrayEntry.Flags.HasFlag(EntryFlags.setting))
        {
          xSubItemChild.AppendChild(xParentDoc.CreateElement("Setting"));
          xSubItemChild.LastChild.InnerText = "1";
        }
        xEntryType.AppendChild(xSubItemChild);
        xDataType.AppendChild(xEntryType);
      }
      else if (ObjCode == ObjectCode.Record)
      {
        // Subindex 0 of a record is always described as USINT, so that type is added for each
        // record.
        XmlElement xSi0BaseDataType = xParentDoc.CreateElement("DataType");
        xSi0BaseDataType.AppendChild(xParentDoc.CreateElement("Name"));
        xSi0BaseDataType.LastChild.InnerText = "USINT";
        xSi0BaseDataType.AppendChild(xParentDoc.CreateElement("BitSize"));
        xSi0BaseDataType.LastChild.InnerText = "8";
        xmlCollection.Add(xSi0BaseDataType);

        XmlElement xDataTypeChildElement = xParentDoc.CreateElement("Name");
        xDataTypeChildElement.InnerText = string.Format("DT{0:X}", Index);
        xDataType.AppendChild(xDataTypeChildElement);

        xDataTypeChildElement = xParentDoc.CreateElement("BitSize");
        // Record bit size is 16 for the subindex-0 slot plus the bits of every non-zero subindex,
        // untyped ones included, rounded up to whole bytes. Example: entries of 8, 1 and 7 bits
        // give 16+16=32.
        int bitSize = 16;
        foreach (EntryInfo ei in _Entries)
        {
          if (ei.Subindex != 0)
            bitSize += ei.Bitlength;
        }

        if (bitSize % 8 > 0)
          bitSize += 8 - (bitSize % 8);

        xDataTypeChildElement.InnerText = bitSize.ToString();
        xDataType.AppendChild(xDataTypeChildElement);

        xDataType.AppendChild(CreateSi0DataTypeElement(xParentDoc));
        EntryInfo xEntryInfo = null;

        // BitOffs starts at 16. Entries with type id 0 or no name get no subitem but still advance
        // the offset, which leaves a gap. Example: SI1 UINT8 sits at 16, an 8-bit untyped SI2
        // follows, and SI3 sits at 32.
        bitSize = 16;
        for (int idx = 0; idx < _Entries.Count; idx++)
        {
          xEntryInfo = _Entries.ElementAt(idx);
          if (xEntryInfo.Subindex != 0)
          {
            if (xEntryInfo.DataTypeId == 0 || string.IsNullOrEmpty(xEntryInfo.Name))
              bitSize += _Entries.ElementAt(idx).Bitlength;
            else
            {
              xDataTypeChildElement = xParentDoc.CreateElement("SubItem");
              XmlElement xSubItemChild = xParentDoc.CreateElement("SubIdx");
              xSubItemChild.InnerText = xEntryInfo.Subindex.ToString();
              xDataTypeChildElement.AppendChild(xSubItemChild);
              xSubItemChild = xParentDoc.CreateElement("Name");
              xSubItemChild.InnerText = xEntryInfo.Name;
              xDataTypeChildElement.AppendChild(xSubItemChild);
              xSubItemChild = xParentDoc.CreateElement("Type");
              try
              {
                xSubItemChild.InnerText = BaseDataTypeHandler.CreateESISyntax(xEntryInfo);
              }
              catch (Exception ex)
              {
                throw new Exception("Failed to create ESI Syntax for 0x" + Index.ToString("X4") + "." + xEntryInfo.Subindex.ToString() + " | " + ex.Message);
              }
              xDataTypeChildElement.AppendChild(xSubItemChild);
              xSubItemChild = xParentDoc.CreateElement("BitSize");
              xSubItemChild.InnerText = xEntryInfo.Bitlength.ToString();
              xDataTypeChildElement.AppendChild(xSubItemChild);
              // Object 0x10F3 subindex 5 is pinned to bit offset 48 whatever precedes it, and
              // later offsets continue from there.
              if (Index == 0x10F3 && _Entries.ElementAt(idx).Subindex == 0x05)
              {
                bitSize = 48;
              }
              xSubItemChild = xParentDoc.CreateElement("BitOffs");
              xSubItemChild.InnerText = bitSize.ToString();
              bitSize += xEntryInfo.Bitlength;
              xDataTypeChildElement.AppendChild(xSubItemChild);
              xSubItemChild = xParentDoc.CreateElement("Flags");
              XmlNode xAccess = CreateAccessElement(xParentDoc, xEntryInfo.Flags);
              if (xAccess != null)
                xSubItemChild.AppendChild(xAccess);
              if (xEntryInfo.Flags.HasFlag(EntryFlags.mapRxPDO) || xEntryInfo.Flags.HasFlag(EntryFlags.mapTxPDO))
              {
                xSubItemChild.AppendChild(xParentDoc.CreateElement("PdoMapping"));
                if (xEntryInfo.Flags.HasFlag(EntryFlags.mapRxPDO))
                  xSubItemChild.LastChild.InnerText = "r";
                if (xEntryInfo.Flags.HasFlag(EntryFlags.mapTxPDO))
                  xSubItemChild.LastChild.InnerText = string.Format("{0}t", xSubItemChild.LastChild.InnerText);
              }
              if (xEntryInfo.Flags.HasFlag(EntryFlags.backup))
              {
                xSubItemChild.AppendChild(xParentDoc.CreateElement("Backup"));
                xSubItemChild.LastChild.InnerText = "1";
              }
              if (xEntryInfo.Flags.HasFlag(EntryFlags.setting))
              {
                xSubItemChild.AppendChild(xParentDoc.CreateElement("Setting"));
                xSubItemChild.LastChild.InnerText = "1";
              }
              xDataTypeChildElement.AppendChild(xSubItemChild);

              // The entry comment becomes an XML comment inside its subitem.
              if (!string.IsNullOrEmpty(xEntryInfo.Comment))
              {
                xDataTypeChildElement.AppendChild(xParentDoc.CreateComment(xEntryInfo.Comment));
              }
              xDataType.AppendChild(xDataTypeChildElement);

              // Each typed entry adds its own base type node, so entries that share a type add
              // separate elements with equal content.
              if (xEntryInfo.DataTypeId > 0)
              {
                xmlCollection.Add(CreateBaseDataTypeNode(xParentDoc, xEntryInfo));
                if (BaseDataTypeHandler.IsArrayType(xEntryInfo.DataTypeId))
                {
                  XmlElement xArrayType = xParentDoc.CreateElement("DataType");
                  string baseDataTypeName = BaseDataTypeHandler.CreateESISyntax(xEntryInfo);
                  int pos = baseDataTypeName.LastIndexOf(' ');
                  if (pos > 0)
                  {
                    xArrayType.AppendChild(xParentDoc.CreateElement("Name"));
                    xArrayType.LastChild.InnerText = baseDataTypeName.Substring(pos + 1);
                    xArrayType.AppendChild(xParentDoc.CreateElement("BitSize"));
                    if (xEntryInfo.DataTypeId == 0xA || xEntryInfo.DataTypeId == 0x261)
                      xArrayType.LastChild.InnerText = "8";
                    else if (xEntryInfo.DataTypeId == 0xB || xEntryInfo.DataTypeId == 0x260)
                      xArrayType.LastChild.InnerText = "16";
                    else if (xEntryInfo.DataTypeId == 0x262 || xEntryInfo.DataTypeId == 0x263)
                      xArrayType.LastChild.InnerText = "32";
                    xmlCollection.Add(xArrayType);
                  }
                }
              }
            }
          }
        }
      }
      else if (ObjCode == ObjectCode.NotSet)
      {
        // Enum types occupy 0x800–0xFFF; a NotSet object outside that window has no data type and
        // gets null.
        if (Index >= 0x800 && Index <= 0xFFF)
        {
          XmlElement xEnumName = xParentDoc.CreateElement("Name");
          // The name is DT, the index as four hex digits, EN, and the bit length as at least two
          // digits, so index 0x800 with 8 bits gives DT0800EN08. The bit length is read from the
          // first entry, which the enum constructor sets from the name.
          xEnumName.InnerText = string.Format("DT{0}EN{1}", Index.ToString("X").PadLeft(4, '0'), _Entries.First().Bitlength.ToString().PadLeft(2, '0'));
          xDataType.AppendChild(xEnumName);
          xEnumName = xParentDoc.CreateElement("BaseType");
          try
          {
            // The base type follows the bit length: up to 8 is USINT, up to 16 is UINT, and above
            // that UDINT. The matching DataType is added to the list further down.
            if (_Entries.First().Bitlength <= 8)
              xEnumName.InnerText = "USINT";
            else if (_Entries.First().Bitlength <= 16)
              xEnumName.InnerText = "UINT";
            else
              xEnumName.InnerText = "UDINT";
          }
          catch (Exception ex)
          {
            throw new Exception("Failed to create ESI Syntax for 0x" + Index.ToString("X4") + "." + _Entries.First().Subindex.ToString() + " | " + ex.Message);
          }
          xDataType.AppendChild(xEnumName);
          xEnumName = xParentDoc.CreateElement("BitSize");
          xEnumName.InnerText = _Entries.First().Bitlength.ToString();
          xDataType.AppendChild(xEnumName);
          foreach (EntryInfo entry in _Entries)
          {
            if (entry.Subindex != 0)
            {
              xEnumName = xParentDoc.CreateElement("EnumInfo");
              XmlElement enumValueElement = xParentDoc.CreateElement("Text");
              enumValueElement.InnerText = entry.Name;
              xEnumName.AppendChild(enumValueElement);
              enumValueElement = xParentDoc.CreateElement("Enum");
              // Each value's hex text is padded left to two digits and right to eight, parsed,
              // passed through uintSwap and written in decimal. Example: "1" becomes "01" and then
              // "01000000" before parsing.
              string value = entry.DefaultData.PadLeft(2, '0');
              value = value.PadRight(8, '0');
              enumValueElement.InnerText = BaseDataTypeHandler.uintSwap(Convert.ToUInt32(value, 16)).ToString();
              xEnumName.AppendChild(enumValueElement);
              xDataType.AppendChild(xEnumName);
            }
          }
          if (_Entries.First().Bitlength <= 8)
          {
            XmlElement xBaseDataType = xParentDoc.CreateElement("DataType");
            xBaseDataType.AppendChild(xParentDoc.CreateElement("Name"));
            xBaseDataType.LastChild.InnerText = "USINT";
            xBaseDataType.AppendChild(xParentDoc.CreateElement("BitSize"));
            xBaseDataType.LastChild.InnerText = "8";
            xmlCollection.Add(xBaseDataType);
          }
          else if (_Entries.First().Bitlength <= 16)
          {
            XmlElement xBaseDataType = xParentDoc.CreateElement("DataType");
            xBaseDataType.AppendChild(xParentDoc.CreateElement("Name"));
            xBaseDataType.LastChild.InnerText = "UINT";
            xBaseDataType.AppendChild(xParentDoc.CreateElement("BitSize"));
            xBaseDataType.LastChild.InnerText = "16";
            xmlCollection.Add(xBaseDataType);
          }
          else
          {
            XmlElement xBaseDataType = xParentDoc.CreateElement("DataType");
            xBaseDataType.AppendChild(xParentDoc.CreateElement("Name"));
            xBaseDataType.LastChild.InnerText = "UDINT";
            xBaseDataType.AppendChild(xParentDoc.CreateElement("BitSize"));
            xBaseDataType.LastChild.InnerText = "32";
            xmlCollection.Add(xBaseDataType);
          }
          if (xmlCollection.Last() == null)
          {
            throw new Exception("Failed to create base data type element for 0x" + Index.ToString("X4"));
          }
        }
        else
          return null;
      }
      else
        throw new Exception("Not supported Object Code " + ObjCode.ToString() );

      // xDataType is null only when a Variable's first entry has type id 0; the list is then
      // returned without the object's own type.
      if (xDataType != null)
        xmlCollection.Add(xDataType);
      return xmlCollection;

    }

    /// <summary>
    /// Builds the fixed subitem for subindex 0: USINT, 8 bits at offset 0, named SubIndex 000, with
    /// access taken from _Si0Flags. When those flags hold no read or write bits, the Flags element
    /// stays empty.
    /// </summary>
    private XmlNode CreateSi0DataTypeElement(XmlDocument xParentDoc)
    {
      XmlElement xEntryType = xParentDoc.CreateElement("SubItem");
      XmlElement xSubItemChild = xParentDoc.CreateElement("SubIdx");
      xSubItemChild.InnerText = "0";
      xEntryType.AppendChild(xSubItemChild);
      xSubItemChild = xParentDoc.CreateElement("Name");
      xSubItemChild.InnerText = "SubIndex 000";
      xEntryType.AppendChild(xSubItemChild);
      xSubItemChild = xParentDoc.CreateElement("Type");
      xSubItemChild.InnerText = "USINT";
      xEntryType.AppendChild(xSubItemChild);
      xSubItemChild = xParentDoc.CreateElement("BitSize");
      xSubItemChild.InnerText = "8";
      xEntryType.AppendChild(xSubItemChild);
      xSubItemChild = xParentDoc.CreateElement("BitOffs");
      xSubItemChild.InnerText = "0";
      xEntryType.AppendChild(xSubItemChild);
      xSubItemChild = xParentDoc.CreateElement("Flags");
      XmlNode xAccess = CreateAccessElement(xParentDoc, _Si0Flags);
      if (xAccess != null)
        xSubItemChild.AppendChild(xAccess);
      xEntryType.AppendChild(xSubItemChild);
      return xEntryType;
    }

    /// <summary>
    /// Returns null for type id 0; otherwise returns a DataType named by the ESI syntax with the
    /// entry's bit length. Array types also get a BaseType from the last word of the syntax and an
    /// ArrayInfo counting from 0. Its element count is the bit length over the element size, so 80
    /// bits with an 8-bit element id give 10. Syntax failures are rethrown with the index and
    /// subindex.
    /// </summary>
    private XmlElement CreateBaseDataTypeNode(XmlDocument xParentDoc, EntryInfo ei)
    {
      if (ei.DataTypeId == 0)
        return null;
      
      string typeName;
      XmlElement xBaseDataType;
      try
      {
        typeName = BaseDataTypeHandler.CreateESISyntax(ei);
      }
      catch (Exception ex)
      {
        throw new Exception("Failed to create ESI Syntax for 0x" + Index.ToString("X4") + "." + ei.Subindex.ToString() + " | " + ex.Message);
      }
      xBaseDataType = xParentDoc.CreateElement("DataType");
      xBaseDataType.AppendChild(xParentDoc.CreateElement("Name"));
      xBaseDataType.LastChild.InnerText = typeName;

      if (BaseDataTypeHandler.IsArrayType(ei.DataTypeId))
      {
        int pos = typeName.LastIndexOf(' ');
        if (pos > 0)
        {
          xBaseDataType.AppendChild(xParentDoc.CreateElement("BaseType"));
          xBaseDataType.LastChild.InnerText = typeName.Substring(pos + 1);
        }
      }
      xBaseDataType.AppendChild(xParentDoc.CreateElement("BitSize"));
      xBaseDataType.LastChild.InnerText = ei.Bitlength.ToString();

      if (BaseDataTypeHandler.IsArrayType(ei.DataTypeId) )
      {
        xBaseDataType.AppendChild(xParentDoc.CreateElement("ArrayInfo"));
        xBaseDataType.LastChild.AppendChild(xParentDoc.CreateElement("LBound"));
        xBaseDataType.LastChild.LastChild.InnerText = "0";
        xBaseDataType.LastChild.AppendChild(xParentDoc.CreateElement("Elements"));
        if (ei.DataTypeId == 0xA || ei.DataTypeId == 0x261)
          xBaseDataType.LastChild.LastChild.InnerText = (ei.Bitlength / 8).ToString();
        else if (ei.DataTypeId == 0xB || ei.DataTypeId == 0x260)
          xBaseDataType.LastChild.LastChild.InnerText = (ei.Bitlength / 16).ToString();
        else if (ei.DataTypeId == 0x262 || ei.DataTypeId == 0x263)
          xBaseDataType.LastChild.LastChild.InnerText = (ei.Bitlength / 32).ToString();
      }            

      return xBaseDataType;
    }

    /// <summary>
    /// Builds a UnitType for a NotSet object in 0x400–0x4FF; other indexes and other object codes
    /// throw.
    /// </summary>
    public XmlElement CreateUnitTypeNode(XmlDocument xParentDoc)
    {
      XmlElement unitNode = xParentDoc.CreateElement("UnitType");

      if (ObjCode == ObjectCode.NotSet)
      {
        if (Index < 0x400 || Index > 0x4FF)
        {
          throw new Exception("invalid Unit index : " + Index);
        }

        // Unit Type Index
        XmlElement notationIdxElement = xParentDoc.CreateElement("NotationIndex");
        // NotationIndex clears the 0x400 bit, so index 0x4A3 gives #xA3 while Index keeps #x4A3.
        notationIdxElement.InnerText = "#x" + Convert.ToUInt16( Index & ~0x400).ToString("X");
        unitNode.AppendChild(notationIdxElement);

        XmlElement indexElement = xParentDoc.CreateElement("Index");
        indexElement.InnerText = "#x" + Index.ToString("X");
        unitNode.AppendChild(indexElement);

        // When entries 1 and 2 both exist, their default values give the unit name and symbol.
        // Otherwise the first entry after subindex 0 gives its name as the unit name and its
        // default as the symbol. That branch needs at least one entry besides subindex 0.
        if (_Entries.Contains(1) && _Entries.Contains(2))
        {
          XmlElement nameElement = xParentDoc.CreateElement("Name");
          nameElement.InnerText = (_Entries[1] as EntryInfo).DefaultData;
          unitNode.AppendChild(nameElement);

          XmlElement symbolElement = xParentDoc.CreateElement("Symbol");
          symbolElement.InnerText = (_Entries[2] as EntryInfo).DefaultData;
          unitNode.AppendChild(symbolElement);
        }
        else
        {
          EntryInfo ei = _Entries.First();
          if (ei.Subindex == 0)
            ei = _Entries.ElementAt(1);
          XmlElement nameElement = xParentDoc.CreateElement("Name");
          nameElement.InnerText = ei.Name.ToString();
          unitNode.AppendChild(nameElement);

          XmlElement symbolElement = xParentDoc.CreateElement("Symbol");
          symbolElement.InnerText = ei.DefaultData.ToString();
          unitNode.AppendChild(symbolElement);
        }
      }
      else
        throw new Exception("Not supported Object Code " + ObjCode.ToString() );

      return unitNode;
    }

    /// <summary>
    /// Builds the Object element for objects at 0x1000 and up with a known code, and returns null
    /// otherwise. Records and Arrays refer to the DT&lt;index&gt; type that CreateDataTypeNodes
    /// names the same way, while Variables use the ESI syntax of their first entry. bSkipSi0DefVal
    /// drops the SubIndex 000 default and empties an unset name. enhancedInformation adds CoeRead
    /// and CoeWrite for Variables.
    /// </summary>
    public XmlElement CreateObjectNode(XmlDocument xParentDoc, bool bSkipSi0DefVal, bool enhancedInformation)
    {
      if (Index < 0x1000 || ObjCode == ObjectCode.NotSet)
        return null;

      XmlElement objectNode = xParentDoc.CreateElement("Object");
      XmlElement element = xParentDoc.CreateElement("Index");
      element.InnerText = "#x" + Index.ToString("X");
      objectNode.AppendChild(element);

      element = xParentDoc.CreateElement("Name");
      if( bSkipSi0DefVal && string.IsNullOrEmpty(_Name) )
      {
        element.InnerText = string.Empty;
      }
      else
      {
        element.InnerText = Name;
      }
      objectNode.AppendChild(element);

      element = xParentDoc.CreateElement("Type");
      if (ObjCode == ObjectCode.Record || ObjCode == ObjectCode.Array)
      {
        element.InnerText = string.Format("DT{0:X}", Index);
      }
      else
      {
        try
        {
          // A Variable's type is the ESI syntax of its first entry; a failure is rethrown with the
          // index and subindex.
          element.InnerText = BaseDataTypeHandler.CreateESISyntax(_Entries.First());
        }
        catch (Exception ex)
        {
          throw new Exception("Failed to create ESI Syntax for 0x" + Index.ToString("X4") + "." + _Entries.First().Subindex.ToString() + " | " + ex.Message);
        }
      }
      objectNode.AppendChild(element);

      element = xParentDoc.CreateElement("BitSize");
      if (ObjCode == ObjectCode.Record || ObjCode == ObjectCode.Array)
      {
        // Size follows the record DataType rule: 16 bits plus every non-zero subindex, rounded up
        // to whole bytes.
        int bitsize = 0x10;
        foreach (EntryInfo entry in _Entries)
        {
          if (entry.Subindex != 0)
            bitsize += entry.Bitlength;
        }

        if (ObjCode == ObjectCode.Record || ObjCode == ObjectCode.Array)
        {
          if (bitsize % 8 > 0)
            bitsize += 8 - (bitsize % 8);
        }
        element.InnerText = bitsize.ToString();
      }
      else
      {
        element.InnerText = _Entries.First().Bitlength.ToString();
      }
      objectNode.AppendChild(element);

      element = xParentDoc.CreateElement("Info");

      if (ObjCode != ObjectCode.Variable)
      {
        if (!bSkipSi0DefVal)
        {
          element.AppendChild(xParentDoc.CreateElement("SubItem"));
          element.LastChild.AppendChild(xParentDoc.CreateElement("Name"));
          element.LastChild.LastChild.InnerText = "SubIndex 000";
          element.LastChild.AppendChild(xParentDoc.CreateElement("Info"));
          element.LastChild.LastChild.AppendChild(xParentDoc.CreateElement("DefaultData"));
          // The subindex-0 default is the hex text of GetSi0DefaultValue padded to an even digit
          // count: 5 becomes 05, and 0x1A stays 1A.
          element.LastChild.LastChild.LastChild.InnerText = GetSi0DefaultValue().ToString("X");
          if (element.LastChild.LastChild.LastChild.InnerText.Length % 2 > 0)
            element.LastChild.LastChild.LastChild.InnerText = "0" + element.LastChild.LastChild.LastChild.InnerText;
        }
        foreach (EntryInfo entry in _Entries)
        {
          if (entry.Subindex != 0)
          {
            XmlElement subItemElement = xParentDoc.CreateElement("SubItem");
            subItemElement.AppendChild(xParentDoc.CreateElement("Name"));
            subItemElement.LastChild.InnerText = entry.Name;
            XmlElement xElement = xParentDoc.CreateElement("Info");

            // For entries wider than 8 bits, min, max and default texts are padded on the right
            // with zeros to bitlength/4 hex digits. An odd length then gets a leading zero.
            // Example: 16 bits with "1" give "1000", and 8 bits with "A" give "0A".
            if (!String.IsNullOrEmpty(entry.MinData))
            {
              XmlNode xmlNode = xElement.AppendChild(xParentDoc.CreateElement("MinData"));
              string val = entry.MinData.ToString();
              if (entry.Bitlength > 8)
                val = val.PadRight(entry.Bitlength / 4, '0');
              if (val.Length % 2 > 0)
                xmlNode.InnerText = "0" + val.ToString();
              else
                xmlNode.InnerText = val.ToString();
            }
            if (!String.IsNullOrEmpty(entry.MaxData))
            {
              XmlNode xmlNode = xElement.AppendChild(xParentDoc.CreateElement("MaxData"));
              string val = entry.MaxData.ToString();
              if (entry.Bitlength > 8)
                val = val.PadRight(entry.Bitlength / 4, '0');
              if (val.Length % 2 > 0)
                xmlNode.InnerText = "0" + val.ToString();
              else
                xmlNode.InnerText = val.ToString();
            }
            if (!String.IsNullOrEmpty(entry.DefaultData))
            {
              XmlNode xmlNode = xElement.AppendChild(xParentDoc.CreateElement("DefaultData"));
              string val = entry.DefaultData.ToString();
              if (entry.Bitlength > 8)
                val = val.PadRight(entry.Bitlength / 4, '0');
              if (val.Length % 2 > 0)
                xmlNode.InnerText = "0" + val.ToString();
              else
                xmlNode.InnerText = val.ToString();
            }
            if (!string.IsNullOrEmpty(entry.Comment))
            { 
              xElement.AppendChild(xParentDoc.CreateComment(entry.Comment));
            }
            // A subitem is written only when its Info has text, so entries without limits or a
            // default are left out of the list.
            if (!String.IsNullOrEmpty(xElement.InnerText))
            {
              subItemElement.AppendChild(xElement);
              element.AppendChild(subItemElement);
            }
          }
        }
      }
      else
      {
        // Variables put their values straight into Info without SubItem wrappers, padded by the
        // same rules.
        if (!String.IsNullOrEmpty(_Entries.First().MinData))
        {
          XmlNode xmlNode = element.AppendChild(xParentDoc.CreateElement("MinData"));
          string val = _Entries.First().MinData.ToString();
          if (_Entries.First().Bitlength > 8)
            val = val.PadRight(_Entries.First().Bitlength / 4, '0');
          if (val.Length % 2 > 0)
            xmlNode.InnerText = "0" + val.ToString();
          else
            xmlNode.InnerText = val.ToString();
        }
        if (!String.IsNullOrEmpty(_Entries.First().MaxData))
        {
          XmlNode xmlNode = element.AppendChild(xParentDoc.CreateElement("MaxData"));
          string val = _Entries.First().MaxData.ToString();
          if (_Entries.First().Bitlength > 8)
            val = val.PadRight(_Entries.First().Bitlength / 4, '0');
          if (val.Length % 2 > 0)
            xmlNode.InnerText = "0" + val.ToString();
          else
            xmlNode.InnerText = val.ToString();
        }
        if (!String.IsNullOrEmpty(_Entries.First().DefaultData))
        {
          XmlNode xmlNode = element.AppendChild(xParentDoc.CreateElement("DefaultData"));
          string val = _Entries.First().DefaultData.ToString();
          if (_Entries.First().Bitlength > 8)
            val = val.PadRight(_Entries.First().Bitlength / 4, '0');
          if (val.Length % 2 > 0)
            xmlNode.InnerText = "0" + val.ToString();
          else
            xmlNode.InnerText = val.ToString();
        }
      }
      // Info is always written for Arrays and Records, but for Variables only when it has content.
      if (!string.IsNullOrEmpty(element.InnerText) || ObjCode != ObjectCode.Variable)
        objectNode.AppendChild(element);

      // Flags, callbacks and the merged comment are decided by the stored _ObjCode field, not by
      // the ObjCode property. Other codes carry only the object comment.
      if (_ObjCode == ObjectCode.Variable)
      {
        element = xParentDoc.CreateElement("Flags");
        string value = string.Empty;
        EntryFlags flags = _Entries.First().Flags;
        XmlNode xAccess = CreateAccessElement(xParentDoc, _Entries.First().Flags);
        if (xAccess != null)
          element.AppendChild(xAccess);
        // Same flag layout as the array and record subitems: Access, PdoMapping as r, t or rt,
        // then Backup and Setting.
        if (flags.HasFlag(EntryFlags.mapRxPDO) || flags.HasFlag(EntryFlags.mapTxPDO))
        {
          element.AppendChild(xParentDoc.CreateElement("PdoMapping"));
          if (flags.HasFlag(EntryFlags.mapRxPDO))
            element.LastChild.InnerText = "r";
          if (flags.HasFlag(EntryFlags.mapTxPDO))
            element.LastChild.InnerText += "t";
        }
        if (flags.HasFlag(EntryFlags.backup))
        {
          element.AppendChild(xParentDoc.CreateElement("Backup"));
          element.LastChild.InnerText = "1";
        }
        if (flags.HasFlag(EntryFlags.setting))
        {
          element.AppendChild(xParentDoc.CreateElement("Setting"));
          element.LastChild.InnerText = "1";
        }
        objectNode.AppendChild(element);

        if (enhancedInformation)
        {
          if (!String.IsNullOrEmpty(CoeReadCallback))
          {
            element = xParentDoc.CreateElement("CoeRead");
            element.InnerText = CoeReadCallback;
            objectNode.AppendChild(element);
          }
          if (!String.IsNullOrEmpty(CoeWriteCallback))
          {
            element = xParentDoc.CreateElement("CoeWrite");
            element.InnerText = CoeWriteCallback;
            objectNode.AppendChild(element);
          }
        }

        // The object comment and the first entry's comment are joined with a line break into a
        // single XML comment.
        string comment = string.Empty;
        if (!String.IsNullOrEmpty(Comment))
        {
          comment = Comment;
        }
        if (!string.IsNullOrEmpty(_Entries.First().Comment))
        {
          if (!string.IsNullOrEmpty(comment))
            comment = string.Format("{0}{1}", comment, System.Environment.NewLine);
          comment = string.Format("{0}{1}", comment, _Entries.First().Comment);
        }
        if (!string.IsNullOrEmpty(comment))
        {
          objectNode.AppendChild(xParentDoc.CreateComment(comment));
        }
      }
      else
      {
        if( !string.IsNullOrEmpty(Comment))
        { 
          objectNode.AppendChild(xParentDoc.CreateComment(Comment));
        }
      }
      return objectNode;
    }

    /// <summary>
    /// Creates the "AccessType" XML element from the EntryFlags.
    /// </summary>
    /// <param name="doc">the parent XmlDocument</param>
    /// <param name="flags">object entry flag</param>
    /// <returns>null if the flags registry is empty. Could not have a r flag and not a w flag.</returns>
    private static XmlNode CreateAccessElement(XmlDocument doc, EntryFlags flags)
    {
      XmlNode xAccess = doc.CreateElement("Access");
      string accessFlags = string.Empty;
      string restrictions = string.Empty;

      // if flags registry is empty, return empty Flags
      int iFlags = flags.GetHashCode();
      // The flag value is used as an int. With no read or write bits there is nothing to describe
      // and null is returned; after masking, only read and write bits remain.
      if ((iFlags & (int)EntryFlags.rw) > 0)
      {
        iFlags = iFlags & (int)EntryFlags.rw;

        // Check for read access
        if ((iFlags & (int)EntryFlags.ronly) > 0)
        {
          accessFlags = "r";
          // Only some of the read bits means restricted reading. rP, rS and rO add PreOP, SafeOP
          // and OP joined by underscores, so rP with rS gives PreOP_SafeOP in ReadRestrictions.
          // All read bits together mean plain r.
          if ((iFlags & (int)EntryFlags.ronly) != (int)EntryFlags.ronly)
          {
            if ((iFlags & (int)EntryFlags.rP) > 0)
              restrictions = "PreOP";
            if ((iFlags & (int)EntryFlags.rS) > 0)
            {
              if (restrictions.Length > 0)
                restrictions = string.Format("{0}_", restrictions);
              restrictions = string.Format("{0}SafeOP", restrictions);
            }
            if ((iFlags & (int)EntryFlags.rO) > 0)
            {
              if (restrictions.Length > 0)
                restrictions = string.Format("{0}_", restrictions);
              restrictions = string.Format("{0}OP", restrictions);
            }
          }
          if (!string.IsNullOrEmpty(restrictions))
          {
            XmlAttribute r = doc.CreateAttribute("ReadRestrictions");
            r.Value = restrictions;
            xAccess.Attributes.Append(r);
          }
        }
        // Check for write access
        if ((iFlags & (int)EntryFlags.wonly) > 0)
        {
          accessFlags = string.Format("{0}w", accessFlags);
          // restrictions is reset so that read restrictions do not leak into WriteRestrictions;
          // write bits follow the same pattern as read bits.
          restrictions = string.Empty;
          if ((iFlags & (int)EntryFlags.wonly) != (int)EntryFlags.wonly)
          {
            if ((iFlags & (int)EntryFlags.wP) > 0)
              restrictions = "PreOP";
            if ((iFlags & (int)EntryFlags.wS) > 0)
            {
              if (restrictions.Length > 0)
                restrictions = string.Format("{0}_", restrictions);
              restrictions = string.Format("{0}SafeOP", restrictions);
            }
            if ((iFlags & (int)EntryFlags.wO) > 0)
            {
              if (restrictions.Length > 0)
                restrictions = string.Format("{0}_", restrictions);
              restrictions = string.Format("{0}OP", restrictions);
            }
          }

          if (!string.IsNullOrEmpty(restrictions))
          {
            XmlAttribute r = doc.CreateAttribute("WriteRestrictions");
            r.Value = restrictions;
            xAccess.Attributes.Append(r);
          } 
        }

        // A single letter becomes ro or wo, and both letters stay rw.
        if (accessFlags.Length == 1)
          accessFlags = string.Format("{0}o", accessFlags);

      }
      else
        return null;

      xAccess.InnerText = accessFlags;
      return xAccess;
    }

    /// <summary>
    /// Formats a C entry description initializer from the type token, the bit length in hex capped
    /// at 65535, and the access flag tokens; 16 bits gives 0x10. A null entry yields the
    /// DEFTYPE_NULL row that record tables use for missing subindexes.
    /// </summary>
    private static string CreateEntryDescrCode(EntryInfo ei)
    {
      if (ei == null)
        return string.Format("{0} DEFTYPE_NULL , 0x00 , 0x0000 {1}", "{", "}");

      return string.Format("{0} {1} , 0x{2:X02} , {3} {4}",
                            "{",
                            BaseDataTypeHandler.GetSscEntryInfoSyntax(ei.DataTypeId),
                            ei.Bitlength < 65535 ? ei.Bitlength : 65535,
                            EntryFlagsHandler.GetEntryFlagsCodeSyntax(ei.Flags),
                            "}");
    }

    /// <summary>
    /// Emits C for an enum type in 0x800–0xFFF and returns an empty array outside that range. Each
    /// value gets a char array holding four value bytes as octal escapes followed by its text. An
    /// apEnum pointer list collects these arrays, and an entry description table sizes each row by
    /// its value string. Values are numbered by list position, so names, list and rows line up.
    /// </summary>
    private string[] CreateEnumDefCode()
    {
      List<string> l_pstrReturn = new List<string>();

      if (Index < 0x800 || Index > 0xFFF)
        return l_pstrReturn.ToArray();

      string enumList = "CHAR *apEnum" + Index.ToString("X4") + "[] = { ";
      string enumValue = string.Empty;
      l_pstrReturn.Add("/**");
      l_pstrReturn.Add("* \\addtogroup 0x" + Index.ToString("X4") + " 0x" + Index.ToString("X4") + " | " + Name ?? "");
      l_pstrReturn.Add("* @{");
      l_pstrReturn.Add("* \\brief Enum 0x" + Index.ToString("X4") + " : " + Name );
      l_pstrReturn.Add("*/");
      l_pstrReturn.Add("#ifdef _OBJD_");

      // A subindex-0 entry is not a value, so numbering starts at 1 when it is present. The
      // description table below still gives subindex 0 a row of its own.
      int firstIdx = 0;
      if (_Entries.ElementAt(0).Subindex == 0)
        firstIdx = 1;

      for (int i = firstIdx; i < _Entries.Count; i++)
      {
        enumValue = "CHAR sEnum" + Index.ToString("X4") + "_Value" + i.ToString().PadLeft(2, '0') + "[] = \"";
        string dataString = _Entries.ElementAt(i).DefaultData;
        if (dataString.StartsWith("0x"))
        {
          // The hex value is turned into its bytes low byte first and padded to 8 digits, as in
          // the branch below: value "0x0102" becomes "02010000".
          dataString = DataTable.GetHexString(dataString).PadRight(8, '0');
          while (!string.IsNullOrEmpty(dataString))
          {
            int data = Convert.ToByte(dataString.Substring(0, 2), 16);
            dataString = dataString.Substring(2);
            // Each byte becomes a three-digit C octal escape appended in order, so the bytes
            // 02 01 00 00 come out as "\002\001\000\000".
            enumValue = string.Format("{3}\\{0}{1}{2}",
              (data >> 6) & 0x7,
              (data >> 3) & 0x7,
              (data & 0x7),
              enumValue);
          }
        }
        else
        {
          // Without the 0x prefix, the text is left-aligned: an odd length gets one leading zero,
          // then zeros are added on the right up to 8 digits. So "1" becomes "01000000", the same as
          // "0x1" in the "0x" branch.
          if (dataString.Length % 2 > 0)
            dataString = string.Format("0{0}", dataString);
          dataString = dataString.PadRight(8, '0');
          while (!string.IsNullOrEmpty(dataString))
          {
            int data = Convert.ToByte(dataString.Substring(0, 2), 16);
            dataString = dataString.Substring(2);
            enumValue = string.Format("{3}\\{0}{1}{2}",
              (data >> 6) & 0x7,
              (data >> 3) & 0x7,
              (data & 0x7),
              enumValue);
          }
        }
        enumValue = enumValue + _Entries.ElementAt(i).Name + "\";  /**< \\brief Value = 0x" + _Entries.ElementAt(i).DefaultData + ", Text = " + _Entries.ElementAt(i).Name + " */";

        // The first value is written without a leading comma in the apEnum list.
        if (i == firstIdx)
          enumList = enumList + "sEnum" + Index.ToString("X4") + "_Value" + i.ToString("d2");
        else
          enumList = enumList + ", sEnum" + Index.ToString("X4") + "_Value" + i.ToString("d2");

        l_pstrReturn.Add(enumValue);

      }
      enumList = enumList + "};";
      l_pstrReturn.Add(string.Format( "{0}/**< \\brief List of Enum (0x{1}) values*/{2}",
                                      enumList,
                                      Index.ToString("X4"),
                                      System.Environment.NewLine) );

      l_pstrReturn.Add("/**");
      l_pstrReturn.Add("* \\brief Entry descriptions");
      l_pstrReturn.Add("*/");
      l_pstrReturn.Add("OBJCONST TSDOINFOENTRYDESC    OBJMEM asEntryDesc0x" + Index.ToString("X4") + "[] ={");
      // Rows follow list positions, so row j's SIZEOF names the value string built for position j.
      // The last row closes the array.
      for (int j = 0; j < _Entries.Count; j++)
      {
        if (_Entries.ElementAt(j).Subindex == 0)
          l_pstrReturn.Add("{DEFTYPE_UNSIGNED8, 8, ACCESS_READ | OBJACCESS_NOPDOMAPPING},");
        else if (j == _Entries.Count - 1)
          l_pstrReturn.Add("{DEFTYPE_OCTETSTRING, 8*SIZEOF(sEnum" + Index.ToString("X4") +  "_Value" + j.ToString("d2") + "), ACCESS_READ | OBJACCESS_NOPDOMAPPING}};");
        else
          l_pstrReturn.Add("{DEFTYPE_OCTETSTRING, 8*SIZEOF(sEnum" + Index.ToString("X4") + "_Value" + j.ToString("d2") + "), ACCESS_READ | OBJACCESS_NOPDOMAPPING},");
      }
      l_pstrReturn.Add("#endif //#ifdef _OBJD_");
      l_pstrReturn.Add("/** @}*/" + System.Environment.NewLine);

      return l_pstrReturn.ToArray();

    }

    /// <summary>
    /// Emits C for a Variable. It writes an entry description from the first entry, a name string
    /// ending in \000\377, and the variable declaration with an optional initializer. The names
    /// sEntryDesc0x&lt;index&gt;, aName0x&lt;index&gt; and the variable name match those that
    /// CreateObjectDictionaryEntry writes into the dictionary line.
    /// </summary>
    private string[] CreateVariableDefCode()
    {
      List<string> l_pstrReturn = new List<string>();

      if (Index < 0x1000 && ObjCode != ObjectCode.Variable)
        return l_pstrReturn.ToArray();

      string nameString = string.Empty;
      if (string.IsNullOrEmpty(Name))
      {
        nameString = "0x" + Index.ToString("X");
      }
      else
      {
        nameString = Name;
      }

      l_pstrReturn.Add("/**");
      l_pstrReturn.Add("* \\addtogroup 0x" + Index.ToString("X") + " 0x" + Index.ToString("X") + " | " + Name ?? "");
      l_pstrReturn.Add("* @{");
      l_pstrReturn.Add("* \\brief Object 0x" + Index.ToString("X") + " (" + Name + ") definition");
      l_pstrReturn.Add("*/");
      l_pstrReturn.Add("#if COE_SUPPORTED");
      l_pstrReturn.Add("#ifdef _OBJD_");
      l_pstrReturn.Add("/**");
      l_pstrReturn.Add("* \\brief Entry description");
      l_pstrReturn.Add("*/");
      l_pstrReturn.Add("OBJCONST TSDOINFOENTRYDESC    OBJMEM sEntryDesc0x" + Index.ToString("X") + 
                              " = " + CreateEntryDescrCode(_Entries.ElementAt(0)) + ";" );
      l_pstrReturn.Add("/**");
      l_pstrReturn.Add("* \\brief Object name");
      l_pstrReturn.Add("*/");
      l_pstrReturn.Add("OBJCONST UCHAR OBJMEM aName0x" + Index.ToString("X") + "[] = \"" + nameString + "\\000\\377\";");
      l_pstrReturn.Add("#endif //#ifdef _OBJD_" + System.Environment.NewLine);
      l_pstrReturn.Add("#endif //#if COE_SUPPORTED");

      // The C identifier is the name with separators removed and words capitalised, or Obj when
      // nothing is left. It gets 0x plus the index unless it already ends that way, so "Device
      // type" at 0x1000 becomes DeviceType0x1000.
      nameString = GetSourceCodeFriendlyName(nameString);

      if (string.IsNullOrEmpty(nameString))
      {
        nameString = GetSourceCodeFriendlyName(Name);
      }
      if (string.IsNullOrEmpty(nameString))
      {
        nameString = "Obj";
      }


      if (!nameString.EndsWith("0x" + Index.ToString("X") ) )
      {
        nameString = nameString + "0x" + Index.ToString("X");
      }

      l_pstrReturn.Add("/**");
      l_pstrReturn.Add("* \\brief Object variable");
      l_pstrReturn.Add("*/");
      // Without a default the declaration ends immediately. With a default, the initializer sits
      // in its own #if block and the semicolon follows #endif, so both branches form a complete
      // statement.
      if (string.IsNullOrEmpty(_Entries.ElementAt(0).DefaultData))
      {
        l_pstrReturn.Add("PROTO " +
              BaseDataTypeHandler.GetSscDataTypeVariable(_Entries.ElementAt(0), nameString, 0) + ";");
      }
      else
      {
        l_pstrReturn.Add("PROTO " +
              BaseDataTypeHandler.GetSscDataTypeVariable(_Entries.ElementAt(0), nameString, 0));
        l_pstrReturn.Add("#if defined(_[APPL_NAME]_) && (_[APPL_NAME]_ == 1)");
        l_pstrReturn.Add("= " +
                      BaseDataTypeHandler.GetDataSscSyntax(_Entries.ElementAt(0).DataTypeId, _Entries.ElementAt(0).DefaultData));
        l_pstrReturn.Add("#endif" + System.Environment.NewLine + ";");
      }
      l_pstrReturn.Add("/** @}*/" + System.Environment.NewLine);
      return l_pstrReturn.ToArray();

    }

    /// <summary>
    /// Emits C for an Array. It writes an entry description table with a subindex-0 row and one
    /// shared element row, a name string, and a packed struct of a UINT16 subindex-0 field plus an
    /// aEntries array. The object variable follows with its initializer. 0x1C12 and 0x1C13 get
    /// fixed variable names; other objects use the name built from Name with a 0x&lt;index&gt;
    /// suffix.
    /// </summary>
    private string[] CreateArrayDefCode()
    {
      List<string> l_pstrReturn = new List<string>();

      if (Index < 0x1000 && ObjCode != ObjectCode.Array)
        return l_pstrReturn.ToArray();

      string nameString = string.Empty;
      if (string.IsNullOrEmpty(Name))
      {
        nameString = "0x" + Index.ToString("X");
      }
      else
      {
        nameString = Name;
      }
      l_pstrReturn.Add("/**");
      l_pstrReturn.Add(string.Format("* \\addtogroup 0x{0:X} 0x{0:X} | {1}", this.Index, this.Name));
      l_pstrReturn.Add("* @{");
      l_pstrReturn.Add("* \\brief Object 0x" + Index.ToString("X") + " (" + Name + ") definition");
      l_pstrReturn.Add("*/");
      l_pstrReturn.Add("#if COE_SUPPORTED");
      l_pstrReturn.Add("#ifdef _OBJD_");
      l_pstrReturn.Add("/**");
      l_pstrReturn.Add("* \\brief Entry descriptions<br>");
      l_pstrReturn.Add("* ");
      l_pstrReturn.Add("* Subindex 0<br>");
      if ((Entries.NumEntries) > 0)
        l_pstrReturn.Add("* Subindex 1 - n (the same entry description is used)<br>");
      l_pstrReturn.Add("*/");
      l_pstrReturn.Add("OBJCONST TSDOINFOENTRYDESC    OBJMEM asEntryDesc0x" + this.Index.ToString("X") + "[] = {");
      // The subindex-0 row uses type 5, 8 bits and the subindex-0 flags. It closes the table when
      // there are no elements.
      l_pstrReturn.Add(string.Format( "{{ {0} , 0x8 , {1} }}{2}",
                                    BaseDataTypeHandler.GetSscEntryInfoSyntax( 5 ),
                                    EntryFlagsHandler.GetEntryFlagsCodeSyntax(_Si0Flags),
                                    Entries.NumEntries > 0 ? "," : "};"));
      if (_Entries.NumEntries > 0)
      {
        // The first element's description stands for every element.
        l_pstrReturn.Add(CreateEntryDescrCode(_Entries.First(e => e.Subindex > 0)) + "};");
      }
      l_pstrReturn.Add(System.Environment.NewLine + "/**");
      l_pstrReturn.Add("* \\brief Object name definition<br>");
      l_pstrReturn.Add("* For Subindex 1 to n the syntax 'Subindex XXX' is used");
      l_pstrReturn.Add("*/");
      l_pstrReturn.Add("OBJCONST UCHAR OBJMEM aName0x" + Index.ToString("X") + "[] = \"" + nameString + "\\000\\377\";");
      l_pstrReturn.Add("#endif //#ifdef _OBJD_" + System.Environment.NewLine);
      l_pstrReturn.Add("#endif //#if COE_SUPPORTED");
      
      // Create object structure
      l_pstrReturn.Add("#ifndef _[APPL_NAME]_OBJECTS_H_");
      l_pstrReturn.Add("/**");
      l_pstrReturn.Add("* \\brief Object structure");
      l_pstrReturn.Add("*/");
      l_pstrReturn.Add("typedef struct OBJ_STRUCT_PACKED_START {");
      l_pstrReturn.Add("UINT16   u16SubIndex0;  /**< \\brief Subindex 0 */");
      if ( _Entries.NumEntries > 0 )
      {
          // The array member takes its type from the last entry and its length from NumEntries.
          l_pstrReturn.Add( BaseDataTypeHandler.GetSscDataTypeVariable(_Entries.Last(), "aEntries", _Entries.NumEntries) + ";  /**< \\brief Subindex 1 - " + _Entries.NumEntries + " */" );
      }
      l_pstrReturn.Add("} OBJ_STRUCT_PACKED_END");
      l_pstrReturn.Add("TOBJ" + Index.ToString("X") + ";");
      l_pstrReturn.Add("#endif //#ifndef _[APPL_NAME]_OBJECTS_H_");
      // Create the variable

      if (this.Index == 0x1C12)
      {
        nameString = "sRxPDOassign";
      }
      else if (this.Index == 0x1C13)
      {
        nameString = "sTxPDOassign";
      }
      else
      {
        nameString = GetSourceCodeFriendlyName(Name);
        if (string.IsNullOrEmpty(nameString))
        {
          nameString = "Obj";
        }
        if (!nameString.EndsWith("0x" + Index.ToString("X")))
        {
          nameString = nameString + "0x" + Index.ToString("X");
        }
      }
        l_pstrReturn.Add(string.Empty);
        l_pstrReturn.Add("/**");
        l_pstrReturn.Add("* \\brief Object variable");
        l_pstrReturn.Add("*/");

        l_pstrReturn.Add("PROTO TOBJ" + Index.ToString("X") + " " + nameString);
        l_pstrReturn.Add("#if defined(_[APPL_NAME]_) && (_[APPL_NAME]_ == 1)");
        
        // Create Initial values
        StringBuilder builder = new StringBuilder();
        // Element values are nested in braces after the subindex-0 value; two elements without
        // defaults give ={2,{0,0}}. Entries with zero bit length are skipped, and missing defaults
        // become 0.
        builder.AppendFormat("={{{0}", GetSi0DefaultValue());
        if( Entries.NumEntries > 0 )
          builder.Append(",{");

        int valueCount = 0;
        foreach( EntryInfo entry in _Entries )
        {
          if( entry.Subindex != 0 && entry.Bitlength != 0 )
          {
            if( valueCount > 0 )
              builder.Append(",");
            if( string.IsNullOrEmpty( entry.DefaultData ) )
              builder.Append("0");
            else
              builder.Append(BaseDataTypeHandler.GetDataSscSyntax(entry.DataTypeId, entry.DefaultData));
            valueCount++;
          }
        }
        if (Entries.NumEntries > 0)
          builder.Append("}");
        builder.Append("}");
          
        l_pstrReturn.Add(builder.ToString());
        l_pstrReturn.Add(string.Format("#endif{0};", System.Environment.NewLine));
        l_pstrReturn.Add(string.Format("/** @{1}*/{0}", System.Environment.NewLine, "}"));
        return l_pstrReturn.ToArray();

    }

    /// <summary>
    /// Emits C for a Record. It writes a doc comment listing the subindexes, then an entry
    /// description table with DEFTYPE_NULL rows for missing subindexes. A name string with one part
    /// per subindex follows, then a packed struct with a member per entry, then the object variable
    /// with a flat initializer. prevSubindex tracks gaps so that rows and name parts match subindex
    /// numbers.
    /// </summary>
    private string[] CreateRecordDefCode()
    {
      List<string> l_pstrReturn = new List<string>();

      if (Index < 0x1000 && ObjCode != ObjectCode.Array)
        return l_pstrReturn.ToArray();

      string nameString = string.Empty;
      if (string.IsNullOrEmpty(Name))
      {
        // The object's name part ends in \000; entry names are appended after it further down.
        nameString = string.Format("0x{0:X}\\000", this.Index);
      }
      else
      {
        nameString = string.Format("{0}\\000", this.Name );
      }
      l_pstrReturn.Add("/**");
      l_pstrReturn.Add(string.Format("* \\addtogroup 0x{0:X} 0x{0:X} | {1}", this.Index, this.Name));
      l_pstrReturn.Add("* @{");
      l_pstrReturn.Add(string.Format("* \\brief Object 0x{0:X} ({1}) definition", this.Index, this.Name));
      l_pstrReturn.Add("*/");
      l_pstrReturn.Add("#if COE_SUPPORTED");
      l_pstrReturn.Add("#ifdef _OBJD_");
      l_pstrReturn.Add("/**");
      l_pstrReturn.Add("* \\brief Object entry descriptions<br>");
      l_pstrReturn.Add("* <br>");
      l_pstrReturn.Add("* SubIndex 0<br>");
      int prevSubindex = 0;
      for (int idx = 0; idx < _Entries.Count; idx++)
      {
        if (_Entries.ElementAt(idx).Subindex != 0 )
        {
          prevSubindex++;
          // Fills gaps: after subindex 2, an entry with subindex 5 first lists 3 and 4 as missing.
          for (; prevSubindex < _Entries.ElementAt(idx).Subindex; prevSubindex++)
          {
            l_pstrReturn.Add(string.Format("* SubIndex {0} does not exists<br>", prevSubindex));
          }

          // Generic SubIndex NNN names are not shown; a single-line entry comment is used instead
          // when one exists.
          if (_Entries.ElementAt(idx).IsNameDefined && !Regex.IsMatch(_Entries.ElementAt(idx).Name, "SubIndex [0-9]{3}"))
          {
            l_pstrReturn.Add(string.Format("* SubIndex {0} - {1}<br>", _Entries.ElementAt(idx).Subindex, _Entries.ElementAt(idx).Name));
          }
          else if(!string.IsNullOrEmpty( _Entries.ElementAt(idx).Comment) && !_Entries.ElementAt(idx).Comment.Contains( System.Environment.NewLine ) )
          {
            l_pstrReturn.Add(string.Format("* SubIndex {0} - {1}<br>", _Entries.ElementAt(idx).Subindex, _Entries.ElementAt(idx).Comment));
          }
          else
          {
            l_pstrReturn.Add(string.Format("* SubIndex {0}<br>", _Entries.ElementAt(idx).Subindex));
          }

          prevSubindex = _Entries.ElementAt(idx).Subindex;
        }
      }
      l_pstrReturn.Add("*/");
      l_pstrReturn.Add(string.Format("OBJCONST TSDOINFOENTRYDESC    OBJMEM asEntryDesc0x{0:X}[] = {1}", this.Index, "{"));
      
      EntryFlags flags = Si0Flags; 
      if( _Entries.Count > 0 )
      { 
        // The subindex-0 row takes whichever of the subindex-0 flags and the first entry's flags
        // is larger by enum value.
        if( _Entries.First().Flags > flags )
          flags = _Entries.ElementAt(0).Flags;
      }
      string comment = string.Empty;
      if (this.Entries.NumEntries == 0)
      {
        l_pstrReturn.Add(string.Format("{2} {0} , 0x8 , {1} {3}{3};",
                                      BaseDataTypeHandler.GetSscEntryInfoSyntax( 5 ),
                                      EntryFlagsHandler.GetEntryFlagsCodeSyntax(flags),
                                      "{",
                                      "}")
        );
      }
      else
      {
        l_pstrReturn.Add(string.Format("{2} {0} , 0x8 , {1} {3},",
                                      BaseDataTypeHandler.GetSscEntryInfoSyntax(5),
                                      EntryFlagsHandler.GetEntryFlagsCodeSyntax(flags),
                                      "{",
                                      "}"));

        string val = string.Empty;

        prevSubindex = 0;
        for (int idx=0; idx < _Entries.Count;idx++ )
        {
          if (_Entries.ElementAt(idx).Subindex != 0)
          {
            prevSubindex++;
            for (; prevSubindex < _Entries.ElementAt(idx).Subindex; prevSubindex++)
            {
              l_pstrReturn.Add(string.Format("{0}, /* Subindex{1} does not exists */", CreateEntryDescrCode(null), prevSubindex));
              // Each missing subindex gets an empty name part, which keeps names aligned with the
              // description rows.
              nameString = string.Format("{0}\"{1}\"\\000", nameString, System.Environment.NewLine);
            }
            // Append entry descriptions with comma
            val = CreateEntryDescrCode(_Entries.ElementAt(idx));
            // Only the last list entry closes the table with };, and all others get a comma.
            if( idx < _Entries.Count - 1)
              val = string.Format("{0},", val);
            else
              val = string.Format("{0}{1};", val, "}");

            comment = string.Format(" /* Subindex{0}", _Entries.ElementAt(idx).Subindex);
            if (_Entries.ElementAt(idx).IsNameDefined && !Regex.IsMatch(_Entries.ElementAt(idx).Name, "SubIndex [0-9]{3}"))
            {
              comment = string.Format("{0} - {1}", comment, _Entries.ElementAt(idx).Name);
            }
            else if(!string.IsNullOrEmpty( _Entries.ElementAt(idx).Comment) && !_Entries.ElementAt(idx).Comment.Contains( System.Environment.NewLine ) )
            {
              comment = string.Format("{0} - {1}", comment, _Entries.ElementAt(idx).Comment);
            }
            comment = string.Format("{0} */", comment);
            val = string.Format("{0}{1}", val, comment);
            l_pstrReturn.Add(val);

            // Each entry name starts a new adjacent C string literal after a line break and ends
            // in \000. Example: object Mod with entries 1 A and 3 C yields "Mod\000" "A\000"
            // "\000" "C\000\377" across lines, where the empty part is subindex 2.
            nameString = string.Format("{0}\"{1}\"{2}\\000", nameString, System.Environment.NewLine, _Entries.ElementAt(idx).Name);

            prevSubindex = _Entries.ElementAt(idx).Subindex;
          }
        }
      }
      l_pstrReturn.Add(string.Format("{0}/**", System.Environment.NewLine));
      l_pstrReturn.Add("* \\brief Object/Entry names");
      l_pstrReturn.Add("*/");
      l_pstrReturn.Add(string.Format("OBJCONST UCHAR OBJMEM aName0x{0:X}[] = \"{1}\\377\";", this.Index, nameString));
      l_pstrReturn.Add(string.Format("#endif //#ifdef _OBJD_{0}", System.Environment.NewLine));
      l_pstrReturn.Add("#endif //#if COE_SUPPORTED");
      
      l_pstrReturn.Add("#ifndef _[APPL_NAME]_OBJECTS_H_");
      l_pstrReturn.Add("/**");
      l_pstrReturn.Add("* \\brief Object structure");
      l_pstrReturn.Add("*/");

      l_pstrReturn.Add("typedef struct OBJ_STRUCT_PACKED_START {");
      l_pstrReturn.Add("UINT16 u16SubIndex0;");

      foreach( EntryInfo entry in _Entries )
      {
        if (entry.Subindex != 0)
        {
          if (entry.Bitlength == 0)
          {
            // Entries with zero bit length get only a comment and no member; the initializer loop
            // below skips them the same way.
            l_pstrReturn.Add(string.Format("/* Subindex {0:d3} has no bitlength therefore no variable is created */", entry.Subindex.ToString("d3")));
          }
          else
          {
            string objName = string.Empty;
            comment = string.Format(" /* Subindex{0}", entry.Subindex);
            // IsPdoMappingObject objects get SI<n> member names with the entry comment. Other
            // objects take the member name from the entry name and fall back to SI<n> when nothing
            // remains.
            if (!this.IsPdoMappingObject)
            {
              objName = GetSourceCodeFriendlyName(entry.Name);
            }
            else
            {
              comment = string.Format("{0} - {1}", comment, entry.Comment);
            }

            if (string.IsNullOrEmpty(objName))
            {
              objName = string.Format("SI{0}", entry.Subindex);
            }
            else
            {
              comment = string.Format("{0} - {1}", comment, entry.Name);
            }
            comment = string.Format("{0} */", comment);
            // Untyped entries become UINT32 and UINT16 members followed by a single ALIGNn for the
            // remaining bits, and later parts are suffixed _1, _2 and so on. Example: 40 bits
            // named SI3 give UINT32 SI3 and ALIGN8(SI3_1).
            if (entry.DataTypeId == 0)
            {
              string name = objName;
              if (string.IsNullOrEmpty(name))
                name = string.Format("SI{0}", entry.Subindex);
              int bitsize = entry.Bitlength;
              int subidx = 0;
              while (bitsize > 0)
              {
                if (bitsize >= 32)
                {
                  if (subidx > 0)
                    l_pstrReturn.Add(string.Format("UINT32 {0}_{1};{2}", name, subidx, comment));
                  else
                    l_pstrReturn.Add(string.Format("UINT32 {0};{1}", name, comment));
                  bitsize = bitsize - 32;
                }
                else if (bitsize >= 16)
                {
                  if (subidx > 0)
                    l_pstrReturn.Add(string.Format("UINT16 {0}_{1};{2}", name, subidx, comment));
                  else
                    l_pstrReturn.Add(string.Format("UINT16 {0};{1}", name, comment));
                  bitsize = bitsize - 16;
                }
                else if (bitsize > 15)
                {
                  l_pstrReturn.Add(string.Format("ALIGN15({0}_{1}){2}", name, subidx, comment));
                  bitsize -= 15;
                }
                else
                {
                  if (subidx > 0)
                    l_pstrReturn.Add(string.Format("ALIGN{0}({1}_{2}){3}", bitsize, name, subidx, comment));
                  else
                    l_pstrReturn.Add(string.Format("ALIGN{0}({1}){2}", bitsize, name, comment));
                  bitsize = 0;
                }
                subidx++;
              }
              continue;
            }
            else
            {
              l_pstrReturn.Add(BaseDataTypeHandler.GetSscDataTypeVariable(entry, objName, 0) + ";" + comment);
            }
          }
        }
      }

      l_pstrReturn.Add("} OBJ_STRUCT_PACKED_END");
      l_pstrReturn.Add(string.Format("TOBJ{0:X};", this.Index));
      l_pstrReturn.Add(string.Format("#endif //#ifndef _[APPL_NAME]_OBJECTS_H_{0}", System.Environment.NewLine));

      if (this.Index == 0x1C12)
      {
        //PDO MAPPING : OUTPUTS (RxPDO) - EtherCAT Module Inputs
        nameString = "sRxPDOassign";
      }
      else if (this.Index == 0x1C13)
      {
        //PDO MAPPING : INPUTS (TxPDO) - EtherCAT Module Outputs
        nameString = "sTxPDOassign";
      }
      else
      {
        nameString = GetSourceCodeFriendlyName(this.Name);
        if (string.IsNullOrEmpty(nameString))
        {
          nameString = "Obj";
        }
        if( !nameString.EndsWith( string.Format( "0x{0:X}", this.Index ) ) )
        { 
          nameString = string.Format("{0}0x{1:X}", nameString, this.Index);
        }
      }
        l_pstrReturn.Add("/**");
        l_pstrReturn.Add("* \\brief Object variable");
        l_pstrReturn.Add("*/");

        l_pstrReturn.Add(string.Format("PROTO TOBJ{1:X} {0}", nameString, this.Index));
        l_pstrReturn.Add("#if defined(_[APPL_NAME]_) && (_[APPL_NAME]_ == 1)");

        // The initializer is flat: the subindex-0 value, then one value per entry with non-zero
        // bit length, using 0 where there is no default, for example ={3,0,0,0}.
        string initVal = string.Format("={1}{0}", GetSi0DefaultValue(), "{");


        foreach( EntryInfo entry in _Entries )
        {
          if( entry.Subindex != 0 && entry.Bitlength != 0 )
          {
            if( string.IsNullOrEmpty( entry.DefaultData ) )
              initVal = string.Format( "{0},0", initVal );
            else
              initVal = string.Format( "{0},{1}", initVal, BaseDataTypeHandler.GetDataSscSyntax(entry.DataTypeId, entry.DefaultData) );
          }
        }

        initVal = string.Format("{0}{1}", initVal, "}");


        l_pstrReturn.Add(initVal);
        l_pstrReturn.Add(string.Format("#endif{0};", System.Environment.NewLine));
        l_pstrReturn.Add(string.Format("/** @{1}*/{0}", System.Environment.NewLine, "}"));
        return l_pstrReturn.ToArray();

    }

    public string[] CreateObjectDefCode()
    {
      if (Index >= 0x400 && Index <= 0x4FF)
      {
        throw new Exception("No Source Code definition for UNIT types");
      }

      List<string> result = new List<string>();

      if (Entries.Count == 0)
      {
        return new string[] { "/*TODO: Object 0x" + Index.ToString("X4") + " has no entries (check definition)*/" };
      }

      result.Add("/******************************************************************************");
      result.Add("*                    Object 0x" + Index.ToString("X4") + " : " + Name);
      result.Add("******************************************************************************/");

      if (Index >= 0x800 && Index <= 0xFFF)
      {
        result.AddRange(CreateEnumDefCode());
      }
      else if (ObjCode == ObjectCode.Variable)
      {
        result.AddRange(CreateVariableDefCode());
      }
      else if (ObjCode == ObjectCode.Array)
      {
        result.AddRange(CreateArrayDefCode());
      }
      else if (ObjCode == ObjectCode.Record)
      {
        result.AddRange(CreateRecordDefCode());
      }
      else
      {
        throw new Exception("Object 0x"+ Index.ToString("X")+" | unsupported object code " + ObjCode.ToString());
      }
      result.Add(System.Environment.NewLine);
      return result.ToArray();
    }

    public string[] CreateObjectDictionaryEntry()
    {
      List<string> result = new List<string>();

      if (Index >= 0x400 && Index <= 0x4FF)
      {
        result.Add("/*Units are not added to the online dictionary (0x" + Index.ToString("X4") +" skipped)*/");
      }
      else
      {
        if (Entries.Count == 0)
        {
          result.Add("/*TODO: Object 0x" + Index.ToString("X4") + " has no entries (check definition)*/");
        }
        else
        {
          result.Add("/* Object 0x" + Index.ToString("X4") + " */");

          StringBuilder line = new StringBuilder();
          line.AppendFormat("{{NULL , NULL ,  0x{0:X4} , ", this.Index );

          if (Index >= 0x800 && Index <= 0xFFF)
          {
            // Enums report their entry count with the record object code and point at the
            // asEntryDesc table and apEnum list from CreateEnumDefCode.
            line.AppendFormat("{{DEFTYPE_ENUM , {0} | (OBJCODE_REC << 8)}}, asEntryDesc0x{1:X4} , 0 , apEnum{1:X4} }},", _Entries.NumEntries, Index);
          }
          else
          {
            // Get the first interesting object
            if (ObjCode == ObjectCode.Record)
            {
              // Records report DEFTYPE_RECORD unless a typed subindex-0 entry supplies its own
              // type, and IsPdoMappingObject objects always use DEFTYPE_PDOMAPPING. The highest
              // subindex is taken from the last entry, since AddEntry keeps the list sorted.
              string datatype = "DEFTYPE_RECORD";
              if (_Entries.First().Subindex == 0)
              {
                if (_Entries.First().DataTypeId != 0)
                  datatype = BaseDataTypeHandler.GetSscEntryInfoSyntax(_Entries.First().DataTypeId);
              }
              if (IsPdoMappingObject)
              {
                datatype = "DEFTYPE_PDOMAPPING";
              }

              line.AppendFormat("{{{0} , {1} | (OBJCODE_REC << 8)}} , ", datatype, _Entries.Last().Subindex);
            }
            else
            {
              // Variables and Arrays take their type from the last entry. An empty array in
              // 0x1C10–0x1C1F uses a UINT16 entry, mirroring the UINT16 choice in
              // CreateDataTypeNodes.
              EntryInfo ei = _Entries.Last();

              if (ObjCode == ObjectCode.Array && Entries.NumEntries == 0 &&
                  Index >= 0x1C10 && Index <= 0x1C1F)
              {
                ei = new EntryInfo(this, 1, "UINT16", EntryFlags.ronly);
              }

              line.AppendFormat("{{{0} , ", BaseDataTypeHandler.GetSscEntryInfoSyntax(ei.DataTypeId));

              if( ObjCode == ObjectCode.Variable )
               line.Append("0 | (OBJCODE_VAR << 8)} , ");
              else
                line.AppendFormat("{0} | (OBJCODE_ARR << 8)}} , ", _Entries.NumEntries );
            }

            string obName = string.Empty;
            if (Index == 0x1C12)
            {
              //PDO MAPPING : OUTPUTS (RxPDO) - EtherCAT Module Inputs
              obName = "sRxPDOassign";
            }
            else if (Index == 0x1C13)
            {
              //PDO MAPPING : INPUTS (TxPDO) - EtherCAT Module Outputs
              obName = "sTxPDOassign";
            }
            else
            {
              obName = GetSourceCodeFriendlyName(Name);
              if (string.IsNullOrEmpty(obName))
              {
                obName = "Obj";
              }
              if (!obName.EndsWith("0x" + Index.ToString("X")))
              {
                obName = obName + "0x" + Index.ToString("X");
              }
            }
            // A missing callback is written as NULL.
            string readHandler = string.IsNullOrEmpty(CoeReadCallback) ? "NULL" : CoeReadCallback;
            string writeHandler = string.IsNullOrEmpty(CoeWriteCallback) ? "NULL" : CoeWriteCallback;
            // Array-typed values are referenced without &, and other values with it. Variables
            // point at &sEntryDesc0x<index>, while Arrays and Records point at
            // asEntryDesc0x<index>, matching the names each generator declares. Example: a
            // Variable at 0x1000 named Device type yields &sEntryDesc0x1000 , aName0x1000 ,
            // &DeviceType0x1000.
            string refOp = (BaseDataTypeHandler.IsArrayType(_Entries.First().DataTypeId)) ? string.Empty : "&";
            string objRef = (ObjCode == ObjectCode.Variable) ? "&" : "a";
            line.AppendFormat("{5}sEntryDesc0x{0:X} , aName0x{0:X} , {4}{1} , {2} , {3} , 0x0000 }},", this.Index, obName, readHandler, writeHandler, refOp, objRef);

          }
          result.Add(line.ToString());
        }
      }
      return result.ToArray();
    }

    /// <param name="name">Name of the object to be converted</param>
    public static string GetSourceCodeFriendlyName(string name)
    {
      string returnName = string.Empty;
      if (!string.IsNullOrEmpty(name))
      {
        string[] words = name.Split(new char[] { Convert.ToChar(160), '\n', '\r', '\t', ' ', '(', ')', '-', ':', '.', ',', ';', '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string word in words)
        {
          char[] wordChars = word.ToCharArray();
          wordChars[0] = char.ToUpper(wordChars[0]);
          returnName = string.Format("{0}{1}", returnName, new string(wordChars));
        }
      }

      return returnName;
    }

    #endregion /==== /METHODS ====/
  }
}
