/*
 * Describes one field definition with typed flags. It is loaded from the text-based
 * DDFieldSettings, from a DDField_Diff holding only changed attributes, or overlaid by
 * DDMdkFieldSettings. Settings hold flags as yes/no text and groups as one separated string. The
 * settings constructor, LoadMdk and LoadDiff turn these into booleans, a TriBoolean and an array,
 * and ToSettings writes them back. All properties have private setters, so an instance changes
 * only through LoadMdk and LoadDiff, and Clone makes a shallow copy. INamedItem exposes FieldName
 * as the item name.
 */
using Push.Core;
using Push.Data;
using Push.Utils;

namespace Push.BRAVEREN.Common
{
  public class DDField : INamedItem
  {
    /// <summary>
    /// Used only by Clone, which fills every property itself.
    /// </summary>
    private DDField()
    {
    }
    public DDField(DDField_Diff diff)
    {
      // Only keys present in the diff are set; the rest keep their default values.
      this.LoadDiff(diff);
    }
    public DDField(DDFieldSettings settings)
    {
      FieldName = settings.FieldName;
      FieldDesc = settings.FieldDesc;
      FieldLang = settings.FieldLang;
      FieldVersion = settings.FieldVersion;
      // An empty string maps to DataType.Empty; any other text goes through ToEnum.
      DataType = settings.DataType.IsEmpty()
               ? Push.BRAVEREN.Common.DataType.Empty
               : settings.DataType.ToEnum<DataType>();
      NotNull = settings.NotNull.IsYes();
      NotClone = settings.NotClone.IsYes();
      CanEdit = settings.CanEdit.IsYes();
      CanRowEdit = settings.CanRowEdit.IsYes();
      CanCoding = settings.CanCoding.IsYes();
      // Three states: OnAddEdit stays Empty unless the setting reads as yes or no, so a missing
      // setting stays distinct from an explicit no.
      OnAddEdit = TriBoolean.Empty;
      if (settings.OnAddEdit.IsYes()) { OnAddEdit = TriBoolean.True; }
      if (settings.OnAddEdit.IsNo())  { OnAddEdit = TriBoolean.False; }
      // Null rather than an empty array when no groups are given.
      OnGroups = settings.OnGroups.IsEmpty() ? null : settings.OnGroups.SplitBy(",", ";");
      DefWidth = settings.DefWidth;
      DefValue = settings.DefValue;
      ExprCalc = settings.ExprCalc;
      ExprCheck = settings.ExprCheck;
      ExprCheckMsg = settings.ExprCheckMsg;
      HashField = settings.HashField;
      DraftField = settings.DraftField;
    }

    public string FieldName { get; private set; }
    public string FieldDesc { get; private set; }
    public string FieldLang { get; private set; }
    public Lang GetLang()
    {
      // Deserialized again on each call; nothing is cached.
      return FieldLang.IsEmpty() ? null : FieldLang.Deserialize<Lang>();
    }
    public string GetLangText()
    {
      Lang lang = GetLang();
      // Without language data the plain FieldDesc is returned; otherwise FieldDesc is passed to
      // GetText along with the language data.
      return lang == null ? FieldDesc : lang.GetText(FieldDesc);
    }
    public string GetLangText(string langId)
    {
      // Same parsing as GetLang, but the text is looked up for the given language id.
      Lang lang = FieldLang.IsEmpty() ? null : FieldLang.Deserialize<Lang>();
      return lang == null ? FieldDesc : lang.GetText(langId, FieldDesc);
    }
    public string FieldVersion { get; private set; }
    public DataType DataType { get; private set; }
    public bool NotNull { get; private set; }
    public bool NotClone { get; private set; }
    public bool CanEdit { get; private set; }
    public bool CanRowEdit { get; private set; }
    public bool CanCoding { get; private set; }
    public TriBoolean OnAddEdit { get; private set; }
    public string[] OnGroups { get; private set; }
    public int? DefWidth { get; private set; }
    public string DefValue { get; private set; }
    public string ExprCalc { get; private set; }
    public string ExprCheck { get; private set; }
    public string ExprCheckMsg { get; private set; }
    public string HashField { get; private set; }
    public string DraftField { get; private set; }

    string INamedItem.Name
    {
      get
      {
        return FieldName;
      }
    }

    public override string ToString()
    {
      return $"[{FieldName}]{FieldDesc}";
    }

    public DDField Clone()
    {
      // Shallow copy: the OnGroups array is shared with the original, so changing its elements
      // affects both.
      return new DDField()
      {
        FieldName = this.FieldName,
        FieldDesc = this.FieldDesc,
        FieldLang = this.FieldLang,
        FieldVersion = this.FieldVersion,
        DataType = this.DataType,
        NotNull = this.NotNull,
        NotClone = this.NotClone,
        CanEdit = this.CanEdit,
        CanRowEdit = this.CanRowEdit,
        CanCoding = this.CanCoding,
        OnAddEdit = this.OnAddEdit,
        OnGroups = this.OnGroups,
        DefWidth = this.DefWidth,
        DefValue = this.DefValue,
        ExprCalc = this.ExprCalc,
        ExprCheck = this.ExprCheck,
        ExprCheckMsg = this.ExprCheckMsg,
        HashField = this.HashField,
        DraftField = this.DraftField,
      };
    }
    /// <summary>
    /// Overwrites all 13 properties that DDMdkFieldSettings carries, even with null or empty
    /// values. FieldName, FieldVersion, CanCoding, DefWidth, HashField and DraftField keep their
    /// current values.
    /// </summary>
    public void LoadMdk(DDMdkFieldSettings settings)
    {
      FieldDesc = settings.FieldDesc;
      FieldLang = settings.FieldLang;
      DataType = settings.DataType.IsEmpty()
               ? Push.BRAVEREN.Common.DataType.Empty
               : settings.DataType.ToEnum<DataType>();
      NotNull = settings.NotNull.IsYes();
      NotClone = settings.NotClone.IsYes();
      CanEdit = settings.CanEdit.IsYes();
      CanRowEdit = settings.CanRowEdit.IsYes();
      OnAddEdit = TriBoolean.Empty;
      if (settings.OnAddEdit.IsYes()) { OnAddEdit = TriBoolean.True; }
      if (settings.OnAddEdit.IsNo()) { OnAddEdit = TriBoolean.False; }
      OnGroups = settings.OnGroups.IsEmpty() ? null : settings.OnGroups.SplitBy(",", ";");
      DefValue = settings.DefValue;
      ExprCalc = settings.ExprCalc;
      ExprCheck = settings.ExprCheck;
      ExprCheckMsg = settings.ExprCheckMsg;
    }

    /// <summary>
    /// Inverse of the settings constructor. False flags, an Empty DataType or OnAddEdit, and an
    /// empty group list leave the setting null rather than writing N or an empty string.
    /// </summary>
    public DDFieldSettings ToSettings()
    {
      DDFieldSettings fields = new DDFieldSettings();
      fields.FieldName = FieldName;
      fields.FieldDesc = FieldDesc;
      fields.FieldLang = FieldLang;
      fields.FieldVersion = FieldVersion;
      if (DataType != DataType.Empty) { fields.DataType = DataType.ToString(); }
      if (NotNull) { fields.NotNull = "Y"; }
      if (NotClone) { fields.NotClone = "Y"; }
      if (CanEdit) { fields.CanEdit = "Y"; }
      if (CanRowEdit) { fields.CanRowEdit = "Y"; }
      if (CanCoding) { fields.CanCoding = "Y"; }
      if (OnAddEdit == TriBoolean.True) { fields.OnAddEdit = "Y"; }
      if (OnAddEdit == TriBoolean.False) { fields.OnAddEdit = "N"; }
      // Groups are written back joined by commas only, whatever separator they were read with.
      if (OnGroups.IsNotEmpty()) { fields.OnGroups = string.Join(",", OnGroups); }
      fields.DefWidth = DefWidth;
      fields.DefValue = DefValue;
      fields.ExprCalc = ExprCalc;
      fields.ExprCheck = ExprCheck;
      fields.ExprCheckMsg = ExprCheckMsg;
      fields.HashField = HashField;
      fields.DraftField = DraftField;
      return fields;
    }

    /// <summary>
    /// Applies only the keys the diff holds, each by the rule for its property, so absent keys
    /// leave current values untouched.
    /// </summary>
    public void LoadDiff(DDField_Diff dbField)
    {
      // FieldName is always taken from the diff, even when it is not among the diff's keys.
      this.FieldName = dbField.FieldName;
      dbField.GetKeys().ForEach(k =>
      {
        if (k.IsEqual("DataType"))
        {
          string val = VHelper.ToString(dbField.GetVal(k));
          DataType = val.IsEmpty()
                   ? Push.BRAVEREN.Common.DataType.Empty
                   : val.ToEnum<DataType>();
        } else if (k.IsEqual("OnGroups"))
        {
          string val = VHelper.ToString(dbField.GetVal(k));
          OnGroups = val.IsEmpty() ? null : val.SplitBy(",", ";");
        } else if (k.IsEqual("OnAddEdit"))
        {
          string val = VHelper.ToString(dbField.GetVal(k));
          // Unlike the boolean flags, a value that is neither yes nor no resets OnAddEdit to
          // Empty.
          if (val.IsYes()) { OnAddEdit = TriBoolean.True; }
          else if (val.IsNo()) { OnAddEdit = TriBoolean.False; }
          else { OnAddEdit = TriBoolean.Empty; }
        } else if (k.In("NotNull", "NotClone", "CanEdit", "CanRowEdit", "CanCoding"))
        {
          string val = VHelper.ToString(dbField.GetVal(k));
          // Anything not read as yes becomes false.
          this.SetPropValue(k, val.IsYes());
        } else if (k.In("DefWidth"))
        {
          object val = dbField.GetVal(k);
          // A null width leaves the current DefWidth. Other values go through Convert.ToInt32, so
          // a boxed long 80 or the string "80" both give 80.
          if (val != null) { this.SetPropValue(k, System.Convert.ToInt32(val)); }
        } else
        {
          // Any other key, such as FieldDesc or ExprCalc, is passed with its raw value to
          // SetPropValue under its own name.
          this.SetPropValue(k, dbField.GetVal(k));
        }
      });
    }
  }

  /// <summary>
  /// Text form of DDField: flags are strings and groups a single string.
  /// </summary>
  public class DDFieldSettings
  {
    public string FieldName { get; set; }
    public string FieldDesc { get; set; }
    public string FieldLang { get; set; }
    public string FieldVersion { get; set; }
    public string DataType { get; set; }
    public string NotNull { get; set; }
    public string NotClone { get; set; }
    public string CanEdit { get; set; }
    public string CanRowEdit { get; set; }
    public string CanCoding { get; set; }
    public string OnAddEdit { get; set; }
    public string OnGroups { get; set; }
    public int? DefWidth { get; set; }
    public string DefValue { get; set; }
    public string ExprCalc { get; set; }
    public string ExprCheck { get; set; }
    public string ExprCheckMsg { get; set; }
    public string HashField { get; set; }
    public string DraftField { get; set; }
  }
  /// <summary>
  /// The subset of settings that LoadMdk overlays.
  /// </summary>
  public class DDMdkFieldSettings
  {
    public string FieldDesc { get; set; }
    public string FieldLang { get; set; }
    public string DataType { get; set; }
    public string NotNull { get; set; }
    public string NotClone { get; set; }
    public string CanEdit { get; set; }
    public string CanRowEdit { get; set; }
    public string OnAddEdit { get; set; }
    public string OnGroups { get; set; }
    public string DefValue { get; set; }
    public string ExprCalc { get; set; }
    public string ExprCheck { get; set; }
    public string ExprCheckMsg { get; set; }
  }
}
