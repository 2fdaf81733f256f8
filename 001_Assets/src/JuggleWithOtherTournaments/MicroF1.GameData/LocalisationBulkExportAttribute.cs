namespace MicroF1.Localisation
{
    /// <summary>
    /// The format under which a quest description parameter is exported for localisation.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class LocalisationBulkExportAttribute : System.Attribute
    {
        public LocalisationBulkExportAttribute(string format)
        {
            Format = format;
        }

        public string Format { get; private set; }
    }
}
