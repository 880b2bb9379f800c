namespace TelteVel.Models
{
    /// <summary>
    /// One row of the results lists. StatusColor is a colour name.
    /// </summary>
    public class EasyFixDiagnosticResult
    {
        public string HPInternalTaskDescription { get; set; }
        public string HPInternalStatus { get; set; }
        public string StatusColor { get; set; }
    }
}
