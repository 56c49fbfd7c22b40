using System;
using Push.Core;
using Push.Data;

namespace Push.BRAVEREN.Common
{
  /// <summary>
  /// Pairs a record name from the older release with the typed class it maps to.
  /// </summary>
  public class AIO75To8Rule
  {
    public string AIO75 { get; set; }
    public Type BRAVEREN { get; set; }

    RecordSchema aio8Schema;
    /// <summary>
    /// Built once and then cached, so changing BRAVEREN afterwards leaves the old schema in place.
    /// </summary>
    public RecordSchema AIO8Schema
    {
      get
      {
        if (aio8Schema == null)
        {
          aio8Schema = InfoCreater.BuildSchema(this.BRAVEREN);
        }
        return aio8Schema;
      }
    }

    /// <summary>
    /// BRAVEREN must have a constructor that takes a RecordSchema.
    /// </summary>
    public object NewAIO8Info()
    {
      return Activator.CreateInstance(this.BRAVEREN, AIO8Schema);
    }
    public object NewAIO8Table()
    {
      return Activator.CreateInstance(typeof(RecordTable<>).MakeGenericType(this.BRAVEREN), AIO8Schema);
    }
  }
}
