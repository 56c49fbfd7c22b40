namespace Push.Data
{
    /// <summary>
    /// Marks a record that owns a table of detail lines.
    /// </summary>
    public interface ISupportDetails
    {
    }
}
